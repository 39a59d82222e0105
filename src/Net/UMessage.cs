using System;
using System.IO;
using System.IO.Compression;
using ProtoBuf;

namespace Net
{
	public delegate void OnMessageCallback(UMessage msg);

	public delegate void OnSocketCallback();

	/// <summary>
	/// One packet as the sockets and HTTP carry it: a 4-byte header, then the body. Header bytes 0
	/// and 1 are the body length, low byte first; byte 2 is MsgCmd and byte 3 MsgParam, which
	/// together make MsgId. The body is a protobuf message.
	/// </summary>
	public class UMessage
	{
		public const int HEAD_SIZE = 4;

		public byte[] Buffer = new byte[256];

		/// <summary>
		/// Header plus body; the bytes of Buffer past it are stale.
		/// </summary>
		public int Length;

		public byte MsgCmd;

		public byte MsgParam;

		public ushort MsgId;

		/// <summary>
		/// Milliseconds since 1970 when the packet was parsed.
		/// </summary>
		public long timeStamp;

		public static ushort GetMsgId(byte cmd, byte param)
		{
			return (ushort)(cmd | param << 8);
		}

		/// <summary>
		/// Copies the packet out of a shared receive buffer into a pooled message; call ReadHead to
		/// read its id.
		/// </summary>
		public static UMessage Parse(byte[] data, int length)
		{
			UMessage msg = UMessagePool.Instance.getMsg();
			msg.setBody(data, 0, length, 0);
			msg.Length = length;
			msg.timeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			return msg;
		}

		/// <summary>
		/// A failed request gives no bytes, and the message then reads as command 0.
		/// </summary>
		public static UMessage ParseHttp(byte[] data, int length)
		{
			UMessage msg = Parse(data, length < HEAD_SIZE ? 0 : length);
			msg.Decompress();
			msg.ReadHead();
			return msg;
		}

		public void ReadHead()
		{
			if (Length < HEAD_SIZE)
			{
				MsgCmd = 0;
				MsgParam = 0;
			}
			else
			{
				MsgCmd = Buffer[2];
				MsgParam = Buffer[3];
			}
			MsgId = GetMsgId(MsgCmd, MsgParam);
		}

		/// <summary>
		/// Starts a new packet with an empty body.
		/// </summary>
		public void WriteHead(ushort id)
		{
			MsgId = id;
			MsgCmd = (byte)id;
			MsgParam = (byte)(id >> 8);
			Buffer[0] = 0;
			Buffer[1] = 0;
			Buffer[2] = MsgCmd;
			Buffer[3] = MsgParam;
			Length = HEAD_SIZE;
		}

		public void WriteProto<T>(T proto)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				Serializer.Serialize(stream, proto);
				WriteBytes(stream.GetBuffer(), (int)stream.Length);
			}
		}

		/// <summary>
		/// Sets the body to the first length bytes of data.
		/// </summary>
		public void WriteBytes(byte[] data, int length)
		{
			setBody(data, 0, length, HEAD_SIZE);
			Length = HEAD_SIZE + length;
			Buffer[0] = (byte)length;
			Buffer[1] = (byte)(length >> 8);
		}

		public T ReadProto<T>()
		{
			using (MemoryStream stream = new MemoryStream(Buffer, HEAD_SIZE, Math.Max(0, Length - HEAD_SIZE)))
			{
				return Serializer.Deserialize<T>(stream);
			}
		}

		/// <summary>
		/// Copies the body into a buffer from UMessagBufferPool, which may be longer than the body;
		/// null when there is no body. Give the buffer back with putBuffer.
		/// </summary>
		public byte[] ReadBytes(out int length)
		{
			length = Length - HEAD_SIZE;
			if (length <= 0)
			{
				length = 0;
				return null;
			}
			byte[] ret = UMessagBufferPool.Instance.getBuffer(length);
			Array.Copy(Buffer, HEAD_SIZE, ret, 0, length);
			return ret;
		}

		/// <summary>
		/// A body that starts with the gzip magic (0x1f 0x8b, which no protobuf message can start
		/// with) is inflated in place.
		/// </summary>
		public void Decompress()
		{
			if (Length < HEAD_SIZE + 2 || Buffer[HEAD_SIZE] != 0x1f || Buffer[HEAD_SIZE + 1] != 0x8b)
			{
				return;
			}
			using (GZipStream zip = new GZipStream(new MemoryStream(Buffer, HEAD_SIZE, Length - HEAD_SIZE), CompressionMode.Decompress))
			using (MemoryStream body = new MemoryStream())
			{
				zip.CopyTo(body);
				WriteBytes(body.GetBuffer(), (int)body.Length);
			}
		}

		public void Clear()
		{
			Length = 0;
			MsgCmd = 0;
			MsgParam = 0;
			MsgId = 0;
			timeStamp = 0;
		}

		private void setBody(byte[] data, int offset, int length, int at)
		{
			if (Buffer.Length < at + length)
			{
				byte[] bigger = new byte[at + length];
				Array.Copy(Buffer, bigger, at);
				Buffer = bigger;
			}
			Array.Copy(data, offset, Buffer, at, length);
		}
	}
}
