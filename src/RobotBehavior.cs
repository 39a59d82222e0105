/*
 * Drives a computer-controlled fighter through a behaviac behavior tree. init stores the
 * controller and its role data, flags a cloaking skill and loads the hero's tree, and after that
 * onUpdate runs once per tick. Each tick reads how the target changes its vertical direction, runs
 * the tree, tries a rune, then retries any pending horizontal dodge. The tree calls back into the
 * public query and action methods here. Attacks aim at points built from the target's position,
 * speed and the controller's attack time, clamped into a shrunk copy of the target's bounds, and
 * moves are checked against the role's edge corners first.
 */
using System.Collections.Generic;
using Lockstep;
using UnityEngine;

/// <summary>
/// 技能使用
/// 技能施放
/// 技能闪避
/// 技能位置预判
/// 技能方向预判
/// 多线闪避
/// 竖直闪避
/// 反向攻击
/// </summary>

public class RobotBehavior : behaviac.Agent
{
    /// <summary>
    /// onUpdate clears this and onAttack sets it, so it tells whether an attack was issued during
    /// the current tree pass; the tree reads and writes it through the _get_/_set_ accessors.
    /// </summary>
    private bool isAttacking = false;
    private bool isTargetChangeMoveDir = false;
    private RobotCtrl _ctrl;
    private RoleData _data;
    Vector2d[] _edgeCorners = null;
    const float Require_Wait_Time = 0.5f;
    private float _lastSkillTime = 0;
    private float _lastRuneTime = 0;
    /// <summary>
    /// Own x position recorded when a horizontal dodge could not start. While _tryDodge is set,
    /// onUpdate retries the dodge until x moves off this value, and canAttack and canSkill return
    /// false.
    /// </summary>
    private long _curXPos = 0;
    private bool _curAttackIsSkill = false;
    private bool _tryDodge = false;
    private bool _isCloakingSkill = false;
    private long _targetLastMoveDirY = 0;
    const float Shake_Move_Time = 0.55f;
    private float _targetLastChangeDirTime = 0;
    private bool _isTargetShakeMove = false;

    RoleData targetData { get { return _ctrl.targetData; } }
    /// <summary>
    /// The target's edge corners pulled inward by Vector2d.one on both axes. They are built on
    /// first access and kept afterwards, so later changes to the target's corners are not picked
    /// up.
    /// </summary>
    Vector2d[] edgeCorners
    {
        get
        {
            if (_edgeCorners == null)
            {
                _edgeCorners = new Vector2d[2];
                System.Array.Copy(targetData.edgeCorners, _edgeCorners, 2);
                _edgeCorners[0] += Vector2d.one;
                _edgeCorners[1] -= Vector2d.one;
            }
            return _edgeCorners;
        }
    }

    /// <summary>
    /// Must run before onUpdate, because every other method reads _ctrl and _data. The cloaking
    /// flag checks only the skill's first buff, and if btload fails no tree is made current.
    /// </summary>
    public void init(RobotCtrl pCtrl)
    {
        _ctrl = pCtrl;
        _data = pCtrl.data;

        List<BuffConfigData> pBuffs = _data.skillCast.cfgData.buffs;

        if (null != pBuffs && pBuffs.Count > 0 && BuffConfigData.Cloaking == pBuffs[0].type)
        {
            _isCloakingSkill = true;
        }

        string btName = RobotConfig.getBTName(pCtrl.data.heroId);
        if (btload(btName))
        {
            btsetcurrent(btName);
        }
    }

    /// <summary>
    /// isAttacking is cleared before the tree runs so a true from the last tick does not carry
    /// over, and the habit analysis runs first so the tree sees this tick's isTargetChangeMoveDir.
    /// </summary>
    public void onUpdate()
    {
        isAttacking = false;
        analysisTargetMoveHabit();
        btexec();//执行行为
        onRune();
        if (_tryDodge)
        {
            if (_curXPos != _data.pos.x)
            {
                _tryDodge = false;
            }
            else
            {
                dodgeHorizontal();
            }
        }
    }

    public void _set_isAttacking(bool value)
    {
        isAttacking = value;
    }

    public bool _get_isAttacking()
    {
        return isAttacking;
    }

    public void _set_isTargetChangeMoveDir(bool value)
    {
        isTargetChangeMoveDir = value;
    }

    public bool _get_isTargetChangeMoveDir()
    {
        return isTargetChangeMoveDir;
    }

