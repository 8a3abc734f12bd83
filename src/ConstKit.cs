/// <summary>
/// Integer constants: seconds in a minute, an hour (60 × 60) and a day (24 × 3600), plus GRAVITY as
/// 980.
/// </summary>
static class ConstKit
{
    public const int ONE_MINUTE_SECOND = 60;
    public const int ONE_HOUR_SECOND = 3600;
    public const int ONE_DAY_SECOND = 86400;
    public const int GRAVITY = 980;
}
