/*
 * Defines the protobuf-net contracts for signing in. They cover the login answer with account id
 * and name, the address-and-key answer that points the client at a gateway or room, the two link
 * login requests, the player data they are answered with, and an empty bag-item message.
 * GateUserLogin and SceneLogin use the same four field numbers and types, so they encode to
 * identical bytes and either can be read as the other. As in the other contract classes, fields
 * are matched by number, strings travel as length-prefixed UTF-8, and unrecognised fields are kept
 * in each class's extension object.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;

namespace usercmd
{
    /// <summary>
    /// Answer to MsgType.UserLogin over HTTP.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RetLoginMsg")]
    public partial class RetLoginMsg : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A ulong written as a varint; IsRequired = true means it is written even when it is 0.
        /// </summary>
        private ulong _AccID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"AccID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong AccID
        {
            get { return _AccID; }
            set { _AccID = value; }
        }
        /// <summary>
        /// Length-prefixed UTF-8: a three-letter ASCII name costs one tag byte, one length byte and
        /// three bytes, while non-ASCII characters take more than one byte each.
        /// </summary>
        private string _Name;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Answer to MsgType.ReqConGateWay, and to MsgType.ReqIntoFRoom for a room: Addr is "ip:port",
    /// Key the login key that link sends back.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RetConGateWay")]
    public partial class RetConGateWay : global::ProtoBuf.IExtensible
    {
        private string _Addr;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Addr", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Addr
        {
            get { return _Addr; }
            set { _Addr = value; }
        }
        private string _Key;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"Key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateUserLogin")]
    public partial class GateUserLogin : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The lower-case names only label the schema; the wire uses the numbers 1 to 4, matching
        /// SceneLogin.
        /// </summary>
        private ulong _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _key;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
        /// <summary>
        /// DataFormat.Default for a bool is a one-byte varint, 0 or 1; being required, false is
        /// still written out.
        /// </summary>
        private bool _IsUdp;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"IsUdp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool IsUdp
        {
            get { return _IsUdp; }
            set { _IsUdp = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"SceneLogin")]
    public partial class SceneLogin : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same numbers and types as GateUserLogin; changing a field here alone makes the two
        /// encodings differ.
        /// </summary>
        private ulong _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _key;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
        private bool _IsUdp;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"IsUdp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool IsUdp
        {
            get { return _IsUdp; }
            set { _IsUdp = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// GatewayCmd.GPlayerData, the gateway's answer to GateUserLogin; the room answers SceneLogin
    /// with it too, as SceneCmd.RetPlayerLogin.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GatePlayerData")]
    public partial class GatePlayerData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// UserId, Name and Model are fields 1 to 3 and all required, so an id or Model of 0 is
        /// still written.
        /// </summary>
        private ulong _UserId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"UserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        private string _Name;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private uint _Model;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"Model", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Model
        {
            get { return _Model; }
            set { _Model = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"BagItemData")]
    public partial class BagItemData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// BagItemData declares no fields, so it encodes to zero bytes; any fields found in
        /// received bytes are stored in this extension object rather than dropped.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
