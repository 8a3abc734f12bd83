/// <summary>
/// 事件类型(Cfgevent.type). 3 is the boss node of the theme screen.
/// </summary>
static class ENUM_EVENT
{
    public const int Challenge = 3;         // 挑战(boss)
    public const int BlackTreeLevelUP = 4;  // 迷之木难度提升
}
