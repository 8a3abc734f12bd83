/*
 * Models an elevator that travels between a bottom stop and a top stop. Interaction or a linked
 * switch calls GoEndPoint, which turns a direction into a new state for the elevator behavior. The
 * state property raises a change flag only on real changes. Characters count as standing on the
 * elevator when level with its top and within minX..maxX, and IsCollideMe catches them falling
 * through that top.
 */
using Google.Protobuf;

namespace Scene
{
    /// <summary>
    /// 电梯
    /// </summary>
    internal class LgcElevator : BaseLgcBuilding
    {
        /// <summary>
        /// 底部停靠位置
        /// </summary>
        public VInt2 posDown;

        /// <summary>
        /// 顶部停靠位置
        /// </summary>
        public VInt2 posUp;

        /// <summary>
        /// Interaction is allowed only in states 0 and 1.
        /// </summary>
        public override bool canInteract { get { return state <= 1; } }

        int _state;
        /// <summary>
        /// 0下降 1上升 2上升停靠 3下降停靠
        /// </summary>
        public int state{ get => _state;
            set { 
                // Writing the same value does nothing, so change notifications fire only on real
                // transitions.
                if (_state == value)
                {
                    return;
                }
                _state = value;
                SetChangeFlag(ElementChangeFlag.StateChange);
            }
        }

        VInt2 lastFramePos;

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.Elevator;
            farawayCancelTick = false; // 电梯的远程不走空tick
            base.InitFromCfg(cfgId, lv);
            state = cfg.param;
            // The horizontal bounds extend half the collision width either side of the centre:
            // pos.x 1000 with width 400 gives 800..1200.
            minX = pos.x - collideRect.x / 2;
            maxX = pos.x + collideRect.x / 2;
        }

        public override byte[] SerializeProto()
        {
            logicElevator proto = new logicElevator()
            {
                PosDown = Singleton<BaseProtoSave>.Instance.transToProtoVint2(posDown),
                PosUp = Singleton<BaseProtoSave>.Instance.transToProtoVint2(posUp),
                State = _state,
                LastFramePos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(lastFramePos),
                MinX = minX,
                MaxX = maxX,
                BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicElevator proto = logicElevator.Parser.ParseFrom(data);
            posDown = new VInt2(proto.PosDown.X, proto.PosDown.Y);
            posUp = new VInt2(proto.PosUp.X, proto.PosUp.Y);
            // Restores the backing field directly, so loading does not raise a state-change flag.
            _state = proto.State;
            lastFramePos = new VInt2(proto.LastFramePos.X, proto.LastFramePos.Y);
            minX = proto.MinX;
            maxX = proto.MaxX;
            base.DeserializeProto(proto.BaseBuilding.ToByteArray());
        }

        public override void TickFirst(int delta)
        {
            base.TickFirst(delta);
            // Recorded at the start of each tick, so for the rest of the tick GetLastFramePos
            // reports the position held when the tick began.
            lastFramePos = this.pos;
        }

        public override VInt2 GetLastFramePos()
        {
            return lastFramePos;
        }

        public void SetEndPoint(VInt2 posDown, VInt2 posUp)
        {
            this.posDown = posDown;
            this.posUp = posUp;
            // The top stop is forced onto the bottom stop's x, so travel is purely vertical.
            this.posUp.x = this.posDown.x;
        }

        public override void HandleInput(LogicInput input)
        {
            switch (input.type)
            {
                case InputType.INTERACTION:
                    {
                        if (_state > 1)
                        {
                            return ;
                        }
                        // State 0 sends the elevator up; state 1 sends it down.
                        GoEndPoint(_state == 0);
                    }
                    break;
            }
        }

        public int minX, maxX;
        /// <summary>
        /// 角色是否站在我之上
        /// </summary>
        public bool IsLandingOnMe(BaseLgcElement ele)
        {
            // Requires exact height equality; a character one unit above or below is not on the
            // elevator.
            if (ele.pos.y != pos.y)
            {
                return false;
            }
            int posX = ele.pos.x;
            return posX >= minX && posX <= maxX;
        }

        /// <summary>
        /// 角色碰撞判断
        /// </summary>
        public bool IsCollideMe(VInt2 oldPos, VInt2 newPos, out VInt2 outPos)
        {
            outPos = newPos;
            if (newPos.x < minX || newPos.x > maxX)
            {
                return false;
            }
            // Collides only when the move crosses the top from at or above to below. The y is then
            // snapped to the top and the x is kept.
            if (oldPos.y >= pos.y && newPos.y < pos.y)
            {
                outPos.y = pos.y;
                // 是突然从上缴进来的边缘情况没必要考虑踩实位置
                return true;
            }
            return false;
        }

        /// <summary>
        /// 去终点
        /// </summary>
        public void GoEndPoint(bool up)
        {
            if (up)
            {
                // Up is ignored in states 1 and 3, and down in states 0 and 2. Otherwise up sets 3
                // and down sets 2.
                if (state == 1 || state == 3)
                {
                    return;
                }
            }
            else
            {
                if (state == 0|| state == 2)
                {
                    return;
                }
            }
            state = up ? 3 : 2;
            SetChangeFlag(ElementChangeFlag.StateChange);
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            return BaseBehavior.Create<BhvElevator>(this);
        }
    }
}
