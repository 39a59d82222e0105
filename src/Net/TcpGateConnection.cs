/*
 * Gateway (World) connection. It reads host:port from Globals.gateway_address and connects. On
 * connect it queues the GUserLogin handler, which sends the login proto. The GPlayerData reply
 * stores the player identity and moves to the Hall scene, or switches the menu to online mode.
 */
using System;
using System.Net;
using UnityEngine;

namespace Net
{
	public class TcpGateConnection : TcpConnection
	{
		public override void Init()
		{
			base.Init();
			this.type = EConnectType.World;
			this.RegisterMsg((ushort)usercmd.GatewayCmd.GUserLogin, this.OnPlayerGatewayLogin);
			this.RegisterMsg((ushort)usercmd.GatewayCmd.GPlayerData, this.OnPlayerGatewayLoginRet);
		}

		public override void ConnectServer()
		{
			string[] address = Globals.gateway_address.Split(':');
			if (address.Length != 2)
			{
				SampleDebuger.LogError("读取网关地址错误: " + Globals.gateway_address);
				return;
			}
			string hostName = address[0];
			ushort port = Convert.ToUInt16(address[1]);
			IPAddress ipAddress = this.getIPAddres(hostName);
			if (ipAddress == null)
			{
				return;
			}
			IPEndPoint ipEndPoint = new IPEndPoint(ipAddress, port);
			this.AsyncConnectToServer(ipEndPoint, EConnectType.World, this.OnGatewayConnect, this.OnGatewayConnectFail);
		}

		private void OnGatewayConnect()
		{
			SampleDebuger.Log("连接网关成功");
			// Queues the login handler with a null message, so the login is sent later from
			// TcpConnection.Update instead of here.
			LSingleton<TcpHelper>.Instance.pushGameMsg(null, (ushort)usercmd.GatewayCmd.GUserLogin, EConnectType.World, false);
			// The HeartBeat object is created only on a fresh connect; a resumed connect just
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
			UMessage loginMsg = UMessagePool.Instance.getMsg();
			loginMsg.WriteHead((ushort)usercmd.GatewayCmd.GUserLogin);
			usercmd.GateUserLogin gateUserLogin = new usercmd.GateUserLogin();
			gateUserLogin.id = Globals.charId;
			gateUserLogin.name = Globals.charName;
			gateUserLogin.key = Globals.gateway_login_key;
			gateUserLogin.IsUdp = false;
			loginMsg.WriteProto(gateUserLogin);
			this.Send(loginMsg, false);
			// msg is null when this handler was queued by OnGatewayConnect; putMsg ignores null.
			UMessagePool.Instance.putMsg(msg);
		}

		private void OnPlayerGatewayLoginRet(UMessage msg)
		{
			usercmd.GatePlayerData gatePlayerData = msg.ReadProto<usercmd.GatePlayerData>();
			PlayerMgr.Instance.charid = (uint)gatePlayerData.UserId;
			Globals.charId = gatePlayerData.UserId;
			Globals.charName = gatePlayerData.Name;
			SampleDebuger.Log("userid: " + gatePlayerData.UserId + " name: " + gatePlayerData.Name + " model:" + gatePlayerData.Model);
			// Coming back from offline mode in the hall calls Lua to switch modes; every other
			// case loads the Hall scene.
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

		public override void ResumeGame(UMessage msg)
		{
			// Only the first resume after a connect logs and changes state, because socket_state
			// is then 1.
			if (this.socket_state == 0)
			{
				SampleDebuger.LogWarning("Gateway断开");
				this.socket_state = 1;
			}
		}
	}
}
