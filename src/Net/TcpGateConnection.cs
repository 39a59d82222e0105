using System;
using System.Net;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Net
{
	/// <summary>
	/// Gateway link, type 1. Its address comes from Globals.gateway_address as "host:port".
	/// </summary>
	public class TcpGateConnection : TcpConnection
	{
		public override void Init()
		{
			base.Init();
			this.type = 1;
			this.RegisterMsg(2, new OnMessageCallback(this.OnPlayerGatewayLogin));
			this.RegisterMsg(14, new OnMessageCallback(this.OnPlayerGatewayLoginRet));
		}

		public override void ConnectServer()
		{
			string[] array = Globals.gateway_address.Split(new char[]
			{
				':'
			});
			if (array.Length != 2)
			{
				SampleDebuger.LogError("读取网关地址错误: " + Globals.gateway_address);
				return;
			}
			string hostName = array[0];
			ushort port = Convert.ToUInt16(array[1]);
			IPAddress iPAddres = this.getIPAddres(hostName);
			if (iPAddres == null)
			{
				return;
			}
			IPEndPoint ipEndPoint = new IPEndPoint(iPAddres, (int)port);
			this.AsyncConnectToServer(ipEndPoint, 1, new OnSocketCallback(this.OnGatewayConnect), new OnSocketCallback(this.OnGatewayConnectFail));
		}

		private void OnGatewayConnect()
		{
			SampleDebuger.Log("连接网关成功");
			// Queues command 2 locally with a null message. OnPlayerGatewayLogin then sends the
			// login request on the next Update, and putMsg ignores the null.
			LSingleton<TcpHelper>.Instance.pushGameMsg(null, 2, 1, false);
			// The heartbeat object is created only on a normal connect. A resume reconnect just
			// clears the flag.
			if (!this.inResumeGame)
			{
				new GameObject("HeartBeat").AddComponent<StayForever>();
			}
			else
			{
				this.inResumeGame = false;
			}
		}

		private void OnGatewayConnectFail()
		{
			SampleDebuger.Log("连接房间失败");
		}

		private void OnPlayerGatewayLogin(UMessage msg)
		{
			UMessage msg2 = UMessagePool.Instance.getMsg();
			msg2.WriteHead(2);
			usercmd.GateUserLogin gateUserLogin = new usercmd.GateUserLogin();
			gateUserLogin.id = Convert.ToUInt64(Globals.charId);
			gateUserLogin.name = Globals.charName;
			gateUserLogin.key = Globals.gateway_login_key;
			gateUserLogin.IsUdp = false;
			msg2.WriteProto<usercmd.GateUserLogin>(gateUserLogin);
			this.Send(msg2, false);
			UMessagePool.Instance.putMsg(msg);
		}

		/// <summary>
		/// The server's login reply sets the player id and name, then either switches the hall to
		/// online mode or loads the hall.
		/// </summary>
		private void OnPlayerGatewayLoginRet(UMessage msg)
		{
			usercmd.GatePlayerData gatePlayerData = msg.ReadProto<usercmd.GatePlayerData>();
			PlayerMgr.Instance.charid = (uint)gatePlayerData.UserId;
			Globals.charId = gatePlayerData.UserId;
			Globals.charName = gatePlayerData.Name;
			SampleDebuger.Log(string.Concat(new object[]
			{
				"userid: ",
				gatePlayerData.UserId,
				" name: ",
				gatePlayerData.Name,
				" model:",
				gatePlayerData.Model
			}));
			if (Globals.offlineMode)
			{
				Globals.offlineMode = false;
				if (LoadSceneUtil.Instance.isHallScene())
				{
					LuaManager.getInstance().callFunction("StateMainMenu.toOnlineMode", new object[0]);
				}
				else
				{
					LoadSceneUtil.Instance.loadSceneAct("Hall", null);
				}
			}
			else
			{
				LoadSceneUtil.Instance.loadSceneAct("Hall", null);
			}
			UMessagePool.Instance.putMsg(msg);
		}

		/// <summary>
		/// Logs only on the 0 to 1 change, so repeated resume messages log once.
		/// </summary>
		public override void ResumeGame(UMessage msg)
		{
			if (this.socket_state == 0)
			{
				SampleDebuger.LogWarning("Gateway断开");
				this.socket_state = 1;
			}
		}
	}
}
