/*
 * Moves a player across a climb point in one jump and plays the ClimbCross animation once,
 * finishing on its last sprite. SetEndPos must run before OnStart. If a reference building is
 * given, how far it has moved since SetEndPos is added to the target, so the player ends up
 * relative to where the building is now. Ghosting and a raised stayStateDelta last for the move,
 * and OnEnd puts them back to false and 1000.
 */
using UI;
using UnityEngine;

namespace Scene
{
    class BhvClimbCross : BaseBehavior
    {
        private BaseLgcBuilding referenceEle;
        private VInt2 endPos;
        private VInt2 lastReferenceElePos;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            this.element.speed = VInt2.zero;
            this.element.actionSpeed = int.MaxValue;
            LgcPlayer player = this.element as LgcPlayer;
            player.genGhost = true;
            player.stayStateDelta = 100000;
            // Example: a building at (0,0) when SetEndPos ran and at (200,0) now shifts the target
            // 200 to the right. With no building there is no offset.
            VInt2 rePos = referenceEle == null ? VInt2.zero : referenceEle.pos - lastReferenceElePos;
            this.element.Transfer(this.endPos + rePos);
            this.element.SetAction(ActionType.ClimbCross, -1, false, 100);
        }
        public void SetEndPos(VInt2 endPos, BaseLgcBuilding referenceEle = null)
        {
            this.endPos = endPos;
            this.referenceEle = referenceEle;
            if (referenceEle != null)
            {
                this.lastReferenceElePos = referenceEle.pos;
            }
        }
        protected override void OnUpdate(int delta)
        {
            if(this.element.playedLastSprite)
            {
                this.finished = true;
            }
        }
        protected override void OnEnd()
        {
            LgcPlayer player = this.element as LgcPlayer;
            player.genGhost = false;
            player.stayStateDelta = 1000;
        }
        public override void OnRecycle()
        {
            base.OnRecycle();
            referenceEle = null;
        }
    }
}
