/*
 * Drives the elevator switch's Spine animation. "active" plays once when the object is created. On
 * a new logic frame with change flag 9 set, the animation restarts from a cleared track together
 * with the first two animation audios.
 */
namespace Scene
{
    using Spine.Unity;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    internal class RdrElevatorSwitch : BaseRdrBuilding
    {
        private SkeletonAnimation armature;

        public override void CreateGO()
        {
            base.CreateGO();
            // Base creation sets 0x63 only after a root was built; otherwise goMount is
            // unavailable and the armature is left unset.
            if (this.createRootFlag == 0x63)
            {
                this.armature = this.goMount.GetComponentInChildren<SkeletonAnimation>();
                this.armature.AnimationState.ClearTracks();
                this.armature.AnimationState.SetAnimation(0, "active", false);
            }
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            BaseLgcElement element = LogicScene.Instance.GetElement(this.id);
            // Checking changeFlag > 0 first skips the flag lookup on frames where nothing changed.
            if (isNewFrame && ((element.changeFlag > 0) && element.GetChangeFlag(9)))
            {
                this.armature.AnimationState.ClearTracks();
                this.PlayAnimationAudio(0);
                this.PlayAnimationAudio(1);
                this.armature.AnimationState.SetAnimation(0, "active", false);
            }
        }
    }
}
