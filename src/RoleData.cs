using System.Collections.Generic;
using Lockstep;

/// <summary>
/// One fighter's lockstep state, changed only by simulate and the frame inputs, in fixed point.
/// Speeds are per millisecond: pos moves by moveDir * curMoveSpeed * LockstepMgr.Frame_Ms a frame.
/// </summary>
public class RoleData : ColliderRoot
{
    public enum MoveState
    {
        Idle,
        Move,
    }

    public const int Dodge_Speed_Multiple = 3;

    /// <summary>
    /// Indexed by camp - 1; filled from the scene's spawn roots.
    /// </summary>
    public static Vector2d[] spawnPos;

    public ulong charid;
    public uint camp;
    public uint heroId;
    public HeroConfigData cfgData;
    public int hp;
    public Vector2d moveDir;
    public MoveState moveState;
    public long maxMoveSpeed;
    public long curMoveSpeed;
    public Vector2d[] edgeCorners = CombatModel.edgeRange;
    public ColliderNode collider;
    public SkillCast skillCast;
    public RuneCast runeCast;

    /// <summary>
    /// The action playing (an ActionType above the states, or DIE), 0 when none.
    /// </summary>
    public int curChangeActionState;

    /// <summary>
    /// The role's newest projectile while it flies.
    /// </summary>
    public ProjectileCtrl curProj;

    private int _actionEndFrame;
    private int _fireFrame = -1;
    private Vector2d _actionPos;
    private Dictionary<BuffConfigData, int> _buffEndFrames = new Dictionary<BuffConfigData, int>();

    public RoleData(PlayerGameInfo info)
    {
        charid = info.charid;
        camp = info.camp;
        heroId = info.heroId;
        cfgData = HeroConfigData.get(heroId);
        hp = cfgData.hp;
        maxMoveSpeed = cfgData.moveSpeed;
        pos = spawnPos[camp - 1];
        collider = new ColliderNode(this, Vector2d.zero, cfgData.radius);
        skillCast = new SkillCast(this, SkillConfigData.get(cfgData.skillId));
        runeCast = new RuneCast(this, RuneConfigData.get(cfgData.runeId));
    }

    public bool isDead
    {
        get { return hp <= 0; }
    }

    public bool isCloaking
    {
        get { return hasBuff(BuffConfigData.Cloaking); }
    }

    public override uint getIdentity()
    {
        return (uint)charid;
    }

    /// <summary>
    /// A dodging role cannot be hit.
    /// </summary>
    public override bool isActive()
    {
        return !isDead && curChangeActionState != ActionType.DODGE;
    }

    /// <summary>
    /// Free to start an attack, a skill or a dodge.
    /// </summary>
    public bool canAction()
    {
        return !isDead && !hasBuff(BuffConfigData.Dizzy) && curChangeActionState == ActionType.NULL;
    }

    public bool canMove()
    {
        return !isDead && !hasBuff(BuffConfigData.Dizzy) && curChangeActionState != ActionType.DODGE && curChangeActionState != ActionType.HIT;
    }

    public bool hasBeCleanDeBuff()
    {
        foreach (BuffConfigData buff in _buffEndFrames.Keys)
        {
            if (buff.isDebuff())
                return true;
        }
        return false;
    }

    public bool hasBuff(int type)
    {
        foreach (BuffConfigData buff in _buffEndFrames.Keys)
        {
            if (buff.type == type)
                return true;
        }
        return false;
    }

    public void addBuff(BuffConfigData buff)
    {
        _buffEndFrames[buff] = LockstepMgr.instance.frameCount + buff.frames;
    }

    public void cleanDebuffs()
    {
        foreach (BuffConfigData buff in new List<BuffConfigData>(_buffEndFrames.Keys))
        {
            if (buff.isDebuff())
                _buffEndFrames.Remove(buff);
        }
    }

    /// <summary>
    /// Applies one input of a lockstep frame; an action the role cannot start now is dropped.
    /// </summary>
    public void onInput(uint act, Vector2d value)
    {
        switch (act)
        {
            case LockstepMgr.Move_Act:
                moveDir = value;
                moveState = value == Vector2d.zero ? MoveState.Idle : MoveState.Move;
                break;
            case ActionType.ATTACK:
                if (canAction())
                {
                    startAction(ActionType.ATTACK, value);
                    _fireFrame = LockstepMgr.instance.frameCount + ActionType.getActionCastFrames(ActionType.ATTACK);
                }
                break;
            case ActionType.SKILL:
                if (canAction() && skillCast.isReady())
                {
                    startAction(ActionType.SKILL, value);
                    skillCast.cast(value);
                }
                break;
            case ActionType.DODGE:
                if (canAction())
                    startAction(ActionType.DODGE, value);
                break;
            case LockstepMgr.Rune_Act:
                if (!isDead && runeCast.isReady())
                    runeCast.cast();
                break;
        }
    }

    private void startAction(int actType, Vector2d value)
    {
        curChangeActionState = actType;
        _actionPos = value;
        _actionEndFrame = LockstepMgr.instance.frameCount + ActionType.getActionCDFrames(actType);
    }

