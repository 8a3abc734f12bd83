/*
 * Animates a transfer point from the logic state cached at creation. It loops "idle" with its
 * effect hidden. On a change flag 9, state 1 plays "active" once and shows the effect. State 0
 * resets the skeleton, returns to looping "idle" and hides the effect. Other states change
 * nothing.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Scene
{
    internal class RdrTransfer : BaseRdrBuilding
    {
        private Spine.Unity.SkeletonAnimation armature;
        private GameObject goEffect;
        private LgcTransfer lgc;

        public override void CreateGO()
        {
            base.CreateGO();

            if (createRootFlag != 99)
            {
                return;
            }

            this.armature = this.goMount.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            this.armature.AnimationState.ClearTrack(1);
            this.lgc = LogicScene.Instance.GetElement(this.id) as LgcTransfer;
            this.armature.AnimationState.SetAnimation(0, "idle", true);
            // The effect is taken by position: the mount's second child, index 1.
            this.goEffect = this.goMount.transform.GetChild(1).gameObject;
            this.goEffect.SetActive(false);
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            if (isNewFrame)
            {
                if (!this.lgc.GetChangeFlag(9))
                {
                    return;
                }
                switch (this.lgc.state)
                {
                    case 0:
                        // The skeleton's state is reset before "idle" restarts, so nothing from
                        // "active" remains.
                        this.armature.ClearState();
                        this.armature.AnimationState.SetAnimation(0, "idle", true);
                        this.goEffect.SetActive(false);
                        return;

                    case 1:
                        // Nothing is queued after "active", so it stays on its last pose until
                        // state 0 arrives.
                        this.armature.AnimationState.SetAnimation(0, "active", false);
                        this.goEffect.SetActive(true);
                        return;
                }
            }
        }
    }
}
