// What every test shares: a copy of data/ as the data path, the example host's scene builders on
// sceneLoaded, one game server stand-in in this process, the logs, and a reset of the game's
// state between tests. The tests run one at a time: the game is a set of singletons.
extern alias server;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Net;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public static string dataPath;
    public static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    public static readonly List<string> logs = new List<string>();
    public static readonly List<string> serverLog = new List<string>();
    private static server::GameServer.Server _server;

    [ModuleInitializer]
    internal static void init()
    {
        string repo = Path.GetDirectoryName(Path.GetDirectoryName(sourcePath()));
        dataPath = Path.Combine(Path.GetTempPath(), "gamedata-" + Guid.NewGuid().ToString("N"));
        foreach (string file in Directory.GetFiles(Path.Combine(repo, "data"), "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dataPath, Path.GetRelativePath(Path.Combine(repo, "data"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        AppDomain.CurrentDomain.ProcessExit += (object sender, EventArgs e) => Directory.Delete(dataPath, true);
        SceneManager.sceneLoaded += (Scene scene, LoadSceneMode mode) => Scenes.build(scene.name, buttons);
        Application.logMessageReceived += (string condition, string stackTrace, LogType type) =>
        {
            lock (logs)
                logs.Add(type + ": " + condition);
        };
    }

    static string sourcePath([CallerFilePath] string path = null)
    {
        return path;
    }

    /// <summary>
    /// The shared server, started on free ports; Globals._url points at it after each reset.
    /// </summary>
    public static server::GameServer.Server server
    {
        get
        {
            if (null == _server)
            {
                _server = newServer(TimeSpan.FromMinutes(10));
            }
            return _server;
        }
    }

    public static server::GameServer.Server newServer(TimeSpan sessionLifetime)
    {
        server::GameServer.Server s = new server::GameServer.Server("http://127.0.0.1:0/", 0, 0, sessionLifetime, TimeSpan.FromMilliseconds(33));
        s.Log = (string line) =>
        {
            lock (serverLog)
                serverLog.Add(line);
        };
        s.Start();
        return s;
    }

    /// <summary>
    /// Destroys what survives scene loads, loads an empty scene and clears the game's statics.
    /// </summary>
    public static void reset()
    {
        if (null != CombatMgr.instance && CombatMgr.instance)
            UnityEngine.Object.DestroyImmediate(CombatMgr.instance.gameObject);
        foreach (Type type in new[] { typeof(CommonUIRoot), typeof(Http), typeof(StayForever), typeof(NetWorkModuleHelper), typeof(LoadSceneUtil), typeof(AssetBundles.AssetBundleLoader), typeof(UserDataAnalysisProxy) })
        {
            for (UnityEngine.Object o = UnityEngine.Object.FindObjectOfType(type); o; o = UnityEngine.Object.FindObjectOfType(type))
                UnityEngine.Object.DestroyImmediate(((Component)o).gameObject);
        }
        SceneManager.LoadScene("Empty");
        // The closed links' last messages come from the socket threads; none reach the next test.
        LSingleton<TcpHelper>.Instance.OnDestroy();
        Thread.Sleep(50);
        foreach (int type in new[] { EConnectType.World, EConnectType.Room })
        {
            if (LSingleton<TcpHelper>.Instance.lockExecCallbkQue.ContainsKey(type))
                LSingleton<TcpHelper>.Instance.clearExecuteQueue(type);
        }
        LSingleton<TcpHelper>.Instance.netStateCallbackQue.Clear();
        LuaManager.getInstance().Destroy();
        LockstepMgr.instance.destroy();
        TimerHeap.Reset();
        UIMgr.canvasRoot = null;
        Globals._url = server.HttpUrl;
        Globals.offlineMode = false;
        Globals.charId = 0;
        Globals.charName = string.Empty;
        Globals.cookies.Clear();
        Globals.room_login_key = null;
        PlayerMgr.Instance.charid = 0;
        PlayerMgr.Instance.heroId = PlayerMgr.Default_Hero_Id;
        CombatModel.curCombatType = CombatType.PVE;
        buttons.Clear();
        lock (logs)
            logs.Clear();
    }

    /// <summary>
    /// Runs 60-a-second frames until done, for at most seconds of real time; false on the timeout.
    /// </summary>
    public static bool run(Func<bool> done, float seconds = 10)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < seconds)
        {
            PlayerLoop.RunFrame(1f / 60);
            if (done())
                return true;
            Thread.Sleep(1);
        }
        return false;
    }

    public static void frames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.RunFrame(1f / 60);
    }

    public static bool logged(string text)
    {
        lock (logs)
            return logs.Exists((string line) => line.Contains(text));
    }

    public static bool serverLogged(string text)
    {
        lock (serverLog)
            return serverLog.Exists((string line) => line.Contains(text));
    }

    public static bool inScene(string name)
    {
        return SceneManager.GetActiveScene().name == name;
    }

    /// <summary>
    /// A child of the canvas root by path, e.g. "UI_Hall(Clone)/RoomBtn", or null.
    /// </summary>
    public static GameObject ui(string path)
    {
        Transform child = null == UIMgr.canvasRoot ? null : UIMgr.canvasRoot.Find(path);
        return null == child ? null : child.gameObject;
    }

    public static object lua(string path)
    {
        return LuaManager.getInstance().mgr.lua.GetObject(path);
    }

    public static PointerEventData pointer(Vector2 position, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        return new PointerEventData { position = position, button = button };
    }

    /// <summary>
    /// The Login scene, then its login button (or the offline one), until the Lua hall is up.
    /// </summary>
    public static void toHall(bool offline = false)
    {
        SceneManager.LoadScene("Login");
        frames(2);
        Program.click(buttons[offline ? "OfflineBtn" : "LoginBtn"].gameObject);
        Assert.True(run(() => inScene("Hall") && null != ui("UI_Hall(Clone)/RoomBtn")), "the hall was not reached");
    }
}
