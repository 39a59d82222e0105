// Part of the plain stand-in of the Unity engine: the player loop (the host's frame entry, Time,
// the MonoBehaviour messages, coroutines, Invoke, image effects, destruction), the yield
// instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1f;
    public static int frameCount { get; internal set; }
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float m_Seconds;

    public WaitForSeconds(float seconds)
    {
        m_Seconds = seconds;
    }
}

public sealed class Coroutine : YieldInstruction
{
    internal readonly MonoBehaviour m_Owner;
    internal readonly IEnumerator m_Routine;
    internal object m_Wait;
    internal float m_WaitUntil;
    internal int m_Frame;
    internal bool m_Done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        m_Owner = owner;
        m_Routine = routine;
    }
}

// Its work is done at the start of the next frame: progress is 0 until then, then 1 and isDone.
public class AsyncOperation : YieldInstruction
{
    private static List<AsyncOperation> s_Pending = new List<AsyncOperation>();
    internal Action Work;

    internal AsyncOperation()
    {
        s_Pending.Add(this);
    }

    public bool isDone { get; private set; }
    public float progress { get; private set; }

    internal static void CompletePending()
    {
        List<AsyncOperation> due = s_Pending;
        s_Pending = new List<AsyncOperation>();
        foreach (AsyncOperation op in due)
        {
            op.progress = 0.9f;
            try
            {
                op.Work?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            op.progress = 1f;
            op.isDone = true;
        }
    }
}

public static class PlayerLoop
{
    internal static readonly List<(MonoBehaviour Owner, string Method, float Due)> s_Invokes = new List<(MonoBehaviour, string, float)>();
    private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
    private static readonly List<(Object Target, float Due)> s_Destroys = new List<(Object, float)>();
    private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
    private static RenderTexture s_Source;
    private static RenderTexture s_Destination;

    // The host's one entry: advances Time, then runs one frame: pending async work, Start, Update,
    // due invokes and coroutines, OnRenderImage, then the end-of-frame destroys.
    public static void RunFrame(float deltaTime)
    {
        // The host's step is used as given with no cap, unlike Unity, which keeps deltaTime at or
        // under Time.maximumDeltaTime.
        Time.deltaTime = deltaTime * Time.timeScale;
        Time.time += Time.deltaTime;
        Time.frameCount++;

        AsyncOperation.CompletePending();
        List<MonoBehaviour> live = LiveBehaviours();
        foreach (MonoBehaviour mb in live)
        {
            if (mb.m_EnabledSent && !mb.m_Started)
            {
                mb.m_Started = true;
                Send(mb, "Start");
            }
        }
        // No FixedUpdate or LateUpdate pass exists in this stub, so those methods on a behaviour
        // are never called, unlike Unity, which calls them each physics step and after every
        // Update.
        foreach (MonoBehaviour mb in live)
        {
            if (mb.m_EnabledSent && mb.m_Started)
            {
                Send(mb, "Update");
            }
        }
        foreach (var inv in s_Invokes.ToArray())
        {
            if (inv.Due <= Time.time && s_Invokes.Remove(inv) && inv.Owner && !Send(inv.Owner, inv.Method))
            {
                Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
            }
        }
        foreach (Coroutine co in s_Coroutines.ToArray())
        {
            if (!co.m_Done && Ready(co))
            {
                Step(co);
            }
        }
        s_Coroutines.RemoveAll(co => co.m_Done);
        RenderImageEffects();
        foreach (var entry in s_Destroys.ToArray())
        {
            if (entry.Due <= Time.time && s_Destroys.Remove(entry))
            {
                DestroyNow(entry.Target);
            }
        }
    }

    // What the host calls when the application is paused (true) or resumed (false).
    public static void SendApplicationPause(bool paused) => SendToAll("OnApplicationPause", paused);

    internal static void SendToAll(string message, params object[] args)
    {
        foreach (MonoBehaviour mb in LiveBehaviours())
        {
            if (!mb.m_Destroyed)
            {
                Send(mb, message, args);
            }
        }
    }

    private static List<MonoBehaviour> LiveBehaviours()
    {
        var list = new List<MonoBehaviour>();
        foreach (GameObject go in GameObject.s_Live)
        {
            list.AddRange(go.GetComponents<MonoBehaviour>());
        }
        return list;
    }

    // Calls the method of that name declared on the behaviour's class or a base class, public or
    // not, if there is one. Exceptions are logged, as Unity does.
    internal static bool Send(MonoBehaviour mb, string name, params object[] args)
    {
        MethodInfo m;
        Type type = mb.GetType();
        if (!s_Methods.TryGetValue((type, name, args.Length), out m))
        {
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    x => x.Name == name && x.GetParameters().Length == args.Length);
            }
            s_Methods[(type, name, args.Length)] = m;
        }
        try
        {
            m?.Invoke(mb, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
        }
        return m != null;
    }

