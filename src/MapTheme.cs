/// <summary>
/// 地图主题(Cfgmap.theme). 0 is no theme; DplPlayer.IsThemeMap takes 0 as the current map.
/// </summary>
static class MapTheme
{
    public const int RANDOM = 0;
    public const int Haven_Dream = 5;
    public const int Haven_Ogre = 6;
    /// <summary>
    /// Offered only after Qi - 1 boss themes are done.
    /// </summary>
    public const int QiYuanZhi_Land = 7;
    /// <summary>
    /// Cards of themes above this one are locked.
    /// </summary>
    public const int Infinit_Dou = 8;
}
