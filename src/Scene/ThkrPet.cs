/*
 * Decides one pet's next input each think, keeping it near the player: beyond 30000 units it is
 * sent to the player's side, and without a target beyond patrol_dis it follows. Targets come from
 * perceiving the player's recent target, recent attacker or nearest monster; a freshly perceived
 * target is approached first, and later idle thinks try the skill lists in priority order. Moves
 * are queued as FLY inputs for flying pets and M_MOVE_START for ground pets.
 */
namespace Scene {
    internal sealed class ThkrPet : BaseThinker {
        private Cfgai cfg;
        private int targetElementId;
        private bool isRunToTarget;
        private long sqrPatrol_dis;

        private bool pause;
        private LogicScene logicScene;
        protected override void Init() {
            logicScene = Singleton<LogicScene>.Instance;
            finished = false;
            pause = false;
            targetElementId = 0;
            var element = logicScene.GetElement(elementId) as LgcPet;
            if (element == null) {
                finished = true;
                return;
            }
            cfg = Cfgai.Get(element.cfg.ai);
            if (cfg == null) {
                finished = true;
                return;
            }
            // Squared in long so distance checks need no square root and cannot overflow int.
            sqrPatrol_dis = (long)cfg.patrol_dis * cfg.patrol_dis;
        }

        public override void Think(float delta) {
            var puaseAiBehavior = Singleton<Brain>.Instance.puaseAiBehavior;
            // On entering the pause a single STOP_MOVE is queued and nothing else happens that
            // call.
            if (!pause && puaseAiBehavior) {
                pause = true;
                var input1 = LogicInput.Create();
                input1.elementId = elementId;
                input1.type = InputType.STOP_MOVE;
                logicScene.newFrame.AddInput(input1,false);
                return;
            }
            if (pause && !puaseAiBehavior) {
                pause = false;
            }
            if (pause) {
                return;
            }

            var self = logicScene.GetElement(elementId) as LgcPet;
            if (self == null) {
                finished = true;
                return;
            }

            // No decisions while a skill is playing.
            if (self.currBehavior is BhvUseSkill) {
                return;
            }
            var diffPos = self.pos - logicScene.self.pos;
            var sqrDis = diffPos.sqrMagnitudeLong;
            // 900000000 is 30000 squared: a pet that far from the player drops its target and
            // returns to the player's side.
            if (sqrDis > 900000000) {
                targetElementId = 0;
                var input = LogicInput.Create();
                input.elementId = self.id;
                input.type = InputType.GO_PLAYER_SIDE;
                logicScene.newFrame.AddInput(input,false);
                return;
            }

            isRunToTarget = false;
            var target = targetElementId == 0 ? null : logicScene.GetElement(targetElementId);
            if (target == null) {
                targetElementId = 0;
            } else {
                diffPos = target.pos - logicScene.self.pos;
                var targetSqrDis = diffPos.sqrMagnitudeLong;
                // The target's distance is measured from the player, not the pet, against the same
                // 30000 limit.
                if (targetSqrDis > 900000000) {
                    targetElementId = 0;
                }
            }
            if (targetElementId == 0 && cfg.perceive_type == 1) {
                PerceiveTarget(self);
                target = logicScene.GetElement(targetElementId);
                // A newly perceived target skips the skill lists this call and is approached
                // first.
                isRunToTarget = targetElementId != 0;
            }
            if (targetElementId == 0 && sqrDis > sqrPatrol_dis) {
                FollowPlayer(self);
                return;
            }
            if (!isRunToTarget) {
                if (targetElementId != 0 && self.currBehavior is BhvIdle) {
                    if (target == null || ((BaseLgcActor)target).GetAttr((int)AttrType.HP) <= 0) {
                        targetElementId = 0;
                    } else if (DoBuffChooseSkill(cfg.buff_priority_skill, cfg.buff, self, target, !self.isFlyActor)) {
                        targetElementId = 0;
                    } else if (DoSequenceSkill(cfg.high_priority_skill, self, target, !self.isFlyActor)) {
                        targetElementId = 0;
                    } else if (DoWeightPrioritySkill(cfg.weight_priority_skill, cfg.weight, self, target, !self.isFlyActor)) {
                        targetElementId = 0;
                    } else if (DoSequenceSkill(cfg.low_priority_skill, self, target, !self.isFlyActor)) {
                        targetElementId = 0;
                    } else if (cfg.default_behavior == 1) {
                        isRunToTarget = true;
                    }
                }
            }
            
            if (isRunToTarget) {
                var pos = self.pos;
                var targetPos = target.pos;
                var collideRect = self.collideRect;
                // Standing point on the pet's side at track_dis[0] plus the half widths, raised by
                // half the target's height.
                targetPos += (pos.x > targetPos.x ? VInt2.right : VInt2.left) * (cfg.track_dis[0] + (collideRect.x + target.collideRect.x) / 2) + VInt2.up * target.collideRect.y / 2;
                var isBlock = Singleton<MapManager>.Instance.isBlock(targetPos, collideRect);
                // If that point is blocked, offsets of 2000*i are tried up, down, right, then left
                // for i 0..4 (i=0 retries the point itself); an unblocked start sets i to 5 and
                // skips the search. With no free point the blocked one is kept.
                for (int i = isBlock ? 0 : 5; i < 5; i++) {
                    var offset = VInt2.up * i * 2000;
                    var tempPos = targetPos + offset;
                    if (!Singleton<MapManager>.Instance.isBlock(tempPos, collideRect)) {
                        targetPos = tempPos;
                        break;
                    }
                    tempPos = targetPos - offset;
                    if (!Singleton<MapManager>.Instance.isBlock(tempPos, collideRect)) {
                        targetPos = tempPos;
                        break;
                    }
                    offset = VInt2.right * i * 2000;
                    tempPos = targetPos + offset;
                    if (!Singleton<MapManager>.Instance.isBlock(tempPos, collideRect)) {
                        targetPos = tempPos;
                        break;
                    }
                    tempPos = targetPos - offset;
                    if (!Singleton<MapManager>.Instance.isBlock(tempPos, collideRect)) {
                        targetPos = tempPos;
                        break;
                    }
                }
                // Within 1000 units of the point the pet issues no move.
                if ((pos - targetPos).sqrMagnitudeLong < 1000000) {
                    return;
                }
                GoPoint(self, targetPos);
                return;
            }
            if (targetElementId == 0) {
                FollowPlayer(self);
            }
        }

