/*
 * Walks an element to a portal, plays the enter-portal animation, then loads the next map. OnStart
 * picks a standing point beside the portal and either starts a straight walk there or, if already
 * within 100, enters at once. Entering sets the portal's state to 2 and queues an ENTER_PORTAL
 * input. When the animation ends, the target map and the EnterMap arguments are worked out from
 * the portal config and the player data, and the game switches to the Loading state. OnEnd puts a
 * portal still at state 2 back to 1.
 */
using UnityEngine;

namespace Scene
{
    class BhvEnterPortal : BaseBehavior
    {
        public int portalId;
        public int mapId;
        private VInt2 startPos;
        private VInt2 endPos;
        private LgcPortal lgcPortal;
        private int time;
        private int totalTime;
        private int moveTime;
        private bool moved;

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            element.SetAction(ActionType.Move, -1,true,100);
            lgcPortal = Singleton<LogicScene>.Instance.GetElement(portalId) as LgcPortal;
            startPos = element.pos;
            // Portal config type 1 puts the standing point 600 to its right. Other types put it
            // 1400 out on the side the element comes from. Example: a portal at x=5000 and an
            // element at x=3000 give an end x of 3600.
            if(lgcPortal.cfg.type == 1)
            {
                endPos = lgcPortal.pos + VInt2.right * 600;
            }
            else
            {
                endPos = lgcPortal.pos + (lgcPortal.pos.x >= startPos.x ? VInt2.left : VInt2.right) * 1400;
            }
            if (endPos.x != startPos.x)
            {
                element.faceRight = endPos.x > startPos.x;
            }
            endPos.y = startPos.y;
            // Walk time is the distance divided by 12 in integer math. For example, 2400 apart
            // takes 200.
            moveTime =  Mathf.Abs(endPos.x - startPos.x) / 12;

            // Distances under 100 skip the walk and go straight to the enter animation.
            moved = Mathf.Abs(endPos.x - startPos.x) < 100;
            if (!moved)
            {
                element.SetAction(ActionType.Move, -1);
                moveTime = Mathf.Abs(endPos.x - startPos.x) / 12;
            }
            else
            {
                lgcPortal.state = 2;
                if(lgcPortal.cfg.type == 1)
                {
                    element.faceRight = true;
                }
                else
                {
                    element.faceRight = lgcPortal.pos.x > endPos.x;
                }
                if (Singleton<MapManager>.Instance.cfgmap.type == 6)
                {
                    element.SetAction(ActionType.EnterPortal, 22, false, 100);
                }
                else
                {
                    // The EnterPortal variant is 22 on map type 6. Elsewhere it comes from the
                    // portal config type and state. OnUpdate makes the same choice when the walk
                    // ends.
                    element.SetAction(ActionType.EnterPortal, lgcPortal.cfg.type == 1 ? (lgcPortal.cfg.state <= 0 ? 20 : 22) : 21, false, 100);
                }

                totalTime = element.atlasAction.totalTime;
                ActivePortal();
            }
        }
        protected override void OnUpdate(int delta)
        {
            // Inertia and collision still apply vertically, but x is pinned to the current value.
            // The horizontal walk therefore comes only from the Lerp below.
            VInt2 oldpos = element.GetInertancePos(delta);
            oldpos.x = element.pos.x;
            Singleton<LogicScene>.Instance.CheckCollide(element.pos, element.collideRect, oldpos, out oldpos, false);
            element.pos = oldpos;
            element.SpeedEvolution(delta);
            time += delta;
            if (!moved)
            {
                if(time <= moveTime)
                {
                    element.pos = VInt2.Lerp(startPos, endPos, time, moveTime);
                }
                else
                {
                    // Walk done: the element snaps to endPos and time restarts at 0, so time now
                    // measures the enter animation against totalTime.
                    moved = true;
                    lgcPortal.state = 2;
                    if (lgcPortal.cfg.type == 1)
                    {
                        element.faceRight = true;
                    }
                    else
                    {
                        element.faceRight = lgcPortal.pos.x > endPos.x;
                    }
                    if(Singleton<MapManager>.Instance.cfgmap.type == 6)
                    {
                        element.SetAction(ActionType.EnterPortal, 22, false, 100);
                    }
                    else
                    {
                        element.SetAction(ActionType.EnterPortal, lgcPortal.cfg.type == 1 ? (lgcPortal.cfg.state <= 0 ? 20 : 22) : 21, false, 100);
                    }
                    totalTime = element.atlasAction.totalTime;
                    ActivePortal();
                    element.pos = endPos;
                    time = 0;
                }
            }
            else if(time >= totalTime)
            {
                finished = true;
                if (lgcPortal.cfg.type == 17)
                {
                    lgcPortal.state = (int)ENUM_PORTAL_STATE.Completed;
                }
                var player = SingletonDataPool<DplPlayer>.Instance;
                // For the second EnterMap argument, a param of -2 passes the player's negated
                // lastExitDoor (with lastMapLevel as the level). A positive param with a positive
                // state passes cfg.state. Anything else passes 0.
                var isPlayingReturn = lgcPortal.cfg.param == -2;
                var isMilepost = lgcPortal.cfg.param > 0 && lgcPortal.cfg.state > 0;
                var layer = 0;
                if (Singleton<MapManager>.Instance.cfgmap.type == 6)
                {
                    // On map type 6, the next endless layer's map id replaces this.mapId and the
                    // player's mapId is cleared to -1 first.
                    layer = player.endlessLayer + 1;
                    SingletonDataPool<DplPlayer>.Instance.mapId = -1;
                    this.mapId = player.GetNextEndlessMapId(player.endlessType, layer);
                }
                player.EnterMap(this.mapId, isPlayingReturn ? -player.lastExitDoor : (isMilepost ? lgcPortal.cfg.state : 0), lgcPortal.sid, isPlayingReturn ? player.lastMapLevel : 0, player.endlessType, layer);
                Singleton<StateManager>.Instance.Change(StateType.Loading);
            }
        }
        private void ActivePortal()
        {
            LogicInput input = LogicInput.Create();
            input.elementId = this.portalId;
            input.type = InputType.ENTER_PORTAL;
            Singleton<LogicScene>.Instance.newFrame.AddInput(input, false);
        }
        protected override void OnEnd()
        {
            // Only a portal still at state 2 is reverted, so a type 17 portal already marked
            // Completed keeps that state.
            if(lgcPortal.state == 2)
            {
                lgcPortal.state = 1;
                lgcPortal.SetChangeFlag(9);
            }
        }
        public override void OnRecycle()
        {
            base.OnRecycle();
            lgcPortal = null;
            time = 0;
        }
    }
}
