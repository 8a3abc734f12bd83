/// <summary>
/// Unity stores this as its integer value, so insert members only at the end.
/// </summary>
[System.Serializable]
public enum ActionType {
    Idle,       // 站立
    // 地面
    Move,       // 移动
    MoveStop,    // 移动停止
    Turn,       // 转向

    // 跳跃
    JumpUp,     // 起跳
    JumpAir,    // 空中
    JumpDown,   // 下落

    Land,       // 落地
    SquatDown,  // 下蹲中
    SquatIdle,  // 下蹲中
    SquatUp,    // 站起中
    Skill,  // 使用技能
    Hurt,    // 受伤
    Death,  // 死亡
    // 攀
    ClimbCross,   // 攀爬横板
    ClimbEdge,   // 攀爬竖向边缘
    ClimbRope,   // 攀爬绳子
    ClimbRopeIdle,   // 绳子上待机
    Talk,   // 话唠
    PickItem,   // 拾取物品
    UseItem,   // 使用物品
    EnterPortal,   // 进传送门
    Sleep,   // 睡眠
    Awake,   // 唤醒
    /// <summary>
    /// Unknown is last, not zero, so a default-initialised field reads as Idle rather than Unknown.
    /// </summary>
    Unknown,        // 未知（不应该出现，用于初始化）
}
