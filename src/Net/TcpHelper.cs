using System.Collections.Generic;
using UnityEngine;

namespace Net
{
	/// <summary>
	/// Owns both links keyed by type and the per-type queues they drain. Every access to the
	/// callback queues in this class and in Update takes the matching lock.
	/// </summary>
	public class TcpHelper : LSingleton<TcpHelper>
	{
		public Dictionary<int, TcpConnection> tcpConnections = new Dictionary<int, TcpConnection>();

		public Dictionary<int, Queue<ExecuteCallback>> executeCallbackQue = new Dictionary<int, Queue<ExecuteCallback>>();

		public Dictionary<int, Queue<OnSocketCallback>> netStateCallbackQue = new Dictionary<int, Queue<OnSocketCallback>>();

		public Dictionary<int, object> lockExecCallbkQue = new Dictionary<int, object>();

		public Dictionary<int, object> lockNetStateCallbkQue = new Dictionary<int, object>();

		/// <summary>
		/// The lock objects must exist before pushGameMsg or Update runs, because both index the
		/// lock dictionaries directly with no fallback.
		/// </summary>
		public void Init()
		{
			this.lockExecCallbkQue[1] = new object();
			this.lockExecCallbkQue[2] = new object();
			this.lockNetStateCallbkQue[1] = new object();
			this.lockNetStateCallbkQue[2] = new object();
			this.tcpConnections.Clear();
			TcpConnection tcpConnection = new TcpGateConnection();
			tcpConnection.Init();
			this.tcpConnections.Add(1, tcpConnection);
			TcpConnection tcpConnection2 = new TcpRoomConnection();
			tcpConnection2.Init();
			this.tcpConnections.Add(2, tcpConnection2);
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

		public void DoRegisterMsg(int type, ushort cmdId)
		{
			TcpConnection tcpConnection = this.GetTcpConnection(type);
			if (tcpConnection != null)
			{
				tcpConnection.DoRegisterMsg(cmdId);
			}
		}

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
		/// A message whose id has no handler on that link is not queued. msg may be null, as the
		/// connect callbacks pass.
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

		/// <summary>
		/// Called every frame by NetWorkModuleHelper; each link drains its own queues.
		/// </summary>
		public void Update()
		{
			using (Dictionary<int, TcpConnection>.Enumerator enumerator = this.tcpConnections.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, TcpConnection> current = enumerator.Current;
					current.Value.Update();
				}
			}
		}

		public void OnDestroy()
		{
			using (Dictionary<int, TcpConnection>.Enumerator enumerator = this.tcpConnections.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, TcpConnection> current = enumerator.Current;
					current.Value.OnDestroy();
				}
			}
		}

		/// <summary>
		/// The error command differs by link: 1 on the room link, 4 on any other type.
		/// </summary>
		public static bool isErrorMsgId(int type, ushort id)
		{
			if (type == 2)
			{
				return 1 == id;
			}
			return 4 == id;
		}
	}
}
