/// <summary>
/// 任务类型(Cfgtask.type). Types 1 to 3 are the task screen's tabs.
/// </summary>
static class TaskType
{
    public const int DAY = 3;           // 每日任务
    /// <summary>
    /// Its reward lists buff ids instead of [itemId, amount] pairs.
    /// </summary>
    public const int ROLE_ABILITY = 4;  // 角色能力任务
}
