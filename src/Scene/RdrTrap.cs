/*
 * Renders a trap whose root rotates, may stretch toward another point, and swaps child objects by
 * state. CreateGO loads the configured model, or the generic element prefab, and sets the initial
 * rotation, facing and stretch. On each new logic frame Tick updates the "idle" child and prepares
 * rotation from lastFrameRotation to aimRotation the short way. For range_type 4 it also tracks
 * the other end, and when motion5State changes it switches between the "idle", "move_left" and
 * "move_right" children. Every tick, UpdateRotation interpolates by percent and, for range_type 4,
 * rescales the trap's length.
 */
namespace Scene
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    internal class RdrTrap : BaseRdrElement
    {
        private float currRotation;
        private float lastFrameRotation;
        private float aimRotation;
        /// <summary>
        /// X carries the facing (one, or faceLeftScale); y carries the stretch factor.
        /// </summary>
        private UnityEngine.Vector3 currYScale;
        /// <summary>
        /// The two most recent distinct otherPos values. The line through them is what a range_type
        /// 4 trap is cut against.
        /// </summary>
        private VInt2 lastOtherPos;
        private VInt2 lastFrameOtherPos;
        private int lastMotion5State;
        /// <summary>
        /// Last idleState applied to the "idle" child, so the child is toggled only on change.
        /// </summary>
        private int lastIdleState;
        private GameObject goLastEnable;
        private Transform transIdle;

        public override void CreateGO()
        {
            if (this.createRootFlag != 0x63)
            {
                LgcTrap element = LogicScene.Instance.GetElement(this.id) as LgcTrap;
                string str = element.cfg.model;
                if (string.IsNullOrEmpty(str))
                {
                    str = "Prefab/RdrElement.prefab";
                }
                GameObject prefab = ResCenter.Instance.Load<GameObject>(str);
                if (prefab != null)
                {
                    this.createRootFlag = 0x63;
                    this.currRotation = this.lastFrameRotation = this.aimRotation = element.rotation;
                    this.currYScale = element.faceRight ? Vector3.one : BaseRdrElement.faceLeftScale;
                    this.root = prefab.transform;
                    this.root.SetParent(RenderScene.Instance.Root);
                    this.root.position = element.renderPos;
                    this.root.localRotation = Quaternion.Euler(0f, 0f, this.currRotation);
                    // The stretch is the distance to otherPos divided by the full range; a
                    // distance of 1500 with a range[0] of 3000 gives y = 0.5.
                    if (element.cfg.range_type >= 4)
                    {
                        this.currYScale.y = ((float) (element.pos - element.otherPos).magnitude) / ((float) element.cfg.range[0]);
                    }
                    this.root.localScale = this.currYScale;
                    this.lastOtherPos = this.lastFrameOtherPos = element.otherPos;
                    // For motion 5, −1 never matches a real state, so the first new-frame Tick
                    // enables the matching child. Other motions start equal to the current state
                    // and switch only on a later change.
                    this.lastMotion5State = (element.cfg.motion == 5) ? -1 : element.motion5State;
                    this.transIdle = this.root.Find("idle");
                    if (this.transIdle != null)
                    {
                        // The optional "idle" child is shown only while idleState is 0.
                        this.transIdle.gameObject.SetActive(element.idleState == 0);
                    }
                    this.lastIdleState = element.idleState;
                }
            }
        }

        public override void Recycle()
        {
            base.Recycle();
            this.goLastEnable = null;
            this.transIdle = null;
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            LgcTrap element = LogicScene.Instance.GetElement(this.id) as LgcTrap;
            if (isNewFrame)
            {
                if (this.lastIdleState != element.idleState)
                {
                    this.lastIdleState = element.idleState;
                    if (this.transIdle != null)
                    {
                        this.transIdle.gameObject.SetActive(element.idleState == 0);
                    }
                }
                // Wraps the current rotation once into [0, 360): −10 becomes 350 and 370 becomes
                // 10.
                this.lastFrameRotation = (this.currRotation < 0f) ? (this.currRotation + 360f) : ((this.currRotation >= 360f) ? (this.currRotation - 360f) : this.currRotation);
                this.aimRotation = element.rotation;
                // Picks the shorter direction. With a last rotation of 350 and an aim of 10 the
                // gap is 340 > 180, so the aim becomes 370 and the trap turns 20 degrees.
                if (Mathf.Abs((float) (this.aimRotation - this.lastFrameRotation)) > 180f)
                {
                    this.aimRotation = (this.aimRotation < this.lastFrameRotation) ? (this.aimRotation + 360f) : (this.aimRotation - 360f);
                }
                if (element.cfg.range_type == 4)
                {
                    // While the 2×2 area below the other end is blocked, the sword effect is shown
                    // at that point on every new logic frame.
                    VInt2 belowPos = this.lastOtherPos + VInt2.down;
                    if (Singleton<MapManager>.Instance.isBlock(belowPos, VInt2.one * 2))
                    {
                        Singleton<VfxUtil>.Instance.ShowVfx("Effect/Sword/Prefabs/Sword_M_404_4_3.prefab", null, this.lastOtherPos.vec3, Vector3.one, Vector3.zero, 2f, false, "player_effect", false, -1, true);
                    }
                    // Shifting only when otherPos actually moves keeps the two stored points from
                    // collapsing onto each other after the first move.
                    if (this.lastOtherPos != element.otherPos)
                    {
                        this.lastFrameOtherPos = this.lastOtherPos;
                        this.lastOtherPos = element.otherPos;
                    }
                }
                if (element.motion5State != this.lastMotion5State)
                {
                    this.lastMotion5State = element.motion5State;
                    if (this.goLastEnable != null)
                    {
                        this.goLastEnable.SetActive(false);
                    }
                    // States 0 and 1 show "idle". State 2 heads toward otherPos and higher states
                    // toward bornPos; "move_left" is used when the trap's x is greater than the
                    // target's.
                    if (this.lastMotion5State <= 1)
                    {
                        this.goLastEnable = this.root.Find("idle").gameObject;
                        this.goLastEnable.SetActive(true);
                    }
                    else
                    {
                        VInt2 targetPos = (this.lastMotion5State == 2) ? element.otherPos : element.bornPos;
                        this.goLastEnable = this.root.Find((element.pos.x > targetPos.x) ? "move_left" : "move_right").gameObject;
                        this.goLastEnable.SetActive(true);
                    }
                }
            }
            this.UpdateRotation(percent, element);
        }

        private void UpdateRotation(float percent, LgcTrap lgc)
        {
            float rotationDelta = this.aimRotation - this.lastFrameRotation;
            // Linear interpolation: from 350 toward 370 at a percent of 0.5 gives 360.
            this.currRotation = this.lastFrameRotation + (rotationDelta * percent);
            // The angle is applied as 360 − rotation, so logic rotation turns the opposite way to
            // Unity's z axis.
            this.root.rotation = Quaternion.Euler(0f, 0f, 360f - this.currRotation);
            if (lgc.cfg.range_type == 4)
            {
                VInt2 pos = lgc.pos;
                // The direction table returns a vector of length 1000. Multiplying by range[0] and
                // dividing by 1000 places endPos at full range from pos.
                VInt2 endPos = VInt2ForwardTable.ForwardRotateNormalizeTo1000((int) this.currRotation);
                endPos = (endPos * lgc.cfg.range[0]) / 1000;
                endPos += pos;
                // The segment between the last two other-end positions is extended 100 times its
                // length each way, so the intersection works as if against an infinite line.
                VInt2 offset = (this.lastOtherPos - this.lastFrameOtherPos) * 100;
                VInt2 lineStart = this.lastOtherPos + offset;
                VInt2 lineEnd = this.lastFrameOtherPos - offset;
                Vector2 vector = MathUtil.Intersection(pos.vec2, endPos.vec2, lineStart.vec2, lineEnd.vec2);
                // The beam's length is the distance from pos to the crossing point, as a fraction
                // of the full range.
                this.currYScale.y = ((float) (pos - new VInt2(vector)).magnitude) / ((float) lgc.cfg.range[0]);
                this.root.localScale = this.currYScale;
            }
        }
    }
}
