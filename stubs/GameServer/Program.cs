// The plain stand-in of the game's servers (HTTP login server, gateway, room) for running the
// client on this machine: the console entry, with its settings from environment variables.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static void Main()
        {
            Server server = new Server(Setting("GAME_URL", "http://127.0.0.1:27000/"),
                int.Parse(Setting("GATEWAY_PORT", "27001")), int.Parse(Setting("ROOM_PORT", "27002")),
                TimeSpan.FromSeconds(double.Parse(Setting("SESSION_SECONDS", "600"))),
                TimeSpan.FromMilliseconds(double.Parse(Setting("FRAME_MS", "33"))), Setting("GAME_MD5_KEY", "game_sign_key"));
            server.Log = Console.WriteLine;
            server.Start();
            server.Log("GameServer http " + server.HttpUrl + " gateway 127.0.0.1:" + server.GatewayPort
                + " room 127.0.0.1:" + server.RoomPort + " (Ctrl+C stops it)");
            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                done.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => done.Set();
            done.Wait();
            server.Stop();
            server.Log("GameServer stopped");
        }
    }
}
