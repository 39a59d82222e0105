/*
 * Drives one combat scene. Start registers the singleton and builds the UI, and the UI's callback
 * runs init. init chooses a PVE or PVP type manager, sets the camera view and spawn points, and
 * initialises resources and lockstep. After startCombat, Update simulates one lockstep frame each
 * tick and shows the ready countdown. Once isReady is set, it also catches up on lagging frames
 * and renders. When combat ends, result handling is deferred by two seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lockstep;
using usercmd;

public class CombatMgr : MonoBehaviour
{
    public event Action onUpdate;

    public SceneModelMgr sceneModelMgr;

    public CombatTypeMgr typeMgr;

    public CombatMsgHelper msgHelper;

    public List<Transform> roleSpawnRoots;

    public Transform cameraRootTrans;

    public bool isBackView = false;

    public bool CombatOver = false;

    public static bool isExit = false;

    private bool _isStart = false;

    public bool isReady = false;

    private bool readying = false;

    public int pluginsState;

    private const int Max_Sync_Frames = 60;

    public static CombatMgr instance
    {
        get;
        private set;
    }

    private void Start()
    {
        instance = this;
        isExit = false;
        CombatUI.create(init);
    }

    public void init()
    {
        CombatOver = false;
        // typeMgr and msgHelper are created only once. A later init call only resets the existing
        // helper, so a changed curCombatType is not picked up.
        if (typeMgr == null)
        {
            if (CombatModel.curCombatType == CombatType.PVE)
            {
                typeMgr = new PVEMgr();
            }
            else
            {
                typeMgr = new PVPMgr();
            }

            typeMgr.init();
            msgHelper = typeMgr.getMessageHelper();
        }
        else
        {
            msgHelper.reset();
        }

        //观察者
        List<PlayerGameInfo> playersInfo = msgHelper.getPlayersInfo();
        // Looks for the local player's entry; any camp other than 1 turns the camera to the back
        // view.
        for (int i = playersInfo.Count - 1; i > -1; i--)
        {
            if (PlayerMgr.Instance.charid == playersInfo[i].charid && playersInfo[i].camp != 1u)
            {
                setBackView();
                break;
            }
        }

        // Spawn positions are static and filled only when still null, taken from roleSpawnRoots in
        // list order.
        if (RoleData.spawnPos == null) {
            int count = roleSpawnRoots.Count;
            Vector2d[] spawnPos = new Vector2d[count];
            for (int i = 0; i < count; i++) {
                spawnPos[i] = new Vector2d(roleSpawnRoots[i].position);
            }
            RoleData.spawnPos = spawnPos;
        }
        
        if (null != sceneModelMgr)
        {
            sceneModelMgr.init();
        }

        CombatResMgr.instance.init();
        LockstepMgr.instance.init();
    }

    private void setBackView()
    {
        // This guard keeps a second call from rotating the camera another 180 degrees, back to the
        // front.
        if (isBackView)
        {
            return;
        }

        isBackView = true;
        cameraRootTrans.Rotate(Vector3.up, 180);
    }

    /// <summary>
    /// 从帧同步开始
    /// </summary>
    public void startCombat()
    {
        _isStart = true;
        CombatUI.instance.onStart();
        LockstepMgr.instance.onStart();
        msgHelper.sendBeginGame();
    }

    void Update()
    {
        if (!_isStart) return;
        typeMgr.onUpdate();
        var mgr = LockstepMgr.instance;
        mgr.simulate();


        //开始回合读条
        if (!readying && mgr.serverFrameCount >= 2)
        {
            readying = true;
            CombatUI.instance.showReadyCD();
        }

        // Until isReady is true, only the single simulate call above runs each frame and nothing
        // is visualized.
        if (!isReady)
        {
            return;
        }

        //追帧
        for (int i = 0; i < Max_Sync_Frames; i++)
        {
            if (!msgHelper.checkFrameDiff())
            {
                break;
            }

            LockstepMgr.instance.simulate();
        }

        LockstepMgr.instance.visualize();
        CombatUI.instance.visualize();
        LockstepMgr.instance.lateUpdate();

        if (onUpdate != null)
        {
            onUpdate.Invoke();
        }
    }

    /// <summary>
    /// 获取玩家的出生点
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    public Transform getRoleRoot(int idx)
    {
        // idx is 1-based: idx 1 returns roleSpawnRoots[0].
        return roleSpawnRoots[idx - 1];
    }

    public void onRetResult()
    {
        // Keeps the end sequence from running twice when a result arrives after onCombatOver has
        // already run.
        if (!CombatOver)
        {
            onCombatOver();
        }
    }


    public void onCombatOver()
    {
        CombatOver = true;
        // Invoke finds the method by its string name, so renaming onCombatResult silently stops
        // result handling. The result is handled two seconds later.
        Invoke("onCombatResult", 2f);
        LockstepMgr.instance.onCombatOver();
    }

    public void onCombatResult()
    {
        // Clearing these flags stops Update's work and lets the ready countdown show again on the
        // next start.
        _isStart = false;
        isReady = false;
        readying = false;
        typeMgr.combatOver();
    }

    void OnDestroy()
    {
        CombatMgr.isExit = true;
        LockstepMgr.instance.destroy();
        CombatResMgr.instance.destroy();
        CombatUI.instance.destroy();
        typeMgr.destroy();
    }
}
