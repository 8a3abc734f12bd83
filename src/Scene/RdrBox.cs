/*
 * Renders a box building whose Spine animation, found under the mount, follows the logic box's
 * state. State 1 plays idle with the aura visible, and any other state plays the active animation
 * with the aura hidden. CreateGO sets the initial look, Tick reacts to change flag 9, and Recycle
 * restores the aura.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
namespace Scene
{
    class RdrBox : BaseRdrBuilding
    {
        SkeletonAnimation armature;
        GameObject goAura;
        public override void CreateGO()
        {
            base.CreateGO();
            if (createRootFlag != 99)
            {
                return;
            }
            LgcBox lgcBox = LogicScene.Instance.GetElement(this.id) as LgcBox;
            // Requires the mount to hold a SkeletonAnimation.
            armature = goMount.GetComponentInChildren<SkeletonAnimation>();
            armature.AnimationState.SetAnimation(0, lgcBox.state == 1 ? "idle" : "active_loop", true);
            goAura = goMount.transform.Find("Aura")?.gameObject;
            if (goAura !=null)
            {
                goAura.SetActive(lgcBox.state == 1);
            }
        }
        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            if (isNewFrame)
            {
                LgcBox lgcBox = LogicScene.Instance.GetElement(this.id) as LgcBox;
                if (lgcBox.GetChangeFlag(9))
                {
                    if (lgcBox.state == 1) 
                    {
                        armature.AnimationState.SetAnimation(0, "idle", true);
                    }
                    else
                    {
                        // Entering any state other than 1 plays audio entry 0, then the one-shot
                        // active animation followed by its loop.
                        PlayAnimationAudio(0);
                        armature.AnimationState.SetAnimation(0, "active", false);
                        armature.AnimationState.AddAnimation(0, "active_loop", true, 0);
                    }
                    if (goAura != null)
                    {
                        // The aura toggles 0.6 s later, reading the state at that moment; the null
                        // check covers a recycle in between.
                        TimerUtil.SetTimeOut(0.6f, () =>
                        {
                            if (goAura != null)
                            {
                                goAura.SetActive(lgcBox.state == 1);
                            }
                        });
                    }
                }
            }
        }
        
        public override void Recycle()
        {
            // The aura is re-enabled before base.Recycle unloads the mount.
            if (goAura != null)
            {
                goAura.SetActive(true);
            }
            goAura = null;
            base.Recycle();
        }
    }
}
