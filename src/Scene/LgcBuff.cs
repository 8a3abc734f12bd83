/*
 * Holds the runtime state of one buff on an actor and of one piece of equipment; both types take
 * spare instances from a static pool list in Create. The buff's Tick is called with the elapsed
 * time: it counts remainTime down and decides when the buff fires. Trigger then applies the
 * configured HP or MP change with popups, the hurt behaviour and effects, while TriggerAttr fills
 * the attrs array that AddAttsTo adds into the holder's final stats. SerializeProto and
 * DeserializeProto copy the same fields so the state can go over the network. LgcEquip copies an
 * Equipment's arrays and adds its attributes in the same way.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scene
{
    internal class LgcBuff
    {

        public int sid { get; private set; }
        internal Cfgbuff cfg { get; private set; }
        public int remainTime;
        private bool magicAtk;  //否是魔法攻击, 默认物理攻击
        public int ownerId;
        private int attrHurt;
        private int currInterval;
        public int triggerCount;
        private bool hasTriggerAttr;
        public bool isEquipSkillBuff;
        /// <summary>
        /// Per-attribute bonuses this buff adds, indexed by AttrType and summed into the holder's final
        /// stats by AddAttsTo.
        /// </summary>
        private int[] attrs = new int[(int)AttrType.WITH_RATIO_COUNT];
        private int srcSkill;
        private int srcWeapon;
        /// <summary>
        /// Pool of spare instances; Create takes the first one before it allocates a new buff.
        /// </summary>
        public static List<LgcBuff> listCache = new List<LgcBuff>();

        #region 网络交互
        /// <summary>
        /// Writes every runtime field so a peer can rebuild the buff exactly; attrs go out as a
        /// flat list of AttrType.WITH_RATIO_COUNT values.
        /// </summary>
        public buff SerializeProto()
        {
            buff proto = new buff();
            proto.Sid = sid;
            proto.OwnerId = ownerId;
            proto.RemainTime = remainTime;
            proto.CurrInterval = currInterval;
            proto.TriggerCount = triggerCount;
            proto.HasTriggerAttr = hasTriggerAttr;
            proto.IsEquipSkillBuff = isEquipSkillBuff;
            proto.AttrHurt = attrHurt;
            proto.MagicAtk = magicAtk;
            proto.Attrs.Clear();
            for (int i = 0; i < attrs.Length; ++i)
            {
                proto.Attrs.Add(attrs[i]);
            }
            proto.SrcSkill = srcSkill;
            proto.SrcWeapon = srcWeapon;
            return proto;
        }
        public void DeserializeProto(buff data)
        {
            this.sid = data.Sid;
            this.ownerId = data.OwnerId;
            this.remainTime = data.RemainTime;
            this.currInterval = data.CurrInterval;
            this.triggerCount = data.TriggerCount;
            this.hasTriggerAttr = data.HasTriggerAttr;
            this.isEquipSkillBuff = data.IsEquipSkillBuff;
            this.attrHurt = data.AttrHurt;
            this.magicAtk = data.MagicAtk;
            this.srcSkill = data.SrcSkill;
            this.srcWeapon = data.SrcWeapon;
            // Clearing first keeps a shorter incoming list from leaving stale values past its end,
            // and longer lists are cut at AttrType.WITH_RATIO_COUNT.
            System.Array.Clear(this.attrs, 0, this.attrs.Length);
            int count = Mathf.Min(data.Attrs.Count, this.attrs.Length);
            for (int i = 0; i < count; ++i)
            {
                attrs[i] = data.Attrs[i];
            }
            this.cfg = Cfgbuff.Get(sid);
            if (this.cfg == null)
            {
                this.remainTime = 0;
                return;
            }
        }
        #endregion

        private void Init(int sid, BaseLgcElement selfActor, int ownerId, bool magicHurt, bool isEquipSkillBuff, int srcSkill, int srcWeapon)
        {
            this.sid = sid;
            this.ownerId = ownerId;
            this.magicAtk = magicHurt;
            this.srcSkill = srcSkill;
            this.srcWeapon = srcWeapon;
            this.triggerCount = 0;
            this.hasTriggerAttr = false;
            this.isEquipSkillBuff = isEquipSkillBuff;
            // A missing config leaves remainTime at 0, the expired state, and skips the rest.
            // currInterval starts at the absolute interval, so a positive interval first fires
            // after one full interval.
            this.cfg = Cfgbuff.Get(sid);
            if (this.cfg == null)
            {
                this.remainTime = 0;
                return;
            }
            this.attrHurt = 0;
            this.remainTime = cfg.duration;
            this.currInterval = Mathf.Abs(cfg.interval);

            System.Array.Clear(attrs, 0, attrs.Length);

            // Rule 1 applies the attribute bonus once, at creation. hasTriggerAttr stops Tick from
            // applying it a second time.
            if (cfg.attr_rule == 1 && selfActor is BaseLgcActor)
            {
                hasTriggerAttr = true;
                TriggerAttr(selfActor as BaseLgcActor);
            }
        }

        public static LgcBuff Create(int buffId, BaseLgcElement selfActor, int ownerId, bool magicAtk, bool isEquipSkillBuff, int srcSkill, int srcWeapon)
        {
            LgcBuff LgcBuff;
            if (listCache.Count > 0)
            {
                LgcBuff = listCache[0];
                listCache.RemoveAt(0);
            }
            else
            {
                LgcBuff = new LgcBuff();
            }
            // With buffId 0 no Init runs, so the returned object keeps whatever field values it
            // already had.
            if (buffId != 0)
            {
                LgcBuff.Init(buffId, selfActor, ownerId, magicAtk, isEquipSkillBuff, srcSkill, srcWeapon);
            }
            return LgcBuff;
        }

        /// <summary>
        /// Computes the base damage from the owner to actor, which serves as the per-mille base for
        /// hurt_type 4 and -4. If the owner is no longer in the scene, the buff ends.
        /// </summary>
        private void CalculateAttrHurt(BaseLgcActor actor)
        {
            BaseLgcElement element = Singleton<LogicScene>.Instance.GetElement(ownerId);
            BaseLgcActor owner = element == null ? null : element as BaseLgcActor;
            if (owner == null)
            {
                remainTime = 0;
                return;
            }
            attrHurt = FightMath.CalculateBaseDamage(owner, actor, false, magicAtk);
        }

        public bool Tick(int delta, BaseLgcActor actor)
        {
            // For hurt_type 4 or -4 the base damage is worked out lazily, on a tick where attrHurt
            // is still 0. A result of 0 ends the buff.
            if (attrHurt == 0)
            {
                if (cfg.hurt_type == 4 || cfg.hurt_type == -4)
                {
                    CalculateAttrHurt(actor);
                    if (attrHurt == 0)
                    {
                        remainTime = 0;
                    }
                }
            }
            // remainTime 0 means expired. A negative value never counts down, so such a buff lasts
            // until something sets it to 0.
            if (remainTime == 0)
            {
                return false;
            }
            if (remainTime > 0)
            {
                remainTime -= delta;
                // The clamp stops an overshoot from turning into a negative, never-ending time.
                // The buff still fires on the tick that empties it.
                remainTime = remainTime < 0 ? 0 : remainTime;
            }
            bool stateChange = false;
            if (!hasTriggerAttr && cfg.attr_rule == 1)
            {
                hasTriggerAttr = true;
                stateChange = TriggerAttr(actor);
            }
            // interval decides timing. 0 fires once, on the first tick. A negative value fires at
            // once and then every |interval|; for example, -500 fires on the first tick and then
            // currInterval counts down from 500. A positive value waits one interval before the
            // first fire.
            if (triggerCount == 0 && cfg.interval <= 0)//第一次触发
            {
                stateChange |= Trigger(actor);
                return stateChange;
            }
            else if (cfg.interval == 0)
            {
                return stateChange;
            }
            currInterval -= delta;
            if (currInterval <= 0)
            {
                // Adding the interval keeps the overshoot: with an interval of 500 and
                // currInterval at -20, the next fire is 480 away, not 500.
                currInterval += Mathf.Abs(cfg.interval);
                stateChange |= Trigger(actor);
            }
            return stateChange;
        }

        /// <summary>
        /// 返回actor的状态是否发生变化
        /// </summary>
        private bool Trigger(BaseLgcActor actor)
        {
            if (actor == null)
            {
                remainTime = 0;
                return false;
            }
            // The check runs before the increment, so with max 3 it fires on counts 0 to 2, three
            // times in all.
            if (cfg.max_trigger_count > 0 && triggerCount >= cfg.max_trigger_count)
            {
                return false;
            }
            ++triggerCount;
            bool stateChange = false;
            // A positive hurt_type changes HP and a negative one changes MP; 1 or -1 is a
            // flat value, 4 or -4 is per mille of attrHurt, and the others are per mille of the
            // max or current value.
            if (cfg.hurt_type > 0)
            {
                int hurt = cfg.hurt;
                if (cfg.hurt_type == 4)   //状态增加伤害的事件
                {
                    hurt = attrHurt * hurt / 1000;
                }
                else if (cfg.hurt_type != 1)
                {
                    int baseHp = cfg.hurt_type == 2 ? actor.GetFinalAttr((int)AttrType.MAX_HP) : actor.GetAttr((int)AttrType.HP);
                    // Above one million, baseHp * hurt could pass int.MaxValue (3,000,000 × 1000
                    // already does), so float math is used there. Otherwise, MAX_HP 2000 with hurt
                    // -50 gives -100.
                    hurt = baseHp > 1000000 ? (int)(baseHp * 0.001f * hurt)
                        : baseHp * hurt / 1000;
                }
                actor.AddAttr((int)AttrType.HP, hurt, ownerId, srcSkill, srcWeapon);
                stateChange = hurt != 0;
                if (stateChange)
                {
                    // The popup, the hurt behaviour and the red flash apply only to an actor that
                    // is still alive after the change.
                    bool actorAlive = actor.GetAttr((int)AttrType.HP) > 0;
                    BloodUI bloodScene = actorAlive ? UI.UIManager.Instance.FindScene<BloodUI>() : null;
                    if (bloodScene != null)
                    {
                        // missType is -1, 0 or 1.
                        int missType = UnityEngine.Random.Range(0, 1000) % 3 - 1;
                        bloodScene.RequestBlood(Mathf.Abs(hurt).ToString(),
                            actor.pos.vec3, missType, false, hurt > 0 ? '\x14' : '<');
                    }
                    // A new BhvHurt replaces the current behaviour only if rigor_param[1] beats
                    // the running BhvHurt's priority. Any other behaviour counts as int.MinValue
                    // and so is always beaten. The queued next behaviour is dropped first.
                    int currPriority = actor.currBehavior is BhvHurt ? (actor.currBehavior as BhvHurt).priority : int.MinValue;
                    if (actorAlive && cfg.rigor_param.Length >= 4 && cfg.rigor_param[1] > currPriority)
                    {
                        BhvHurt bhvHurt = BaseBehavior.Create<BhvHurt>(actor);
                        bhvHurt.Set(actor, cfg.rigor_param, null);
                        actor.SetNextBehavior(null);
                        actor.SetCurrBehavior(bhvHurt, actor.currBehavior is BhvMove);
                    }
                    if (!string.IsNullOrEmpty(cfg.trigger_vfx))
                    {
                        Singleton<VfxUtil>.Instance.ShowVfx(cfg.trigger_vfx,
                            null, actor.pos.vec3 + Vector3.up * actor.collideRect.y / 2000f,
                            Vector3.one, Vector3.zero, 2, !actor.faceRight, actor.EType == ElementType.Player ? "player_effect" : "monster_effect");
                    }
                    if (!string.IsNullOrEmpty(cfg.trigger_sfx))
                    {
                        Singleton<AudioUtil>.Instance.Play2dEffect(cfg.trigger_sfx);
                    }
                    // Only HP losses flash the sprite red.
                    if (actorAlive && hurt < 0)
                    {//红色高亮
                        actor.SetSpriteColor(Color.red, Cfgglobal.HURT_COLOR_DELTA);
                    }
                }
            }
            else if (cfg.hurt_type < 0)
            {
                int hurt = cfg.hurt;
                if (cfg.hurt_type == -4)
                {
                    hurt = attrHurt * hurt / 1000;
                }
                else if (cfg.hurt_type != -1)
                {
                    int defense = cfg.hurt_type == -2 ? actor.GetFinalAttr((int)AttrType.MAX_MP) : actor.GetAttr((int)AttrType.MP);
                    hurt = defense * hurt / 1000;
                }
                actor.AddAttr((int)AttrType.MP, hurt, ownerId, srcSkill, srcWeapon);
                stateChange = hurt != 0;
                if (stateChange)
                {
                    if (!string.IsNullOrEmpty(cfg.trigger_vfx))
                    {
                        Singleton<VfxUtil>.Instance.ShowVfx(cfg.trigger_vfx,
                            null, actor.pos.vec3 + Vector3.up * actor.collideRect.y / 2000f,
                            Vector3.one, Vector3.zero, 2, !actor.faceRight, actor.EType == ElementType.Player ? "player_effect" : "monster_effect");
                    }
                    if (!string.IsNullOrEmpty(cfg.trigger_sfx))
                    {
                        Singleton<AudioUtil>.Instance.Play2dEffect(cfg.trigger_sfx);
                    }
                }
            }
            // Rules other than 1 add the attribute bonus again on every fire, so with attr_change
            // {5, 10} three fires leave attrs[5] at 30.
            if (cfg.attr_rule != 1)
            {
                stateChange |= TriggerAttr(actor);
            }
            return stateChange;
        }
        /// <summary>
        /// attr_change holds index and value pairs; HP and MP are skipped because Trigger
        /// changes them directly.
        /// </summary>
        private bool TriggerAttr(BaseLgcActor actor)
        {
            // With attr_rule 3, each value is multiplied by the player's totalEnhancementLevel and
            // replaces the stored one (level 4 turns 10 into 40), and a change is reported only
            // when the value differs; a holder that is not a player ends the buff. Any other rule
            // adds to the stored value and always reports a change.
            if (cfg.attr_change.Length >= 2)
            {
                LgcPlayer player = actor as LgcPlayer;
                bool affterByLevel = cfg.attr_rule == 3;
                if (affterByLevel && player == null)
                {
                    remainTime = 0;
                    return false;
                }
                bool stateChange = false;
                for (int i = 0; i < cfg.attr_change.Length; i += 2)
                {
                    int attrIndex = cfg.attr_change[i];
                    if ((int)AttrType.HP == attrIndex
                        || (int)AttrType.MP == attrIndex)
                    {
                        continue;
                    }
                    int attrValue = cfg.attr_change[i + 1];
                    attrValue *= affterByLevel ? player.totalEnhancementLevel : 1;
                    stateChange = affterByLevel ? stateChange || attrs[attrIndex] != attrValue : true;
                    attrs[attrIndex] = attrValue + (affterByLevel ? 0 : (attrs[attrIndex]));
                }
                return stateChange;
            }
            return false;
        }

        /// <summary>
        /// Expired buffs (remainTime 0) add nothing, while a buff with a negative, non-expiring
        /// remainTime still adds. finalAttrs needs at least AttrType.WITH_RATIO_COUNT entries.
        /// </summary>
        public void AddAttsTo(int[] finalAttrs)
        {
            if (remainTime == 0)
            {
                return;
            }
            int maxIndex = (int)AttrType.WITH_RATIO_COUNT;
            for (int i = 0; i < maxIndex; ++i)
            {
                int attrValue = attrs[i];
                finalAttrs[i] += attrValue;
            }
        }
    }
    /// <summary>
    /// Logic-side equipment data, with the same pooling and additive attribute model as LgcBuff.
    /// </summary>
    internal class LgcEquip
    {
        public int id;
        public Cfgequip cfg;
        public int equipSkillCount;
        public int skill;
        //内置属性数组
        public int[] attrs = new int[(int)AttrType.WITH_RATIO_COUNT];
        //装备词条属性数组
        public int[] arrEquipSkill = new int[5];
        public int[] arrEquipSkillDamage = new int[5];
        public static List<LgcEquip> listCache = new List<LgcEquip>();

        /// <summary>
        /// Takes the first pooled instance if there is one; a reused instance keeps its old values
        /// until Fill copies over them.
        /// </summary>
        public static LgcEquip Create()
        {
            LgcEquip LgcEquip;
            if (listCache.Count > 0)
            {
                LgcEquip = listCache[0];
                listCache.RemoveAt(0);
            }
            else
            {
                LgcEquip = new LgcEquip();
            }
            return LgcEquip;
        }

        public void AddAttsTo(int[] finalAttrs)
        {
            for (int i = 0; i < (int)AttrType.WITH_RATIO_COUNT; ++i)
            {
                finalAttrs[i] += attrs[i];
            }
        }

        /// <summary>
        /// Copies as many entries as each local array holds, so each source array needs at least
        /// that many: AttrType.WITH_RATIO_COUNT for attrs and 5 for each skill array.
        /// </summary>
        public void Fill(Equipment equ)
        {
            id = equ.id;
            cfg = equ.cfgequip;
            skill = equ.skill;
            equipSkillCount = equ.equipSkillCount;
            System.Array.Copy(equ.attrs, this.attrs, attrs.Length);
            System.Array.Copy(equ.arrEquipSkill, this.arrEquipSkill, arrEquipSkill.Length);
            System.Array.Copy(equ.arrEquipSkillDamage, this.arrEquipSkillDamage, arrEquipSkillDamage.Length);
        }
    }
}
