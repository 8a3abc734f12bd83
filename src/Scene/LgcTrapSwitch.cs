/*
 * A switch that sets the idle state of the two traps named by arr_param[0] and arr_param[1]. A
 * tick in state 0 moves it to 1, so the traps get their initial setting, and each interaction
 * flips it between 1 and 2.
 */
using Google.Protobuf;

namespace Scene
{
    /// <summary>
    /// 机关开关
    /// </summary>
    class LgcTrapSwitch : BaseLgcBuilding
    {
        /// <summary>
        /// 与控制机关联动
        /// </summary>
        public int state;

        public override void InitFromCfg(int cfgId , int lv)
        {
            EType = ElementType.TrapSwitch;
            base.InitFromCfg(cfgId, lv);
            farawayCancelTick = false;
        }

        public override byte[] SerializeProto()
        {
            logicTrapSwitch proto = new logicTrapSwitch()
            {
                State = state,
                BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicTrapSwitch proto = logicTrapSwitch.Parser.ParseFrom(data);
            state = proto.State;
            base.DeserializeProto(proto.BaseBuilding.ToByteArray());
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            return null;
        }

        public override void Tick(int delta)
        {
            // From state 0, this tick applies state 1 and configures the traps before the base
            // tick runs.
            if (state == 0)
            {
                SetState(1);
            }
            base.Tick(delta);
        }

        public override void HandleInput(LogicInput input)
        {
            switch (input.type)
            {
                case InputType.INTERACTION:
                    {
                        SetState(state == 1 ? 2 : 1);
                        SysInfoUI.OpenWith(T.t("trap_state_change"));
                    }
                    break;
                default:
                    break;
            }
        }

        private void SetState(int v)
        {
            state = v; // 开关只管左右 其实不用管上下 上下也不会动
            SetChangeFlag(ElementChangeFlag.StateChange);
            // The two traps are set in opposite phase. In state 1, the first trap gets idleState 1
            // and the second gets 0; in state 2, the reverse. A missing trap is skipped.
            LgcTrap trap = Singleton<LogicScene>.Instance.GetTrap(cfg.arr_param[0]);
            if (trap != null)
            {
                trap.idleState = state == 2 ? 0 : 1;
            }
            trap = Singleton<LogicScene>.Instance.GetTrap(cfg.arr_param[1]);
            if (trap != null)
            {
                trap.idleState = state == 1 ? 0 : 1;
            }
        }

        public override void Recycle()
        {
            base.Recycle();
            // Returning to 0 makes the next tick apply state 1 again if the object is reused.
            state = 0;
        }
    }
}
