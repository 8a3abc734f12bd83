/// <summary>
/// 残影配置(Cfgrole.ghost)的下标: 0 to 3 the colour, 4 the alpha step, 5 the spawn interval.
/// </summary>
static class GhostConfig
{
    public const int MoveTitvar = 6;    // 移动残影时长
}
