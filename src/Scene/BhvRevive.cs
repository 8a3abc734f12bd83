/*
 * Plays a respawn effect at the element's mid-height and waits 500 of delta. When the behavior
 * ends, it clears dissolve.
 */
namespace Scene
{
    /// <summary>
    /// 重生行为
    /// </summary>
    internal class BhvRevive : BaseBehavior
    {

        private int time;

        protected override void OnStart(BaseBehavior lastBehavior)
        {

            time = 500;

            //  特效
            Singleton<VfxUtil>.Instance.ShowVfx("Effect/Other/Prefabs/Monster_Refresh.prefab", (element.pos + VInt2.up*element.collideRect.y/2).vec3);
        }

        protected override void OnEnd()
        {
            // Restores full visibility after any earlier fade.
            element.dissolve = 0;
        }

        protected override void OnUpdate(int delta)
        {
            time -= delta;
            finished = time <= 0;
        }

    }
}
