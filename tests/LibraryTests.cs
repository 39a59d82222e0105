// Version, resources, analytics, pools and singletons, lockstep serialization, protocol messages,
// combat tables.
using System;
using System.Collections.Generic;
using System.IO;
using FastCollections;
using Lockstep;
using Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// xunit builds a new instance for every test and disposes it afterwards, so World.reset runs both
/// before and after each test in this class.
/// </summary>
public class LibraryTests : IDisposable
{
    public LibraryTests()
    {
        World.reset();
    }

    public void Dispose()
    {
        World.reset();
    }

    [Fact]
    public void VersionsParsePackCompareAndPersistInTheDataPath()
    {
        Version v = new Version("1.2.3.4");
        Assert.Equal(1020304, v.ToNumber());
        Assert.Equal("1.2.3.4", new Version(1020304).ToString());
        // Only the sum is asserted: the first two parts give 1020000 and the last two give 304.
        Assert.Equal(1020000 + 304, v.highNum() + v.lowNum());
        Assert.True(Version.compare("1.2.9.0", "1.2.10.0"));
        Assert.False(Version.compare("1.2.10.0", "1.2.10.0"));

        // Setting curVersion writes it straight to version.txt under World.dataPath, which the
        // next line reads back.
        VersionManager.Instance.curVersion = "2.1.0.7";
        Assert.Equal("2.1.0.7", File.ReadAllText(Path.Combine(World.dataPath, "version.txt")));
        File.WriteAllText(Path.Combine(World.dataPath, "version.txt"), "3.0.1.2");
        // parseVersion reads the file written just above. The URL form swaps dots for underscores,
        // and the float form is the same packing: 3×1000000 + 0 + 1×100 + 2 = 3000102.
        VersionManager.Instance.parseVersion();
        Assert.Equal("3.0.1.2", VersionManager.Instance.curVersion);
        Assert.Equal("3_0_1_2", VersionManager.Instance.getVersionUrl());
        Assert.Equal(3000102f, VersionManager.Instance.getVersionNum());
    }

    [Fact]
    public void AShortOrMissingVersionLeavesItUnchanged()
    {
        // Empty parts are dropped and parts past the fourth ignored.
        Version v = new Version("1..2.3.4.5");
        Assert.Equal(1020304, v.ToNumber());
        // A three-part value is refused. The number stays 1020304 and the refusal is logged
        // instead of thrown.
        v.curVersion = "9.9.9";
        Assert.Equal(1020304, v.ToNumber());
        Assert.True(World.logged("set curVersion format error"));

        VersionManager.Instance.curVersion = "4.0.0.1";
        File.WriteAllText(Path.Combine(World.dataPath, "version.txt"), "5.0");
        VersionManager.Instance.parseVersion();
        File.Delete(Path.Combine(World.dataPath, "version.txt"));
        VersionManager.Instance.parseVersion();
        Assert.Equal("4.0.0.1", VersionManager.Instance.curVersion);
        Assert.True(World.logged("parseVersion error"));
    }

    [Fact]
    public void ResourcesLoadGameObjectsUIAssetsSpritesAndText()
    {
        List<UnityEngine.Object> loaded = new List<UnityEngine.Object>();
        // All four loads answer through callbacks. World.run pumps frames until each has called
        // back, and the order they arrive in is not fixed, so the names are sorted before
        // comparing.
        ResourceMgr.loadGameObjectAsync("Hero/Hero", loaded.Add);
        ResourceMgr.loadUIAsync("CommonUI/UI_WarningBox", loaded.Add);
        ResourceMgr.loadAssetAsync("assets/abres/game/gamereource/scene/arena", loaded.Add);
        ResourceMgr.loadSpriteAsync("Common/Icon_1", loaded.Add);
        Assert.True(World.run(() => loaded.Count == 4));
        List<string> names = loaded.ConvertAll((UnityEngine.Object o) => o.name);
        // Ordinal order puts the upper-case "Icon_1" and "UI_WarningBox" ahead of "arena" and
        // "hero" whatever the current culture. The hero object comes back named "hero" although it
        // was asked for as "Hero/Hero".
        names.Sort(StringComparer.Ordinal);
        Assert.Equal(new[] { "Icon_1", "UI_WarningBox", "arena", "hero" }, names);

        // The atlas is cached now: the next sprite answers at once.
        Sprite cached = null;
        // The atlas is spelled in lower case here, and no frames are pumped before the next line
        // reads the sprite. The callback must therefore have run inside the call.
        ResourceMgr.loadSpriteAsync("common/Icon_2", (Sprite s) => cached = s);
        Assert.Equal("Icon_2", cached.name);
        Assert.StartsWith("# id", ResourceMgr.getTextFromFile("config/hero.txt"));
        // A missing text file yields an empty string, not null or an exception.
        Assert.Equal("", ResourceMgr.getTextFromFile("config/none.txt"));
    }

