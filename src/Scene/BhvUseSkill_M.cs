/*
 * Applies a monster's skill hits to the local player frame by frame, and handles the player's
 * shield and counter responses. DealTrigger visits each sprite frame the animation advanced since
 * the last update and tests the attack rectangle against the player. CheckFightBack decides
 * whether the hit is turned back: a blocking shield starts a counter skill and returns a negative
 * rate, and an active beat-back skill returns a positive rate. DealTrigger then hurts or staggers
 * the monster, or applies the hit to the player.
 */
namespace Scene
{
    /// <summary>
    /// 释放技能行为：怪物技能
    /// </summary>
    internal class BhvUseSkill_M : BhvUseSkill
    {

        protected override void InitTarget()
        {
            // The monster always targets the local player.
            imageTarget = logicScene.self;
        }

        protected override void DealTrigger()
        {
            int deltaCount = element.lastSpriteChangeCount;
            int index = element.spriteIndex;

            LgcPlayer player = logicScene.self;
            // Frames are handled oldest first. With 3 frames advanced and spriteIndex 10, the loop
            // visits frames 8, 9 and 10.
            for (int i = 1; i <= deltaCount; i++)
            {
                int backward = deltaCount - i;

                if (element == null)   //经过ApplySkill后 玩家杀死怪物，则当前元素变为null
                    break;

                DealTost(element as BaseLgcActor, element.spriteIndex - backward);

                // A skill with no trigger count still runs DealTost but never hits.
                if (cfgskill.trigger_num <= 0)
                    continue;

                // Frame offset within the current action's sprite range.
                int spIndex = index + i - deltaCount - element.atlasAction.range.x;
                if (!PrepareAttackRect(spIndex))
                    continue;

                //  是否需要处理角色，已死亡，已溶解等状态
                if (player.needRemove || player.dissolve != 0)
                    continue;

                //  检查是否命中过
                if (listHitedTarget != null && listHitedTarget.Contains(player.id))
                    continue;

                //  检查碰撞范围
                if (player.GetAttr(AttrType.HP) <= 0 || !IntMath.IsRectIntersect(element.pos, attackRect, player.pos, player.collideRect))
                    continue;

                BhvShield behavior = player.currBehavior as BhvShield;
                // The shield config is read before CheckFightBack, which can replace the player's
                // current behavior.
                Cfgshield_skill cfgShield = behavior == null ? null : behavior.cfg;
                int beatBackRate = CheckFightBack(player);
                // A positive rate hits the monster with its own skill at that percent. A negative
                // shield rate skips that and can only stagger it.
                if (beatBackRate != 0)
                {
                    //  这段处理百分比，下一段处理反击技能
                    if (beatBackRate > 0)
                        element.ApplySkill(player, cfgskill, null, 0, beatBackRate, equipSid);

                    //  小额的反击：有时候也要判断一下 普通beatback机制
                    if (element != null && cfgShield != null && cfgskill.ignore_fight_back == 0)
                    {
                        // The stagger uses the shield's rigor and knock-back values, and the
                        // return skips any later frames.
                        BhvHurt behaviorA = BaseBehavior.Create<BhvHurt>(element);
                        behaviorA.Set(player, cfgShield.rigor_param, cfgShield.hurt_back);
                        element.SetNextBehavior(null);
                        element.SetCurrBehavior(behaviorA);
                        return;
                    }
                }
                else
                {

                    // A normal hit at 100 percent. Buffs compare aim_buff_odds against a fresh
                    // random number.
                    bool apply = player.ApplySkill(element, cfgskill, null, 0, 100, equipSid);

                    //  Buff ID非0，角色存活，敌方Buff
                    if (cfgskill.aim_buff != 0 && player.GetAttr(AttrType.HP) > 0 && cfgskill.aim_buff_odds >= LgcRandomNumber.Get())
                        player.AddBuff(cfgskill.aim_buff, element.id, cfgskill.hurt_type == 2, false, skillId);

                    if (cfgskill.aim_aura != 0 && player.GetAttr(AttrType.HP) > 0)
                        player.AddAura(cfgskill.aim_aura);

                    // A non-repeating skill records the player so later frames don't hit again.
                    if (cfgskill.trigger_repeat == 0)
                        listHitedTarget.Add(player.id);

                        //  攻击技能造成伤害
                        if (apply && cfgskill.hit_setback.Length >= 4)
                    {
                        // hit_setback holds four values. The first is scaled by 0.01 and the rest
                        // by 0.001 before they go to SetTimeScale.
                        SttWorld state = Singleton<StateManager>.Instance.currState as SttWorld;
                        if (state != null)
                            state.SetTimeScale(cfgskill.hit_setback[0] * 0.01f, cfgskill.hit_setback[1] * 0.001f,
                                cfgskill.hit_setback[2] * 0.001f, cfgskill.hit_setback[3] * 0.001f);

                    }

                    if (apply && cfgskill.shake == 1)
                        Singleton<CameraMgr>.Instance.shakeCamera(new UnityEngine.Vector2(0.5f, 0.5f), 0.2f, 3, 0.1f, 45, new UnityEngine.Vector3(), 100f*0.0001f);
                }
            }
        }


