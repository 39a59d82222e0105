// Part of the stand-in of tolua's LuaInterface over NLua: the script manager the game's LuaManager
// drives (start, run chunks, find and call global functions, collect, close).
using System;

namespace LuaInterface
{
	public class LuaScriptMgr
	{
		public LuaState lua;

		public LuaScriptMgr()
		{
		}

		// Opens the state (standard libraries) and registers the project's wrappers.
		public void Start()
		{
			lua = new LuaState();
			LuaBinder.Bind(lua);
		}

		public object[] DoString(string chunk)
		{
			return lua.DoString(chunk);
		}

		// A function at a dotted path such as "StateMgr.toHall", or null.
		public LuaFunction GetLuaFunction(string name)
		{
			return lua.GetFunction(name);
		}

		public object[] CallFunction(string name, params object[] args)
		{
			LuaFunction f = lua.GetFunction(name);
			if (f == null)
			{
				return null;
			}
			try
			{
				return f.Call(args);
			}
			finally
			{
				f.Dispose();
			}
		}

		public void LuaGC()
		{
			lua.LuaGC();
		}

		public void Close()
		{
			if (lua != null)
			{
				lua.Dispose();
				lua = null;
			}
		}
	}
}
