/*
 * A scene element that watches for the local player's collision rectangle overlapping its own
 * configured rectangle, and acts on the tick the overlap begins: it opens a cinema UI, or opens or
 * closes up to two doors, according to cfg.type. Overlap counts only when cfg.trigger_active is
 * zero or is already in the player's event list. playerIn latches after firing, so each entry
 * fires once, and trigger_dead makes the element remove itself afterwards. Saved state is a
 * protobuf message that nests the base element's own bytes.
 */
using UnityEngine;
using Google.Protobuf;

namespace Scene
{
    class LgcSceneTrigger : BaseLgcElement
    {
        public Cfgscene_trigger cfg;
        private bool playerIn;
        private int checkEventDelta;

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.CinemaTrigger;
            sid = cfgId;
            cfg = Cfgscene_trigger.Get(cfgId);
            collideRect = new VInt2(cfg.size[0], cfg.size[1]);
            playerIn = false;
        }

        public override byte[] SerializeProto()
        {
            logicCinemaTrigger ltd = new logicCinemaTrigger();
            ltd.CfgId = cfg.id;
            // The base element is serialized and parsed back so it can sit in the message as a
            // typed field; DeserializeProto reverses this.
            ltd.BaseElement = logicElement.Parser.ParseFrom(base.SerializeProto());
            return ltd.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicCinemaTrigger ltd = logicCinemaTrigger.Parser.ParseFrom(data);
            int cfgId = ltd.CfgId;
            // Only the config id is saved, so the rectangle is rebuilt from the config before the
            // base fields are restored.
            cfg = Cfgscene_trigger.Get(cfgId);
            collideRect = new VInt2(cfg.size[0], cfg.size[1]);
            base.DeserializeProto(ltd.BaseElement.ToByteArray());
        }

        public override void HandleInput(LogicInput input)
        {
            
        }

        public override void Tick(int delta)
        {
            var player = Singleton<LogicScene>.Instance.self;

            bool trigger = cfg.trigger_active == 0 ||
                SingletonDataPool<DplPlayer>.Instance.listEvent.Contains(cfg.trigger_active);
            trigger &= IntMath.IsRectIntersect(this.pos, collideRect, player.pos, player.collideRect);
            // While inside, playerIn only follows the overlap. Leaving clears it, so a later
            // re-entry fires the action again.
            if (playerIn)
                playerIn = trigger;
            else if(trigger)
            {
                switch (cfg.type)
                {
                    case 1:         //剧情触发
                        // If the cinema cannot open, the return leaves playerIn false and skips
                        // the event check below, so the trigger retries on the next tick.
                        if (CinemaUI.OpenWith(cfg.param))
                        {
                            playerIn = true;
                            if (cfg.trigger_dead == 1)
                                this.needRemove = true;
                        }
                        else
                            return;
                        break;
                    case 2:         //开门
                    case 3:         //关门
                        OperateDoor(cfg.param);
                        OperateDoor(cfg.param2);
                        playerIn = true;
                        if (cfg.trigger_dead == 1)
                            this.needRemove = true;
                        break;
                    default:
                        playerIn = true;
                        if (cfg.trigger_dead == 1)
                            this.needRemove = true;
                        break;
                }
            }
            // checkEventDelta starts at 0, so the first tick checks at once; after that it checks
            // every 20000 units of delta.
            checkEventDelta -= delta;
            if(checkEventDelta <= 0)
            {
                checkEventDelta = 20000;
                if(cfg.event_ != 0)
                {
                    if(SingletonDataPool<DplPlayer>.Instance.listEvent.Contains(cfg.event_))
                    {
                        this.needRemove = true;
                    }
                }
            }
        }

        void OperateDoor(int eleId)
        {
            var door = Singleton<LogicScene>.Instance.GetByMapElementId(eleId) as LgcDoor;
            if (door != null)
            {
                // Both door ids share cfg.type: 2 opens and any other type closes. Ids that do not
                // resolve to an LgcDoor are ignored.
                if (cfg.type == 2)
                    door.Open();
                else
                    door.Close();
            }
        }

        public override void Recycle()
        {
            base.Recycle();
            cfg = null;
            playerIn = false;
            checkEventDelta = 0;
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            return null;
        }
    }
}