    [Fact]
    public void ASpriteMissingFromItsAtlasIsReportedAndNotAnswered()
    {
        // A fresh name on every run means no atlas cached by an earlier test or run can answer
        // these requests.
        string atlas = "extra" + Guid.NewGuid().ToString("N");
        // The atlas text names a single sprite, A, so B and C below are missing from it.
        File.WriteAllText(Path.Combine(World.dataPath, "AssetBundles", ResourceMgr.UI_ATLAS_PATH, atlas), "atlas " + atlas + ".png\nsprite A\n");
        int answers = 0;
        ResourceMgr.loadSpriteAsync(atlas + "/B", (Sprite s) => answers++);
        // The missing sprite is logged, and its callback never runs, so answers stays 0 until A is
        // asked for.
        Assert.True(World.run(() => World.logged("spName: B not in resPath")));
        ResourceMgr.loadSpriteAsync(atlas + "/A", (Sprite s) => answers++);
        // A is served from the atlas loaded for B, and its callback runs before the call returns.
        Assert.Equal(1, answers);
        // From the cached atlas too.
        ResourceMgr.loadSpriteAsync(atlas + "/C", (Sprite s) => answers++);
        Assert.True(World.logged("spName: C not in resPath"));
        Assert.Equal(1, answers);
    }

    [Fact]
    public void AnalyticsReportTheSessionEventsAndPVPIds()
    {
        // The record list is shared by every test, so only the entries added after this point are
        // compared.
        int from = TalkingDataGA.records.Count;
        UserDataAnalysisProxy.Instance.initSDK();
        UserDataAnalysisProxy.setAccountName("Player1");
        UserDataAnalysisProxy.onEvent("登录");
        UserDataAnalysisProxy.onEvent("结算", new Dictionary<string, object> { { "win", 1 } });
        // A second argument of 0 leaves the mission name as "Match:PVP-3", while 5 below gives
        // "Match:PVP-3-5".
        UserDataAnalysisProxy.onMatchPVPBegin(3, 0);
        UserDataAnalysisProxy.onPVPBegin();
        UserDataAnalysisProxy.onPVPEnd();
        UserDataAnalysisProxy.onMatchPVPEnd();
        UserDataAnalysisProxy.onMatchPVPBegin(3, 5);
        // The pause round trip and the destroy add the last two records: the device's SetAccount,
        // which initSDK also logged, and OnEnd.
        PlayerLoop.SendApplicationPause(true);
        PlayerLoop.SendApplicationPause(false);
        UnityEngine.Object.DestroyImmediate(UserDataAnalysisProxy.Instance.gameObject);
        string device = "SetAccount " + SystemInfo.deviceUniqueIdentifier;
        Assert.Equal(new[] { "OnStart YOUR_TALKINGDATA_APP_ID TapTap", device, "SetAccountName Player1", "OnEvent 登录", "OnEvent 结算 [win, 1]",
            "Mission OnBegin Match:PVP-3", "Mission OnBegin PVP-3", "Mission OnCompleted PVP-3", "Mission OnCompleted Match:PVP-3",
            "Mission OnBegin Match:PVP-3-5", device, "OnEnd" }, TalkingDataGA.records.GetRange(from, TalkingDataGA.records.Count - from));
    }

    /// <summary>
    /// An empty subclass, so SingletonForMono can be driven here without any game type.
    /// </summary>
    class Solo : SingletonForMono<Solo>
    {
    }

