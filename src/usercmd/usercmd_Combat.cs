/*
 * Defines the protobuf-net contracts for a match: the room's start message with its seated
 * players, one player's input, that input tagged with its sender, the per-frame batch of inputs,
 * and the result. Each class maps numbered protobuf fields to properties, and serializers match
 * fields by number. The numbers, types and DataFormat values are therefore the wire format both
 * ends must share, while the Name strings only label the schema. Every class keeps an extension
 * object where protobuf-net stores fields it does not recognise, so fields from a newer peer are
 * not lost on reading. BroadFrame holds FrameAction items and BeginGame holds RoomPlayer items,
 * each as nested length-prefixed messages.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;

namespace usercmd
{
    /// <summary>
    /// SceneCmd.ClientAction: one input of the local player; X and Y are fixed-point (65536 is 1.0).
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ClientAction")]
    public partial class ClientAction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 1, written as a plain varint; IsRequired = true makes protobuf-net write it even
        /// when it is 0, so a zero action still travels.
        /// </summary>
        private uint _Act;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Act", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Act
        {
            get { return _Act; }
            set { _Act = value; }
        }
        /// <summary>
        /// TwosComplement writes an int as a varint. 1.0, which is 65536, takes 3 bytes. Any
        /// negative value, such as -65536 for -1.0, takes the full 10 bytes because its sign is
        /// extended to 64 bits.
        /// </summary>
        private int _X;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"X", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int X
        {
            get { return _X; }
            set { _X = value; }
        }
        private int _Y;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"Y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
        /// <summary>
        /// Null until protobuf-net asks with createIfMissing true, for example when it reads a
        /// field number this class does not declare.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"FrameAction")]
    public partial class FrameAction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 1 here, so Act, X and Y sit one number higher than in ClientAction; bytes of one
        /// message read as the other would land in the wrong fields.
        /// </summary>
        private ulong _Id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        private uint _Act;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"Act", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Act
        {
            get { return _Act; }
            set { _Act = value; }
        }
        private int _X;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"X", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int X
        {
            get { return _X; }
            set { _X = value; }
        }
        private int _Y;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"Y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// SceneCmd.BroadFrame: the inputs the room collected for one lockstep frame, numbered from 1.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"BroadFrame")]
    public partial class BroadFrame : global::ProtoBuf.IExtensible
    {
        private uint _Frame;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Frame", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Frame
        {
            get { return _Frame; }
            set { _Frame = value; }
        }
        /// <summary>
        /// Readonly and getter-only: protobuf-net fills the list through the getter, appending each
        /// decoded FrameAction. A frame with no actions writes no field 2 at all and reads back as
        /// an empty list, never null.
        /// </summary>
        private readonly List<FrameAction> _Actions = new List<FrameAction>();
        [global::ProtoBuf.ProtoMember(2, Name = @"Actions", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<FrameAction> Actions
        {
            get { return _Actions; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RoomPlayer")]
    public partial class RoomPlayer : global::ProtoBuf.IExtensible
    {
        private ulong _Id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        private string _Name;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private uint _Camp;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"Camp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Camp
        {
            get { return _Camp; }
            set { _Camp = value; }
        }
        private uint _Hero;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"Hero", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Hero
        {
            get { return _Hero; }
            set { _Hero = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// SceneCmd.BeginGame: the client sends the hero it chose; the room answers with its players,
    /// their camps and heroes.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"BeginGame")]
    public partial class BeginGame : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// When empty, as in the client's request, nothing is written for field 1. On reading, each
        /// RoomPlayer is appended in the order the sender listed them.
        /// </summary>
        private readonly List<RoomPlayer> _Players = new List<RoomPlayer>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Players", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<RoomPlayer> Players
        {
            get { return _Players; }
        }
        /// <summary>
        /// Not required, and with no DefaultValue attribute protobuf-net treats 0 as the default
        /// and omits it. A Hero of 0 is therefore never sent, and a message without the field reads
        /// back as 0.
        /// </summary>
        private uint _Hero;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Hero", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Hero
        {
            get { return _Hero; }
            set { _Hero = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// SceneCmd.ReqPlayResult and RetPlayResult: the winner's id.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PlayResult")]
    public partial class PlayResult : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Required, so a WinId of 0 is still written rather than left out.
        /// </summary>
        private ulong _WinId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"WinId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong WinId
        {
            get { return _WinId; }
            set { _WinId = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
