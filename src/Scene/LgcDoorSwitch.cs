/*
 * Drives a linked door from player interaction. Interacting activates the switch (state 1) and
 * opens the door. When the config param is 2, losing interaction deactivates the switch and closes
 * the door. The link is a door id, found as the nearest door the first time it is needed, and is
 * saved and restored with the rest of the switch data.
 */
using Google.Protobuf;


namespace Scene
{
    /// <summary>
    /// 门开关
    /// </summary>
    class LgcDoorSwitch : BaseLgcBuilding
    {
        /// <summary>
        /// 联动的门
        /// </summary>
        private int linkDoor;

        /// <summary>
        /// 0空 1激活中
        /// </summary>
        public int state;

        public override bool canInteract
        {
            get
            {
                // Only switches with config param 3 are interactable, and only while inactive.
                return cfg.param == 3 && state == 0;
            }
        }

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.DoorSwitch;
            base.InitFromCfg(cfgId, lv);
        }

        public override byte[] SerializeProto()
        {
            logicDoorSwitch proto = new logicDoorSwitch()
            {
                LinkDoor = linkDoor,
                State = state,
                BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicDoorSwitch proto = logicDoorSwitch.Parser.ParseFrom(data);
            linkDoor = proto.LinkDoor;
            state = proto.State;
            base.DeserializeProto(proto.BaseBuilding.ToByteArray());
        }

        public void InitControl()
        {
            // If no door is found, linkDoor stays 0 and the lookup is retried on the next
            // interaction.
            LgcDoor door = Singleton<LogicScene>.Instance.GetNearestDoor(this);
            if (door != null)
            {
                linkDoor = door.id;
            }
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
                        // Repeated interaction while active does nothing, so the door is not
                        // opened again.
                        if (state == 1)
                        {
                            return;
                        }
                        if (linkDoor == 0)
                        {
                            InitControl();
                        }
                        state = 1;
                        SetChangeFlag(ElementChangeFlag.StateChange);
                        // A stale or non-door id gives null; in that case only the switch's own
                        // state changes.
                        LgcDoor door = Singleton<LogicScene>.Instance.GetElement(linkDoor) as LgcDoor;
                        if (door != null)
                        {
                            door.Open();
                        }
                    }
                    break;
                case InputType.LOSE_INTERACTION:
                    {
                        if (state == 0)
                        {
                            return;
                        }
                        // Switches with any other param stay active after the player leaves, and
                        // the door is not closed.
                        if (cfg.param == 2)
                        {
                            // 离开
                            if (linkDoor == 0)
                            {
                                InitControl();
                            }
                            state = 0;
                            SetChangeFlag(ElementChangeFlag.StateChange);
                            LgcDoor door = Singleton<LogicScene>.Instance.GetElement(linkDoor) as LgcDoor;
                            if (door != null)
                            {
                                door.Close();
                            }
                        }
                    }
                    break;
            }
        }

        public override void Recycle()
        {
            base.Recycle();
            // Clearing the link forces a fresh nearest-door lookup if the object is reused.
            linkDoor = 0;
            state = 0;
        }
    }
}
