// Part of the stand-in of tolua's LuaInterface over NLua: one Lua 5.4 state (NLua.Lua with the
// standard libraries), static libraries of LuaCSFunctions, and moving values between Lua and C#.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;
using Raw = KeraLua.Lua;

namespace LuaInterface
{
	public class LuaState : IDisposable
	{
		// Registered functions answer through toluaL_exception with this marker and a message
		// instead of raising (a longjmp through managed frames is not safe); the Lua-side wrapper
		// made by "wrap" turns the pair into error(msg, 2) in the caller.
		const string Prelude = @"
local mark, pack, unpack, error, type = {}, table.pack, table.unpack, error, type
local function wrap(f)
	return function(...)
		local r = pack(f(...))
		if r[1] == mark then error(r[2], 2) end
		return unpack(r, 1, r.n)
	end
end
local function onerr(e) return debug.traceback(tostring(e), 2) end
local function getpath(path)
	local v = _G
	for k in string.gmatch(path, '[^%.]+') do
		if type(v) ~= 'table' then return nil end
		v = v[k]
	end
	return v
end
local function index(t, k) return t[k] end
return mark, wrap, onerr, getpath, index";
		internal const string MarkKey = "tolua_stand_in_mark";

		static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();

		internal NLua.Lua nlua;
		internal Raw K;
		readonly List<KeraLua.LuaFunction> keep = new List<KeraLua.LuaFunction>();
		int wrapRef, errRef, pathRef, indexRef;
		string libName;

		public LuaState()
		{
			nlua = new NLua.Lua();
			K = nlua.State;
			K.Encoding = Encoding.UTF8;
			states[K.Handle] = this;
			object[] r = DoString(Prelude, "tolua_prelude");
			K.PushString(MarkKey);
			Push(K, r[0]);
			K.RawSet(LuaRegistry.Index);
			wrapRef = ((LuaFunction)r[1]).reference;
			errRef = ((LuaFunction)r[2]).reference;
			pathRef = ((LuaFunction)r[3]).reference;
			indexRef = ((LuaFunction)r[4]).reference;
			((LuaTable)r[0]).Dispose();
		}

		internal bool IsOpen
		{
			get { return K != null; }
		}

		// The state a raw lua_State pointer belongs to.
		internal static LuaState Get(IntPtr L)
		{
			LuaState s;
			if (states.TryGetValue(L, out s))
			{
				return s;
			}
			throw new LuaException("no open LuaState for this lua_State");
		}

		public void BeginStaticLibs(string name)
		{
			libName = name;
			K.PushGlobalTable();
			K.PushString(name);
			if (K.RawGet(-2) != LuaType.Table)
			{
				K.Pop(1);
				K.NewTable();
				K.PushString(name);
				K.PushCopy(-2);
				K.RawSet(-4);
			}
			K.Pop(2);
		}

		public void RegFunction(string name, LuaCSFunction fn)
		{
			KeraLua.LuaFunction cfn = delegate(IntPtr L)
			{
				try
				{
					return fn(L);
				}
				catch (Exception e)
				{
					return LuaDLL.toluaL_exception(L, e);
				}
			};
			keep.Add(cfn);
			int top = K.GetTop();
			K.PushCFunction(cfn);
			object wrapped = PCallRef(wrapRef, top, 1)[0];
			K.PushGlobalTable();
			K.PushString(libName);
			K.RawGet(-2);
			K.PushString(name);
			Push(K, wrapped);
			K.RawSet(-3);
			K.SetTop(top);
			((LuaFunction)wrapped).Dispose();
		}

		public void EndStaticLibs()
		{
			libName = null;
		}

		public object[] DoString(string chunk, string chunkName = "chunk")
		{
			int top = K.GetTop();
			if (K.LoadString(chunk, chunkName) != LuaStatus.OK)
			{
				string msg = K.ToString(-1, false);
				K.SetTop(top);
				throw new LuaException(msg);
			}
			return PCall(top, 0);
		}

		// The value at a dotted path from the globals, or null.
		public object GetObject(string path)
		{
			int top = K.GetTop();
			Push(K, path);
			object[] r = PCallRef(pathRef, top, 1);
			return r == null ? null : r[0];
		}

