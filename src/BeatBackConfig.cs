/// <summary>
/// 反击配置(Cfgskill.beat_back)的下标: 0 and 1 the window in percent of the skill time.
/// </summary>
static class BeatBackConfig
{
    public const int Rate = 2;      // 反击力度
    public const int Skill = 3;     // 反击技能
}
