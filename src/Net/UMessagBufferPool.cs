using System.Collections.Generic;

namespace Net
{
	/// <summary>
	/// Reuses the byte arrays that UMessage.ReadBytes hands out. The stack is locked, since messages
	/// are read on socket threads too.
	/// </summary>
	public class UMessagBufferPool
	{
		private static UMessagBufferPool _instance = new UMessagBufferPool();

		private const int maxCache = 20;

		private Stack<byte[]> pool = new Stack<byte[]>();

		public static UMessagBufferPool Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// An array of at least length bytes; a pooled one that is too short is dropped.
		/// </summary>
		public byte[] getBuffer(int length)
		{
			lock (pool)
			{
				while (pool.Count > 0)
				{
					byte[] ret = pool.Pop();
					if (ret.Length >= length)
					{
						return ret;
					}
				}
			}
			return new byte[length < 1024 ? 1024 : length];
		}

		public void putBuffer(byte[] buffer)
		{
			lock (pool)
			{
				if (buffer != null && pool.Count < maxCache)
				{
					pool.Push(buffer);
				}
			}
		}
	}
}
