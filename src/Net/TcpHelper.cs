/*
 * Singleton that holds one connection per connect type (World gateway and Room). For each type it
 * keeps a queue of message callbacks and a queue of state callbacks, each queue with its own lock
 * object. pushGameMsg and EnqueueStateCallbk fill those queues, and Update lets each connection
 * drain its own. Init must run first: the lock dictionaries are filled only there, and indexing
 * them with any other type throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Net
{
	public class TcpHelper : LSingleton<TcpHelper>
	{
		public Dictionary<int, TcpConnection> tcpConnections = new Dictionary<int, TcpConnection>();

		public Dictionary<int, Queue<ExecuteCallback>> executeCallbackQue = new Dictionary<int, Queue<ExecuteCallback>>();

		public Dictionary<int, Queue<OnSocketCallback>> netStateCallbackQue = new Dictionary<int, Queue<OnSocketCallback>>();

		public Dictionary<int, object> lockExecCallbkQue = new Dictionary<int, object>();

		public Dictionary<int, object> lockNetStateCallbkQue = new Dictionary<int, object>();

		public void Init()
		{
			this.lockExecCallbkQue[EConnectType.World] = new object();
			this.lockExecCallbkQue[EConnectType.Room] = new object();
			this.lockNetStateCallbkQue[EConnectType.World] = new object();
			this.lockNetStateCallbkQue[EConnectType.Room] = new object();
			// Clearing lets Init run again without Add throwing on existing keys.
			this.tcpConnections.Clear();
			TcpConnection gateConnection = new TcpGateConnection();
			gateConnection.Init();
			this.tcpConnections.Add(EConnectType.World, gateConnection);
			TcpConnection roomConnection = new TcpRoomConnection();
			roomConnection.Init();
			this.tcpConnections.Add(EConnectType.Room, roomConnection);
		}

		public void clearExecuteQueue(int type)
		{
			lock (this.lockExecCallbkQue[type])
			{
				Queue<ExecuteCallback> queue;
				if (this.executeCallbackQue.TryGetValue(type, out queue))
				{
					queue.Clear();
				}
			}
		}

		/// <summary>
		/// Creates the queue for a type on first use, under the lock Update takes.
		/// </summary>
		public void EnqueueStateCallbk(int type, OnSocketCallback callback)
		{
			lock (this.lockNetStateCallbkQue[type])
			{
				Queue<OnSocketCallback> queue;
				if (!this.netStateCallbackQue.TryGetValue(type, out queue))
				{
					queue = new Queue<OnSocketCallback>();
					this.netStateCallbackQue[type] = queue;
				}
				queue.Enqueue(callback);
			}
		}

		public TcpConnection GetTcpConnection(int type)
		{
			TcpConnection result = null;
			this.tcpConnections.TryGetValue(type, out result);
			return result;
		}

		public void ConnectServer(int type)
		{
			TcpConnection tcpConnection = this.GetTcpConnection(type);
			if (tcpConnection != null)
			{
				tcpConnection.ConnectServer();
			}
		}

		public void RegisterMsg(int type, ushort cmdId, OnMessageCallback callback)
		{
			TcpConnection tcpConnection = this.GetTcpConnection(type);
			if (tcpConnection != null)
			{
				tcpConnection.RegisterMsg(cmdId, callback);
			}
		}

		public void UnregisterMsg(int type, ushort cmdId)
		{
			TcpConnection tcpConnection = this.GetTcpConnection(type);
			if (tcpConnection != null)
			{
				tcpConnection.UnregisterMsg(cmdId);
			}
		}

		/// <summary>
		/// Returns false only when no connection of that type exists; true does not mean a socket
		/// was open.
		/// </summary>
		public bool Send(int type, UMessage msg, bool isToSelf = false)
		{
			TcpConnection tcpConnection = this.GetTcpConnection(type);
			if (tcpConnection != null)
			{
				tcpConnection.Send(msg, false);
				return true;
			}
			return false;
		}

		/// <summary>
		/// A message is queued only if its connection has a handler for id; otherwise nothing is
		/// enqueued. needClear empties the queue first, so pending items are discarded before this
		/// one is added.
		/// </summary>
		public void pushGameMsg(UMessage msg, ushort id, int type, bool needClear = false)
		{
			if (needClear)
			{
				this.clearExecuteQueue(type);
			}
			TcpConnection tcpConnection = this.GetTcpConnection(type);
			if (tcpConnection != null)
			{
				OnMessageCallback messageCallback = tcpConnection.GetMessageCallback(id);
				if (messageCallback != null)
				{
					lock (this.lockExecCallbkQue[type])
					{
						Queue<ExecuteCallback> queue;
						if (!this.executeCallbackQue.TryGetValue(type, out queue))
						{
							queue = new Queue<ExecuteCallback>();
							this.executeCallbackQue[type] = queue;
						}
						queue.Enqueue(new ExecuteCallback(msg, messageCallback));
					}
				}
			}
		}

		public void Update()
		{
			foreach (TcpConnection tcpConnection in this.tcpConnections.Values)
			{
				tcpConnection.Update();
			}
		}

		public void OnDestroy()
		{
			foreach (TcpConnection tcpConnection in this.tcpConnections.Values)
			{
				tcpConnection.OnDestroy();
			}
		}

		/// <summary>
		/// Room connections use SceneCmd.ErrorMsg as their error id; every other type uses
		/// MsgType.MsgError.
		/// </summary>
		public static bool isErrorMsgId(int type, ushort id)
		{
			if (type == EConnectType.Room)
			{
				return (ushort)usercmd.SceneCmd.ErrorMsg == id;
			}
			return (ushort)usercmd.MsgType.MsgError == id;
		}
	}
}
