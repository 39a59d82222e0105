/*
 * Forwards analytics to the TalkingData SDK through static helpers on a singleton. initSDK starts
 * the session and binds the account to the device id, which is rebound on each resume. The session
 * ends when the object is destroyed. PVP mission ids are built from the combat and bet types
 * stored at match start.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserDataAnalysisProxy : SingletonForMono<UserDataAnalysisProxy>
{

    TDGAAccount account;

    public UserDataAnalysisProxy() { }

    public void initSDK()
    {
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "TapTap");

        setAccount();
    }
    void setAccount()
    {
        account = TDGAAccount.SetAccount(SystemInfo.deviceUniqueIdentifier);
    }
    public static void setAccountName(string pName)
    {
        // Throws if initSDK has not yet set the account.
        SingletonForMono<UserDataAnalysisProxy>.Instance.account.SetAccountName(pName);
    }

    void OnApplicationPause(bool flag)
    {
        if (flag == false)
        {
            setAccount();
        }
    }

    void OnDestroy()
    {
        TalkingDataGA.OnEnd();
    }

    public static void onEvent(string actionId, Dictionary<string, object> parameters)
    {
        TalkingDataGA.OnEvent(actionId, parameters);
    }

    public static void onEvent(string actionId)
    {
        TalkingDataGA.OnEvent(actionId, null);
    }

    #region 玩法

    private uint _combatType;
    private uint _betType;
    public static void onMatchPVPBegin(uint type, uint betType)
    {
        // Stored before the id is built, so the begin and the later end calls produce the same
        // mission id.
        SingletonForMono<UserDataAnalysisProxy>.Instance._combatType = type;
        SingletonForMono<UserDataAnalysisProxy>.Instance._betType = betType;
        TDGAMission.OnBegin(getMatchId());
    }

    public static void onMatchPVPEnd()
    {
        TDGAMission.OnCompleted(getMatchId());
    }

    public static void onPVPBegin()
    {
        TDGAMission.OnBegin(getPVPId());
    }

    public static void onPVPEnd()
    {
        TDGAMission.OnCompleted(getPVPId());
    }

    //这个Id不能再修改了
    public static string getMatchId()
    {
        return "Match:" + getPVPId();
    }

    public static string getPVPId()
    {
        // Example: type 3 with bet 0 gives "PVP-3"; bet 2 gives "PVP-3-2", and getMatchId then
        // returns "Match:PVP-3-2".
        string pvpId = "PVP-" + SingletonForMono<UserDataAnalysisProxy>.Instance._combatType;
        if (SingletonForMono<UserDataAnalysisProxy>.Instance._betType != 0)
        {
            pvpId = pvpId + "-" + SingletonForMono<UserDataAnalysisProxy>.Instance._betType;
        }
        return pvpId;
    }

    #endregion
}
