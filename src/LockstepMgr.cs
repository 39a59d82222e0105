using System.Collections.Generic;
using Lockstep;
using UnityEngine;
using usercmd;

/// <summary>
/// The lockstep loop: frames come from the mode's frame source, and each is simulated once, in
/// order, on every peer alike. The views follow in visualize.
/// </summary>
public class LockstepMgr
{
    public const int Frame_Ms = 33;

    /// <summary>
    /// The inputs besides the ActionType actions: a move direction, and a rune.
    /// </summary>
    public const uint Move_Act = 1;
    public const uint Rune_Act = 31;

    private static LockstepMgr _instance;

    public static LockstepMgr instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new LockstepMgr();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Frames received, and frames simulated.
    /// </summary>
    public int serverFrameCount;
    public int frameCount;

    public List<RoleData> roles = new List<RoleData>();
    public List<ProjectileCtrl> projectiles = new List<ProjectileCtrl>();
    public RoleData localRole;

    private List<RobotCtrl> _robots = new List<RobotCtrl>();
    private Queue<BroadFrame> _frames = new Queue<BroadFrame>();
    private Dictionary<RoleData, GameObject> _roleViews = new Dictionary<RoleData, GameObject>();
    private bool _running;
    private bool _resultSent;
    private Vector2d _localMove;
    private Vector2d _sentMove;

    /// <summary>
    /// Builds the roles from the mode's players at their camps' spawn points, a robot for each
    /// computer player, aimed at the first role of another camp.
    /// </summary>
    public void init()
    {
        clearViews();
        roles.Clear();
        projectiles.Clear();
        _robots.Clear();
        _frames.Clear();
        serverFrameCount = 0;
        frameCount = 0;
        _resultSent = false;
        localRole = null;
        List<PlayerGameInfo> players = CombatMgr.instance.msgHelper.getPlayersInfo();
        foreach (PlayerGameInfo info in players)
        {
            RoleData role = new RoleData(info);
            roles.Add(role);
            if (role.charid == PlayerMgr.Instance.charid && !info.isRobot)
            {
                localRole = role;
            }
        }
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].isRobot)
            {
                _robots.Add(new RobotCtrl(roles[i], roles.Find((RoleData r) => r.camp != roles[i].camp)));
            }
        }
    }

    public void onStart()
    {
        _running = true;
    }

    public void addFrame(BroadFrame frame)
    {
        _frames.Enqueue(frame);
        serverFrameCount++;
    }

    /// <summary>
    /// Simulates the next received frame, if there is one: its inputs, the roles, the projectiles,
    /// then the robots' decisions for the next frame; a fight left with one camp standing reports
    /// its winner.
    /// </summary>
    public void simulate()
    {
        if (!_running || _frames.Count == 0)
        {
            return;
        }
        BroadFrame frame = _frames.Dequeue();
        frameCount++;
        foreach (FrameAction action in frame.Actions)
        {
            RoleData role = roles.Find((RoleData r) => r.charid == action.Id);
            if (null != role)
            {
                role.onInput(action.Act, new Vector2d((long)action.X, (long)action.Y));
            }
        }
        foreach (RoleData role in roles)
        {
            role.simulate(frameCount);
            role.collider.simulate();
        }
        foreach (ProjectileCtrl proj in new List<ProjectileCtrl>(projectiles))
        {
            proj.simulate();
            if (proj.data.isOver)
            {
                projectiles.Remove(proj);
                if (null != proj.view.gameObject)
                {
                    Object.Destroy(proj.view.gameObject);
                }
            }
        }
        if (CombatMgr.instance.isReady)
        {
            foreach (RobotCtrl robot in _robots)
            {
                robot.onUpdate();
            }
        }
        checkOver();
    }

    private void checkOver()
    {
        if (_resultSent || roles.Count == 0)
        {
            return;
        }
        RoleData alive = roles.Find((RoleData r) => !r.isDead);
        if (null != alive && roles.Exists((RoleData r) => !r.isDead && r.camp != alive.camp))
        {
            return;
        }
        // Both camps falling on one frame is a draw, winner 0.
        _resultSent = true;
        ulong winId = null == alive ? 0 : alive.charid;
        SampleDebuger.Log("combat over at frame " + frameCount + ", winner " + winId);
        CombatMgr.instance.msgHelper.sendResult(winId);
    }

    public void addProjectile(ProjectileCtrl proj)
    {
        projectiles.Add(proj);
    }

    /// <summary>
    /// The local player's move, sent once an Update in lateUpdate when it changed.
    /// </summary>
    public void setLocalMove(Vector2d dir)
    {
        _localMove = dir;
    }

    public void sendLocalAction(uint act, Vector2d value)
    {
        if (null != localRole)
        {
            CombatMgr.instance.msgHelper.sendAction(localRole.charid, act, value);
        }
    }

    /// <summary>
    /// Places the views of the roles and projectiles at their simulated positions.
    /// </summary>
    public void visualize()
    {
        foreach (RoleData role in roles)
        {
            GameObject view;
            if (!_roleViews.TryGetValue(role, out view))
            {
                view = CombatResMgr.instance.instantiate(role.cfgData.model);
                if (null == view)
                {
                    continue;
                }
                _roleViews[role] = view;
            }
            view.transform.position = role.pos.ToVector3();
            CloakingSet cloaking = view.GetComponent<CloakingSet>();
            if (null != cloaking)
            {
                cloaking.setCloakingState(role.isCloaking);
            }
        }
        foreach (ProjectileCtrl proj in projectiles)
        {
            if (null == proj.view.gameObject)
            {
                proj.view.gameObject = CombatResMgr.instance.instantiate(ProjectileCtrl.Prefab_Path);
                proj.view.gameObject.SetActive(!proj.view.isInvisible || proj.data.owner == localRole);
            }
            proj.view.gameObject.transform.position = proj.data.pos.ToVector3(CombatModel.Touch_Height);
        }
    }

    public void lateUpdate()
    {
        if (_localMove != _sentMove)
        {
            _sentMove = _localMove;
            sendLocalAction(Move_Act, _localMove);
        }
    }

    public void onCombatOver()
    {
        _running = false;
    }

    public void destroy()
    {
        _running = false;
        CombatNetworkHelper.clear();
        _instance = null;
    }

    private void clearViews()
    {
        foreach (GameObject view in _roleViews.Values)
        {
            Object.Destroy(view);
        }
        _roleViews.Clear();
    }
}
