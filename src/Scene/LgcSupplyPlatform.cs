/*
 * A one-shot supply point. It starts in state 1, and the first interaction moves it to state 2 and
 * grants supply by config param. Param 1 adds each buff id listed in arr_param to the player;
 * param 2 refreshes the player's pool and opens the choice UI. Animation and ticking are
 * suppressed.
 */
using Google.Protobuf;

namespace Scene
{
    /// <summary>
    /// 补给平台
    /// </summary>
    class LgcSupplyPlatform : BaseLgcBuilding
    {
        public override bool canInteract => state == 1;

        /// <summary>
        /// 0空 1激活中
        /// </summary>
        public int state;

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.SupplyPlatform;
            base.InitFromCfg(cfgId, lv);
            state = 1;
        }

        public override byte[] SerializeProto()
        {
            lgcSupplyPlatform proto = new lgcSupplyPlatform()
            {
                State = state,
                BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            lgcSupplyPlatform proto = lgcSupplyPlatform.Parser.ParseFrom(data);
            state = proto.State;
            base.DeserializeProto(proto.BaseBuilding.ToByteArray());
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            // 先不表演
            return null;
        }

        /// <summary>
        /// Always reports failure, so no action is ever started.
        /// </summary>
        public override bool SetAction(ActionType type, int id = -1, bool loop = true, int animatSpeedScale = 100)
        {
            // 别吵表演
            return false;
        }

        /// <summary>
        /// base.Tick is not called, so none of the base per-frame logic runs for this building.
        /// </summary>
        public override void Tick(int delta)
        {
            // 别吵表演
        }

        /// <summary>
        /// param 代表补给类型 1为buff补给 2为遗物抉择
        /// </summary>
        public override void HandleInput(LogicInput input)
        {
            switch (input.type)
            {
                case InputType.INTERACTION:
                    Supply();
                    break;
                default:
                    break;
            }
        }

        private void Supply()
        {
            // Any state other than 1 turns interaction into a no-op, so the supply is granted
            // once.
            if (state != 1)
            {
                return;
            }
            state = 2;
            SetChangeFlag(ElementChangeFlag.StateChange);
            if (cfg.param == 1)
            {
                LgcPlayer lgcPlayer = Singleton<LogicScene>.Instance.self;
                // With an empty arr_param no buffs are added, yet the platform is still used up.
                for (int i = 0; i < cfg.arr_param.Length; i++)
                {
                    lgcPlayer.AddBuff(cfg.arr_param[i]);
                }
                //技能补给
            }
            else if (cfg.param == 2)
            {
                SingletonDataPool<DplPlayer>.Instance.FlushPlayerRoguelikePool();
                ChooseRoguelikeUI.SelectPlayerAbility();
                //选择遗物
            }
        }
    }
}
