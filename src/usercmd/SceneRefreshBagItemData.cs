/*
 * Defines a protobuf-net message with a bag type, curwight, maxwight, an isdelete value and a list
 * of BagItemData entries, mapped to field numbers 1 to 5. Unknown fields read from the wire are
 * kept in an extension object so they survive a round trip.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using ProtoBuf;

namespace usercmd
{
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="SceneRefreshBagItemData")]
public class SceneRefreshBagItemData : global::ProtoBuf.IExtensible
{
	/// <summary>
	/// Field 1 is required, so protobuf-net writes it even when it is zero and expects it on read.
	/// </summary>
	private uint _bagtype;
	/// <summary>
	/// Starts at 0 to match its DefaultValue attribute, so a zero value is left out of the output.
	/// </summary>
	private uint _curwight = default(uint);
	private uint _maxwight = default(uint);
	private uint _isdelete = default(uint);
	/// <summary>
	/// Readonly and never null; on deserialization protobuf-net appends decoded entries to this
	/// list.
	/// </summary>
	private readonly global::System.Collections.Generic.List<BagItemData> _items = new global::System.Collections.Generic.List<BagItemData>();

	public SceneRefreshBagItemData() {}

	[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name="bagtype", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
	public uint bagtype
	{
		get { return _bagtype; }
		set { _bagtype = value; }
	}
	[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"curwight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(uint))]
	public uint curwight
	{
		get { return _curwight; }
		set { _curwight = value; }
	}
	[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"maxwight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(uint))]
	public uint maxwight
	{
		get { return _maxwight; }
		set { _maxwight = value; }
	}
	[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"isdelete", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(uint))]
	public uint isdelete
	{
		get { return _isdelete; }
		set { _isdelete = value; }
	}
	[global::ProtoBuf.ProtoMember(5, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
	public global::System.Collections.Generic.List<BagItemData> items
	{
		// There is no setter, so callers change the contents through Add or Clear.
		get { return _items; }
	}

	global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
	{
		return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
	}
	/// <summary>
	/// Holds unknown fields and is created on demand by Extensible.GetExtensionObject when
	/// createIfMissing is true.
	/// </summary>
	private global::ProtoBuf.IExtension extensionObject;
}
}
