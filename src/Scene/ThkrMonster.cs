/*
 * Decides one monster's next input each think: calls are throttled by a random skip count, and a
 * global AI pause sends one stop-move on entry. Dead monsters count down a revive time, then
 * request revival; live ones cast their passive skill once, keep or acquire a target, try the
 * configured skill lists in priority order, and otherwise approach a standing distance or patrol.
 * Every action is queued as an input on the scene's new frame, while targetElementId, patrolDelta
 * and the revive timer carry state between calls.
 */
using UnityEngine;

namespace Scene {
    internal sealed class ThkrMonster : BaseThinker {
        private Cfgai cfg;
        private int patrolDelta;
        private int dazeDelta;
        private int targetElementId;
        private float waitReviveDelta;
        private bool isRunToTarget;
        /// <summary>
        /// Squared maximum tracking distance track_dis[2], computed in long so large configured
        /// distances do not overflow.
        /// </summary>
        private long sqrTrack_disMax;

        private bool pause;
        private bool hasPassiveSkill;
        protected override void Init() {
            finished = false;
            pause = false;
            hasPassiveSkill = false;
            targetElementId = 0;
            var element = Singleton<LogicScene>.Instance.GetElement(elementId) as LgcMonster;
            if (element == null) {
                finished = true;
                return;
            }
            cfg = Cfgai.Get(element.cfg.ai);
            if (cfg == null) {
                finished = true;
                return;
            }
            sqrTrack_disMax = (long)cfg.track_dis[2]  * cfg.track_dis[2];
        }

        public override void Think(float delta) {
            // Skips 0 to 3 think calls at random between decisions so monsters do not all act in
            // the same call; while waiting to revive the skip is 0.
            dazeDelta--;
            if (dazeDelta > 0) {
                return;
            }
            dazeDelta = waitReviveDelta > 0 ? 0 : Random.Range(0, 1000) % 4;

            var scene = Singleton<LogicScene>.Instance;
            var puaseAiBehavior = Singleton<Brain>.Instance.puaseAiBehavior;
            LogicInput input;
            // STOP_MOVE is queued only on the transition into the pause, not on every paused call.
            if (!pause && puaseAiBehavior) {
                pause = true;
                input = LogicInput.Create();
                input.elementId = elementId;
                input.type = InputType.STOP_MOVE;
                scene.newFrame.AddInput(input,false);
            } else if (pause && !puaseAiBehavior) {
                pause = false;
            }
            if (pause || LogicFrame.pauseInput) {
                return;
            }

            var self = Singleton<LogicScene>.Instance.GetElement(elementId) as LgcMonster;
            if (self == null) {
                finished = true;
                return;
            }
            // NPCs, hidden or not-ticking monsters keep their state but do nothing; this check
            // runs after the pause handling so the pause flag still tracks the global switch.
            if (!self.tickThisFrame || self.state == (int)(MonsterState.NPC) || !self.taskShow) {
                return;
            }

            // waitReviveDelta is 0 when alive or not waiting, -1 when this type never revives, and
            // otherwise the remaining wait, counted down by delta times 1000.
            var hp = self.GetAttr((int)AttrType.HP);
            if (hp > 0) {
                waitReviveDelta = 0;
            }
            if (waitReviveDelta == -1) {
                return;
            }
            if (waitReviveDelta > 0) {
                // On expiry REVIVE is queued and the wait set to 2, so the next think expires
                // again and requeues REVIVE until HP above zero resets the wait.
                waitReviveDelta -= delta * 1000;
                if (waitReviveDelta < 0) {
                    waitReviveDelta = 2;
                    input = LogicInput.Create();
                    input.elementId = self.id;
                    input.type = InputType.REVIVE;
                    scene.newFrame.AddInput(input,false);
                }
                return;
            }
            if (hp <= 0) {
                // Revive times are indexed by monster type minus 4; a zero entry becomes -1, so
                // the monster never requests revival.
                waitReviveDelta = scene.arrReviveTime[self.cfg.type - 4];
                waitReviveDelta = waitReviveDelta == 0 ? -1 : waitReviveDelta;
                return;
            }
            if (self.currBehavior is BhvSleep_M || self.currBehavior is BhvAwake) {
                return;
            }

            // The first active think only casts passive skills and returns.
            if (!hasPassiveSkill) {
                hasPassiveSkill = true;
                DoPassiveSkill();
                return;
            }

            // A kept target is dropped when it is gone or a 1x1 probe between the two bodies'
            // mid-heights collides; without a target, perception or a recent player hit picks one.
            if (targetElementId != 0) {
                var target = scene.GetElement(targetElementId);
                var from = self.pos + VInt2.up * self.collideRect.y / 2;
                var to = target == null ? VInt2.zero : target.pos + VInt2.up * target.collideRect.y / 2;
                if (target == null || scene.CheckCollide(from, VInt2.one, to, out var _)) {
                    targetElementId = 0;
                }
            } else if (targetElementId == 0 && cfg.perceive_type == 1) {
                PerceiveTarget(self);
            } else if (targetElementId == 0 && self.playerHitMeDelta > 0) {
                targetElementId = scene.self.id;
            }


            isRunToTarget = false;
            if (targetElementId != 0 && (self.currBehavior is BhvIdle || self.currBehavior is BhvMove)) {
                var target = scene.GetElement(targetElementId);
                if (target?.pos - self.pos is VInt2 diff) {
                    var sqrDis = diff.sqrMagnitudeLong;
                    // A target beyond track_dis[2] counts as lost.
                    if (sqrDis > sqrTrack_disMax) {
                        target = null;
                    }
                }
                if (target == null || ((BaseLgcActor)target).GetAttr((int)AttrType.HP) <= 0) {
                    targetElementId = 0;
                } else if (!DoBuffChooseSkill(cfg.buff_priority_skill, cfg.buff, self, target, true))
                if (!DoSequenceSkill(cfg.high_priority_skill, self, target, true))
                if (!DoWeightPrioritySkill(cfg.weight_priority_skill, cfg.weight, self, target, true))
                if (!DoSequenceSkill(cfg.low_priority_skill, self, target, true)) {
                    if (cfg.default_behavior == 1) {
                        isRunToTarget = true;
                    }
                }
            }
            
            if (isRunToTarget && (self.currBehavior is BhvIdle || self.currBehavior is BhvMove_M)) {
                var target = scene.GetElement(targetElementId);
                var pos = self.pos;
                var targetPos = target.pos;
                // run_dis is the gap between body edges, e.g. widths 1000 and 1000 with centers
                // 6000 apart give 5000; inside track_dis[0]..[1] the monster holds still.
                var collideOffsetX = (self.collideRect.x + target.collideRect.x) / 2;
                var run_dis = Mathf.Abs(pos.x - targetPos.x) - collideOffsetX;
                if (!(run_dis >= cfg.track_dis[0] && run_dis <= cfg.track_dis[1])) {
                    //怪物需要接近玩家
                    if (pos.x < targetPos.x == self.faceRight && self.ForwardWillFall()) {
                        if (self.cfg.jump_speed == 0) {
                            //0跳跃速度的怪物，无法攻击到在它下方的玩家，无法解决寻路问题，只能巡逻
                            Patrol(self);
                            return;
                        } else {
                            //算了，先让他们跳吧。跳得高，就有可能会跳到玩家上方，看着也有些“攻击性”
                            input = LogicInput.Create();
                            input.elementId = self.id;
                            input.type = InputType.JUMP_START;
                            scene.newFrame.AddInput(input,false);
                        }
                        return;
                    }
                    // Holds when the monster is above the target or less than 3000 below it.
                    if (pos.y > targetPos.y - 3000) {
                        //计算出玩家位置的左边或右边离追踪范围中间距离最近门口位置
                        var disMidlle = (cfg.track_dis[0] + cfg.track_dis[1]) / 2;
                        disMidlle += collideOffsetX;
                        var doorPos = new VInt2(pos.x > targetPos.x ? targetPos.x + disMidlle : targetPos.x - disMidlle, pos.y);
                        if (!scene.CheckCollide(pos, self.collideRect, doorPos, out doorPos)) {
                            //去目标门口
                            GoPoint(self, targetElementId, disMidlle, VInt2.zero);
                            return;
                        } else {
                            //目标门口有障碍物，备用方案：在边界范围巡逻
                            Patrol(self);
                            return;
                        }
                    } else {//怪物与玩家不在同一平面上，怪物去平台上方范围巡逻
                        Patrol(self);
                        return;
                    }
                } else {
                    return;
                }
            }
            Patrol(self);
        }

