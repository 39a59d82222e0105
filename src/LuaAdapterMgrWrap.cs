/*
 * Exposes the static methods of LuaAdapterMgr to Lua scripts as a library table named
 * "LuaAdapterMgr". Register must run against a LuaState before any script calls these functions.
 * Each wrapper follows the same path: it checks the exact argument count, reads and type-checks
 * each argument by its stack position, forwards the call to LuaAdapterMgr, and pushes the return
 * value if there is one. Any exception thrown along the way is turned into a Lua error rather than
 * being allowed to escape into native code.
 */
using System;
using LuaInterface;
using UnityEngine;

public class LuaAdapterMgrWrap
{
	private static LuaCSFunction _m_createUI_s;
	private static LuaCSFunction _m_findAndsetButton_s;
	private static LuaCSFunction _m_findAndSetPressButton_s;
	private static LuaCSFunction _m_setButton_s;
	private static LuaCSFunction _m_setPressButton_s;
	private static LuaCSFunction _m_findAndSetToggle_s;
	private static LuaCSFunction _m_setToggle_s;
	private static LuaCSFunction _m_setImageSprite_s;
	private static LuaCSFunction _m_setSameTransParent_s;
	private static LuaCSFunction _m_selectHeroInfo_s;
	private static LuaCSFunction _m_loadGameObject_s;
	private static LuaCSFunction _m_SendFromLua_s;
	private static LuaCSFunction _m_rectToTargetTrans_s;
	private static LuaCSFunction _m_toLogin_s;

	public LuaAdapterMgrWrap()
	{
	}

