// Part of the stand-in of tolua's LuaInterface over NLua: the raw-state helpers that the generated
// wrappers (LuaAdapterMgrWrap) call with the lua_State pointer Lua hands to a LuaCSFunction.
using System;
using KeraLua;
using Raw = KeraLua.Lua;

namespace LuaInterface
{
	// Called from Lua with the raw lua_State; returns the number of results it pushed.
	public delegate int LuaCSFunction(IntPtr L);

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}

	public static class LuaDLL
	{
		public static int lua_gettop(IntPtr L)
		{
			return Raw.FromIntPtr(L).GetTop();
		}

		public static double luaL_checknumber(IntPtr L, int pos)
		{
			Raw K = Raw.FromIntPtr(L);
			double? d = K.ToNumberX(pos);
			if (d == null)
			{
				throw ToLua.ArgError(K, pos, "number");
			}
			return d.Value;
		}

		// Never raises here: leaves the marker and the message as the results, and the Lua wrapper
		// of the registered function raises error(message, 2) in its caller.
		public static int toluaL_exception(IntPtr L, Exception e)
		{
			Raw K = Raw.FromIntPtr(L);
			K.SetTop(0);
			K.PushString(LuaState.MarkKey);
			K.RawGet(LuaRegistry.Index);
			K.PushString(e.Message);
			return 2;
		}
	}

	public static class ToLua
	{
		internal static LuaException ArgError(Raw K, int pos, string expected)
		{
			return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", pos, expected, K.TypeName(K.Type(pos))));
		}

		public static void CheckArgsCount(IntPtr L, int count)
		{
			int n = Raw.FromIntPtr(L).GetTop();
			if (n != count)
			{
				throw new LuaException(string.Format("wrong number of arguments: {0} expected, got {1}", count, n));
			}
		}

		public static string CheckString(IntPtr L, int pos)
		{
			Raw K = Raw.FromIntPtr(L);
			LuaType t = K.Type(pos);
			if (t == LuaType.Nil)
			{
				return null;
			}
			if (t != LuaType.String && t != LuaType.Number)
			{
				throw ArgError(K, pos, "string");
			}
			return K.ToString(pos, false);
		}

		public static byte[] CheckByteBuffer(IntPtr L, int pos)
		{
			Raw K = Raw.FromIntPtr(L);
			LuaType t = K.Type(pos);
			if (t == LuaType.Nil)
			{
				return null;
			}
			if (t != LuaType.String)
			{
				throw ArgError(K, pos, "string");
			}
			return K.ToBuffer(pos, false);
		}

		public static LuaFunction CheckLuaFunction(IntPtr L, int pos)
		{
			Raw K = Raw.FromIntPtr(L);
			LuaType t = K.Type(pos);
			if (t == LuaType.Nil)
			{
				return null;
			}
			if (t != LuaType.Function)
			{
				throw ArgError(K, pos, "function");
			}
			return (LuaFunction)LuaState.Get(L).ToObject(K, pos);
		}

		public static LuaTable CheckLuaTable(IntPtr L, int pos)
		{
			Raw K = Raw.FromIntPtr(L);
			LuaType t = K.Type(pos);
			if (t == LuaType.Nil)
			{
				return null;
			}
			if (t != LuaType.Table)
			{
				throw ArgError(K, pos, "table");
			}
			return (LuaTable)LuaState.Get(L).ToObject(K, pos);
		}

		public static object CheckUnityObject(IntPtr L, int pos, Type type)
		{
			Raw K = Raw.FromIntPtr(L);
			if (K.Type(pos) == LuaType.Nil)
			{
				return null;
			}
			object o = K.Type(pos) == LuaType.UserData ? LuaState.Get(L).ToObject(K, pos) : null;
			if (o == null || !type.IsInstanceOfType(o))
			{
				throw ArgError(K, pos, type.Name);
			}
			return o;
		}

		public static void Push(IntPtr L, object o)
		{
			LuaState.Get(L).Push(Raw.FromIntPtr(L), o);
		}
	}
}
