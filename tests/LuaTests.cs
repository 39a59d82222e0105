/*
 * Exercises the client's Lua side: loading and calling scripts through LuaManager, the Hall's use
 * of LuaAdapterMgr, and errors raised into Lua. It also covers messages without a C# handler being
 * passed to Lua handlers registered by id, UMessage framing for sockets and HTTP, and HTTP error
 * replies. The rest concerns the room TCP link against the shared test server and small listeners
 * built in the test. toRoom and ownRoom set up the room cases. toRoom registers a Lua handler for
 * message 63, so the room login answer marks the Hall as in a room instead of starting a fight.
 * Each test starts and ends with World.reset.
 */
extern alias server;
// The Lua host, the Lua adapter API, server messages to Lua, HTTP requests, the room link.
using System;
using System.IO;
using LuaInterface;
using Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LuaTests : IDisposable
{
    public LuaTests()
    {
        World.reset();
    }

    public void Dispose()
    {
        World.reset();
    }

    static LuaScriptMgr mgr
    {
        // The script manager of the current LuaManager. It reads null once the manager is
        // destroyed.
        get { return LuaManager.getInstance().mgr; }
    }

    /// <summary>
    /// The hall's room button, until the room login is back; the hall stays instead of starting
    /// the fight.
    /// </summary>
    static void toRoom()
    {
        World.toHall();
        // Registering 63 here takes the room login answer away from the fight start.
        mgr.DoString("NetManager.register(63, function() StateMainMenu.inRoom = true end)");
        Program.click(World.ui("UI_Hall(Clone)/RoomBtn"));
        // World.run pumps frames until that Lua handler has set inRoom.
        Assert.True(World.run(() => true.Equals(World.lua("StateMainMenu.inRoom"))));
    }

    [Fact]
    public void LuaManagerRunsTheScriptsOfTheDataPath()
    {
        LuaManager lua = LuaManager.getInstance();
        // No scripts are loaded yet, so the call answers null rather than throwing.
        Assert.Null(lua.callFunction("StateMgr.toHall"));
        // After the reload, StateMgr.toHall is a Lua function.
        lua.reloadLua(false);
        Assert.IsType<LuaFunction>(World.lua("StateMgr.toHall"));

        Directory.CreateDirectory(Path.Combine(World.dataPath, "scr", "ol"));
        // The optional script lives under scr/ol in the data path. Loads counts how many times it
        // has run in the current Lua state.
        File.WriteAllText(Path.Combine(World.dataPath, "scr", "ol", "opt.lua"),
            "Opt = { n = 2 }\nfunction Opt.add(self, x) return self.n + x end\nfunction Opt.twice(x) return x * 2 end\nLoads = (Loads or 0) + 1\n");
        // Loading reports true for the file written above and false for a missing one, without
        // throwing.
        Assert.True(lua.loadOptionalLuaFile("opt.lua"));
        Assert.False(lua.loadOptionalLuaFile("missing.lua"));
        // Lua numbers come back as doubles, so 21 doubled arrives as 42.0.
        Assert.Equal(42.0, lua.callFunction("Opt.twice", 21)[0]);
        Assert.Equal(8.0, lua.getFunction("Opt.twice").Call(4)[0]);
        // The table is passed on as self.
        Assert.Equal(5.0, lua.callObjFunc("add", World.lua("Opt"), 3));
        // The traceback is returned as text, not printed.
        Assert.Contains("stack traceback", LuaManager.PrintTraceback());
        lua.luaGC();
        // A Lua GC pass keeps the global Opt table and its functions.
        Assert.Equal(2.0, lua.callFunction("Opt.twice", 1)[0]);

        // Asked to, a rebuilt state runs the optional scripts again, each once every time.
        lua.Destroy();
        lua.reloadLua(true);
        Assert.Equal(2.0, lua.callFunction("Opt.twice", 1)[0]);
        lua.Destroy();
        lua.reloadLua(true);
        // Loads is 1 and not 2: the second rebuilt state ran the script once, from a fresh count.
        Assert.Equal(1.0, lua.mgr.lua.GetObject("Loads"));
        Assert.False(World.logged("Catch a error"));
        lua.Destroy();
        // After Destroy the manager is gone, and calls answer null instead of throwing.
        Assert.Null(LuaManager.getInstance().mgr);
        Assert.Null(LuaManager.getInstance().callFunction("Opt.twice", 1));
    }

    [Fact]
    public void TheLuaHallUsesEachAdapterFunction()
    {
        World.toHall();
        GameObject hall = World.ui("UI_Hall(Clone)");
        // loadGameObject put the model under ModelRoot, and setSameTransParent moved it beside it.
        Assert.True(World.run(() => null != hall.transform.Find("hero(Clone)")));
        // The placed model has a CloakingSet component, and the icon shows Icon_1 from the Common
        // atlas.
        Assert.NotNull(hall.transform.Find("hero(Clone)").GetComponent<CloakingSet>());
        Assert.Equal("Icon_1", hall.transform.Find("Icon").GetComponent<Image>().sprite.name);
        Vector2[] corners = (Vector2[])World.lua("StateMainMenu.iconCorners");
        // Corners 0 and 2 are opposite corners of the icon, 100 apart on both axes.
        Assert.Equal(new Vector2(150, 50), corners[0]);
        Assert.Equal(new Vector2(250, 150), corners[2]);

        Program.click(World.ui("UI_Hall(Clone)/GuideBtn"));
        Assert.True(World.run(() => "guide=1".Equals(World.lua("StateMainMenu.guide"))));
        Program.click(World.ui("UI_Hall(Clone)/FriendBtn"));
        // The friend button's request reaches the server as message 27.
        Assert.True(World.run(() => World.serverLogged("<- 27 GReqFriendList")));
        GameObject talk = World.ui("UI_Hall(Clone)/TalkBtn");
        // The press handler sets talking on press and clears it on release.
        Program.press(talk, Vector2.zero, true);
        Assert.Equal(true, World.lua("StateMainMenu.talking"));
        Program.press(talk, Vector2.zero, false);
        Assert.Equal(false, World.lua("StateMainMenu.talking"));
        Program.click(World.ui("UI_Hall(Clone)/HeroToggle"));
        Assert.Equal(2u, PlayerMgr.Instance.heroId);
        // _heroModel is a private static of LuaAdapterMgr. The wait lasts until the model for hero
        // 2 has been placed at (0, 0, 2).
        System.Reflection.FieldInfo shown = typeof(LuaAdapterMgr).GetField("_heroModel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        Assert.True(World.run(() => null != shown.GetValue(null) && ((GameObject)shown.GetValue(null)).transform.position == new Vector3(0, 0, 2)));

        // The setters, called from Lua on components, replace the find-and-set handlers.
        mgr.DoString(@"local hall = StateMainMenu.ui.transform
            local function of(name, type) return hall:Find(name):GetComponent(luanet.ctype(luanet.import_type(type))) end
            LuaAdapterMgr.setButton(of('GuideBtn', 'UnityEngine.UI.Button'), function() Set = 'button' end)
            LuaAdapterMgr.setPressButton(of('TalkBtn', 'PressButton'), function(isPress) Set = 'press ' .. tostring(isPress) end)
            LuaAdapterMgr.setToggle(of('HeroToggle', 'UnityEngine.UI.Toggle'), function(isOn) Set = 'toggle ' .. tostring(isOn) end)");
        // After the setters, each click goes only to the new Lua function, which overwrites the
        // global Set.
        Program.click(World.ui("UI_Hall(Clone)/GuideBtn"));
        Assert.Equal("button", World.lua("Set"));
        Program.press(talk, Vector2.zero, true);
        Assert.Equal("press true", World.lua("Set"));
        // The earlier click turned HeroToggle on, so this click reports it turning off.
        Program.click(World.ui("UI_Hall(Clone)/HeroToggle"));
        Assert.Equal("toggle false", World.lua("Set"));

        // Going back to Login closes the gateway link, leaving it with no socket.
        Program.click(World.ui("UI_Hall(Clone)/LoginBtn"));
        Assert.True(World.run(() => World.inScene("Login")));
        Assert.Null(LSingleton<TcpHelper>.Instance.GetTcpConnection(EConnectType.World).currentSocket);
    }

    [Fact]
    public void AWrongCallFromLuaRaisesALuaError()
    {
        LuaManager.getInstance().reloadLua(false);
        // A Lua call with too many arguments raises a LuaException into C#, with the arity in its
        // message.
        LuaException e = Assert.Throws<LuaException>(() => mgr.DoString("LuaAdapterMgr.toLogin(1)"));
        Assert.Contains("wrong number of arguments: 0 expected, got 1", e.Message);
        // Under pcall, a wrong argument type comes back as false plus a message naming the
        // expected Button type.
        object[] ret = mgr.DoString("return pcall(LuaAdapterMgr.setButton, 'not a button', print)");
        Assert.Equal(false, ret[0]);
        Assert.Contains("bad argument #1 (Button expected", (string)ret[1]);
    }

    [Fact]
    public void MessagesWithNoHandlerReachLuaWithTheirIdBytesAndTime()
    {
        toRoom();
        // The Lua handler receives the message bytes and a time in milliseconds.
        mgr.DoString("NetManager.register(70, function(buffer, time) Got = { size = #buffer, time = time } end)");
        long sent = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // The room's answer to BeginGame has no C# handler outside a fight.
        UMessage msg = UMessagePool.Instance.getMsg();
        // BeginGame is sent on the room link with an empty body. The room's answer is what reaches
        // Lua.
        msg.WriteHead((ushort)usercmd.SceneCmd.BeginGame);
        LSingleton<TcpHelper>.Instance.Send(EConnectType.Room, msg);
        Assert.True(World.run(() => null != World.lua("Got")));
        // More than 10 bytes arrive, and the time falls within 5 seconds after the send, both in
        // Unix milliseconds.
        Assert.True((double)World.lua("Got.size") > 10);
        Assert.InRange((double)World.lua("Got.time"), sent, sent + 5000);
        // CombatNetworkHelper state is cleared before the test ends.
        CombatNetworkHelper.clear();
    }

    [Fact]
    public void UMessageFramesTheLengthTheIdAndTheBody()
    {
        UMessage msg = UMessagePool.Instance.getMsg();
        // Traced: the head holds the body length low byte first, then the id 0x0141 low byte
        // first, 0x41 then 0x01. The body is short enough that the second length byte is 0.
        msg.WriteHead(0x0141);
        msg.WriteProto(new usercmd.GatePlayerData { UserId = 7, Name = "n", Model = 3 });
        int bodyLength = msg.Length - UMessage.HEAD_SIZE;
        Assert.Equal(new byte[] { (byte)bodyLength, 0, 0x41, 0x01 }, msg.Buffer[0..4]);

        UMessage read = UMessage.Parse(msg.Buffer, msg.Length);
        read.ReadHead();
        Assert.Equal(0x0141, read.MsgId);
        // MsgCmd is the id's low byte, 0x41.
        Assert.Equal(0x41, read.MsgCmd);
        Assert.Equal("n", read.ReadProto<usercmd.GatePlayerData>().Name);
        int length;
        // ReadBytes after ReadProto still gives the whole body, the same bytes that follow the
        // 4-byte head.
        byte[] body = read.ReadBytes(out length);
        Assert.Equal(bodyLength, length);
        Assert.Equal(msg.Buffer[4..(4 + length)], body[0..length]);

        // A failed request gives no bytes: command 0, no body.
        UMessage empty = UMessage.ParseHttp(new byte[0], 0);
        // An empty HTTP reply parses as command 0 with no body, and ReadBytes gives null.
        Assert.Equal(0, empty.MsgCmd);
        Assert.Null(empty.ReadBytes(out length));

        // A gzip body is inflated and the header's length follows.
        MemoryStream zipped = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable after the gzip stream is disposed, which flushes
        // the gzip trailer. zipped.Length and ToArray are read after that.
        using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(zipped, System.IO.Compression.CompressionMode.Compress, true))
            zip.Write(msg.Buffer, 4, bodyLength);
        UMessage packed = UMessagePool.Instance.getMsg();
        packed.WriteHead(14);
        packed.WriteBytes(zipped.ToArray(), (int)zipped.Length);
        // ParseHttp inflates the gzip body. The head then carries the inflated length, which still
        // fits in its first byte, and the id 14 is kept.
        UMessage inflated = UMessage.ParseHttp(packed.Buffer, packed.Length);
        Assert.Equal(14, inflated.MsgId);
        Assert.Equal(bodyLength, inflated.Buffer[0]);
        Assert.Equal(7UL, inflated.ReadProto<usercmd.GatePlayerData>().UserId);
    }

    [Fact]
    public void HttpRepliesOfCommandZeroWarnAndOfCommandFourLogInAgainAndResend()
    {
        World.toHall();
        // Nothing is expected to answer on loopback port 1. The failed request comes back as
        // command 0, and the Hall shows the warning box with the network error text.
        Globals._url = "http://127.0.0.1:1/";
        mgr.DoString("Http.SendFromLua(12)");
        Assert.True(World.run(() => null != World.ui("UI_WarningBox(Clone)")));
        Assert.Equal("网络异常！请检查您的网络连接", World.ui("UI_WarningBox(Clone)/Content").GetComponent<Text>().text);

        // The 400 ms sleep outlasts the 300 ms given to this server. The next request then gets
        // the command-4 error reply, and the client logs in again and resends, so guide=3 still
        // arrives.
        server::GameServer.Server shortLived = World.newServer(TimeSpan.FromMilliseconds(300));
        try
        {
            Globals._url = shortLived.HttpUrl;
            mgr.DoString("Http.SendFromLua(12, { guide = 2 })");
            Assert.True(World.run(() => "guide=2".Equals(World.lua("StateMainMenu.guide"))));
            System.Threading.Thread.Sleep(400);
            mgr.DoString("Http.SendFromLua(12, { guide = 3 })");
            Assert.True(World.run(() => "guide=3".Equals(World.lua("StateMainMenu.guide"))));
            Assert.True(World.logged("消息id: = 12 失败"));
            Assert.True(World.serverLogged("-> 4 MsgError RetCode=5"));
        }
        finally
        {
            shortLived.Stop();
        }
    }

    [Fact]
    public void LinksTheClientClosesItselfAreNoDrop()
    {
        toRoom();
        Program.click(World.ui("UI_Hall(Clone)/LoginBtn"));
        Assert.True(World.run(() => World.inScene("Login")));
        // The wait's condition is never true, so it just runs half a second of frames for any
        // delayed drop notice.
        World.run(() => false, 0.5f);
        Assert.True(null == World.ui("UI_WarningBox(Clone)") || !World.ui("UI_WarningBox(Clone)").activeSelf);
        Assert.False(World.logged("Gateway断开"));
    }

    /// <summary>
    /// A room of the test's own on a port the system picks, with the room link pointed at it, and
    /// the room login answer it can send.
    /// </summary>
    static System.Net.Sockets.TcpListener ownRoom(out byte[] answer)
    {
        System.Net.Sockets.TcpListener room = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        room.Start();
        // The room link is pointed at this listener's loopback endpoint. The packet is a room
        // login answer under id 63.
        Globals.room_address = room.LocalEndpoint.ToString();
        UMessage msg = UMessagePool.Instance.getMsg();
        msg.WriteHead(63);
        msg.WriteProto(new usercmd.GatePlayerData { UserId = 1, Name = "n", Model = 1 });
        answer = msg.Buffer[0..msg.Length];
        return room;
    }

    [Fact]
    public void ARoomThatClosesRightAfterItsAnswerIsADrop()
    {
        World.toHall();
        byte[] packet;
        System.Net.Sockets.TcpListener room = ownRoom(out packet);
        System.Threading.Tasks.Task.Run(() =>
        {
            // The client is disposed right after the answer is written, so the link drops at once
            // after it.
            using (System.Net.Sockets.TcpClient client = room.AcceptTcpClient())
                client.GetStream().Write(packet, 0, packet.Length);
        });
        LSingleton<TcpHelper>.Instance.ConnectServer(EConnectType.Room);
        // A drop right after the room login answer still shows the warning box.
        Assert.True(World.run(() => null != World.ui("UI_WarningBox(Clone)")));
        room.Stop();
    }

    [Fact]
    public void ARoomOnAHighPortReadsAnEmptyBodyAndAHeaderInTwoParts()
    {
        World.toHall();
        mgr.DoString("NetManager.register(63, function() StateMainMenu.inRoom = true end)");
        byte[] packet;
        System.Net.Sockets.TcpListener room = ownRoom(out packet);
        // The port is above 32767 and must survive the way the room address is stored and used.
        Assert.True(((System.Net.IPEndPoint)room.LocalEndpoint).Port > 32767);
        // An empty body, then a header in two parts; a thread of its own, as the pool runs the
        // link.
        new System.Threading.Thread(() =>
        {
            System.Net.Sockets.NetworkStream stream = room.AcceptTcpClient().GetStream();
            try
            {
                // A head of length 0 and id 70 comes first, with no body. Then the login answer's
                // 4-byte head is split over two writes 100 ms apart, so reading it takes two
                // socket reads.
                stream.Write(new byte[] { 0, 0, 70, 0 });
                System.Threading.Thread.Sleep(100);
                stream.Write(packet, 0, 2);
                System.Threading.Thread.Sleep(100);
                // A write that fails once the link or listener is gone ends the thread without an
                // error.
                stream.Write(packet, 2, packet.Length - 2);
            }
            catch (IOException)
            {
            }
        }).Start();
        LSingleton<TcpHelper>.Instance.ConnectServer(EConnectType.Room);
        Assert.True(World.run(() => true.Equals(World.lua("StateMainMenu.inRoom"))));
        // The split head and the empty body must not be read as the server closing the socket.
        Assert.False(World.logged("server close the socket"));
        room.Stop();
    }

    [Fact]
    public void TheRoomLinkLogsInWarnsOnAnErrorAndOnceOnADrop()
    {
        toRoom();
        Assert.Equal("127.0.0.1:" + World.server.RoomPort, Globals.room_address);

        World.server.DropLinks();
        // A drop while the room link is logged in shows the warning with the network error text.
        Assert.True(World.run(() => null != World.ui("UI_WarningBox(Clone)") && World.ui("UI_WarningBox(Clone)").activeSelf));
        GameObject box = World.ui("UI_WarningBox(Clone)");
        Assert.Equal("网络异常！请检查您的网络连接", box.transform.Find("Content").GetComponent<Text>().text);
        // OK on the warning leaves the room in Lua, so inRoom is false.
        Program.click(box.transform.Find("Btn_OK").gameObject);
        Assert.Equal(false, World.lua("StateMainMenu.inRoom"));

        // A wrong key: the room answers its error message; the link was not logged in, so its drop
        // warns no more.
        Globals.room_login_key = "wrong";
        // With the wrong key, the box comes back with the network error text plus a further line.
        // Because this link never logged in, the later drop leaves the box hidden.
        LSingleton<TcpHelper>.Instance.ConnectServer(EConnectType.Room);
        Assert.True(World.run(() => box.activeSelf));
        Assert.StartsWith("网络异常！请检查您的网络连接\n如连接正常", box.transform.Find("Content").GetComponent<Text>().text);
        Program.click(box.transform.Find("Btn_OK").gameObject);
        World.server.DropLinks();
        // The wait's condition is never true, so it just gives the dropped link half a second to
        // bring the box back.
        World.run(() => false, 0.5f);
        Assert.False(box.activeSelf);
    }
}
