/// <summary>
/// 天赋技能栏
/// </summary>
static class TalentSlot
{
    /// <summary>
    /// Each talent page equips six talents, one per shortcut.
    /// </summary>
    public const int MAX = 6;
}
