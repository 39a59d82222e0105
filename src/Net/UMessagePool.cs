/*
 * Process-wide pool of UMessage objects, filled with 20 at start and capped at 20. getMsg pops and
 * clears one, or allocates a new one when empty. putMsg pushes one back unless the pool is full,
 * in which case it is left for the garbage collector. Both take a lock on the stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Net
{
	public class UMessagePool
	{
		private static UMessagePool _instance = new UMessagePool();

		private int maxCache = 20;

		private Stack<UMessage> pool = new Stack<UMessage>();

		public static UMessagePool Instance
		{
			get
			{
				return UMessagePool._instance;
			}
		}

		private UMessagePool()
		{
			for (int i = 0; i < this.maxCache; i++)
			{
				this.pool.Push(new UMessage());
			}
		}

		public UMessage getMsg()
		{
			lock (this.pool)
			{
				if (this.pool.Count <= 0)
				{
					return new UMessage();
				}
				UMessage result = this.pool.Pop();
				result.Clear();
				return result;
			}
		}

		public void putMsg(UMessage msg)
		{
			// Ignoring null lets handlers pass on the null message that pushGameMsg queues for
			// login triggers.
			if (msg == null)
			{
				return;
			}
			lock (this.pool)
			{
				if (this.pool.Count < this.maxCache)
				{
					this.pool.Push(msg);
				}
			}
		}
	}
}
