// The plain stand-in of the game's servers (HTTP login server, gateway, room) for running the
// client on this machine: the gateway and room TCP links and the room's lockstep frames.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using usercmd;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>One client connection; locking it guards its state and keeps sends whole.</summary>
        class Link
        {
            public TcpClient Client;
            public bool Room;
            public string Tag;
            public Account User;
            public Timer Frames;
            public uint Frame;
            public List<FrameAction> Pending = new List<FrameAction>();

            public string Name(ushort cmd)
            {
                return cmd + " " + (Room ? ((SceneCmd)cmd).ToString() : ((GatewayCmd)cmd).ToString());
            }
        }

        /// <summary>The silent opponent's hero.</summary>
        const uint OpponentHero = 3;

        readonly List<Link> links = new List<Link>();
        int linkCount;

        /// <summary>Closes every open gateway and room connection from the server side.</summary>
        public void DropLinks()
        {
            Link[] open;
            lock (sync)
            {
                open = links.ToArray();
            }
            foreach (Link link in open)
            {
                Write(link.Tag, "dropped by the server");
                Close(link);
            }
        }

        async Task AcceptLoop(TcpListener listener, bool room)
        {
            while (true)
            {
                Link link = new Link { Room = room };
                try
                {
                    link.Client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                link.Client.NoDelay = true;
                lock (sync)
                {
                    links.Add(link);
                    link.Tag = (room ? "room#" : "gate#") + ++linkCount;
                }
                Write(link.Tag, "connected from " + link.Client.Client.RemoteEndPoint);
                _ = Task.Run(() => Serve(link));
            }
        }

        async Task Serve(Link link)
        {
            try
            {
                Tuple<ushort, byte[]> packet;
                while ((packet = await Wire.ReadAsync(link.Client.GetStream())) != null)
                {
                    try
                    {
                        On(link, packet.Item1, packet.Item2);
                    }
                    catch (ProtoBuf.ProtoException e)
                    {
                        Write(link.Tag, "<- " + link.Name(packet.Item1) + " unreadable: " + e.Message);
                    }
                }
            }
            catch (Exception)
            {
            }
            Close(link);
            Write(link.Tag, "closed");
        }

        void Close(Link link)
        {
            lock (sync)
            {
                links.Remove(link);
            }
            lock (link)
            {
                StopMatch(link);
                link.Client.Close();
            }
        }

        T Got<T>(Link link, ushort cmd, byte[] body)
        {
            T msg = Wire.Read<T>(body);
            Write(link.Tag, "<- " + link.Name(cmd) + " " + Describe(msg));
            return msg;
        }

        void Send<T>(Link link, ushort cmd, T msg, bool quiet = false)
        {
            byte[] packet = Wire.Pack(cmd, msg);
            lock (link)
            {
                try
                {
                    link.Client.GetStream().Write(packet, 0, packet.Length);
                }
                catch (Exception e)
                {
                    Write(link.Tag, "-> " + link.Name(cmd) + " failed: " + e.Message);
                    return;
                }
                if (!quiet)
                {
                    Write(link.Tag, "-> " + link.Name(cmd) + " " + Describe(msg));
                }
            }
        }

        /// <summary>
        /// A key issued for this id logs the link in as its account and answers with the account's
        /// data; otherwise the error command 1 goes back and the link stays open.
        /// </summary>
        void Login(Link link, Dictionary<string, Account> keys, ulong id, string key, ushort answer, ErrCode failure)
        {
            Account user;
            lock (sync)
            {
                keys.TryGetValue(key ?? "", out user);
            }
            if (user == null || user.Id != id)
            {
                Send(link, 1, new GateWayErrorMsg { RetCode = (uint)failure });
                return;
            }
            lock (link)
            {
                link.User = user;
                Send(link, answer, new GatePlayerData { UserId = user.Id, Name = user.Name, Model = user.Model });
            }
        }

        void On(Link link, ushort cmd, byte[] body)
        {
            if (!link.Room && cmd == (ushort)GatewayCmd.GUserLogin)
            {
                GateUserLogin login = Got<GateUserLogin>(link, cmd, body);
                Login(link, gateKeys, login.id, login.key, (ushort)GatewayCmd.GPlayerData, ErrCode.LoginGateWayFailed);
            }
            else if (link.Room && cmd == (ushort)SceneCmd.PlayerLogin)
            {
                SceneLogin login = Got<SceneLogin>(link, cmd, body);
                Login(link, roomKeys, login.id, login.key, (ushort)SceneCmd.RetPlayerLogin, ErrCode.LoginRoomFailed);
            }
            else if (link.Room && cmd == (ushort)SceneCmd.BeginGame)
            {
                BeginMatch(link, Got<BeginGame>(link, cmd, body).Hero);
            }
            else if (link.Room && cmd == (ushort)SceneCmd.ClientAction)
            {
                ClientAction act = Got<ClientAction>(link, cmd, body);
                lock (link)
                {
                    if (link.Frames == null)
                    {
                        Write(link.Tag, "   no match: dropped");
                        return;
                    }
                    link.Pending.Add(new FrameAction { Id = link.User.Id, Act = act.Act, X = act.X, Y = act.Y });
                }
            }
            else if (link.Room && cmd == (ushort)SceneCmd.ReqPlayResult)
            {
                PlayResult result = Got<PlayResult>(link, cmd, body);
                lock (link)
                {
                    StopMatch(link);
                    Send(link, (ushort)SceneCmd.RetPlayResult, new PlayResult { WinId = result.WinId });
                }
            }
            else
            {
                int count = !link.Room && cmd == (ushort)GatewayCmd.GHeartBeat ? Interlocked.Increment(ref heartBeats) : 0;
                Write(link.Tag, "<- " + link.Name(cmd) + (count > 0 ? ", " + count + " so far" : ", " + body.Length + " bytes, not answered"));
            }
        }

        /// <summary>
        /// Seats the client (camp 1) with the hero it sent against an opponent (camp 2) who sends no
        /// input, then sends a frame every frame interval; a second BeginGame starts over from frame 1.
        /// </summary>
        void BeginMatch(Link link, uint hero)
        {
            lock (link)
            {
                if (link.User == null)
                {
                    Write(link.Tag, "   not logged in: no match");
                    return;
                }
                StopMatch(link);
                BeginGame begin = new BeginGame();
                begin.Players.Add(new RoomPlayer { Id = link.User.Id, Name = link.User.Name, Camp = 1, Hero = hero });
                begin.Players.Add(new RoomPlayer { Id = link.User.Id + 1000000, Name = "Opponent", Camp = 2, Hero = OpponentHero });
                Send(link, (ushort)SceneCmd.BeginGame, begin);
                Timer timer = null;
                timer = new Timer(_ => SendFrame(link, timer), null, interval, interval);
                link.Frames = timer;
            }
        }

        void SendFrame(Link link, Timer timer)
        {
            lock (link)
            {
                if (link.Frames == timer)
                {
                    BroadFrame frame = new BroadFrame { Frame = ++link.Frame };
                    frame.Actions.AddRange(link.Pending);
                    link.Pending.Clear();
                    // Empty frames are logged only now and then, to keep the console readable.
                    Send(link, (ushort)SceneCmd.BroadFrame, frame, frame.Actions.Count == 0 && frame.Frame % 150 != 1);
                }
            }
        }

        void StopMatch(Link link)
        {
            link.Frames?.Dispose();
            link.Frames = null;
            link.Frame = 0;
            link.Pending.Clear();
        }
    }
}
