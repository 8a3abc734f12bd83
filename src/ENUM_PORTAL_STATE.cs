/// <summary>
/// 传送门状态(LgcPortal.state): 0 初始状态 待机 1显示中 2使用传送 3 刚移动过来的 4 传送门不能用
/// </summary>
enum ENUM_PORTAL_STATE
{
    Idle = 0,
    Showing = 1,
    Using = 2,
    Arrived = 3,
    /// <summary>
    /// A used one-way portal (building type 17) ends here and can no longer be used.
    /// </summary>
    Completed = 4,
}
