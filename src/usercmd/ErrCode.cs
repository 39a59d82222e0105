/*
 * Lists the error codes exchanged as protobuf-net enum values; each ProtoEnum pins the schema name
 * and wire number, which match the C# constants, so renumbering a member changes what peers
 * decode.
 */
using ProtoBuf;
using ProtoBuf.Meta;

namespace usercmd{
	[ProtoContract(Name=@"ErrCode")]
	public enum ErrCode
	{
        		
		/// <summary>
		/// Okay is zero, the C# default of the enum, so an ErrCode that was never assigned reads as
		/// success.
		/// </summary>
		[ProtoEnum(Name=@"Okay", Value=0)]
		Okay = 0,
		[ProtoEnum(Name=@"LoginRoomFailed", Value=1)]
		LoginRoomFailed = 1,
		[ProtoEnum(Name=@"DecodeFailed", Value=2)]
		DecodeFailed = 2,
		[ProtoEnum(Name=@"Passwd", Value=3)]
		Passwd = 3,
		[ProtoEnum(Name=@"Param", Value=4)]
		Param = 4,
		[ProtoEnum(Name=@"Session", Value=5)]
		Session = 5,
		[ProtoEnum(Name=@"DB", Value=6)]
		DB = 6,
		[ProtoEnum(Name=@"NotExist", Value=7)]
		NotExist = 7,
		[ProtoEnum(Name=@"LoginGateWayFailed", Value=8)]
		LoginGateWayFailed = 8,
		[ProtoEnum(Name=@"GateWay", Value=9)]
		GateWay = 9,
		[ProtoEnum(Name=@"MaxTimes", Value=10)]
		MaxTimes = 10,
		[ProtoEnum(Name=@"TeamServer", Value=11)]
		TeamServer = 11,
		[ProtoEnum(Name=@"Cond", Value=12)]
		Cond = 12,
		[ProtoEnum(Name=@"NotEnoughItem", Value=13)]
		NotEnoughItem = 13,
		[ProtoEnum(Name=@"Room", Value=14)]
		Room = 14,
		[ProtoEnum(Name=@"Offline", Value=15)]
		Offline = 15,
		[ProtoEnum(Name=@"Full", Value=16)]
		Full = 16,
		[ProtoEnum(Name=@"WrongPos", Value=17)]
		WrongPos = 17,
		[ProtoEnum(Name=@"WrongName", Value=18)]
		WrongName = 18,
		[ProtoEnum(Name=@"WrongAuth", Value=19)]
		WrongAuth = 19,
		/// <summary>
		/// Numbering is not contiguous: after ExistAcc (20) the next value is SetAccTime (23), and
		/// 24 is also skipped before UnknowCmd (25), so code must not treat the values as an index
		/// range.
		/// </summary>
		[ProtoEnum(Name=@"ExistAcc", Value=20)]
		ExistAcc = 20,
		[ProtoEnum(Name=@"SetAccTime", Value=23)]
		SetAccTime = 23,
		[ProtoEnum(Name=@"UnknowCmd", Value=25)]
		UnknowCmd = 25,
		[ProtoEnum(Name=@"Version", Value=26)]
		Version = 26,
		[ProtoEnum(Name=@"Accexist", Value=27)]
		Accexist = 27,
		[ProtoEnum(Name=@"CreateAcc", Value=28)]
		CreateAcc = 28,
		[ProtoEnum(Name=@"InBlackList", Value=29)]
		InBlackList = 29,
		[ProtoEnum(Name=@"Playing", Value=30)]
		Playing = 30,
		[ProtoEnum(Name=@"NotReady", Value=31)]
		NotReady = 31,
		[ProtoEnum(Name=@"MatchFailed", Value=32)]
		MatchFailed = 32,
		[ProtoEnum(Name=@"ConnectInactive", Value=33)]
		ConnectInactive = 33,
		[ProtoEnum(Name=@"HadTeam", Value=34)]
		HadTeam = 34,
		[ProtoEnum(Name=@"GetRankListFail", Value=35)]
		GetRankListFail = 35,
		/// <summary>
		/// GetDetailInfoFail (36) is the highest code; a new code needs an unused number in both
		/// the ProtoEnum Value argument and the constant.
		/// </summary>
		[ProtoEnum(Name=@"GetDetailInfoFail", Value=36)]
		GetDetailInfoFail = 36
	}
	
}
