/*
 * Runs a configured role in the logic scene. It is built from config or a saved proto, shown or
 * hidden by task and event progress, ticked for timed disappearance and the boss HUD, and driven
 * through behaviors picked by HandleInput and GetDefaultBehavior. InitFromCfg and DeserializeProto
 * both subscribe OnTaskChange and OnEventFinish to EventCenter and call them once with -1 to apply
 * current progress. Recycle removes those handlers using the addTaskListener and addEventListener
 * flags, so it has to run before the object is reused. OnDead pays drops, exp, gold and soul to
 * the local player, then either keeps the element as a state-1 role or plays death.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf;
using Vector3 = UnityEngine.Vector3;

namespace Scene
{
    /// <summary>
    /// The state field switches the role between two modes. State 0 can be hit, summons on death
    /// and shows the hit HUD. State 1 refuses skills, hides the boss HUD and can start BhvTalk on
    /// INTERACTION.
    /// </summary>
    internal class LgcMonster : BaseLgcActor
    {
        /// <summary>
        /// Holds 0 or 1 in the branches here. It comes from config in InitFromCfg, is set to 1 by
        /// OnDead when dead_to_npc is 1, and is set back to 0 by TO_MONSTER_STATE.
        /// </summary>
        public int state;

        // 休眠状态
        public bool sleep;
        // 任务state
        // 任务or事件存在并且满足条件,才会显示self
        public bool taskShow;

        /// <summary>
        /// These flags record whether this instance subscribed to EventCenter, so Recycle removes
        /// exactly the handlers that were added.
        /// </summary>
        private bool addTaskListener;
        private bool addEventListener;

        public VInt2 bornPos; // 出生点
        /// <summary>
        /// The countdown uses the same units as Tick's delta. A positive value counts down to 0. A
        /// negative value counts up to 0 and also ends early once the owner element is gone or
        /// dead. Zero means no timer.
        /// </summary>
        public int autoDisappearTime; // 自动消失时间
        /// <summary>
        /// Set to 5000 when a player's skill lands while state is 0 and HP stays above 0. Tick
        /// drains it by delta only while it is positive, so it can stop a little below zero.
        /// </summary>
        public int playerHitMeDelta; // 玩家攻击我 时间间隔 计数
        public bool hasInteraction; // used for task

        /// <summary>
        /// Tick reloads this counter to 20, so the boss distance check runs once every 20 ticks.
        /// </summary>
        private int checkShowBossHudDelta;

        public override bool canInteract
        {
            // Only a state-1 role that is currently shown can be interacted with.
            get { return state == 1 && _showSelf; }
        }

        public override VInt2 forwardPos
        {
            // Gives a point half the collision width ahead of the center on the facing side. With
            // pos.x 1000 and a width of 400 facing left, x becomes 800.
            get { return pos + (faceRight ? VInt2.right : VInt2.left) * collideRect.x / 2; }
        }

        /// <summary>
        /// One node is reused as the last step of every FLY path. Its pos is overwritten for each
        /// request, so successive paths share the same object.
        /// </summary>
        private LdtkMap.AStarNode flyEndNode = Singleton<LdtkMap.AStarMgr>.Instance.getCertainAStarNodeByPos(VInt2.zero);

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.Monster;
            Cfgrole cfgrole = Cfgrole.Get(cfgId);
            // Behaviors 2 and 4 start asleep, and GetDefaultBehavior returns BhvSleep_M while
            // sleep stays true.
            sleep = cfgrole.behavior == 2 || cfgrole.behavior == 4;

            // state and sleep come from a direct config lookup before the base call; everything
            // after that reads the inherited cfg.
            state = cfgrole.state;

            base.InitFromCfg(cfgId, lv);

            // Becomes true only when the config state is 0.
            farawayCancelTick = cfg.state == 0;

            if (cfg.aura != 0) AddAura(cfg.aura);

            addTaskListener = cfg.show_task.Length != 0;
            addEventListener = cfg.show_event.Length != 0;

            // With no task or event gates the role is visible at once. Otherwise taskShow starts
            // false and the handlers below decide it from current progress.
            taskShow = cfg.show_task.Length == 0 && cfg.show_event.Length == 0;
            if (addTaskListener)
            {
                EventCenter.onTaskFinish += OnTaskChange;
                EventCenter.onTaskStartProceed += OnTaskChange;
                // Passing -1 bypasses the id filter in OnTaskChange, so progress already made is
                // applied now instead of waiting for the next event.
                OnTaskChange(-1);
            }

            if (addEventListener)
            {
                EventCenter.onEventFinish += OnEventFinish;
                OnEventFinish(-1);
            }

            // Runs after the listeners so the zoom trigger also matches taskShow in the ungated
            // and event-only cases, which OnTaskChange does not reach.
            ResetZoomTrigger();
        }

        protected override void InitSprite(string path)
        {
            base.InitSprite(path);
            // Queues an async preload for each package image index of the atlas.
            if (atlas != null)
            {
                int arrPackageLen = atlas.packageImage.Length;
                for (int i = 0; i < arrPackageLen; i++)
                {
                    ResCenter.Instance.PreloadAsync(atlas.GetResPath(i));
                }
            }
        }

        protected override void CheckShowSelf()
        {
            base.CheckShowSelf();

            // Gating can only hide the sprite. A false base result is kept, and a true one is
            // replaced by taskShow.
            if (_showSelf)
                showSelf = taskShow;
        }

        public override bool AddBuff(int sid, int ownerId = 0, bool magicAtk = false, bool isEquipSkillBuff = false, int srcSkill = 0, int srcWeapon = 0)
        {
            var bhv = currBehavior;
            // Sleeping or waking monsters reject every buff, including the one FallOut adds.
            if (bhv is BhvSleep_M || bhv is BhvSleep || bhv is BhvAwake) return false;

            return base.AddBuff(sid, ownerId, magicAtk, isEquipSkillBuff, srcSkill, srcWeapon);
        }

        protected override void TickAction(int delta)
        {
            // Gated monsters that are not yet shown skip base action ticking entirely.
            if (!taskShow) return;
            base.TickAction(delta);
        }

        protected override void AmendPosition(VInt2 oldRect)
        {
            // Flyers skip ground correction, and PosChange is flagged only when the correction
            // moved the monster.
            if (isFlyActor) return;
            VInt2 v1 = pos;
            base.AmendPosition(oldRect);
            if (v1 != pos)
                SetChangeFlag(ElementChangeFlag.PosChange);
        }

        public override byte[] SerializeProto()
        {
            // The monster fields are stored next to the base actor bytes, which are re-parsed as a
            // nested logicActor message; DeserializeProto reverses this.
            var proto = new logicMonster {
                BornPos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(bornPos),
                AutoDisappearTime = autoDisappearTime,
                State = state,
                Sleep = sleep,
                PlayerHitMeDelta = playerHitMeDelta,
                
                BaseActor = logicActor.Parser.ParseFrom(base.SerializeProto())
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            var proto = logicMonster.Parser.ParseFrom(data);
            bornPos = new VInt2(proto.BornPos.X, proto.BornPos.Y);
            autoDisappearTime = proto.AutoDisappearTime;
            state = proto.State;
            sleep = proto.Sleep;
            playerHitMeDelta = proto.PlayerHitMeDelta;

            // Aura, gate flags and listeners are not saved. They are rebuilt from cfg after the
            // base restore, as in InitFromCfg, and taskShow is recomputed rather than loaded.
            base.DeserializeProto(proto.BaseActor.ToByteArray());

            if (cfg.aura != 0) AddAura(cfg.aura);
            taskShow = cfg.show_task.Length == 0 && cfg.show_event.Length == 0;
            addTaskListener = cfg.show_task.Length != 0;
            addEventListener = cfg.show_event.Length != 0;
            if (addTaskListener)
            {
                EventCenter.onTaskFinish += OnTaskChange;
                EventCenter.onTaskStartProceed += OnTaskChange;
                OnTaskChange(-1);
            }

            if (addEventListener)
            {
                EventCenter.onEventFinish += OnEventFinish;
                OnEventFinish(-1);
            }

            // Final attributes are recalculated once all fields are in place.
            CalculateFinalAttrs();
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            // This returns BhvFrozen when a FROZEN buff is present and there is no INVINCIBLE buff.
            if (GetBuffByType((int)STATE_BUFF_TYPE.INVINCIBLE) == null && GetBuffByType((int)STATE_BUFF_TYPE.FROZEN) != null)
                return BaseBehavior.Create<BhvFrozen>(this);

            // State 1 or behavior 1 ignores sleep: the role idles on the ground and falls in the
            // air.
            if (state == 1 || cfg.behavior == 1)
            {
                return IsLanding() ? BaseBehavior.Create<BhvIdle>(this) : BaseBehavior.Create<BhvFall>(this);
            }

            if (cfg.behavior == 2)
            {
                if (sleep)
                {
                    return BaseBehavior.Create<BhvSleep_M>(this);
                }

                // Behavior 2 goes through BhvAwake only when leaving BhvSleep_M. Otherwise it
                // idles even in the air, whereas behavior 4 below falls.
                return currBehavior is BhvSleep_M ? BaseBehavior.Create<BhvAwake>(this) : BaseBehavior.Create<BhvIdle>(this);
            }

            if (cfg.behavior == 4)
            {
                if (sleep)
                {
                    return BaseBehavior.Create<BhvSleep_M>(this);
                }

                return currBehavior is BhvSleep_M ? BaseBehavior.Create<BhvAwake>(this) : IsLanding() ? BaseBehavior.Create<BhvIdle>(this) : BaseBehavior.Create<BhvFall>(this);
            }

            // Any other behavior value idles.
            return BaseBehavior.Create<BhvIdle>(this);
        }

        public override void Tick(int delta)
        {
            base.Tick(delta);

            // The hit cooldown drains even while dead. A value of 300 with delta 500 ends at -200
            // and stops draining there.
            playerHitMeDelta -= playerHitMeDelta > 0 ? delta : 0;

            // Dead monsters skip the timers and the boss HUD.
            if (GetAttr((int)AttrType.HP) <= 0) return;

            if (autoDisappearTime < 0)
            {
                // A negative timer ties the monster to its owner. If ownerId no longer resolves to
                // a living actor, the monster disappears at once.
                BaseLgcActor lgcActor = Singleton<LogicScene>.Instance.GetElement(ownerId) as BaseLgcActor;
                if (lgcActor == null || lgcActor.GetAttr((int)AttrType.HP) <= 0)
                {
                    AutoDisapear();
                    return;
                }
                
            }

            // Both signs move toward 0 by delta and clamp there. -100 with delta 33 gives -67,
            // while 20 with delta 33 gives 0 and triggers the disappearance.
            if (autoDisappearTime != 0)
            {
                if (autoDisappearTime > 0)
                {
                    autoDisappearTime -= delta;
                    autoDisappearTime = autoDisappearTime < 0 ? 0 : autoDisappearTime;
                }
                else
                {
                    autoDisappearTime += delta;
                    autoDisappearTime = autoDisappearTime > 0 ? 0 : autoDisappearTime;
                }

                if (autoDisappearTime == 0)
                {
                    AutoDisapear();
                    return;
                }
            }

            //1.NPC不显示血条
            //2.睡眠状态的boss 不显示血条
            if (this.state == 1 || this.cfg.type != RoleType.BOSS || this.sleep) return;

            this.checkShowBossHudDelta--;
            // The counter starts at 0, so the first eligible tick checks immediately.
            if (this.checkShowBossHudDelta <= 0)
            {
                this.checkShowBossHudDelta = 20;
                BaseLgcElement self = Singleton<LogicScene>.Instance.self;
                //当玩家onscreen时 显示boss血条
                if (self != null)
                {
                    VInt2 dis = self.pos - this.pos;
                    // Compares the squared distance, so no square root is taken. RequestHUD gets
                    // Int32.MaxValue here, 0 on disappearance and death, and 5 on a hit.
                    if (dis.sqrMagnitudeLong < 700000000L)
                    {
                        UI.UIManager.Instance.FindOrOpenScene<HudUI>().RequestHUD(this, Int32.MaxValue, 50.0f);
                    }
                }
            }
        }

        /// <summary>
        /// Zeroes HP directly, clears the HUD, removes this id from Brain's thinkers and switches
        /// to BhvDisappear.
        /// </summary>
        private void AutoDisapear()
        {
            ReplaceAttr((int)AttrType.HP, 0);
            UI.UIManager.Instance.FindOrOpenScene<HudUI>().RequestHUD(this, 0, 0);
            Singleton<Brain>.Instance.RemoveThinker(id);

            BaseBehavior bhv = BaseBehavior.Create<BhvDisappear>(this);
            SetCurrBehavior(bhv);
        }

        protected override void OnDead(long killer, int killSkill, int killWeapon)
        {
            UI.UIManager.Instance.FindOrOpenScene<HudUI>().RequestHUD(this, 0, 0);

            //死亡去除buff
            RemoveAllBuff();

            // sleep is restored from config, so a behavior 2 or 4 role that survives as state 1 or
            // is revived sleeps again.
            sleep = cfg.behavior == 2 || cfg.behavior == 4;
            if (cfg.dead_to_npc == 1)
            {
                // With dead_to_npc the role becomes state 1 with HP refilled to MAX_HP, floored at
                // 1, and idles instead of dying.
                state = 1;
                int hp = GetFinalAttr((int) AttrType.MAX_HP);
                hp = hp < 1 ? 1 : hp;
                ReplaceAttr((int) AttrType.HP, hp);
                BhvIdle bhv = BaseBehavior.Create<BhvIdle>(this);
                SetCurrBehavior(bhv);
            }
            else
            {
                BhvDead bhv = BaseBehavior.Create<BhvDead>(this);
                SetCurrBehavior(bhv);
            }

            LogicScene scene = Singleton<LogicScene>.Instance;
            LgcPlayer self = scene.self;
            DplPlayer player = SingletonDataPool<DplPlayer>.Instance;

            // Each drop gets a free position within 1000 of the corpse and a fresh id. Type-1
            // items also play a sound picked by quality, where quality 1 uses index 0. Each sound
            // is delayed 0.15 after the previous one, so three such items play at 0, 0.15 and 0.3.
            List<LgcItem> drops = DropMath.CpuDrop(cfg.drop, self, level);
            if (drops != null)
            {
                int count = 0;
                for (int i = 0; i < drops.Count; i++)
                {
                    LgcItem item = drops[i];
                    item.pos = scene.GetEnableItemPos(pos, 1000);
                    item.id = DplPlayer.uniqueIdGen;
                    scene.AddElement(item);


                    if (item.cfgitem.type == 1)
                    {
                        Singleton<AudioUtil>.Instance.Play2dEffect(
                            Cfgglobal.DROP_SFX[item.cfgitem.quality - 1], count * 0.15f);
                        count++;
                    }
                }
            }


            var dropTable = Cfgdrop.Get(cfg.drop);
            // The table's map element spawns within 3000 only when the roll is at or under
            // elements_odds and no element with that id is already in the scene.
            if (dropTable != null && dropTable.elements != 0 && LgcRandomNumber.Get() <= dropTable.elements_odds)
            {
                bool b = scene.GetByMapElementId(dropTable.elements) != null;
                if (!b)
                {
                    VInt2 xy = scene.GetEnableItemPos(pos, 3000);
                    Cfgmap_element cfgMapElement = Cfgmap_element.Get(dropTable.elements);
                    Singleton<LogicScene>.Instance.GenElements(cfgMapElement, xy.vec3);
                }
            }

            int exp = 0;
            if (Singleton<MapManager>.Instance.cfgmap.type != MapType.ENDLESS)
            {
                // EXP_UP is in thousandths: a base of 200 with EXP_UP 250 gives 200*1250/1000 =
                // 250. Endless maps give no exp.
                exp = this.exp * (1000 + self.GetFinalAttr((int) AttrType.EXP_UP)) / 1000;
                self.AddExp(exp);

                player.AddPetExp(exp);
            }

            // GOLD_UP is a percentage of the base: gold 30 with 150 gives 45. At 0 no gold is
            // paid.
            int gold = cfg.gold * self.GetFinalAttr((int)AttrType.GOLD_UP) / 100;
            player.gold += gold;
            Singleton<AccountAnalysis>.Instance.onGetCoin(gold);

            // SOUL_UP works like GOLD_UP: soul 20 with 50 gives 10.
            int soul = cfg.soul * self.GetFinalAttr((int)AttrType.SOUL_UP) / 100;
            player.soul += soul;
            Singleton<AccountAnalysis>.Instance.onGetSoul(soul);

            player.ReportMonsterDead(this);

            // The kill counter is indexed by role type relative to RoleType.NORMAL.
            player.arrKillMonsterForStep[this.cfg.type - RoleType.NORMAL]++;

            scene.ReportMonsterDead(this);

            EventCenter.Dispatch_onMonsterDead(sid);

            Vector3 pos3D = pos.vec3;

            if (exp > 0)
            {
                // The second argument is 3 for normal or minion, 6 for elite and 12 for any other
                // type; the soul effect below passes the soul amount instead.
                Singleton<RenderScene>.Instance.AddFlyVfx(1,
                    (cfg.type == RoleType.NORMAL || cfg.type == RoleType.MINION) ? 3 : (cfg.type == RoleType.ELITE) ? 6 : 12,
                    pos3D);
            }

            if (soul > 0)
            {
                Singleton<RenderScene>.Instance.AddFlyVfx(2, soul, pos3D);
            }

            // Timed monsters leave Brain here as well as in AutoDisapear.
            if (autoDisappearTime != 0) Singleton<Brain>.Instance.RemoveThinker(id);


            // Only monsters still in state 0 summon on death, so a dead_to_npc role that just
            // switched to 1 never does.
            if (state == 0 && cfg.dead_summon != 0)
            {
                scene.ReqSummon(cfg.dead_summon, null, pos, level, faceRight, 0, 0);
            }

            if (cfg.dead_cinema != 0)
            {
                CinemaUI.OpenWith(cfg.dead_cinema);
            }

            Singleton<AccountAnalysis>.Instance.onEnemyKilling(sid, cfg.type, killSkill, killWeapon);
        }

        internal override bool ApplySkill(BaseLgcElement src, Cfgskill cfgskill, Cfgtalent_skill cfgtalent_Skill, int sacredAndTalentPercent, int chargePower, int equipSid)
        {
            // Roles in state 1 and invincible, sleeping or waking ones are not hit at all and
            // return false.
            if (state == 1 || invincible) return false;

            if (this.currBehavior is BhvSleep_M || this.currBehavior is BhvAwake) return false;

            bool beHit = base.ApplySkill(src, cfgskill, cfgtalent_Skill, sacredAndTalentPercent, chargePower, equipSid);
            // The combo count rises for every call that reaches the base, whether beHit is true or
            // not.
            SingletonDataPool<DplPlayer>.Instance.AddComboHit();

            if (this.state == 0 && GetAttr((int)AttrType.HP) > 0)
            {
                if (src.EType == ElementType.Player)
                {
                    this.playerHitMeDelta = 5000;
                }

                // Bosses pass 50 as the last HUD argument and all other types pass 30.
                UI.UIManager.Instance.FindScene<HudUI>().RequestHUD(this, 5, cfg.type == RoleType.BOSS ? 50 : 30);
            }

            return beHit;
        }

        protected override bool DealPassiveSkill()
        {
            // Frozen monsters never fire passive skills.
            if (this.currBehavior is BhvFrozen) return false;
            if (base.DealPassiveSkill())
            {
                // On success the configured passive skill replaces the current behavior and clears
                // any queued next one.
                Cfgpassive_skill cfgPassiveSkill = Cfgpassive_skill.Get(this.cfg.passive_skill);
                BhvUseSkill_M bu = BaseBehavior.Create<BhvUseSkill_M>(this);
                bu.Set(cfgPassiveSkill.skill, 0);
                SetNextBehavior(null);
                SetCurrBehavior(bu);
                return true;
            }

            return false;
        }

        public override void HandleInput(LogicInput input)
        {
            base.HandleInput(input);

            // REVIVE runs before the alive check so it can act on a dead monster: it gives full
            // HP, moves the monster back to bornPos and starts BhvRevive.
            if (input.type == InputType.REVIVE)
            {
                ReplaceAttr((int)AttrType.HP, GetFinalAttr((int)AttrType.MAX_HP));
                SetChangeFlag(ElementChangeFlag.AliveChange);
                Transfer(bornPos);
                var bhv = BaseBehavior.Create<BhvRevive>(this);
                SetCurrBehavior(bhv);
            }

            // Every other input is ignored while dead, dissolving or frozen.
            if (GetAttr((int) AttrType.HP) <= 0 || dissolve > 0 || currBehavior is BhvFrozen) return;

            switch (input.type)
            {
                case InputType.M_MOVE_START:
                {
                    if (currBehavior is BhvIdle)
                    {
                        BhvMove_M move = BaseBehavior.Create<BhvMove_M>(this);
                        move.Set(input.param, input.arrSize, input.vec2);
                        SetCurrBehavior(move);
                    }
                    else if(currBehavior is BhvMove_M)
                    {
                        ((BhvMove_M)currBehavior).Set(input.param, input.arrSize, input.vec2);
                    }
                    break;
                }
                case InputType.JUMP_START:
                {
                    // A jump is refused during a skill. Otherwise it replaces the current behavior
                    // and clears the queued one.
                    if (currBehavior is BhvUseSkill_M) return;

                    BhvJump_M jump = BaseBehavior.Create<BhvJump_M>(this);
                    SetCurrBehavior(jump);
                    SetNextBehavior(null);
                    break;
                }
                case InputType.USE_SKILL:
                {
                    // Skills are refused while asleep or while already casting, hurt or dead.
                    if (sleep || this.currBehavior is BhvUseSkill_M || this.currBehavior is BhvHurt ||
                        this.currBehavior is BhvDead) return;
                    var skill = BaseBehavior.Create<BhvUseSkill_M>(this);
                    skill.Set(input.param, 0);
                    SetNextBehavior(null);
                    SetCurrBehavior(skill);

                    break;
                }
                case InputType.STOP_MOVE:
                {
                    if (currBehavior is BhvMove_M)
                    {
                        BhvIdle idle = BaseBehavior.Create<BhvIdle>(this);
                        SetCurrBehavior(idle);
                    }

                    break;
                }
                case InputType.FLY:
                {
                    if(currBehavior is BhvUseSkill_M) return;

                    List<LdtkMap.AStarNode> list = Singleton<LdtkMap.AStarMgr>.Instance.findPath(pos, input.vec2);
                    // A failed search still yields a path holding only the end node, so the
                    // monster flies straight at the target.
                    if (list == null) list = new List<LdtkMap.AStarNode>();

                    flyEndNode.pos = input.vec2;
                    list.Add(flyEndNode);

                    // An active flight is retargeted in place rather than restarted.
                    if (currBehavior is BhvFly)
                    {
                        ((BhvFly)currBehavior).Set(list);
                    }
                    else
                    {
                        BhvFly flyBhv = BaseBehavior.Create<BhvFly>(this);
                        flyBhv.Set(list);
                        SetCurrBehavior(flyBhv);
                    }
                    
                    break;
                }
                case InputType.INTERACTION:
                {
                    // The interaction flag is set in any state, but only an idle state-1 role
                    // starts talking.
                    hasInteraction = true;
                    SetChangeFlag(ElementChangeFlag.InteractionChange);
                    if (state == 1 && this.currBehavior is BhvIdle)
                    {
                        BhvTalk bhv = BaseBehavior.Create<BhvTalk>(this);
                        SetCurrBehavior(bhv);
                    }

                    break;
                }
                case InputType.TO_MONSTER_STATE:
                {
                    // Switches the role back to state 0 without changing its behavior.
                    state = 0;
                    break;
                }
                case InputType.AWAKE:
                {
                    BhvAwake bhv = BaseBehavior.Create<BhvAwake>(this);
                    SetCurrBehavior(bhv);
                    break;
                }
                case InputType.AUTO_SKILL:
                {
                    DealPassiveSkill();
                    break;
                }
            }
        }

        private void OnTaskChange(int sid)
        {
            var arr = cfg.show_task;
            // Ignores task ids outside show_task, and -1 forces a recheck. Visibility follows
            // IsTaskProceed over the whole list, so it can turn off again, and the zoom trigger is
            // synced after.
            if (arr.Length == 0 || (sid != -1 &&!Contains(arr, sid))) return;

            taskShow = SingletonDataPool<DplPlayer>.Instance.IsTaskProceed(cfg.show_task);
            if (_showSelf) showSelf = taskShow;

            ResetZoomTrigger();
        }

        private void OnEventFinish(int id)
        {
            var arr = cfg.show_event;
            // Any one event from show_event found in listEvent makes the role visible. This
            // handler never sets taskShow back to false.
            if (arr.Length == 0 || (id != -1 && !Contains(arr, id))) return;

            int len = arr.Length;
            for (int i = 0; i < len; i++)
            {
                if (SingletonDataPool<DplPlayer>.Instance.listEvent.Contains(arr[i]))
                {
                    taskShow = true;
                    break;
                }
            }

            if (_showSelf) showSelf = taskShow;
        }

        /// <summary>
        /// Plain linear search over the id array, false for an empty array.
        /// </summary>
        private bool Contains(int[] arr, int v)
        {
            int len = arr.Length;
            for (int i = 0; i < len; i++)
            {
                if (arr[i] == v) return true;
            }

            return false;
        }

        private void ResetZoomTrigger()
        {
            // Zoom triggers are toggled only for a nonzero cameraZoomId: enabled while taskShow is
            // true, disabled otherwise.
            if (cameraZoomId != 0)
            {
                if (taskShow)
                {
                    Singleton<CameraMgr>.Instance.enableZoomTriggerByID(cameraZoomId);
                }
                else
                {
                    Singleton<CameraMgr>.Instance.disableZoomTriggerByID(cameraZoomId);
                }
            }
        }

        public override void Recycle()
        {
            base.Recycle();
            autoDisappearTime = 0;
            // Only the handlers recorded by the flags are removed, and the flags are then cleared,
            // so a second Recycle removes nothing.
            if (addTaskListener)
            {
                EventCenter.onTaskFinish -= OnTaskChange;
                EventCenter.onTaskStartProceed -= OnTaskChange;
            }

            if (addEventListener)
            {
                EventCenter.onEventFinish -= OnEventFinish;
            }

            addTaskListener = false;
            addEventListener = false;
            playerHitMeDelta = 0;
            sleep = false;
            hasInteraction = false;
        }

        public void FallOut()
        {
            // Goes through AddBuff, so it has no effect while sleeping or waking.
            AddBuff(20005);
        }
    }
}