	/// <summary>
	/// Opens the library table with BeginStaticLibs, binds each Lua-visible name to its wrapper,
	/// then closes the table with EndStaticLibs. The quoted strings are the names Lua code calls,
	/// so renaming one changes the script API even if the C# method keeps its name.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginStaticLibs("LuaAdapterMgr");
		L.RegFunction("createUI", new LuaCSFunction(createUI));
		L.RegFunction("findAndsetButton", new LuaCSFunction(findAndsetButton));
		L.RegFunction("findAndSetPressButton", new LuaCSFunction(findAndSetPressButton));
		L.RegFunction("setButton", new LuaCSFunction(setButton));
		L.RegFunction("setPressButton", new LuaCSFunction(setPressButton));
		L.RegFunction("findAndSetToggle", new LuaCSFunction(findAndSetToggle));
		L.RegFunction("setToggle", new LuaCSFunction(setToggle));
		L.RegFunction("setImageSprite", new LuaCSFunction(setImageSprite));
		L.RegFunction("setSameTransParent", new LuaCSFunction(setSameTransParent));
		L.RegFunction("selectHeroInfo", new LuaCSFunction(selectHeroInfo));
		L.RegFunction("loadGameObject", new LuaCSFunction(loadGameObject));
		L.RegFunction("SendFromLua", new LuaCSFunction(SendFromLua));
		L.RegFunction("rectToTargetTrans", new LuaCSFunction(rectToTargetTrans));
		L.RegFunction("toLogin", new LuaCSFunction(toLogin));
		L.EndStaticLibs();
	}

	/// <summary>
	/// The attribute lets the native Lua runtime call this static method on ahead-of-time compiled
	/// platforms, where a reverse callback needs this marker.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int createUI(IntPtr L)
	{
		int result;
		try
		{
			// A call with any other number of arguments is rejected here, before any argument is
			// read.
			ToLua.CheckArgsCount(L, 2);
			string uiName = ToLua.CheckString(L, 1);
			// The callback reaches LuaAdapterMgr as a LuaFunction reference, so the Lua function
			// can be invoked later.
			LuaFunction callback = ToLua.CheckLuaFunction(L, 2);
			LuaAdapterMgr.createUI(uiName, callback);
			// The return value is the count of values left on the Lua stack as results, so 0 means
			// the Lua call returns nothing.
			result = 0;
		}
		catch (Exception e)
		{
			// Converts the C# exception into a Lua error, so a failing call surfaces in the
			// calling script instead of unwinding through native frames.
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int findAndsetButton(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 3);
			// Stack indices count from 1 in argument order, so the root object must be the first
			// argument, the name the second and the callback the third.
			GameObject root = (GameObject)ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			string buttonName = ToLua.CheckString(L, 2);
			LuaFunction clickCallback = ToLua.CheckLuaFunction(L, 3);
			GameObject o = LuaAdapterMgr.findAndsetButton(root, buttonName, clickCallback);
			// The object returned by LuaAdapterMgr is pushed as the single Lua result, which is
			// why result is 1.
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int findAndSetPressButton(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 3);
			GameObject root = (GameObject)ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			string pressButtonName = ToLua.CheckString(L, 2);
			LuaFunction clickCallback = ToLua.CheckLuaFunction(L, 3);
			GameObject o = LuaAdapterMgr.findAndSetPressButton(root, pressButtonName, clickCallback);
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setButton(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// CheckUnityObject requires the Button component itself, so passing the GameObject
			// that holds it fails this check.
			UnityEngine.UI.Button btn = (UnityEngine.UI.Button)ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.UI.Button));
			LuaFunction clickCallback = ToLua.CheckLuaFunction(L, 2);
			LuaAdapterMgr.setButton(btn, clickCallback);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setPressButton(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// Only a PressButton component is accepted here, not a plain Button.
			PressButton btn = (PressButton)ToLua.CheckUnityObject(L, 1, typeof(PressButton));
			LuaFunction clickCallback = ToLua.CheckLuaFunction(L, 2);
			LuaAdapterMgr.setPressButton(btn, clickCallback);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int findAndSetToggle(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 3);
			GameObject root = (GameObject)ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			string toggleName = ToLua.CheckString(L, 2);
			LuaFunction valueChangeCallback = ToLua.CheckLuaFunction(L, 3);
			GameObject o = LuaAdapterMgr.findAndSetToggle(root, toggleName, valueChangeCallback);
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setToggle(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.UI.Toggle toggle = (UnityEngine.UI.Toggle)ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.UI.Toggle));
			LuaFunction valueChangeCallback = ToLua.CheckLuaFunction(L, 2);
			LuaAdapterMgr.setToggle(toggle, valueChangeCallback);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setImageSprite(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// The sprite is selected by name, so this wrapper passes only a string and never a
			// Sprite object.
			UnityEngine.UI.Image image = (UnityEngine.UI.Image)ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.UI.Image));
			string spriteName = ToLua.CheckString(L, 2);
			LuaAdapterMgr.setImageSprite(image, spriteName);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setSameTransParent(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// The two arguments are read in order: the first becomes source and the second becomes
			// target.
			GameObject source = (GameObject)ToLua.CheckUnityObject(L, 1, typeof(GameObject));
			GameObject target = (GameObject)ToLua.CheckUnityObject(L, 2, typeof(GameObject));
			LuaAdapterMgr.setSameTransParent(source, target);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int selectHeroInfo(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 3);
			// Lua numbers arrive as doubles and are passed on unconverted, so heroId reaches
			// LuaAdapterMgr as a double, not an integer.
			double posX = LuaDLL.luaL_checknumber(L, 1);
			double posY = LuaDLL.luaL_checknumber(L, 2);
			double heroId = LuaDLL.luaL_checknumber(L, 3);
			LuaAdapterMgr.selectHeroInfo(posX, posY, heroId);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int loadGameObject(IntPtr L)
	{
		int result;
		try
		{
			// The name comes first here, followed by the GameObject and the callback, which
			// differs from the find-and-set wrappers where the GameObject comes first.
			ToLua.CheckArgsCount(L, 3);
			string name = ToLua.CheckString(L, 1);
			GameObject go = (GameObject)ToLua.CheckUnityObject(L, 2, typeof(GameObject));
			LuaFunction loadCallback = ToLua.CheckLuaFunction(L, 3);
			LuaAdapterMgr.loadGameObject(name, go, loadCallback);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SendFromLua(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// Casting to ushort truncates toward zero, so 3.7 becomes 3, and callers should stay
			// within 0 to 65535.
			ushort mainId = (ushort)LuaDLL.luaL_checknumber(L, 1);
			// The second argument is read as a byte array by CheckByteBuffer and then wrapped in a
			// LuaByteBuffer before it is handed to LuaAdapterMgr.
			LuaByteBuffer buffer = new LuaByteBuffer(ToLua.CheckByteBuffer(L, 2));
			LuaAdapterMgr.SendFromLua(mainId, buffer);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int rectToTargetTrans(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			RectTransform tempTrans = (RectTransform)ToLua.CheckUnityObject(L, 1, typeof(RectTransform));
			RectTransform targetTrans = (RectTransform)ToLua.CheckUnityObject(L, 2, typeof(RectTransform));
			Vector2[] o = LuaAdapterMgr.rectToTargetTrans(tempTrans, targetTrans);
			// The whole Vector2 array is pushed as one Lua value, so the call returns a single
			// result.
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int toLogin(IntPtr L)
	{
		int result;
		try
		{
			// The function takes no arguments, so any argument passed from Lua is rejected.
			ToLua.CheckArgsCount(L, 0);
			LuaAdapterMgr.toLogin();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
}
