/// <summary>
/// 怪物状态(LgcMonster.state 与 Cfgrole.state)
/// </summary>
enum MonsterState
{
    /// <summary>
    /// 0 is a hostile monster: it fights, thinks and counts as a target.
    /// </summary>
    NORMAL = 0,
    /// <summary>
    /// 1 is an NPC: it can be talked to, ignores skills, is no target and does not think. Dying
    /// with dead_to_npc set turns a monster to 1.
    /// </summary>
    NPC = 1,
}
