/// <summary>
/// 剧情行为(Cfgcinema.behavior), numbered in the order CinemaUI.StartCinema handles them.
/// </summary>
static class CinemaType
{
    public const int SHOW_BLACK_BG_TXT = 1;     // 对话
    public const int OPEN_DOOR = 2;             // 开门
    public const int CLOSE_DOOR = 3;            // 关门
    public const int PLAY_ANIM = 4;             // 播放动作
    public const int CAMERA_SWITCH = 5;         // 镜头切换
    public const int ELEMENT_MOVE = 6;          // 元素移动
    public const int PLAY_SOUND = 7;            // 播放音效
    public const int CHARACTER_WAIT = 8;        // 角色转为怪物状态
    public const int CHARACTER_WAKE_UP = 9;     // 角色唤醒
    public const int PLAY_MOVIE = 10;           // 播放视频
    public const int SWITCH_HIDE = 11;          // 切换隐藏
    public const int SHOW_BLACK_BG_TXT_1 = 12;  // 黑底文字
    public const int SHOW_HEADER_TXT = 13;      // 顶部文字
    public const int SHOW_HIDE_DEC = 14;        // 隐藏装饰
    public const int DISPLAY = 15;              // 显示装饰
    public const int END_BACK_2_HOME = 16;      // 结束回家
}
