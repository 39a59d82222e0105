/*
 * Holds combat-wide constants and the current combat type. Setting curCombatType also fixes the
 * cooldown multiplier that multipleCD returns. CombatTypeMgr is the abstract base each combat mode
 * implements to supply its message helper and lifecycle hooks.
 */
using Lockstep;
using usercmd;

public static class CombatModel
{
    /// <summary>
    /// 98304 is 1.5 × 65536, which matches the comment's 1.5.
    /// </summary>
    public const long Critical_Multi_Damage = 98304;   //1.5倍数值

    public const float Touch_Height = 1.0f;
    public const int Normal_Critical_Attack_Frames = 24;

    public const int Combo_Max_Frames = 159;   //4倍动作fps以内会出触发连击
    public const long Combo_Multiple = 85196;  //连击系数

    public const int Attack_MP = 25;                 //普攻 怒气
    public const int Dodge_MP = 25;                  //闪避 怒气
    public const int Super_Hit_Damage = 25;          //霸体硬直打断怒气
    
    /// <summary>
    /// Stays 0 until curCombatType is first assigned, so multipleCD returns 0 before then.
    /// </summary>
    private static float _multiCD;

    private static CombatType _curCombatType;

    public static bool isGuide = false;

    public static bool isAutoGame = false;

    public static float multipleCD()
    {
        return _multiCD;
    }

    public static CombatType curCombatType {
        get {
            return _curCombatType;
        }
        // PVP_1V1_URF scales cooldowns to 0.2, and every other type uses 1.
        set {
            _curCombatType = value;
            _multiCD = _curCombatType == CombatType.PVP_1V1_URF ? 0.2f: 1;
        }
    }


    public const long One_Normalize = 46340;
    public const long Negative_One_Normalize = -46340;
    public const long Attack_Predictive_Dis = 65536; //预判攻击在移动和不移动情况下的预判时间
    public const long Attack_Move_Predictive_Dis = 327680; //预判攻击在移动情况下的预判距离
    public const int Player_Reaction_Time = 400;
    public const float Correct_SqrDis = 0.04f;
    public const float Almost_SqrDis = 0.0025f;
    public const float Correct_Time = 0.3f;

    public static readonly Vector2d[] edgeRange = new Vector2d[] { new Vector2d(-9f, -7.5f), new Vector2d(9f, 7.5f) };
}

/// <summary>
/// 战斗类型管理
/// </summary>
public abstract class CombatTypeMgr
{
    public abstract CombatMsgHelper getMessageHelper();
    public abstract void init();
    public abstract void onUpdate();
    public abstract void combatOver();
    public virtual void backToHall()
    {
        CombatUtility.toHallScene();
    }
    /// <summary>
    /// The default teardown destroys whatever helper getMessageHelper returns at that moment, so an
    /// override of getMessageHelper still has to return a helper when destroy runs.
    /// </summary>
    public virtual void destroy()
    {
        getMessageHelper().destroy();
    }
}
