/// <summary>
/// 地图组关目标(LogicScene.mapGroupMission)
/// </summary>
enum MAP_GROUP_MISSION
{
    NO_MISSION = 0,             // 无目标
    KILL_ALL_MONSTER = 1,       // 消灭所有怪
    KILL_TARGET_MONSTER = 2,    // 消灭指定怪，参数为怪点id
    SURVIVE_DURATION = 3,       // 存活到时间结束
    KILL_MONSTER_COUNT = 4,     // 击杀数量，参数为数量
    COLLECT_TARGET_ITEM = 5,    // 获得指定物品，参数为物品id
}
