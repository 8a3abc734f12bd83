/// <summary>
/// 召唤类型(Cfgsummon.summon 中每对的第一个值)
/// </summary>
enum Summon
{
    LocalMonster = 1,   // 角色
    Trap = 2,           // 陷阱
}
