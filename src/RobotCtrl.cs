using Lockstep;
using UnityEngine;

/// <summary>
/// Plays a role for the computer: its RobotBehavior decides each simulated frame, and the decisions
/// go into the next lockstep frame as that role's inputs.
/// </summary>
public class RobotCtrl
{
    public RoleData data;
    public RoleData targetData;

    /// <summary>
    /// The direction last asked for, zero when standing.
    /// </summary>
    public Vector2d curMoveDir;

    private RobotBehavior _behavior;

    public RobotCtrl(RoleData pData, RoleData pTargetData)
    {
        data = pData;
        targetData = pTargetData;
        _behavior = new RobotBehavior();
        _behavior.init(this);
    }

    public void onUpdate()
    {
        if (!data.isDead && !targetData.isDead)
        {
            _behavior.onUpdate();
        }
    }

    /// <summary>
    /// Milliseconds until an attack started now reaches the target: the cast of a normal attack,
    /// then the flight.
    /// </summary>
    public int getAtkTargetTime(bool isSkill)
    {
        int castMs = isSkill ? 0 : ActionType.getActionCastFrames(ActionType.ATTACK) * LockstepMgr.Frame_Ms;
        long dis = (targetData.pos - data.pos).magnitude;
        return castMs + (int)(dis / data.cfgData.projSpeed);
    }

    public bool canAction()
    {
        return data.canAction();
    }

    public bool canAttack()
    {
        return data.canAction();
    }

    public bool canDodge()
    {
        return data.canAction();
    }

    public bool canSkill()
    {
        return data.canAction() && data.skillCast.isReady();
    }

    /// <summary>
    /// Only a change of direction is sent.
    /// </summary>
    public void move(float x, float y)
    {
        Vector2d dir = new Vector2d(x, y).normalized;
        if (dir == curMoveDir)
            return;
        curMoveDir = dir;
        send(LockstepMgr.Move_Act, dir, "move");
    }

    public void dodge(float x, float y)
    {
        send(ActionType.DODGE, new Vector2d(x, y).normalized, "dodge");
    }

    public void attack(Vector2d pos, bool isSkill)
    {
        send(isSkill ? (uint)ActionType.SKILL : ActionType.ATTACK, pos, isSkill ? "skill at" : "attack at");
    }

    /// <summary>
    /// A skill cast where the robot stands, as its cloaking skill is.
    /// </summary>
    public void onSkill()
    {
        send(ActionType.SKILL, data.pos, "skill");
    }

    public void onRune()
    {
        send(LockstepMgr.Rune_Act, Vector2d.zero, "rune");
    }

    private void send(uint act, Vector2d value, string what)
    {
        SampleDebuger.Log("Robot " + data.charid + ": " + what + " " + value);
        CombatMgr.instance.msgHelper.sendAction(data.charid, act, value);
    }
}