    public void attackMoveTarget()
    {
        Vector2d pPos = targetData.pos + targetData.moveDir * targetData.curMoveSpeed * 400;
        clampPos(ref pPos);
        onAttack(pPos);
    }

    public void attackPredictive()
    {
        int atkTime = _ctrl.getAtkTargetTime(_curAttackIsSkill);
        Vector2d pPos = targetData.pos + targetData.moveDir * targetData.curMoveSpeed * atkTime;
        clampPos(ref pPos);
        onAttack(pPos);
    }

    /// <summary>
    /// The aim point works out to pos + v*(800 - atkTime), where v is moveDir times curMoveSpeed.
    /// With atkTime 600 it is v*200 ahead of the target; with atkTime above 800 it falls behind the
    /// target's motion.
    /// </summary>
    public void attackReverse()
    {
        int atkTime = _ctrl.getAtkTargetTime(_curAttackIsSkill);
        Vector2d pPos = targetData.pos + targetData.moveDir * targetData.curMoveSpeed * 400;
        pPos -= targetData.moveDir * targetData.curMoveSpeed * (atkTime - 400);
        clampPos(ref pPos);
        onAttack(pPos);
    }

    public void attackTargetDownPos()
    {
        if (!targetData.canMove())
        {
            attackTargetPos();
            return;
        }
        // Aims below the target when it has at least 131072 of room above its lower corner, and
        // above it otherwise. The offset is maxMoveSpeed times (atkTime - 400), so an atkTime
        // under 400 reverses it; attackTargetUpPos mirrors this.
        long dirY = isValidMoveDir(targetData, 0, -1, 131072L) ? -FixedMath.One : FixedMath.One;
        int atkTime = _ctrl.getAtkTargetTime(_curAttackIsSkill);
        Vector2d pPos = targetData.pos + new Vector2d(0L, dirY) * targetData.maxMoveSpeed * (atkTime - 400);
        clampPos(ref pPos);
        onAttack(pPos);
    }

    public void attackTargetPos()
    {
        onAttack(targetData.pos);
    }

    public void attackTargetUpPos()
    {
        if (!targetData.canMove())
        {
            attackTargetPos();
            return;
        }
        long dirY = isValidMoveDir(targetData, 0, 1, 131072L) ? FixedMath.One : -FixedMath.One;
        int atkTime = _ctrl.getAtkTargetTime(_curAttackIsSkill);
        Vector2d pPos = targetData.pos + new Vector2d(0L, dirY) * targetData.maxMoveSpeed * (atkTime - 400);
        clampPos(ref pPos);
        onAttack(pPos);
    }

    /// <summary>
    /// Acts only while the target's current projectile is invisible. disY is the vertical gap from
    /// own position to the projectile's target point, and safeDis is the sum of both collider
    /// radii.
    /// </summary>
    public void avoidEnemyAttackPos()
    {
        ProjectileCtrl pProj = targetData.curProj;
        if (pProj == null || !pProj.view.isInvisible)
        {
            return;
        }
        Vector2 pDir;
        long safeDis = _data.collider.radius + pProj.data.collider.radius;
        long disY = pProj.data.targetPos.y - _data.pos.y;
        // Outside the collision band it does nothing when already moving away or when the gap
        // exceeds 327680. Otherwise it reverses the controller's vertical direction; with no
        // vertical component this still leaves y at zero.
        if (disY > safeDis || disY < -safeDis)
        {
            if (_data.moveDir.y * disY < 0)
            {
                return;
            }
            long nearDis = 327680L;
            if (disY > nearDis || disY < -nearDis)
            {
                return;
            }
            pDir = _ctrl.curMoveDir.ToVector2();
            pDir.y = -pDir.y;
            _ctrl.move(pDir.x, pDir.y);
            return;
        }
        pDir = _ctrl.curMoveDir.ToVector2();
        if (_data.moveDir.y * disY < 0)
        {
            if (!isValidMoveDir(_data, 0, pDir.y, 131072L))
            {
                _ctrl.dodge(0, -pDir.y);
            }
            return;
        }
        // Inside the band, it heads away from the target point, or dodges the other way when an
        // edge blocks that direction.
        pDir.y = disY > 0 ? -1f : 1f;
        if (!isValidMoveDir(_data, 0, pDir.y, 131072L))
        {
            _ctrl.dodge(0, -pDir.y);
            return;
        }
        _ctrl.move(pDir.x, pDir.y);
    }

