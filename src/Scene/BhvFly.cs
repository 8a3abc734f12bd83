/*
 * Flies an element in straight lines through up to eight waypoints from an A* path, or straight to
 * a single point. Set fills the waypoint cache before OnStart, which reads the next waypoint to
 * choose facing. Waypoints are stored in reverse, so the next one is at index aimPosCount - 1.
 * Each update spends its delta across as many waypoints as it reaches.
 */
using System.Collections.Generic;

namespace Scene
{
    /// <summary>
    /// 飞行行为
    /// </summary>
    internal class BhvFly : BaseBehavior
    {

        private const int aimCacheSize = 8;

        /// <summary>
        /// Number of waypoints left. The next one sits at index aimPosCount - 1.
        /// </summary>
        private int aimPosCount;

        private int initSpeed;

        private int ghostDelta;

        private VInt2[] arrAimPos = new VInt2[aimCacheSize];

        protected override void OnStart(BaseBehavior lastBehavior)
        {

            element.SetAction(ActionType.Move, -1, true, 100);
            BaseLgcActor impl = element as BaseLgcActor;
            initSpeed = impl.cfg.move_speed;

            if (arrAimPos[aimPosCount - 1].x != element.pos.x)
            {
                impl.faceRight = arrAimPos[aimPosCount - 1].x > element.pos.x;
            }

            // Ghost trails run for the configured MoveTitvar time, which OnUpdate counts down.
            ghostDelta = impl.cfg.ghost[(int)GhostConfig.MoveTitvar];
            element.genGhost = ghostDelta > 0;
        }

        /// <summary>
        /// 设置寻路结果
        /// </summary>
        public void Set(List<LdtkMap.AStarNode> list)
        {

            int count = list.Count;
            // Paths longer than the cache are cut to their first eight nodes.
            aimPosCount = count > aimCacheSize ? aimCacheSize : count;

            for (int i = 0; i < aimPosCount; i++)
            {
                LdtkMap.AStarNode node = list[i];
                if (node.isDefault())
                {
                    // A default node marks the flight finished at once.
                    aimPosCount = 1;
                    finished = true;
                    return;
                }

                // Stored in reverse: list[0] lands at index count - 1, so it is flown to first.
                arrAimPos[aimPosCount - i - 1] = node.pos;
            }
        }

        /// <summary>
        /// 直接设置到目的地
        /// </summary>
        public void Set(VInt2 aim)
        {
            aimPosCount = 1;
            arrAimPos[0] = aim;

        }

        protected override void OnUpdate(int delta)
        {
            if (ghostDelta > 0)
            {
                ghostDelta -= delta;
                if (ghostDelta <= 0)
                    element.genGhost = false;
            }

            do
            {
                VInt2 oldPos = element.pos;
                VInt2 aimPos = arrAimPos[aimPosCount - 1];

                VInt2 dir = aimPos - oldPos;
                long oldDis = dir.sqrMagnitudeLong;
                dir.Normalize();

                // Step length scales with move_speed and delta. The two divisions by 1000 bring
                // the product back to position units.
                VInt2 newPos = oldPos + dir * initSpeed * delta / 1000 / 1000;
                long newDis = (newPos - oldPos).sqrMagnitudeLong;

                //  一帧可移动距离不够
                if (oldDis > newDis)
                {
                    // The waypoint is still farther than this step, so the element moves and
                    // spends the whole delta.
                    element.pos = newPos;
                    delta = 0;
                }
                else
                {
                    // Otherwise the element snaps to the waypoint and the waypoint is popped.
                    element.pos = aimPos;
                    aimPosCount--;
                    finished = aimPosCount <= 0;
                    if (finished)
                        return;

                    if (arrAimPos[aimPosCount - 1].x != element.pos.x)
                    {
                        element.faceRight = arrAimPos[aimPosCount - 1].x > element.pos.x;
                    }


                    // The unused part of delta carries over to the next waypoint. With a step of
                    // 100, 40 left to the waypoint and delta 30, delta becomes (100 - 40) * 30 /
                    // 100 = 18.
                    int total = IntMath.Sqrt(newDis);
                    if (total != 0)
                    {
                        int x = IntMath.Sqrt(oldDis);
                        delta = (total - x) * delta / total;
                    }
                }
            } while (delta > 0);
        }

        protected override void OnEnd()
        {
            element.genGhost = false;
        }

    }
}
