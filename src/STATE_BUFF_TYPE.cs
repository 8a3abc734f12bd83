/// <summary>
/// buff类型(Cfgbuff.type). 3 makes the holder invincible and 4 freezes it unless a type 3 buff is
/// also present, as BaseLgcActor and BhvFrozen test them.
/// </summary>
enum STATE_BUFF_TYPE
{
    /// <summary>
    /// 减益: an invincible player takes none.
    /// </summary>
    NEGATIVE = 2,
    INVINCIBLE = 3,     // 无敌
    FROZEN = 4,         // 冰冻
}
