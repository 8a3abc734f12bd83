/// <summary>
/// 拾取方式(Cfgitem.pick)
/// </summary>
static class ITEM_PICKUP
{
    /// <summary>
    /// Picked up on touch: the scene's automatic scan sends the item its interaction input once the
    /// player is near. Pick 0 (LgcItem.canInteract) waits for the interaction key instead.
    /// </summary>
    public const int INTERACION = 1;
}
