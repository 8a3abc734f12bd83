/*
 * Models a platform that moves between posA and posB and can blink in and out on a timer. The pos
 * setter keeps minX and maxX around the centre, and IsLandingOnMe and IsCollideMe use them only
 * while the platform is shown. A hidden platform neither carries nor stops characters. TickFirst
 * records the position and angle at the start of each tick for GetLastFramePos.
 */
using Google.Protobuf;

namespace Scene
{
    /// <summary>
    /// 移动平台
    /// </summary>
    class LgcMovePlatform : BaseLgcBuilding
    {
        /// <summary>
        /// 上一个位置
        /// </summary>
        private VInt2 lastFramePos;

        /// <summary>
        /// 在线的一个点
        /// </summary>
        public VInt2 posA;

        /// <summary>
        /// 在线的另一个点
        /// </summary>
        public VInt2 posB;

        /// <summary>
        /// 碰撞盒半长
        /// </summary>
        public int halfRectX;

        public int minX, maxX;

        /// <summary>
        /// 是否为表演隐身机制
        /// </summary>
        public bool isShow; // 是否为表演隐身机制

        /// <summary>
        /// 当前状态的tick时长剩余
        /// </summary>
        public int showHideDelta; // 表演机制才用

        public override bool canInteract
        {
            get
            {
                return false;
            }
        }

        public int angle;
        public int lastFrameAngle;

        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.MovePlatform;
            farawayCancelTick = false; // 移动平台的远程不走空tick
            base.InitFromCfg(cfgId, lv);
            // halfRectX must be set before pos is assigned below, because the pos setter derives
            // minX and maxX from it.
            halfRectX = collideRect.x / 2;
            if (cfg.type == 15) // 象草岭的上升平台实际上就是动一次的移动平台
            {
                angle = 0;
                posA = pos;
                // Config type 15 moves once: posA keeps the starting point, the platform begins
                // arr_param[0] units higher, and blinking is off.
                pos = posA + VInt2.up * cfg.arr_param[0];
                showHideDelta = 0;
            }
            else
            {
                // Other types take the first blink interval from arr_param[0]. A value of 0, or no
                // parameters, means the platform never blinks.
                showHideDelta = cfg.arr_param.Length == 0 ? 0 : cfg.arr_param[0];
            }
            int _pos = pos.x;
            // Recomputed here because pos may have been set by the base initialisation before
            // halfRectX had a value.
            minX = _pos - halfRectX;
            maxX = _pos + halfRectX;
            isShow = true;
        }

        public override VInt2 pos
        {
            get => base.pos;
            set
            {
                base.pos = value;
                int _pos = value.x;
                this.minX = _pos - halfRectX;
                this.maxX = _pos + halfRectX;
            }
        }

        public override byte[] SerializeProto()
        {
            logicMovingPlatform proto = new logicMovingPlatform()
            {
                PosA = Singleton<BaseProtoSave>.Instance.transToProtoVint2(posA),
                PosB = Singleton<BaseProtoSave>.Instance.transToProtoVint2(posB),
                LastFramePos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(lastFramePos),
                HalfRectX = halfRectX,
                IsShow = isShow,
                ShowHideDelta = showHideDelta,
                MinX = minX,
                MaxX = maxX,
                Angle = angle,
                LastFrameAngle = lastFrameAngle,
                BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicMovingPlatform proto = logicMovingPlatform.Parser.ParseFrom(data);
            posA = new VInt2(proto.PosA.X, proto.PosA.Y);
            posB = new VInt2(proto.PosB.X, proto.PosB.Y);
            lastFramePos = new VInt2(proto.LastFramePos.X, proto.LastFramePos.Y);
            halfRectX = proto.HalfRectX;
            isShow = proto.IsShow;
            showHideDelta = proto.ShowHideDelta;
            minX = proto.MinX;
            maxX = proto.MaxX;
            angle = proto.Angle;
            lastFrameAngle = proto.LastFrameAngle;
            base.DeserializeProto(proto.BaseBuilding.ToByteArray());
        }

        public override void TickFirst(int delta)
        {
            base.TickFirst(delta);
            lastFramePos = this.pos;
            lastFrameAngle = angle;
        }

        public override void Tick(int delta)
        {
            base.Tick(delta);
            // A non-positive timer stops the blink cycle for good, since only a toggle reloads it.
            if (showHideDelta <= 0)
            {
                return;
            }
            showHideDelta -= delta;
            // On expiry, the visibility flips and the timer reloads arr_param[1] when now shown or
            // arr_param[2] when now hidden, dropping any overshoot. With arr_param {500, 2000,
            // 1000}, the platform is shown for 500, hidden for 1000, then shown for 2000.
            if (showHideDelta <= 0)
            {
                isShow = !isShow;
                showHideDelta = isShow ? cfg.arr_param[1] : cfg.arr_param[2];
            }
        }

        public override VInt2 GetLastFramePos()
        {
            return lastFramePos;
        }

        public void SetPoint(VInt2 posA, VInt2 posB)
        {
            this.posA = posA;
            this.posB = posB;
        }

        /// <summary>
        /// 角色是否站在我之上
        /// </summary>
        public bool IsLandingOnMe(BaseLgcElement ele)
        {
            // A hidden platform supports nothing. Otherwise, an exact height match and an x within
            // minX..maxX are required.
            if (!isShow || ele.pos.y != pos.y)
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
            if (!isShow || newPos.x < minX || newPos.x > maxX)
            {
                return false;
            }
            // Only a fall that crosses the top from at or above to below collides, and y is
            // snapped to the top.
            if (oldPos.y >= pos.y && newPos.y < pos.y)
            {
                outPos.y = pos.y;
                // 是突然从上缴进来的边缘情况没必要考虑踩实位置
                return true;
            }
            return false;
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            // Config type 13, and type 10 with both points equal, get no behavior.
            if (cfg.type == 13 || (cfg.type == 10 && posA == posB))
            {
                return null;
            }
            return BaseBehavior.Create<BhvMovePlatform>(this);
        }
    }
}
