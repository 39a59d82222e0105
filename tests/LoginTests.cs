/*
 * Drives the client from the Login scene to the Hall. The peer is usually the shared test server
 * in World, but some tests use an HTTP listener or a GameServer of their own, reached through the
 * server alias. The tests check the online and offline routes, and the retry confirm box after a
 * failed login request, a broken gateway answer or an error reply. They also cover the gateway TCP
 * link's heart beat, its drop notice and its error message. The MD5 key is put back in a finally
 * block, and a server or listener made by a test is stopped or closed at its end.
 */
extern alias server;
// Login online, login failure, offline mode, hall entry, the gateway upkeep.
using System;
using Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : IDisposable
{
    public LoginTests()
    {
        World.reset();
    }

    public void Dispose()
    {
        World.reset();
    }

    [Fact]
    public void OnlineLoginReachesTheHallWithTheGatewaysPlayer()
    {
        World.toHall();
        Assert.False(Globals.offlineMode);
        // Online login takes the id the server assigns. Offline mode, tested below, leaves it 0.
        Assert.True(Globals.charId > 10000);
        Assert.Equal((uint)Globals.charId, PlayerMgr.Instance.charid);
        Assert.Equal("Player" + Globals.charId, Globals.charName);
        Assert.True(World.logged("userid: " + Globals.charId + " name: " + Globals.charName + " model:5"));
        // The server side logs the gateway player data under the same id, which shows the gateway
        // login carried it.
        Assert.True(World.serverLogged("GPlayerData UserId=" + Globals.charId));
    }

    [Fact]
    public void FailedLoginOffersARetryThatLogsInAgain()
    {
        // Nothing is expected to answer on loopback port 1, so the login request fails.
        Globals._url = "http://127.0.0.1:1/";
        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
        // Two frames let the loaded scene start before its login button is clicked.
        World.frames(2);
        Program.click(World.buttons["LoginBtn"].gameObject);
        Assert.True(World.run(() => null != World.ui("UI_ConfirmBox(Clone)")));
        GameObject box = World.ui("UI_ConfirmBox(Clone)");
        // The box reads "login failed, please check your network connection", and its OK button is
        // labelled "retry".
        Assert.Equal("登录失败, 请检查您的网络连接", box.transform.Find("Content").GetComponent<Text>().text);
        Assert.Equal("重试", box.transform.Find("OKBtn/Text").GetComponent<Text>().text);

        // With the URL pointed back at the test server, the same OK button logs in again. The box
        // hides at once and the Hall follows.
        Globals._url = World.server.HttpUrl;
        Program.click(box.transform.Find("OKBtn").gameObject);
        Assert.False(box.activeSelf);
        Assert.True(World.run(() => World.inScene("Hall") && null != World.ui("UI_Hall(Clone)")));
    }

    /// <summary>
    /// A port that was free a moment ago: the system's own pick, here above 32767.
    /// </summary>
    static int freePort()
    {
        // Port 0 asks the system to pick. The listener is stopped before returning so the caller
        // can bind that port itself.
        System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        free.Start();
        int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    [Fact]
    public void AFailedGatewayRequestOffersTheRetryToo()
    {
        Globals._url = "http://127.0.0.1:" + freePort() + "/";
        // Answers the login, then breaks off its answer to the gateway request.
        System.Net.HttpListener http = new System.Net.HttpListener();
        http.Prefixes.Add(Globals._url);
        http.Start();
        // The background task answers exactly two requests. The first is the login, which gets a
        // cookie and a RetLoginMsg packed under id 1.
        System.Threading.Tasks.Task.Run(() =>
        {
            System.Net.HttpListenerContext login = http.GetContext();
            login.Response.AppendHeader("Set-Cookie", "sid=1");
            login.Response.Close(server::GameServer.Wire.Pack(1, new usercmd.RetLoginMsg { AccID = 1, Name = "n" }), false);
            System.Net.HttpListenerResponse gateway = http.GetContext().Response;
            // The answer declares 100 bytes, sends only 4, then aborts, so the client's gateway
            // request fails partway through the body.
            gateway.ContentLength64 = 100;
            gateway.OutputStream.Write(new byte[4]);
            gateway.Abort();
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
        World.frames(2);
        Program.click(World.buttons["LoginBtn"].gameObject);
        Assert.True(World.run(() => null != World.ui("UI_ConfirmBox(Clone)")));
        Assert.True(World.logged("Error gateway request"));
        http.Close();
    }

    [Fact]
    public void AnErrorReplyToTheLoginOffersTheRetryToo()
    {
        string key = Globals._Md5Key;
        // A wrong key makes the login exchange come back as an error reply. The key is restored in
        // finally because Globals is static and other tests use it.
        Globals._Md5Key = "a wrong key";
        try
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
            World.frames(2);
            Program.click(World.buttons["LoginBtn"].gameObject);
            Assert.True(World.run(() => null != World.ui("UI_ConfirmBox(Clone)")));
            Assert.True(World.logged("error 登陆失败"));
        }
        finally
        {
            Globals._Md5Key = key;
        }
    }

    [Fact]
    public void AGatewayOnAHighPortIsReached()
    {
        int port = freePort();
        Assert.True(port > 32767);
        // This server's gateway listens on the port picked above.
        server::GameServer.Server high = new server::GameServer.Server("http://127.0.0.1:0/", port, 0, TimeSpan.FromMinutes(1), TimeSpan.FromMilliseconds(33));
        high.Start();
        try
        {
            Globals._url = high.HttpUrl;
            World.toHall();
            // The stored gateway address keeps the full port number above 32767.
            Assert.Equal("127.0.0.1:" + port, Globals.gateway_address);
        }
        finally
        {
            high.Stop();
        }
    }

    [Fact]
    public void OfflineModeReachesTheHallAndALaterLoginTurnsItOnline()
    {
        World.toHall(true);
        Assert.True(Globals.offlineMode);
        // Offline mode leaves charId at 0 and StateMainMenu.online unset in Lua.
        Assert.Equal(0UL, Globals.charId);
        Assert.Null(World.lua("StateMainMenu.online"));

        // The online button logs in from the Hall itself. The scene stays Hall, and the player
        // gets a server id.
        Program.click(World.buttons["OnlineBtn"].gameObject);
        Assert.True(World.run(() => true.Equals(World.lua("StateMainMenu.online"))));
        Assert.False(Globals.offlineMode);
        Assert.True(World.inScene("Hall"));
        Assert.True(PlayerMgr.Instance.charid > 10000);
    }

    [Fact]
    public void TheHallHandsOverToLua()
    {
        World.toHall(true);
        Assert.NotNull(HallMgr.instance);
        // StateMgr.toHall built the Lua hall under the canvas root.
        Assert.NotNull(World.ui("UI_Hall(Clone)/HeroToggle"));
        // Entering offline mode also sends an analytics event named for offline mode.
        Assert.True(World.logged("TalkingData: OnEvent 离线模式"));
    }

    [Fact]
    public void TheGatewayLinkKeepsAHeartBeatAndNotesADrop()
    {
        World.toHall();
        StayForever heartBeat = UnityEngine.Object.FindObjectOfType<StayForever>();
        Assert.Equal("HeartBeat", heartBeat.name);
        int before = World.server.HeartBeats;
        // The heart beat runs on TimerHeap, which the HeartBeat object ticks: 5 s of frames.
        World.frames(310);
        // World.run waits at most 3 more seconds for the server's beat count to rise past the
        // value taken before.
        Assert.True(World.run(() => World.server.HeartBeats > before, 3));
        Assert.True(heartBeat, "the heart beat survives the hall's scene load");

        TcpConnection gate = LSingleton<TcpHelper>.Instance.GetTcpConnection(EConnectType.World);
        // The link reads state 0 while up and 1 once the server drops it.
        Assert.Equal(0, gate.socket_state);
        World.server.DropLinks();
        Assert.True(World.run(() => 1 == gate.socket_state));
        World.frames(5);
        // Five more frames pass after the drop, and the drop notice is logged exactly once.
        Assert.Single(World.logs.FindAll((string line) => line.Contains("Gateway断开")));
    }

    [Fact]
    public void AGatewayErrorMessageShowsTheWarningBox()
    {
        World.toHall();
        // A wrong gateway key makes the gateway answer with its error message. The warning box's
        // text includes 8, and the log names LoginGateWayFailed.
        Globals.gateway_login_key = "not the key";
        LSingleton<TcpHelper>.Instance.ConnectServer(EConnectType.World);
        Assert.True(World.run(() => null != World.ui("UI_WarningBox(Clone)")));
        Assert.Contains("8", World.ui("UI_WarningBox(Clone)/Content").GetComponent<Text>().text);
        Assert.True(World.logged("GateWayErrorMsg: LoginGateWayFailed"));
    }
}
