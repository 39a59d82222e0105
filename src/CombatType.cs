/// <summary>
/// 战斗类型. PVE is 0, the value the room link's warning checks against.
/// </summary>
public enum CombatType
{
    PVE = 0,
    PVP_1V1_URF = 1,
}
