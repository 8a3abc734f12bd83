/*
 * Models a door building whose integer state drives interaction, blocking and damage. Interaction
 * opens the door only if its function is unlocked, choosing the opening state from the player's
 * side. Open and Close let a linked switch drive it, and ApplySkill counts hits down from
 * hurtEnergy to a final state. IsCollideMe clamps movement against the door, and the proto methods
 * save the door fields around the nested base building data.
 */
using System;
using Google.Protobuf;


namespace Scene
{
    /// <summary>
    /// 门
    /// </summary>
    class LgcDoor : BaseLgcBuilding
    {
        /// <summary>
        /// 出生点
        /// </summary>
        public VInt2 bornPos;

        /// <summary>
        /// Interactive only in state 1 or state 6, and only when the config param is non-zero.
        /// </summary>
        public override bool canInteract
        {
            get
            {
                return cfg.param != 0 && (state == 1 || state == 6);
            }
        }

        public override bool canAttack
        {
            get
            {
                // Attackable when the door has no destroy type, or when the player's destroy list
                // contains that destroy type.
                return cfg.destroy_type == 0 || SingletonDataPool<DplPlayer>.Instance.listDestoryBuilding.Contains(cfg.destroy_type);
            }
        }

        /// <summary>
        /// 1 静止 2开启中 3关闭中 4开启完成 5关闭完成
        /// </summary>
        public int state;

        /// <summary>
        /// 与switch联动的门
        /// </summary>
        public bool isTriggerDoor;

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.Door;
            farawayCancelTick = false; // 门的远程不走空tick
            base.InitFromCfg(cfgId, lv);
            // Config state 1 starts the door at 1; any other value starts it at 5.
            state = cfg.state == 1 ? 1 : 5;
            isTriggerDoor = cfg.type == 7;
            bornPos = pos;
        }

        // 不依赖pos来修正
        protected override void AmendPosition(VInt2 oldRect)
        {
        }

        public override byte[] SerializeProto()
        {
            logicDoor proto = new logicDoor()
            {
                State = state,
                IsTriggerDoor = isTriggerDoor,
                BornPos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(bornPos),
                BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicDoor proto = logicDoor.Parser.ParseFrom(data);
            state = proto.State;
            isTriggerDoor = proto.IsTriggerDoor;
            bornPos = new VInt2(proto.BornPos.X, proto.BornPos.Y);
            // Base data is restored last, after the door fields, mirroring SerializeProto, where
            // the base bytes are embedded as a nested message.
            base.DeserializeProto(proto.BaseBuilding.ToByteArray());
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            return BaseBehavior.Create<BhvDoor>(this);
        }

        public override bool SetAction(ActionType type, int id = -1, bool loop = true, int animatSpeedScale = 100)
        {
            // Actions are refused until an atlas exists, and the caller gets false.
            if (atlas == null)
            {
                return false;
            }
            return base.SetAction(type, id, loop, animatSpeedScale);
        }

        public bool IsCollideMe(VInt2 oldPos, VInt2 rect, VInt2 newPos, out VInt2 outPos)
        {
            outPos = newPos;
            // Blocks in state 1 or 6. In states 2, 3 and 11 it blocks only if arr_param[0] exists
            // and is non-zero. Every other state lets movement through unchanged.
            if (state != 1 && state != 6 && (state != 2 && state != 3 && state != 11 || cfg.arr_param.Length == 0 || cfg.arr_param[0] == 0))
            {
                return false;
            }
            VInt2 posselft = pos;
            // On a horizontal move, a door behind the mover is ignored: moving right from x 100 to
            // x 150 with the door at x 50 returns false.
            if (oldPos.y == newPos.y) // 横移 
            {
                if (oldPos.x < newPos.x && posselft.x < oldPos.x ||
                   oldPos.x > newPos.x && posselft.x > oldPos.x)
                {
                    return false;
                }
            }
            // 相交检测
            if (!IntMath.IsRectIntersect(oldPos, rect, newPos, posselft, collideRect))
            {
                return false;
            }
            // outPos is the new position clamped against the door's collision rectangle.
            outPos = IntMath.GetCollidePos(oldPos, rect, newPos, posselft, collideRect);
            return true;
        }

        public override void HandleInput(LogicInput input)
        {
            switch (input.type)
            {
                case InputType.INTERACTION:
                    {
                        if (state == 1 || state == 6)
                        {
                            // param -1 needs no unlock. Otherwise arrFuncUnlock[param] must be
                            // set, or a missing-key message naming that function is shown.
                            if (cfg.param == -1 || SingletonDataPool<DplPlayer>.Instance.arrFuncUnlock[cfg.param])
                            {
                                // The opening state depends on the player's side: a player to the
                                // right gives 2, otherwise 3. hurtEnergy is cleared at the same
                                // time.
                                state = Singleton<LogicScene>.Instance.self.pos.x > pos.x ? 2 : 3;
                                hurtEnergy = 0;
                            }
                            else
                            {
                                SysInfoUI.OpenWith(string.Format(T.t("no_key"), T.t("sacred_func_" + cfg.param.ToString())));
                            }
                        }
                    }
                    break;
            }
        }

        public void Open()
        {
            state = 3;
            SetChangeFlag(ElementChangeFlag.StateChange);
        }

        public void Close()
        {
            state = 11;
            SetChangeFlag(ElementChangeFlag.StateChange);
        }

        internal override bool ApplySkill(BaseLgcElement src, Cfgskill cfgskill, Cfgtalent_skill cfgtalent_Skill, int sacredAndTalentPercent, int chargePower, int equipSid)
        {
            // Each hit spends one hurtEnergy. The last hit sets 7 or 8 by the attacker's side, and
            // earlier hits set 6. With none left, the skill is not applied and false is returned.
            if (hurtEnergy > 0)
            {
                hurtEnergy -= 1;
                if (hurtEnergy == 0)
                {
                    state = src.pos.x > pos.x ? 7 : 8;
                }
                else
                {
                    state = 6;
                }
                return true;
            }
            return false;
        }
    }
}
