/*
 * Renders a door switch with a Spine animation under the mount: state 0 plays idle, and any other
 * state plays active_loop. Tick switches animations when change flag 9 is raised on a new logic
 * frame.
 */
using Spine.Unity;
using UnityEngine;

namespace Scene
{
    class RdrDoorSwitch : BaseRdrBuilding
    {
        SkeletonAnimation armature;
        public override void CreateGO()
        {
            base.CreateGO();
            if (createRootFlag != 99)
            {
                return;
            }
            LgcDoorSwitch lgcDoorSwitch = LogicScene.Instance.GetElement(this.id) as LgcDoorSwitch;
            armature = goMount.GetComponentInChildren<SkeletonAnimation>();
            armature.AnimationState.SetAnimation(0, lgcDoorSwitch.state == 0 ? "idle" : "active_loop", true);
        }
        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            BaseLgcElement element = LogicScene.Instance.GetElement(id);

            if (isNewFrame && element.changeFlag > 0)
            {
                if (element.GetChangeFlag(9))
                {
                    // Leaving state 0 plays audio entry 0 and the one-shot active animation, then
                    // loops active_loop.
                    if ((element as LgcDoorSwitch).state== 0)
                    {
                        armature.AnimationState.SetAnimation(0, "idle", true);
                    }
                    else
                    {
                        PlayAnimationAudio(0);
                        armature.AnimationState.SetAnimation(0, "active", false);
                        armature.AnimationState.AddAnimation(0, "active_loop", true, 0);
                    }
                }
            }
        }
        public override void Recycle()
        {
            base.Recycle();
            // The armature reference is dropped after the mount is unloaded.
            armature = null;
        }
    }
}
