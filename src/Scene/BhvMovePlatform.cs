/*
 * Moves a platform each update and carries players, monsters and traps on it. A MOVE_PLATFORM
 * shuttles in a line between posA and posB and turns around at each end. An ORBIT_MOVE_PLATFORM
 * circles posA at a distance set by arr_param[0], with its angle advancing by arr_param[1] per
 * 1000 of delta. After the platform moves, ApplyActor shifts the elements its swept area touches
 * and resolves each one against the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    /// <summary>
    /// 移动平台
    /// </summary>
    internal class BhvMovePlatform : BaseBehavior
    {

        private bool isA2B;
        private LgcMovePlatform lgcMovePlatform;
        private int posDelta;
        private int posDistance;
        private int speed;

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            lgcMovePlatform = element as LgcMovePlatform;
            // cfg.param is the travel speed along the line, applied per 1000 of delta.
            speed = lgcMovePlatform.cfg.param;
            isA2B = true;
            posDelta = 0;
            posDistance = VInt2.Distance(lgcMovePlatform.posA, lgcMovePlatform.posB);
        }

        protected override void OnUpdate(int delta)
        {
            VInt2 oldPos = lgcMovePlatform.pos;
            VInt2 newPos = oldPos;
            Cfgbuilding cfg = lgcMovePlatform.cfg;
            if (cfg.type == (int)BUILDING_TYPE.MOVE_PLATFORM)
            {
                // For example, speed 2000 and delta 50 add 100 per update.
                posDelta += speed * delta / 1000;

                // Reaching the end flips the direction and restarts at 0, dropping any overshoot.
                if (posDelta >= posDistance)
                {
                    isA2B = !isA2B;
                    posDelta = 0;
                }

                VInt2 from = isA2B ? lgcMovePlatform.posA : lgcMovePlatform.posB;
                VInt2 to = isA2B ? lgcMovePlatform.posB : lgcMovePlatform.posA;

                newPos = VInt2.Lerp(from, to, posDelta, posDistance);
            } 
            else if (cfg.type == (int)BUILDING_TYPE.ORBIT_MOVE_PLATFORM)
            {
                int angle = lgcMovePlatform.angle + cfg.arr_param[1] * delta / 1000;
                // The stored angle wraps once it exceeds 360.
                lgcMovePlatform.angle = angle > 360 ? angle - 360 : angle;

                newPos = lgcMovePlatform.posA + VInt2ForwardTable.ForwardRotateNormalizeTo1000(angle) * cfg.arr_param[0] / 1000;
            }


            lgcMovePlatform.pos = newPos;

            ApplyActor(oldPos, newPos, lgcMovePlatform.collideRect);

        }

        //  作用到玩家怪物身上
        private void ApplyActor(VInt2 oldPos, VInt2 newPos, VInt2 rect)
        {
            // A hidden platform carries nothing.
            if(!lgcMovePlatform.isShow)
                return;

            // Half the platform's width widens the horizontal carry zone on each side.
            int additionX = lgcMovePlatform.halfRectX;

            //  逻辑场景内的所有元素
            List<BaseLgcElement> list = Scene.LogicScene.Instance.listElement;
            int count = list.Count;
            // Vertical span the platform swept this update.
            int oldMinY = Mathf.Min(oldPos.y, newPos.y);
            int oldMaxY = Mathf.Max(oldPos.y, newPos.y);

            for (int i = 0; i < count; i++)
            {

                BaseLgcElement ele = list[i];

                //  只处理玩家怪物和陷阱
                if (!(ele.EType == ElementType.Player || ele.EType == ElementType.Monster || ele.EType == ElementType.Trap))
                    continue;

                //  只处理和平台新旧位置范围相交的元素
                if (!IntMath.IsRectIntersect(oldPos, rect, newPos, ele.pos, ele.collideRect))
                    continue;

                //  不处理平台下层的
                VInt2 pos = ele.pos;
                // Elements below the lowest point of the sweep are never moved.
                if (pos.y < oldMinY)
                    continue;

                VInt2 rectPlayer = ele.collideRect;
                VInt2 newPosPlayer = pos;

                //  向上运动
                if (newPos.y > oldPos.y && pos.y >= oldPos.y)
                {
                    // A rising platform lifts anything at or above its old height to the new
                    // height.
                    newPosPlayer.y = newPos.y;
                }
                //  向下运动
                else if (newPos.y < oldPos.y && pos.y == oldPos.y)
                {
                    // A sinking platform takes only elements standing exactly at its old height.
                    newPosPlayer.y = newPos.y;
                }

                //  水平运动：平台和玩家处于同一高度范围，位移方向相同（偶尔还是会带了一点）
                if (newPos.x != oldPos.x && pos.y >= oldMinY && pos.y <= oldMaxY)
                {
                    // Horizontal carry applies inside the swept x range widened by halfRectX. It
                    // shifts the element by the platform's x step.
                    int oldMinX = Mathf.Min(oldPos.x, newPos.x) - additionX;
                    int oldMaxX = Mathf.Max(oldPos.x, newPos.x) + additionX;

                    if (pos.x >= oldMinX && pos.x <= oldMaxX)
                    {
                        int delta = newPos.x - oldPos.x;
                        newPosPlayer.x += delta;
                    }
                }

                // Resolves the carried move against the map, from the element's old position,
                // before writing it back.
                Singleton<MapManager>.Instance.CheckCollide(pos, rectPlayer, newPosPlayer, out newPosPlayer, true);
                ele.pos = newPosPlayer;
            }
        }
    }
}
