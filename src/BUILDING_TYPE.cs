/// <summary>
/// 建筑类型(Cfgbuilding.type). DECORATE 2, LOGIC_BLOCK 7 (the trigger door), MOVE_PLATFORM 10,
/// PART_MOVE_PLATFORM 13, ORBIT_MOVE_PLATFORM 15 and RETURN_CHECKPOINT 17 are the numbers the
/// scene code tests directly; the rest fill the numbers between in the order GenBuilding lists them.
/// </summary>
enum BUILDING_TYPE
{
    LOGIC_PASS = 1,             // 传送门
    DECORATE = 2,               // 装饰物，只进渲染场景
    LOGIC_ELEVATOR = 3,         // 电梯，两两匹配
    ELEVATOR_SWITCH = 4,        // 电梯开关
    TELEPORTER = 5,             // 传送点
    DOOR = 6,                   // 门
    LOGIC_BLOCK = 7,            // 机关门
    TRANSFER = 8,               // 转移点
    SOUL_TREE = 9,              // 灵魂树
    MOVE_PLATFORM = 10,         // 两点间往返的移动平台，两两匹配
    BOX = 11,                   // 宝箱
    DOOR_SWITCH = 12,           // 门开关
    PART_MOVE_PLATFORM = 13,    // 不移动、可隐现的平台
    SUPPLY_PLATFORM = 14,       // 补给点
    ORBIT_MOVE_PLATFORM = 15,   // 绕点摆动的平台
    TRAP_SWITCH = 16,           // 陷阱开关
    RETURN_CHECKPOINT = 17,     // 单次传送门，用后不能再用
}
