using System;
using System.Runtime.CompilerServices;

namespace Net
{
	/// <summary>
	/// Room link, type 2. logined is set by the login reply, so a later drop warns the player only
	/// once.
	/// </summary>
	public class TcpRoomConnection : TcpConnection
	{
		private bool logined;

		public override void Init()
		{
			base.Init();
			this.type = 2;
			this.RegisterMsg(1, new OnMessageCallback(this.OnErrorMsg));
			this.RegisterMsg(2, new OnMessageCallback(this.OnPlayerSceneLogin));
			this.RegisterMsg(63, new OnMessageCallback(this.OnRetPlayerLogin));
		}

		public override void ConnectServer()
		{
			string[] array = Globals.room_address.Split(new char[]
			{
				':'
			});
			if (array.Length != 2)
			{
				SampleDebuger.LogError("读取网关地址错误: " + Globals.room_address);
				return;
			}
			string hostName = array[0];
			ushort port = Convert.ToUInt16(array[1]);
			System.Net.IPAddress iPAddres = this.getIPAddres(hostName);
			if (iPAddres == null)
			{
				return;
			}
			System.Net.IPEndPoint ipEndPoint = new System.Net.IPEndPoint(iPAddres, (int)port);
			this.AsyncConnectToServer(ipEndPoint, 2, new OnSocketCallback(this.OnRoomConnect), new OnSocketCallback(this.OnRoomConnectFail));
		}

		private void OnRoomConnect()
		{
			SampleDebuger.Log("连接房间成功");
			// As on the gateway, queues command 2 so OnPlayerSceneLogin sends the room login on
			// the next Update.
			LSingleton<TcpHelper>.Instance.pushGameMsg(null, 2, 2, false);
		}

		private void OnRoomConnectFail()
		{
			SampleDebuger.Log("连接房间失败");
		}

		private void OnErrorMsg(UMessage msg)
		{
			WarningBox.create("网络异常！请检查您的网络连接\n如连接正常，请稍候再试", null, "确定");
			UMessagePool.Instance.putMsg(msg);
		}

		private void OnPlayerSceneLogin(UMessage msg)
		{
			UMessage msg2 = UMessagePool.Instance.getMsg();
			msg2.WriteHead(2);
			usercmd.SceneLogin sceneLogin = new usercmd.SceneLogin();
			sceneLogin.id = Convert.ToUInt64(Globals.charId);
			sceneLogin.name = Globals.charName;
			sceneLogin.key = Globals.room_login_key;
			sceneLogin.IsUdp = false;
			msg2.WriteProto<usercmd.SceneLogin>(sceneLogin);
			this.Send(msg2, false);
			UMessagePool.Instance.putMsg(msg);
		}

		/// <summary>
		/// Marks the link as logged in, then still forwards the reply to Lua, which returns the
		/// message to the pool.
		/// </summary>
		private void OnRetPlayerLogin(UMessage msg)
		{
			this.logined = true;
			TcpConnection.ReceiveViaLua(msg);
		}

		/// <summary>
		/// The warning appears at most once per login because logined is reset. In a combat scene
		/// it shows only when curCombatType is nonzero and combat is not over.
		/// </summary>
		public override void ResumeGame(UMessage msg)
		{
			if (this.socket_state == 0)
			{
				SampleDebuger.LogWarning("房间连接断开");
				this.socket_state = 1;
			}
			if (this.logined)
			{
				this.logined = false;
				if (!LoadSceneUtil.Instance.isCombatScene() || (CombatModel.curCombatType != 0 && !CombatMgr.instance.CombatOver))
				{
					WarningBox.create("网络异常！请检查您的网络连接", new Action(this.onBreakConnect), "确定");
				}
			}
		}

		/// <summary>
		/// From combat it returns to the hall; otherwise it tells Lua the room link broke.
		/// </summary>
		private void onBreakConnect()
		{
			if (LoadSceneUtil.Instance.isCombatScene())
			{
				CombatUtility.toHallScene();
			}
			else
			{
				LuaManager.getInstance().callFunction("StateMainMenu.breakRoomConnect", new object[0]);
			}
		}
	}
}
