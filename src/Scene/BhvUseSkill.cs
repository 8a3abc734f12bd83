/*
 * Runs one skill use for an actor as a per-tick behavior. Set or SetNext stores a skill id, then
 * OnStart and InitSkillInfo load its Cfgskill row, pay its cost, start the animation, pick a
 * target and plan movement. OnUpdate then advances time, charge, movement, hit triggers and end
 * handling on each tick. A queued follow-up (nextSkillId) is swapped in by TurnNext2Curr, which
 * reruns InitSkillInfo on the same instance, so chained and combo skills reuse one behavior. Three
 * static fields, shared by every instance, remember the player's last skill with a non-zero
 * equipSid so that repeated presses become combos.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    /// <summary>
    /// Behavior that drives one active skill plus at most one queued follow-up; subclasses can
    /// override InitTarget, DealCharge, DealMove, DealTrigger, CheckFightBack, DealEnd and
    /// EndCharge.
    /// </summary>
    internal class BhvUseSkill : BaseBehavior
    {
        #region Variable

        /// <summary>
        /// True only while the current skill time lies inside the beat_back window, given as
        /// percents of totalTime; beat_back needs at least 4 entries, where [2] is the speed
        /// CheckFightBack returns and [3] the skill it queues. Example: beat_back {20, 50, ...}
        /// with totalTime 1000 gives true for time 200 through 500.
        /// </summary>
        public bool beatBack
        {
            get
            {
                if (cfgskill == null || cfgskill.beat_back.Length < 4) return false;
                // Multiplying time by 100 rather than dividing totalTime keeps the percent
                // comparison free of integer truncation: time 300 becomes 30000, which is checked
                // against 20000 and 50000.
                if (time*100 < cfgskill.beat_back[0]*totalTime || time*100 > cfgskill.beat_back[1]*totalTime) return false;
                return true;
            }
        }

        /// <summary>
        /// Speed percent passed to SetAction; DealCharge restores it when charging ends, and each
        /// init resets it to 100 before reading attack_speed.
        /// </summary>
        private int attackSpeed = 100;

        protected int skillId;
        private int sacredAndTalentPercent;
        private int inputTargetId;
        protected int equipSid;
        private Cfgtalent_skill cfgTalentSkill;
        private Cfgtalent_skill nextCfgTalentSkill;
        private BaseLgcActor lgcActor;
        private int time; // 执行技能的时间，单位毫秒
        /// <summary>
        /// Length of the current animation, read from atlasAction at init; every percent timing in
        /// the config is scaled by it, and time is compared against it.
        /// </summary>
        private int totalTime;

        /// <summary>
        /// Window in skill time during which DealMove moves the actor, computed from move_start and
        /// move_end percents in InitMove.
        /// </summary>
        private int moveStart;
        private int moveEnd;
        public Cfgskill cfgskill;
        /// <summary>
        /// Position captured at init; DealMove interpolates from here, so it is not updated while
        /// moving.
        /// </summary>
        private VInt2 startPos;
        /// <summary>
        /// Planned end of the move; VInt2.zero marks no fixed end point, which makes move type 2
        /// step by moveDis instead of interpolating.
        /// </summary>
        private VInt2 endPos;
        /// <summary>
        /// Horizontal distance spread over the move window for move type 2 when no endPos is set.
        /// </summary>
        private int moveDis;
        private LgcPlayer lgcPlayer;
        /// <summary>
        /// One-shot flag, set when inertia is positive and consumed in DealMove once time reaches
        /// moveStart, so the vertical speed is applied at that moment rather than at init.
        /// </summary>
        private bool needSetYSpeed;
        /// <summary>
        /// One-shot flag for move type 3; DealMove calls InitFlashMove once at moveStart, so the
        /// flash point is computed from the target's position at that time.
        /// </summary>
        private bool needFlashMove;

        /// <summary>
        /// Queued skill; 0 means nothing is queued, and DealEnd and TurnNext2Curr check it before
        /// switching.
        /// </summary>
        public int nextSkillId;
        public int nextSacredAndTalentPercent;
        public int nextEquipSid;
        /// <summary>
        /// When true, DealEnd switches to the queued skill on the next update without waiting for
        /// the animation; InitSkillInfo clears it for each new skill.
        /// </summary>
        private bool needForceBreak;
        /// <summary>
        /// Marks the queued skill as a combo, which lets DealEnd switch once the backswing frame is
        /// reached instead of waiting for the full animation.
        /// </summary>
        private bool nextIsCombo;

        /// <summary>
        /// Charge window in skill time; chargeEnd 0 means the skill has no charge phase and
        /// DealCharge is not called.
        /// </summary>
        private int chargeStart;
        private int chargeEnd;
        /// <summary>
        /// Power percent passed to ApplySkill on hits: 100 without charging, otherwise rising from
        /// 20 to 100 as the charge progresses.
        /// </summary>
        private int chargePower;
        /// <summary>
        /// Ids of monsters and buildings hit during the current skill; passed as an exclusion list
        /// unless trigger_repeat is 1, and cleared on each init.
        /// </summary>
        protected List<int> listHitedTarget = new List<int>();
        /// <summary>
        /// Reused quad that PrepareAttackRect fills in place for each trigger frame.
        /// </summary>
        protected VInt2Rect attackRect;
        /// <summary>
        /// Effect handles from VfxUtil; 0 means none, and each recycle site resets them to 0.
        /// </summary>
        private int startVfx;
        private int warningVfx;
        protected LogicScene logicScene;
        /// <summary>
        /// Target chosen by InitTarget; may be null, and movement, facing, bullets and summons each
        /// fall back when it is.
        /// </summary>
        protected BaseLgcElement imageTarget;

        /// <summary>
        /// Static state shared by all instances, written only when a player starts a skill with a
        /// non-zero equipSid and read by Set and SetNext to detect combo presses within a frame
        /// window.
        /// </summary>
        private static int lastPlayerSkillId;
        private static int lastPlayerEquipSid;
        private static int lastPlayerSkillFrame;
        #endregion

        #region Override Function
        /// <summary>
        /// Stores the skill parameters before the behavior starts. For a player, if the last
        /// recorded skill started on an earlier frame fewer than 30 frames ago and has a combo,
        /// repeating it or pressing a skill it combos with from the same equipSid starts the combo
        /// skill instead. Example: last skill at frame 100, a press at frame 120 differs by 20, so
        /// the combo applies; at frame 130 it does not.
        /// </summary>
        public void Set(int skillId, int sacredAndTalentPercent = 0, int inputTargetId = 0, int equipSid = 0, Cfgtalent_skill cfgTalentSkill = null)
        {
            int curSkillFrame = Singleton<LogicScene>.Instance.frameIndex;
            if (element.EType == ElementType.Player && lastPlayerSkillId != 0
                && curSkillFrame > lastPlayerSkillFrame && curSkillFrame - lastPlayerSkillFrame < 30)
            {
                Cfgskill cfgLast = Cfgskill.Get(lastPlayerSkillId);
                if (cfgLast.combo != 0 && (skillId == lastPlayerSkillId
                    || (equipSid == lastPlayerEquipSid && cfgLast.IsComboWithMe(skillId))))
                {
                    skillId = cfgLast.combo;
                }
            }

            this.skillId = skillId;
            this.sacredAndTalentPercent = sacredAndTalentPercent;
            this.inputTargetId = inputTargetId;
            this.equipSid = equipSid;
            this.cfgTalentSkill = cfgTalentSkill;
        }

        /// <summary>
        /// 预设下个技能
        /// </summary>
        public void SetNext(int skillId, int sacredAndTalentPercent = 0, int equipSid = 0, Cfgtalent_skill cfgTalentSkill = null)
        {
            // Queues the next skill while one is running. A repeat or a combo partner from the
            // same equipSid queues cfgskill.combo as a combo; any other skill is queued as a
            // forced break only if its id differs and the running skill is 999998, has a lower
            // force_break, or names it in beat_back[3]. A skill that passes none of these is
            // dropped.
            if (cfgskill.combo != 0 && (skillId == this.skillId || (equipSid == this.equipSid && cfgskill.IsComboWithMe(skillId))))
            {
                nextSkillId = cfgskill.combo;
                nextSacredAndTalentPercent = sacredAndTalentPercent;
                nextEquipSid = equipSid;
                nextCfgTalentSkill = cfgTalentSkill;
                nextIsCombo = true;
            }
            else
            {
                // 判断能否进入新的技能
                Cfgskill cfgSkill = Cfgskill.Get(skillId);
                // Unknown skill ids are ignored before anything is written, so an earlier queued
                // skill stays intact.
                if (cfgSkill == null) return;

                nextIsCombo = false;
                // 打断的技能没有循环free属性 或者同ID不能互相打断
                if (cfgskill.id != cfgSkill.id
                    && (cfgskill.id == 999998 || cfgskill.force_break < cfgSkill.force_break
                    || (cfgskill.beat_back.Length >= 4 && cfgskill.beat_back[3] == skillId)))
                {
                    bool comboSkill = false;
                    int curSkillFrame = Singleton<LogicScene>.Instance.frameIndex;
                    // While skill 999998 runs, a player press within 60 frames of the last
                    // recorded skill continues that skill's combo instead of starting the pressed
                    // skill; this window is twice the one used in Set.
                    if (element.EType == ElementType.Player && lastPlayerSkillId != 0 && cfgskill.id == 999998
                        && curSkillFrame > lastPlayerSkillFrame && curSkillFrame - lastPlayerSkillFrame < 60)
                    {
                        Cfgskill cfgLast = Cfgskill.Get(lastPlayerSkillId);
                        if (cfgLast.combo != 0 && (skillId == lastPlayerSkillId
                            || (equipSid == lastPlayerEquipSid && cfgLast.IsComboWithMe(skillId))))
                        {
                            comboSkill = true;
                            nextSkillId = cfgLast.combo;
                            nextSacredAndTalentPercent = sacredAndTalentPercent;
                            nextEquipSid = equipSid;
                            nextCfgTalentSkill = cfgTalentSkill;
                            // Forced, so DealEnd swaps to the queued skill on the next update
                            // instead of waiting for skill 999998 to play out.
                            needForceBreak = true;
                            element.SetChangeFlag(15);
                        }
                    }

                    // 强制替换buff后技能 或者 主角技能时间达到限制，但是强制使用后续技能
                    if (!comboSkill)
                    {
                        nextSkillId = skillId;
                        nextSacredAndTalentPercent = sacredAndTalentPercent;
                        nextEquipSid = equipSid;
                        nextCfgTalentSkill = cfgTalentSkill;
                        needForceBreak = true;
                        element.SetChangeFlag(15);
                    }
                }
            }

            // If the behavior had already finished, it is revived here: finished is cleared and
            // the queued skill is loaded immediately instead of waiting for DealEnd.
            if (finished)
            {
                // 已经结束的要继续
                finished = false;
                TurnNext2Curr();
            }
        }

        /// <summary>
        /// Resets dissolve and alpha, caches the actor and player casts and the scene, then loads
        /// the skill; the casts yield null for other element types, and a null lgcActor makes
        /// InitSkillInfo end the skill at once.
        /// </summary>
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            element.dissolve = 0;
            element.alpha = 255;
            lgcActor = element as BaseLgcActor;
            // lgcPlayer is non-null only for players, and it gates every player-only step in this
            // class: cost, weapon action, combo tracking and manual movement.
            lgcPlayer = element as LgcPlayer;
            this.logicScene = Singleton<LogicScene>.Instance;
            InitSkillInfo();

            if (lgcPlayer != null) lgcPlayer.SetChangeFlag(15);
        }

        /// <summary>
        /// Loads the current skillId and prepares everything for OnUpdate; called from OnStart and
        /// from TurnNext2Curr. Every early return sets finished, so later updates do nothing. The
        /// cost is checked before SetAction but paid only after the animation starts, so a skill
        /// that fails to play costs nothing.
        /// </summary>
        protected void InitSkillInfo()
        {
            // 技能开始
            time = 0;
            cfgskill = Cfgskill.Get(skillId);
            if (cfgskill == null || lgcActor == null) // 没有找到相应技能
            {
                finished = true;
                return;
            }

            attackSpeed = 100;

            // 没有蓝 不释放技能
            int finalCost = cfgTalentSkill == null ? cfgskill.cost : cfgTalentSkill.re_cost;
            // Attribute 39 lowers the cost by that percent, capped at 100. Example: cost 50 with
            // attribute 39 at 30 gives 50 * 70 / 100 = 35; any value of 100 or more gives 0.
            finalCost = finalCost * (100 - Mathf.Min(100, lgcActor.GetFinalAttr(39))) / 100;
            // Only players are checked against and charged attribute 33; other actors never pay.
            if (lgcPlayer != null && lgcPlayer.GetFinalAttr(33) < finalCost)
            {
                finished = true;
                return;
            }

            // A single entry is a fixed speed; otherwise the entry is picked by the ATTACK_SPEED
            // ability level for the actor's cfg.type, so the array must cover every reachable
            // level.
            int[] speeds = cfgskill.attack_speed;
            attackSpeed = speeds.Length == 1
                ? speeds[0]
                : speeds[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(lgcActor.cfg.type, RogueSkillAbility.ATTACK_SPEED)];

            if (!lgcActor.SetAction(ActionType.Skill, cfgskill.animat_id, false, attackSpeed) || element.atlasAction == null)
            {
                finished = true;
                return;
            }

            if (lgcPlayer != null)
            {
                lgcPlayer.AddAttr(33, -finalCost, lgcPlayer.id, skillId, equipSid);
                lgcPlayer.lastSkillEquipSid = equipSid;
                lgcPlayer.SetWeaponAction(cfgskill.weapon_animat_id, false);
                // Only skills with a non-zero equipSid are recorded for combo detection; other
                // player skills leave the static record unchanged.
                if (equipSid != 0)
                {
                    lastPlayerSkillId = skillId;
                    lastPlayerEquipSid = equipSid;
                    lastPlayerSkillFrame = Singleton<LogicScene>.Instance.frameIndex;
                }
            }
            lgcActor.bloomSkill = skillId;

            // Clears a force flag left by the previous skill in a chain, so the new skill is not
            // cut short at once.
            needForceBreak = false;
            totalTime = element.atlasAction.totalTime;
            startPos = element.pos;

            // Charging needs at least 3 entries: [0] start percent, [1] end percent, [2] the
            // action speed applied at the start. Example: totalTime 1000 and charge {10, 60, 30}
            // give chargeStart 100 and chargeEnd 600; an end percent of 0 disables charging.
            chargeEnd = cfgskill.charge.Length >= 3 ? cfgskill.charge[1] * totalTime / 100 : 0;
            chargeStart = chargeEnd > 0 ? cfgskill.charge[0] * totalTime / 100 : 0;
            chargePower = chargeEnd == 0 ? 100 : 20;

            listHitedTarget.Clear();
            // Must run before the facing step and InitMove, since both read imageTarget.
            InitTarget();
            // Actors with face >= 0 may turn: toward the target for any skill other than 999998,
            // otherwise toward the player's horizontal input, keeping the current facing when that
            // input is 0.
            if (lgcActor.cfg.face >= 0)
            {
                if (skillId != 999998 && imageTarget != null)
                {
                    element.faceRight = imageTarget.pos.x > startPos.x;
                }
                else if (lgcPlayer != null)
                {
                    element.faceRight = lgcPlayer.wantDir.x == 0 ? element.faceRight : lgcPlayer.wantDir.x > 0;
                }
            }

            BaseRdrActor rdrActor = Singleton<RenderScene>.Instance.GetElement(element.id) as BaseRdrActor;
            // Start and warning effects are created only when a render actor exists with
            // createRootFlag 99 and the actor is shown; OnUpdate recycles them if the actor is
            // hidden later.
            if (rdrActor != null && rdrActor.createRootFlag == 99 && lgcActor.showSelf)
            {
                float image2RdrScale = element.height * 0.001f;
                if (!string.IsNullOrEmpty(cfgskill.vfx))
                {
                    bool skill999996 = skillId == 999996;
                    startVfx = Singleton<VfxUtil>.Instance.ShowVfx(cfgskill.vfx, rdrActor.root, Vector3.zero, Vector3.one,
                        Vector3.zero, skill999996 ? 3 : 10, false, string.Empty, false, -1, true);
                    // The handle for skill 999996 is dropped, so OnEnd, OnUpdate and TurnNext2Curr
                    // never recycle that effect.
                    if (skill999996) startVfx = 0;
                }

                if (!string.IsNullOrEmpty(cfgskill.warning_flag))
                {
                    // The warning effect is raised by the element height scaled by 0.001 into
                    // render units.
                    warningVfx = Singleton<VfxUtil>.Instance.ShowVfx(cfgskill.warning_flag, rdrActor.root,
                        Vector3.up * image2RdrScale, Vector3.one, Vector3.zero, 5, false, "effect", false, -1, true);
                }
            }

            // 添加技能自身buff
            element.AddBuff(cfgTalentSkill == null ? cfgskill.self_buff : cfgTalentSkill.re_self_buff, element.id, false, false, skillId, equipSid);
            // 检查技能副词条效果
            if (lgcPlayer != null)
            {
                lgcPlayer.HandleUseSkillEquipSkill(lgcPlayer, skillId);
                // The call above can clear element, so init stops here instead of dereferencing
                // it.
                if (element == null) return;
            }

            if (cfgskill.self_aura != 0) element.AddAura(cfgskill.self_aura);

            // 位移
            InitMove();
            // Positive inertia makes DealMove set the vertical speed at moveStart; zero or
            // positive inertia clears the current speed now, while negative inertia keeps the
            // speed the actor already had.
            needSetYSpeed = cfgskill.inertia > 0;
            if (cfgskill.inertia >= 0) element.speed = VInt2.zero;

            // The cooldown is recorded when the skill starts, using the talent override when
            // present.
            logicScene.RecordSkillCD(element.id, cfgskill.cd_group, cfgTalentSkill == null ? cfgskill.cd : cfgTalentSkill.re_cd);
            // Skill 999998 raises stayStateDelta to 100000; OnEnd caps it back to at most 1000.
            if (skillId == 999998) lgcPlayer.stayStateDelta = 10 * 10000;
        }

        /// <summary>
        /// Undoes the start-time effects: removes the self buff when rm_self_buff is 1, recycles
        /// both effects, resets the weapon action, caps stayStateDelta and clears bloomSkill.
        /// </summary>
        protected override void OnEnd()
        {
            if (cfgskill != null && element != null && cfgskill.rm_self_buff == 1)
                element.RemoveBuff(cfgTalentSkill == null ? cfgskill.self_buff : cfgTalentSkill.re_self_buff, element.id);

            Singleton<VfxUtil>.Instance.RecycleVfx(startVfx);
            startVfx = 0;
            Singleton<VfxUtil>.Instance.RecycleVfx(warningVfx);
            warningVfx = 0;

            if (lgcPlayer != null)
            {
                lgcPlayer.SetWeaponAction(0, false);
                if (lgcPlayer.stayStateDelta > 1000) lgcPlayer.stayStateDelta = 1000;
            }

            element.SetChangeFlag(15);
            if (lgcActor != null) lgcActor.bloomSkill = 0;
        }

        /// <summary>
        /// Clears per-use state so a pooled instance can be reused; genGhost is reset on element
        /// before the base recycle runs, and other fields are rewritten by the next InitSkillInfo.
        /// </summary>
        public override void OnRecycle()
        {
            element.genGhost = false;
            base.OnRecycle();
            skillId = nextSkillId = nextEquipSid = 0;
            cfgTalentSkill = null;
            sacredAndTalentPercent = nextSacredAndTalentPercent = 0;
            lgcActor = null;
            cfgskill = null;
        }

        #endregion

        /// <summary>
        /// Converts the move window to skill time and plans movement by move_type: 1 approaches the
        /// target up to move_param, 2 moves a fixed distance, 3 defers to InitFlashMove, and 4
        /// moves onto the target. Type 0 plans nothing, and a window with zero or negative length
        /// clears endPos and returns without touching genGhost.
        /// </summary>
        protected void InitMove()
        {
            needFlashMove = false;
            moveStart = totalTime * cfgskill.move_start / 100;
            moveEnd = totalTime * cfgskill.move_end / 100;
            if (cfgskill.move_type == 0) return;

            if (cfgskill.move_type == 3)
            {
                needFlashMove = true;
            }

            if (moveEnd <= moveStart)
            {
                endPos = VInt2.zero;
                return;
            }

            moveDis = 0;
            MapManager mapMgr = Singleton<MapManager>.Instance;
            // The later division by 1000 treats dir as a vector of length 1000 along the facing.
            VInt2 dir = (element.faceRight ? VInt2.right : VInt2.left) * 1000;
            if (cfgskill.move_type == 1) // 靠近目标
            {
                int endPosOff = cfgskill.move_param;
                if (imageTarget != null)
                {
                    VInt2 currCollideRect = element.collideRect;
                    // Horizontal gap minus half the sum of collideRect.x and collideRect.y,
                    // clamped at 0, caps the approach so the actor stops short of the target.
                    // Example: start x 0, target x 5000 and collideRect (1000, 1000) give 4000, so
                    // a move_param of 6000 is cut to 4000.
                    int disX = Mathf.Abs(startPos.x - imageTarget.pos.x) - (currCollideRect.x + currCollideRect.y) / 2;
                    disX = disX < 0 ? 0 : disX;
                    endPosOff = endPosOff > disX ? disX : endPosOff;
                    if (lgcActor.isFlyActor)
                    {
                        dir = imageTarget.pos - startPos;
                    }
                    dir.Normalize();
                }

                endPos = startPos + dir * endPosOff / 1000;
            }
            else if (cfgskill.move_type == 2) // 移动固定距离
            {
                int disX = cfgskill.move_param;
                // Flying actors fly straight toward the target; ground actors keep endPos zero and
                // use moveDis, which DealMove spreads across the window along the facing.
                if (lgcActor.isFlyActor && imageTarget != null)
                {
                    dir = imageTarget.pos - startPos;
                    dir.Normalize();
                    endPos = startPos + dir * disX / 1000;
                }
                else
                {
                    endPos = VInt2.zero;
                    if (cfgskill.id == 999998) // 冲刺技能检查前方移动至合理位置
                    {
                        VInt2 dirX = element.faceRight ? VInt2.right : VInt2.left;
                        VInt2 checkTopPos = dirX * disX + element.pos;
                        int checkTimes = 0;
                        // Probes ahead in steps of 2000, at most 15 times: a point blocked even
                        // for a 1-unit box stops the search and leaves disX unchanged, and the
                        // first point where STAND_RECT is free ends it. Example: disX 4000, a
                        // blocked stand box at 4000 and a free one at 6000 give checkTimes 1, so
                        // disX becomes 6000.
                        do
                        {
                            if (mapMgr.isBlock(checkTopPos, VInt2.one))
                            {
                                checkTimes = 15;
                                break;
                            }
                            if (!mapMgr.isBlock(checkTopPos, LgcPlayer.STAND_RECT)) break;
                            checkTimes++;
                            checkTopPos = dirX * (disX + checkTimes * 2000) + element.pos;
                        } while (checkTimes < 15);

                        if (checkTimes < 15) disX += checkTimes * 2000;
                    }
                    moveDis = disX;
                }
            }
            else if (cfgskill.move_type == 4) // 移动向目标
            {
                if (imageTarget != null)
                {
                    VInt2 targetPos = imageTarget.pos;
                    if (!lgcActor.isFlyActor)
                    {
                        // Ground actors drop the target point by up to 15000 onto the floor, then
                        // sweep their own box from startPos to it, so endPos stops at walls.
                        mapMgr.CheckCollide(targetPos, VInt2.one, targetPos + VInt2.down * 15000, out targetPos, false);
                        mapMgr.CheckCollide(startPos, element.collideRect, targetPos, out endPos, false);
                    }
                    else
                    {
                        // Flying actors aim at the target's vertical middle instead.
                        endPos = targetPos + VInt2.up * imageTarget.collideRect.y / 2;
                    }
                }
                else
                {
                    // With no target, endPos equals startPos, so the actor stays put and no ghost
                    // is generated.
                    endPos = startPos;
                }
            }

            element.genGhost = cfgskill.ghost == 1 && endPos != startPos;
        }

        /// <summary>
        /// Called once from DealMove when time reaches moveStart for move type 3. It aims beside
        /// the target on the side the target faces, offset by (own width + target width + 1000) /
        /// 2, and clips that point with map and door collision. Example: widths 800 and 1200 give
        /// an offset of 1500. A zero-length window teleports at once; otherwise DealMove
        /// interpolates from startPos to endPos.
        /// </summary>
        private void InitFlashMove()
        {
            if (imageTarget == null)
            {
                endPos = startPos;
                element.genGhost = false;
                return;
            }

            VInt2 rect = element.collideRect;
            VInt2 currPos = element.pos;
            if (!lgcActor.isFlyActor)
            {
                // Ground actors first snap their sweep start down to the floor, so the flash does
                // not begin in mid-air.
                Singleton<MapManager>.Instance.CheckCollide(currPos, VInt2.one, currPos + VInt2.down * 15000, out currPos, false);
            }

            VInt2 target = imageTarget.pos + (imageTarget.faceRight ? VInt2.right : VInt2.left) *
                (rect.x + imageTarget.collideRect.x + 1000) / 2;

            Singleton<MapManager>.Instance.CheckCollide(currPos, rect, target, out endPos, false);
            logicScene.CheckCollideDoor(currPos, rect, endPos, out endPos);
            if (lgcActor.cfg.face >= 0)
            {
                // 闪移到目标附近判断朝向
                element.faceRight = endPos.x < imageTarget.pos.x;
            }

            // With no move window left, the actor is transferred at once and no ghost trail is
            // shown.
            if (moveStart >= moveEnd)
            {
                element.Transfer(endPos);
                element.genGhost = false;
            }
            else
            {
                element.genGhost = cfgskill.ghost == 1;
            }
        }

        /// <summary>
        /// Ends a running charge early by moving chargeEnd to just past the current time, so the
        /// next DealCharge restores attackSpeed; when nothing is charging, time &lt; chargeEnd is
        /// false and nothing changes.
        /// </summary>
        public virtual void EndCharge()
        {
            if (time < chargeEnd) chargeEnd = time + 1;
        }

        /// <summary>
        /// Pets take inputTargetId as given. Other actors search only when find_target_dis is
        /// positive, capped at 40000: the input id is tried first, then the nearest monster within
        /// that distance, using the player's horizontal input. lastSkillTarget records the result,
        /// or 0 when none is found.
        /// </summary>
        protected virtual void InitTarget()
        {
            if (lgcActor.EType == ElementType.Pet)
            {
                imageTarget = logicScene.GetElement(inputTargetId);
                return;
            }

            imageTarget = null;
            lgcActor.lastSkillTarget = 0;
            int maxDis = cfgskill.find_target_dis;
            if (maxDis <= 0) return;

            maxDis = maxDis > 40000 ? 40000 : maxDis; // 查找目标不超过40米
            imageTarget = logicScene.GetElement(inputTargetId);
            if (imageTarget == null)
            {
                // GetNearestMonster is given the squared distance, for example 40000 * 40000 at
                // the cap.
                imageTarget = logicScene.GetNearestMonster(element, maxDis * maxDis, false, lgcPlayer.wantDir.x);
            }

            lgcActor.lastSkillTarget = imageTarget == null ? 0 : imageTarget.id;
        }

        /// <summary>
        /// Per-tick order: advance time scaled by animatSpeedScale percent, charge, movement,
        /// triggers for the frames passed this tick, end check, then effect cleanup if the actor is
        /// hidden. Example: delta 33 at scale 50 adds 16 to time.
        /// </summary>
        protected override void OnUpdate(int delta)
        {
            if (finished) return;

            time += delta * element.animatSpeedScale / 100;
            if (chargeEnd > 0) DealCharge(delta); // 处理蓄力

            if (cfgskill.move_type == 5) // 玩家自主移动
                DealManualMove(delta);
            else
                DealMove(delta);
            // Movement can end the skill (climbing, landing, leaving the ground), in which case
            // triggers and the end check are skipped for this tick.
            if (finished) return;

            // 检查技能触发
            if (element.lastSpriteChangeCount > 0) DealTrigger();
            // 结束处理
            DealEnd();
            // 管理起手和预警特效
            if (startVfx != 0 && !lgcActor.showSelf)
            {
                Singleton<VfxUtil>.Instance.RecycleVfx(startVfx);
                Singleton<VfxUtil>.Instance.RecycleVfx(warningVfx);
                startVfx = warningVfx = 0;
            }
        }

        /// <summary>
        /// Runs in three phases. Before chargeStart, power grows with time * 100 / chargeEnd,
        /// clamped to 20..100; at chargeStart the action speed is set once to charge[2]; at
        /// chargeEnd the speed returns to attackSpeed and both fields are zeroed so OnUpdate stops
        /// calling. Example: chargeEnd 600 gives power 50 at time 300 and 20 at time 60.
        /// </summary>
        protected virtual void DealCharge(int delta)
        {
            if (time >= chargeEnd)
            {
                chargeStart = 0;
                chargeEnd = 0;
                element.SetActionSpeed(attackSpeed);
                return;
            }

            // The tick that crosses chargeStart returns before updating power, so power keeps its
            // previous value for that tick.
            if (chargeStart > 0 && time >= chargeStart)
            {
                chargeStart = 0;
                element.SetActionSpeed(cfgskill.charge[2]);
                return;
            }

            chargePower = time * 100 / chargeEnd;
            chargePower = chargePower < 20 ? 20 : chargePower;
            chargePower = chargePower > 100 ? 100 : chargePower;
        }

        /// <summary>
        /// 准备攻击判定范围
        /// </summary>
        protected bool PrepareAttackRect(int spriteIndex)
        {
            int triggerIndex = -1;
            for (int i = 0; i < cfgskill.trigger_frame.Length; i++)
            {
                if (spriteIndex == cfgskill.trigger_frame[i])
                {
                    triggerIndex = i;
                    break;
                }
            }

            if (triggerIndex == -1) return false;
            int posIndex = triggerIndex * 8;
            int level = SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(lgcActor.cfg.type, RogueSkillAbility.TRIGGER_AREA);
            if (level >= cfgskill.trigger_area.Length)
            {
                level = 0;
                if (level >= cfgskill.trigger_area.Length) return false;
            }

            int[] area = cfgskill.trigger_area[level];
            if (posIndex + 7 >= area.Length) return false;

            if (element.faceRight)
            {
                attackRect.A.x = area[posIndex];
                attackRect.A.y = area[posIndex + 1];
                attackRect.B.x = area[posIndex + 2];
                attackRect.B.y = area[posIndex + 3];
                attackRect.C.x = area[posIndex + 4];
                attackRect.C.y = area[posIndex + 5];
                attackRect.D.x = area[posIndex + 6];
                attackRect.D.y = area[posIndex + 7];
            }
            else
            {
                attackRect.A.x = -area[posIndex];
                attackRect.A.y = area[posIndex + 1];
                attackRect.B.x = -area[posIndex + 2];
                attackRect.B.y = area[posIndex + 3];
                attackRect.C.x = -area[posIndex + 4];
                attackRect.C.y = area[posIndex + 5];
                attackRect.D.x = -area[posIndex + 6];
                attackRect.D.y = area[posIndex + 7];
            }

            return !attackRect.isZero;
        }

        protected virtual void DealTrigger()
        {
            bool repeat = cfgskill.trigger_repeat == 1;
            int changeCount = element.lastSpriteChangeCount;
            int currSpriteIndex = element.spriteIndex;
            bool effective = false;
            // The animation may advance several sprites in one tick, so each passed frame is
            // replayed oldest first, keeping tosts and hits from being skipped. Example:
            // changeCount 3 at sprite 10 processes sprites 8, 9 and 10.
            for (int i = 1; i <= changeCount; i++)
            {
                int tostIdx = changeCount - i;
                DealTost(lgcActor, currSpriteIndex - tostIdx);
                if (lgcPlayer != null)
                {
                    DealWeaponTost(lgcPlayer, lgcPlayer.weaponSpriteIndex - tostIdx);
                }

                if (cfgskill.trigger_num > 0) // 对将目标造成攻击
                {
                    // Same frame made relative to the action start, as PrepareAttackRect expects.
                    int atkSpriteIndex = currSpriteIndex + i - changeCount - lgcActor.atlasAction.range.x;
                    if (PrepareAttackRect(atkSpriteIndex))
                    {
                        List<LgcMonster> targets = logicScene.GetColliderMonster(element, attackRect, cfgskill.trigger_num, false, repeat ? null : listHitedTarget);
                        for (int j = 0; j < targets.Count; j++)
                        {
                            LgcMonster monster = targets[j];
                            if (monster.currBehavior is BhvSleep_M || monster.currBehavior is BhvAwake) continue; //丢沙子动作中，无法攻击

                            // A monster that can beat back turns the hit around: the attacker
                            // receives the monster's skill and the monster is not added to
                            // listHitedTarget. If beat_back[2] is 0, the counter skill is still
                            // queued, but the hit lands normally.
                            int wantRetaliate = CheckFightBack(monster);
                            if (wantRetaliate > 0)
                            {
                                element.ApplySkill(monster, cfgskill, null, 0, wantRetaliate, equipSid);
                                // ApplySkill can clear element, so the loop stops instead of using
                                // it.
                                if (element == null) return;
                            }
                            else
                            {
                                effective |= monster.ApplySkill(element, cfgskill, cfgTalentSkill, sacredAndTalentPercent, chargePower, equipSid);
                                if (element == null) return;
                                int aimBuff = cfgTalentSkill == null ? cfgskill.aim_buff : cfgTalentSkill.re_aim_buff;
                                int aimBuffOdds = cfgTalentSkill == null ? cfgskill.aim_buff_odds : cfgTalentSkill.re_aim_buff_odds;
                                // The aim buff is added only when attribute 1 of the monster is
                                // still above 0 after the hit and the odds are at least
                                // LgcRandomNumber.Get().
                                if (aimBuff != 0 && monster.GetAttr(1) > 0 && aimBuffOdds >= LgcRandomNumber.Get())
                                {
                                    monster.AddBuff(aimBuff, element.id, cfgskill.hurt_type == 2);
                                }
                                if (cfgskill.aim_aura != 0 && monster.GetAttr(1) > 0) monster.AddAura(cfgskill.aim_aura);
                                // Recorded so non-repeating skills hit each target once per skill
                                // use.
                                listHitedTarget.Add(monster.id);
                            }
                        }

                        // effective becomes true only when a monster's ApplySkill returns true,
                        // and it stays set for later frames in this call.
                        if (effective && cfgskill.trigger_jump_speed > 0) element.speed.y = cfgskill.trigger_jump_speed;
                        // hit_setback needs at least 4 entries: [0] is divided by 100 and [1] to
                        // [3] by 1000. Example: {50, 100, 200, 300} gives 0.5, 0.1, 0.2 and 0.3.
                        if (effective && cfgskill.hit_setback.Length >= 4)
                        {
                            (Singleton<StateManager>.Instance.currState as SttWorld).SetTimeScale(
                                cfgskill.hit_setback[0] * 0.01f, cfgskill.hit_setback[1] * 0.001f,
                                cfgskill.hit_setback[2] * 0.001f, cfgskill.hit_setback[3] * 0.001f);
                        }

                        // At most one building is taken per processed frame, using the same
                        // exclusion rule as monsters.
                        BaseLgcBuilding building = logicScene.GetAttackBuilding(element, attackRect, repeat ? null : listHitedTarget);
                        if (building != null)
                        {
                            building.ApplySkill(element, cfgskill, cfgTalentSkill, sacredAndTalentPercent, chargePower, equipSid);
                            listHitedTarget.Add(building.id);
                        }
                    }
                }
            }

            // The camera shakes at most once per call, however many frames hit.
            if (effective && cfgskill.shake == 1)
                Singleton<CameraMgr>.Instance.shakeCamera(Vector2.one / 2, 0.2f, 3, 0.1f, 45);
        }

        /// <summary>
        /// Returns a positive speed when the monster counters instead of being hit. The monster
        /// must face the attacker (facing right while the attacker is at an equal or greater x, or
        /// facing left while it is at a smaller x) and be running a skill inside its beatBack
        /// window. It then queues beat_back[3] through SetNext, which accepts it by the
        /// beat_back[3] rule.
        /// </summary>
        protected virtual int CheckFightBack(BaseLgcActor actor)
        {
            if (!(actor is LgcMonster)) return 0;

            // 只有在face的方向上才触发技能反击
            if (actor.faceRight != element.pos.x >= actor.pos.x) return 0;

            int reSpeed = 0;
            if (actor.currBehavior is BhvUseSkill)
            {
                BhvUseSkill bhv = actor.currBehavior as BhvUseSkill;
                if (!bhv.beatBack) return 0;

                bhv.SetNext(bhv.cfgskill.beat_back[3]);
                reSpeed = bhv.cfgskill.beat_back[2];
                Singleton<VfxUtil>.Instance.ShowVfx(bhv.cfgskill.beat_back_vfx,
                    (Transform)null, actor.pos.vec3, actor.faceRight ? Vector3.one : new Vector3(-1, 1, 1), Vector3.zero, 2);
            }
            return reSpeed;
        }

        /// <summary>
        /// Converts the absolute sprite index to an action-relative one and fires every tost whose
        /// range.x equals it; several tosts may share a frame.
        /// </summary>
        protected void DealTost(BaseLgcActor actor, int index)
        {
            ITost[] tosts = actor.atlasAction.tosts;
            if (tosts == null || tosts.Length == 0) return;

            index -= actor.atlasAction.range.x;
            for (int i = 0; i < tosts.Length; i++)
            {
                ITost tost = tosts[i];
                if (index == tost.range.x) DoTost(tost, actor);
            }
        }

        /// <summary>
        /// Same as DealTost for the player's weapon action, which has its own range offset; nothing
        /// fires when there is no weapon action.
        /// </summary>
        protected void DealWeaponTost(LgcPlayer player, int index)
        {
            if (player.weaponAction == null) return;

            ITost[] tosts = player.weaponAction.tosts;
            if (tosts == null || tosts.Length == 0) return;

            index -= player.weaponAction.range.x;
            for (int i = 0; i < tosts.Length; i++)
            {
                ITost tost = tosts[i];
                if (index == tost.range.x) DoTost(tost, player);
            }
        }

        /// <summary>
        /// Bullet tosts spawn a bullet at startPos scaled by actor.scale percent and mirrored by
        /// facing. Its target is imageTarget, or for motion 2 bullets from a player without a
        /// target, the nearest monster within find_target_dis. Summon tosts fire only when
        /// cfgskill.summon is non-zero, using the mirrored position when facing left and anchoring
        /// on the target only when isOffsetTarget is set and a target exists.
        /// </summary>
        void DoTost(ITost tost, BaseLgcActor actor)
        {
            if (tost.type == ActionTostType.Bullet)
            {
                GBulletTostData bulletTost = tost as GBulletTostData;
                LgcBullet bullet = LgcBullet.Create<LgcBullet>();
                VInt2 off = bulletTost.startPos * actor.scale / 100;
                off.x = actor.faceRight ? off.x : -off.x;
                bullet.pos = actor.pos + off;
                bullet.InitFromCfg(bulletTost.bulletID, 1);
                bullet.id = DplPlayer.uniqueIdGen;
                bullet.sacredAndTalentPercent = sacredAndTalentPercent;
                int targetId = imageTarget == null ? 0 : imageTarget.id;
                if (targetId == 0 && bullet.cfgbullet.motion == 2 && lgcPlayer != null) // 跟踪子弹查找目标
                {
                    BaseLgcElement nearTarget = Singleton<LogicScene>.Instance.GetNearestMonster(element, cfgskill.find_target_dis * cfgskill.find_target_dis, false, 0);
                    targetId = nearTarget == null ? 0 : nearTarget.id;
                }

                bullet.SetParam(actor, targetId, bulletTost.startVector, 100, cfgTalentSkill == null ? 0 : cfgTalentSkill.id, equipSid);
                logicScene.AddElement(bullet);
            }
            else if (tost.type == ActionTostType.Summon && cfgskill.summon != 0)
            {
                GSummonTostData summonTost = tost as GSummonTostData;
                VInt2 reverseVec = imageTarget == null || !summonTost.isOffsetTarget ? actor.pos : imageTarget.pos;
                logicScene.ReqSummon(cfgskill.summon,
                    actor.faceRight ? summonTost.pos : summonTost.posMirror,
                    reverseVec,
                    actor.level, actor.faceRight, element.id, cfgTalentSkill == null ? 0 : cfgTalentSkill.id);
            }
        }

        /// <summary>
        /// Move type 5 moves the player horizontally by input during the move window, at move_param
        /// per 1000 units of delta, clipped by collision. Example: input 1, delta 33 and move_param
        /// 3000 move 99. fall_break 1 ends the skill once the actor is off the ground.
        /// </summary>
        private void DealManualMove(int delta)
        {
            if (cfgskill.move_param == 0 || lgcPlayer == null) return;

            if (time < moveStart || time > moveEnd) return;

            int dir = lgcPlayer.wantDir.x;
            if (dir == 0) return;

            VInt2 oldPos = element.pos;
            VInt2 target = oldPos + VInt2.right * dir * delta * cfgskill.move_param / 1000;
            Singleton<LogicScene>.Instance.CheckCollide(oldPos, element.collideRect, target, out target, false);
            element.pos = target;
            if (cfgskill.fall_break == 1 && !lgcActor.IsLanding()) finished = true;
        }

        /// <summary>
        /// Builds the new position in stages: start inertia, set up a flash, integrate inertia,
        /// move within the window, snap to endPos after it, then clip by elevators, platforms and
        /// walls. Landing, climbing and falling checks at the end may finish the skill.
        /// </summary>
        protected virtual void DealMove(int delta)
        {
            VInt2 oldPos = element.pos;
            VInt2 newPos = oldPos;
            int beginSpeed = element.speed.y;

            // 设惯性容器处理
            if (needSetYSpeed && time >= moveStart)
            {
                needSetYSpeed = false;
                element.speed = new VInt2(0, cfgskill.inertia);
            }

            // 闪现技能目标点特殊计算
            if (needFlashMove && time >= moveStart)
            {
                needFlashMove = false;
                InitFlashMove();
            }

            if (cfgskill.inertia != 0)
            {
                newPos = element.GetInertancePos(delta);
                element.SpeedEvolution(delta);
            }

            if (cfgskill.move_type != 0 && time > moveStart && time <= moveEnd)
            {
                if (cfgskill.move_type == 2 && (endPos == VInt2.zero || cfgskill.inertia != 0))
                {
                    // Step is moveDis times the scaled delta over the window length. Example:
                    // moveDis 6000, window 300, delta 30 at scale 100 moves 600 per tick along the
                    // facing.
                    newPos.x += moveDis * (delta * element.animatSpeedScale / 100) / (moveEnd - moveStart) * (element.faceRight ? 1 : -1);
                    if (cfgskill.inertia == 0) newPos.y = oldPos.y;

                    Singleton<LogicScene>.Instance.CheckCollideDoor(oldPos, element.collideRect, newPos, out newPos);
                }
                else
                {
                    // Interpolates by elapsed fraction of the window; ground actors keep their y
                    // except during a flash.
                    newPos = IntMath.Lerp(startPos, endPos, time - moveStart, moveEnd - moveStart);
                    if (cfgskill.move_type != 3 && !lgcActor.isFlyActor) newPos.y = oldPos.y;
                }
            }
            else if (time >= moveEnd)
            {
                // After the window, the actor snaps to endPos when one is set, correcting any
                // rounding from the stepped moves.
                if (cfgskill.move_type != 0 && endPos != VInt2.zero)
                {
                    newPos = endPos;
                    if (cfgskill.move_type != 3) newPos.y = oldPos.y;
                }

                element.genGhost = false;
            }

            bool wall = false;
            // Flying actors and flashes skip these checks, so the collision-clipped flash point
            // from InitFlashMove stands.
            if (!lgcActor.isFlyActor && cfgskill.move_type != 3)
            {
                Singleton<LogicScene>.Instance.CheckCollideElevator(oldPos, newPos, out newPos);
                Singleton<LogicScene>.Instance.CheckCollideMovePlatform(oldPos, newPos, out newPos);
                wall = Singleton<LogicScene>.Instance.CheckCollide(oldPos, element.collideRect, newPos, out newPos, false);
            }

            element.pos = newPos;
            // A jump-trigger skill that hits a ceiling while rising loses its upward speed.
            if (wall && lgcActor.speed.y > 0 && cfgskill.trigger_jump_speed > 0 && lgcActor.UpperIsWall()) lgcActor.speed.y = 0;
            if (cfgskill.can_climb == 1 && lgcPlayer != null && lgcPlayer.CheckClimb(false, true, true, false))
            {
                finished = true;
                return;
            }

            // 检查战士空中目标切换动作是否落地
            bool isLanding = lgcActor.IsLanding();
            // Landing clears the speed unless inertia is negative.
            if (cfgskill.inertia >= 0 && element.speed != VInt2.zero && isLanding) element.speed = VInt2.zero;
            // With land_break 1, the skill stops on the tick the vertical speed reaches 0 after a
            // fall; a fall at or beyond MAX_FALL_SPEED with no horizontal input queues BhvLand
            // next.
            if (beginSpeed < 0 && cfgskill.land_break == 1 && element.speed.y == 0)
            {
                // 在落地那帧停下来
                finished = true;
                if (beginSpeed <= Cfgglobal.MAX_FALL_SPEED && lgcPlayer != null && lgcPlayer.wantDir.x == 0) // 处理跳落到地面后摇
                {
                    BhvLand bhvLand = BaseBehavior.Create<BhvLand>(element);
                    element.SetNextBehavior(bhvLand);
                }
            }

            if (cfgskill.fall_break == 1 && !isLanding) // 没落地中断
            {
                finished = true;
            }
        }

        /// <summary>
        /// 技能结束状态处理
        /// </summary>
        protected virtual void DealEnd()
        {
            if (finished) return;

            bool passedTime = time >= totalTime && element.playedLastSprite;
            bool useBack = lgcActor.atlasAction.backSwing != -1 && lgcActor.spriteIndex >= lgcActor.atlasAction.backSwing;
            if (lgcPlayer != null && (passedTime || useBack) && nextSkillId == 0 && lgcPlayer.autoSkill != 0 && cfgskill.combo != 0)
                SetNext(cfgskill.combo, sacredAndTalentPercent, equipSid);

            if (nextSkillId != 0)
            {
                if (needForceBreak || passedTime || (nextIsCombo && useBack))
                {
                    TurnNext2Curr();
                }
            }
            else
            {
                finished = needForceBreak || passedTime;
            }
        }

        /// <summary>
        /// Recycles the current effects before InitSkillInfo creates new ones, moves the queue into
        /// the current fields and empties the queue. The behavior keeps running, so OnEnd does not
        /// run between chained skills.
        /// </summary>
        void TurnNext2Curr()
        {
            Singleton<VfxUtil>.Instance.RecycleVfx(startVfx);
            Singleton<VfxUtil>.Instance.RecycleVfx(warningVfx);
            startVfx = warningVfx = 0;
            skillId = nextSkillId;
            sacredAndTalentPercent = nextSacredAndTalentPercent;
            equipSid = nextEquipSid;
            cfgTalentSkill = nextCfgTalentSkill;
            nextSkillId = 0;
            nextSacredAndTalentPercent = 0;
            nextEquipSid = 0;
            nextCfgTalentSkill = null;
            InitSkillInfo();
        }
    }
}
