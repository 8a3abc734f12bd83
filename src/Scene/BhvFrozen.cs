/*
 * Freezes an actor for as long as it has a buff of type 4. Action speed goes to 0, speed is
 * cleared and a player's wantShield is reset. Each update finishes the behavior once that buff is
 * gone. Until the actor lands, it keeps falling under speed evolution and collision. OnEnd
 * restores action speed 100 and sets change flag 16 again, as OnStart did.
 */
using UnityEngine;

namespace Scene
{
    /// <summary>
    /// 没有动作、无法受击的动作
    /// </summary>
    class BhvFrozen : BaseBehavior
    {
        private BaseLgcActor actor;
        private bool landingOk;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            actor = element as BaseLgcActor;
            if(actor.EType == ElementType.Player)
            {
                (actor as LgcPlayer).wantShield = 0;
            }
            actor.SetChangeFlag(16);
            this.element.speed = VInt2.zero;
            this.element.SetActionSpeed(0);
            landingOk = false;

        }
        protected override void OnUpdate(int delta)
        {
            if(this.finished)
            {
                return;
            }
            this.finished = actor.GetBuffByType(4) == null;
            // Once landed, movement stops for the rest of the freeze and landing is not checked
            // again. The buff check above still runs each update.
            if(this.landingOk)
            {
                return;
            }
            this.landingOk = actor.IsLanding();
            if(!this.finished && !this.landingOk)
            {
                this.element.SpeedEvolution(delta);
                VInt2 oldPos = this.element.pos;
                VInt2 newPos = this.element.GetInertancePos(delta);
                // No movement this frame, so the collision pass is skipped.
                if (oldPos == newPos)
                {
                    return;
                }
                Singleton<LogicScene>.Instance.CheckCollide(oldPos, this.element.collideRect, newPos, out newPos, false);
                this.element.pos = newPos;
            }
        }
        protected override void OnEnd()
        {
            this.element.SetActionSpeed(100);
            actor.SetChangeFlag(16);
        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            actor = null;
        }
    }
}
