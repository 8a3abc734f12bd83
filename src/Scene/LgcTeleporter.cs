/*
 * A teleporter building whose state jumps straight to 2 on interaction and flags a change for the
 * teleporter behavior. The state is saved with the base building data and reset to 0 on Recycle.
 */
using Google.Protobuf;

namespace Scene
{
    /// <summary>
    /// 传送器
    /// </summary>
    class LgcTeleporter : BaseLgcBuilding
    {
        /// <summary>
        /// 当前状态
        /// </summary>
        /// 0 初始状态 待机 1 触发时长中 2 已触发完成时长中 
        public int state;

        public override void InitFromCfg(int cfgId , int lv)
        {
            EType = ElementType.Teleporter;
            base.InitFromCfg(cfgId, lv);
        }

        public override byte[] SerializeProto()
        {
            logicTeleporter proto = new logicTeleporter()
            {
                State = state,
                BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicTeleporter proto = logicTeleporter.Parser.ParseFrom(data);
            state = proto.State;
            base.DeserializeProto(proto.BaseBuilding.ToByteArray());
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            return BaseBehavior.Create<BhvTeleporter>(this);
        }

        public override void HandleInput(LogicInput input)
        {
            switch (input.type)
            {
                case InputType.INTERACTION:
                    {
                        // The current state is not checked, so repeat interactions only flag the
                        // change again.
                        state = 2;
                        this.SetChangeFlag(ElementChangeFlag.StateChange);
                    }
                    break;
                default:
                    break;
            }
        }

        public override void Recycle()
        {
            base.Recycle();
            // Reset after base.Recycle, so a reused instance starts in state 0.
            state = 0;
        }
    }
}
