/*
 * Renders a moving platform of one of two config types. Type 10 slides from the last logic
 * position to the current one. Type 15 rotates a "pole" child and counter-rotates its "platform"
 * child. Tick drives position itself through UpdatePos, using posPercent as progress: change flag
 * 0 resets it to 0, and it stops at 1. Tick also fades every sprite renderer toward alpha 1 or 0,
 * depending on isShow, by 0.05 per tick.
 */
namespace Scene
{
    using UnityEngine;

    internal class RdrMovePlatform : BaseRdrBuilding
    {
        /// <summary>
        /// Starts at 0 while CreateGO paints the renderers opaque. On the first Tick of a shown
        /// platform the colour therefore drops to alpha 0.05 and fades back in over 20 ticks.
        /// </summary>
        private float currAlpha;
        private float aimAlpha;
        private float posPercent;
        private SpriteRenderer[] arrRdr;
        private Cfgbuilding cfg;
        private Transform transPole;
        private Transform transPlatform;

        public override void CreateGO()
        {
            base.CreateGO();
            if (this.createRootFlag == 0x63)
            {
                this.arrRdr = this.goMount.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < this.arrRdr.Length; i++)
                {
                    this.arrRdr[i].color = Color.white;
                }
                LgcMovePlatform element = LogicScene.Instance.GetElement(this.id) as LgcMovePlatform;
                this.cfg = element.cfg;
                if (this.cfg.type == 15)
                {
                    // Logic positions are in thousandths of a world unit; posA (1500, 2000)
                    // becomes (1.5, 2).
                    this.root.position = ((Vector2) element.posA) * 0.001f;
                    this.transPole = this.goMount.transform.Find("pole");
                    this.transPlatform = this.transPole.Find("platform");
                    // The pole turns by 360 − angle and the platform by angle − 360. The two
                    // cancel, so the platform keeps its upright orientation as the pole swings.
                    this.transPole.localEulerAngles = Vector3.forward * ((float) (360 - element.angle));
                    this.transPlatform.localEulerAngles = Vector3.forward * ((float) (element.angle - 360));
                }
            }
        }

        public override void Recycle()
        {
            base.Recycle();
            this.arrRdr = null;
            this.cfg = null;
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            BaseLgcElement element = LogicScene.Instance.GetElement(this.id);
            if (element != null)
            {
                if (isNewFrame && ((element.changeFlag > 0) && element.GetChangeFlag(0)))
                {
                    // A new logic move restarts interpolation from the previous position.
                    this.posPercent = 0f;
                }
                if (isNewFrame)
                {
                    LgcMovePlatform platform = element as LgcMovePlatform;
                    this.aimAlpha = platform.isShow ? 1 : 0;
                }
                // Once progress reaches 1, position stays put until the next reset.
                if (this.posPercent < 1f)
                {
                    this.UpdatePos(element, percent);
                }
                // The alpha steps 0.05 per tick and is clamped at the target. Fading from 1 to 0
                // takes 20 ticks.
                if (this.currAlpha != this.aimAlpha)
                {
                    if (this.currAlpha < this.aimAlpha)
                    {
                        this.currAlpha += 0.05f;
                        this.currAlpha = (this.currAlpha > this.aimAlpha) ? this.aimAlpha : this.currAlpha;
                    }
                    else
                    {
                        this.currAlpha -= 0.05f;
                        this.currAlpha = (this.currAlpha < this.aimAlpha) ? this.aimAlpha : this.currAlpha;
                    }
                    Color white = Color.white;
                    white.a = this.currAlpha;
                    for (int i = 0; i < this.arrRdr.Length; i++)
                    {
                        this.arrRdr[i].color = white;
                    }
                }
            }
        }

        protected override void UpdatePos(BaseLgcElement elementNow, float percent)
        {
            // Progress never moves backwards. If the frame percent falls below the stored value,
            // progress creeps forward by 0.01 instead; for example, stored 0.8 with percent 0.2
            // becomes 0.81.
            if (this.posPercent > percent)
            {
                this.posPercent += 0.01f;
            }
            else
            {
                this.posPercent = percent;
            }
            if (this.posPercent > 1f)
            {
                this.posPercent = 1f;
            }
            if (this.cfg.type == 10)
            {
                VInt2 lastFramePos = elementNow.GetLastFramePos();
                // A zero last-frame position is treated as no previous position, so the platform
                // snaps to its render position and finishes.
                if (lastFramePos == VInt2.zero)
                {
                    this.posPercent = 1f;
                    this.root.position = elementNow.renderPos;
                }
                else
                {
                    this.root.position = Vector2.Lerp(((Vector2) lastFramePos) * 0.001f, elementNow.renderPos, this.posPercent);
                }
            }
            else if (this.cfg.type == 0xf)
            {
                LgcMovePlatform platform = elementNow as LgcMovePlatform;
                int num = platform.lastFrameAngle;
                float angle = platform.angle;
                // Unwraps the angle so the swing takes the short way. For example, a last angle of
                // 350 and a current angle of 10 differ by 340 > 180, so the last angle becomes −10
                // and the pole turns 20 degrees instead of 340.
                num = ((num > angle) && ((num - angle) > 180f)) ? (num - 360) : num;
                angle = num + ((angle - num) * this.posPercent);
                this.transPole.localEulerAngles = Vector3.forward * (360f - angle);
                this.transPlatform.localEulerAngles = Vector3.forward * (angle - 360f);
            }
        }
    }
}
