/*
 * A portal building whose state is set by input: ENTER_PORTAL sets 2 and AWAKE sets 3, each
 * flagging a state change for the portal behavior. Config param -1 gives a portal with no behavior
 * that cannot be interacted with.
 */
using Google.Protobuf;

namespace Scene
{
    /// <summary>
    /// 传送锚点
    /// </summary>
    class LgcPortal : BaseLgcBuilding
    {
        /// <summary>
        /// 当前状态
        /// </summary>
        /// 0 初始状态 待机 1显示中 2使用传送 3 刚移动过来的 4 传送门不能用
        public int state;

        public override bool canInteract
        {
            get
            {
                // State 4 also blocks interaction.
                return cfg.param != -1 && state != 4;
            }
        }

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.Portal;
            // The level argument is ignored, and 1 is passed instead.
            base.InitFromCfg(cfgId, 1);
            state = 0;
        }

        public override byte[] SerializeProto()
        {
            logicPortal proto = new logicPortal()
            {
                State = state,
                BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicPortal proto = logicPortal.Parser.ParseFrom(data);
            state = proto.State;
            base.DeserializeProto(proto.BaseBuilding.ToByteArray());
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            if (cfg.param == -1)
            {
                return null;
            }
            return BaseBehavior.Create<BhvPortal>(this);
        }

        public override void HandleInput(LogicInput input)
        {
            switch (input.type)
            {
                case InputType.ENTER_PORTAL:
                    {
                        // Entering overrides any current state, including 4.
                        state = 2;
                        this.SetChangeFlag(ElementChangeFlag.StateChange);
                    }
                    break;
                case InputType.AWAKE:
                    state = 3;
                    SetChangeFlag(ElementChangeFlag.StateChange);
                    break;
                default:
                    break;
            }
        }


    }
}
