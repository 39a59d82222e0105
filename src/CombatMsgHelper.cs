using System.Collections.Generic;
using Lockstep;
using Net;
using UnityEngine;
using usercmd;

public class PlayerGameInfo
{
    public ulong charid;
    public uint camp;
    public uint heroId;
    public bool isRobot;
}

/// <summary>
/// A combat mode's link to its frame source: who fights, the inputs sent, the start and the result.
/// </summary>
public abstract class CombatMsgHelper
{
    protected List<PlayerGameInfo> _players = new List<PlayerGameInfo>();

    public List<PlayerGameInfo> getPlayersInfo()
    {
        return _players;
    }

    public abstract void sendBeginGame();

    /// <summary>
    /// act is a LockstepMgr input: Move_Act, an ActionType or Rune_Act; value is a direction or a
    /// point.
    /// </summary>
    public abstract void sendAction(ulong charid, uint act, Vector2d value);

    public abstract void sendResult(ulong winId);

    public abstract void reset();

    public abstract void destroy();

    /// <summary>
    /// True while the simulation is more than one frame behind the frames received.
    /// </summary>
    public bool checkFrameDiff()
    {
        LockstepMgr mgr = LockstepMgr.instance;
        return mgr.serverFrameCount - mgr.frameCount > 1;
    }
}

/// <summary>
/// PVE stands in for the room itself: the local player in camp 1 against a robot in camp 2, and a
/// frame of the queued inputs every LockstepMgr.Frame_Ms of game time.
/// </summary>
public class PVEMsgHelper : CombatMsgHelper
{
    private List<FrameAction> _actions = new List<FrameAction>();
    private uint _frame;
    private float _nextFrameTime = -1;

    public PVEMsgHelper()
    {
        ulong charid = PlayerMgr.Instance.charid;
        uint heroId = PlayerMgr.Instance.heroId;
        _players.Add(new PlayerGameInfo { charid = charid, camp = 1, heroId = heroId });
        _players.Add(new PlayerGameInfo { charid = charid + 1, camp = 2, heroId = heroId, isRobot = true });
    }

    public override void sendBeginGame()
    {
        _nextFrameTime = Time.time;
    }

    public override void sendAction(ulong charid, uint act, Vector2d value)
    {
        _actions.Add(new FrameAction { Id = charid, Act = act, X = (int)value.x, Y = (int)value.y });
    }

    /// <summary>
    /// Ends the frames and answers at once.
    /// </summary>
    public override void sendResult(ulong winId)
    {
        _nextFrameTime = -1;
        CombatMgr.instance.onRetResult();
    }

    public void onUpdate()
    {
        while (_nextFrameTime >= 0 && Time.time >= _nextFrameTime)
        {
            BroadFrame frame = new BroadFrame { Frame = ++_frame };
            frame.Actions.AddRange(_actions);
            _actions.Clear();
            LockstepMgr.instance.addFrame(frame);
            _nextFrameTime += LockstepMgr.Frame_Ms / 1000f;
        }
    }

    public override void reset()
    {
        _actions.Clear();
        _frame = 0;
        _nextFrameTime = -1;
    }

    public override void destroy()
    {
        reset();
    }
}

/// <summary>
/// PVP over the room link: BeginGame carries the hero chosen in the hall, the room names the
/// players and their heroes in its answer, broadcasts the frames (taken by CombatNetworkHelper)
/// and answers the result.
/// </summary>
public class PVPMsgHelper : CombatMsgHelper
{
    private bool _resultSent;

    public PVPMsgHelper()
    {
        LSingleton<TcpHelper>.Instance.RegisterMsg(EConnectType.Room, (ushort)SceneCmd.BeginGame, onBeginGame);
        LSingleton<TcpHelper>.Instance.RegisterMsg(EConnectType.Room, (ushort)SceneCmd.RetPlayResult, onRetPlayResult);
    }

    public override void sendBeginGame()
    {
        send(SceneCmd.BeginGame, new BeginGame { Hero = PlayerMgr.Instance.heroId });
    }

    public override void sendAction(ulong charid, uint act, Vector2d value)
    {
        send(SceneCmd.ClientAction, new ClientAction { Act = act, X = (int)value.x, Y = (int)value.y });
    }

    /// <summary>
    /// Reported once a start; the room's answer ends the fight.
    /// </summary>
    public override void sendResult(ulong winId)
    {
        if (_resultSent)
            return;
        _resultSent = true;
        send(SceneCmd.ReqPlayResult, new PlayResult { WinId = winId });
    }

    public override void reset()
    {
        _resultSent = false;
    }

    public override void destroy()
    {
        LSingleton<TcpHelper>.Instance.UnregisterMsg(EConnectType.Room, (ushort)SceneCmd.BeginGame);
        LSingleton<TcpHelper>.Instance.UnregisterMsg(EConnectType.Room, (ushort)SceneCmd.RetPlayResult);
    }

    /// <summary>
    /// The players are known only now, so the combat is set up again with them.
    /// </summary>
    private void onBeginGame(UMessage msg)
    {
        BeginGame ret = msg.ReadProto<BeginGame>();
        UMessagePool.Instance.putMsg(msg);
        _players.Clear();
        foreach (RoomPlayer player in ret.Players)
        {
            _players.Add(new PlayerGameInfo { charid = player.Id, camp = player.Camp, heroId = player.Hero });
        }
        CombatMgr.instance.init();
    }

    private void onRetPlayResult(UMessage msg)
    {
        PlayResult ret = msg.ReadProto<PlayResult>();
        UMessagePool.Instance.putMsg(msg);
        SampleDebuger.Log("RetPlayResult: winner " + ret.WinId);
        CombatMgr.instance.onRetResult();
    }

    private void send(SceneCmd cmd, object proto)
    {
        UMessage msg = UMessagePool.Instance.getMsg();
        msg.WriteHead((ushort)cmd);
        if (null != proto)
            msg.WriteProto(proto);
        LSingleton<TcpHelper>.Instance.Send(EConnectType.Room, msg);
    }
}

/// <summary>
/// Takes the room's frame broadcasts off the socket thread and keeps them for the lockstep loop.
/// </summary>
public static class CombatNetworkHelper
{
    private static Queue<BroadFrame> _frames = new Queue<BroadFrame>();

    /// <summary>
    /// Called on the socket thread for every message; true when it was a frame and was taken.
    /// </summary>
    public static bool checkFrameData(UMessage msg)
    {
        if (msg.MsgId != (ushort)SceneCmd.BroadFrame)
            return false;
        BroadFrame frame = msg.ReadProto<BroadFrame>();
        UMessagePool.Instance.putMsg(msg);
        lock (_frames)
        {
            _frames.Enqueue(frame);
        }
        return true;
    }

    /// <summary>
    /// Hands the frames received so far to LockstepMgr, in order.
    /// </summary>
    public static void takeFrames()
    {
        lock (_frames)
        {
            while (_frames.Count > 0)
            {
                LockstepMgr.instance.addFrame(_frames.Dequeue());
            }
        }
    }

    public static void clear()
    {
        lock (_frames)
        {
            _frames.Clear();
        }
    }
}