    [Fact]
    public void PoolsHandBackTheNewestItemAndSingletonsStayOne()
    {
        PoolMgr<string, GameObject> pool = new PoolMgr<string, GameObject>();
        GameObject a = new GameObject("a"), b = new GameObject("b");
        // Items come back newest first per key: b was added last and is handed out first.
        pool.Add("fx", a);
        pool.Add("fx", b);
        // A null key and a null item are both refused with a log line and add nothing. That is why
        // the third Get on "fx" finds nothing left, and why the unknown and null keys give null
        // too.
        pool.Add(null, a);
        pool.Add("fx", null);
        Assert.Equal(new[] { b, a, null, null, null }, new[] { pool.Get("fx"), pool.Get("fx"), pool.Get("fx"), pool.Get("hit"), pool.Get(null) });
        Assert.True(World.logged("PoolMgr.Add error! type is null.") && World.logged("PoolMgr.Add error! go is null."));

        UMessage msg = UMessagePool.Instance.getMsg();
        msg.WriteHead(5);
        UMessagePool.Instance.putMsg(msg);
        // A null return is ignored. The next getMsg still hands back the message put in just
        // before, reset to length and id 0 even though WriteHead(5) had set the id.
        UMessagePool.Instance.putMsg(null);
        Assert.Same(msg, UMessagePool.Instance.getMsg());
        Assert.Equal(0, msg.Length + msg.MsgId);
        // The message goes back into the pool rather than staying with this test.
        UMessagePool.Instance.putMsg(msg);

        Solo found = new GameObject("Placed").AddComponent<Solo>();
        // A component already placed in the scene is what Instance reports.
        Assert.Same(found, Solo.Instance);
        found.Destroy();
        // Unity's bool conversion reports a destroyed object as false.
        Assert.False(found);
        // With none left, Instance makes a new object named from the nested type's full name,
        // "LibraryTests+Solo", plus "(Singleton)".
        Solo made = Solo.Instance;
        Assert.Equal("LibraryTests+Solo(Singleton)", made.name);
        // The made instance outlives a scene load and is still the one Instance returns.
        SceneManager.LoadScene("Empty");
        Assert.True(made);
        Assert.Same(made, Solo.Instance);
        made.Destroy();
    }

    class Command : Lockstep.Serialize.ICommandData
    {
        public void Write(Writer writer)
        {
            // One fixed byte, 7, so the command's place shows plainly in the written bytes.
            writer.Write((byte)7);
        }
    }

    [Fact]
    public void TheWriterAppendsValuesInOrderOverItsList()
    {
        FastList<byte> canvas = new FastList<byte>();
        canvas.Add(99);
        // The writer empties the list it is given: the 99 added before is gone.
        Writer writer = new Writer(canvas);
        Assert.Equal(0, canvas.Count);
        // Traced in order, the writes give: 1; -2 as a short, 0xfe 0xff; 3u, 3 0 0 0; true, 1;
        // "ab" as a two-byte count 4, 0 followed by two bytes per character; the array as a
        // two-byte count 2, 0 then 9 and 8; the command's 7; and long.MaxValue as seven 0xff bytes
        // then 0x7f.
        writer.Write((byte)1);
        writer.Write((short)-2);
        writer.Write(3u);
        writer.Write(true);
        writer.Write("ab");
        writer.WriteByteArray(new byte[] { 9, 8 });
        writer.Write(new Command());
        writer.Write(long.MaxValue);
        // Little-endian, as BitConverter writes on these machines.
        Assert.Equal(new byte[] { 1, 0xfe, 0xff, 3, 0, 0, 0, 1, 4, 0, (byte)'a', 0, (byte)'b', 0, 2, 0, 9, 8, 7, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x7f }, canvas.ToArray());
        // Reset empties the same list the writer was built over.
        writer.Reset();
        Assert.Equal(0, writer.Canvas.Count);
    }

    [Fact]
    public void ShortcutsShiftArraysAndSetBits()
    {
        int[] items = { 1, 2, 3, 4, 5 };
        // The values at indexes 1 and 2 are copied two places up, onto 3 and 4, and also stay
        // where they were: {1,2,3,4,5} becomes {1,2,3,2,3}.
        Shortcuts.Shift(items, 1, 3, 2);
        Assert.Equal(new[] { 1, 2, 3, 2, 3 }, items);
        // The values at indexes 2 to 4, 3 2 3, are copied two places down onto 0 to 2, giving
        // {3,2,3,2,3}.
        Shortcuts.Shift(items, 2, 5, -2);
        Assert.Equal(new[] { 3, 2, 3, 2, 3 }, items);
        Shortcuts.ClearArray(items);
        Assert.Equal(new int[5], items);

        ulong wide = 0;
        uint narrow = 0;
        // The top bit of each width is set, so bit 63 of a ulong and bit 31 of a uint must work
        // without sign trouble. Setting and then clearing bit 4 must leave it clear.
        Shortcuts.SetBitTrue(ref wide, 63);
        Shortcuts.SetBitTrue(ref narrow, 31);
        Shortcuts.SetBitTrue(ref narrow, 4);
        Shortcuts.SetBitFalse(ref narrow, 4);
        Assert.Equal((1UL << 63, 1u << 31), (wide, narrow));
        Assert.True(Shortcuts.GetBit(wide, 63) && Shortcuts.GetBit(narrow, 31));
        Assert.False(Shortcuts.GetBit(wide, 62) || Shortcuts.GetBit(narrow, 4));
    }

