/*
 * Animates a supply platform from its logic state. State 1 loops "idle" both at creation and on
 * change. Any other state loops "end" at creation, while on a change flag 9 it plays "active" once
 * with audio before settling into the "end" loop.
 */
using Scene;
using Spine.Unity;
using UnityEngine;

namespace Scene
{
    internal class RdrSupplyPlatform : BaseRdrBuilding
    {
        private Spine.Unity.SkeletonAnimation armature;

        public override void CreateGO()
        {
            base.CreateGO();

            // Without a created root there is no goMount to search for the armature.
            if (createRootFlag != 99)
            {
                return;
            }

            LgcSupplyPlatform element = LogicScene.Instance.GetElement(this.id) as LgcSupplyPlatform;
            this.armature = this.goMount.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            this.armature.AnimationState.SetAnimation(0, (element.state == 1) ? "idle" : "end", true);
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            if (isNewFrame)
            {
                LgcSupplyPlatform element = LogicScene.Instance.GetElement(this.id) as LgcSupplyPlatform;
                // Reacts only on new logic frames with change flag 9 set.
                if (element.GetChangeFlag(9))
                {
                    if (element.state == 1)
                    {
                        this.armature.AnimationState.SetAnimation(0, "idle", true);
                    }
                    else
                    {
                        this.PlayAnimationAudio(0);
                        this.armature.AnimationState.SetAnimation(0, "active", false);
                        // A delay of 0 starts the "end" loop right after "active" finishes.
                        this.armature.AnimationState.AddAnimation(0, "end", true, 0f);
                    }
                }
            }
        }
    }
}
