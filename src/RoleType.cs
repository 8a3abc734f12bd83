/// <summary>
/// 角色类型(Cfgrole.type). 1 is the player (an attacker of type 1 counts as the player) and 2 a pet
/// (a summoned role of type 2 is spawned as a pet). Monsters are 4 to 7: the kill-step and revive
/// arrays are indexed from NORMAL with four entries, 4 and 7 get the monster bar, 5 the elite bar
/// and 6 the boss path; 7 is left out of the alive and kill counts and is the last choice as a
/// target.
/// </summary>
static class RoleType
{
    public const int PLAYER = 1;    // 主角
    public const int PET = 2;       // 宠物
    /// <summary>
    /// Never fights, so the roguelike tables keep no entry for it.
    /// </summary>
    public const int NPC = 3;       // NPC
    public const int NORMAL = 4;    // 普通怪
    public const int ELITE = 5;     // 精英怪
    public const int BOSS = 6;      // boss
    public const int MINION = 7;    // 小怪
    /// <summary>
    /// The highest role type.
    /// </summary>
    public const int MAX = 7;
}
