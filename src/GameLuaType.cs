/// <summary>
/// The kind of Lua binding LuaManager.luaType names.
/// </summary>
public enum GameLuaType
{
}
