/*
 * Three timer payloads, each storing a delegate and its arguments and invoking it in DoAction.
 * Each Action setter casts with as, so a delegate of another signature is stored as null, and
 * DoAction would then throw.
 */
using UnityEngine;
using System;

public class TimerData : AbsTimerData
{
    private System.Action m_action = null;
    public override Delegate Action
    {
        set
        {
            m_action = value as System.Action;
        }
        get
        {
            return m_action;
        }
    }

    /// <summary>
    /// Typed access to the same field that Action sets.
    /// </summary>
    public System.Action ActionData
    {
        set
        {
            m_action = value;
        }
        get
        {
            return m_action;
        }
    }
    public override void DoAction()
    {
        m_action();
    }
}
public class TimerData<T> : AbsTimerData
{
    private System.Action<T> m_action = null;
    private T m_arg1;
    public override Delegate Action
    {
        set
        {
            m_action = value as System.Action<T>;
        }
        get
        {
            return m_action;
        }
    }

    public T Arg1
    {
        set
        {
            m_arg1 = value;
        }
        get
        {
            return m_arg1;
        }
    }

    /// <summary>
    /// Passes the argument held at call time, so any Arg1 set before DoAction runs is the one used.
    /// </summary>
    public override void DoAction()
    {
        m_action(m_arg1);
    }
}
/// <summary>
/// This class has no public modifier, so it is internal to its assembly, unlike the other two.
/// </summary>
class TimerData<T, U> : AbsTimerData
{
    private System.Action<T,U> m_action = null;
    private T m_arg1;
    private U m_arg2;
    public override Delegate Action
    {
        set
        {
            m_action = value as System.Action<T,U>;
        }
        get
        {
            return m_action;
        }
    }

    public T Arg1
    {
        set
        {
            m_arg1 = value;
        }
        get
        {
            return m_arg1;
        }
    }

    public U Arg2
    {
        set
        {
            m_arg2 = value;
        }
        get
        {
            return m_arg2;
        }
    }

    public override void DoAction()
    {
        m_action(m_arg1 , m_arg2);
    }
}
