/*
 * Moves an elevator between its posDown and posUp heights and carries actors and traps in its
 * horizontal span along with it. State 0 rests at the bottom and state 1 at the top. States 1 and
 * 3 mean upward, and a state of 2 or more counts as moving when the behavior starts. While idle, a
 * change of lgcElevator.state from elsewhere starts a run from zero speed. On arrival the behavior
 * snaps to the end point and writes state 0 or 1 back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    /// <summary>
    /// 电梯
    /// </summary>
    internal class BhvElevator : BaseBehavior
    {

        private bool isUp;
        private int lastState;
        private bool isMove;
        private LgcElevator lgcElevator;

        //  当前速度
        private int speed;


        protected override void OnStart(BaseBehavior lastBehavior)
        {

            lgcElevator = element as LgcElevator;
            lastState = lgcElevator.state;
            isUp = lastState == 1 || lastState == 3;
            isMove = lastState >= 2;

            lgcElevator.speed.y = speed = 0;
        }

        protected override void OnUpdate(int delta)
        {
            if (isMove)
            {
                // Speed grows by delta each update and is added to y once per update, not scaled
                // by delta. With delta 33 it reaches the 800 cap on the 25th update.
                speed += delta;

                //  加速到最大
                speed = speed > 800 ? 800 : speed;
                lgcElevator.speed.y = speed;

                VInt2 pos = lgcElevator.pos;
                int oldY = pos.y;

                pos.y += isUp ? speed : -speed;

                //  上升位置到达目的地
                if (isUp && pos.y >= lgcElevator.posUp.y)
                {
                    pos = lgcElevator.posUp;
                    isMove = false;
                    lgcElevator.state = 1;
                    lgcElevator.speed.y = speed = 0;

                }else if (!isUp && pos.y <= lgcElevator.posDown.y)      //  下降位置到达目的地
                {
                    pos = lgcElevator.posDown;
                    isMove = false;
                    lgcElevator.state = 0;
                    lgcElevator.speed.y = speed = 0;
                }

                lgcElevator.pos = pos;

                // Carries riders, using the floor height before and after this update's step.
                ApplyActor(oldY, pos.y);
            }
            else if (lastState != lgcElevator.state)
            {

                lastState = lgcElevator.state;
                isUp = lastState == 1 || lastState == 3;
                isMove = true;

                lgcElevator.speed.y = speed = 0;
            }
        }

        private void ApplyActor(int oldY, int newY)
        {

            int minX = lgcElevator.minX;
            int maxX = lgcElevator.maxX;


            //  逻辑场景内的所有元素
            List<BaseLgcElement> list = Scene.LogicScene.Instance.listElement;
            int count = list.Count;

            for (int i = 0; i < count; i++)
            {

                BaseLgcElement ele = list[i];

                //  只处理角色和陷阱
                if (!(ele is BaseLgcActor || ele.EType == ElementType.Trap))
                    continue;

                // Elements of type Pet are skipped even when they pass the check above.
                if (ele.EType == ElementType.Pet)
                    continue;

                //  只处理电梯内的
                int lx = ele.pos.x;
                // Only elements whose x lies within minX..maxX, inclusive, ride the elevator.
                if (lx < minX || lx > maxX)
                    continue;

                // Going up, anything whose y lies between the old and new floor height is lifted
                // to the new height. Going down, only elements exactly on the old floor with zero
                // vertical speed follow.
                int ey = ele.pos.y;

                //  上升：移动距离内处理
                if (isUp && (ey < oldY || ey > newY))
                    continue;

                //  下降：只处理电梯驿站上的
                if (!isUp && (ey != oldY || ele.speed.y != 0))
                    continue;
                //  电梯最新位置更新
                ele.pos = new VInt2(lx, newY);
            }
        }
    }
}
