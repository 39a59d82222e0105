/*
 * Room connection, built like the gateway one but reading Globals.room_address. Its PlayerLogin
 * handler sends a SceneLogin, and the login reply marks it as logged in and goes on to Lua. On
 * resume after a drop it may warn the user, and the warning's button leaves combat or tells Lua
 * the room link broke.
 */
using System;

namespace Net
{
	public class TcpRoomConnection : TcpConnection
	{
		/// <summary>
		/// Set by the login reply and cleared on resume, so the warning appears at most once per
		/// login.
		/// </summary>
		private bool logined;

		public override void Init()
		{
			base.Init();
			this.type = EConnectType.Room;
			this.RegisterMsg((ushort)usercmd.SceneCmd.ErrorMsg, this.OnErrorMsg);
			this.RegisterMsg((ushort)usercmd.SceneCmd.PlayerLogin, this.OnPlayerSceneLogin);
			this.RegisterMsg((ushort)usercmd.SceneCmd.RetPlayerLogin, this.OnRetPlayerLogin);
		}

		public override void ConnectServer()
		{
			string[] address = Globals.room_address.Split(':');
			if (address.Length != 2)
			{
				SampleDebuger.LogError("读取网关地址错误: " + Globals.room_address);
				return;
			}
			string hostName = address[0];
			ushort port = Convert.ToUInt16(address[1]);
			System.Net.IPAddress ipAddress = this.getIPAddres(hostName);
			if (ipAddress == null)
			{
				return;
			}
			System.Net.IPEndPoint ipEndPoint = new System.Net.IPEndPoint(ipAddress, port);
			this.AsyncConnectToServer(ipEndPoint, EConnectType.Room, this.OnRoomConnect, this.OnRoomConnectFail);
		}

		private void OnRoomConnect()
		{
			SampleDebuger.Log("连接房间成功");
			LSingleton<TcpHelper>.Instance.pushGameMsg(null, (ushort)usercmd.SceneCmd.PlayerLogin, EConnectType.Room, false);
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
			UMessage loginMsg = UMessagePool.Instance.getMsg();
			loginMsg.WriteHead((ushort)usercmd.SceneCmd.PlayerLogin);
			usercmd.SceneLogin sceneLogin = new usercmd.SceneLogin();
			sceneLogin.id = Globals.charId;
			sceneLogin.name = Globals.charName;
			sceneLogin.key = Globals.room_login_key;
			sceneLogin.IsUdp = false;
			loginMsg.WriteProto(sceneLogin);
			this.Send(loginMsg, false);
			UMessagePool.Instance.putMsg(msg);
		}

		private void OnRetPlayerLogin(UMessage msg)
		{
			this.logined = true;
			// Lua handles the reply; ReceiveViaLua also returns it to the pool.
			TcpConnection.ReceiveViaLua(msg);
		}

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
				// In a combat scene, PVE never warns, and another combat type warns only until it
				// is over. Outside combat it always warns.
				if (!LoadSceneUtil.Instance.isCombatScene() || (CombatModel.curCombatType != CombatType.PVE && !CombatMgr.instance.CombatOver))
				{
					WarningBox.create("网络异常！请检查您的网络连接", this.onBreakConnect, "确定");
				}
			}
		}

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
