/*
 * AI for flying monsters, run by Brain on each think pass. Think handles the pause flag, removal
 * and death with a timed revive, then casts the monster's passive skill once. After that it keeps
 * or drops a target by distance, acquires one by perception or by being hit, and tries the
 * configured skill lists in priority order. When no skill fires it flies toward a standoff point
 * beside and above the target, and with no target it patrols back and forth with FLY inputs. All
 * movement and skills are queued as LogicInput commands.
 */
using UnityEngine;

namespace Scene
{
    ///<summary>飞行怪思维</summary>
    sealed class ThkrFlyMonster : BaseThinker
    {
        Cfgai cfg;

        int patrolDelta;

        int targetElementId;

        float waitReviveDelta;

        bool isRunToTarget;

        long sqrTrack_disMax;

        bool pause;

        bool hasPassiveSkill;
        
        protected override void Init()
        {
            finished = false;
            pause = false;
            hasPassiveSkill = false;
            targetElementId = 0;
            LgcMonster selfData = LogicScene.Instance.GetElement(elementId) as LgcMonster;
            if (selfData == null)
            {
                finished = true;
                return;
            }

            cfg = Cfgai.Get(selfData.cfg.ai);
            if (cfg == null)
            {
                finished = true;
                return;
            }
            // The squared leash distance is computed in long because squaring a large track_dis[2]
            // can overflow int. For example, 50000 squared is 2.5 billion.
            sqrTrack_disMax = (long)cfg.track_dis[2] * (long)cfg.track_dis[2];
        }

        public override void Think(float delta)
        {
            LogicScene logicScene = LogicScene.Instance;
            bool pauseAi = Brain.Instance.puaseAiBehavior;
            // STOP_MOVE is sent once, when pausing starts. While the flag stays set, Think returns
            // through the pause check below.
            if (!pause && pauseAi)
            {
                pause = true;
                LogicInput input = LogicInput.Create();
                input.elementId = elementId;
                input.type = InputType.STOP_MOVE;
                logicScene.newFrame.AddInput(input);
                return;
            }
            if (pause && !pauseAi)
            {
                pause = false;
            }
            if (pause || LogicFrame.pauseInput) return;

            LgcMonster selfData = logicScene.GetElement(elementId) as LgcMonster;
            if (selfData == null)
            {
                finished = true;
                return;
            }

            // Does nothing on frames the element is not ticking, while state is 1, or while
            // taskShow is false.
            if (!selfData.tickThisFrame || selfData.state == 1 || !selfData.taskShow) return;

            int hp = selfData.GetAttr(1);
            if (hp > 0)
            {
                waitReviveDelta = 0;
            }
            else
            {
                // Dead monsters with an auto-disappear time end this thinker and are not revived
                // by it.
                if (selfData.autoDisappearTime != 0)
                {
                    finished = true;
                    return;
                }
            }

            // waitReviveDelta is a millisecond countdown. 0 means no revive pending, -1 means
            // never revive, and a positive value means time left.
            if (waitReviveDelta == -1) return;
            if (waitReviveDelta > 0)
            {
                // delta is in seconds, so it is scaled to ms. A 3000 ms revive time at 0.295 s per
                // think runs out on the 11th decrement.
                waitReviveDelta -= delta * 1000;
                if (waitReviveDelta < 0)
                {
                    // A small positive value keeps the countdown going after REVIVE is sent, so
                    // the input is sent again a pass later if hp is still 0. Once hp is above 0,
                    // the countdown is reset to 0 above.
                    waitReviveDelta = 2;
                    LogicInput input = LogicInput.Create();
                    input.elementId = selfData.id;
                    input.type = InputType.REVIVE;
                    logicScene.newFrame.AddInput(input);
                }
                return;
            }
            if (hp <= 0)
            {
                // Revive time is read from the scene table at index cfg.type - 4. A table value of
                // 0 becomes -1, which means no revive.
                waitReviveDelta = logicScene.arrReviveTime[selfData.cfg.type - 4];
                waitReviveDelta = waitReviveDelta == 0 ? -1 : waitReviveDelta;
                return;
            }

            if (selfData.currBehavior is BhvSleep_M || selfData.currBehavior is BhvAwake) return;

            if (!hasPassiveSkill)
            {
                hasPassiveSkill = true;
                // The passive skill is queued once, on the first live think after Init, and takes
                // up that whole pass.
                DoPassiveSkill();
                return;
            }

            BaseLgcElement target = logicScene.GetElement(targetElementId);
            // A target that no longer exists or has moved past the track_dis[2] leash is dropped.
            if (target == null)
            {
                targetElementId = 0;
            }
            else if ((target.pos - selfData.pos).sqrMagnitudeLong > sqrTrack_disMax)
            {
                targetElementId = 0;
            }
            if (targetElementId == 0 && cfg.perceive_type == 1)
            {
                PerceiveTarget(selfData);
                target = logicScene.GetElement(targetElementId);
            }
            else if (targetElementId == 0 && selfData.playerHitMeDelta > 0)
            {
                targetElementId = logicScene.self.id;
                target = logicScene.GetElement(targetElementId);
            }

            isRunToTarget = false;
            bool blocked = false;
            if (targetElementId != 0)
            {
                // Decisions are made only while idling or flying, so skills and behaviours already
                // in progress are not interrupted.
                if (selfData.currBehavior is BhvIdle || selfData.currBehavior is BhvFly)
                {
                    blocked = MapManager.Instance.isBlock(selfData.pos, VInt2.one);
                    if (blocked)
                    {
                        // When embedded in a block, the monster moves toward the target unless it
                        // is already flying, and it skips the skill checks.
                        isRunToTarget = !(selfData.currBehavior is BhvFly);
                    }
                    else if (target == null || (target as BaseLgcActor).GetAttr(1) <= 0)
                    {
                        targetElementId = 0;
                    }
                    else if (!DoBuffChooseSkill(cfg.buff_priority_skill, cfg.buff, selfData, target)
                        && !DoSequenceSkill(cfg.high_priority_skill, selfData, target)
                        && !DoWeightPrioritySkill(cfg.weight_priority_skill, cfg.weight, selfData, target)
                        && !DoSequenceSkill(cfg.low_priority_skill, selfData, target)
                        && cfg.default_behavior == 1)
                    {
                        // Only when none of the four skill lists queued a skill and
                        // default_behavior is 1 does the monster chase.
                        isRunToTarget = true;
                    }
                }
            }

            if (isRunToTarget)
            {
                VInt2 myPos = selfData.pos;
                VInt2 targetPos = target.pos;
                if ((myPos - targetPos).sqrMagnitudeLong < sqrTrack_disMax)
                {
                    // Example: collide widths 400 and 600 give collideSumX 500, and x positions
                    // 3000 and 1000 give a gap of 2000 - 500 = 1500. The monster hovers at least
                    // 500, or the height difference of the two colliders, above the target's y.
                    int collideSumX = (selfData.collideRect.x + target.collideRect.x) / 2;
                    int mgntudeX = Mathf.Abs(myPos.x - targetPos.x) - collideSumX;
                    int offsetY = Mathf.Max(500, target.collideRect.y - selfData.collideRect.y);
                    int mgntudeY = Mathf.Abs(myPos.y - (targetPos.y + offsetY));
                    int avgTrackDis = (cfg.track_dis[0] + cfg.track_dis[1]) / 2;
                    // A monster already within [track_dis[0], track_dis[1]] horizontally and close
                    // enough vertically stays where it is. A blocked monster always picks a new
                    // point.
                    if (blocked || !(mgntudeX >= cfg.track_dis[0] && mgntudeX <= cfg.track_dis[1] && mgntudeY <= Mathf.Max(500, avgTrackDis)))//解除Block强制继续追踪
                    {
                        // The standoff point is on the side of the target the monster is already
                        // on, avgTrackDis + collideSumX away and offsetY up. It is clipped by a
                        // collision sweep from the target's position.
                        VInt2 newPos = targetPos + (myPos.x > targetPos.x ? VInt2.right : VInt2.left) * (avgTrackDis + collideSumX) + VInt2.up * offsetY;
                        MapManager.Instance.CheckCollide(targetPos, selfData.collideRect, newPos, out newPos, false);
                        // Moves shorter than about 387 units (squared length under 150000) are
                        // skipped.
                        if ((myPos - newPos).sqrMagnitude < 150000)
                        {
                            return;
                        }
                        LogicInput input = LogicInput.Create();
                        input.elementId = selfData.id;
                        input.type = InputType.FLY;
                        input.vec2 = newPos;
                        logicScene.newFrame.AddInput(input);
                        return;
                    }
                }
                else
                {
                    targetElementId = 0;
                    Patrol(selfData);
                }
            }
            else
            {
                Patrol(selfData);
            }
        }

