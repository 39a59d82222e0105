/*
 * Static timer scheduler. The add methods build a record holding a delegate and its arguments,
 * stamp it with an id and a due time, and enqueue it keyed by id with the due time as priority.
 * Tick advances a clock by the frame's deltaTime and fires each due timer, re-enqueuing repeating
 * ones. Delays and intervals are given in milliseconds but stored in seconds. Queue changes happen
 * under one lock, while the clock and the id counter are not locked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class TimerData<T, U, V> : AbsTimerData
{
    Action<T, U, V> m_action;
    T m_arg1;
    U m_arg2;
    V m_arg3;
    public override System.Delegate Action
    {
        get { return m_action; }
        // The as cast stores null if the delegate has a different signature.
        set { m_action = value as Action<T, U, V>; }
    }
    public T Arg1
    {
        set { m_arg1 = value; }
        get { return m_arg1; }
    }
    public U Arg2
    {
        set { m_arg2 = value; }
        get { return m_arg2; }
    }
    public V Arg3
    {
        set { m_arg3 = value; }
        get { return m_arg3; }
    }
    public override void DoAction()
    {
        m_action(m_arg1, m_arg2, m_arg3);
    }
}

public class TimerHeap
{
    /// <summary>
    /// Ids start at 1 because GetTimerData pre-increments, and Reset restarts them.
    /// </summary>
    static uint m_nNextTimerId = 0;
    static float m_unTick = 0;
    public static float unTick
    {
        get { return m_unTick; }
    }

    #region Member Funcs
    private TimerHeap() { }

    static readonly object m_queueLock = new object();
    static KeyedPriorityQueue<uint, AbsTimerData, float> m_queue = new KeyedPriorityQueue<uint, AbsTimerData, float>();

    public static uint AddTimer(uint start, int interval, Action handler)
    {
        TimerData p = GetTimerData(new TimerData(), start, interval);
        p.Action = handler;
        return AddTimer(p);
    }

    /// <summary>
    /// When directStart is false the record is returned unqueued, so the caller can queue it later
    /// via AddTimer(AbsTimerData).
    /// </summary>
    public static TimerData AddTimerData(uint start, int interval, Action handler, bool directStart = true)
    {
        TimerData p = GetTimerData(new TimerData(), start, interval);
        p.Action = handler;
        if (directStart)
            AddTimer(p);
        return p;
    }

    public static uint AddTimer<T>(uint start, int interval, Action<T> handler, T arg1)
    {
        TimerData<T> p = GetTimerData(new TimerData<T>(), start, interval);
        p.Action = handler;
        p.Arg1 = arg1;
        return AddTimer(p);
    }

    public static TimerData<T> AddTimerData<T>(uint start, int interval, Action<T> handler, T arg1, bool directStart = true)
    {
        TimerData<T> p = GetTimerData(new TimerData<T>(), start, interval);
        p.Action = handler;
        p.Arg1 = arg1;
        if (directStart)
            AddTimer(p);
        return p;
    }

    public static uint AddTimer<T, U>(uint start, int interval, Action<T, U> handler, T arg1, U arg2)
    {
        TimerData<T, U> p = GetTimerData(new TimerData<T, U>(), start, interval);
        p.Action = handler;
        p.Arg1 = arg1;
        p.Arg2 = arg2;
        return AddTimer(p);
    }

    public static uint AddTimer<T, U, V>(uint start, int interval, Action<T, U, V> handler, T arg1, U arg2, V arg3)
    {
        TimerData<T, U, V> p = GetTimerData(new TimerData<T, U, V>(), start, interval);
        p.Action = handler;
        p.Arg1 = arg1;
        p.Arg2 = arg2;
        p.Arg3 = arg3;
        return AddTimer(p);
    }

    public static void DelTimer(uint timerId)
    {
        lock (m_queueLock)
        {
            m_queue.Remove(timerId);
        }
    }

    public static void Tick()
    {
        m_unTick += Time.deltaTime;
        // Stops at the first timer not yet due, expecting Peek to yield the earliest.
        while (m_queue.Count != 0)
        {
            AbsTimerData p;

            lock (m_queueLock)
            {
                p = m_queue.Peek();
            }

            if (m_unTick < p.UnNextTick)
                break;

            lock (m_queueLock)
            {
                m_queue.Dequeue();
            }

            // Intervals of 0 or less fire once. A repeating timer is re-enqueued before its
            // handler runs, so the handler can DelTimer its own id. Because the next due time
            // steps from the old one, a long frame fires it several times in one Tick to catch up.
            if (p.NInterval > 0)
            {
                p.UnNextTick += p.NInterval;

                lock (m_queueLock)
                {
                    m_queue.Enqueue(p.NTimerId, p, p.UnNextTick);
                }


                p.DoAction();
            }
            else
            {
                p.DoAction();
            }
        }
    }

    public static void Reset()
    {
        m_unTick = 0;
        m_nNextTimerId = 0;

        lock (m_queueLock)
        {
            while (m_queue.Count != 0)
            {
                m_queue.Dequeue();
            }
        }
    }

    #endregion

    #region Private Functions

    public static uint AddTimer(AbsTimerData p)
    {
        lock (m_queueLock)
        {
            m_queue.Enqueue(p.NTimerId, p, p.UnNextTick);
        }

        return p.NTimerId;
    }



    private static T GetTimerData<T>(T p, uint start, int interval) where T : AbsTimerData
    {
        // Converts milliseconds to seconds: interval 1500 becomes 1.5.
        p.NInterval = interval / 1000f;
        p.NTimerId = ++m_nNextTimerId;
        p.UnNextTick = getNextTick(start);

        return p;
    }

    #endregion

    #region Public Functions
    public static float getNextTick(uint start)
    {
        // Example: clock 2.0 and start 500 give 2.501. The extra millisecond keeps a zero delay
        // from being due at the current clock value.
        return unTick + 0.001f + start / 1000f;
    }
    #endregion
}
