/*
 * Fades an element out by raising its dissolve value once per update, and flags the element for
 * removal when the fade is done.
 */
namespace Scene
{
    /// <summary>
    /// 消失行为
    /// </summary>
    internal class BhvDisappear : BaseBehavior
    {

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            element.SetAction(ActionType.Idle, -1, false, 100);

            //  开始溶解
            element.dissolve = 1;
        }

        protected override void OnUpdate(int delta)
        {
            if (element.needRemove)
                return;

            // The value rises by 1 per update whatever delta is. Starting from 1, it reaches 40 on
            // the 39th update.
            element.dissolve += 1;

            //  溶解完成后移除
            if (element.dissolve >= 40)
                element.needRemove = true;
        }
    }
}
