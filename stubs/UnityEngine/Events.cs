// Part of the plain stand-in of the Unity engine: UnityEngine.Events (UnityAction, UnityEvent).
// Invoke calls the listeners present when it starts; ones added meanwhile run from the next Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

public delegate void UnityAction<T0>(T0 arg0);

public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

[Serializable]
public abstract class UnityEventBase
{
    private readonly List<Delegate> m_Listeners = new List<Delegate>();

    protected void Add(Delegate call) => m_Listeners.Add(call);
    protected Delegate[] Listeners() => m_Listeners.ToArray();
    public void RemoveAllListeners() => m_Listeners.Clear();
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => Add(call);

    public void Invoke()
    {
        foreach (UnityAction call in Listeners())
        {
            call();
        }
    }
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => Add(call);

    public void Invoke(T0 arg0)
    {
        foreach (UnityAction<T0> call in Listeners())
        {
            call(arg0);
        }
    }
}
