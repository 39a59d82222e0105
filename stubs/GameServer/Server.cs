// The plain stand-in of the game's servers (HTTP login server, gateway, room) for running the
// client on this machine: settings, start and stop, and the HTTP login server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using usercmd;

namespace GameServer
{
    public partial class Server
    {
        class Account
        {
            public ulong Id;
            public string Name;
            public uint Model;
            public DateTime Opened;
        }

        /// <summary>Guards the tables: account name, session id and keys each to an account.</summary>
        readonly object sync = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> gateKeys = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> roomKeys = new Dictionary<string, Account>();
        readonly TimeSpan lifetime, interval;
        readonly string md5Key;
        ulong nextId = 10001;
        int heartBeats;
        HttpListener http;
        TcpListener gateListener, roomListener;

        /// <summary>
        /// httpUrl is an HTTP prefix such as "http://127.0.0.1:27000/"; a port of 0 there or in
        /// gatewayPort or roomPort picks a free one in 20000..32767.
        /// </summary>
        public Server(string httpUrl, int gatewayPort, int roomPort, TimeSpan sessionLifetime, TimeSpan frameInterval, string md5Key = "game_sign_key")
        {
            HttpUrl = httpUrl.EndsWith("/") ? httpUrl : httpUrl + "/";
            GatewayPort = gatewayPort;
            RoomPort = roomPort;
            lifetime = sessionLifetime;
            interval = frameInterval;
            this.md5Key = md5Key;
        }

        /// <summary>The HTTP prefix and ports; after Start, the actual ones.</summary>
        public string HttpUrl { get; private set; }
        public int GatewayPort { get; private set; }
        public int RoomPort { get; private set; }

        /// <summary>Gateway heartbeats received.</summary>
        public int HeartBeats => Volatile.Read(ref heartBeats);

        /// <summary>Gets one line per request and answer; null keeps quiet.</summary>
        public Action<string> Log { get; set; }

        /// <summary>Opens the HTTP prefix and both TCP ports; on a failure none stays open.</summary>
        public void Start()
        {
            try
            {
                Uri uri = new Uri(HttpUrl);
                http = OnPort(uri.Port, port =>
                {
                    HttpListener listener = new HttpListener();
                    listener.Prefixes.Add(uri.Scheme + "://" + uri.Host + ":" + port + uri.AbsolutePath);
                    try
                    {
                        listener.Start();
                    }
                    catch (Exception)
                    {
                        listener.Close();
                        throw;
                    }
                    return listener;
                });
                HttpUrl = http.Prefixes.First();
                gateListener = OnPort(GatewayPort, Listen);
                roomListener = OnPort(RoomPort, Listen);
                GatewayPort = ((IPEndPoint)gateListener.LocalEndpoint).Port;
                RoomPort = ((IPEndPoint)roomListener.LocalEndpoint).Port;
                _ = HttpLoop(http);
                _ = AcceptLoop(gateListener, false);
                _ = AcceptLoop(roomListener, true);
            }
            catch (Exception)
            {
                Stop();
                throw;
            }
        }

        /// <summary>Closes the listeners and every link; the ports are free afterwards.</summary>
        public void Stop()
        {
            http?.Close();
            gateListener?.Stop();
            roomListener?.Stop();
            DropLinks();
        }

        static TcpListener Listen(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (Exception)
            {
                listener.Stop();
                throw;
            }
            return listener;
        }

        /// <summary>Port 0 tries 20000..32767 from a random one on.</summary>
        static T OnPort<T>(int port, Func<int, T> open)
        {
            for (int i = 0, start = Random.Shared.Next(12768); port == 0 && i < 12768; i++)
            {
                try
                {
                    return open(20000 + (start + i) % 12768);
                }
                catch (Exception)
                {
                }
            }
            return open(port == 0 ? throw new InvalidOperationException("no free port in 20000..32767") : port);
        }

        void Write(string where, string text)
        {
            Log?.Invoke(DateTime.Now.ToString("HH:mm:ss.fff") + " " + where + " " + text);
        }

        /// <summary>A message's fields for the log: "UserId=10001 Name=x", lists in brackets.</summary>
        static string Describe(object msg)
        {
            return msg is byte[] text ? "\"" + Encoding.UTF8.GetString(text) + "\""
                : msg is IEnumerable list && !(msg is string) ? "[" + string.Join(", ", list.Cast<object>().Select(Describe)) + "]"
                : msg == null || msg is string || msg.GetType().IsPrimitive ? "" + msg
                : string.Join(" ", msg.GetType().GetProperties().Select(p => p.Name + "=" + Describe(p.GetValue(msg))));
        }

