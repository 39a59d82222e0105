// Part of the plain stand-in of the Unity engine: UnityEngine.Object, the base of everything the
// engine owns (identity, names, the "destroyed equals null" rule, Destroy, Instantiate, finding).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine;

/// <summary>
/// Base of the engine's objects: each gets an id from a shared counter, and a destroyed one
/// compares equal to null. Destroy goes through PlayerLoop, and Instantiate clones a GameObject
/// tree, then copies component fields by reflection.
/// </summary>
public class Object
{
    private static int s_NextId;
    private int m_InstanceID = Interlocked.Increment(ref s_NextId);
    internal bool m_Destroyed;

    public virtual string name { get; set; } = "";

    // A destroyed object equals null, as in Unity.
    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || a.m_Destroyed;
        bool bNull = b is null || b.m_Destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;
    public override bool Equals(object other) => (other is null || other is Object) && this == (other as Object);
    public override int GetHashCode() => m_InstanceID;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    // At the end of the frame, or of the first frame t seconds of game time later.
    public static void Destroy(Object obj, float t = 0f)
    {
        if (!(obj is null))
        {
            PlayerLoop.QueueDestroy(obj, Time.time + t);
        }
    }

    public static void DestroyImmediate(Object obj) => PlayerLoop.DestroyNow(obj);

    // Keeps the object's root, and so its whole tree, through scene loads.
    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        if (go)
        {
            go.transform.root.gameObject.m_SceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }
    }

    // Components on active objects only.
    public static Object FindObjectOfType(Type type)
    {
        foreach (GameObject go in GameObject.s_Live)
        {
            Component c = go.activeInHierarchy ? go.GetComponent(type) : null;
            if (!(c is null))
            {
                return c;
            }
        }
        return null;
    }

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static Object Instantiate(Object original) => Instantiate(original, null);
    public static T Instantiate<T>(T original) where T : Object => (T)Instantiate(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

    // Copies a GameObject (or a component's GameObject) with its whole tree; references into the
    // tree are pointed at the copies. Awake/OnEnable run when all is built and parented.
    public static Object Instantiate(Object original, Transform parent)
    {
        if (!original)
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
        if (srcGo is null)
        {
            var clone = (Object)original.MemberwiseClone();
            clone.m_InstanceID = Interlocked.Increment(ref s_NextId);
            return clone;
        }
        var map = new Dictionary<Object, Object>();
        GameObject copy = CloneTree(srcGo, map);
        copy.name = srcGo.name + "(Clone)";
        foreach (KeyValuePair<Object, Object> pair in map)
        {
            if (pair.Key is Component from)
            {
                CopyFields(from, pair.Value, from.GetType(), map);
                if (from is Behaviour b)
                {
                    ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
                }
            }
        }
        if (!(parent is null))
        {
            copy.transform.SetParentQuiet(parent);
        }
        PlayerLoop.Refresh(copy);
        return map[original];
    }

    private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(src.name, false) { m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag };
        map[src] = copy;
        foreach (Component c in src.m_Components.ToArray())
        {
            if (!c.m_Destroyed)
            {
                map[c] = c is RectTransform ? copy.UseRectTransform()
                    : c is Transform ? copy.transform : copy.AddComponentQuiet(c.GetType(), false);
            }
        }
        foreach (Transform child in src.transform.m_Children.ToArray())
        {
            CloneTree(child.gameObject, map).transform.SetParentQuiet(copy.transform);
        }
        return copy;
    }

    // Copies the fields declared below the engine's bookkeeping classes as Unity's serialization
    // would: values, strings, structs, lists and arrays, [Serializable] classes deeply, engine
    // objects by reference (remapped into the copy). UnityEvents start empty; delegates and other
    // containers keep the copy's own value; [NonSerialized] fields are skipped.
    private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
    {
        for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
            && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                object value;
                // Every instance field is copied here, including private fields without
                // [SerializeField] and readonly fields. Unity's Instantiate copies only serialized
                // fields (public or [SerializeField], not readonly) and leaves the rest at the
                // clone's initial values.
                if (!f.IsDefined(typeof(NonSerializedAttribute), false) && TryCopyValue(f.GetValue(from), f.FieldType, map, out value))
                {
                    f.SetValue(to, value);
                }
            }
        }
    }

    private static bool TryCopyValue(object v, Type declared, Dictionary<Object, Object> map, out object result)
    {
        result = v;
        Type vt = v?.GetType();
        // A null reference stays null here. Unity's serializer instead gives a null field of a
        // [Serializable] class type a new instance in the copy.
        if (v is null || v is string || vt.IsValueType)
        {
            return !typeof(Delegate).IsAssignableFrom(declared) && !typeof(Events.UnityEventBase).IsAssignableFrom(declared);
        }
        if (v is Object o)
        {
            Object mapped;
            result = map.TryGetValue(o, out mapped) ? mapped : o;
            return true;
        }
        if (v is Events.UnityEventBase)
        {
            result = Activator.CreateInstance(vt, true);
            return true;
        }
        if (v is IList items && (vt.IsArray || vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type et = vt.IsArray ? vt.GetElementType() : vt.GetGenericArguments()[0];
            IList copy = vt.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(vt);
            for (int i = 0; i < items.Count; i++)
            {
                object e;
                e = TryCopyValue(items[i], et, map, out e) ? e : null;
                if (vt.IsArray)
                {
                    copy[i] = e;
                }
                else
                {
                    copy.Add(e);
                }
            }
            result = copy;
            return true;
        }
        if (vt.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && !(vt.Namespace ?? "").StartsWith("System"))
        {
            ConstructorInfo ctor = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            result = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(vt);
            CopyFields(v, result, vt, map);
            return true;
        }
        return false;
    }
}
