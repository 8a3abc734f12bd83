/*
 * Holds a bullet element in place for just over a second. OnStart turns on its arrow shake,
 * OnUpdate adds up elapsed time, and once the total passes 1000 the behavior finishes and flags
 * the element for removal.
 */
using UI;
using UnityEngine;

namespace Scene
{
    class BhvBulletStop : BaseBehavior
    {
        private int time;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            (this.element as LgcBullet).arrowShake = true;
        }
        protected override void OnUpdate(int delta)
        {
            this.time += delta;
            if (this.time > 1000)
            {
                this.finished = true;
                element.needRemove = true;
            }
        }
        public override void OnRecycle()
        {
            base.OnRecycle();
            this.time = 0;
        }
    }
}
