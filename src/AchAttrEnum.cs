/// <summary>
/// Nine enums, one per achievement category, listing keys for kills, events, interactions, items,
/// map entries, enhancement, breaks, deaths and talents; each enum numbers its members from 0 in
/// declared order, so reordering changes their values.
/// </summary>
public enum ACH_ENEMY_KILL
{
    ENEMY_ID,
    ENEMY_TYPE,
    ENEMY_KILL_SKILL,
    ENEMY_KILL_WEAPON,
}
public enum ACH_EVENT
{
    EVENT_FINISH_SINGLE,
    EVENT_FINISH_ALL,
    EVENT_GET,
}
public enum ACH_INTERACTIVE
{
    INTERACTIVE_NPC,
    INTERACTIVE_BUILDING,
    INTERACTIVE_TRAP,
}
public enum ACH_ITEM
{
    TOTAL_COIN,
    TOTAL_SOUL,
    ITEM_LEVEL_GET,
    ITEM_ID_GET,
    COIN_COST,
    SOUL_COST,
}
public enum ACH_MAP_ENTER
{
    MAP_ID_COUNT,
    MAP_THEME_COUNT,
    MAP_HARD_COUNT,
}
public enum ACH_ENCHANCE
{
    ENCHANCE_TOTAL,
    ENCHANCE_COST,
}
public enum ACH_BREAK
{
    BREAK_COUNT,
    BREAL_HIGHEST_LEVEL,
}
public enum ACH_DEATH
{
    KILL_TRAP,
    KILL_MONSTER,
    KILL_ALL,
}
public enum ACH_TALENT
{
    TALENT_SINGLE_LEVEL,
    TALENT_TREE_FINISH,
    RESET_COUNT,
}
