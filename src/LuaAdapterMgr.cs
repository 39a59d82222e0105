using LuaInterface;
using Net;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The C# side of the Lua menus, called through LuaAdapterMgrWrap. Callbacks are Lua functions kept
/// until the UI they serve calls them.
/// </summary>
public static class LuaAdapterMgr
{
    /// <summary>
    /// Loads a UI prefab such as "Hall/UI_Hall" under the canvas root and calls back with it.
    /// </summary>
    public static void createUI(string uiName, LuaFunction callback)
    {
        ResourceMgr.loadUIAsync(uiName, (Object obj) =>
        {
            GameObject go = Object.Instantiate(obj as GameObject);
            go.transform.SetParent(UIMgr.canvasRoot, false);
            callback.Call(go);
        });
    }

    public static GameObject findAndsetButton(GameObject root, string buttonName, LuaFunction clickCallback)
    {
        Button btn = CommonUtil.findChildComponent<Button>(root, buttonName);
        setButton(btn, clickCallback);
        return btn.gameObject;
    }

    public static GameObject findAndSetPressButton(GameObject root, string pressButtonName, LuaFunction pressCallback)
    {
        PressButton btn = CommonUtil.findChildComponent<PressButton>(root, pressButtonName);
        setPressButton(btn, pressCallback);
        return btn.gameObject;
    }

    public static void setButton(Button btn, LuaFunction clickCallback)
    {
        CommonUtil.addSingleListenerToButton(btn, () => clickCallback.Call(btn.gameObject));
    }

    /// <summary>
    /// The Lua function gets true on press and false on release.
    /// </summary>
    public static void setPressButton(PressButton btn, LuaFunction pressCallback)
    {
        btn.onPress.RemoveAllListeners();
        btn.onPress.AddListener((bool isPress) => pressCallback.Call(isPress));
    }

    public static GameObject findAndSetToggle(GameObject root, string toggleName, LuaFunction valueChangeCallback)
    {
        Toggle toggle = CommonUtil.findChildComponent<Toggle>(root, toggleName);
        setToggle(toggle, valueChangeCallback);
        return toggle.gameObject;
    }

    public static void setToggle(Toggle toggle, LuaFunction valueChangeCallback)
    {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener((bool isOn) => valueChangeCallback.Call(isOn));
    }

    /// <summary>
    /// spriteName is "atlas/sprite", as ResourceMgr.loadSpriteAsync takes it.
    /// </summary>
    public static void setImageSprite(Image image, string spriteName)
    {
        ResourceMgr.loadSpriteAsync(spriteName, (Sprite sprite) => image.sprite = sprite);
    }

    /// <summary>
    /// Moves source under target's parent, keeping its local placement.
    /// </summary>
    public static void setSameTransParent(GameObject source, GameObject target)
    {
        source.transform.SetParent(target.transform.parent, false);
    }

    private static GameObject _heroModel;

    /// <summary>
    /// Makes the hero the one the player takes into combat and shows its model at the point of the
    /// hall's ground, in place of the one shown before.
    /// </summary>
    public static void selectHeroInfo(double posX, double posY, double heroId)
    {
        PlayerMgr.Instance.heroId = (uint)heroId;
        ResourceMgr.loadGameObjectAsync(HeroConfigData.get((uint)heroId).model, (Object obj) =>
        {
            if (null != _heroModel)
            {
                Object.Destroy(_heroModel);
            }
            _heroModel = Object.Instantiate(obj as GameObject);
            _heroModel.transform.position = new Vector3((float)posX, 0f, (float)posY);
        });
    }

    /// <summary>
    /// Loads a game prefab such as "Hero/hero_1" under go and calls back with the copy.
    /// </summary>
    public static void loadGameObject(string name, GameObject go, LuaFunction loadCallback)
    {
        ResourceMgr.loadGameObjectAsync(name, (Object obj) =>
        {
            GameObject inst = Object.Instantiate(obj as GameObject);
            CommonUtil.resetToParent(inst, go);
            loadCallback.Call(inst);
        });
    }

    /// <summary>
    /// Sends the bytes Lua encoded as the body of message mainId on the gateway link.
    /// </summary>
    public static void SendFromLua(ushort mainId, LuaByteBuffer buffer)
    {
        UMessage msg = UMessagePool.Instance.getMsg();
        msg.WriteHead(mainId);
        msg.WriteBytes(buffer.buffer, buffer.Length);
        LSingleton<TcpHelper>.Instance.Send(EConnectType.World, msg);
    }

    /// <summary>
    /// The four corners of tempTrans (bottom left first, clockwise) in targetTrans's local space.
    /// </summary>
    public static Vector2[] rectToTargetTrans(RectTransform tempTrans, RectTransform targetTrans)
    {
        Vector3[] corners = new Vector3[4];
        tempTrans.GetWorldCorners(corners);
        Vector2[] ret = new Vector2[4];
        for (int i = 0; i < 4; i++)
        {
            ret[i] = targetTrans.InverseTransformPoint(corners[i]);
        }
        return ret;
    }

    /// <summary>
    /// Closes both links and goes back to the Login scene, whose Login starts them again.
    /// </summary>
    public static void toLogin()
    {
        LSingleton<TcpHelper>.Instance.OnDestroy();
        LoadSceneUtil.Instance.loadSceneAct(LoadSceneUtil.Login_Scene, null);
    }
}
