// The plain stand-in of the game's servers (HTTP login server, gateway, room) for running the
// client on this machine: the packet framing.
using System;
using System.IO;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// A packet: bytes 0-1 the body length (low byte first), byte 2 the command's low byte, byte 3
    /// its high byte, then the protobuf body.
    /// </summary>
    public static class Wire
    {
        public static byte[] Pack(ushort cmd, byte[] body)
        {
            byte[] packet = new byte[4 + body.Length];
            packet[0] = (byte)body.Length;
            packet[1] = (byte)(body.Length >> 8);
            packet[2] = (byte)cmd;
            packet[3] = (byte)(cmd >> 8);
            body.CopyTo(packet, 4);
            return packet;
        }

        public static byte[] Pack<T>(ushort cmd, T msg)
        {
            MemoryStream ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, msg);
            return Pack(cmd, ms.ToArray());
        }

        public static T Read<T>(byte[] body)
        {
            return ProtoBuf.Serializer.Deserialize<T>(new MemoryStream(body));
        }

        /// <summary>
        /// Reads one whole packet, joining partial reads; null when the stream ends first.
        /// </summary>
        public static async Task<Tuple<ushort, byte[]>> ReadAsync(Stream stream)
        {
            byte[] head = new byte[4];
            if (await stream.ReadAtLeastAsync(head, 4, false) < 4)
            {
                return null;
            }
            byte[] body = new byte[head[0] | head[1] << 8];
            if (await stream.ReadAtLeastAsync(body, body.Length, false) < body.Length)
            {
                return null;
            }
            return Tuple.Create((ushort)(head[2] | head[3] << 8), body);
        }
    }
}
