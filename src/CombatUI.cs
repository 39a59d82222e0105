using System;
using System.Collections;
using Lockstep;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The combat screen: the joystick moves the local player, a touch on the screen area attacks the
/// point of the ground it is released over, and the hp bars follow the roles. It is the
/// ScreenActionProxy of its touch area.
/// </summary>
public class CombatUI : ScreenActionProxy
{
    public const string UI_Path = "Combat/UI_Combat";
    public const int Ready_Seconds = 3;

    public static CombatUI instance { get; private set; }

    public Joystick joystick;
    public Text readyText;
    public ImageElapse selfHp;
    public ImageElapse enemyHp;

    private bool _aiming;

    /// <summary>
    /// Loads the screen under the canvas root, then calls back.
    /// </summary>
    public static void create(Action callback)
    {
        ResourceMgr.loadUIAsync(UI_Path, (UnityEngine.Object obj) =>
        {
            GameObject go = Instantiate(obj as GameObject);
            go.transform.SetParent(UIMgr.canvasRoot, false);
            instance = go.GetComponent<CombatUI>();
            callback();
        });
    }

    void Awake()
    {
        joystick.TouchEvent += onJoystick;
        joystick.TouchStateEvent += onJoystickState;
        readyText.gameObject.SetActive(false);
    }

    /// <summary>
    /// The controls appear when the frames start.
    /// </summary>
    public void onStart()
    {
        joystick.gameObject.SetActive(true);
    }

    public void showReadyCD()
    {
        StartCoroutine(readyCD());
    }

    private IEnumerator readyCD()
    {
        readyText.gameObject.SetActive(true);
        for (int i = Ready_Seconds; i > 0; i--)
        {
            readyText.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }
        readyText.gameObject.SetActive(false);
        CombatMgr.instance.isReady = true;
    }

    public void visualize()
    {
        LockstepMgr mgr = LockstepMgr.instance;
        foreach (RoleData role in mgr.roles)
        {
            ImageElapse bar = role == mgr.localRole ? selfHp : enemyHp;
            bar.fillAmount = (float)role.hp / role.cfgData.hp;
        }
    }

    public void destroy()
    {
        instance = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Screen up is ahead of the camera, which looks the other way in the back view.
    /// </summary>
    private void onJoystick(Vector2 delta)
    {
        Vector2d dir = new Vector2d(delta).normalized;
        LockstepMgr.instance.setLocalMove(CombatMgr.instance.isBackView ? -dir : dir);
    }

    private void onJoystickState(bool touchDown)
    {
        if (!touchDown)
        {
            LockstepMgr.instance.setLocalMove(Vector2d.zero);
        }
    }

    public override void onTouchDown(PointerEventData eventData)
    {
        _aiming = CombatMgr.instance.isReady;
    }

    public override void onTouchUp(PointerEventData eventData)
    {
        if (!_aiming)
            return;
        _aiming = false;
        Ray ray = Camera.main.ScreenPointToRay(eventData.position);
        float dis;
        if (new Plane(Vector3.up, Vector3.zero).Raycast(ray, out dis))
        {
            LockstepMgr.instance.sendLocalAction(ActionType.ATTACK, new Vector2d(ray.GetPoint(dis)));
        }
    }
}
