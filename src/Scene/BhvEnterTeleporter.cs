/*
 * Sends an element into a teleporter and out at another point. SetParam stores the teleporter id
 * and a destination 800 above the given point. OnStart finds a landing spot under the teleporter,
 * queues an INTERACTION input and faces the element toward it. OnUpdate walks there while playing
 * the turn and enter animations, then runs four timed steps: rise, fade out (opening TeleporterUI
 * after 200), wait, then teleport with a buff and fade back in. OnEnd restores full alpha, and
 * OnRecycle resets the teleporter's state.
 */
using UI;
using UnityEngine;

namespace Scene
{
    class BhvEnterTeleporter : BaseBehavior
    {
        public int teleporterId;
        private LgcTeleporter lgcTeleporter;
        private VInt2 startPos;
        private VInt2 endPos;
        private VInt2 upPos;
        private int step;
        private int moveTime;
        private int totalTime;
        private int time;
        public VInt2 nextPos;
        private bool hasOpenUI;
        private bool doTurn;
        private bool doIn;
        private bool moved;

        public void SetParam(int teleporterId, VInt2 nextPos)
        {
            this.teleporterId = teleporterId;
            this.nextPos = nextPos + VInt2.up * 800;
        }
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            element.SetAction(ActionType.Move, -1, true, 100);
            lgcTeleporter = Singleton<LogicScene>.Instance.GetElement(teleporterId) as LgcTeleporter;
            startPos = element.pos;
            endPos = lgcTeleporter.pos + VInt2.up * 2000;
            // Sweeps down up to 3000 from a point 2000 above the teleporter, ignoring platforms.
            // endPos ends wherever the map collision stops that sweep.
            Singleton<MapManager>.Instance.CheckCollide(endPos, VInt2.one, endPos + VInt2.down * 3000, out endPos, true);
            upPos = endPos + VInt2.up * 600;

            // This is the length of the Move action set above, and it becomes the rise time for
            // step 1.
            totalTime = element.atlasAction.totalTime;
            moveTime = Mathf.Abs(endPos.x - startPos.x) / 12;

            doTurn = doIn = false;
            if (lgcTeleporter.pos.x != startPos.x)
            {
                element.faceRight = lgcTeleporter.pos.x > startPos.x;
            }
            hasOpenUI = false;
            step = 1;
            moved = false;

            LogicInput input = LogicInput.Create();
            input.elementId = this.teleporterId;
            input.type = InputType.INTERACTION;
            Singleton<LogicScene>.Instance.newFrame.AddInput(input, false);
        }
        protected override void OnUpdate(int delta)
        {
            if (!moved)
            {
                // Within 800 of the target x, the turn animation (variant 1) starts once. After
                // its last sprite, the looping variant 3 follows.
                if (!doTurn && Mathf.Abs(endPos.x - element.pos.x) < 800)
                {
                    doTurn = true;
                    element.SetAction(ActionType.EnterPortal, 1, false, 100);
                }
                if (doTurn && !doIn && element.playedLastSprite)
                {
                    doIn = true;
                    element.SetAction(ActionType.EnterPortal, 3,true,100);
                }
                if (time <= moveTime)
                {
                    time += delta;
                    if (time >= moveTime)
                    {
                        element.pos = endPos;
                        time = 0;
                        // A moveTime of -1 makes the next update's time <= moveTime test fail and
                        // sets moved. time was already reset, so step 1 starts from 0.
                        moveTime = -1;
                    }
                    else
                    {
                        element.pos = VInt2.Lerp(startPos, endPos, time, moveTime);
                    }
                }
                else
                {
                    moved = true;
                }
            }
            if (moved)
            {
                time += delta;
                //1.上升 2.淡出 3.切换 4.淡入
                if(step == 1)
                {
                    element.pos = VInt2.Lerp(endPos, upPos, time, totalTime);
                    if (time >= totalTime)
                    {
                        totalTime = 700;
                        time = 0;
                        step = 2;
                    }
                }else if (step == 2)
                {
                    // Alpha falls in a straight line from 255 over totalTime 700. For example, at
                    // 350 it is 255 - 127 = 128.
                    element.alpha = 255 - time * 255 / totalTime;
                    if (!hasOpenUI && time > 200)
                    {
                        hasOpenUI = true;
                        UIManager.Instance.FindOrOpenScene<TeleporterUI>();
                    }
                    if (time >= totalTime)
                    {
                        totalTime = 500;
                        time = 0;
                        step = 3;
                    }
                }else if (step == 3)
                {
                    if (time >= totalTime)
                    {
                        totalTime = 700;
                        time = 0;
                        step = 4;
                        // The camera pre-move and after-move calls wrap the Teleport. Buff 19 is
                        // added at the destination.
                        Singleton<CameraMgr>.Instance.preMoveCamera(nextPos);
                        element.Teleport(nextPos);
                        element.AddBuff(19, 0, false, false, 0, 0);
                        Singleton<CameraMgr>.Instance.afterMoveCamera();
                    }
                }else if(step == 4)
                {
                    element.alpha = time * 255 / totalTime;
                    element.SetAction(ActionType.Idle, -1);
                    if (time >= totalTime)
                    {
                    finished = true;
                    }
                }
            }
        }
        protected override void OnEnd()
        {
            element.alpha = 255;
        }
        public override void OnRecycle()
        {
            base.OnRecycle();
            lgcTeleporter.state = 0;
            lgcTeleporter.SetChangeFlag(9);
            lgcTeleporter = null;
            time = 0;
        }

    }
}
