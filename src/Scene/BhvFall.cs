/*
 * Drives an actor's fall each update. It applies inertia, elevator, moving-platform and map
 * collision, a splash on entering water, and speed evolution. It then ends the fall on landing,
 * when a monster leaves the map, or when a player catches something through CheckClimb. For
 * players it tracks a quick fall, entered once vertical speed drops below MAX_FALL_SPEED. That
 * switches the JumpDown variant, enters the camera's quick-fall mode and, on landing, queues a
 * skill. Otherwise landing may queue a squat or land behavior. OnEnd restores ghosting,
 * stayStateDelta and the camera mode.
 */
using UnityEngine;

namespace Scene
{
    class BhvFall : BaseBehavior
    {
        private BaseLgcActor lgcActor;
        private LgcPlayer player;
        private bool needLand;
        private int time;
        private bool addCheckCornerTime;
        private int ghostDelta;
        private bool waitSetAction = false;
        private bool isQuick = false;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            lgcActor = this.element as BaseLgcActor;
            player = this.element as LgcPlayer;
            // When the fall follows a BhvJump, CheckClimb's second and third arguments are true
            // from the start. Otherwise the second turns true only after 450 of falling, and the
            // third stays false.
            addCheckCornerTime = !(lastBehavior is BhvJump);
            waitSetAction = false;
            isQuick = false;
            if (this.element.EType == ElementType.Player)
            {
                isQuick = player.speed.y < Cfgglobal.MAX_FALL_SPEED;
                if (isQuick)
                {
                    this.element.SetAction(ActionType.JumpDown, 10);
                    Singleton<CameraMgr>.Instance.enterQuickFall();
                }
                else if (this.element.actionType == ActionType.JumpAir)
                {
                    // During JumpAir, JumpDown is held back until the current animation plays its
                    // last sprite; see the end of OnUpdate.
                    waitSetAction = true;
                }
                else
                {
                    this.element.SetAction(ActionType.JumpDown, 0);
                }
            }
            needLand = false;
            time = 0;
            ghostDelta = player == null ? 0 : player.cfg.ghost[6];
            if (player != null)
            {
                player.genGhost = ghostDelta > 0;
                player.stayStateDelta = 100000;
                int fullEnergy = player.fullJumpEnergy;
                // Full jump energy drops by one when the fall starts, for example 2 of 2 becomes
                // 1. Lower values are kept.
                player.jumpEnergy = player.jumpEnergy == fullEnergy ? fullEnergy - 1 : player.jumpEnergy;
            }
        }
        protected override void OnEnd()
        {
            if (player != null)
            {
                player.genGhost = false;
                player.stayStateDelta = 1000;
            }
            if (isQuick)
            {
                Singleton<CameraMgr>.Instance.quitQuickFall();
            }
        }
        public override void OnRecycle()
        {
            base.OnRecycle();
            lgcActor = null;
            player = null;
        }

        protected override void OnUpdate(int delta)
        {
            if (finished)
            {
                return;
            }
            this.time += delta;
            VInt2 oldPos = this.element.pos;
            VInt2 newPos = this.element.GetInertancePos(delta);
            Singleton<LogicScene>.Instance.CheckCollideElevator(oldPos, newPos, out newPos);
            Singleton<LogicScene>.Instance.CheckCollideMovePlatform(oldPos, newPos, out newPos);
            // Platforms are ignored while the player overlaps a block.
            bool ignorePlatform = player != null && Singleton<MapManager>.Instance.isBlock(player.pos, player.collideRect);
            // When the move collides while the actor is moving sideways and a wall is ahead,
            // horizontal speed is zeroed.
            if (Singleton<LogicScene>.Instance.CheckCollide(oldPos, this.element.collideRect, newPos, out newPos, ignorePlatform) && this.element.speed.x != 0 
                && lgcActor.ForwardIsWall())
            {
                (this.element as BaseLgcActor).speed.x = 0;
            }
            if((this.element is LgcMonster) ||(this.element is LgcPlayer))
            {
                var actor = (this.element as BaseLgcActor);
                VInt2 waterCollidePos;
                // The splash plays only when isInWater is not already set, so it does not repeat
                // while the actor stays in water.
                if(Singleton<MapManager>.Instance.isWater(newPos, this.element.collideRect, out waterCollidePos) && !actor.isInWater)
                {
                    actor.isInWater = true;
                    Singleton<WaterEffectMgr>.Instance.playWaterSplash(waterCollidePos, false);
                }
            }
            if (!isQuick && player != null)
            {
                isQuick = (player.speed.y < Cfgglobal.MAX_FALL_SPEED);
                if (isQuick)
                {
                    waitSetAction = false;
                    this.element.SetAction(ActionType.JumpDown, 10);
                    Singleton<CameraMgr>.Instance.enterQuickFall();
                }
            }
            this.element.pos = newPos;
            this.element.SpeedEvolution(delta);
            // needLand stays true once speed has reached MAX_FALL_SPEED or below during this fall.
            // On landing, it decides whether BhvLand is queued.
            needLand |= (this.element.speed.y <= Cfgglobal.MAX_FALL_SPEED);
                
            if(this.ghostDelta > 0)
            {
                ghostDelta -= delta;
                if(ghostDelta <= 0)
                {
                        // player is non-null here, because ghostDelta starts above 0 only for a
                        // player.
                        player.genGhost = false;
                    }
            }
            CheckFinish();
            if (player != null)
            {
                if (!finished)
                {
                    // A successful climb check ends the fall, and the method returns before the
                    // deferred JumpDown check.
                    finished = player.CheckClimb(true, !addCheckCornerTime || this.time > 450, !addCheckCornerTime, player.wantDir.y > 0);
                }
                if (!finished)
                {
                    player.ResetFaceByWant();
                }
                else
                    {
                    return;
                }
            }
            if (waitSetAction && element.playedLastSprite)
            {
                waitSetAction = false;
                this.element.SetAction(ActionType.JumpDown, 0);
            }
        }

        /// <summary>
        /// On landing, y speed is zeroed and the player's jump energy refilled. A quick fall then
        /// queues skill 999996. If no shield is wanted, down input queues BhvSquatIdle, or needLand
        /// with no horizontal input queues BhvLand. Otherwise nothing is queued here.
        /// </summary>
        private void CheckFinish()
        {
            //地面？
            if (lgcActor.IsLanding())
            {
                this.element.speed.y = 0;
                if (this.element is LgcPlayer)
                {
                    var player = this.element as LgcPlayer;
                    player.jumpEnergy = player.fullJumpEnergy;
                    if (isQuick)
                    {
                        var useSkillBehavior = BaseBehavior.Create<BhvUseSkill>(this.element);
                        useSkillBehavior.Set(999996, 0, 0, 0, null);
                        this.element.SetNextBehavior(useSkillBehavior);
                    }
                    else if (player.wantShield == 0)
                    {
                        if (player.wantDir.y == -1)
                        {
                            var behavior = BaseBehavior.Create<BhvSquatIdle>(this.element);
                            this.element.SetNextBehavior(behavior);
                        }
                        else if (needLand && player.wantDir.x == 0)
                        {
                            var behavior = BaseBehavior.Create<BhvLand>(this.element);
                            this.element.SetNextBehavior(behavior);
                        }
                    }
                }
                finished = true;
                return;
            }
            //怪物掉落地图之外，直接移除
            if(this.element is LgcMonster && Singleton<MapMgr>.Instance.isOutRange(this.element.pos))
            {
                this.element.speed.y = 0;
                (this.element as LgcMonster).FallOut();
                finished = true;
                return;
            }
        }
    }
}
