/// <summary>
/// PVE: the frames are made here, by PVEMsgHelper, against a robot.
/// </summary>
public class PVEMgr : CombatTypeMgr
{
    private PVEMsgHelper _msgHelper;

    public override CombatMsgHelper getMessageHelper()
    {
        return _msgHelper;
    }

    public override void init()
    {
        _msgHelper = new PVEMsgHelper();
    }

    public override void onUpdate()
    {
        _msgHelper.onUpdate();
    }

    public override void combatOver()
    {
        backToHall();
    }
}

/// <summary>
/// PVP: the frames come from the room link.
/// </summary>
public class PVPMgr : CombatTypeMgr
{
    private PVPMsgHelper _msgHelper;

    public override CombatMsgHelper getMessageHelper()
    {
        return _msgHelper;
    }

    public override void init()
    {
        _msgHelper = new PVPMsgHelper();
    }

    public override void onUpdate()
    {
        CombatNetworkHelper.takeFrames();
    }

    public override void combatOver()
    {
        backToHall();
    }
}

public static class CombatUtility
{
    public static void toHallScene()
    {
        LoadSceneUtil.Instance.loadSceneAct(LoadSceneUtil.Hall_Scene, null);
    }
}
