/// <summary>
/// 天赋类型(Cfgtalent.type). ROOT is also the value of an empty up/right/down/left link.
/// </summary>
static class Talent
{
    public const int ROOT = 0;      // 根节点
    public const int BUFF = 1;      // buff天赋
    public const int SKILL = 2;     // 技能天赋
    public const int EQUIP = 3;     // 武器天赋
}
