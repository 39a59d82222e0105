// The host's part, which the Unity player does for the real game: on sceneLoaded it builds the
// objects each scene holds, with the fields the inspector would set (there are no scene files);
// it loads the first scene, gives the input a person would (clicks, touches, drags) and runs
// frames. Start the server stand-in first for the online modes:
//   dotnet run --project stubs/GameServer
//   dotnet run --project example -- login | offline | hall | combat | pvp | physics | effects
using System;
using System.Collections.Generic;
using System.Threading;
using Net;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float Frame_Seconds = 1f / 60;

    static Dictionary<string, Button> buttons = new Dictionary<string, Button>();

    public static int Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : "login";
        SceneManager.sceneLoaded += (Scene scene, LoadSceneMode loadMode) =>
        {
            Console.WriteLine("== scene " + scene.name);
            Scenes.build(scene.name, buttons);
        };
        switch (mode)
        {
            case "login":
            case "offline":
            case "hall":
            case "pvp":
            case "combat":
                return login(mode);
            case "physics":
                return physics();
            case "effects":
                return effects();
        }
        Console.WriteLine("modes: login offline hall combat pvp physics effects");
        return 2;
    }

    /// <summary>
    /// Runs frames until done says so or the seconds of game time pass; false on the timeout.
    /// </summary>
    static bool runUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += Frame_Seconds)
        {
            PlayerLoop.RunFrame(Frame_Seconds);
            Thread.Sleep(15);
            if (done())
                return true;
        }
        return false;
    }

    static bool inScene(string name)
    {
        return SceneManager.GetActiveScene().name == name;
    }

    public static void click(GameObject go)
    {
        Console.WriteLine("> click " + go.name);
        ExecuteEvents.Execute(go, new PointerEventData { position = go.transform.position }, ExecuteEvents.pointerClickHandler);
    }

    public static void press(GameObject go, Vector2 screenPoint, bool down)
    {
        PointerEventData data = new PointerEventData { position = screenPoint };
        if (down)
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        else
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
    }

    /// <summary>
    /// A control of the hall on show (each visit to the hall makes a new one), or null.
    /// </summary>
    static GameObject hallChild(string name)
    {
        for (int i = UIMgr.canvasRoot.childCount - 1; i > -1; i--)
        {
            Transform ui = UIMgr.canvasRoot.GetChild(i);
            if (ui.name == "UI_Hall(Clone)" && ui.gameObject.activeSelf)
                return ui.Find(name).gameObject;
        }
        return null;
    }

    /// <summary>
    /// The Login scene: the login button (or the offline one), then the hall; hall, pvp and combat
    /// go on to the hall's menus.
    /// </summary>
    static int login(string mode)
    {
        SceneManager.LoadScene("Login");
        runUntil(() => false, 0.2f);
        click(buttons[mode == "offline" || mode == "combat" ? "OfflineBtn" : "LoginBtn"].gameObject);
        if (!runUntil(() => inScene("Hall") && null != hallChild("RoomBtn"), 10))
        {
            Transform box = UIMgr.canvasRoot.Find("UI_ConfirmBox(Clone)");
            if (null != box && box.gameObject.activeSelf)
                Console.WriteLine("ConfirmBox: " + box.Find("Content").GetComponent<Text>().text);
            else
                Console.WriteLine("the hall was not reached");
            return 1;
        }
        Console.WriteLine("Hall reached, offline " + Globals.offlineMode + ", player " + Globals.charId + " " + Globals.charName);
        if (mode == "offline")
        {
            click(buttons["OnlineBtn"].gameObject);
            runUntil(() => !Globals.offlineMode, 5);
            runUntil(() => false, 0.5f);
            Console.WriteLine("online now: player " + PlayerMgr.Instance.charid + " " + Globals.charName);
        }
        if (mode == "hall")
        {
            hall();
        }
        if (mode == "pvp")
        {
            return pvp();
        }
        if (mode == "combat")
        {
            runUntil(() => false, 0.5f);
            click(hallChild("PVEBtn"));
            return fight();
        }
        return 0;
    }

    /// <summary>
    /// Uses each control the Lua hall set up.
    /// </summary>
    static void hall()
    {
        runUntil(() => false, 0.5f);
        click(hallChild("GuideBtn"));
        click(hallChild("FriendBtn"));
        GameObject talk = hallChild("TalkBtn");
        press(talk, Vector2.zero, true);
        press(talk, Vector2.zero, false);
        click(hallChild("HeroToggle"));
        runUntil(() => false, 1);
    }

    /// <summary>
    /// From the hall into a room; the hall starts the fight over the room link once the room
    /// login is back.
    /// </summary>
    static int pvp()
    {
        runUntil(() => false, 0.5f);
        click(hallChild("RoomBtn"));
        return fight();
    }

    /// <summary>
    /// A person's fight: the joystick pushed up, then taps on the enemy until the combat returns
    /// to the Lua hall.
    /// </summary>
    static int fight()
    {
        if (!runUntil(() => null != CombatMgr.instance && CombatMgr.instance.isReady, 20))
        {
            Console.WriteLine("the fight did not start");
            return 1;
        }
        Console.WriteLine("ready at server frame " + LockstepMgr.instance.serverFrameCount + ", back view " + CombatMgr.instance.isBackView);
        GameObject stick = CombatUI.instance.joystick.gameObject;
        press(stick, new Vector2(200, 200), true);
        ExecuteEvents.Execute(stick, new PointerEventData { position = new Vector2(200, 250) }, ExecuteEvents.dragHandler);
        runUntil(() => false, 0.5f);
        press(stick, new Vector2(200, 250), false);
        GameObject touchArea = CombatUI.instance.transform.Find("TouchArea").gameObject;
        bool back = runUntil(() =>
        {
            LockstepMgr mgr = LockstepMgr.instance;
            RoleData enemy = null == mgr.localRole ? null : mgr.roles.Find((RoleData r) => r.camp != mgr.localRole.camp);
            if (Time.frameCount % 20 == 0 && null != enemy && !CombatMgr.instance.CombatOver)
            {
                Vector2 point = Camera.main.WorldToScreenPoint(enemy.pos.ToVector3());
                press(touchArea, point, true);
                press(touchArea, point, false);
            }
            if (Time.frameCount % 60 == 0 && null != enemy && !CombatMgr.instance.CombatOver)
                Console.WriteLine("frame " + mgr.frameCount + ": hp " + mgr.localRole.hp + " vs " + enemy.hp);
            return inScene("Hall") && null != hallChild("PVEBtn");
        }, 120);
        Console.WriteLine(back ? "back in the hall" : "the combat did not end");
        return back ? 0 : 1;
    }

    /// <summary>
    /// Moves box A into, through and out of box B, printing the tips as they change.
    /// </summary>
    static int physics()
    {
        SceneManager.LoadScene("Physics");
        PlayerLoop.RunFrame(Frame_Seconds);
        Transform a = testPhysics.instance.colliders[0].transform;
        string tips = null;
        for (int i = 0; i <= 60; i++)
        {
            a.position = new Vector3(-6 + i * 0.2f, 0, 0);
            PlayerLoop.RunFrame(Frame_Seconds);
            if (testPhysics.s_tips.text != tips)
            {
                tips = testPhysics.s_tips.text;
                Console.WriteLine("frame " + i + ", A at x " + a.position.x.ToString("0.0") + ": " + tips);
            }
        }
        return 0;
    }

    /// <summary>
    /// Ticks act, then act1, as a person would in the inspector, printing the twist values.
    /// </summary>
    static int effects()
    {
        SceneManager.LoadScene("Effects");
        test t = UnityEngine.Object.FindObjectOfType<test>();
        Material twist = null;
        Material targetTwist = null;
        for (int step = 0; step < 2; step++)
        {
            Console.WriteLine(step == 0 ? "> act: fade out" : "> act1: fade in");
            if (step == 0)
                t.act = true;
            else
                t.act1 = true;
            for (int i = 0; i <= 330; i++)
            {
                PlayerLoop.RunFrame(Frame_Seconds);
                twist = twist ?? Scenes.material(t.obj);
                targetTwist = targetTwist ?? Scenes.material(t.obj1);
                if (i % 30 == 0)
                    Console.WriteLine(string.Format("t {0:0.00}: ScreenTwist on {1}, shrink {2:0.00}, rotation {3:0.00}; ScreenTargetTwist on {4}, shrink {5:0.000}",
                        Time.time, t.obj.enabled, twist.GetFloat("_curShrinkDis"), twist.GetFloat("_curRotRadians"),
                        t.obj1.enabled, targetTwist.GetFloat("_curShrinkDis")));
            }
        }
        return 0;
    }
}
