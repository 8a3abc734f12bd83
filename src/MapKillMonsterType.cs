/// <summary>
/// 地图击杀统计(DplPlayer.arrKillMonsterNum)的下标
/// </summary>
enum MapKillMonsterType
{
    NORMAL = 0,
    ELITE = 1,
    BOSS = 2,
    MAX = 3,
}
