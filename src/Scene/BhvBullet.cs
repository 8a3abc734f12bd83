/*
 * Drives one bullet per frame: OnUpdate strips the previous wave offset, takes the inertial next
 * position and adds the new offset, then DealMove clips the move against doors, traps, walls,
 * elevators and moving platforms and updates speed. With the rectangle spanning old and new
 * position, CheckFightBack may hand an enemy bullet to the player; otherwise DealFlySkill hits
 * actors and DealFinish hits buildings and applies the disappear rule. Two parallel lists of hit
 * ids and remaining cooldowns are shared by both. A finishing bullet may fire an end effect, area
 * skill and summon, then is removed or switches to a stop behavior.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Scene {
    /// <summary>
    /// 子弹行为
    /// </summary>
    internal class BhvBullet : BaseBehavior {
        private LgcBullet lgcBullet;
        private Cfgbullet cfgbullet;
        private int time;
        /// <summary>
        /// Ids already hit; listHasCollideDelta holds each entry's remaining cooldown at the same
        /// index, so both lists are always added to and removed from together.
        /// </summary>
        List<int> listHasCollide = new List<int>();
        List<int> listHasCollideDelta = new List<int>();
        private bool ballMoveEnd;
        private int collideActorNum;

        private bool useWave;
        private int waveAngle;
        /// <summary>
        /// Leftover thousandths of a degree carried between frames so slow wave and orbit speeds
        /// still advance.
        /// </summary>
        private int waveRemainder;
        private int circleRemainder;
        private VInt2 waveOffset;
        protected override void OnStart(BaseBehavior lastBehavior) {
            lgcBullet = element as LgcBullet;
            cfgbullet = lgcBullet.cfgbullet;
            lgcBullet.SetAction(ActionType.Idle,cfgbullet.animat_id, true);
            ballMoveEnd = false;
            collideActorNum = 0;
            // Waves apply only to motion types below 3 and need start angle, amplitude and angular
            // speed in wave[0..2].
            useWave = cfgbullet.motion < 3 && cfgbullet.wave.Length >= 3;
            waveRemainder = circleRemainder = 0;
            if (useWave) {
                waveAngle = cfgbullet.wave[0];
                waveOffset.x = 0;
                // The oscillation is vertical only: the table entry's x component for the angle,
                // times the amplitude wave[1], divided by 1000.
                waveOffset.y = VInt2ForwardTable.forward_table[waveAngle].x * cfgbullet.wave[1] / 1000;
            } else {
                waveAngle = 0;
                waveOffset = VInt2.zero;
            }
        }

        protected override void OnUpdate(int delta) {
            time += delta;

            var oldPos = element.pos;
            if (useWave) {
                // The old offset is removed first so inertial motion follows the unwaved base path
                // and offsets never accumulate.
                element.pos -= waveOffset;
            }
            var inertancePos = element.GetInertancePos(delta);
            if (useWave) {
                // Angular step in thousandths of a degree, e.g. wave[2]=150 and delta=33 give
                // 4950, adding 4 degrees and keeping 950, so the next such frame gives 5900 and
                // adds 5.
                var waveStep = cfgbullet.wave[2] * delta + waveRemainder;
                waveAngle += waveStep / 1000;
                waveRemainder = waveStep % 1000;
                waveAngle %= 360;
                waveOffset.y = VInt2ForwardTable.forward_table[waveAngle].x * cfgbullet.wave[1] / 1000;
                inertancePos += waveOffset;
            }
            if (Singleton<MapMgr>.Instance.isOutRange(inertancePos)) {
                finished = true;
                element.needRemove = true;
                return;
            }
            DealMove(delta,oldPos, inertancePos,out var collideDoor, out var collideTrap, out var collideWall);
            if (finished) {
                return;
            }

            var newPos = element.pos;
            // Built from both positions and the collide rect, and passed to every hit test this
            // frame.
            var rect = IntMath.GetVInt2Rect(oldPos, newPos, element.collideRect);
            // A reflected bullet skips actor hits and the finish check for this frame.
            if (CheckFightBack(oldPos, newPos, rect)) {
                return;
            }

            int collideNum = ballMoveEnd ? 0 : DealFlySkill(oldPos, newPos, rect,delta);
            collideActorNum += collideNum;

            DealFinish(collideDoor, collideTrap, collideWall,rect);

            // Timed bombs raise readyBomb once less than 1000 of life_time remains, e.g. life_time
            // 5000 sets it when time passes 4000.
            if (cfgbullet.disappear_type == 3 && !lgcBullet.readyBomb && cfgbullet.life_time - time < 1000) {
                lgcBullet.readyBomb = true;
            }
        }
        /// <summary>
        /// Returns true when a bullet not owned by the player or a pet reaches the player while the
        /// player faces it, holding a shield that can beat back or a skill with beatBack set; the
        /// bullet then passes to the player.
        /// </summary>
        private bool CheckFightBack(VInt2 oldPos, VInt2 newPos, VInt2Rect rect) {
            if (lgcBullet.ownerIsPlayerOrPet) {
                return false;
            }
            var player = Singleton<LogicScene>.Instance.self;
            // Direction of travel; a bullet moving right is faced only by a player looking left,
            // so equal values mean the player's back is turned.
            var isRight = oldPos.x <= newPos.x;
            if (isRight == player.faceRight) {
                return false;
            }
            // The path rectangle is anchored at whichever of the two positions lies further left.
            if (!IntMath.IsRectIntersect(isRight ? oldPos : newPos, rect, player.pos, player.collideRect)) {
                return false;
            }
            int fightBackRatio;
            if (player.currBehavior is BhvShield bs) {
                if (!bs.canBeatBack) {
                    return false;
                }
                fightBackRatio = bs.cfg.fight_back_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(player.cfg.type, RogueSkillAbility.SHIELD_FIGHT_BACK_RATIO)];
                bs.TriggerBeatBack(false);
            } else if (player.currBehavior is BhvUseSkill bu) {
                if (!bu.beatBack) {
                    return false;
                }
                fightBackRatio = bu.cfgskill.beat_back[2];
                Singleton<VfxUtil>.Instance.ShowVfx(bu.cfgskill.beat_back_vfx,null,player.pos.vec3,player.faceRight ? Vector3.one : new Vector3(-1,1,1),Vector3.zero,2,false,"effect");
            } else {
                return false;
            }
            // Horizontal speed is made non-negative and vertical speed reversed before ownership
            // passes to the player with the chosen ratio and last equipped skill.
            var damage = lgcBullet.speed;
            damage.x = damage.x < 0 ? -damage.x : damage.x;
            damage.y = -damage.y;
            lgcBullet.SetParam(player, lgcBullet.ownerId, damage, fightBackRatio,0, player.lastSkillEquipSid);
            ballMoveEnd = false;

            return true;
        }

        private void DealMove(int delta, VInt2 oldPos,VInt2 inertancePos,out bool collideDoor,out bool collideTrap,out bool collideWall) {
            
            // Motion 5 orbits the owner with no map collision, and ends once the owner is missing,
            // not an actor, or at zero HP.
            if (cfgbullet.motion == 5) {
                if (Singleton<LogicScene>.Instance.GetElement(lgcBullet.ownerId) is not BaseLgcActor targetActor || targetActor.GetFinalAttr((int)AttrType.HP) <= 0) {
                    collideDoor = collideTrap = collideWall = false;
                    finished = true;
                    element.needRemove = true;
                    return;
                }
                collideDoor = collideTrap = collideWall = false;

                // Same thousandths accumulation as the wave, with the bullet speed as angular
                // speed.
                var circleStep = delta * cfgbullet.speed + circleRemainder;
                lgcBullet.circleAngle += circleStep / 1000;
                circleRemainder = circleStep % 1000;
                var offset = VInt2ForwardTable.ForwardRotateNormalizeTo1000(lgcBullet.circleAngle);
                offset.NormalizeTo(lgcBullet.circleDis);
                offset += targetActor.pos + VInt2.up * 1800;
                lgcBullet.pos = offset;
                return;
            }
            var scene = Singleton<LogicScene>.Instance;
            var rect = element.collideRect;
            // Each check clips the previous result: door first, trap only without a door, wall
            // only without either, then elevator and platform always; doorPos ends as the position
            // after all clipping.
            collideDoor = scene.CheckCollideDoor(oldPos,rect,inertancePos,out var doorPos);
            collideTrap = !collideDoor && scene.CheckCollideTrap(oldPos,rect,doorPos,out doorPos);
            collideWall = !(collideDoor || collideTrap) && Singleton<MapManager>.Instance.CheckCollide(oldPos,rect,doorPos,out doorPos, element.speed.y > 0);
            var collideElevator = scene.CheckCollideElevator(oldPos,doorPos,out doorPos);
            var collideMovePlatform = scene.CheckCollideMovePlatform(oldPos,doorPos,out doorPos);

            if (cfgbullet.motion == 3) {//抛物线攻击
                var aimPos = lgcBullet.aimPos;
                if (element.speed.y < 0) {//下落
                    // A falling parabolic bullet bounces on a wall at or below the aim height, an
                    // elevator or a moving platform: horizontal speed stops and vertical speed
                    // reverses at half size, e.g. -20000 bounces to 10000, while a later -12000
                    // gives 6000, below 8000, so it comes to rest and stops hitting actors.
                    if (((collideWall && doorPos.y <= aimPos.y) || collideElevator || collideMovePlatform)) {
                        element.speed.x = 0;
                        element.speed.y = -element.speed.y / 2;
                        if (element.speed.y < 8000) {
                            ballMoveEnd = true;
                            element.speed.y = 0;
                        }
                    } else {
                        element.SpeedEvolution(delta);
                    }
                } else {//上升
                    element.SpeedEvolution(delta);
                }
                element.pos = doorPos;
            } else {
                element.SpeedEvolution(delta);
                element.pos = doorPos;
            }
        }

        /// <summary>
        /// 子弹飞行碰撞时触发效果
        /// </summary>
        private int DealFlySkill(VInt2 oldPos, VInt2 newPos, VInt2Rect rect,int delta) {
            // Returns how many actors were newly collected; this count feeds collide_num even when
            // there is no fly skill.
            var scene = Singleton<LogicScene>.Instance;

            // With a positive cooldown each entry ages by delta and is dropped at zero so that
            // target can be hit again, stepping the index back after removal; otherwise entries
            // stay and each target is hit once per bullet.
            if (cfgbullet.fly_skill_delta > 0) {
                for (int i = 0; i < listHasCollideDelta.Count; i++) {
                    listHasCollideDelta[i] -= delta;
                    if (listHasCollideDelta[i] <= 0) {
                        listHasCollide.RemoveAt(i);
                        listHasCollideDelta.RemoveAt(i);
                        i--;
                    }
                }
            }
            List<BaseLgcActor> results;
            // Targets are looked up only when a fly skill exists or the disappear type counts
            // actor hits (2, 5, 6).
            if (cfgbullet.fly_skill != 0 || cfgbullet.disappear_type == 2 || cfgbullet.disappear_type == 5 || cfgbullet.disappear_type == 6) {
                results = scene.GetBulletTarget(lgcBullet, oldPos, newPos, rect, int.MaxValue,listHasCollide);
            } else {
                return 0;
            }
            for (int i = 0; i < results.Count; i++) {
                listHasCollide.Add(results[i].id);
                listHasCollideDelta.Add(cfgbullet.fly_skill_delta);
            }
            if (results.Count > 0 && cfgbullet.fly_skill != 0) {
                bool anyExe = false;
                var sk = Cfgskill.Get(cfgbullet.fly_skill);
                var talent_sk = Cfgtalent_skill.Get(lgcBullet.talentSkillSid);
                for (int i = 0; i < results.Count; i++) {
                    var result = results[i];
                    // anyExe records whether any application took effect; camera shake and
                    // hit-stop run only then.
                    anyExe |= result.ApplySkill(lgcBullet, sk,talent_sk, lgcBullet.sacredAndTalentPercent, lgcBullet.damageRatio,lgcBullet.equipSid);
                    // Buffs and auras go only to targets still alive after the hit; the buff also
                    // needs aim_buff_odds at or above the random roll.
                    if (sk.aim_buff != 0 && result.GetAttr((int)AttrType.HP) > 0 && sk.aim_buff_odds >= LgcRandomNumber.Get()) {
                        result.AddBuff(sk.aim_buff, lgcBullet.ownerId, sk.hurt_type == 2, false, cfgbullet.fly_skill,lgcBullet.equipSid);
                    }
                    if(sk.aim_aura != 0 && result.GetAttr((int)AttrType.HP) > 0) {
                        result.AddAura(sk.aim_aura);
                    }
                }
                if (anyExe && sk.shake == 1) {
                    Singleton<CameraMgr>.Instance.shakeCamera(Vector2.one * 0.5f, 0.2f, 3, 0.1f, 45f);
                }
                if (anyExe && sk.hit_setback.Length >= 4) {
                    (Singleton<StateManager>.Instance.currState as SttWorld).SetTimeScale(sk.hit_setback[0] * 0.01f, sk.hit_setback[1] * 0.001f, sk.hit_setback[2] * 0.001f, sk.hit_setback[3] * 0.001f);
                }
            }
            return results.Count;
        }

        private void DealFinish(bool collideDoor, bool collideTrap, bool collideWall,VInt2Rect rect) {
            var scene = Singleton<LogicScene>.Instance;
            var ownerElement = scene.GetElement(lgcBullet.ownerId);
            // Player bullets also hit at most one building per frame, recorded in the actor
            // cooldown lists so it is not hit again while its entry lives.
            if (ownerElement?.EType == ElementType.Player) {//子弹技能群攻也能攻击建筑
                var result = scene.GetAttackBuilding(element, rect,listHasCollide);
                if (result != null) {
                    var sk = Cfgskill.Get(cfgbullet.fly_skill);
                    var talent_sk = Cfgtalent_skill.Get(lgcBullet.talentSkillSid);
                    result.ApplySkill(this.element, sk, talent_sk, 0, lgcBullet.damageRatio, lgcBullet.equipSid);
                    listHasCollide.Add(result.id);
                    listHasCollideDelta.Add(cfgbullet.fly_skill_delta);
                }
            }

            var collideMapBlock = collideDoor || collideTrap || collideWall;
            if (cfgbullet.motion <= 3 && collideMapBlock && element.speed.x != 0) {
                element.speed.x = 0;
            }
            // Boomerangs end only at state 3. Otherwise types 1 and 4 end on a map block, 2 on a
            // block or collide_num actor hits, 3 at life_time, 5 at hits or life_time, 6 at any of
            // these; e.g. type 2 with collide_num 3 ends after hits of 2 then 1. Other types never
            // finish here.
            if (lgcBullet.boomerangState > 0) {
                finished = lgcBullet.boomerangState == 3;
            } else if (cfgbullet.disappear_type == 1 || cfgbullet.disappear_type == 4) {
                finished = collideMapBlock;
            } else if(cfgbullet.disappear_type == 2) {
                finished = collideMapBlock || (collideActorNum >= cfgbullet.collide_num);
            } else if (cfgbullet.disappear_type == 3) {
                finished = time >= cfgbullet.life_time;
            } else if (cfgbullet.disappear_type == 5) {
                finished = collideActorNum >= cfgbullet.collide_num || time >= cfgbullet.life_time;
            } else if (cfgbullet.disappear_type == 6) {
                finished = collideMapBlock || collideActorNum >= cfgbullet.collide_num || time >= cfgbullet.life_time;
            }

            if (finished) {
                if (lgcBullet.showSelf && !string.IsNullOrEmpty(cfgbullet.end_vfx)) {
                    Singleton<VfxUtil>.Instance.ShowVfx(cfgbullet.end_vfx, null,lgcBullet.pos.vec3, lgcBullet.faceRight ? Vector3.one : BaseRdrElement.faceLeftScale, Vector3.zero, 5);
                }
                {
                    if (cfgbullet.end_skill != 0) {
                        bool anyExe = false;
                        // Hits every nearby enemy within end_radius, with the same buff, aura,
                        // shake and hit-stop rules as the fly skill.
                        var targets = scene.GetNearbyEnemy(lgcBullet, cfgbullet.end_radius, int.MaxValue);
                        var sk = Cfgskill.Get(cfgbullet.end_skill);
                        var talent_sk = Cfgtalent_skill.Get(lgcBullet.talentSkillSid);
                        for (int i = 0; i < targets.Count; i++) {
                            var result = targets[i];
                            anyExe |= result.ApplySkill(lgcBullet, sk, talent_sk, lgcBullet.sacredAndTalentPercent, lgcBullet.damageRatio,lgcBullet.equipSid);
                            if (sk.aim_buff != 0 && result.GetAttr((int)AttrType.HP) > 0 && sk.aim_buff_odds >= LgcRandomNumber.Get()) {
                                result.AddBuff(sk.aim_buff, lgcBullet.ownerId, sk.hurt_type == 2, false, cfgbullet.end_skill,lgcBullet.equipSid);
                            }
                            if (sk.aim_aura != 0 && result.GetAttr((int)AttrType.HP) > 0) {
                                result.AddAura(sk.aim_aura);
                            }
                        }
                        if (anyExe && sk.shake == 1) {
                            Singleton<CameraMgr>.Instance.shakeCamera(Vector2.one * 0.5f, 0.2f, 3, 0.1f, 45f);
                        }
                        if (anyExe && sk.hit_setback.Length >= 4) {
                            (Singleton<StateManager>.Instance.currState as SttWorld).SetTimeScale(sk.hit_setback[0] * 0.01f, sk.hit_setback[1] * 0.001f, sk.hit_setback[2] * 0.001f, sk.hit_setback[3] * 0.001f);
                        }
                    }
                }
                if (cfgbullet.end_summon != 0) {
                    // Summons at the bullet using the owner's level and facing, or level 1 and the
                    // bullet's own facing once the owner is gone.
                    scene.ReqSummon(cfgbullet.end_summon, new VInt2[] { VInt2.zero}, element.pos,ownerElement == null ? 1 : ownerElement.level, ownerElement == null ? lgcBullet.faceRight : ownerElement.faceRight,lgcBullet.ownerId);
                }
                // A type 4 bullet that is not a boomerang becomes a stopped bullet only after a
                // wall hit; door or trap hits remove it like every other case.
                if ((lgcBullet.boomerangState == 0 && cfgbullet.disappear_type == 4) && collideWall) {
                    var behavior = BaseBehavior.Create<BhvBulletStop>(element);
                    element.SetNextBehavior(behavior);
                } else {
                    element.needRemove = true;
                }
            }
        }

        /// <summary>
        /// time is zeroed here rather than in OnStart, and both hit lists are emptied so a reused
        /// instance starts with no cooldowns.
        /// </summary>
        public override void OnRecycle() {
            base.OnRecycle();
            lgcBullet = null;
            cfgbullet = null;
            time = 0;
            listHasCollide.Clear();
            listHasCollideDelta.Clear();
        }
    }

}
