using System;

/// <summary>
/// One entry of TimerHeap: its id, when it is next due on the heap's clock (seconds), its interval
/// (seconds, 0 for a one-shot) and the callback DoAction runs.
/// </summary>
public abstract class AbsTimerData
{
    public uint NTimerId { get; set; }

    public float UnNextTick { get; set; }

    public float NInterval { get; set; }

    public abstract Delegate Action { get; set; }

    public abstract void DoAction();

    /// <summary>
    /// Schedules the entry again from now: start and interval in milliseconds, as TimerHeap takes
    /// them.
    /// </summary>
    public void reset(uint start, int interval)
    {
        NInterval = interval / 1000f;
        UnNextTick = TimerHeap.getNextTick(start);
    }
}
