/// <summary>
/// 装备品质(Cfgitem.quality, Equipment.quality), 1 to 6; 0 is the tips position row of the
/// equipment settings.
/// </summary>
static class EQUIP_QUALITY
{
    public const int white = 1;
    /// <summary>
    /// One past the highest quality.
    /// </summary>
    public const int ALL = 7;
}
