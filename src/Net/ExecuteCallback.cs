/*
 * Pairs a message with its handler, so TcpConnection.Update can run callback(msg) later from a
 * queue.
 */
using UnityEngine;

namespace Net
{
	public class ExecuteCallback
	{
		public UMessage msg;
		public OnMessageCallback callback;

		public ExecuteCallback(UMessage _msg, OnMessageCallback _callback)
		{
			this.msg = _msg;
			this.callback = _callback;
		}
	}
}
