/// <summary>
/// 属性类型
/// </summary>
static class AttrType
{
    /// <summary>
    /// Ids start at 1 and run without gaps up to 43. A new attribute should take 44 and raise COUNT
    /// to match.
    /// </summary>
    public const int HP = 1;                    // 当前生命值
    public const int MAX_HP = 2;                // 生命值上限
    public const int ATK = 3;                   // 物理攻击力
    public const int DEF = 4;                   // 物理防御力
    public const int MATK = 5;                  // 魔法攻击力
    public const int MDEF = 6;                  // 魔法防御力
    public const int NIMBLE = 7;                // 敏捷
    public const int LUCKY = 8;                 // 幸运
    public const int CRIT = 9;                  // 暴击率((-rand,rand)*1000)%
    public const int CRIT_DAMAGE = 10;          // 暴击伤害(rand%)    
    public const int REDUCE_DAMAGE = 11;        // 受伤减少((-rand,rand)*1000)%
    public const int ATK_SPEED = 12;            // 攻击速度(rand%)
    public const int BLOODSUCKING = 13;         // 吸血(rand%)
    public const int HP_RECOVER = 14;           // 生命恢复
    public const int ICE = 15;                  // 冰冻值
    public const int FIRE = 16;                 // 燃烧值
    public const int POISON = 17;               // 中毒值
    public const int THUNDER = 18;              // 触电值
    public const int LIGHT = 19;                // 光抗性
    public const int DARK = 20;                 // 暗抗性
    public const int EXP = 21;                  // 角色经验
    public const int MAX_EXP = 22;              // 角色经验上限（升级必要经验）
    public const int DMG_A = 23;                // 额外增幅伤害a(是被动技能、buff和装备中多个属性值黑魔法翻译过来的)
    public const int DMG_B = 24;                // 额外增幅伤害b(是被动技能、buff和装备中多个属性值黑魔法翻译过来的)
    public const int MOVE_SPEED = 25;           // 移动速度（预留，需要转换为百分比）

    /// <summary>
    /// These ids continue the same numbering with no gap, so code that loops from 1 to COUNT covers
    /// them too.
    /// </summary>
    public const int GF = 26;                     // 根骨
    public const int SF = 27;                     // 神识
    public const int NMFB = 28;                   // 非精英模式魔盒次数
    public const int SMFB = 29;                  // 精英模式魔盒次数

    public const int BLOODSUCKING_R = 30;       // 吸血范围
    public const int DAMAGE_OVERWRITE = 31;     // 伤害覆盖
    public const int ABS_CRIT = 32;             // 绝对暴击率
    public const int MP = 33;                    //  当前蓝量
    public const int MAX_MP = 34;                //蓝量上限
    public const int EXP_UP = 35;                      //经验倍率
    public const int MP_RECOVER = 36;             //蓝量恢复
    public const int DARK_INC_DAMAGE = 37;       //对中暗状态目标，增加伤害（黑色火焰专精词缀属性）
    public const int DARK_DEC_DAMAGE = 38;       //背后攻击，降低伤害（匕首专精词缀属性）
    public const int SKILL_MP_COST_PARAM = 39;       //技能消耗蓝量的系数(杖、大剑专精词缀属性)
    public const int IMMUNE_RIGOR = 40;       //免疫僵直(专精词缀属性)
    public const int CD_SCALE = 41;       //缩短技能CD概率(专精词缀属性)
    /// <summary>
    /// Ids 42 and up lie past the 42 attributes that CalculateFinalAttrs raises by their per-mille
    /// increase at id plus 100, so these two take no such increase.
    /// </summary>
    public const int GOLD_UP = 42;          // 金币倍率(百分比，怪物金币与掉落金币)
    public const int SOUL_UP = 43;          // 魂倍率(百分比，怪物掉魂)
    /// <summary>
    /// One past the highest id, 43. An array sized COUNT and indexed by id leaves slot 0 unused,
    /// with HP at [1] and SOUL_UP at [43].
    /// </summary>
    public const int COUNT = 44;
    /// <summary>
    /// This is a literal, not derived from COUNT, so adding an attribute leaves it unchanged.
    /// </summary>
    public const int WITH_RATIO_COUNT = 142;
}
