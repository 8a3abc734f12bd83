/// <summary>
/// 事件表现方式(Cfgevent.show_type). 3 and 4 are left out of the story log and of the explore
/// count.
/// </summary>
static class EventShowType
{
    public const int FULLSCREEN = 1;    // 全屏剧情
    public const int SMALLSCREEN = 2;   // 小窗剧情
    public const int INTERACTIVE = 3;   // 交互
    public const int NOSCREEN = 4;      // 无表现
}
