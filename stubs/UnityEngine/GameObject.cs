// Part of the plain stand-in of the Unity engine: GameObject, Component, Behaviour and
// MonoBehaviour (components, activation, coroutines and Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    // Every object in a scene, in creation order; prefab assets are not in it.
    internal static readonly List<GameObject> s_Live = new List<GameObject>();

    internal readonly List<Component> m_Components = new List<Component>();
    internal bool m_ActiveSelf = true;
    internal bool m_IsAsset;
    internal bool m_Destroying;
    internal int m_SceneHandle;
    private Transform m_Transform;

    public int layer;
    public string tag = "Untagged";

    public GameObject() : this("New Game Object") { }

    public GameObject(string name) : this(name, false) { }

    // An asset object (a prefab template) is never active, updated or found.
    internal GameObject(string name, bool asset)
    {
        this.name = name;
        m_IsAsset = asset;
        m_Transform = (Transform)Activator.CreateInstance(typeof(Transform), true);
        m_Transform.m_GameObject = this;
        m_Components.Add(m_Transform);
        if (!asset)
        {
            m_SceneHandle = SceneManagement.SceneManager.GetActiveScene().handle;
            s_Live.Add(this);
        }
    }

    public GameObject gameObject => this;
    public Transform transform => m_Transform;
    public bool activeSelf => m_ActiveSelf;

    public bool activeInHierarchy => m_ActiveSelf && !m_IsAsset && !m_Destroyed
        && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (m_ActiveSelf != value)
        {
            m_ActiveSelf = value;
            PlayerLoop.Refresh(this);
        }
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // Sends Awake/OnEnable to the new component (and to what [RequireComponent] added) when active.
    public Component AddComponent(Type componentType)
    {
        Component c = AddComponentQuiet(componentType, true);
        foreach (Component added in m_Components.ToArray())
        {
            if (added is MonoBehaviour mb)
            {
                PlayerLoop.RefreshBehaviour(mb);
            }
        }
        return c;
    }

    internal Component AddComponentQuiet(Type type, bool addRequired)
    {
        if (type == typeof(RectTransform))
        {
            return UseRectTransform();
        }
        if (type == typeof(Transform))
        {
            return m_Transform;
        }
        foreach (RequireComponent req in addRequired ? type.GetCustomAttributes(typeof(RequireComponent), true) : new object[0])
        {
            if (GetComponent(req.m_Type0) == null)
            {
                AddComponentQuiet(req.m_Type0, true);
            }
        }
        var c = (Component)Activator.CreateInstance(type, true);
        c.m_GameObject = this;
        m_Components.Add(c);
        return c;
    }

    // A RectTransform takes the place of the plain Transform, keeping parent and children.
    internal RectTransform UseRectTransform()
    {
        if (m_Transform is RectTransform existing)
        {
            return existing;
        }
        Transform old = m_Transform;
        var rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
        rt.m_GameObject = this;
        rt.localPosition = old.localPosition;
        rt.localRotation = old.localRotation;
        rt.localScale = old.localScale;
        rt.m_Parent = old.m_Parent;
        rt.m_Children = old.m_Children;
        foreach (Transform child in rt.m_Children)
        {
            child.m_Parent = rt;
        }
        if (!(old.m_Parent is null))
        {
            old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
        }
        m_Components[m_Components.IndexOf(old)] = rt;
        m_Transform = rt;
        old.m_Destroyed = true;
        return rt;
    }

    public Component GetComponent(Type type) => m_Components.Find(c => !c.m_Destroyed && type.IsInstanceOfType(c));

    public T GetComponent<T>()
    {
        Component c = GetComponent(typeof(T));
        return c is null ? default(T) : (T)(object)c;
    }

    public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
}

public class Component : Object
{
    internal GameObject m_GameObject;

    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject?.transform;

    public override string name
    {
        get => m_GameObject?.name;
        set => m_GameObject.name = value;
    }

    public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
}

public class Behaviour : Component
{
    internal bool m_Enabled = true;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled != value)
            {
                m_Enabled = value;
                if (this is MonoBehaviour mb)
                {
                    PlayerLoop.RefreshBehaviour(mb);
                }
            }
        }
    }

    public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    // Message state: Awake sent, Start sent, OnEnable sent without a matching OnDisable.
    internal bool m_Awoken;
    internal bool m_Started;
    internal bool m_EnabledSent;

    // Runs the routine to its first yield now; it then resumes as its yields allow, until it ends
    // or this object is deactivated or destroyed.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!m_GameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        return PlayerLoop.StartCoroutine(this, routine);
    }

    // Calls the named instance method (public or not) after time seconds of game time.
    public void Invoke(string methodName, float time) => PlayerLoop.s_Invokes.Add((this, methodName, Time.time + time));
    public void CancelInvoke() => PlayerLoop.s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, this));
}