    // Written, framed as the sockets carry it, then read back.
    static T roundTrip<T>(ushort id, T proto)
    {
        // The head is written before the body. Parse then takes only the first Length bytes of the
        // buffer, as a socket read would deliver them.
        UMessage msg = new UMessage();
        msg.WriteHead(id);
        msg.WriteProto(proto);
        UMessage received = UMessage.Parse(msg.Buffer, msg.Length);
        received.ReadHead();
        Assert.Equal(id, received.MsgId);
        // After parsing, the first two bytes hold the body length, low byte first: the low byte
        // plus the high byte shifted left by 8.
        Assert.Equal(msg.Length - UMessage.HEAD_SIZE, received.Buffer[0] | received.Buffer[1] << 8);
        return received.ReadProto<T>();
    }

    [Fact]
    public void TheProtocolMessagesRoundTripThroughTheirPackets()
    {
        // A frame of 40 actions outgrows the 256-byte buffer and its length takes both header bytes.
        usercmd.BroadFrame frame = new usercmd.BroadFrame { Frame = 12 };
        // Each X is a multiple of -65536 and each Id is distinct, so the checks on the last action
        // also show the list kept its order.
        for (int i = 0; i < 40; i++)
            frame.Actions.Add(new usercmd.FrameAction { Id = 10001UL + (ulong)i, Act = ActionType.ATTACK, X = -65536 * i, Y = 32768 });
        usercmd.BroadFrame back = roundTrip((ushort)usercmd.SceneCmd.BroadFrame, frame);
        Assert.Equal((12u, 40, -65536 * 39, 10001UL + 39), (back.Frame, back.Actions.Count, back.Actions[39].X, back.Actions[39].Id));
    }

    [Fact]
    public void TheCombatTablesFollowTheCombatType()
    {
        // The cooldown multiplier follows the static combat type: 0.2 for the URF mode and 1 for
        // PVE.
        CombatModel.curCombatType = CombatType.PVP_1V1_URF;
        Assert.Equal(0.2f, CombatModel.multipleCD());
        CombatModel.curCombatType = CombatType.PVE;
        Assert.Equal(1f, CombatModel.multipleCD());

        Assert.Equal(9, ActionType.getActionCastFrames(ActionType.ATTACK));
        // BLOCK has no cast-frame entry and the lookup throws rather than giving a default. The
        // cooldown table, by contrast, gives 0 for WALK.
        Assert.Throws<KeyNotFoundException>(() => ActionType.getActionCastFrames(ActionType.BLOCK));
        Assert.Equal(45, ActionType.getActionCDFrames(ActionType.BLOCK));
        Assert.Equal(0, ActionType.getActionCDFrames(ActionType.WALK));
        Assert.Equal("dodge", ActionType.getTypeName(ActionType.DODGE));
        Assert.Throws<KeyNotFoundException>(() => ActionType.getTypeName(ActionType.IDLE));
        // NULL counts as a state type as well as DIZZY, while ATTACK does not.
        Assert.True(ActionType.isStateType(ActionType.DIZZY) && ActionType.isStateType(ActionType.NULL));
        Assert.False(ActionType.isStateType(ActionType.ATTACK));
    }

    [Fact]
    public void TheCombatTablesReadTheSameUnderAnotherLanguage()
    {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // _rows is a private static cache reached by reflection. Clearing it makes get parse the
        // table again under the culture set below, rather than return rows read earlier.
        System.Reflection.FieldInfo rows = typeof(HeroConfigData).GetField("_rows", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        try
        {
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            rows.SetValue(null, null);
            HeroConfigData hero = HeroConfigData.get(2);
            // 4.5 units a second and a radius of 0.5, where "." is no decimal point.
            Assert.Equal((294L, 32768L), (hero.moveSpeed, hero.radius));
        }
        finally
        {
            // The culture is restored and the cache cleared again, so later tests do not reuse
            // rows parsed under de-DE.
            System.Globalization.CultureInfo.CurrentCulture = culture;
            rows.SetValue(null, null);
        }
    }
}
