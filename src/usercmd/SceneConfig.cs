/*
 * Defines four protobuf-net enums for this protocol: MsgType, SceneCmd, SceneDebugCode and
 * ServerCmd. Each ProtoEnum attribute fixes the schema name and wire value, matching the C#
 * constant, so the numbers, not the member order, are what goes over the wire. Every enum puts its
 * unknown member at zero, the C# default, so an unset field decodes as unknown instead of a real
 * command. The numbering has a gap in SceneCmd and a jump in ServerCmd, so none of these can be
 * treated as a dense index.
 */
using ProtoBuf;
using ProtoBuf.Meta;

namespace usercmd{
	/// <summary>
	/// MsgType runs contiguously from 0 to 12, and its members from 6 through 12 are all
	/// Req-prefixed requests.
	/// </summary>
	[ProtoContract(Name=@"MsgType")]
	public enum MsgType
	{
		/// <summary>
		/// The zero members carry distinct names, MsgTypeUnknown, SceneCmd_Unknown,
		/// SceneDebugCode_Unknown and ServerCmd_Unknown, so no two of these enums share a schema
		/// name for their default.
		/// </summary>
		[ProtoEnum(Name=@"MsgTypeUnknown", Value=0)]
		MsgTypeUnknown = 0,
		[ProtoEnum(Name=@"UserLogin", Value=1)]
		UserLogin = 1,
		[ProtoEnum(Name=@"CreateAccount", Value=2)]
		CreateAccount = 2,
		[ProtoEnum(Name=@"ReqIntoFRoom", Value=3)]
		ReqIntoFRoom = 3,
		[ProtoEnum(Name=@"MsgError", Value=4)]
		MsgError = 4,
		[ProtoEnum(Name=@"ReqConGateWay", Value=5)]
		ReqConGateWay = 5,
		[ProtoEnum(Name=@"ReqMailList", Value=6)]
		ReqMailList = 6,
		[ProtoEnum(Name=@"ReqDelMail", Value=7)]
		ReqDelMail = 7,
		[ProtoEnum(Name=@"ReqReadMail", Value=8)]
		ReqReadMail = 8,
		[ProtoEnum(Name=@"ReqGetMailItem", Value=9)]
		ReqGetMailItem = 9,
		[ProtoEnum(Name=@"ReqGetRankList", Value=10)]
		ReqGetRankList = 10,
		[ProtoEnum(Name=@"ReqGetDetailInfo", Value=11)]
		ReqGetDetailInfo = 11,
		[ProtoEnum(Name=@"ReqSetGuideId", Value=12)]
		ReqSetGuideId = 12
	}
	
