using System;
using LuaInterface;

/// <summary>
/// Exposes Http.SendFromLua to Lua as the static library Http, in the same form as
/// LuaAdapterMgrWrap: Http.SendFromLua(id) or Http.SendFromLua(id, {field = value}).
/// </summary>
public class HttpWrap
{
	public static void Register(LuaState L)
	{
		L.BeginStaticLibs("Http");
		L.RegFunction("SendFromLua", new LuaCSFunction(SendFromLua));
		L.EndStaticLibs();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SendFromLua(IntPtr L)
	{
		int result;
		try
		{
			int id = (int)LuaDLL.luaL_checknumber(L, 1);
			if (LuaDLL.lua_gettop(L) == 1)
			{
				Http.instance.SendFromLua(id);
			}
			else
			{
				ToLua.CheckArgsCount(L, 2);
				Http.instance.SendFromLua(id, ToLua.CheckLuaTable(L, 2));
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
}
