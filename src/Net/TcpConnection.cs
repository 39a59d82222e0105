/*
 * Base class for one TCP connection of a given type. It owns a USocket and a table of handlers
 * keyed by command id. TcpHelper.pushGameMsg puts message/handler pairs into a per-type queue
 * under a lock. Each frame Update moves a batch out under that lock, runs the batch outside it,
 * and then runs at most one queued state callback. Subclasses call base.Init and then set type,
 * which must be a key TcpHelper.Init created locks for.
 */
using System;
using System.Collections.Generic;
using System.Net;
using LuaInterface;
using UnityEngine;

namespace Net
{
	public class TcpConnection
	{
		public const ushort luaMessageID = 10010;

		public const ushort resumeMessageID = 10011;

		public USocket currentSocket;

		public int type;

		/// <summary>
		/// Set to 0 when a connect starts and to 1 on dispose or resume; subclasses use 0 to detect
		/// that a live connection dropped.
		/// </summary>
		public ushort socket_state;

		public bool inResumeGame;

		/// <summary>
		/// A field, not a local, so callbacks left over after an exception run first on the next
		/// Update.
		/// </summary>
		private Queue<ExecuteCallback> curCallbackQueue = new Queue<ExecuteCallback>();

		public Dictionary<ushort, OnMessageCallback> callbackDict = new Dictionary<ushort, OnMessageCallback>();

		public virtual void Init()
		{
			this.RegisterMsg(TcpConnection.luaMessageID, TcpConnection.ReceiveViaLua);
			this.RegisterMsg(TcpConnection.resumeMessageID, this.ResumeGame);
		}

		public virtual void ConnectServer()
		{
		}

		public virtual void ResumeGame(UMessage msg)
		{
			this.socket_state = 1;
		}

		/// <summary>
		/// A zero id or a missing body returns without pooling the message. Otherwise the id, the
		/// body and the timestamp go to the Lua function NetManager.receiveMsg, and then the
		/// message and the byte array are returned to their pools.
		/// </summary>
		public static void ReceiveViaLua(UMessage msg)
		{
			if (0 == msg.MsgId)
			{
				return;
			}
			int length;
			byte[] value = msg.ReadBytes(out length);
			if (value == null)
			{
				return;
			}
			LuaByteBuffer obj = new LuaByteBuffer(value, length);
			LuaManager.getInstance().callFunction("NetManager.receiveMsg", new object[]
			{
				msg.MsgId,
				obj,
				msg.timeStamp
			});
			UMessagePool.Instance.putMsg(msg);
			UMessagBufferPool.Instance.putBuffer(value);
		}

		public void DisposeConnect()
		{
			if (this.currentSocket != null)
			{
				SampleDebuger.LogColor("关闭socket连接, 连接类型: " + this.type, "green");
				this.currentSocket.Dispose();
				this.socket_state = 1;
			}
			this.currentSocket = null;
		}

		public OnMessageCallback GetMessageCallback(ushort id)
		{
			OnMessageCallback result;
			this.callbackDict.TryGetValue(id, out result);
			return result;
		}

		/// <summary>
		/// Disposes any previous socket before starting the new connect.
		/// </summary>
		public void AsyncConnectToServer(IPEndPoint ipEndPoint, int type, OnSocketCallback onConnect, OnSocketCallback onConnectFail)
		{
			if (this.currentSocket != null)
			{
				this.currentSocket.Dispose();
			}
			this.currentSocket = new USocket(type);
			this.socket_state = 0;
			this.currentSocket.Connect(ipEndPoint, onConnect, onConnectFail, null, null);
		}

		public void RegisterMsg(ushort cmdId, OnMessageCallback callback)
		{
			this.callbackDict[cmdId] = callback;
		}

		public void UnregisterMsg(ushort cmdId)
		{
			this.callbackDict.Remove(cmdId);
		}

		/// <summary>
		/// Only parses a literal IP address; a host name yields null, and ConnectServer then stops.
		/// </summary>
		public IPAddress getIPAddres(string hostName)
		{
			IPAddress result;
			try
			{
				if (IPAddress.TryParse(hostName, out result))
				{
					return result;
				}
			}
			catch (Exception e)
			{
				SampleDebuger.LogError(e);
			}
			return null;
		}

		/// <summary>
		/// Without a socket nothing is sent and no error is raised.
		/// </summary>
		public void Send(UMessage msg, bool isToSelf = false)
		{
			if (this.currentSocket != null)
			{
				this.currentSocket.Send(msg, false);
			}
		}

		public void SendImmediate(UMessage msg)
		{
			this.Send(msg, false);
		}

		public void Update()
		{
			try
			{
				lock (LSingleton<TcpHelper>.Instance.lockExecCallbkQue[this.type])
				{
					Queue<ExecuteCallback> queue;
					if (LSingleton<TcpHelper>.Instance.executeCallbackQue.TryGetValue(this.type, out queue))
					{
						// The batch size is stepped: 25 pending → 20 taken, 15 → 10, 8 → 5, 4 →
						// all 4. The rest stay for later frames.
						int count = queue.Count;
						int take;
						if (count > 20)
						{
							take = 20;
						}
						else if (count > 10)
						{
							take = 10;
						}
						else if (queue.Count > 5)
						{
							take = 5;
						}
						else
						{
							take = count;
						}
						while (take > 0)
						{
							this.curCallbackQueue.Enqueue(queue.Dequeue());
							take--;
						}
					}
				}
				// Callbacks run after the lock is released, so enqueuers are not blocked while
				// handlers execute.
				while (this.curCallbackQueue.Count > 0)
				{
					ExecuteCallback executeCallback = this.curCallbackQueue.Dequeue();
					executeCallback.callback(executeCallback.msg);
				}
				// At most one state callback runs per frame.
				OnSocketCallback onSocketCallback = null;
				lock (LSingleton<TcpHelper>.Instance.lockNetStateCallbkQue[this.type])
				{
					Queue<OnSocketCallback> stateQueue;
					if (LSingleton<TcpHelper>.Instance.netStateCallbackQue.TryGetValue(this.type, out stateQueue) && stateQueue.Count > 0)
					{
						onSocketCallback = stateQueue.Dequeue();
					}
				}
				if (onSocketCallback != null)
				{
					onSocketCallback();
				}
			}
			catch (Exception ex)
			{
				SampleDebuger.LogError(" error while network update" + ex.ToString());
			}
		}

		public void OnDestroy()
		{
			this.DisposeConnect();
		}
	}
}
