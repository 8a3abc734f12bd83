/// <summary>
/// 物品类型(Cfgitem.type). EQUIP 1, GOLD 4 and EXP 6 are the numbers the drop code tests directly,
/// and 5 is the bag's kind of item (PI_Bag lists type 5); the rest take numbers left.
/// </summary>
static class ItemType
{
    public const int EQUIP = 1;     // 装备
    public const int SACRED = 3;    // 圣物
    public const int GOLD = 4;      // 金币
    public const int SOUL = 2;      // 魂
    public const int EXP = 6;       // 经验
    /// <summary>
    /// Picking one up ends the scene's automatic pick-up scan for that frame.
    /// </summary>
    public const int PERSON = 7;    // 人物
}
