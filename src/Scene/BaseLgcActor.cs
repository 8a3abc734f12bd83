/*
 * Holds the shared combat and physics logic for scene actors. It keeps a raw attribute array
 * filled from the role and template config, and a final attribute array rebuilt lazily from buffs
 * and subclass hooks. It also probes the map for landing and walls, and runs the hit pipeline that
 * turns a skill into damage, life steal, stagger and on-screen feedback. InitFromCfg must run
 * before anything that reads cfg; it fills attrs through FlushAttr and then computes finalAttrs.
 * Writes to attributes other than index 1 set hasAttrChange, and GetFinalAttr or CopyFinalAttrsTo
 * rebuild on the next read. ApplySkill applies damage through AddAttr, whose drop of HP to zero
 * calls OnDead.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf;
using UnityEngine;

namespace Scene
{
    /// <summary>
    /// Actor公共类
    /// </summary>
    internal abstract class BaseLgcActor : BaseLgcElement
    {
        /// <summary>
        /// Dirty flag for finalAttrs. It starts true so the first GetFinalAttr or CopyFinalAttrsTo
        /// rebuilds them, and buff removal or a buff tick that reports a change sets it again.
        /// </summary>
        protected bool hasAttrChange = true; //属性改变标记
        /// <summary>
        /// Raw attributes indexed by attribute id; this class reads index 1 as current HP and index
        /// 2 as max HP. CalculateFinalAttrs reads indices 100 to 141 as per-mille increases for ids
        /// 0 to 41, so the length must stay at least 142.
        /// </summary>
        protected int[] attrs = new int[142]; //原始属性
        /// <summary>
        /// Raw attributes plus buff and subclass contributions, clamped; up to date only while
        /// hasAttrChange is false.
        /// </summary>
        protected int[] finalAttrs = new int[142]; //最终属性
        /// <summary>
        /// Position captured at the start of each frame by TickFirst; ApplySkill compares a
        /// source's value with its current pos to find the attack direction.
        /// </summary>
        protected VInt2 lastFramePos = VInt2.zero; //上一帧位置

        public int exp; //待扣除经验

        /// <summary>
        /// Accumulated stagger. ApplySkill adds cfgskill.rigor[0] per qualifying hit and resets it
        /// to 0 once it reaches cfg.rigor, starting a hurt behavior.
        /// </summary>
        public int rigor; //当前硬直
        internal Cfgrole cfg { get; private set; }

        /// <summary>
        /// Public backing field; writing it directly skips the change flag raised by the bloomSkill
        /// setter.
        /// </summary>
        public int _bloomSkill = 0;

        /// <summary>
        /// Raises change flag 2 only when the value actually changes, so rewriting the same value
        /// is not reported.
        /// </summary>
        public int bloomSkill
        {
            get => _bloomSkill;
            set
            {
                if (_bloomSkill != value)
                {
                    _bloomSkill = value;
                    SetChangeFlag(2);
                }
            }
        }

        private bool _showShadow = false;

        /// <summary>
        /// Recomputed on every pos assignment; change flag 12 is raised only on a real change.
        /// </summary>
        public bool showShadow
        {
            get => _showShadow;
            set
            {
                if (_showShadow != value)
                {
                    _showShadow = value;
                    SetChangeFlag(12);
                }
            }
        } //是否显示阴影
        
        // 水中攻击判定标记
        public bool isInWater = false;

        public int lastSkillTarget; //上一次技能目标id
        /// <summary>
        /// Set to the source element's id in ApplySkill, after the invincibility and miss checks
        /// have passed.
        /// </summary>
        public int lastAtkMeActor; //上一次攻击自己的actor
        
        /// <summary>
        /// Derived from cfg.behavior being 2 or 3; flying actors never show a shadow.
        /// </summary>
        public bool isFlyActor; //是否是飞行类型的actor(敌人)
        
        /// <summary>
        /// Every move re-evaluates the shadow with an IsLanding map probe; the null check on cfg
        /// makes assignments before InitFromCfg or after Recycle yield no shadow.
        /// </summary>
        public override VInt2 pos
        {
            get => base.pos;
            set
            {
                base.pos = value;
                showShadow = cfg != null && cfg.shadow == 1 && !isFlyActor && IsLanding();
            }
        }

        /// <summary>
        /// Any buff of type 3 makes ApplySkill reject the hit outright.
        /// </summary>
        public virtual bool invincible => GetBuffByType(3) != null;
        
        //头顶血条偏移量
        protected int bloodHudOffset = 0;

        #region 属性相关操作接口
        /// <summary>
        /// Order matters here. cfg must be loaded before gravity, the sprite and FlushAttr read it,
        /// and FlushAttr must fill attrs before CalculateFinalAttrs copies them. A face value of 0
        /// or -1 means facing right.
        /// </summary>
        public override void InitFromCfg(int cfgId, int lv)
        {
            sid = cfgId;
            level = lv;
            cfg = Cfgrole.Get(cfgId);
            gravity = cfg.gravity;
            scale = cfg.scale;
            faceRight = cfg.face == 0 || cfg.face == -1;
            isFlyActor = cfg.behavior == 2 || cfg.behavior == 3;
            InitSprite(cfg.res);
            FlushAttr();
            showShadow = cfg.shadow == 1 && !isFlyActor && IsLanding();
            CalculateFinalAttrs();
            SetCurrBehavior(GetDefaultBehavior());
        }

        /// <summary>
        /// Only raw attrs are saved; finalAttrs are rebuilt from them later. The base element state
        /// is nested as its own parsed message so DeserializeProto can hand it back to the base
        /// class.
        /// </summary>
        public override byte[] SerializeProto()
        {
            logicActor logicActor = new logicActor();
            logicActor.CfgId = cfg.id;
            logicActor.Attrs.Clear();
            for (int i = 0; i < attrs.Length; i++)
            {
                logicActor.Attrs.Add(attrs[i]);
            }

            logicActor.LastFramePos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(lastFramePos);
            logicActor.Exp = exp;
            logicActor.Rigor = rigor;
            logicActor.LastSkillTarget = lastSkillTarget;
            logicActor.LastAtkMeActor = lastAtkMeActor;
            logicActor.ShowShadow = _showShadow;
            logicActor.BaseElement = logicElement.Parser.ParseFrom(base.SerializeProto());
            return logicActor.ToByteArray();
        }

        /// <summary>
        /// cfg and the sprite are restored before base.DeserializeProto. showShadow is recomputed
        /// last from the restored state, so the saved shadow value only holds until then.
        /// </summary>
        public override void DeserializeProto(byte[] data)
        {
            logicActor logicActor = logicActor.Parser.ParseFrom(data);
            int cfgId = logicActor.CfgId;
            Array.Clear(attrs, 0, attrs.Length);
            // Longer saved lists are truncated; shorter ones leave the remaining slots at zero
            // from the clear above.
            int count = Mathf.Min(logicActor.Attrs.Count, attrs.Length);
            for (int i = 0; i < count; i++)
            {
                attrs[i] = logicActor.Attrs[i];
            }

            lastFramePos = new VInt2(logicActor.LastFramePos.X, logicActor.LastFramePos.Y);
            exp = logicActor.Exp;
            rigor = logicActor.Rigor;
            lastSkillTarget = logicActor.LastSkillTarget;
            lastAtkMeActor = logicActor.LastAtkMeActor;
            _showShadow = logicActor.ShowShadow;
            cfg = Cfgrole.Get(cfgId);
            isFlyActor = cfg.behavior == 2 || cfg.behavior == 3;
            InitSprite(cfg.res);
            base.DeserializeProto(logicActor.BaseElement.ToByteArray());
            showShadow = cfg.shadow == 1 && !isFlyActor && IsLanding();
        }

        /// <summary>
        /// Rebuilds raw attributes from the role's per-mille factors and the level template for
        /// cfg.type. It returns without changes if no template exists for that type and level. It
        /// does not mark finalAttrs dirty itself.
        /// </summary>
        protected virtual void FlushAttr(bool resetHp = true)
        {
            var ct = Cfgrole_template.GetByTypeAndLevel(cfg.type, level);
            if (ct == null)
            {
                return;
            }

            // The factor is per mille: factor 1500 with template 2000 gives 0.0015 * 1000... i.e.
            // 1.5 * 2000 = 3000. A non-positive result falls back to 100.
            attrs[2] = (int)(cfg.att_max_hp_factor * 0.001f * ct.att_max_hp);
            if (attrs[2] <= 0)
            {
                attrs[2] = 100;
            }

            // With resetHp true, current HP is refilled to the new max; with false, current HP is
            // left as it was.
            if (resetHp)
            {
                attrs[1] = attrs[2];
            }

            // The integer product is divided by 1000 and truncated: factor 1200 with template 55
            // gives 66000 / 1000 = 66.
            attrs[7] = cfg.att_nimble_factor * ct.att_nimble / 1000;
            attrs[8] = cfg.att_lucky_factor * ct.att_lucky / 1000;

            attrs[3] = cfg.att_atk_factor * ct.att_atk / 1000;
            attrs[4] = (int)(cfg.att_def_factor * 0.001f * ct.att_def);
            attrs[5] = cfg.att_matk_factor * ct.att_matk / 1000;
            attrs[6] = (int)(cfg.att_mdef_factor * 0.001f * ct.att_mdef);
            attrs[9] = cfg.att_crit_factor * ct.att_crit / 1000;
            attrs[11] = cfg.att_reduce_damage_factor * ct.att_reduce_damage / 1000;
            attrs[10] = cfg.att_crit_damage_factor * ct.att_crit_damage / 1000;

            attrs[12] = cfg.att_atk_speed_factor * ct.att_atk_speed / 1000;
            attrs[14] = cfg.att_hp_recover_factor * ct.att_hp_recover / 1000;

            attrs[13] = cfg.att_bloodsucking_factor * ct.att_bloodsucking / 1000;
            attrs[15] = cfg.att_ice_factor * ct.att_ice / 1000;
            attrs[16] = cfg.att_fire_factor * ct.att_fire / 1000;
            attrs[17] = cfg.att_poison_factor * ct.att_poison / 1000;
            attrs[18] = cfg.att_thunder_factor * ct.att_thunder / 1000;
            attrs[19] = cfg.att_light_factor * ct.att_light / 1000;
            attrs[20] = cfg.att_dark_factor * ct.att_dark / 1000;
            // att_other and att_other_factor are flat id/value pair lists, and subtracting one
            // from the length skips a trailing unpaired entry. Each template id takes the first
            // matching factor; ids with no factor keep their previous value.
            int otherLen = ct.att_other.Length - 1;
            for (int i = 0; i < otherLen; i += 2)
            {
                int id = ct.att_other[i];
                int val = ct.att_other[i + 1];
                int cfgOtherLen = cfg.att_other_factor.Length - 1;
                for (int j = 0; j < cfgOtherLen; j += 2)
                {
                    if (cfg.att_other_factor[j] == id)
                    {
                        var f = cfg.att_other_factor[j + 1];
                        attrs[id] = f * val / 1000;
                        break;
                    }
                }
            }

            // Index 25 is read as a speed percent by GetInertancePos and CalculateFinalAttrs; 100
            // means unchanged speed.
            attrs[25] = 100;
            exp = ct.exp;
        }

        /// <summary>
        /// Records pos before this frame's movement, so lastFramePos lags pos by one frame.
        /// </summary>
        public override void TickFirst(int delta)
        {
            base.TickFirst(delta);
            lastFramePos = pos;
        }

        /// <summary>
        /// 获取上一帧逻辑位置
        /// </summary>
        public override VInt2 GetLastFramePos() => lastFramePos;

        /// <summary>
        /// 获取原始属性
        /// </summary>
        public int GetAttr(int attrId) => attrs[attrId];

        /// <summary>
        /// 获取最终属性
        /// </summary>
        public int GetFinalAttr(int attrId)
        {
            // Ids 1 and 33 read raw values, so they never trigger a rebuild and ignore buff
            // modifiers.
            if (attrId == 1 || attrId == 33)
            {
                return attrs[attrId];
            }

            // Rebuilds at most once per batch of changes; the flag is cleared before the rebuild
            // runs.
            if (hasAttrChange)
            {
                hasAttrChange = false;
                CalculateFinalAttrs();
            }

            return finalAttrs[attrId];
        }

        /// <summary>
        /// For HP (id 1), the change is clamped so HP stays within 0 and final max HP: with HP 80
        /// and max 100, +50 becomes +20 and -200 becomes -80. Other ids mark finalAttrs dirty and
        /// are floored at 0 after adding. A zero value returns before any of this.
        /// </summary>
        public virtual void AddAttr(int attrId, int value, int mender, int skill, int weapon)
        {
            if (value == 0)
            {
                return;
            }

            if (attrId == 1)
            {
                int maxHp = GetFinalAttr(2);
                int hp = attrs[1];
                if (hp + value > maxHp)
                {
                    value = maxHp - hp;
                }

                if (hp + value < 0)
                {
                    value = -hp;
                }

                // A crossing between zero and positive HP raises change flag 1; hp <= -value means
                // this change empties HP.
                if ((hp == 0 && value > 0) || (hp > 0 && hp <= -value))
                {
                    SetChangeFlag(1);
                }
            }
            else
            {
                hasAttrChange = true;
            }

            attrs[attrId] += value;
            attrs[attrId] = attrs[attrId] < 0 ? 0 : attrs[attrId];
            // OnDead runs when change flag 1 is set and HP ends at 0, passing the killer, skill
            // and weapon ids.
            if (attrId == 1 && GetChangeFlag(1) && attrs[attrId] <= 0)
            {
                OnDead(mender, skill, weapon);
            }
        }

        /// <summary>
        /// Sets a value outright, floored at 0. For HP, the same zero-crossing rule as AddAttr
        /// raises change flag 1, and a value of 0 or less then calls OnDead with no skill or
        /// weapon.
        /// </summary>
        public virtual void ReplaceAttr(int attrId, int value, int mender = 0, bool checkBuffTrigger = true)
        {
            if (attrId == 1)
            {
                int hp = attrs[1];
                if ((hp == 0 && value > 0) || (hp > 0 && value <= 0))
                {
                    SetChangeFlag(1);
                }
            }
            else
            {
                hasAttrChange = true;
            }

            attrs[attrId] = value < 0 ? 0 : value;
            if (attrId == 1 && GetChangeFlag(1) && value <= 0)
            {
                OnDead(mender, 0, 0);
            }
        }

        /// <summary>
        /// 前方是否即将掉落
        /// </summary>
        public bool ForwardWillFall()
        {
            // Probes a 1x1 box moving 30 units down from forwardPos; no collision means there is
            // no ground ahead.
            VInt2 target = forwardPos;
            VInt2 offset = target + VInt2.down * 30;
            return !Singleton<MapManager>.Instance.CheckCollide(target, VInt2.one, offset, out offset);
        }

        /// <summary>
        /// 前方是否为墙体
        /// </summary>
        public bool ForwardIsWall()
        {
            var target = forwardPos;
            // Sweeps the actor's collide box from pos to forwardPos through the scene's collision
            // check.
            return Singleton<LogicScene>.Instance.CheckCollide(pos, collideRect, target, out target);
        }

        /// <summary>
        /// 上方是否为墙体
        /// </summary>
        /// <returns></returns>
        public bool UpperIsWall()
        {
            // Sweeps the collide box 30 units up from pos against the map.
            var offset = pos + VInt2.up * 30;
            return Singleton<MapManager>.Instance.CheckCollide(pos, collideRect, offset, out offset);
        }

        /// <summary>
        /// 是否正在落在地面
        /// </summary>
        /// <returns></returns>
        public virtual bool IsLanding()
        {
            // Counts as landed in either of two cases. In the first, a box of the actor's width
            // and height 20 hits something within 30 units below while not overlapping a map
            // block. In the second, the actor stands on an elevator or moving platform. The
            // non-short-circuit | evaluates all three checks every time.
            VInt2 offset = pos + VInt2.down * 30;
            var longRect = new VInt2(collideRect.x, 20);
            VInt2 offset1;
            return
                (Singleton<LogicScene>.Instance.CheckCollide(pos, longRect, offset, out offset1) &&
                 !Singleton<MapManager>.Instance.isBlock(pos, longRect)) |
                Singleton<LogicScene>.Instance.IsLandingOnElevator(this) |
                Singleton<LogicScene>.Instance.IsLandingOnMovePlatform(this);
        }

        /// <summary>
        /// 落点是否在可穿越阻碍上
        /// </summary>
        public virtual bool IsLandingOnCross()
        {
            // Elevators and moving platforms count as crossable. Otherwise the ground must pass
            // IsLanding's probe and consist only of platform at the probe's end point.
            if (Singleton<LogicScene>.Instance.IsLandingOnElevator(this))
            {
                return true;
            }

            if (Singleton<LogicScene>.Instance.IsLandingOnMovePlatform(this))
            {
                return true;
            }

            VInt2 offset = pos + VInt2.down * 30;
            var longRect = new VInt2(collideRect.x, 20);
            VInt2 offset1;
            return Singleton<LogicScene>.Instance.CheckCollide(pos, longRect, offset, out offset1) &&
                   !Singleton<MapManager>.Instance.isBlock(pos, longRect) &&
                   Singleton<MapManager>.Instance.onlyPlatform(offset, longRect);
        }

        public override void SpeedEvolution(int delta)
        {
            // Downward speed is zeroed on landing, while upward speed on ground is left alone. In
            // the air, gravity scaled by delta / 1000 is subtracted until speed.y reaches the
            // MAX_FALL_SPEED floor: gravity 3000 at delta 20 subtracts 60 per tick.
            bool landing = IsLanding();
            if (speed.y < 0 && landing)
            {
                speed.y = 0;
                return;
            }

            if (!landing && speed.y > Cfgglobal.MAX_FALL_SPEED)
            {
                speed.y -= gravity * delta / 1000;
                if (speed.y < Cfgglobal.MAX_FALL_SPEED)
                {
                    speed.y = Cfgglobal.MAX_FALL_SPEED;
                }
            }
        }

        public override VInt2 GetInertancePos(int delta)
        {
            if (speed == VInt2.zero)
            {
                return pos;
            }

            // Only horizontal speed is scaled by final attribute 25 as a percent. A value of 150
            // adds 50%, so speed.x 400 becomes 600. Values of 0 or less clamp to -100% and stop
            // horizontal motion.
            var offset = speed;
            int speedPercent = GetFinalAttr(25) - 100;
            speedPercent = speedPercent < -100 ? -100 : speedPercent;
            offset.x += offset.x * speedPercent / 100;
            return pos + offset * delta / 1000;
        }

        /// <summary>
        /// 角色死亡
        /// </summary>
        protected virtual void OnDead(long killer, int killSkill, int killWeapon)
        {
            // Switches to the dead behavior before clearing buffs; RemoveAllBuff then marks
            // finalAttrs dirty if any buff existed.
            var bhvDead = BaseBehavior.Create<BhvDead>(this);
            SetCurrBehavior(bhvDead);

            RemoveAllBuff();
        }
        #endregion

        #region Buff相关操作接口
        public override void RemoveAllBuff()
        {
            // Marks finalAttrs dirty and raises change flag 14 only if there is at least one buff
            // to remove.
            hasAttrChange = listBuff.Count > 0;
            if (hasAttrChange)
            {
                SetChangeFlag(14);
            }

            base.RemoveAllBuff();
        }

        public override bool AddBuff(int sid, int ownerId = 0, bool magicAtk = false, bool isEquipSkillBuff = false, int srcSkill = 0, int srcWeapon = 0)
        {
            // An actor with HP 0 accepts no buffs.
            if (GetAttr(1) <= 0)
            {
                return false;
            }

            var succ = base.AddBuff(sid, ownerId, magicAtk, isEquipSkillBuff, srcSkill, srcWeapon);
            // This check runs whether or not the add succeeded. A type 4 buff without a type 3
            // buff switches the actor to the frozen behavior unless it is already frozen.
            if (GetBuffByType(3) == null && GetBuffByType(4) != null &&
                !(currBehavior is BhvFrozen))
            {
                var bhvFrozen = BaseBehavior.Create<BhvFrozen>(this);
                SetCurrBehavior(bhvFrozen);
            }

            return succ;
        }

        #endregion

        #region Buff和Aura影响后最终属性统计
        /// <summary>
        /// Copies the raw attrs, lets each buff add its values, then applies the equipment, upgrade
        /// and event hooks, and finally the per-mille increases.
        /// </summary>
        protected virtual void CalculateFinalAttrs()
        {
            int oldMaxHp = finalAttrs[2];
            attrs.CopyTo(finalAttrs, 0);
            for (int i = 0; i < listBuff.Count; i++)
            {
                listBuff[i].AddAttsTo(finalAttrs);
            }

            AddEquipToFinalAttrs();

            AddUpgradeToFinalAttrs();

            AddEventsToFinalAttrs();
            
            // Each id i from 0 to 41 is raised by the per mille at i + 100: a base of 200 with 150
            // gives 200 + 30000 / 1000 = 230. Ids 2 to 8 floor at 1, id 41 is left unclamped, and
            // the rest floor at 0. Ids 42 and up are copied without clamping.
            for (int i = 0; i < 42; i++)
            {
                int val = finalAttrs[i];
                int increase = finalAttrs[i + 100];
                if (val != 0 && increase != 0)
                {
                    val += val * increase / 1000;
                }

                if (i >= 2 && i <= 8)
                {
                    finalAttrs[i] = val < 1 ? 1 : val;
                }
                else if (i != 41)
                {
                    finalAttrs[i] = val < 0 ? 0 : val;
                }
            }

            // If max HP changed, current HP shifts by the same amount and is clamped between 1 and
            // the new max. Going from max 100 to 120 with HP 50 gives 70; going from 100 to 40
            // with HP 30 gives 1. This is skipped on the first calculation (old max 0) and for
            // dead actors.
            int newMaxHp = finalAttrs[2];
            int hp = attrs[1];
            if (hp > 0 && oldMaxHp > 0 && oldMaxHp != newMaxHp)
            {
                hp += newMaxHp - oldMaxHp;
                hp = hp <= 0 ? 1 : hp;
                hp = hp > newMaxHp ? newMaxHp : hp;
                attrs[1] = hp;
            }

            // Keeps the move animation speed in step with final attribute 25.
            if (currBehavior is BhvMove)
            {
                SetActionSpeed(finalAttrs[25]);
            }
        }

        /// <summary>
        /// Hooks for subclasses to add to finalAttrs after buffs and before the per-mille
        /// increases; they are empty here.
        /// </summary>
        protected virtual void AddEquipToFinalAttrs()
        {
        }

        protected virtual void AddUpgradeToFinalAttrs()
        {
        }

        protected virtual void AddEventsToFinalAttrs()
        {
        }
        #endregion

        #region Aura相关操作接口
        protected override void TickAura(int delta)
        {
            // Expired auras (remainTime 0) go back to the shared cache, and the index steps back
            // after RemoveAt so the next aura is not skipped.
            for (int i = 0; i < listAura.Count; i++)
            {
                var aura = listAura[i];
                aura.Tick(delta);
                if (aura.remainTime == 0)
                {
                    LgcAura.listCache.Add(aura);
                    listAura.RemoveAt(i);
                    --i;
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Brings finalAttrs up to date and writes them into the target's raw attrs, so a bullet
        /// starts from its owner's buffed stats.
        /// </summary>
        public void CopyFinalAttrsTo(BaseLgcActor lgcActor)
        {
            if (hasAttrChange)
            {
                hasAttrChange = false;
                CalculateFinalAttrs();
            }

            finalAttrs.CopyTo(lgcActor.attrs, 0);
        }

        /// <summary>
        /// 处理玩家入参
        /// </summary>
        public override void HandleInput(LogicInput input)
        {
            // Dead or frozen actors ignore input; only PLAY_ANIM is handled here, starting an
            // animation behavior from the input's array.
            if (GetAttr(1) <= 0 || currBehavior is BhvFrozen)
            {
                return;
            }

            if (input.type == InputType.PLAY_ANIM)
            {
                var bhvPlayAnim = BaseBehavior.Create<BhvPlayAnim>(this);
                bhvPlayAnim.Set(input.arr, input.arrSize);
                SetCurrBehavior(bhvPlayAnim);
            }
        }

        public override void Tick(int delta)
        {
            base.Tick(delta);
            // Buffs and auras tick only while HP is above 0.
            if (GetAttr(1) <= 0)
            {
                return;
            }

            TickBuff(delta);
            TickAura(delta);
        }

        /// <summary>
        /// Works in two passes. First, expired buffs are removed and cached, each marking
        /// finalAttrs dirty and raising change flag 14. Then the remaining buffs tick, and any that
        /// reports a change sets the dirty flag.
        /// </summary>
        protected override void TickBuff(int delta)
        {
            //buff时间流逝
            for (int i = 0; i < listBuff.Count; i++)
            {
                var buff = listBuff[i];
                if (buff.remainTime == 0)
                {
                    hasAttrChange = true;
                    LgcBuff.listCache.Add(buff);
                    listBuff.RemoveAt(i);
                    SetChangeFlag(14);
                    --i;
                }
            }

            //计算buff效果
            for (int i = 0; i < listBuff.Count; i++)
            {
                hasAttrChange |= listBuff[i].Tick(delta, this);
                // A buff tick can kill the actor, so the rest are skipped once HP reaches 0.
                if (GetAttr(1) <= 0)
                {
                    //处理完buff后死亡则跳出循环
                    break;
                }
            }
        }

        //遮挡检测
        protected override void CheckShowSelf()
        {
            // A view distance of 0 disables the check.
            var self = Singleton<LogicScene>.Instance.self;
            int viewDis = self.viewDis;
            if (viewDis == 0)
            {
                showSelf = true;
                return;
            }

            // The actor is shown only within 90% of the view distance on each axis from a point
            // 2000 above the local player, and only if a straight map ray to that point is clear.
            // A view distance of 10000 gives a 9000 limit.
            viewDis = viewDis * 90 / 100;
            VInt2 selfPos = self.pos + VInt2.up * 2000;
            VInt2 pos = this.pos;
            int dis = selfPos.x - pos.x;
            dis = dis < 0 ? -dis : dis;
            if (dis > viewDis)
            {
                showSelf = false;
                return;
            }

            dis = selfPos.y - pos.y;
            dis = dis < 0 ? -dis : dis;
            if (dis > viewDis)
            {
                showSelf = false;
                return;
            }

            MapManager mapMgr = Singleton<MapManager>.Instance;
            VInt2 offset;
            showSelf = !mapMgr.straightRayhit(pos, selfPos, true, out offset);
        }

        //是否未命中
        protected bool DealMiss()
        {
            // On a miss, an empty popup with the '/' marker is requested at the actor and
            // bloodHudOffset is incremented without the wrap used in ApplySkill.
            bool miss = FightMath.JudgeMiss(this);
            if (miss)
            {
                BloodUI ui = UI.UIManager.Instance.FindScene<BloodUI>();
                if (ui != null)
                {
                    ++bloodHudOffset;
                    ui.RequestBlood(string.Empty, pos.vec3, bloodHudOffset, false, '/');
                }
            }

            return miss;
        }

        /// <summary>
        /// Resolves one hit from src. Self-hits, invincible targets and misses return false.
        /// Otherwise it computes and applies damage, heals the attacker by life steal, handles
        /// kills, stagger and feedback, and returns true.
        /// </summary>
        internal override bool ApplySkill(BaseLgcElement src, Cfgskill cfgskill, Cfgtalent_skill cfgtalent_Skill, int sacredAndTalentPercent, int chargePower, int equipSid)
        {
            if (src == this || invincible)
            {
                return false;
            }

            if (DealMiss())
            {
                return false;
            }

            lastAtkMeActor = src.id;
            BaseLgcActor srcActor = src as BaseLgcActor;
            // A bullet credits its owner for stats, skill levels and kills. If the owner is
            // missing or not an actor, this is null and the bullet itself, holding copied owner
            // stats, is used instead.
            BaseLgcActor srcActorOrMaster = src.EType == ElementType.Bullet ? Singleton<LogicScene>.Instance.GetElement(src.ownerId) as BaseLgcActor : srcActor;
            // Falls back to 1 when no actor owner resolves; type 2 is cast to LgcPet below.
            int srcType = srcActorOrMaster == null ? 1 : srcActorOrMaster.cfg.type;
            DplPlayer dplPlayer = SingletonDataPool<DplPlayer>.Instance;
            // A nonzero final attribute 31 switches to percentage damage of this actor's max HP,
            // skipping crits, skill ratios, shields and charge.
            int damage = GetFinalAttr(31);
            bool blockShield = false;
            bool crit = false;
            // Attack direction is the source's movement this frame; if it did not move
            // horizontally, its side relative to this actor is used. isBackHit is true
            // when the attack comes from behind the actor.
            bool isBackHit = faceRight != (src.GetLastFramePos().x == src.pos.x ? src.GetLastFramePos().x > pos.x : src.GetLastFramePos().x > src.pos.x);
            if (damage == 0)
            {
                crit = FightMath.JudgeCrit(srcActorOrMaster == null ? srcActor : srcActorOrMaster, isBackHit);
                damage = FightMath.CalculateBaseDamage(srcActorOrMaster == null ? srcActor : srcActorOrMaster, this, crit, cfgskill.hurt_type == 2);
                //技能计算伤害的比例
                int level = dplPlayer.GetSkillAbilityLevel(srcType, RogueSkillAbility.DAMAGE_RATIO);
                // The ratio is a percent chosen by the source type's DAMAGE_RATIO ability level,
                // taken from the talent skill when one is given: base 500 at ratio 120 gives 600.
                damage = damage * (cfgtalent_Skill == null ? cfgskill.damage_ratio[level] : cfgtalent_Skill.re_damage_ratio[level]) / 100;

                // 杀怪词条计算
                damage += damage > 100000 ? (int)(damage * 0.001f * sacredAndTalentPercent) : (damage * sacredAndTalentPercent / 1000);
                
                // Against monsters, equipment skills of the player behind the hit may rewrite
                // damage. This covers direct player hits and bullets owned by a player; pet hits
                // are credited to the local player.
                if (this is LgcMonster monster)
                {
                    var player = src as LgcPlayer;
                    if (player == null && src is LgcBullet)
                    {
                        player = srcActorOrMaster as LgcPlayer;
                    }

                    if (player == null && srcActorOrMaster != null && srcActorOrMaster is LgcPet)
                    {
                        player = Singleton<LogicScene>.Instance.self;
                    }

                    if (player != null)
                    {
                        damage = player.HandleAttackEquipSkill(player, monster, damage, isBackHit, srcType == 1 ? 0 : 2, cfgskill.hurt_type == 2, cfgskill.id);
                    }

                    if (cfgskill.ignore_role_shield == 0)
                    {
                        // Shield type 1 blocks hits from the front and type 2 blocks hits from
                        // behind; the damage is scaled by shield_damage per mille.
                        if (cfg.shield_type == 1 && !isBackHit || cfg.shield_type == 2 && isBackHit)
                        {
                            blockShield = true;
                            damage = damage > 1000000
                                ? (int)(damage * 0.001f * cfg.shield_damage)
                                : damage * cfg.shield_damage / 1000;
                            // Only a negative result is raised to 1; a scaled value of exactly 0
                            // stays 0.
                            damage = damage < 0 ? 1 : damage;
                        }
                    }

                    //精灵特有词条伤害加成
                    if (srcType == 2)
                    {
                        // The pet bonus is a percent added on top: 50 becomes 150%, so 1000 damage
                        // gives 1500.
                        int petAddPercent = dplPlayer.GetEnhancementPetValue((srcActorOrMaster as LgcPet).sacredId);
                        if (petAddPercent != 0)
                        {
                            petAddPercent += 100;
                            int petAddDamage = damage > 1000000 ? (int)(damage * (0.01f * petAddPercent)) : damage * petAddPercent / 100;
                            //增加伤害太多了，先做个溢出处理
                            damage = petAddDamage < damage * 0.001f ? (damage > 10000000 ? int.MaxValue : damage) : petAddDamage;
                        }
                    }
                }

                //技能蓄力的伤害倍数
                if (chargePower != 100)
                {
                    // chargePower is a percent where 100 means no change: 150 turns 400 into 600.
                    // Above 1000000, the multiplier is not applied.
                    if (damage <= 1000000)
                    {
                        damage = damage * chargePower / 100;
                        damage = damage < 0 ? 1 : damage;
                    }
                    else
                    {
                        damage = damage < 0 ? 1 : damage;
                    }
                }
                damage = FightMath.CalculateDarkIncDamage(srcActorOrMaster == null ? srcActor : srcActorOrMaster, damage);
            }
            else
            {
                //百分比伤害上下限处理
                int maxHp = GetFinalAttr(2);
                // Damage is a percent of max HP: 10 against 5000 max HP deals 500.
                damage = maxHp > 1000000 ? (int)(maxHp * 0.01f * damage) : damage * maxHp / 100;
            }
            // Credit goes to the bullet's owner when it resolves, otherwise to src; this HP change
            // may call OnDead.
            AddAttr(1, -damage, srcActorOrMaster == null ? src.id : srcActorOrMaster.id, cfgskill.id, equipSid);
            //技能吸血处理
            int blood = 0;
            // Life steal applies only to a living attacker actor, and AddAttr clamps the heal to
            // its max HP.
            if (srcActorOrMaster != null && srcActorOrMaster.GetAttr(1) > 0)
            {
                blood = FightMath.CalculateBloodSucking(srcActorOrMaster);
                srcActorOrMaster.AddAttr(1, blood, srcActorOrMaster.id, cfgskill.id, equipSid);
            }

            // The sprite flashes only when hurt_color has at least three entries.
            if (damage > 0 && cfgskill.hurt_color.Length >= 3)
            {
                SetSpriteColor(cfgskill.hurtColor, Cfgglobal.HURT_COLOR_DELTA);
            }

            // On a kill, equipment skills get a second call with damage 0. A bullet's owner is
            // looked up directly here rather than through srcActorOrMaster.
            bool alive = GetAttr(1) > 0;
            if (!alive)
            {
                var monster = this as LgcMonster;
                if (monster != null)
                {
                    LgcPlayer player = src as LgcPlayer;
                    if (player == null && src is LgcBullet)
                    {
                        player = Singleton<LogicScene>.Instance.GetElement(src.ownerId) as LgcPlayer;
                    }

                    if (player == null && srcActorOrMaster != null && srcActorOrMaster is LgcPet)
                    {
                        player = Singleton<LogicScene>.Instance.self;
                    }

                    if (player != null)
                    {
                        player.HandleAttackEquipSkill(player, monster, 0,  isBackHit, srcType == 1 ? 0 : 2, cfgskill.hurt_type == 2, cfgskill.id);
                    }
                }
            }

            // A triggered passive skill on a surviving target cancels stagger gain for this hit.
            bool passiveSkill = alive && DealPassiveSkill();

            var bhvUseSkill = currBehavior is BhvUseSkill ? currBehavior as BhvUseSkill : null;
            // Being in a skill whose ignore_rigor is 1 also blocks stagger gain.
            bool ignoreRigor = bhvUseSkill != null && bhvUseSkill.cfgskill != null ? bhvUseSkill.cfgskill.ignore_rigor == 1 : false;

            int prePriority = currBehavior is BhvHurt ? ((currBehavior as BhvHurt).priority) : Int32.MinValue;
            // Stagger requires rigor_param to have at least four entries and a nonzero first
            // entry. Its second entry must also exceed the priority of any running hurt behavior;
            // with none running, anything above int.MinValue qualifies.
            bool needStun = cfgskill.rigor_param.Length >= 4 && cfgskill.rigor_param[0] != 0 && cfgskill.rigor_param[1] > prePriority;
            // Stagger is also skipped for frozen actors and when final attribute 40 is above 0.
            if (!passiveSkill && !ignoreRigor && needStun && alive && !(currBehavior is BhvFrozen) && GetFinalAttr(40) <= 0)
            {
                rigor += cfgskill.rigor[0];
            }

            //硬直满层，挨打特效
            if (rigor >= cfg.rigor)
            {
                // This runs even when no rigor was added, so a cfg.rigor of 0 or less starts a
                // hurt behavior on every hit. The queued next behavior is dropped first.
                rigor = 0;
                var bhvHurt = BaseBehavior.Create<BhvHurt>(this);
                bhvHurt.Set(src, cfgskill.rigor_param, cfgskill.hurt_back);
                SetNextBehavior(null);
                SetCurrBehavior(bhvHurt, currBehavior is BhvMove);
            }

            if (damage > 0)
            {
                dplPlayer.AddHurtStatistics(damage);
            }
            BloodUI bloodUI = UI.UIManager.Instance.FindScene<BloodUI>();
            if (bloodUI != null)
            {
                // The offset cycles 1, -1, 0 so consecutive popups alternate positions; the life
                // steal popup at the attacker uses the same offset.
                ++bloodHudOffset;
                if (bloodHudOffset > 1)
                {
                    bloodHudOffset = -1;
                }
                bloodUI.RequestBlood(damage.ToString(), pos.vec3, bloodHudOffset, crit, crit ? '\n' : '\0');
                if (blood > 0 && srcActorOrMaster != null)
                {
                    bloodUI.RequestBlood(blood.ToString(), srcActorOrMaster.pos.vec3, bloodHudOffset,
                        false, '\u0014');
                }
            }

            // The role's own hurt effect and sound take precedence. Otherwise the skill's shield
            // variants are used on a shield block when set, else its normal ones.
            var vfxName = string.IsNullOrEmpty(cfg.hurt_vfx) ? (blockShield && !string.IsNullOrEmpty(cfgskill.shield_hurt_vfx) ? cfgskill.shield_hurt_vfx : cfgskill.hurt_vfx) : cfg.hurt_vfx;
            // The effect is placed at half the collide height, scaled by 1/1000.
            Singleton<VfxUtil>.Instance.ShowVfx(vfxName, null, pos.vec3 + Vector3.up * collideRect.y/2000f, Vector3.one, Vector3.zero,
                2, !faceRight, "monster_effect");    // 挨打特效
            var audioName = string.IsNullOrEmpty(cfg.hurt_audio) ? (blockShield && !string.IsNullOrEmpty(cfgskill.shield_hurt_audio) ? cfgskill.shield_hurt_audio : cfgskill.hurt_audio) : cfg.hurt_audio;
            Singleton<AudioUtil>.Instance.Play2dEffect(audioName);
            return true;
        }

        /// <summary>
        /// 处理被动技能
        /// </summary>
        protected virtual bool DealPassiveSkill()
        {
            // Returns true only if four conditions hold. The role must have a passive skill, and
            // that skill's cooldown group must be free. The random roll must not exceed percent.
            // Finally, the optional attribute check must pass.
            if (cfg.passive_skill == 0)
            {
                return false;
            }

            var cfgpassiveSkill = Cfgpassive_skill.Get(cfg.passive_skill);
            var skill = Cfgskill.Get(cfgpassiveSkill.skill);
            if (Singleton<LogicScene>.Instance.IsSkillCD(id, skill.cd_group))
            {
                return false;
            }

            if (LgcRandomNumber.Get() > cfgpassiveSkill.percent)
            {
                return false;
            }

            // Compares attribute check_att[0] with check_att[2] percent of attribute check_att[1],
            // both read from this actor; equation 1 requires strictly greater and equation 2
            // strictly less. HP 300 against 50% of max HP 1000 fails equation 1 because 300 <=
            // 500.
            if (cfgpassiveSkill.check_att.Length >= 4)
            {
                int checkAttr = cfgpassiveSkill.check_att[0];
                int selfAttr = checkAttr == 1 ? GetAttr(checkAttr) : GetFinalAttr(checkAttr);
                checkAttr = cfgpassiveSkill.check_att[1];
                int threshold = checkAttr == 1 ? GetAttr(checkAttr) : GetFinalAttr(checkAttr);
                threshold = threshold * cfgpassiveSkill.check_att[2] / 100;
                int equation = cfgpassiveSkill.check_att[3];
                if (equation == 1 && selfAttr <= threshold)
                {
                    return false;
                }
                else if (equation == 2 && selfAttr >= threshold)
                {
                    return false;
                }
            }

            return true;
        }

        #region Pool相关操作接口
        public override void Recycle()
        {
            // Resets pooled state after the base reset.
            base.Recycle();
            cfg = null;
            hasAttrChange = true;
            lastFramePos = VInt2.zero;
            Array.Clear(attrs, 0, 142);
            Array.Clear(finalAttrs, 0, 142);
            rigor = 0;
            _showShadow = false;
            // Goes through the setter, so a nonzero value raises change flag 2, while _showShadow
            // above is cleared without a flag.
            bloomSkill = 0;
            isInWater = false;
        }
        #endregion

        #region toSting
        public override string ToString()
        {
            // Appends only nonzero raw attributes as id=value pairs after the base text.
            string str = "(";
            for (int i = 0; i < 142; i++)
            {
                if (attrs[i] != 0)
                {
                    str += i.ToString() + "=" + attrs[i].ToString() + ",";
                }
            }

            return base.ToString() + str;
        }
        #endregion

        /// <summary>
        /// 打印最终属性
        /// </summary>
        public string FinalAttrString()
        {
            // Lists nonzero final attributes with localized names from att_ keys; it reads
            // finalAttrs as they are, without rebuilding when dirty.
            string str = "role id=" + sid.ToString() + ",finalAttrs:";
            for (int i = 0; i < 142; i++)
            {
                if (finalAttrs[i] != 0)
                {
                    str += "\n" + i.ToString() + "(" + T.t("att_" + i.ToString()) + ")=" + finalAttrs[i].ToString();
                }
            }

            return str;
        }
    }
}
