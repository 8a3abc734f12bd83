/*
 * Sends an element between two transfer points that share a sid. OnStart finishes at once if
 * either point is missing. Otherwise it sets a standing spot 1200 out on the approach side, walks
 * there in a straight line unless already within 100, then plays EnterPortal variant 30 with this
 * point's state set to 1. Just before the animation ends TransferUI opens, and at the end the
 * element teleports to the other point and the state goes back to 0. OnEnd also resets it and adds
 * buff 19.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Scene
{
    /// <summary>
    /// 做小球动作，发生传送
    /// </summary>
    class BhvEnterTransfer : BaseBehavior
    {
        public int transferId;
        private VInt2 elePos;
        private VInt2 startPos;
        private VInt2 endPos;
        private int time;
        private int totalTime;
        private int moveTime;
        private bool moved;
        private bool uiopened;
        private LgcTransfer lgcSelfTransfer;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            lgcSelfTransfer = Singleton<LogicScene>.Instance.GetElement(transferId) as LgcTransfer;
            if(lgcSelfTransfer == null)
            {
                finished = true;
                return;
            }
            // The partner is looked up by this point's sid, with transferId passed as well.
            var lgcOtherTransfer = Singleton<LogicScene>.Instance.GetBySid(lgcSelfTransfer.sid, transferId);
            if (lgcOtherTransfer == null)
            {
                finished = true;
                return;
            }
            elePos = element.pos;
            startPos = lgcSelfTransfer.pos;
            startPos.y = elePos.y;
            endPos = lgcOtherTransfer.pos;
            // An element at or left of the point faces right and stands 1200 to its left. Example:
            // a point at x=4000 and an element at x=3000 give a start x of 2800.
            element.faceRight = elePos.x <= startPos.x;
            startPos.x += element.faceRight ? -1200 : 1200;
            time = 0;
            uiopened = false;
            moved = Mathf.Abs(elePos.x - startPos.x) < 100;
            if (!moved)
            {
                element.SetAction(ActionType.Move, -1);
                // Walk time is the distance divided by 12 in integer math. For example, 1200 apart
                // takes 100.
                moveTime = Mathf.Abs(elePos.x - startPos.x) / 12;
            }
            else
            {
                lgcSelfTransfer.state = 1;
                lgcSelfTransfer.SetChangeFlag(9);
                element.SetAction(ActionType.EnterPortal, 30, false, 100);
                totalTime = element.atlasAction.totalTime;
            }
        }
        protected override void OnUpdate(int delta)
        {
            VInt2 oldpos = element.GetInertancePos(delta);
            oldpos.x = element.pos.x;
            Singleton<LogicScene>.Instance.CheckCollide(element.pos, element.collideRect, oldpos, out oldpos, false);
            element.pos = oldpos;
            element.SpeedEvolution(delta);
            time += delta;
            if (!moved)
            {
                if (time <= moveTime)
                {
                    element.pos = VInt2.Lerp(elePos, startPos, time, moveTime);
                }
                else
                {
                    moved = true;
                    lgcSelfTransfer.state = 1;
                    lgcSelfTransfer.SetChangeFlag(9);
                    element.SetAction(ActionType.EnterPortal, 30, false, 100);
                    totalTime = element.atlasAction.totalTime;
                    element.pos = startPos;
                    time = 0;
                }
            }
            else
            {
                // TransferUI opens once, 250 before the animation ends. If totalTime is under 250,
                // it opens on the first frame.
                if(!uiopened && time >= totalTime - 250)
                {
                    uiopened = true;
                    UIManager.Instance.FindOrOpenScene<TransferUI>();
                }
                if(time >= totalTime)
                {
                    Singleton<CameraMgr>.Instance.preMoveCamera(endPos);
                    element.Teleport(endPos);
                    Singleton<CameraMgr>.Instance.afterMoveCamera();
                    finished = true;
                    lgcSelfTransfer.state = 0;
                    lgcSelfTransfer.SetChangeFlag(9);
                }
            }
        }
        protected override void OnEnd()
        {
            // The buff goes to LogicScene's self element, not to this behavior's element.
            Singleton<LogicScene>.Instance.self.AddBuff(19, 0);
            element.genGhost = false;
            if (lgcSelfTransfer != null)
            {
                lgcSelfTransfer.state = 0;
                lgcSelfTransfer.SetChangeFlag(9);
            }
        }

    }
}
