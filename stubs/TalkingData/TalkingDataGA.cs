// Plain stand-in for the TalkingData game analytics SDK (a service): it records and logs what it is told.
using System.Collections.Generic;
using UnityEngine;

public static class TalkingDataGA
{
    /// <summary>
    /// Every call in the order it came, e.g. "OnEvent 登录".
    /// </summary>
    public static readonly List<string> records = new List<string>();

    public static void record(string line)
    {
        lock (records)
        {
            records.Add(line);
        }
        Debug.Log("TalkingData: " + line);
    }

    public static void OnStart(string appId, string channelId)
    {
        record("OnStart " + appId + " " + channelId);
    }

    public static void OnEnd()
    {
        record("OnEnd");
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        record("OnEvent " + actionId + (parameters == null ? "" : " " + string.Join(",", parameters)));
    }
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.record("SetAccount " + accountId);
        return new TDGAAccount();
    }

    public void SetAccountName(string name)
    {
        TalkingDataGA.record("SetAccountName " + name);
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId)
    {
        TalkingDataGA.record("Mission OnBegin " + missionId);
    }

    public static void OnCompleted(string missionId)
    {
        TalkingDataGA.record("Mission OnCompleted " + missionId);
    }
}