    /// <summary>
    /// One lockstep frame: buffs and actions run out, a cast attack fires, and the role moves.
    /// </summary>
    public void simulate(int frame)
    {
        foreach (KeyValuePair<BuffConfigData, int> pair in new List<KeyValuePair<BuffConfigData, int>>(_buffEndFrames))
        {
            if (frame >= pair.Value)
                _buffEndFrames.Remove(pair.Key);
        }
        if (frame == _fireFrame && curChangeActionState == ActionType.ATTACK)
        {
            LockstepMgr.instance.addProjectile(new ProjectileCtrl(this, _actionPos, cfgData.attackDamage, null));
        }
        if (curChangeActionState != ActionType.NULL && curChangeActionState != ActionType.DIE && frame >= _actionEndFrame)
        {
            curChangeActionState = ActionType.NULL;
        }

        Vector2d step = Vector2d.zero;
        curMoveSpeed = 0;
        if (curChangeActionState == ActionType.DODGE)
        {
            step = _actionPos * (maxMoveSpeed * Dodge_Speed_Multiple) * LockstepMgr.Frame_Ms;
        }
        else if (canMove() && moveState == MoveState.Move)
        {
            curMoveSpeed = hasBuff(BuffConfigData.Speed) ? maxMoveSpeed * 3 / 2 : maxMoveSpeed;
            step = moveDir * curMoveSpeed * LockstepMgr.Frame_Ms;
        }
        pos.x = FixedMath.Clamp(pos.x + step.x, edgeCorners[0].x, edgeCorners[1].x);
        pos.y = FixedMath.Clamp(pos.y + step.y, edgeCorners[0].y, edgeCorners[1].y);
    }

    /// <summary>
    /// A hit takes hp and stuns for the HIT frames; the last hit kills.
    /// </summary>
    public void onHit(int damage, List<BuffConfigData> buffs)
    {
        if (isDead)
            return;
        hp -= damage;
        if (null != buffs)
        {
            foreach (BuffConfigData buff in buffs)
                addBuff(buff);
        }
        if (hp <= 0)
        {
            hp = 0;
            curChangeActionState = ActionType.DIE;
            moveState = MoveState.Idle;
            SampleDebuger.Log("role " + charid + " dies");
            return;
        }
        startAction(ActionType.HIT, Vector2d.zero);
    }
}

/// <summary>
/// What a skill and a rune share: their caster and the cooldown, in frames scaled by the combat
/// type's multipleCD.
/// </summary>
public abstract class CastCooldown
{
    protected RoleData _owner;
    private int _readyFrame;

    protected CastCooldown(RoleData owner)
    {
        _owner = owner;
    }

    public bool isReady()
    {
        return LockstepMgr.instance.frameCount >= _readyFrame;
    }

    protected void startCooldown(int cdFrames)
    {
        _readyFrame = LockstepMgr.instance.frameCount + (int)(cdFrames * CombatModel.multipleCD());
    }
}

/// <summary>
/// A role's skill: its row, the point it was last cast at and when it is ready again.
/// </summary>
public class SkillCast : CastCooldown
{
    public SkillConfigData cfgData;
    public Vector2d targetPos;

    public SkillCast(RoleData owner, SkillConfigData cfg) : base(owner)
    {
        cfgData = cfg;
    }

    public long getRange()
    {
        return cfgData.range;
    }

    /// <summary>
    /// Cast at a point: a projectile or a column strike.
    /// </summary>
    public bool isTargetSkill()
    {
        return cfgData.kind != 2;
    }

    public bool isPosputSkill()
    {
        return cfgData.kind == 1;
    }

    /// <summary>
    /// A cloaking buff goes on the caster; the other buffs go with the damage to whom it hits.
    /// </summary>
    public void cast(Vector2d pos)
    {
        targetPos = pos;
        startCooldown(cfgData.cdFrames);
        List<BuffConfigData> debuffs = new List<BuffConfigData>();
        foreach (BuffConfigData buff in cfgData.buffs)
        {
            if (buff.type == BuffConfigData.Cloaking)
                _owner.addBuff(buff);
            else
                debuffs.Add(buff);
        }
        if (cfgData.kind == 0)
        {
            LockstepMgr.instance.addProjectile(new ProjectileCtrl(_owner, pos, cfgData.damage, debuffs));
        }
        else if (isPosputSkill())
        {
            foreach (RoleData role in LockstepMgr.instance.roles)
            {
                long disX = role.pos.x - pos.x;
                if (role.camp != _owner.camp && role.isActive() && disX <= cfgData.range && disX >= -cfgData.range)
                    role.onHit(cfgData.damage, debuffs);
            }
        }
    }
}

/// <summary>
/// A role's rune: a buff for itself and, for some, the cleaning of its debuffs.
/// </summary>
public class RuneCast : CastCooldown
{
    public RuneConfigData cfgData;

    public RuneCast(RoleData owner, RuneConfigData cfg) : base(owner)
    {
        cfgData = cfg;
    }

    public void cast()
    {
        startCooldown(cfgData.cdFrames);
        if (0 != cfgData.buffId)
            _owner.addBuff(BuffConfigData.get(cfgData.buffId));
        if (cfgData.cleanDebuff)
            _owner.cleanDebuffs();
        SampleDebuger.Log("role " + _owner.charid + " uses rune " + cfgData.name);
    }
}