    // Brings a tree's messages in line with its activation: Awake (once) and OnEnable on becoming
    // active and enabled, OnDisable on leaving that.
    internal static void Refresh(GameObject go)
    {
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            RefreshBehaviour(mb);
        }
        foreach (Transform child in go.transform.m_Children.ToArray())
        {
            Refresh(child.gameObject);
        }
    }

    internal static void RefreshBehaviour(MonoBehaviour mb)
    {
        GameObject go = mb.m_GameObject;
        if (mb.m_Destroyed || go.m_IsAsset)
        {
            return;
        }
        if (go.activeInHierarchy && !mb.m_Awoken && !go.m_Destroying)
        {
            mb.m_Awoken = true;
            Send(mb, "Awake");
        }
        bool on = go.activeInHierarchy && mb.m_Enabled && !mb.m_Destroyed && !go.m_Destroying;
        if (on != mb.m_EnabledSent)
        {
            mb.m_EnabledSent = on;
            Send(mb, on ? "OnEnable" : "OnDisable");
        }
        if (!go.activeInHierarchy)
        {
            StopCoroutines(mb);
        }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        var co = new Coroutine(owner, routine);
        s_Coroutines.Add(co);
        Step(co);
        return co;
    }

    internal static void StopCoroutines(MonoBehaviour owner)
    {
        foreach (Coroutine co in s_Coroutines)
        {
            if (ReferenceEquals(co.m_Owner, owner))
            {
                co.m_Done = true;
            }
        }
    }

    private static void Step(Coroutine co)
    {
        bool more = false;
        try
        {
            more = co.m_Routine.MoveNext();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        // Stopped meanwhile (its object deactivated or destroyed by this very step) counts as ended.
        co.m_Done |= !more;
        if (co.m_Done)
        {
            return;
        }
        object wait = co.m_Routine.Current;
        co.m_Frame = Time.frameCount;
        co.m_WaitUntil = wait is WaitForSeconds w ? Time.time + w.m_Seconds : 0f;
        co.m_Wait = wait is IEnumerator nested ? StartCoroutine(co.m_Owner, nested) : wait;
    }

    private static bool Ready(Coroutine co)
    {
        switch (co.m_Wait)
        {
            case WaitForSeconds _:
                return Time.time >= co.m_WaitUntil;
            case Coroutine inner:
                return inner.m_Done;
            case WWW www:
                return www.isDone;
            case AsyncOperation op:
                return op.isDone;
            default:
                return Time.frameCount > co.m_Frame;
        }
    }

    // OnRenderImage of each enabled behaviour on each enabled camera of an active object, with
    // screen-sized textures.
    private static void RenderImageEffects()
    {
        foreach (GameObject go in GameObject.s_Live.ToArray())
        {
            Camera cam = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
            if (cam != null && cam.enabled)
            {
                // Both textures are made once, at the first enabled camera, and then kept, so a
                // later Screen size change leaves them at the old size. They hold no pixels,
                // whereas in Unity the source carries the camera's rendered image.
                s_Source ??= new RenderTexture(Screen.width, Screen.height, 24);
                s_Destination ??= new RenderTexture(Screen.width, Screen.height, 24);
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb.m_EnabledSent)
                    {
                        Send(mb, "OnRenderImage", s_Source, s_Destination);
                    }
                }
            }
        }
    }

    internal static void QueueDestroy(Object obj, float due) => s_Destroys.Add((obj, due));

    internal static void DestroyNow(Object obj)
    {
        if (obj is null || obj.m_Destroyed)
        {
            return;
        }
        if (obj is GameObject go)
        {
            DestroyTree(go);
        }
        else if (obj is Transform)
        {
            Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
        }
        else if (obj is Component c)
        {
            DestroyComponent(c);
            c.m_GameObject.m_Components.Remove(c);
        }
        else
        {
            obj.m_Destroyed = true;
        }
    }

    // OnDisable over the whole tree, then OnDestroy; the tree leaves its parent.
    private static void DestroyTree(GameObject root)
    {
        if (root.m_Destroying)
        {
            return;
        }
        var tree = new List<GameObject>();
        CollectTree(root, tree);
        tree.ForEach(go => go.m_Destroying = true);
        tree.ForEach(go => Array.ForEach(go.GetComponents<MonoBehaviour>(), RefreshBehaviour));
        root.transform.SetParentQuiet(null);
        foreach (GameObject go in tree)
        {
            Array.ForEach(go.m_Components.ToArray(), DestroyComponent);
            go.m_Destroyed = true;
            GameObject.s_Live.Remove(go);
        }
    }

    private static void CollectTree(GameObject go, List<GameObject> tree)
    {
        tree.Add(go);
        foreach (Transform child in go.transform.m_Children)
        {
            CollectTree(child.gameObject, tree);
        }
    }

    private static void DestroyComponent(Component c)
    {
        if (c is MonoBehaviour mb)
        {
            if (mb.m_EnabledSent)
            {
                mb.m_EnabledSent = false;
                Send(mb, "OnDisable");
            }
            StopCoroutines(mb);
            mb.CancelInvoke();
            if (mb.m_Awoken)
            {
                Send(mb, "OnDestroy");
            }
        }
        c.m_Destroyed = true;
    }
}