    public bool canAttack()
    {
        return !_tryDodge && _ctrl.canAttack();
    }

    public bool canMove()
    {
        return _data.canMove();
    }

    /// <summary>
    /// Blocked while an own cloaking skill is active, within Require_Wait_Time seconds of the last
    /// onSkill call, or while a horizontal dodge is pending.
    /// </summary>
    public bool canSkill()
    {
        if (_isCloakingSkill && _data.isCloaking)
        {
            return false;
        }
        if (Time.time - _lastSkillTime < Require_Wait_Time)
        {
            return false;
        }
        return !_tryDodge && _ctrl.canSkill();
    }

    public behaviac.EBTStatus dodge()
    {
        if (!_ctrl.canDodge())
        {
            return behaviac.EBTStatus.BT_FAILURE;
        }
        // The dodge direction alternates with frame parity and flips when the chosen side is
        // within 393216 of the edge; the dodge still happens if both sides are close.
        float dirY = Time.frameCount % 2 == 0 ? 1f : -1f;
        if (!isValidMoveDir(_data, 0, dirY, 393216L))
        {
            dirY = -dirY;
        }
        _ctrl.dodge(0, dirY);
        return behaviac.EBTStatus.BT_SUCCESS;
    }

    /// <summary>
    /// Does nothing when own x is farther than the target skill's range from that skill's target x.
    /// If the controller cannot dodge yet, it records x and sets _tryDodge so that onUpdate
    /// retries.
    /// </summary>
    public void dodgeHorizontal()
    {
        long range = targetData.skillCast.getRange();
        long disX = _data.pos.x - targetData.skillCast.targetPos.x;
        if (disX > range || disX < -range)
        {
            return;
        }
        if (!_ctrl.canDodge())
        {
            _curXPos = _data.pos.x;
            _tryDodge = true;
            return;
        }
        float dirX = Time.frameCount % 2 == 0 ? 1f : -1f;
        if (!isValidMoveDir(_data, dirX, 0, 262144L))
        {
            dirX = -dirX;
        }
        _ctrl.dodge(dirX, 0);
    }

    public bool isEnemyCloaking()
    {
        return targetData.isCloaking;
    }

    public bool isEnemyMoving()
    {
        return RoleData.MoveState.Idle != targetData.moveState;
    }

    public bool isEnemyOnAttack()
    {
        return targetData.curChangeActionState == ActionType.ATTACK;
    }

    public bool isEnemyOnSkill()
    {
        return targetData.curChangeActionState == ActionType.SKILL && targetData.skillCast.isTargetSkill();
    }

    public bool isEnemyPosputSkill()
    {
        return targetData.skillCast.isPosputSkill();
    }

    public bool isTargetShakeMove()
    {
        return Time.time - _targetLastChangeDirTime < Shake_Move_Time && _isTargetShakeMove;
    }

    /// <summary>
    /// A zero vector always succeeds and is passed on. Otherwise the move fails when a moving axis
    /// is within FixedMath.One of its edge. If only the wider 196608 check fails, y is reversed on
    /// even frames only.
    /// </summary>
    public behaviac.EBTStatus move(float x, float y)
    {
        if (x != 0 || y != 0)
        {
            if (!isValidMoveDir(_data, x, y, FixedMath.One))
            {
                return behaviac.EBTStatus.BT_FAILURE;
            }
            if (y != 0 && !isValidMoveDir(_data, x, y, 196608L) && Time.frameCount % 2 == 0)
            {
                y = -y;
            }
        }
        _ctrl.move(x, y);
        return behaviac.EBTStatus.BT_SUCCESS;
    }

    public void onSkill()
    {
        _lastSkillTime = Time.time;
        _ctrl.onSkill();
    }

    public void randomPosAttack()
    {
        Vector2d pPos;
        pPos.x = targetData.pos.x;
        // Picks y as a random whole number between the shrunk corners' integer y values;
        // Random.Range with int arguments excludes the upper bound. x stays on the target.
        pPos.y = FixedMath.Create((long)UnityEngine.Random.Range(FixedMath.ToInt(edgeCorners[0].y), FixedMath.ToInt(edgeCorners[1].y)));
        onAttack(pPos);
    }