        private void Patrol(LgcMonster src)
        {
            if (src.currBehavior is BhvIdle)
            {
                // patrolDelta counts think passes, not seconds.
                patrolDelta--;
                if (patrolDelta <= 0)
                {
                    // A patrol_delta of 2 gives a wait of 6 to 10 passes. The timer resets before
                    // the patrol_dis check, so a monster with no patrol distance still only
                    // retries on this cycle.
                    patrolDelta = cfg.patrol_delta * 3 + UnityEngine.Random.Range(0, 1000) % 5;

                    int patrolDis = cfg.patrol_dis;
                    if (patrolDis <= 0) return;
                    VInt2 newPos = src.pos;
                    // The step goes against the facing direction: a monster facing right moves
                    // left by patrol_dis.
                    newPos.x += src.faceRight ? -patrolDis : patrolDis;
                    VInt2 oldPos = src.pos;
                    MapManager.Instance.CheckCollide(oldPos, src.collideRect, newPos, out newPos, false);
                    // Steps that collision cuts below 1000 units (squared under 1,000,000) are
                    // dropped.
                    if ((oldPos - newPos).sqrMagnitude < 1000000)
                    {
                        return;
                    }
                    GoPoint(src, newPos);
                }
            }
        }

        private void GoPoint(LgcMonster src, VInt2 pos)
        {
            LogicInput input = LogicInput.Create();
            input.elementId = src.id;
            input.type = InputType.FLY;
            input.vec2 = pos;
            LogicScene.Instance.newFrame.AddInput(input);
        }

        private void PerceiveTarget(LgcMonster src)
        {
            if (targetElementId != 0) return;
            // Only the local player can be perceived, and only while alive and within
            // perceive_dis.
            BaseLgcActor target = LogicScene.Instance.self;
            if (target.GetAttr(1) <= 0) return;
            VInt2 diff = target.pos - src.pos;
            if ((float)diff.magnitude > cfg.perceive_dis) return;

            VInt2 origin = src.pos + VInt2.up * src.collideRect.y / 2;
            VInt2 direction = target.pos + VInt2.up * target.collideRect.y / 2;
            VInt2 collidePos;
            // The check runs from the monster's mid-height to the player's mid-height with a 1x1
            // box. If it returns true while the monster is not embedded, no target is taken. An
            // embedded monster skips the check and always targets the player.
            if (!MapManager.Instance.isBlock(src.pos, src.collideRect) && LogicScene.Instance.CheckCollide(origin, VInt2.one, direction, out collidePos, false)) return;
            targetElementId = target.id;
        }
    }
}
