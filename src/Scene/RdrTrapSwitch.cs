/*
 * Plays a trap switch's Spine animation once per state: "active" for state 1 and "active2" for any
 * other. This happens at creation and again on each new logic frame where change flag 9 is set.
 * Recycle drops the armature reference.
 */
using Scene;
using Spine.Unity;
using UnityEngine;

namespace Scene
{
    internal class RdrTrapSwitch : BaseRdrBuilding
    {
        private Spine.Unity.SkeletonAnimation armature;

        public override void CreateGO()
        {
            base.CreateGO();

            // Without a created root there is no goMount holding the armature.
            if (createRootFlag != 99)
            {
                return;
            }

            LgcTrapSwitch element = LogicScene.Instance.GetElement(this.id) as LgcTrapSwitch;
            this.armature = this.goMount.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            this.armature.AnimationState.SetAnimation(0, (element.state == 1) ? "active" : "active2", false);
        }

        public override void Recycle()
        {
            base.Recycle();
            this.armature = null;
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            BaseLgcElement element = LogicScene.Instance.GetElement(this.id);
            // The changeFlag > 0 test lets unchanged frames skip the specific flag lookup.
            if (isNewFrame && ((element.changeFlag > 0) && element.GetChangeFlag(9)))
            {
                LgcTrapSwitch switch2 = element as LgcTrapSwitch;
                this.armature.AnimationState.SetAnimation(0, (switch2.state == 1) ? "active" : "active2", false);
            }
        }
    }
}