        //  格挡反击：怪物处理
        protected override int CheckFightBack(BaseLgcActor actor)
        {

            // Only players can block or counter.
            if (!(actor is LgcPlayer))
                return 0;

            //  怪物攻击方向和玩家处于不同方向
            bool faceRight = element.pos.x >= actor.pos.x;
            // The player must face the monster: facing right when the monster is at or to the
            // right of them.
            if (actor.faceRight != faceRight)
                return 0;

            int rate = 0;


            //  进入反击状态
            if (actor.currBehavior is BhvShield)
            {
                BhvShield behaviorShield = actor.currBehavior as BhvShield;
                if (!behaviorShield.canBeatBack)
                    return 0;

                // The ratio is picked by the player's shield counter ability level.
                rate = behaviorShield.cfg.fight_back_ratio[
                    SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(actor.cfg.type, RogueSkillAbility.SHIELD_FIGHT_BACK_RATIO)];

                behaviorShield.TriggerBeatBack(true);

                if(behaviorShield.cfg.self_buff != 0)
                    actor.AddBuff(behaviorShield.cfg.self_buff, element.id, false, false,skillId, (actor as LgcPlayer).lastSkillEquipSid);

                BhvUseSkill behavior = BaseBehavior.Create<BhvUseSkill>(actor);


                // Counter start index: a rate of 150 gives 500, and any rate up to 100 gives 0.
                int index = rate * 10;
                index -= 1000;
                index = index < 0 ? 0 : index;

                //  反击技能
                behavior.Set(behaviorShield.cfg.fight_back_skill, index);
                actor.SetNextBehavior(null);
                actor.SetCurrBehavior(behavior);

                //  发动反击：
                rate = -rate;
            }
            //  检查向自己发动反击
            else if (actor.currBehavior is BhvUseSkill)
            {
                BhvUseSkill behaivorUseSkill = actor.currBehavior as BhvUseSkill;
                if (!behaivorUseSkill.beatBack)
                    return 0;


                // An active beat-back skill chains into its configured follow-up and reflects at
                // its configured rate.
                behaivorUseSkill.SetNext(behaivorUseSkill.cfgskill.beat_back[(int)BeatBackConfig.Skill]);
                rate = behaivorUseSkill.cfgskill.beat_back[(int)BeatBackConfig.Rate];

                Singleton<VfxUtil>.Instance.ShowVfx(
                    behaivorUseSkill.cfgskill.beat_back_vfx,
                    null,
                    actor.pos.vec3,
                    actor.faceRight ? UnityEngine.Vector3.one : new UnityEngine.Vector3(-1, 1,1) ,
                    UnityEngine.Vector3.zero, 2f);
            }

            //  可以反击：统计
            if( rate != 0)
                Singleton<AccountAnalysis>.Instance.onRiposteSuc();

            return rate;

        }

    }
}
