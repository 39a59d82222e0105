/*
 * Maps integer action codes to display names, cooldown frame counts and cast frame counts. Codes
 * below 21 are ongoing states such as walking or dizziness, and codes from 21 up are discrete
 * actions that have entries in the lookup tables.
 */
using System.Collections.Generic;

public static class ActionType
{
    public const int NULL = 0;
    public const int IDLE = 1;
    public const int WALK = 2;
    public const int RUN = 3;
    public const int DIE = 4;
    public const int CHARGE = 5;
    public const int DIZZY = 6;

    public const int ATTACK = 21;
    public const int BLOCK = 22;
    public const int DODGE = 23;
    public const int HIT = 24;
    public const int SKILL = 25;

    //普通状态名称，技能需要查询列表获取
    private static Dictionary<int, string> typeName = new Dictionary<int, string> {
        {ATTACK, "attack"},
        {BLOCK, "block"},
        {DODGE, "dodge"},
        {HIT, "hit"},
        {SKILL, "skill"}
    };

    private static Dictionary<int, int> actionCDFrames = new Dictionary<int, int> {
        {ATTACK, 31},
        {BLOCK, 45},
        {DODGE, 15},
        {HIT, 31},
        {SKILL, 31}
    };

    private static Dictionary<int, int> actionCastFrames = new Dictionary<int, int> {
        {ATTACK, 9}
    };

    /// <summary>
    /// Returns 0 when the code has no entry, so state types such as WALK report no cooldown.
    /// </summary>
    public static int getActionCDFrames(int actType)
    {
        int v;
        actionCDFrames.TryGetValue(actType, out v);
        return v;
    }

    /// <summary>
    /// Only ATTACK has an entry, so any other code makes the indexer throw KeyNotFoundException.
    /// </summary>
    public static int getActionCastFrames(int actType)
    {
        return actionCastFrames[actType];
    }

    /// <summary>
    /// Only action codes have names, so a state code throws instead of returning a value.
    /// </summary>
    public static string getTypeName(int actType)
    {
        return typeName[actType];
    }

    /// <summary>
    /// Relies on the split at ATTACK: every value under 21, including negatives, counts as a state.
    /// </summary>
    public static bool isStateType(int actType)
    {
        return actType < ActionType.ATTACK;
    }

}
