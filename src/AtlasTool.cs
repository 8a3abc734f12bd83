/// <summary>
/// 图集工具常量
/// </summary>
public static class AtlasTool
{
    /// <summary>
    /// Last frame index of a one-shot action, so a new action is one frame long.
    /// </summary>
    public const int ONCE_FRAME_LENGHT = 0;
}
