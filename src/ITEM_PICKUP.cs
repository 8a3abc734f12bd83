/// <summary>
/// 拾取方式(Cfgitem.pick)
/// </summary>
static class ITEM_PICKUP
{
    /// <summary>
    /// 0 is picked up by interaction, which is also when LgcItem.canInteract holds.
    /// </summary>
    public const int INTERACION = 0;
}
