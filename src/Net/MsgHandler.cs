using usercmd;

namespace Net
{
	/// <summary>
	/// Registers the handlers the C# side owns: the room the server hands out over HTTP, and the
	/// gateway's error message.
	/// </summary>
	public class MsgHandler
	{
		public static readonly MsgHandler instance = new MsgHandler();

		public void Init()
		{
			Http.instance.RegistMsg((ushort)MsgType.ReqIntoFRoom, this.OnRetIntoRoom);
			LSingleton<TcpHelper>.Instance.RegisterMsg(EConnectType.World, (ushort)GatewayCmd.GErrorMsg, this.OnGateWayError);
		}

		/// <summary>
		/// The answer names the room's address and login key; the room link connects with them.
		/// </summary>
		private void OnRetIntoRoom(UMessage msg)
		{
			RetConGateWay ret = msg.ReadProto<RetConGateWay>();
			Globals.room_address = ret.Addr;
			Globals.room_login_key = ret.Key;
			LSingleton<TcpHelper>.Instance.ConnectServer(EConnectType.Room);
		}

		private void OnGateWayError(UMessage msg)
		{
			GateWayErrorMsg err = msg.ReadProto<GateWayErrorMsg>();
			SampleDebuger.LogError("GateWayErrorMsg: " + (ErrCode)err.RetCode);
			WarningBox.create("网络异常！错误码: " + err.RetCode, null, "确定");
			UMessagePool.Instance.putMsg(msg);
		}
	}
}
