/*
 * A switch building that, on interaction, tells the elevator whose id it holds to go to its up or
 * down end point. The link and the direction are set by SetControl and are saved and restored with
 * the base building data. Recycle clears only the link.
 */
using Google.Protobuf;

namespace Scene
{
    /// <summary>
    /// 电梯开关
    /// </summary>
    class LgcElevatorSwitch : BaseLgcBuilding
    {
        /// <summary>
        /// 联动的电梯id
        /// </summary>
        public int linkElevator;

        /// <summary>
        /// true控制上升，false控制下降
        /// </summary>
        public bool controlUp;

        public override bool canInteract
        {
            get
            {
                // Only config param 0 makes the switch interactive.
                return cfg.param == 0;
            }
        }

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.ElevatorSwitch;
            base.InitFromCfg(cfgId, lv);
        }

        public override byte[] SerializeProto()
        {
            logicElevatorSwitch proto = new logicElevatorSwitch()
            {
                LinkElevator = this.linkElevator,
                ControlUp = this.controlUp,
                BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicElevatorSwitch proto = logicElevatorSwitch.Parser.ParseFrom(data);
            this.linkElevator = proto.LinkElevator;
            this.controlUp = proto.ControlUp;
            base.DeserializeProto(proto.BaseBuilding.ToByteArray());
        }

        public void SetControl(int elevator, bool up)
        {
            linkElevator = elevator;
            controlUp = up;
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            return null;
        }

        public override void HandleInput(LogicInput input)
        {
            switch (input.type)
            {
                case InputType.INTERACTION:
                    {
                        // The switch flags a state change on every interaction, even though none
                        // of its own fields change.
                        SetChangeFlag(ElementChangeFlag.StateChange);
                        LgcElevator elevator = Singleton<LogicScene>.Instance.GetElement(linkElevator) as LgcElevator;
                        // GoEndPoint ignores a request in a state it has already set for that
                        // direction, so repeated presses change nothing.
                        elevator.GoEndPoint(controlUp);
                    }
                    break;
            }
        }

        public override void Recycle()
        {
            base.Recycle();
            linkElevator = 0;
        }
    }
}
