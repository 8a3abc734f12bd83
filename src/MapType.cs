/// <summary>
/// 地图类型(Cfgmap.type). 2 支线, 3 主线, 4 教学, 5 boss and 6 无限迷宫 are the numbers the scene
/// code tests directly; the route and the retry button both take 2 and 5, the ordinary and the boss
/// maps. HOME, TRANSIT and NewHOME take the numbers left.
/// </summary>
static class MapType
{
    public const int HOME = 1;          // 家园
    public const int NORMAL = 2;        // 支线(普通地图)
    public const int BOSS = 5;          // boss
    /// <summary>
    /// No exp is given for kills here.
    /// </summary>
    public const int ENDLESS = 6;       // 无限迷宫
    public const int TRANSIT = 7;       // 过渡地图
    public const int NewHOME = 8;       // 新家园
}
