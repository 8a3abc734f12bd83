/*
 * Stops the element and plays the use-item action once. On its last sprite it spends one of the
 * item set by SetParam through the player data pool, then finishes.
 */
namespace Scene
{
    class BhvUseItem : BaseBehavior
    {
        int itemId;
        int shortcutIndex;
        /// <summary>
        /// Must run before the behavior starts so the item id is in place.
        /// </summary>
        public void SetParam(int itemId, int shortcutIndex)
        {
            this.itemId = itemId;
            this.shortcutIndex = shortcutIndex;
        }

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            element.speed = VInt2.zero;
            element.SetAction(ActionType.UseItem, -1, false, 100);
        }

        protected override void OnUpdate(int delta)
        {
            if (element.playedLastSprite)
            {
                SingletonDataPool<DplPlayer>.Instance.UseItem(itemId, 1);
                finished = true;
            }
        }
    }
}
