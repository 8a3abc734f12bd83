/// <summary>
/// 迷之木难度(DplPlayer.bt_level, bt_world_level), 1 based. The card screen offers eight
/// difficulties, so Arch is 8; bt_difficulty is the 0 based index of the chosen one.
/// </summary>
static class BlackTreeLevel
{
    public const int Chu = 1;       // 初始难度
    public const int Di = 2;
    public const int Xuan = 3;
    /// <summary>
    /// Also the number of boss themes the route needs before it leaves the theme order.
    /// </summary>
    public const int Qi = 6;
    /// <summary>
    /// The top difficulty index: from here cards are locked.
    /// </summary>
    public const int Zhang = 7;
    public const int Arch = 8;      // 最高难度
}
