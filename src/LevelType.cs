/// <summary>
/// 等级表类型(Cfgplayer_level.type)
/// </summary>
static class LevelType
{
    public const int PLAYER = 1;
    public const int PET = 2;
}