        private void Patrol(LgcMonster src) {
            if (src.currBehavior is BhvIdle) {
                patrolDelta--;
                if (patrolDelta <= 0) {
                    // Patrol waits patrol_delta * 3 plus 0 to 4 idle thinks; the delay resets even
                    // when patrol_dis is not positive.
                    patrolDelta = cfg.patrol_delta * 3 + Random.Range(0, 1000) % 5;
                    var dis = cfg.patrol_dis;
                    if (dis <= 0) {
                        return;
                    }
                    var toPos = src.pos;
                    // Walks patrol_dis opposite to the current facing.
                    toPos.x += src.faceRight ? -dis : dis;
                    GoPoint(src, 0, 0, toPos);
                }
            }
        }

        private void GoPoint(LgcMonster src, int targetId, int targetDis, VInt2 pos) {
            var input = LogicInput.Create();
            input.elementId = src.id;
            input.type = InputType.M_MOVE_START;
            // Chasing passes the target id and standing distance with a zero point; patrol passes
            // id 0 and a map point.
            input.param = targetId;
            input.arrSize = targetDis;
            input.vec2 = pos;
            Singleton<LogicScene>.Instance.newFrame.AddInput(input,false);
        }

        private void PerceiveTarget(LgcMonster src) {
            if (targetElementId != 0) {
                return;
            }
            var player = Singleton<LogicScene>.Instance.self;
            var hp = player.GetAttr((int)AttrType.HP);
            if (hp <= 0) {
                return;
            }
            var diffPos = player.pos - src.pos;
            // The player is taken only if alive, within perceive_dis, and unblocked for a 1x1
            // probe between mid-heights.
            if (diffPos.magnitude > cfg.perceive_dis) {
                return;
            }
            var from = src.pos + VInt2.up * src.collideRect.y / 2;
            var to = player.pos + VInt2.up * player.collideRect.y / 2;
            if (Singleton<LogicScene>.Instance.CheckCollide(from, VInt2.one, to, out var _)) {
                return;
            }
            targetElementId = player.id;
        }
    }
}
