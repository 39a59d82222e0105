// Part of the stand-in of tolua's LuaInterface over NLua: Lua functions and tables held from C#
// by registry references, the byte buffer passed to Lua as a string, and the Lua error exception.
using System;
using System.Collections;
using System.Collections.Generic;

namespace LuaInterface
{
	public class LuaException : Exception
	{
		public LuaException(string message) : base(message)
		{
		}
	}

	public abstract class LuaBaseRef : IDisposable
	{
		internal LuaState owner;
		internal int reference;

		internal LuaBaseRef(LuaState owner, int reference)
		{
			this.owner = owner;
			this.reference = reference;
		}

		internal LuaState Open()
		{
			if (owner == null || !owner.IsOpen)
			{
				throw new LuaException("the Lua state or reference is gone");
			}
			return owner;
		}

		public void Dispose()
		{
			if (owner != null && owner.IsOpen)
			{
				owner.Unref(reference);
			}
			owner = null;
		}
	}

	public class LuaFunction : LuaBaseRef
	{
		internal LuaFunction(LuaState owner, int reference) : base(owner, reference)
		{
		}

		// The function's results as C# values, or null when it returns nothing.
		public object[] Call(params object[] args)
		{
			LuaState s = Open();
			int top = s.K.GetTop();
			int n = args == null ? 0 : args.Length;
			s.K.CheckStack(n + 4);
			s.K.RawGetInteger(KeraLua.LuaRegistry.Index, reference);
			for (int i = 0; i < n; i++)
			{
				s.Push(s.K, args[i]);
			}
			return s.PCall(top, n);
		}
	}

	public class LuaTable : LuaBaseRef
	{
		internal LuaTable(LuaState owner, int reference) : base(owner, reference)
		{
		}

		/// <summary>
		/// This indexer only reads in this stub; tolua's LuaTable also lets it set a field.
		/// </summary>
		public object this[string key]
		{
			get { return Open().Index(reference, key); }
		}

		public LuaDictTable ToDictTable()
		{
			LuaState s = Open();
			KeraLua.Lua K = s.K;
			List<DictionaryEntry> entries = new List<DictionaryEntry>();
			int top = K.GetTop();
			K.RawGetInteger(KeraLua.LuaRegistry.Index, reference);
			K.PushNil();
			while (K.Next(top + 1))
			{
				entries.Add(new DictionaryEntry(s.ToObject(K, -2), s.ToObject(K, -1)));
				K.Pop(1);
			}
			K.SetTop(top);
			return new LuaDictTable(entries);
		}
	}

	public class LuaDictTable : IEnumerable<DictionaryEntry>, IDisposable
	{
		List<DictionaryEntry> entries;

		internal LuaDictTable(List<DictionaryEntry> entries)
		{
			this.entries = entries;
		}

		public IEnumerator<DictionaryEntry> GetEnumerator()
		{
			return entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Dispose()
		{
			foreach (DictionaryEntry e in entries)
			{
				(e.Key as LuaBaseRef)?.Dispose();
				(e.Value as LuaBaseRef)?.Dispose();
			}
			entries.Clear();
		}
	}

	public class LuaByteBuffer
	{
		public byte[] buffer;

		public LuaByteBuffer(byte[] source) : this(source, source == null ? 0 : source.Length)
		{
		}

		public LuaByteBuffer(byte[] source, int length)
		{
			buffer = source;
			Length = length;
		}

		public int Length;
	}
}
