/*
 * Shows a portal's Spine animation for its logic state. State 0 loops "idle". State 1 plays
 * "active1", then loops "active1_loop". State 3 plays "active3" once. State 4 hides the mounted
 * object. CreateGO applies the state when the portal is built, and Tick re-applies it on new
 * frames with change flag 9 set, where any other state plays "active2" with its audio. A
 * "door_end" child, when present, is hidden at creation.
 */
using Spine.Unity;
using UnityEngine;

namespace Scene
{
    internal class RdrPortal : BaseRdrBuilding
    {
        private GameObject goEnd;
        private Spine.Unity.SkeletonAnimation armature;

        public override void CreateGO()
        {
            // Skipping base creation once the root exists keeps repeat calls from rebuilding the
            // portal.
            if (createRootFlag != 99)
            {
                base.CreateGO();
                if (createRootFlag == 99)
                {
                    // The "door_end" child is optional, so goEnd may stay null.
                    Transform transform = this.goMount.transform.Find("door_end");
                    this.goEnd = (transform == null) ? null : transform.gameObject;
                    if (this.goEnd != null)
                    {
                        this.goEnd.SetActive(false);
                    }
                    this.armature = this.goMount.GetComponentInChildren<SkeletonAnimation>();
                    // At creation every state, including the state 4 hide, is handled only when
                    // the mount has a SkeletonAnimation.
                    if (this.armature != null)
                    {
                        LgcPortal element = LogicScene.Instance.GetElement(this.id) as LgcPortal;
                        this.armature.AnimationState.ClearTracks();
                        // States other than 0, 1, 3 and 4 leave the tracks cleared at creation,
                        // with no animation set.
                        if (element.state == 0)
                        {
                            this.armature.AnimationState.SetAnimation(0, "idle", true);
                        }
                        else if (element.state == 1)
                        {
                            this.armature.AnimationState.SetAnimation(0, "active1", false);
                            // A delay of 0 queues the loop to start as soon as "active1" ends.
                            this.armature.AnimationState.AddAnimation(0, "active1_loop", true, 0f);
                        }
                        else if (element.state == 3)
                        {
                            this.armature.AnimationState.SetAnimation(0, "active3", false);
                        }
                        else if (element.state == 4)
                        {
                            this.goMount.SetActive(false);
                        }
                    }
                }
            }
        }

        public override void Recycle()
        {
            base.Recycle();
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            if (isNewFrame)
            {
                LgcPortal element = LogicScene.Instance.GetElement(this.id) as LgcPortal;
                if (element != null)
                {
                    // Without change flag 9 the current animation is left running.
                    if (!element.GetChangeFlag(9))
                    {
                        return;
                    }
                    if (element.state == 0)
                    {
                        if (this.armature != null)
                        {
                            this.armature.AnimationState.SetAnimation(0, "idle", true);
                        }
                    }
                    else if (element.state == 1)
                    {
                        if (this.armature != null)
                        {
                            this.armature.AnimationState.SetAnimation(0, "active1", false);
                            this.armature.AnimationState.AddAnimation(0, "active1_loop", true, 0f);
                        }
                    }
                    else if (element.state == 3)
                    {
                        if (this.armature != null)
                        {
                            this.armature.AnimationState.SetAnimation(0, "active3", false);
                        }
                    }
                    else if (element.state == 4)
                    {
                        // In Tick the hide for state 4 does not depend on an armature being
                        // present.
                        this.goMount.SetActive(false);
                    }
                    else if (this.armature != null)
                    {
                        this.PlayAnimationAudio(0);
                        this.armature.AnimationState.SetAnimation(0, "active2", false);
                    }
                }
            }
        }
    }
}