    /// <summary>
    /// SceneCmd is the largest enum here, running from 0 to 74 except for 23.
    /// </summary>
    [ProtoContract(Name = @"SceneCmd")]
	public enum SceneCmd
	{
		[ProtoEnum(Name=@"SceneCmd_Unknown", Value=0)]
		SceneCmd_Unknown = 0,
		/// <summary>
		/// ErrorMsg is 1 here just as GErrorMsg is 1 in GatewayCmd, but the two belong to different
		/// enum types.
		/// </summary>
		[ProtoEnum(Name=@"ErrorMsg", Value=1)]
		ErrorMsg = 1,
		[ProtoEnum(Name=@"PlayerLogin", Value=2)]
		PlayerLogin = 2,
		[ProtoEnum(Name=@"IntoScene", Value=3)]
		IntoScene = 3,
		[ProtoEnum(Name=@"HeartBeat", Value=4)]
		HeartBeat = 4,
		[ProtoEnum(Name=@"BindTCP", Value=5)]
		BindTCP = 5,
		[ProtoEnum(Name=@"Move", Value=6)]
		Move = 6,
		[ProtoEnum(Name=@"Lookat", Value=7)]
		Lookat = 7,
		[ProtoEnum(Name=@"Fire", Value=8)]
		Fire = 8,
		[ProtoEnum(Name=@"AddEntity", Value=9)]
		AddEntity = 9,
		[ProtoEnum(Name=@"RemoveEntity", Value=10)]
		RemoveEntity = 10,
		[ProtoEnum(Name=@"RefreshItemData", Value=11)]
		RefreshItemData = 11,
		[ProtoEnum(Name=@"BagItemOption", Value=12)]
		BagItemOption = 12,
		[ProtoEnum(Name=@"RefreshMapItemData", Value=13)]
		RefreshMapItemData = 13,
		[ProtoEnum(Name=@"PlayerFashionData", Value=14)]
		PlayerFashionData = 14,
		[ProtoEnum(Name=@"BagOptError", Value=15)]
		BagOptError = 15,
		[ProtoEnum(Name=@"ChangeCurWeapon", Value=16)]
		ChangeCurWeapon = 16,
		[ProtoEnum(Name=@"PoisonAreaData", Value=17)]
		PoisonAreaData = 17,
		[ProtoEnum(Name=@"LoadComplete", Value=18)]
		LoadComplete = 18,
		[ProtoEnum(Name=@"Dead", Value=19)]
		Dead = 19,
		[ProtoEnum(Name=@"Dying", Value=20)]
		Dying = 20,
		[ProtoEnum(Name=@"Relive", Value=21)]
		Relive = 21,
		[ProtoEnum(Name=@"RefreshHP", Value=22)]
		RefreshHP = 22,
		/// <summary>
		/// RefreshSpeed is 24 because 23 is unassigned; a new member given 23 would not collide
		/// with any existing SceneCmd value.
		/// </summary>
		[ProtoEnum(Name=@"RefreshSpeed", Value=24)]
		RefreshSpeed = 24,
		[ProtoEnum(Name=@"CheatCode", Value=25)]
		CheatCode = 25,
		[ProtoEnum(Name=@"WeaponReload", Value=26)]
		WeaponReload = 26,
		[ProtoEnum(Name=@"Injured", Value=27)]
		Injured = 27,
		[ProtoEnum(Name=@"LoadScene", Value=28)]
		LoadScene = 28,
		[ProtoEnum(Name=@"BulletTrail", Value=29)]
		BulletTrail = 29,
		[ProtoEnum(Name=@"PlayerOffline", Value=30)]
		PlayerOffline = 30,
		/// <summary>
		/// DebugOptional (31) is a SceneCmd value; SceneDebugCode below is a separate enum whose
		/// numbers restart at zero.
		/// </summary>
		[ProtoEnum(Name=@"DebugOptional", Value=31)]
		DebugOptional = 31,
		[ProtoEnum(Name=@"StartFly", Value=32)]
		StartFly = 32,
		[ProtoEnum(Name=@"PlaneInfo", Value=33)]
		PlaneInfo = 33,
		[ProtoEnum(Name=@"FlyMove", Value=34)]
		FlyMove = 34,
		[ProtoEnum(Name=@"FlyJump", Value=35)]
		FlyJump = 35,
		[ProtoEnum(Name=@"BalanceInfo", Value=36)]
		BalanceInfo = 36,
		[ProtoEnum(Name=@"SpeedUp", Value=37)]
		SpeedUp = 37,
		[ProtoEnum(Name=@"RefreshTeamerData", Value=38)]
		RefreshTeamerData = 38,
		[ProtoEnum(Name=@"GameResult", Value=39)]
		GameResult = 39,
		[ProtoEnum(Name=@"RefreshPower", Value=40)]
		RefreshPower = 40,
		[ProtoEnum(Name=@"BeHit", Value=41)]
		BeHit = 41,
		[ProtoEnum(Name=@"RemoveItemInGroup", Value=42)]
		RemoveItemInGroup = 42,
		[ProtoEnum(Name=@"EntityMove", Value=43)]
		EntityMove = 43,
		[ProtoEnum(Name=@"IntoStage", Value=44)]
		IntoStage = 44,
		[ProtoEnum(Name=@"ExitStage", Value=45)]
		ExitStage = 45,
		[ProtoEnum(Name=@"EntityBlink", Value=46)]
		EntityBlink = 46,
		[ProtoEnum(Name=@"SceneEntityPhysPos", Value=47)]
		SceneEntityPhysPos = 47,
		[ProtoEnum(Name=@"BuffOpt", Value=48)]
		BuffOpt = 48,
		[ProtoEnum(Name=@"UseItem", Value=49)]
		UseItem = 49,
		[ProtoEnum(Name=@"RefreshStateBit", Value=50)]
		RefreshStateBit = 50,
		[ProtoEnum(Name=@"Help", Value=51)]
		Help = 51,
		[ProtoEnum(Name=@"ReqItemGroupInfo", Value=52)]
		ReqItemGroupInfo = 52,
		[ProtoEnum(Name=@"RefreshKillNum", Value=53)]
		RefreshKillNum = 53,
		[ProtoEnum(Name=@"RefreshDeadInfo", Value=54)]
		RefreshDeadInfo = 54,
		[ProtoEnum(Name=@"OpenGunSight", Value=55)]
		OpenGunSight = 55,
		[ProtoEnum(Name=@"RefreshShield", Value=56)]
		RefreshShield = 56,
		[ProtoEnum(Name=@"OpenShield", Value=57)]
		OpenShield = 57,
		[ProtoEnum(Name=@"RangeHit", Value=58)]
		RangeHit = 58,
		[ProtoEnum(Name=@"BroadCastPoint", Value=59)]
		BroadCastPoint = 59,
		[ProtoEnum(Name=@"ReqWitness", Value=60)]
		ReqWitness = 60,
		[ProtoEnum(Name=@"UnMatch", Value=61)]
		UnMatch = 61,
		[ProtoEnum(Name=@"GameMatch", Value=62)]
		GameMatch = 62,
		[ProtoEnum(Name=@"RetPlayerLogin", Value=63)]
		RetPlayerLogin = 63,
		/// <summary>
		/// From here members often come as request/reply pairs on adjacent values: ReqPlayResult 64
		/// with RetPlayResult 65, ReqJoinFight 68 with RetJoinFight 69, SelectProf 71 with
		/// RetSelProf 72, and ReqCancel 73 with RetCancel 74.
		/// </summary>
		[ProtoEnum(Name=@"ReqPlayResult", Value=64)]
		ReqPlayResult = 64,
		[ProtoEnum(Name=@"RetPlayResult", Value=65)]
		RetPlayResult = 65,
		[ProtoEnum(Name=@"ClientAction", Value=66)]
		ClientAction = 66,
		[ProtoEnum(Name=@"BroadFrame", Value=67)]
		BroadFrame = 67,
		[ProtoEnum(Name=@"ReqJoinFight", Value=68)]
		ReqJoinFight = 68,
		[ProtoEnum(Name=@"RetJoinFight", Value=69)]
		RetJoinFight = 69,
		[ProtoEnum(Name=@"BeginGame", Value=70)]
		BeginGame = 70,
		[ProtoEnum(Name=@"SelectProf", Value=71)]
		SelectProf = 71,
		[ProtoEnum(Name=@"RetSelProf", Value=72)]
		RetSelProf = 72,
		[ProtoEnum(Name=@"ReqCancel", Value=73)]
		ReqCancel = 73,
		[ProtoEnum(Name=@"RetCancel", Value=74)]
		RetCancel = 74
	}
	
