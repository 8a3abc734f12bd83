/// <summary>
/// 任务对话方式(Cfgtask.receive_talk[0], finish_talk[0], aim_param[0]); the second entry is the
/// cinema id.
/// </summary>
static class TalkType
{
    public const int AUTOMATIC = 1;     // 靠近自动对话
    public const int MANUAL = 2;        // 交互对话
}
