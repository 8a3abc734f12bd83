/*
 * Launches a monster up and forward at its configured jump and move speeds. Motion is integrated
 * each update until the upward speed is spent at the top of the arc.
 */
namespace Scene
{
    /// <summary>
    /// 跳跃行为：怪物起跳
    /// </summary>
    internal class BhvJump_M : BhvJump
    {

        private BaseLgcActor lgcActor;


        protected override void OnStart(BaseBehavior lastBehavior)
        {

            element.SetAction(ActionType.JumpUp, -1, true, 100);

            lgcActor = element as BaseLgcActor;
            element.speed.x = lgcActor.faceRight ? lgcActor.cfg.move_speed : -lgcActor.cfg.move_speed;
            element.speed.y = lgcActor.cfg.jump_speed;
        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            lgcActor = null;
        }

        protected override void OnUpdate(int delta)
        {

            VInt2 oldPos = element.pos;
            VInt2 newPos = element.GetInertancePos(delta);

            // On a collision, a wall ahead stops horizontal speed. Otherwise a ceiling stops
            // vertical speed, which also ends the jump below.
            if (LogicScene.Instance.CheckCollide(oldPos, element.collideRect, newPos, out newPos))
            {
                //  左右移动碰到墙壁
                if (element.speed.x != 0 && lgcActor.ForwardIsWall())
                {
                    element.speed.x = 0;
                }
                else if (lgcActor.UpperIsWall())
                {
                    element.speed.y = 0;
                }
            }

            element.pos = newPos;
            element.SpeedEvolution(delta);

            //  空中最高点
            finished = element.speed.y <= 0;
        }

    }
}
