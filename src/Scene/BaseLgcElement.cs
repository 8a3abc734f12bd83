/*
 * Holds the state and per-frame logic shared by scene elements: position, facing, scale, alpha and
 * dissolve, a behavior state machine, auras, buffs, sprite animation and protobuf save and load.
 * Setters do not act at once; they record each change as a bit in changeFlag, one bit per
 * ElementChangeFlag value. TickFirst advances the animation and the timed sprite color, and Tick
 * advances the behavior and runs CheckShowSelf. Objects are pooled: Recycle resets state and
 * returns behaviors, auras and buffs to their caches, and Create reuses a cached instance of the
 * requested type before allocating a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Google.Protobuf;

namespace Scene
{
    internal abstract class BaseLgcElement
    {
        public bool needRemove;
        public int id;
        public int level;
        public int indexInEquip;
        public int sid; // 配置id
        public int mapElementId; // 场景配置中的id
        public int ownerId; // 元素归属者id，角色召唤物对应的角色id
        public string name;
        /// <summary>
        /// Bit set of pending changes, one bit per ElementChangeFlag position. This class only ORs
        /// bits in; DeserializeProto replaces the whole value, and the raw value is saved.
        /// </summary>
        public int changeFlag;
        public ElementType EType { get; protected set; }
        /// <summary>
        /// Saved with the element and reset to true by Recycle.
        /// </summary>
        public bool farawayCancelTick = true;
        public bool tickThisFrame = true; // 仅本地客户端用

        // property
        // 优先使用属性设置
        public virtual bool canInteract { get { return false; } }
        /// <summary>
        /// 设置改变标记
        /// </summary>
        /// <param name="flag"></param>
        public void SetChangeFlag(int flag)
        {
            // The flag is a bit position, not a mask. Flag 3 ORs in 8, and bits set earlier stay
            // set.
            changeFlag |= 1 << flag;
        }
        /// <summary>
        /// 获取改变标记
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public bool GetChangeFlag(int flag)
        {
            // Tests one bit position. For example, changeFlag 10 (bits 1 and 3) gives true for 1
            // and 3 and false for 0.
            return (changeFlag & (1 << flag)) > 0;
        }

        public virtual VInt2 GetLastFramePos() { return VInt2.zero; }
        public const int DISSOLVE_MAX = 40;
        private int _dissolve;
        /// <summary>
        /// A change flag is raised only when the value actually changes, so assigning the current
        /// value records nothing. The same holds for scale, faceRight, pos, alpha and showSelf.
        /// </summary>
        public int dissolve
        {
            get { return _dissolve; }
            set
            {
                if (_dissolve != value)
                {
                    SetChangeFlag((int)ElementChangeFlag.DissolveChange);
                    _dissolve = value;
                }
            }
        }

        /// <summary>
        /// Scale is a percentage: 100 means unscaled, and Recycle restores it.
        /// </summary>
        private int _scale = 100;

        /// <summary>
        /// 缩放百分比
        /// </summary>
        public int scale
        {
            get { return _scale; }
            set
            {
                if (_scale != value)
                {
                    SetChangeFlag((int)ElementChangeFlag.ScaleChange);
                    _scale = value;
                }
            }
        }
        private bool _faceRight = true;
        public virtual bool faceRight
        {
            get { return _faceRight; }
            set
            {
                if (_faceRight != value)
                {
                    SetChangeFlag((int)ElementChangeFlag.FaceChange);
                    _faceRight = value;
                }
            }
        }
        /// <summary>
        /// Where the element would rest. The base pos setter makes it equal to pos, and subclass
        /// setters may move it lower afterwards.
        /// </summary>
        public VInt2 landPos { get; protected set; }
        private VInt2 _pos;
        public virtual VInt2 pos
        {
            get { return _pos; }
            set
            {
                if (_pos != value)
                {
                    SetChangeFlag((int)ElementChangeFlag.PosChange);
                    _pos = value;
                    landPos = value;
                }
            }
        }
        private int _alpha = 255;
        /// <summary>
        /// 透明度
        /// </summary>
        public int alpha
        {
            get { return _alpha; }
            set
            {
                if (_alpha != value)
                {
                    SetChangeFlag((int)ElementChangeFlag.AlphaChange);
                    _alpha = value;
                }
            }
        }
        protected bool _showSelf = true;
        public virtual bool showSelf
        {
            get { return _showSelf; }
            set
            {
                if (_showSelf == value)
                    return;

                _showSelf = value;
                SetChangeFlag((int)ElementChangeFlag.ShowChange);
            }
        }
        protected virtual void CheckShowSelf()
        {

        }
        /// <summary>
        /// Transfer and Teleport write _pos directly, bypassing the pos setter, any override of it,
        /// and landPos. Each raises its own flag instead of PosChange.
        /// </summary>
        public void Transfer(VInt2 p)
        {
            if (_pos != p)
            {
                SetChangeFlag((int)ElementChangeFlag.TransferPos);
                _pos = p;
            }
        }
        public void Teleport(VInt2 p)
        {
            if (_pos != p)
            {
                SetChangeFlag((int)ElementChangeFlag.Teleport);
                _pos = p;
            }
        }

        /// <summary>
        /// Time per sprite frame, derived from the action's frameTime and animatSpeedScale. A value
        /// of zero or less stops TickAction.
        /// </summary>
        public int actionSpeed;
        public int cycleFrameTime;
        public int skipFrameTime;
        /// <summary>
        /// Time left before the sprite color reverts to white; TickColor counts it down.
        /// </summary>
        private int spriteColorDelta;

        public int gravity;
        public VInt2 speed;
        public bool genGhost;
        public int cameraZoomId;

        public virtual VInt2 forwardPos
        {
            // A point 50 units ahead of _pos in the facing direction.
            get { return _pos + ((_faceRight ? VInt2.right : VInt2.left) * 50); }
        }

        public Vector2 renderPos
        {
            get
            {
                // Logic positions are integers scaled by 1000, so multiplying by 0.001 turns
                // (1500, 2000) into (1.5, 2.0).
                return _pos * 0.001f;
            }
        }

        /// <summary>
        /// SetCurrBehavior ignores null, so a type whose default behavior is null starts with no
        /// behavior.
        /// </summary>
        public virtual void InitFromCfg(int cfgId, int lv)
        {
            level = lv;
            sid = cfgId;
            SetCurrBehavior(GetDefaultBehavior());
        }

        public virtual void HandleInput(LogicInput input)
        {

        }

        /// <summary>
        /// Advances the animation frame and the timed color; behavior logic is handled in Tick.
        /// </summary>
        public virtual void TickFirst(int delta)
        {
            TickAction(delta);
            TickColor(delta);
        }
        public virtual void Tick(int delta)
        {
            TickBehavior(delta);
            CheckShowSelf();
        }

        public virtual bool InMyBodyRange(VInt2 point, int radius)
        {
            return false;
        }

        public virtual VInt2 GetInertancePos(int delta)
        {
            // Extrapolates position from speed, which is measured per 1000 time units. Speed
            // (2000, 0) over delta 16 gives pos + (32, 0).
            if (speed == VInt2.zero)
                return pos;

            return pos + (speed * delta / 1000);
        }

        public virtual void SpeedEvolution(int delta)
        {
            // Takes gravity from vertical speed in proportion to delta: gravity 5000 over delta 20
            // removes 100. Integer division truncates, so gravity 40 over delta 20 removes 0.
            speed.y -= gravity * delta / 1000;
        }

        public virtual void Recycle()
        {
            id = 0;
            mapElementId = 0;
            name = null;
            ownerId = 0;
            needRemove = false;
            // dissolve and scale are reset through their setters, so resetting from other values
            // raises change flags. alpha and showSelf are reset through their fields further down
            // and raise none.
            dissolve = 0;
            scale = 100;
            speed = VInt2.zero;
            genGhost = false;
            RecycleBehavior();
            RecycleSprite();
            RecycleAura();
            RemoveAllBuff();

            // Releases the camera zoom trigger that DeserializeProto may have created.
            if (cameraZoomId != 0)
                global::Singleton<CameraMgr>.Instance.deleteZoomTriggerByID(cameraZoomId);

            cameraZoomId = 0;
            _alpha = 255;
            farawayCancelTick = true;
            tickThisFrame = true;
            _showSelf = true;
        }
        /// <summary>
        /// Pool shared by all element subtypes; Create takes entries out of it.
        /// </summary>
        public static List<BaseLgcElement> listCache = new List<BaseLgcElement>();

        public static T Create<T>() where T : BaseLgcElement, new()
        {
            // Takes the first cached object castable to T. The cast also matches subclasses, so
            // Create<BaseLgcBuilding> can return an LgcBox. A reused object keeps whatever state
            // Recycle left it with.
            for (int i = 0; i < listCache.Count; i++)
            {
                var obj1 = listCache[i] as T;
                if (obj1 != null)
                {
                    var obj2 = listCache[i] as T;
                    listCache.RemoveAt(i);
                    return obj2;
                }
            }

            return new T();
        }
        public override string ToString()
        {
            return string.Concat("ele:", id.ToString(), ",sid=", sid.ToString(), ",pos=", _pos.ToString());
        }

        #region Aura
        public List<LgcAura> listAura = new List<LgcAura>();
        protected virtual void TickAura(int delta) { }

        public LgcAura GetAura(int id)
        {
            for (int i = 0; i < listAura.Count; i++)
            {
                var aura = listAura[i];
                if (aura.sid == id)
                    return aura;
            }
            return null;
        }

        /// <summary>
        /// An aura already present with this sid is not duplicated; its remaining time is refreshed
        /// to the configured duration, and a duration of 0 becomes -1.
        /// </summary>
        public virtual void AddAura(int sid)
        {
            var aura = GetAura(sid);
            if (aura != null)
            {
                aura.remainTime = aura.cfg.duration == 0 ? -1 : aura.cfg.duration;
                return;
            }

            var obj = LgcAura.Create(id, sid);
            listAura.Add(obj);
        }

        public void RecycleAura()
        {
            // All auras go back to LgcAura's pool.
            LgcAura.listCache.AddRange(listAura);
            listAura.Clear();
        }
        #endregion

        #region Behavior
        public BaseBehavior currBehavior { get; private set; }
        public BaseBehavior nextBehavior { get; private set; }
        /// <summary>
        /// 上一次状态改变的帧
        /// </summary>
        public int lastBehaviorChangeFrame { get; private set; }

        /// <summary>
        /// 获取角色默认状态
        /// </summary>
        /// <returns></returns>
        public virtual BaseBehavior GetDefaultBehavior()
        {
            return null;
        }
        /// <summary>
        /// 设置角色当前状态
        /// </summary>
        /// <param name="behavior"></param>
        /// <param name="transCurrToNext">把之前的状态转为下一轮状态</param>
        public void SetCurrBehavior(BaseBehavior behavior, bool transCurrToNext = false)
        {
            // Null or the current behavior is ignored. If the new behavior is the queued next one,
            // it is taken off the queue so it cannot be switched to a second time.
            if (behavior == null || currBehavior == behavior)
                return;

            if (nextBehavior == behavior)
                nextBehavior = null;

            var cur = currBehavior;
            // The old behavior ends before the new one starts, and the new one is given the old
            // one as its predecessor.
            cur?.End();

            currBehavior = behavior;
            currBehavior.Start(cur);
            lastBehaviorChangeFrame = Singleton<LogicScene>.Instance.frameIndex;

            // With transCurrToNext the old behavior is marked to restart and queued to resume.
            // Otherwise it is recycled into the shared pool.
            if (transCurrToNext)
            {
                cur.SetRestart();
                SetNextBehavior(cur);
            }
            else
            {
                if (cur != null)
                {
                    cur.OnRecycle();
                    BaseBehavior.listCache.Add(cur);
                }
            }
        }
        /// <summary>
        /// 设置角色下一个状态
        /// </summary>
        /// <param name="behavior"></param>
        public void SetNextBehavior(BaseBehavior behavior)
        {
            // Only one behavior can wait. A different queued one is recycled before being
            // replaced, passing the current or already queued behavior does nothing, and passing
            // null clears the queue.
            if (nextBehavior == behavior || currBehavior == behavior)
                return;

            if (nextBehavior != null)
            {
                nextBehavior.OnRecycle();
                BaseBehavior.listCache.Add(nextBehavior);
                nextBehavior = null;
            }

            nextBehavior = behavior;
        }

        private void TickBehavior(int delta)
        {
            var cur = currBehavior;
            if (cur != null)
            {
                // When the current behavior finishes, the queued one takes over, otherwise the
                // default, and SetCurrBehavior recycles the finished one. If the default is null,
                // nothing switches and the finished behavior keeps receiving Update.
                if (cur.finished)
                {
                    if (nextBehavior != null)
                        SetCurrBehavior(nextBehavior);
                    else
                        SetCurrBehavior(GetDefaultBehavior());

                    cur = currBehavior;
                }
                cur.Update(delta);
            }
        }

        private void RecycleBehavior()
        {
            // Both behaviors go back to the pool without End being called.
            var behavior = currBehavior;
            if (behavior != null)
            {
                behavior.OnRecycle();
                BaseBehavior.listCache.Add(behavior);
                currBehavior = null;
            }
            if (nextBehavior != null)
            {
                nextBehavior.OnRecycle();
                BaseBehavior.listCache.Add(nextBehavior);
                nextBehavior = null;
            }
        }
        #endregion

        #region Buff
        public List<LgcBuff> listBuff = new List<LgcBuff>();
        protected virtual void TickBuff(int delta) { }
        /// <summary>
        /// Buffs with remainTime 0 count as removed and are skipped. Removal and replacement only
        /// zero the time, so ended entries stay in listBuff.
        /// </summary>
        public LgcBuff GetBuff(int sid)
        {
            for (int j = 0; j < listBuff.Count; j++)
            {
                var buff = listBuff[j];
                if (buff.remainTime != 0 && buff.sid == sid)
                    return buff;
            }
            return null;
        }

        /// <summary>
        /// When the buff's config has group_by_source 1, only a buff from the same owner matches;
        /// otherwise any owner matches.
        /// </summary>
        public LgcBuff GetBuff(int sid, int ownerId)
        {
            for (int j = 0; j < listBuff.Count; j++)
            {
                var buff = listBuff[j];
                if (buff.remainTime != 0 &&
                    (buff.cfg.group_by_source != 1 || buff.ownerId == ownerId) &&
                        buff.sid == sid)
                    return buff;
            }
            return null;
        }

        public LgcBuff GetBuffByType(int type)
        {
            for (int j = 0; j < listBuff.Count; j++)
            {
                var buff = listBuff[j];
                if (buff.remainTime != 0 && buff.cfg.type == type)
                    return buff;
            }
            return null;
        }

        private LgcBuff GetBuffByGroup(int group, int ownerId)
        {
            for (int j = 0; j < listBuff.Count; j++)
            {
                var buff = listBuff[j];
                if (buff.remainTime != 0 &&
                        (buff.cfg.group_by_source != 1 || buff.ownerId == ownerId) &&
                        buff.cfg.group == group)
                    return buff;
            }
            return null;
        }
        /// <summary>
        /// If the same sid is already active, its owner is replaced and its time follows time_rule:
        /// 1 adds the duration, 2 resets to it, 3 keeps the longer. With 300 left and duration
        /// 1000, these give 1300, 1000 and 1000; other rules leave the time unchanged, and the call
        /// returns true.
        /// </summary>
        public virtual bool AddBuff(int sid, int ownerId = 0, bool magicAtk = false, bool isEquipSkillBuff = false, int srcSkill = 0, int srcWeapon = 0)
        {
            if (sid == 0)
                return false;

            var cfg = Cfgbuff.Get(sid);
            LgcBuff buff = GetBuff(sid, ownerId);

            if (buff != null)
            {
                buff.ownerId = ownerId;
                if (buff.cfg.time_rule == 1)
                    buff.remainTime = buff.cfg.duration + buff.remainTime;
                else if (buff.cfg.time_rule == 2)
                    buff.remainTime = buff.cfg.duration;
                else if (buff.cfg.time_rule == 3)
                    buff.remainTime = Mathf.Max(buff.cfg.duration, buff.remainTime);

                return true;
            }

            bool applyed = false;
            // A different sid in the same group replaces the existing buff only if its group_rank
            // is equal or higher. The old buff is ended by zeroing its time. A lower rank is
            // rejected with false: an existing rank 2 yields to rank 3 but not to rank 1.
            buff = GetBuffByGroup(cfg.group, ownerId);
            if (buff == null)
            {
                applyed = true;
                var newbuff = LgcBuff.Create(sid, this, ownerId, magicAtk, isEquipSkillBuff, srcSkill, srcWeapon);
                listBuff.Add(newbuff);
                SetChangeFlag((int)ElementChangeFlag.BuffListChange);
            }
            else
            {
                if (buff.cfg.group_rank <= cfg.group_rank)
                {
                    applyed = true;
                    buff.remainTime = 0;
                    var newbuff = LgcBuff.Create(sid, this, ownerId, magicAtk, isEquipSkillBuff, srcSkill, srcWeapon);
                    listBuff.Add(newbuff);
                    SetChangeFlag((int)ElementChangeFlag.BuffListChange);
                }
            }
            return applyed;
        }

        public void RemoveBuff(int sid, int ownerId = 0)
        {
            if (sid == 0)
                return;

            LgcBuff buff = GetBuff(sid, ownerId);
            if (buff != null)
            {
                // Ended by zeroing the time; the entry stays in the list.
                buff.remainTime = 0;
            }
        }

        public void RemoveEquipSkillBuff()
        {
            if (sid == 0)
                return;

            for (int i = 0; i < listBuff.Count; i++)
            {
                LgcBuff buff = listBuff[i];
                if (buff.isEquipSkillBuff)
                {
                    buff.remainTime = 0;
                }
            }
        }

        /// <summary>
        /// Every buff goes back to LgcBuff's pool at once, ended or not.
        /// </summary>
        public virtual void RemoveAllBuff()
        {
            if (listBuff.Count == 0)
                return;

            LgcBuff.listCache.AddRange(listBuff);
            listBuff.Clear();
        }
        #endregion

        #region Serialize
        public virtual byte[] SerializeProto()
        {
            logicElement logic = new logicElement();
            logic.NeedRemove = needRemove;
            logic.Id = id;
            logic.Level = level;
            logic.Sid = sid;
            logic.MapElementId = mapElementId;
            logic.OwnerId = ownerId;
            logic.EType = (int)EType;
            logic.ChangeFlag = changeFlag;
            logic.Gravity = gravity;
            logic.Speed = Singleton<BaseProtoSave>.Instance.transToProtoVint2(speed);
            logic.GenGhost = genGhost;
            // Any dissolve above zero is saved as 100, so the exact progress is not kept.
            logic.Dissolve = _dissolve > 0 ? 100 : 0;
            logic.Scale = _scale;
            logic.FaceRight = _faceRight;
            logic.Landpos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(landPos);
            logic.Pos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(pos);
            logic.FarawayCancelTick = farawayCancelTick;

            logic.Listaura.Clear();
            for (int i = 0; i < listAura.Count; i++)
            {
                logic.Listaura.Add(listAura[i].SerializeProto());
            }

            logic.Listbuff.Clear();
            for (int i = 0; i < listBuff.Count; i++)
            {
                logic.Listbuff.Add(listBuff[i].SerializeProto());
            }

            return logic.ToByteArray();
        }

        /// <summary>
        /// Writes backing fields directly, so no change flags are raised beyond the saved
        /// changeFlag, and pos overrides such as ground probing do not run.
        /// </summary>
        public virtual void DeserializeProto(byte[] data)
        {
            logicElement logic = logicElement.Parser.ParseFrom(data);

            needRemove = logic.NeedRemove;
            id = logic.Id;
            level = logic.Level;
            sid = logic.Sid;
            mapElementId = logic.MapElementId;
            ownerId = logic.OwnerId;
            EType = (ElementType)logic.EType;
            changeFlag = logic.ChangeFlag;
            gravity = logic.Gravity;
            speed = new VInt2(logic.Speed.X, logic.Speed.Y);
            genGhost = logic.GenGhost;
            _dissolve = logic.Dissolve;
            _scale = logic.Scale;
            _faceRight = logic.FaceRight;
            landPos = new VInt2(logic.Landpos.X, logic.Landpos.Y);
            _pos = new VInt2(logic.Pos.X, logic.Pos.Y);
            farawayCancelTick = logic.FarawayCancelTick;

            // Restored auras and buffs are appended, so the lists should be empty first, as
            // Recycle leaves them.
            int count = logic.Listaura.Count;
            for (int i = 0; i < count; i++)
            {
                // Pooled instances are created with zero ids and then filled from the message.
                var lgcAura = LgcAura.Create(0, 0);
                lgcAura.DeserializeProto(logic.Listaura[i]);
                listAura.Add(lgcAura);
            }

            count = logic.Listbuff.Count;
            for (int i = 0; i < count; i++)
            {
                var lgcBuff = LgcBuff.Create(0, this, 0, false, false, 0, 0);
                lgcBuff.DeserializeProto(logic.Listbuff[i]);
                listBuff.Add(lgcBuff);
            }

            // If the map element's config carries camera parameters, a zoom trigger is created at
            // the restored position. Its id is kept so Recycle can delete it.
            var ce = Cfgmap_element.Get(mapElementId);
            if (ce != null && !string.IsNullOrEmpty(ce.camera_param))
                cameraZoomId = global::Singleton<CameraMgr>.Instance.createZoomTrigger(ce.camera_param, _pos);
            else
                cameraZoomId = 0;

            // Behavior state is not saved; the element restarts in its default behavior.
            SetCurrBehavior(GetDefaultBehavior());
        }

        /// <summary>
        /// Base elements ignore skill hits and return false.
        /// </summary>
        internal virtual bool ApplySkill(BaseLgcElement src, Cfgskill cfgskill, Cfgtalent_skill cfgtalent_Skill, int sacredAndTalentPercent, int chargePower, int equipSid)
        {
            return false;
        }
        #endregion

        #region Sprite
        public ActionType actionType { get; private set; } = ActionType.Unknown;
        public IAtlas atlas { get; private set; }
        public IAtlasAction atlasAction { get; private set; }
        public bool actionLoop = true;
        public int animatDelta { get; private set; }
        /// <summary>
        /// 动作帧索引
        /// </summary>
        public virtual int spriteIndex { get; private set; }
        /// <summary>
        /// 动作播放速度百分比
        /// </summary>
        public int animatSpeedScale { get; private set; }
        /// <summary>
        /// 动作帧颜色
        /// </summary>
        public Color spriteColor { get; private set; }

        /// <summary>
        /// The color holds for the given time, then TickColor resets it to white. A time of 0 or
        /// less keeps the color until the next call.
        /// </summary>
        public void SetSpriteColor(Color newColor, int time)
        {
            spriteColorDelta = time;
            spriteColor = newColor;
            SetChangeFlag((int)ElementChangeFlag.ColorChange);
        }
        /// <summary>
        /// 上一帧动作帧改变次数
        /// 0：动作没有改变
        /// 大于0：表示动作改变次数
        /// </summary>
        public int lastSpriteChangeCount { get; private set; }
        /// <summary>
        /// Collision size follows the current sprite frame scaled by the percentage. A 400×800
        /// frame at scale 150 gives 600×1200.
        /// </summary>
        protected void UpdateCollideRect()
        {
            ActionRect ar = atlas.sprites[spriteIndex].collideRect;
            collideRect.x = ar.w * scale / 100;
            collideRect.y = ar.h * scale / 100;
        }
        /// <summary>
        /// An empty path leaves the previous atlas in place. Otherwise actionType is reset, so the
        /// next SetAction reloads even for the same type, and the normal-map texture is preloaded
        /// with .png appended if missing.
        /// </summary>
        protected virtual void InitSprite(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            atlas = Singleton<ElementAtlasCache>.Instance.GetAtlas<ActorAtlas>(path);
            actionType = ActionType.Unknown;
            if (atlas != null)
            {
                var png = atlas.GetNormalMapPath(0);
                if (!string.IsNullOrEmpty(png) && !png.EndsWith(".png"))
                    png += ".png";
                ResCenter.Instance.PreloadAsync(png);
            }
        }
        public int height
        {
            get
            {
                if (atlas != null)
                    return atlas.sprites[0].collideRect.h * scale / 100;

                // Fallback height used when no atlas is loaded.
                return 3000;
            }
        }
        public VInt2 collideRect;
        /// <summary>
        /// 强制设置动画
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id">不设置时，随机取动作内的帧区间</param>
        /// <param name="loop"></param>
        /// <param name="animatSpeedScale"></param>
        /// <returns>是否设置成功</returns>
        public virtual bool SetActionForce(ActionType type, int id = -1, bool loop = true, int animatSpeedScale = 100)
        {
            actionType = ActionType.Unknown;
            return SetAction(type, id, loop, animatSpeedScale);
        }

        /// <summary>
        /// 只设置动画播放速度
        /// </summary>
        /// <param name="animatSpeedScale"></param>
        public void SetActionSpeed(int animatSpeedScale = 100)
        {
            if (atlasAction == null) return;

            this.animatSpeedScale = animatSpeedScale;
            // Frame time scales inversely with the percentage. frameTime 100 gives 50 at 200, 200
            // at 50, and stops the animation at 0.
            actionSpeed = animatSpeedScale > 0 ? atlasAction.frameTime * 100 / animatSpeedScale : 0;
        }

        private int _actionId = -1;
        /// <summary>
        /// 设置动画
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id">不设置时，随机取动作内的帧区间</param>
        /// <param name="loop"></param>
        /// <param name="animatSpeedScale"></param>
        /// <returns>是否设置成功</returns>
        public virtual bool SetAction(ActionType type, int id = -1, bool loop = true, int animatSpeedScale = 100)
        {
            if (atlas == null) return false;

            // The same type and id is a no-op that still returns true.
            if (actionType != type || _actionId != id)
            {
                var action = atlas.GetAction(type, id);
                if (action == null) return false;

                atlasAction = action;
                actionType = type;
                _actionId = id;
                actionLoop = loop;
                SetChangeFlag((int)ElementChangeFlag.ActionChange);
                // Starts at the first frame of the range. If that frame is the pause frame,
                // animatDelta starts negative, so the frame holds pauseFrameTime longer.
                spriteIndex = atlasAction.range.x;
                cycleFrameTime = atlasAction.cycleFrameTime;
                skipFrameTime = atlasAction.skipFrames.Length;
                this.animatSpeedScale = animatSpeedScale;
                actionSpeed = animatSpeedScale > 0 ? atlasAction.frameTime * 100 / animatSpeedScale : 0;

                animatDelta = 0;
                if (spriteIndex == atlasAction.pauseFrame)
                    animatDelta -= atlasAction.pauseFrameTime;

                lastSpriteChangeCount = 1;
                var oldCollide = collideRect;
                UpdateCollideRect();
                // The collision box follows the new frame, and the map adjusts _pos from the old
                // box to the new one.
                AmendPosition(oldCollide);
            }

            return true;
        }
        protected virtual void AmendPosition(VInt2 oldRect)
        {
            _pos = Singleton<MapManager>.Instance.AmendPosition(_pos, oldRect, collideRect);
        }
        /// <summary>
        /// Accumulates delta and advances one frame per actionSpeed elapsed, so a long tick can
        /// pass several frames. With actionSpeed 100, animatDelta 30 and delta 250, the total of
        /// 280 advances two frames and keeps 80.
        /// </summary>
        protected virtual void TickAction(int delta)
        {
            lastSpriteChangeCount = 0;

            // 行为不需要动画，比如障碍物
            if (atlasAction == null)
                return;

            if (actionSpeed <= 0)
                return;

            animatDelta += delta;
            if (animatDelta < actionSpeed)
                return;

            //不循环，播放到最后一帧，结束
            if (!actionLoop && playingLastSprite)
                return;

            while (animatDelta >= actionSpeed)
            {
                //不循环，播放到最后一帧，结束
                if (!actionLoop && playingLastSprite)
                    break;

                lastSpriteChangeCount++;
                animatDelta -= actionSpeed;
                // At cycleFrame.y the index jumps back to cycleFrame.x until cycleFrameTime
                // repeats are used up; after that the frames run on.
                if (cycleFrameTime > 0 && spriteIndex == atlasAction.cycleFrame.y)
                {
                    cycleFrameTime--;
                    spriteIndex = atlasAction.cycleFrame.x;
                }
                else
                {
                    ++spriteIndex;
                }

                // Going past the end of the range wraps to its start. Non-looping actions stop
                // earlier, at the last frame.
                if (spriteIndex > atlasAction.range.y)
                    spriteIndex = atlasAction.range.x;

                // Landing on the pause frame subtracts its hold time, which can push animatDelta
                // negative and delay the next advance.
                if (spriteIndex == atlasAction.pauseFrame)
                    animatDelta -= atlasAction.pauseFrameTime;
            }
            if (lastSpriteChangeCount > 0)
            {
                var oldCollide = collideRect;
                UpdateCollideRect();
                AmendPosition(oldCollide);
            }
        }
        private void TickColor(int delta)
        {
            if (spriteColorDelta <= 0) return;

            spriteColorDelta -= delta;
            if (spriteColorDelta <= 0)
            {
                SetSpriteColor(Color.white, 0);
            }
        }
        public ActorSprite currentSprite
        {
            get
            {
                return atlas.sprites[spriteIndex] as ActorSprite;
            }
        }
        /// <summary>
        /// 播放到动画的最后一帧
        /// </summary>
        public bool playingLastSprite
        {
            // True once the index reaches the end of the action's range.
            get { return spriteIndex >= atlasAction.range.y; }
        }
        /// <summary>
        /// 非循环播放结束
        /// </summary>
        public bool playedLastSprite
        {
            get
            {
                // Adds the condition that another full frame time has built up, so a non-looping
                // action counts as done one frame after reaching its last sprite. With no action
                // it is always done.
                return atlasAction == null ||
                    (!actionLoop && animatDelta >= actionSpeed && spriteIndex >= atlasAction.range.y);
            }
        }

        /// <summary>
        /// 获取回滚帧，最好不要超过一个动作范围太远的回溯（bug）
        /// </summary>
        /// <param name="rollback"></param>
        /// <returns></returns>
        public ActorSprite GetPastSprite(int rollback)
        {
            // Steps back rollback frames; an index before the range start maps to the range end.
            // With range 10 to 20, index 12 and rollback 5, the result is frame 20.
            int id = spriteIndex - rollback;
            id = id < atlasAction.range.x ? atlasAction.range.y : id;
            return atlas.sprites[id] as ActorSprite;
        }

        private void RecycleSprite()
        {
            atlas = null;
            atlasAction = null;
            actionType = ActionType.Unknown;
            actionSpeed = 0;
            actionLoop = true;
            animatDelta = 0;
            spriteIndex = 0;
            spriteColorDelta = 0;
            spriteColor = Color.white;
            collideRect = VInt2.zero;
        }

        #endregion
    }
}