        static string NewKey()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }

        public static string Md5Hex(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        async Task HttpLoop(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            try
            {
                Dictionary<string, string> form = new Dictionary<string, string>();
                string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                foreach (string[] kv in text.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)))
                {
                    form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
                Write("http", "<- " + string.Join(" ", form.Select(f => f.Key + "=" + f.Value)));
                string cookie = null;
                byte[] reply = Handle(form, context.Request.Headers["Cookie"], ref cookie);
                if (cookie != null)
                {
                    context.Response.AppendHeader("Set-Cookie", cookie);
                }
                context.Response.ContentType = "application/octet-stream";
                context.Response.Close(reply, false);
            }
            catch (Exception e)
            {
                Write("http", "failed: " + e.Message);
                context.Response.Abort();
            }
        }

        byte[] Reply<T>(ushort c, T msg, string note = "")
        {
            Write("http", "-> " + c + " " + (MsgType)c + " " + Describe(msg) + note);
            return msg is byte[] bytes ? Wire.Pack(c, bytes) : Wire.Pack(c, msg);
        }

        byte[] Error(ErrCode code, string why)
        {
            return Reply(4, new GateWayErrorMsg { RetCode = (uint)code }, " (" + code + ": " + why + ")");
        }

        byte[] Handle(Dictionary<string, string> form, string cookie, ref string setCookie)
        {
            string field;
            ushort c;
            if (!form.TryGetValue("c", out field) || !ushort.TryParse(field, out c) || c == 0)
            {
                return Error(ErrCode.Param, "no command");
            }
            if ((c == 1 || c == 5) && (!form.TryGetValue("sign", out field) || field != Md5Hex(md5Key + c)))
            {
                return Error(ErrCode.Param, "bad sign");
            }
            if (c == 1)
            {
                return UserLogin(form, ref setCookie);
            }
            // The client sends back the whole Set-Cookie string: "sid=...; Path=/".
            string sid = (cookie ?? "").Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("sid="))?.Substring(4) ?? "";
            Account acc;
            lock (sync)
            {
                if (sessions.TryGetValue(sid, out acc) && DateTime.UtcNow - acc.Opened > lifetime)
                {
                    sessions.Remove(sid);
                    return Error(ErrCode.Session, "session expired");
                }
            }
            if (acc == null)
            {
                return Error(ErrCode.Session, "no session");
            }
            if (c == 5 || c == 3)
            {
                uint model = 0;
                if (c == 5 && form.TryGetValue("model", out field))
                {
                    uint.TryParse(field, out model);
                }
                RetConGateWay ret = new RetConGateWay { Addr = "127.0.0.1:" + (c == 5 ? GatewayPort : RoomPort), Key = NewKey() };
                lock (sync)
                {
                    (c == 5 ? gateKeys : roomKeys)[ret.Key] = new Account { Id = acc.Id, Name = acc.Name, Model = model };
                }
                return Reply(c, ret, " for " + acc.Id);
            }
            return Reply(c, Encoding.UTF8.GetBytes(string.Join("&", form.Where(f => f.Key != "c")
                .OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value))));
        }

        byte[] UserLogin(Dictionary<string, string> form, ref string setCookie)
        {
            string account, name;
            if (!form.TryGetValue("a", out account) || account.Length == 0)
            {
                return Error(ErrCode.Param, "no account");
            }
            // The client escaped the name once before the form escaped it again.
            name = form.TryGetValue("n", out name) ? Uri.UnescapeDataString(name) : "";
            Account acc;
            string sid = NewKey();
            lock (sync)
            {
                if (!accounts.TryGetValue(account, out acc))
                {
                    acc = accounts[account] = new Account { Id = nextId, Name = "Player" + nextId++ };
                }
                acc.Name = name.Length > 0 ? name : acc.Name;
                sessions[sid] = new Account { Id = acc.Id, Name = acc.Name, Opened = DateTime.UtcNow };
            }
            setCookie = "sid=" + sid + "; Path=/";
            return Reply(1, new RetLoginMsg { AccID = acc.Id, Name = acc.Name }, " Set-Cookie: " + setCookie);
        }
    }
}
