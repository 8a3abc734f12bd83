/// <summary>
/// 装备品质(Cfgitem.quality, Equipment.quality). Slot 0 of the equipment handling settings is
/// white and also holds the tips position, so it takes only SHOW_TIPS and QUICKLY_PICK_UP.
/// </summary>
static class EQUIP_QUALITY
{
    public const int white = 0;
    /// <summary>
    /// One past the highest quality.
    /// </summary>
    public const int ALL = 7;
}
