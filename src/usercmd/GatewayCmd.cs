/*
 * Numbers the commands carried through the gateway as a protobuf-net enum, with ProtoEnum fixing
 * each schema name and wire value to match its C# constant. Most names start with G, and several
 * come as request/reply pairs on adjacent numbers, such as GReqSysMail (15) and GRetSysMail (16).
 */
using ProtoBuf;using ProtoBuf.Meta;

namespace usercmd{
	[ProtoContract(Name=@"GatewayCmd")]
	public enum GatewayCmd
	{
        		
		/// <summary>
		/// GUnknown takes zero, the default value of the enum, so an unset command reads as
		/// unknown.
		/// </summary>
		[ProtoEnum(Name=@"GUnknown", Value=0)]
		GUnknown = 0,
		[ProtoEnum(Name=@"GErrorMsg", Value=1)]
		GErrorMsg = 1,
		[ProtoEnum(Name=@"GUserLogin", Value=2)]
		GUserLogin = 2,
		[ProtoEnum(Name=@"GHeartBeat", Value=3)]
		GHeartBeat = 3,
		[ProtoEnum(Name=@"GUserLogout", Value=4)]
		GUserLogout = 4,
		[ProtoEnum(Name=@"GPrivateChat", Value=5)]
		GPrivateChat = 5,
		[ProtoEnum(Name=@"GWorldChat", Value=6)]
		GWorldChat = 6,
		[ProtoEnum(Name=@"GTeamChat", Value=7)]
		GTeamChat = 7,
		[ProtoEnum(Name=@"GChangeTeamMachType", Value=8)]
		GChangeTeamMachType = 8,
		[ProtoEnum(Name=@"GUpdateTeam", Value=9)]
		GUpdateTeam = 9,
		[ProtoEnum(Name=@"GInviteTeam", Value=10)]
		GInviteTeam = 10,
		[ProtoEnum(Name=@"GTeamAnswer", Value=11)]
		GTeamAnswer = 11,
		[ProtoEnum(Name=@"GTeamQuit", Value=12)]
		GTeamQuit = 12,
		[ProtoEnum(Name=@"GTeamIntoRoom", Value=13)]
		GTeamIntoRoom = 13,
		[ProtoEnum(Name=@"GPlayerData", Value=14)]
		GPlayerData = 14,
		[ProtoEnum(Name=@"GReqSysMail", Value=15)]
		GReqSysMail = 15,
		[ProtoEnum(Name=@"GRetSysMail", Value=16)]
		GRetSysMail = 16,
		[ProtoEnum(Name=@"GReqOpSysMail", Value=17)]
		GReqOpSysMail = 17,
		[ProtoEnum(Name=@"GRetOpSysMail", Value=18)]
		GRetOpSysMail = 18,
		[ProtoEnum(Name=@"GBagInfo", Value=19)]
		GBagInfo = 19,
		/// <summary>
		/// GReqItemOp (20) has no matching GRet member, unlike the sys-mail, blacklist, friend-list
		/// and remove-friend requests, whose replies follow at the next number.
		/// </summary>
		[ProtoEnum(Name=@"GReqItemOp", Value=20)]
		GReqItemOp = 20,
		[ProtoEnum(Name=@"GReqOpBlackList", Value=21)]
		GReqOpBlackList = 21,
		[ProtoEnum(Name=@"GRetOpBlackList", Value=22)]
		GRetOpBlackList = 22,
		[ProtoEnum(Name=@"GReqBlackList", Value=23)]
		GReqBlackList = 23,
		[ProtoEnum(Name=@"GRetBlackList", Value=24)]
		GRetBlackList = 24,
		[ProtoEnum(Name=@"GInviteAddFriend", Value=25)]
		GInviteAddFriend = 25,
		[ProtoEnum(Name=@"GAddFriendAnswer", Value=26)]
		GAddFriendAnswer = 26,
		[ProtoEnum(Name=@"GReqFriendList", Value=27)]
		GReqFriendList = 27,
		[ProtoEnum(Name=@"GRetFriendList", Value=28)]
		GRetFriendList = 28,
		[ProtoEnum(Name=@"GReqRemoveFriend", Value=29)]
		GReqRemoveFriend = 29,
		[ProtoEnum(Name=@"GRetRemoveFriend", Value=30)]
		GRetRemoveFriend = 30,
		[ProtoEnum(Name=@"GSearchByUserId", Value=31)]
		GSearchByUserId = 31,
		[ProtoEnum(Name=@"GSearchByAccount", Value=32)]
		GSearchByAccount = 32,
		[ProtoEnum(Name=@"GUserDetailInfo", Value=33)]
		GUserDetailInfo = 33,
		[ProtoEnum(Name=@"GTeamReady", Value=34)]
		GTeamReady = 34,
		[ProtoEnum(Name=@"GUpdateUserState", Value=35)]
		GUpdateUserState = 35,
		/// <summary>
		/// GReqTeamInfo (36) likewise has no GRet partner and ends the contiguous block from 0 to
		/// 36.
		/// </summary>
		[ProtoEnum(Name=@"GReqTeamInfo", Value=36)]
		GReqTeamInfo = 36,
		/// <summary>
		/// GGMAddSysMail jumps to 200, leaving 37 to 199 unused, so the values cannot size a dense
		/// lookup table.
		/// </summary>
		[ProtoEnum(Name=@"GGMAddSysMail", Value=200)]
		GGMAddSysMail = 200
	}
	
}
