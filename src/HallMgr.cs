/*
 * On Awake, stores itself as the static instance and calls Lua StateMgr.toHall.
 */
using UnityEngine;

public class HallMgr : MonoBehaviour
{
    public static HallMgr instance { get; private set; }

    private void Awake()
    {
        instance = this;
        LuaManager.getInstance().callFunction("StateMgr.toHall", new object[0]);
    }
}