    /// <summary>
    /// With no current direction it moves up if there is room and down otherwise. With a direction
    /// it reverses only y, and fails if that heads into an edge.
    /// </summary>
    public behaviac.EBTStatus reverseMove()
    {
        Vector2 pDir = _ctrl.curMoveDir.ToVector2();
        if (_ctrl.curMoveDir == Vector2d.zero)
        {
            if (isValidMoveDir(_data, 0, 1, FixedMath.One))
            {
                pDir = new Vector2(0, 1);
            }
            else
            {
                pDir = new Vector2(0, -1);
            }
        }
        else
        {
            pDir.y = -pDir.y;
            if (!isValidMoveDir(_data, pDir.x, pDir.y, FixedMath.One))
            {
                return behaviac.EBTStatus.BT_FAILURE;
            }
        }
        _ctrl.move(pDir.x, pDir.y);
        return behaviac.EBTStatus.BT_SUCCESS;
    }

    public void setAttackType(bool isSkill)
    {
        _curAttackIsSkill = isSkill;
    }

    /// <summary>
    /// A direction is blocked when it moves toward a side that is closer than pDis to that side's
    /// corner. Example: with pos.y minus corner0.y equal to 100000 and pDis 131072, dirY -1 is
    /// blocked. A zero component is never blocked.
    /// </summary>
    static bool isValidMoveDir(RoleData pRole, float pDirX, float pDirY, long pDis)
    {
        Vector2d stopDis = pRole.pos - pRole.edgeCorners[0];
        if (stopDis.x < pDis && pDirX < 0)
        {
            return false;
        }
        if (stopDis.y < pDis && pDirY < 0)
        {
            return false;
        }
        stopDis = pRole.edgeCorners[1] - pRole.pos;
        if (stopDis.x < pDis && pDirX > 0)
        {
            return false;
        }
        if (stopDis.y < pDis && pDirY > 0)
        {
            return false;
        }
        return true;
    }

    void clampPos(ref Vector2d pPos)
    {
        pPos.x = FixedMath.Clamp(pPos.x, edgeCorners[0].x, edgeCorners[1].x);
        pPos.y = FixedMath.Clamp(pPos.y, edgeCorners[0].y, edgeCorners[1].y);
    }

    void onAttack(Vector2d pPos)
    {
        isAttacking = true;
        _ctrl.attack(pPos, _curAttackIsSkill);
    }

    /// <summary>
    /// Runs at most once per Require_Wait_Time after each request. Rune 4 is checked before
    /// canAction, so it can fire while the role cannot act, but only when hasBeCleanDeBuff is true.
    /// Rune 1 fires unless the skill is a cloaking one that is not active. Rune 2 fires when own
    /// projectile's x and own x have strictly opposite signs. Any other rune fires whenever it is
    /// ready.
    /// </summary>
    void onRune()
    {
        if (Time.time - _lastRuneTime < Require_Wait_Time)
            return;
        if (!_data.runeCast.isReady())
        {
            return;
        }
        uint pRuneId = _data.runeCast.cfgData.id;
        if (4 == pRuneId)
        {
            if (_data.hasBeCleanDeBuff())
            {
                reqRune();
            }
            return;
        }
        if (!_ctrl.canAction())
        {
            return;
        }
        switch (pRuneId)
        {
            case 1:
                if (!_data.skillCast.cfgData.isCloakingSkill() || _data.isCloaking)
                {
                    reqRune();
                }
                break;
            case 2:
                if (_data.curProj != null)
                {
                    if (_data.curProj.data.pos.x * _data.pos.x < 0)
                    {
                        reqRune();
                    }
                }
                break;
            default:
                reqRune();
                break;
        }
    }

    private void reqRune()
    {
        _ctrl.onRune();
        _lastRuneTime = Time.time;
    }

	/// <summary>
	/// Any difference in the target's moveDir.y counts as a change, including a change to or from
	/// zero; two changes closer together than Shake_Move_Time mark shaking. The stored y starts at
	/// zero, so the first nonzero y counts as a change.
	/// </summary>
	private void analysisTargetMoveHabit()
	{
		isTargetChangeMoveDir = _targetLastMoveDirY != targetData.moveDir.y;
		if (isTargetChangeMoveDir)
		{
			_targetLastMoveDirY = targetData.moveDir.y;
			_isTargetShakeMove = (Time.time - _targetLastChangeDirTime) < Shake_Move_Time;
			_targetLastChangeDirTime = Time.time;
		}
	}
}
