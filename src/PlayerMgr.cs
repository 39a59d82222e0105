/// <summary>
/// The local player as the gateway reported it, and the hero it takes into combat.
/// </summary>
public class PlayerMgr : LSingleton<PlayerMgr>
{
    public const uint Default_Hero_Id = 1;

    public uint charid;
    public uint heroId = Default_Hero_Id;
}
