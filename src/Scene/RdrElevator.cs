/*
 * Renders an elevator. Its mount holds two Spine animations, the elevator and its switch, plus
 * optional chain sprites whose height follows the distance between the logic elevator's upper and
 * current positions. Tick replaces the base tick entirely, so sprite animation, dissolve and the
 * other change flags are not handled here. It reacts to state changes (flag 9) and position steps
 * (flag 0), and moves root in local space through its own UpdatePos, which also resizes the
 * chains. Recycle restores the chain sizes.
 */
using Spine.Unity;
using UnityEngine;

namespace Scene
{
    class RdrElevator : BaseRdrBuilding
    {
        /// <summary>
        /// Separate from the base class's private posPercent; only this class's Tick and UpdatePos
        /// use it.
        /// </summary>
        private float posPercent = 0;
        SkeletonAnimation armature;
        SkeletonAnimation switchArmature;
        SpriteRenderer[] arrChainRdr;
        Vector2[] arrChainOldSize;
        public override void CreateGO()
        {
            base.CreateGO();
            if (createRootFlag != 99)
            {
                return;
            }
            var arr = goMount.GetComponentsInChildren<SkeletonAnimation>();
            // The first SkeletonAnimation found is taken as the elevator and the second as the
            // switch, by hierarchy order.
            armature = arr[0];
            switchArmature = arr[1];
            armature.AnimationState.ClearTracks();
            armature.AnimationState.SetAnimation(0, "idle", true);

            var trChainTr = goMount.transform.Find("Chain");
            LgcElevator lgcEvevator = LogicScene.Instance.GetElement(this.id) as LgcElevator;
            arrChainRdr = trChainTr == null ? null : trChainTr.GetComponentsInChildren<SpriteRenderer>();
            if (arrChainRdr != null)
            {
                // Original sizes are kept so each resize starts from them instead of compounding.
                arrChainOldSize = new Vector2[arrChainRdr.Length];
                Vector2 v;
                for (int i = 0; i < arrChainRdr.Length; i++)
                {

                    arrChainOldSize[i] = arrChainRdr[i].size;
                    v = arrChainOldSize[i];
                    // Height grows by posUp.y - pos.y in thousandths, so values of 5000 and 2000
                    // add 3 units.
                    v.y += (lgcEvevator.posUp.y - lgcEvevator.pos.y) * 0.001f;
                    arrChainRdr[i].size = v;
                }
            }
            // States 2 and above make the chains shake.
            SetChain(lgcEvevator.state >= 2);
        }
        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            var element = LogicScene.Instance.GetElement(this.id);
            if (element == null)
            {
                return;
            }
            var lgcEvevator = element as LgcElevator;
            if (isNewFrame && element.changeFlag > 0)
            {
                if (element.GetChangeFlag(9))
                {
                    armature.AnimationState.ClearTracks();
                    // State 1 or below idles and stops the looped audio. States 2 and 3 both play
                    // entries 1 then 0 and the active animation, and differ only in the switch
                    // animation.
                    if (lgcEvevator.state <=1)
                    {
                        armature.AnimationState.SetAnimation(0, "idle", true);
                        StopAnimationAudio();
                    }
                    else if (lgcEvevator.state == 2)
                    {
                        PlayAnimationAudio(1);
                        PlayAnimationAudio(0);
                        armature.AnimationState.SetAnimation(0, "active", false);
                        armature.AnimationState.AddAnimation(0, "active_loop", true, 0);
                        switchArmature.AnimationState.SetAnimation(0, "active", false);
                    }
                    else if (lgcEvevator.state == 3)
                    {
                        PlayAnimationAudio(1);
                        PlayAnimationAudio(0);
                        armature.AnimationState.SetAnimation(0, "active", false);
                        armature.AnimationState.AddAnimation(0, "active_loop", true, 0);
                        switchArmature.AnimationState.SetAnimation(0, "end", false);
                    }
                    SetChain(lgcEvevator.state >= 2);
                }
                // Restarts interpolation when a new logic position arrives.
                if (element.GetChangeFlag(0))
                {
                    posPercent = 0;
                }
            }
            if (posPercent < 1)
            {
                UpdatePos(element, percent);
            }
        }
        void SetChain(bool shake)
        {
            if (arrChainRdr == null)
            {
                return;
            }
            for (int i = 0; i < arrChainRdr.Length; i++)
            {
                // Each chain renderer's block is read, changed and written back through the shared
                // property block.
                arrChainRdr[i].GetPropertyBlock(propertyBlock);
                propertyBlock.SetFloat("_Shake", shake ? 1 : 0);
                arrChainRdr[i].SetPropertyBlock(propertyBlock);
            }
        }
        /// <summary>
        /// Same interpolation as the base UpdatePos, but on localPosition, followed by a chain
        /// resize on every call.
        /// </summary>
        protected override void UpdatePos(BaseLgcElement elementNow, float percent)
        {

            if (posPercent <= percent)
            {
                posPercent = percent;
            }
            else
            {
                posPercent += 0.01f;
            }
            if (posPercent > 1)
            {
                posPercent = 1;
            }
            VInt2 lastRenderPos = elementNow.GetLastFramePos();
            if (lastRenderPos == VInt2.zero)
            {
                posPercent = 1;
                root.localPosition = elementNow.renderPos;
            }
            else
            {
                root.localPosition = Vector2.Lerp(
                    //前一个坐标
                    (Vector2)lastRenderPos * 0.001f,
                    //当前坐标
                    elementNow.renderPos,
                    //插值
                    posPercent);
            }
            if (arrChainRdr == null)
            {
                return;
            }
            LgcElevator lgcEvevator = elementNow as LgcElevator;
            Vector2 v;
            for (int i = 0; i < arrChainRdr.Length; i++)
            {
                v = arrChainOldSize[i];
                v.y += (lgcEvevator.posUp.y - lgcEvevator.pos.y) * 0.001f;

                arrChainRdr[i].size = v;
            }
        }
        public override void Recycle()
        {
            base.Recycle();
            if (arrChainRdr != null)
            {
                for (int i = 0; i < arrChainRdr.Length; i++)
                {
                    // Puts each chain back to its original size before the references are dropped.
                    arrChainRdr[i].size = arrChainOldSize[i];
                }
            }
            arrChainRdr = null;
            arrChainOldSize = null;
        }
    }
}
