/*
 * Declares the protobuf-net message contracts exchanged with the gateway: an error reply, logout,
 * private, world and team chat, a team match type change, a team roster update with its per-user
 * entries, an invitation, an answer to it, and leaving a team. Each class maps its properties to
 * wire fields by the numbers in ProtoMember, so a field's tag and type, not its property name,
 * must stay in step with the other side. Required fields are always written; optional ones carry a
 * DefaultValue equal to their initializer, so an unset field is left off the wire and reads back
 * as that same value. Every class keeps fields it does not declare in an extension object so they
 * survive a read and re-write.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;

namespace usercmd
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateWayErrorMsg")]
    public partial class GateWayErrorMsg : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// RetCode is tag 1 and required, so it goes out even when 0; TwosComplement writes the
        /// uint as a plain varint, e.g. 300 takes two bytes.
        /// </summary>
        private uint _RetCode;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"RetCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint RetCode
        {
            get { return _RetCode; }
            set { _RetCode = value; }
        }
        /// <summary>
        /// Params defaults to 0 by both initializer and DefaultValue; protobuf-net skips writing a
        /// value equal to DefaultValue and a reader missing tag 2 keeps the initializer, so a sent
        /// 0 and an absent field look the same.
        /// </summary>
        private uint _Params = default(uint);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Params", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(uint))]
        public uint Params
        {
            get { return _Params; }
            set { _Params = value; }
        }
        /// <summary>
        /// JsonParam starts as an empty string, matching its DefaultValue, so an empty string is
        /// not written and an absent field reads back as empty, not null.
        /// </summary>
        private string _JsonParam = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"JsonParam", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
        public string JsonParam
        {
            get { return _JsonParam; }
            set { _JsonParam = value; }
        }
        /// <summary>
        /// Holds fields read under tags this class does not declare; GetExtensionObject creates it
        /// only when asked with createIfMissing true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Explicit interface method, so it is reached only through IExtensible; protobuf-net calls
        /// it to store and replay unknown fields.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateUserLogout")]
    public partial class GateUserLogout : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// UserId is a 64-bit value written as a varint: ids below 128 take one byte, values at or
        /// above 2^63 take ten.
        /// </summary>
        private ulong _UserId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"UserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GatePrivateChat")]
    public partial class GatePrivateChat : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// All six fields are required; the string fields have no initializer, so a new instance
        /// holds null strings until they are set.
        /// </summary>
        private ulong _ToUserId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"ToUserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong ToUserId
        {
            get { return _ToUserId; }
            set { _ToUserId = value; }
        }
        private string _Text;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"Text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        /// <summary>
        /// Tags 3 to 6 describe the sender; they are the same fields as tags 2 to 5 of
        /// GateWorldChat, numbered one higher because ToUserId takes tag 1.
        /// </summary>
        private ulong _FromUserId;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"FromUserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong FromUserId
        {
            get { return _FromUserId; }
            set { _FromUserId = value; }
        }
        private string _FormName;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"FormName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string FormName
        {
            get { return _FormName; }
            set { _FormName = value; }
        }
        private uint _FormSex;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"FormSex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint FormSex
        {
            get { return _FormSex; }
            set { _FormSex = value; }
        }
        /// <summary>
        /// Strings travel as length-prefixed UTF-8 bytes, carried as given with no check on
        /// content.
        /// </summary>
        private string _FormPassIcon;
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"FormPassIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string FormPassIcon
        {
            get { return _FormPassIcon; }
            set { _FormPassIcon = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateWorldChat")]
    public partial class GateWorldChat : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Text is tag 1 here but tag 2 in GatePrivateChat, so the two layouts are not
        /// interchangeable on the wire.
        /// </summary>
        private string _Text;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        /// <summary>
        /// No ToUserId here: the message names only its sender.
        /// </summary>
        private ulong _FromUserId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"FromUserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong FromUserId
        {
            get { return _FromUserId; }
            set { _FromUserId = value; }
        }
        private string _FormName;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"FormName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string FormName
        {
            get { return _FormName; }
            set { _FormName = value; }
        }
        private uint _FormSex;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"FormSex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint FormSex
        {
            get { return _FormSex; }
            set { _FormSex = value; }
        }
        private string _FormPassIcon;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"FormPassIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string FormPassIcon
        {
            get { return _FormPassIcon; }
            set { _FormPassIcon = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateTeamChat")]
    public partial class GateTeamChat : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same tags and types as GateWorldChat, 1 through 5, so the bytes of one decode as the
        /// other.
        /// </summary>
        private string _Text;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Text", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        private ulong _FromUserId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"FromUserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong FromUserId
        {
            get { return _FromUserId; }
            set { _FromUserId = value; }
        }
        private string _FormName;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"FormName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string FormName
        {
            get { return _FormName; }
            set { _FormName = value; }
        }
        private uint _FormSex;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"FormSex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint FormSex
        {
            get { return _FormSex; }
            set { _FormSex = value; }
        }
        private string _FormPassIcon;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"FormPassIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string FormPassIcon
        {
            get { return _FormPassIcon; }
            set { _FormPassIcon = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateChangeTeamMachType")]
    public partial class GateChangeTeamMachType : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1 and required, so a match type of 0 is still written; the same value appears as tag
        /// 3 in GateUpdateTeam.
        /// </summary>
        private uint _TeamMathType;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"TeamMathType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint TeamMathType
        {
            get { return _TeamMathType; }
            set { _TeamMathType = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateUpdateTeam")]
    public partial class GateUpdateTeam : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Carries the whole team in one message: owner, team id, match type and every member under
        /// tag 4.
        /// </summary>
        private ulong _OwnerId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"OwnerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong OwnerId
        {
            get { return _OwnerId; }
            set { _OwnerId = value; }
        }
        private ulong _TeamId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"TeamId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong TeamId
        {
            get { return _TeamId; }
            set { _TeamId = value; }
        }
        private uint _TeamMathType;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"TeamMathType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint TeamMathType
        {
            get { return _TeamMathType; }
            set { _TeamMathType = value; }
        }
        /// <summary>
        /// The list is created once and has no setter, so it is never null; protobuf-net adds each
        /// decoded entry to it, so reading into a used instance appends to what was there. Each
        /// entry is written as its own length-prefixed tag 4 record, and an empty list writes
        /// nothing.
        /// </summary>
        private readonly List<GateUpdateTeam.GateUserInfo> _TeamUsers = new List<GateUpdateTeam.GateUserInfo>();
        [global::ProtoBuf.ProtoMember(4, Name = @"TeamUsers", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<GateUpdateTeam.GateUserInfo> TeamUsers
        {
            get { return _TeamUsers; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateUserInfo")]
        public partial class GateUserInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Entry type for TeamUsers; its tags 1 to 3 are counted within this nested message,
            /// apart from the outer one.
            /// </summary>
            private ulong _UserId;
            [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"UserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
            public ulong UserId
            {
                get { return _UserId; }
                set { _UserId = value; }
            }
            private string _UserName;
            [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"UserName", DataFormat = global::ProtoBuf.DataFormat.Default)]
            public string UserName
            {
                get { return _UserName; }
                set { _UserName = value; }
            }
            /// <summary>
            /// A bool is written as a varint 0 or 1; being required, false is written too.
            /// </summary>
            private bool _IsReady;
            [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"IsReady", DataFormat = global::ProtoBuf.DataFormat.Default)]
            public bool IsReady
            {
                get { return _IsReady; }
                set { _IsReady = value; }
            }
            private global::ProtoBuf.IExtension extensionObject;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateInviteTeam")]
    public partial class GateInviteTeam : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Only ToUserId is required; the other three fields are optional with defaults, so an
        /// invite can name just its target, and a 0 TeamId or empty FormName is left off the wire.
        /// </summary>
        private ulong _ToUserId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"ToUserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong ToUserId
        {
            get { return _ToUserId; }
            set { _ToUserId = value; }
        }
        private ulong _TeamId = default(ulong);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"TeamId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong TeamId
        {
            get { return _TeamId; }
            set { _TeamId = value; }
        }
        private ulong _FromUserId = default(ulong);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"FromUserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong FromUserId
        {
            get { return _FromUserId; }
            set { _FromUserId = value; }
        }
        private string _FormName = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"FormName", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
        public string FormName
        {
            get { return _FormName; }
            set { _FormName = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateTeamAnswer")]
    public partial class GateTeamAnswer : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The first four fields are required; RefuseName and ReasonText are optional and read back
        /// as empty strings when absent.
        /// </summary>
        private ulong _FromUserId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"FromUserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong FromUserId
        {
            get { return _FromUserId; }
            set { _FromUserId = value; }
        }
        private string _FromUserName;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"FromUserName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string FromUserName
        {
            get { return _FromUserName; }
            set { _FromUserName = value; }
        }
        /// <summary>
        /// TeamId is required here though optional in GateInviteTeam, so an answer always names a
        /// team, 0 included.
        /// </summary>
        private ulong _TeamId;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"TeamId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong TeamId
        {
            get { return _TeamId; }
            set { _TeamId = value; }
        }
        private uint _AnswerType;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"AnswerType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint AnswerType
        {
            get { return _AnswerType; }
            set { _AnswerType = value; }
        }
        private string _RefuseName = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"RefuseName", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
        public string RefuseName
        {
            get { return _RefuseName; }
            set { _RefuseName = value; }
        }
        private string _ReasonText = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"ReasonText", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
        public string ReasonText
        {
            get { return _ReasonText; }
            set { _ReasonText = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GateTeamQuit")]
    public partial class GateTeamQuit : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Both fields are optional with default 0, so a quit with UserId and TeamId both 0
        /// serializes to no bytes at all, and an empty payload reads back as exactly that.
        /// </summary>
        private ulong _UserId = default(ulong);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"UserId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        private ulong _TeamId = default(ulong);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"TeamId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong TeamId
        {
            get { return _TeamId; }
            set { _TeamId = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
