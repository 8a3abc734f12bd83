/*
 * Animates a teleporter and its door effect from the logic state. CreateGO caches the logic
 * element in lgc so that Tick reads it directly. On creation, state 1 loops "idle" and every other
 * state loops "close". On a change flag 9, state 2 plays "active" then loops "idle" with the
 * effect shown, state 1 loops "idle", and any other state loops "close", with the effect hidden in
 * both.
 */
namespace Scene
{
    using Spine.Unity;
    using UnityEngine;

    internal class RdrTeleporter : BaseRdrBuilding
    {
        private SkeletonAnimation armature;
        private LgcTeleporter lgc;
        private GameObject goVfx;

        public override void CreateGO()
        {
            base.CreateGO();
            if (this.createRootFlag == 0x63)
            {
                this.armature = this.goMount.GetComponentInChildren<SkeletonAnimation>();
                // Only track 1 is cleared; track 0 is replaced by the SetAnimation below.
                this.armature.AnimationState.ClearTrack(1);
                this.lgc = LogicScene.Instance.GetElement(this.id) as LgcTeleporter;
                // State 2 also shows "close" here, so a teleporter built mid-activation looks
                // closed until its next change.
                if (this.lgc.state == 1)
                {
                    this.armature.AnimationState.SetAnimation(0, "idle", true);
                }
                else
                {
                    this.armature.AnimationState.SetAnimation(0, "close", true);
                }
                // The mount must contain an "Item_Door_FX" child; the effect starts hidden.
                this.goVfx = this.goMount.transform.Find("Item_Door_FX").gameObject;
                this.goVfx.SetActive(false);
            }
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            // The changeFlag > 0 test short-circuits the flag lookup on unchanged frames.
            if (isNewFrame && ((this.lgc.changeFlag > 0) && this.lgc.GetChangeFlag(9)))
            {
                if (this.lgc.state == 2)
                {
                    this.armature.AnimationState.SetAnimation(0, "active", false);
                    this.armature.AnimationState.AddAnimation(0, "idle", true, 0f);
                    this.goVfx.SetActive(true);
                }
                else if (this.lgc.state == 1)
                {
                    this.armature.AnimationState.SetAnimation(0, "idle", true);
                    this.goVfx.SetActive(false);
                }
                else
                {
                    this.armature.AnimationState.SetAnimation(0, "close", true);
                    this.goVfx.SetActive(false);
                }
            }
        }
    }
}