		public LuaFunction GetFunction(string path)
		{
			object o = GetObject(path);
			LuaFunction f = o as LuaFunction;
			if (f == null && o is LuaTable)
			{
				((LuaTable)o).Dispose();
			}
			return f;
		}

		internal object Index(int tableRef, object key)
		{
			int top = K.GetTop();
			K.RawGetInteger(LuaRegistry.Index, tableRef);
			Push(K, key);
			object[] r = PCallRef(indexRef, top, 2);
			return r == null ? null : r[0];
		}

		internal object[] PCallRef(int fnRef, int top, int nargs)
		{
			K.RawGetInteger(LuaRegistry.Index, fnRef);
			K.Insert(top + 1);
			return PCall(top, nargs);
		}

		// Calls the function at top + 1 with the nargs values above it; on return the stack is back
		// at top. Results are converted to C# values (null when there are none).
		internal object[] PCall(int top, int nargs)
		{
			K.RawGetInteger(LuaRegistry.Index, errRef);
			K.Insert(top + 1);
			if (K.PCall(nargs, -1, top + 1) != LuaStatus.OK)
			{
				string msg = K.ToString(-1, false) ?? "error object is not a string";
				K.SetTop(top);
				throw new LuaException(msg);
			}
			int n = K.GetTop() - top - 1;
			object[] r = null;
			if (n > 0)
			{
				r = new object[n];
				for (int i = 0; i < n; i++)
				{
					r[i] = ToObject(K, top + 2 + i);
				}
			}
			K.SetTop(top);
			return r;
		}

		internal int Ref(Raw L, int pos)
		{
			L.PushCopy(pos);
			return L.Ref(LuaRegistry.Index);
		}

		internal void Unref(int reference)
		{
			if (K != null)
			{
				K.Unref(LuaRegistry.Index, reference);
			}
		}

		// The C# value of the Lua value at pos of L (this state).
		internal object ToObject(Raw L, int pos)
		{
			switch (L.Type(pos))
			{
				case LuaType.None:
				case LuaType.Nil:
					return null;
				case LuaType.Boolean:
					return L.ToBoolean(pos);
				case LuaType.Number:
					return L.ToNumber(pos);
				case LuaType.String:
					return L.ToString(pos, false);
				case LuaType.Table:
					return new LuaTable(this, Ref(L, pos));
				case LuaType.Function:
					return new LuaFunction(this, Ref(L, pos));
			}
			// Userdata and the rest: NLua's translator gives back the C# object it pushed.
			L.PushCopy(pos);
			return nlua.Pop();
		}

		internal void Push(Raw L, object o)
		{
			LuaByteBuffer bb = o as LuaByteBuffer;
			LuaBaseRef lr = o as LuaBaseRef;
			if (o == null)
			{
				L.PushNil();
			}
			else if (o is string)
			{
				L.PushString((string)o);
			}
			else if (o is bool)
			{
				L.PushBoolean((bool)o);
			}
			else if (o is double || o is float || o is decimal)
			{
				L.PushNumber(Convert.ToDouble(o));
			}
			else if (o is int || o is long || o is short || o is sbyte || o is byte || o is ushort || o is uint || o is ulong)
			{
				L.PushInteger(Convert.ToInt64(o));
			}
			else if (bb != null)
			{
				byte[] bytes = bb.buffer;
				if (bytes == null)
				{
					bytes = new byte[0];
				}
				else if (bb.Length != bytes.Length)
				{
					bytes = new byte[bb.Length];
					Array.Copy(bb.buffer, bytes, bb.Length);
				}
				L.PushBuffer(bytes);
			}
			else if (lr != null)
			{
				L.RawGetInteger(LuaRegistry.Index, lr.reference);
			}
			else
			{
				nlua.Push(o);
			}
		}

		public void LuaGC()
		{
			K.GarbageCollector(KeraLua.LuaGC.Collect, 0);
		}

		public void Dispose()
		{
			if (K == null)
			{
				return;
			}
			states.Remove(K.Handle);
			K = null;
			nlua.Dispose();
			nlua = null;
			keep.Clear();
		}
	}
}
