using System.Collections.Generic;
using Lockstep;
using UnityEngine;

/// <summary>
/// A projectile's lockstep state: it flies from its owner to targetPos and hits the first enemy its
/// path crosses.
/// </summary>
public class ProjectileData : ColliderRoot
{
    public const long Radius = 19661; // 0.3

    public RoleData owner;
    public Vector2d targetPos;
    public int damage;
    public List<BuffConfigData> buffs;
    public ColliderNode collider;
    public bool isOver;

    private static uint s_idx;
    private uint _id = s_idx++;

    public override uint getIdentity()
    {
        return _id;
    }

    public override bool isActive()
    {
        return !isOver;
    }
}

/// <summary>
/// A projectile's view flag as the robot sees it: one fired by a cloaked role is invisible.
/// </summary>
public class ProjectileView
{
    public bool isInvisible;
    public GameObject gameObject;
}

public class ProjectileCtrl
{
    public const string Prefab_Path = "Combat/projectile";

    public ProjectileData data = new ProjectileData();
    public ProjectileView view = new ProjectileView();
    private List<CollisionPair> _pairs = new List<CollisionPair>();
    private List<RoleData> _targets = new List<RoleData>();

    public ProjectileCtrl(RoleData owner, Vector2d targetPos, int damage, List<BuffConfigData> buffs)
    {
        data.owner = owner;
        data.pos = owner.pos;
        data.targetPos = targetPos;
        data.damage = damage;
        data.buffs = buffs;
        data.collider = new ColliderNode(data, Vector2d.zero, ProjectileData.Radius);
        data.onContactEnter += onHit;
        view.isInvisible = owner.isCloaking;
        owner.curProj = this;
        foreach (RoleData role in LockstepMgr.instance.roles)
        {
            if (role.camp != owner.camp)
            {
                CollisionPair pair = new CollisionPair();
                pair.init(data.collider, role.collider);
                _pairs.Add(pair);
                _targets.Add(role);
            }
        }
    }

    /// <summary>
    /// One lockstep frame: the path of this frame's flight is tested against the enemies, then
    /// flown; the flight ends at targetPos or on a hit.
    /// </summary>
    public void simulate()
    {
        Vector2d toTarget = data.targetPos - data.pos;
        Vector2d step = toTarget.normalized * data.owner.cfgData.projSpeed * LockstepMgr.Frame_Ms;
        if (step.sqrMagnitude >= toTarget.sqrMagnitude)
        {
            step = toTarget;
        }
        data._curVelocity = step;
        data.collider.simulate();
        for (int i = 0; i < _pairs.Count && !data.isOver; i++)
        {
            if (_targets[i].isActive())
            {
                _pairs[i].checkCollision();
            }
        }
        data.pos += step;
        if (data.pos == data.targetPos)
        {
            data.isOver = true;
        }
        if (data.isOver && data.owner.curProj == this)
        {
            data.owner.curProj = null;
        }
    }

    private void onHit(ColliderNode suffer, ColliderNode other)
    {
        if (data.isOver)
            return;
        data.isOver = true;
        (other.root as RoleData).onHit(data.damage, data.buffs);
    }
}
