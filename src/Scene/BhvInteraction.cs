/*
 * Walks the element horizontally to another element and then plays a pick-up action on it. Init
 * must store the target id before OnStart looks it up, and a missing target ends the behavior at
 * once. During the pick-up an item is applied and removed with a brief slow motion, while a box
 * sends an interaction input into the next logic frame.
 */
namespace Scene
{
    class BhvInteraction : BaseBehavior
    {
        BaseLgcElement ele;
        int time;
        int totalTime;
        int step;

        int eleId;

        VInt2 startPos, endPos;
        int moveTime;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            ele = Singleton<LogicScene>.Instance.GetElement(eleId);
            if (ele == null)
            {
                finished = true;
                return;
            }
            element.speed = VInt2.zero;
            startPos = element.pos;
            endPos = ele.pos;
            endPos.y = startPos.y;
            // Walk time is the horizontal distance divided by 12, so 1200 gives 100. A distance
            // under 12 gives 0, and the first update then snaps to the target and starts the
            // pick-up.
            moveTime = UnityEngine.Mathf.Abs(endPos.x - startPos.x) / 12;
            if (moveTime > 0)
            {
                element.faceRight = endPos.x > startPos.x;
                element.SetAction(ActionType.Move, -1, true, 100);
            }
            step = time = 0;
        }

        public void Init(int eleId)
        {
            this.eleId = eleId;
        }

        protected override void OnEnd()
        {
            // Restores normal time scale in case the behavior ends before the 90% step.
            UnityEngine.Time.timeScale = 1;
        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            ele = null;
        }

        protected override void OnUpdate(int delta)
        {
            if (time <= moveTime)
            {
                time += delta;
                if (time >= moveTime)
                {
                    element.pos = endPos;
                    time = 0;
                    // Setting moveTime to -1 keeps the walking branch from running again. Time
                    // restarts so later percentages count from the start of the pick-up animation.
                    moveTime = -1;
                    element.SetAction(ActionType.PickItem,
                        ele.EType == ElementType.Box ? 1 : 0, false, 100);
                    totalTime = element.atlasAction.totalTime;
                    return;
                }
                element.pos = VInt2.Lerp(startPos, endPos, time, moveTime);
                return;
            }
            else
            {
                if (element.playedLastSprite)
                {
                    finished = true;
                    return;
                }

                if (ele.EType == ElementType.Item)
                {
                    time += delta;
                    if (step == 0 && time > totalTime * 60 / 100)
                    {
                        step = 1;
                        // Item timeline: at 60% of the animation, time slows to 0.3; at 80% the
                        // item is applied and marked for removal; at 90% normal speed returns.
                        UnityEngine.Time.timeScale = 0.3f;
                    }
                    if (step == 1 && time > totalTime * 80 / 100)
                    {
                        step = 2;
                        (ele as Scene.LgcItem).ApplyItem();
                        ele.needRemove = true;
                    }
                    if (step == 2 && time > totalTime * 90 / 100)
                    {
                        step = 3;
                        UnityEngine.Time.timeScale = 1;
                    }
                }
                else if (ele.EType == ElementType.Box && totalTime > 0)
                {
                    time += delta;
                    //动画播放超过五分之一则开箱
                    if (time * 5 > totalTime)
                    {
                        // Clearing totalTime makes the box input fire only once.
                        totalTime = 0;
                        var input = Scene.LogicInput.Create();
                        input.elementId = eleId;
                        input.type = Scene.InputType.INTERACTION;
                        Singleton<Scene.LogicScene>.Instance.newFrame.AddInput(input, false);
                    }
                }
            }
        }
    }
}
