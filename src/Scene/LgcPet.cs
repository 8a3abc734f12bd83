/*
 * Runs an actor of type Pet that follows the local player. It idles by default, obeys move, fly
 * and skill inputs, can be snapped to a spot offset from the player, and raises its level from the
 * player's stored pet levels. Tick counts down an optional lifetime and then marks the pet for
 * removal.
 */
using System.Collections.Generic;

namespace Scene
{
    internal class LgcPet : BaseLgcActor
    {
        /// <summary>
        /// Set from Cfgsacred.GetByRole(sid) in InitFromCfg, or 0 when no entry matches.
        /// </summary>
        public int sacredId; //神器id
        /// <summary>
        /// Offset from the player used by GO_PLAYER_SIDE; REVIVE transfers to this value directly.
        /// </summary>
        public VInt2 bornOffset;
        /// <summary>
        /// Zero means no lifetime, and only positive values count down.
        /// </summary>
        public int autoDisappearTime; // 自动消失时间

        /// <summary>
        /// One end node is shared by every found FLY path, and its pos is overwritten for each
        /// request.
        /// </summary>
        private LdtkMap.AStarNode flyEndNode = Singleton<LdtkMap.AStarMgr>.Instance.getCertainAStarNodeByPos(VInt2.zero);

        public override VInt2 forwardPos
        {
            // Points half the collision width ahead of the center on the facing side.
            get { return pos + (faceRight ? VInt2.right : VInt2.left) * collideRect.x / 2; }
        }

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.Pet;
            farawayCancelTick = false;
            base.InitFromCfg(cfgId, lv);
            Cfgsacred cfgsacred = Cfgsacred.GetByRole(sid);
            sacredId = cfgsacred == null ? 0 : cfgsacred.id;

            if (cfg.aura != 0) AddAura(cfg.aura);
        }

        protected override void InitSprite(string path)
        {
            base.InitSprite(path);
            // Starts the idle action as soon as the sprite exists.
            SetAction(ActionType.Idle, -1, true, 100);
        }

        public void TransferPos(VInt2 p)
        {
            // Clearing the last frame position, together with the Teleport flag, makes the move read as
            // a teleport rather than movement.
            lastFramePos = VInt2.zero;
            pos = p;
            SetChangeFlag(ElementChangeFlag.Teleport);
        }

        public override void DeserializeProto(byte[] data)
        {
            base.DeserializeProto(data);
            // Final attributes are recalculated after the base restore.
            CalculateFinalAttrs();
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            return BaseBehavior.Create<BhvIdle>(this);
        }

        public override void Recycle()
        {
            base.Recycle();
            autoDisappearTime = 0;
        }

        protected override void AmendPosition(VInt2 oldRect)
        {
            //飞行单位暂时没有地面物理限制
            if (this.isFlyActor) return;

            base.AmendPosition(oldRect);
        }

        public override void Tick(int delta)
        {
            base.Tick(delta);

            // Only positive timers count down. Reaching 0 or below sets needRemove, so 50 with
            // delta 60 ends at -10 and removes the pet.
            if (autoDisappearTime > 0)
            {
                autoDisappearTime -= delta;
                if (autoDisappearTime <= 0)
                {
                    needRemove = true;
                }
            }
        }

        public override void HandleInput(LogicInput input)
        {
            base.HandleInput(input);

            if (input.type == InputType.REVIVE)
            {
                // Revive restores HP from GetAttr of MAX_HP, clears dissolve and transfers to
                // bornOffset as given. It then restarts in the default idle behavior.
                ReplaceAttr((int) AttrType.HP, GetAttr((int) AttrType.MAX_HP));
                SetChangeFlag(ElementChangeFlag.AliveChange);
                dissolve = 0;
                Transfer(bornOffset);
                var bhv = GetDefaultBehavior();
                SetCurrBehavior(bhv);
            }

            // Every other input is ignored while dead or dissolving.
            if (GetAttr((int) AttrType.HP) <= 0 || dissolve > 0) return;

            switch (input.type)
            {
                case InputType.USE_SKILL:
                {
                    if (this.currBehavior is BhvUseSkill || this.currBehavior is BhvHurt ||
                        this.currBehavior is BhvDead) return;
                    var bhv = BaseBehavior.Create<BhvUseSkill>(this);
                    // The x of vec2 is passed as a third Set argument.
                    bhv.Set(input.param, 0, input.vec2.x);
                    SetNextBehavior(null);
                    SetCurrBehavior(bhv);

                    break;
                }
                case InputType.M_MOVE_START:
                {
                    if (currBehavior is BhvIdle)
                    {
                        BhvMove_M move = BaseBehavior.Create<BhvMove_M>(this);
                        // Moves pass a fixed 800 in the second argument.
                        move.Set(input.param, 800, input.vec2);
                        SetCurrBehavior(move);
                    }
                    else if (currBehavior is BhvMove_M)
                    {
                        ((BhvMove_M) currBehavior).Set(input.param, 800, input.vec2);
                    }

                    break;
                }
                case InputType.FLY:
                {
                    if (this.currBehavior is BhvUseSkill || this.currBehavior is BhvHurt ||
                        this.currBehavior is BhvDead) return;
                    List<LdtkMap.AStarNode> list = Singleton<LdtkMap.AStarMgr>.Instance.findPath(pos, input.vec2);
                    // With no path the fly behavior gets the raw target, and the end node is
                    // appended only to a non-empty path.
                    bool hasPath = list != null && list.Count > 0;

                    if (hasPath)
                    {
                        flyEndNode.pos = input.vec2;
                        list.Add(flyEndNode);
                    }

                    if (currBehavior is BhvFly)
                    {
                        if (hasPath) ((BhvFly)currBehavior).Set(list);
                        else ((BhvFly)currBehavior).Set(input.vec2);
                    }
                    else
                    {
                        BhvFly flyBhv = BaseBehavior.Create<BhvFly>(this);
                        if (hasPath) flyBhv.Set(list);
                        else flyBhv.Set(input.vec2);
                        SetCurrBehavior(flyBhv);
                    }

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
                case InputType.GO_PLAYER_SIDE:
                {
                    if (currBehavior is BhvUseSkill) return;
                    LgcPlayer player = Singleton<LogicScene>.Instance.self;
                    // The target is the player position plus bornOffset. For ground pets,
                    // CheckCollide against the map corrects it, starting from the player position,
                    // before the teleport.
                    VInt2 v2 = player.pos + bornOffset;
                    if (!this.isFlyActor)
                    {
                        Singleton<MapManager>.Instance.CheckCollide(player.pos, this.collideRect, v2, out v2, false);
                    }

                    TransferPos(v2);
                    break;
                }
                case InputType.FLUSH_ATTR:
                {
                    int playerLevel;
                    // A missing or below-1 entry counts as level 1, and the level only rises. A
                    // pet at 5 with a stored 3 stays at 5, while a stored 7 lifts it to 7 and
                    // flushes its attributes.
                    SingletonDataPool<DplPlayer>.Instance.dictPetLevel.TryGetValue(this.sid, out playerLevel);
                    playerLevel = playerLevel < 1 ? 1 : playerLevel;
                    if (this.level < playerLevel)
                    {
                        level = playerLevel;
                        FlushAttr(true);
                        this.hasAttrChange = true;
                    }

                    break;
                }
            }
        }
    }
}
