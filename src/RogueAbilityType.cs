/// <summary>
/// 肉鸽能力类型(Cfgroguelike_pool.ability). Any other value grants the RogueSkillAbility named by
/// ability_param.
/// </summary>
static class RogueAbilityType
{
    public const int ADD_BUFF = 1;      // ability_param 为buff id
}
