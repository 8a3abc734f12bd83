/// <summary>
/// Internal enum numbered explicitly 1 to 8, so 0, the default, matches no member.
/// </summary>
enum RogueSkillAbility
{
    SELF_BUFF = 1,
    RIGOR = 2,
    ATTACK_SPEED = 3,
    DAMAGE_RATIO = 4,
    TRIGGER_AREA = 5,
    SUMMON = 6,
    SHIELD_DAMAGE_RATIO = 7,
    SHIELD_FIGHT_BACK_RATIO = 8,
}
