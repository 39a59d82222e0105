/*
 * Wraps one reusable timer record so a handler can be started, restarted and cancelled without
 * piling up queue entries. The record is built unqueued. startTimer resets its due time and queues
 * it, replacing any earlier entry, and the active flag tracks whether an entry is pending.
 */
using UnityEngine;
using System;

public class TimerProxy
{
    private TimerData timer;

    protected uint _delayStartMsc;
    protected int _interval;
    private Action _handler;

    private bool active = false;
    public TimerProxy() { }

    public TimerProxy(uint start, int interval, Action handler)
    {
        _delayStartMsc = start;
        _interval = interval;
        _handler = handler;
        timer = TimerHeap.AddTimerData(start, interval, doAction, false);
    }

    /// <summary>
    /// Creates the proxy through the ref argument on first use, and otherwise reuses it with new
    /// timing.
    /// </summary>
    public static void Start(ref TimerProxy pInst, uint start, int interval, Action handler, bool directStart = true)
    {
        if (pInst == null)
        {
            pInst = new TimerProxy(start, interval, handler);
        }
        else
        {
            pInst.resetTimer(start, interval);
        }
        if (directStart)
        {
            pInst.startTimer();
        }
    }

    /// <summary>
    /// Before removal, runs the handler once if a started one-shot is still pending or a started
    /// repeating timer is due within half an interval. Example: interval 1000 ms allows 0.5 s.
    /// </summary>
    public void clear()
    {
        float curServerTick = TimerHeap.unTick;
        float misTime = timer.UnNextTick - curServerTick;
        if (active && misTime > 0)
        {
            if (_interval == 0)
            {
                doAction();
            }
            else if (misTime < _interval * 0.0005f)
            {
                //半间隔时间内，补一次回调
                doAction();
            }
        }

        TimerHeap.DelTimer(timer.NTimerId);
        active = false;
    }


    private void doAction()
    {
        _handler();
        // A one-shot is no longer pending after it fires, so clear will not run it again.
        if (_interval == 0)
        {
            active = false;
        }
    }

    public void resetTimer(int interval)
    {
        _interval = interval;
        // Only the queued entry is removed; startTimer is needed to run with the new timing.
        if (active)
        {
            TimerHeap.DelTimer(timer.NTimerId);
            active = false;
        }
    }
    public void resetTimer(uint start, int interval)
    {
        _delayStartMsc = start;
        resetTimer(interval);

    }

    public void startTimer()
    {
        // Deleting first keeps a single queue entry for this id.
        if (active)
        {
            TimerHeap.DelTimer(timer.NTimerId);
        }
        else
        {
            active = true;
        }
        timer.reset(_delayStartMsc, _interval);
        TimerHeap.AddTimer(timer);
    }
}
