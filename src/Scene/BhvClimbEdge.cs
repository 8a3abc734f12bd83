/*
 * Puts a player up onto a ledge. OnStart plays ClimbEdge, zeroes the speed and moves the player
 * straight to the point given earlier through SetEndPos. OnUpdate then waits out that animation's
 * total time before finishing. Ghosting and the raised stayStateDelta last for the climb, and
 * OnEnd resets them.
 */
using UI;
using UnityEngine;

namespace Scene
{
    class BhvClimbEdge : BaseBehavior
    {
        private VInt2 oldPos;
        private VInt2 endPos;
        private int time;
        private int totalTime;

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            this.element.SetAction(ActionType.ClimbEdge, -1, false, 100);
            // This is read after SetAction, so totalTime is the length of the ClimbEdge animation
            // that was just set.
            totalTime = this.element.atlasAction.totalTime;
            this.element.speed = VInt2.zero;
            oldPos = this.element.pos;
            this.element.Transfer(endPos);
            time = 0;
            LgcPlayer player = this.element as LgcPlayer;
            player.genGhost = true;
            player.stayStateDelta = 100000;
        }
        public void SetEndPos(VInt2 endPos)
        {
            this.endPos = endPos;
        }
        protected override void OnUpdate(int delta)
        {
            time += delta;
            if (time >= totalTime)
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
    }
}