        private void FollowPlayer(LgcPet src) {
            // Only idle, flying or moving pets are redirected; others keep their current behavior.
            if (src.currBehavior is BhvIdle or BhvFly or BhvMove_M) {
                var toPos = logicScene.self.pos;
                toPos += src.bornOffset;
                if (!src.isFlyActor) {
                    // Ground pets clip the goal against the map along the path from the player to
                    // it.
                    Singleton<MapManager>.Instance.CheckCollide(logicScene.self.pos, src.collideRect, toPos, out toPos, false);
                }
                // No move within 3000 of the goal (9000000 squared).
                if ((toPos - src.pos).sqrMagnitudeLong < 9000000) {
                    return;
                }
                GoPoint(src, toPos);
            }
        }
        private void GoPoint(LgcPet src, VInt2 pos) {
            if (src.isFlyActor) {
                var input = LogicInput.Create();
                input.elementId = src.id;
                input.type = InputType.FLY;
                input.vec2 = pos;
                logicScene.newFrame.AddInput(input,false);
            } else {
                var input = LogicInput.Create();
                input.elementId = src.id;
                input.type = InputType.M_MOVE_START;
                input.param = 0;
                input.vec2 = pos;
                Singleton<LogicScene>.Instance.newFrame.AddInput(input,false);
            }
        }

        /// <summary>
        /// Candidates in order: the player's last skill target, the last actor that attacked the
        /// player, then the monster nearest the player; each must be a monster, awake and within
        /// perceive_dis of the pet, and the first two must also be alive.
        /// </summary>
        private void PerceiveTarget(LgcPet src) {
            if (targetElementId != 0) {
                return;
            }
            var target = logicScene.GetElement(logicScene.self.lastSkillTarget) as LgcMonster;
            if (target != null && (target.currBehavior is not BhvSleep_M) && target.GetAttr((int)AttrType.HP) > 0) {
                var diffPos = target.pos - src.pos;
                if (diffPos.magnitude <= cfg.perceive_dis) {
                    targetElementId = target.id;
                    return;
                }
            }
            target = logicScene.GetElement(logicScene.self.lastAtkMeActor) as LgcMonster;
            if (target != null && (target.currBehavior is not BhvSleep_M) && target.GetAttr((int)AttrType.HP) > 0) {
                var diffPos = target.pos - src.pos;
                if (diffPos.magnitude <= cfg.perceive_dis) {
                    targetElementId = target.id;
                    return;
                }
            }
            target = logicScene.GetNearestMonster(logicScene.self, int.MaxValue, false);
            if (target != null && (target.currBehavior is not BhvSleep_M)) {
                var diffPos = target.pos - src.pos;
                if (diffPos.magnitude <= cfg.perceive_dis) {
                    targetElementId = target.id;
                }
            }
        }
    }
}
