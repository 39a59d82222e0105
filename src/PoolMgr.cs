/*
 * Keeps pooled items in one stack per key, so Get returns the item added most recently for that
 * key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoolMgr<T1, T2>  {
    Dictionary<T1, Stack<T2>> data = new Dictionary<T1, Stack<T2>>();

    public void Add(T1 type, T2 go)
    {
        // A null key or item is logged and ignored; for value-type arguments these checks never
        // match.
        if (type == null || go == null)
        {
            SampleDebuger.LogError("PoolMgr.Add error! " + (type == null ? "type" : "go") + " is null.");

            return;
        }
        Stack<T2> sta = null;
        if (!data.TryGetValue(type, out sta))
        {
            sta = new Stack<T2>();
            data[type] = sta;
        }
        sta.Push(go);
    }

    /// <summary>
    /// Returns default(T2) for a null key, an unknown key or an empty stack. A stack that has been
    /// emptied stays in the dictionary.
    /// </summary>
    public T2 Get(T1 type)
    {
        T2 ret = default(T2);
        if (type == null)
            return ret;

        Stack<T2> sta = null;
        data.TryGetValue(type, out sta);
        if (sta != null && sta.Count > 0)
        {
            ret = sta.Pop();
        }
        return ret;

    }

    /// <summary>
    /// Returns the live dictionary, so any change the caller makes alters the pool.
    /// </summary>
    public Dictionary<T1, Stack<T2>> getData()
    {
        return data;
    }
}