	/// <summary>
	/// SceneDebugCode holds values 0 to 3 with no gaps, and its zero member is prefixed with the
	/// enum name, as in SceneCmd_Unknown and ServerCmd_Unknown.
	/// </summary>
	[ProtoContract(Name=@"SceneDebugCode")]
	public enum SceneDebugCode
	{
        		
		[ProtoEnum(Name=@"SceneDebugCode_Unknown", Value=0)]
		SceneDebugCode_Unknown = 0,
		[ProtoEnum(Name=@"Crazy", Value=1)]
		Crazy = 1,
		[ProtoEnum(Name=@"Steel", Value=2)]
		Steel = 2,
		[ProtoEnum(Name=@"DissSteel", Value=3)]
		DissSteel = 3
	}
	
	/// <summary>
	/// ServerCmd splits into two numeric blocks: 1 to 9, starting with RoomServerLogin and
	/// RoomServerResult, and 100 to 114, whose members all begin with Gate; 10 to 99 are unused.
	/// </summary>
	[ProtoContract(Name=@"ServerCmd")]
	public enum ServerCmd
	{
        		
		[ProtoEnum(Name=@"ServerCmd_Unknown", Value=0)]
		ServerCmd_Unknown = 0,
		[ProtoEnum(Name=@"RoomServerLogin", Value=1)]
		RoomServerLogin = 1,
		[ProtoEnum(Name=@"RoomServerResult", Value=2)]
		RoomServerResult = 2,
		[ProtoEnum(Name=@"S2S", Value=3)]
		S2S = 3,
		[ProtoEnum(Name=@"AddScene", Value=4)]
		AddScene = 4,
		[ProtoEnum(Name=@"RemoveScene", Value=5)]
		RemoveScene = 5,
		[ProtoEnum(Name=@"UpdateScene", Value=6)]
		UpdateScene = 6,
		[ProtoEnum(Name=@"PlayerNumber", Value=7)]
		PlayerNumber = 7,
		[ProtoEnum(Name=@"LoadConfig", Value=8)]
		LoadConfig = 8,
		[ProtoEnum(Name=@"ReserveSlot", Value=9)]
		ReserveSlot = 9,
		/// <summary>
		/// GateServerLogin (100) and GateServerResult (101) mirror RoomServerLogin (1) and
		/// RoomServerResult (2), offset by 100.
		/// </summary>
		[ProtoEnum(Name=@"GateServerLogin", Value=100)]
		GateServerLogin = 100,
		[ProtoEnum(Name=@"GateServerResult", Value=101)]
		GateServerResult = 101,
		[ProtoEnum(Name=@"GateS2GateSServerCmd", Value=102)]
		GateS2GateSServerCmd = 102,
		[ProtoEnum(Name=@"GateUserNum", Value=103)]
		GateUserNum = 103,
		[ProtoEnum(Name=@"GateSTeamChat", Value=104)]
		GateSTeamChat = 104,
		[ProtoEnum(Name=@"GateUser2Client", Value=105)]
		GateUser2Client = 105,
		[ProtoEnum(Name=@"GateSChangeTeamMachType", Value=106)]
		GateSChangeTeamMachType = 106,
		[ProtoEnum(Name=@"GateSUpdateTeam", Value=107)]
		GateSUpdateTeam = 107,
		[ProtoEnum(Name=@"GateSTeamInfo", Value=108)]
		GateSTeamInfo = 108,
		[ProtoEnum(Name=@"GateSTeamAnswer", Value=109)]
		GateSTeamAnswer = 109,
		[ProtoEnum(Name=@"GateSTeamQuit", Value=110)]
		GateSTeamQuit = 110,
		[ProtoEnum(Name=@"GateSTeamIntoRoom", Value=111)]
		GateSTeamIntoRoom = 111,
		[ProtoEnum(Name=@"GateSTeamPlayerData", Value=112)]
		GateSTeamPlayerData = 112,
		[ProtoEnum(Name=@"GateSTeamReady", Value=113)]
		GateSTeamReady = 113,
		/// <summary>
		/// GateS2GateSGateCmd (114) is the highest ServerCmd value; the next free numbers are 10 in
		/// the first block and 115 in the second.
		/// </summary>
		[ProtoEnum(Name=@"GateS2GateSGateCmd", Value=114)]
		GateS2GateSGateCmd = 114
	}
	
}
