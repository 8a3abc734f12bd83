/// <summary>
/// 主角逻辑常量
/// </summary>
static class Logic
{
    /// <summary>
    /// The atkType of LgcPlayer.HandleAttackEquipSkill: 0 when the player hits, 2 when another
    /// role of the player's side hits, 1 when the player is hit.
    /// </summary>
    public const int DAMAGE_MAGIC = 0;
    public const int DAMAGE_PHYSICS = 1;
    /// <summary>
    /// Talent shortcuts 1 to 3 are the main ones and 4 to 6 the backup ones.
    /// </summary>
    public const int EQUIPED_TALENT_ID_BAK = 3;
    /// <summary>
    /// No skill row takes this id, so the cooldown message is always shown.
    /// </summary>
    public const int NOTHING_SKILL_ID = -1;
}
