using LuaInterface;

/// <summary>
/// The project's binder: registers every wrapper with a new Lua state, as tolua's generated binder
/// does. LuaScriptMgr.Start calls it once the state is open.
/// </summary>
public static class LuaBinder
{
	public static void Bind(LuaState L)
	{
		LuaAdapterMgrWrap.Register(L);
		HttpWrap.Register(L);
	}
}
