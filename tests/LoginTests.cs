// Jobs 1 to 4 and 10: login online, login failure, offline mode, hall entry, the gateway upkeep.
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
        Assert.True(Globals.charId > 10000);
        Assert.Equal((uint)Globals.charId, PlayerMgr.Instance.charid);
        Assert.Equal("Player" + Globals.charId, Globals.charName);
        Assert.True(World.logged("userid: " + Globals.charId + " name: " + Globals.charName + " model:5"));
        Assert.True(World.serverLogged("GPlayerData UserId=" + Globals.charId));
    }

    [Fact]
    public void FailedLoginOffersARetryThatLogsInAgain()
    {
        Globals._url = "http://127.0.0.1:1/";
        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
        World.frames(2);
        Program.click(World.buttons["LoginBtn"].gameObject);
        Assert.True(World.run(() => null != World.ui("UI_ConfirmBox(Clone)")));
        GameObject box = World.ui("UI_ConfirmBox(Clone)");
        Assert.Equal("登录失败, 请检查您的网络连接", box.transform.Find("Content").GetComponent<Text>().text);
        Assert.Equal("重试", box.transform.Find("OKBtn/Text").GetComponent<Text>().text);

        Globals._url = World.server.HttpUrl;
        Program.click(box.transform.Find("OKBtn").gameObject);
        Assert.False(box.activeSelf);
        Assert.True(World.run(() => World.inScene("Hall") && null != World.ui("UI_Hall(Clone)")));
    }

    [Fact]
    public void AnErrorReplyToTheLoginOffersTheRetryToo()
    {
        string key = Globals._Md5Key;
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
    public void OfflineModeReachesTheHallAndALaterLoginTurnsItOnline()
    {
        World.toHall(true);
        Assert.True(Globals.offlineMode);
        Assert.Equal(0UL, Globals.charId);
        Assert.Null(World.lua("StateMainMenu.online"));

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
        Assert.True(World.run(() => World.server.HeartBeats > before, 3));
        Assert.True(heartBeat, "the heart beat survives the hall's scene load");

        TcpConnection gate = LSingleton<TcpHelper>.Instance.GetTcpConnection(EConnectType.World);
        Assert.Equal(0, gate.socket_state);
        World.server.DropLinks();
        Assert.True(World.run(() => 1 == gate.socket_state));
        World.frames(5);
        Assert.Single(World.logs.FindAll((string line) => line.Contains("Gateway断开")));
    }

    [Fact]
    public void AGatewayErrorMessageShowsTheWarningBox()
    {
        World.toHall();
        Globals.gateway_login_key = "not the key";
        LSingleton<TcpHelper>.Instance.ConnectServer(EConnectType.World);
        Assert.True(World.run(() => null != World.ui("UI_WarningBox(Clone)")));
        Assert.Contains("8", World.ui("UI_WarningBox(Clone)/Content").GetComponent<Text>().text);
        Assert.True(World.logged("GateWayErrorMsg: LoginGateWayFailed"));
    }
}
