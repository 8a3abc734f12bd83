/*
 * Runs a player's rope climb, switching between a moving climb and an idle hang based on the
 * vertical input (wantDir.y) and on whether the next position is off the rope. SetPos gives the
 * attach point; OnStart snaps the player to it after turning to face it. While climbing, each
 * update moves the player vertically in pulses and resolves map collision. Going down, the climb
 * ends on landing or past the rope's end; going up, each step calls CheckClimb.
 */
using UI;
using UnityEngine;

namespace Scene
{
    class BhvClimbRope : BaseBehavior
    {
        private bool climbing;
        private LgcPlayer player;
        private int step;
        private VInt2 startPos;
        private int ghostDelta;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            // step starts at 2, so the first increment while climbing makes it 3 and the first
            // frame already moves.
            step = 2;
            climbing = true;
            this.element.SetAction(ActionType.ClimbRope, -1, true, 100);
            player = this.element as LgcPlayer;
            player.ResetFaceByWant();
            player.speed = VInt2.zero;
            player.jumpEnergy = player.fullJumpEnergy;
            ghostDelta = player.cfg.ghost[6];
            player.genGhost = ghostDelta > 0;
            player.stayStateDelta = 100000;
            if (startPos.x != player.pos.x)
            {
                player.faceRight = startPos.x > player.pos.x;
            }
            player.pos = startPos;
        }
        public void SetPos(VInt2 pos)
        {
            this.startPos = pos;
        }
        protected override void OnUpdate(int delta)
        {
            player.ResetFaceByWant();
            if (ghostDelta > 0)
            {
                ghostDelta -= delta;
                if (ghostDelta <= 0)
                {
                    player.genGhost = false;
                }
            }
            if (climbing)
            {
                if (player.wantDir.y == 0 || player.NextPosNoRope())
                {
                    step = 2;
                    climbing = false;
                    this.element.SetAction(ActionType.ClimbRopeIdle, -1, true, 100);
                    player.genGhost = false;
                }
            }
            else if(player.wantDir.y != 0 && !player.NextPosNoRope())
            {
                climbing = true;
                this.element.SetAction(ActionType.ClimbRope, -1, true, 100);
                ghostDelta = player.cfg.ghost[6];
                player.genGhost = ghostDelta > 0;
            }
            if (climbing)
            {
                ++step;
                // Pulses the movement: mod is 1 only when step%10 is 3 to 9. The player therefore
                // moves on 7 of every 10 climbing frames and pauses where step%10 is 0, 1 or 2.
                int mod = step % 10 - 2;
                mod = mod > 0 ? 1 : 0;
                VInt2 oldPos = this.element.pos;
                // The up vector is scaled by speed, direction, delta and mod before the division
                // by 1000. A paused frame (mod 0) gives a zero step.
                VInt2 newPos = oldPos + VInt2.up * Cfgglobal.CLIMB_ROPE_SPEED * player.wantDir.y * delta / 1000 * mod;
                // Platforms are ignored when climbing up or when the player already overlaps a
                // block, so the collision pass does not hold the player against them.
                bool ignorePlatform = player.wantDir.y > 0 || Singleton<MapManager>.Instance.isBlock(player.pos, player.collideRect);
                Singleton<MapManager>.Instance.CheckCollide(oldPos, this.element.collideRect, newPos, out newPos, ignorePlatform);
                this.element.pos = newPos;
                this.finished = (player.wantDir.y < 0 && player.IsLanding());
                if (!this.finished && player.wantDir.y > 0)
                {
                    player.CheckClimb(false, true, true, false);
                }
                else if(!this.finished && player.wantDir.y < 0 && player.NextPosNoRope())
                {
                    this.finished = true;
                }
            }
        }
        protected override void OnEnd()
        {
            if(player != null)
            {
                player.genGhost = false;
                player.stayStateDelta = 1000;
            }
        }
        public override void OnRecycle()
        {
            base.OnRecycle();
            player = null;
        }
    }
}
