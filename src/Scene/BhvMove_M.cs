/*
 * Walks a monster horizontally toward a fixed point or, when aimId is set, toward a spot aimDis
 * away from a target element. Facing and speed are kept pointed at the goal. If Set runs before
 * OnStart, facing waits until OnStart caches the actor. Each update ends the walk when the goal is
 * passed or near, the target is gone or far above or below, the ground ahead ends, or a wall
 * blocks the step.
 */
namespace Scene
{
    /// <summary>
    /// 移动行为
    /// </summary>
    internal class BhvMove_M : BhvMove
    {

        //  目标元素
        private int aimId;
        //  目标坐标
        private VInt2 aimPos;
        //  距离
        private int aimDis;

        private BaseLgcActor lgcActor;

        //  是否已经重置动作
        private bool hasSetAction;

        /// <summary>
        /// 设置目的地
        /// </summary>
        /// <param name="id">目标元素</param>
        /// <param name="dis">设置相对角色的距离</param>
        /// <param name="pos">设置目的地</param>
        public void Set(int id, int dis, VInt2 pos)
        {

            aimId = id;
            aimDis = dis;
            aimPos = pos;

            //  更新朝向、速度
            UpdateByAim();
        }

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            hasSetAction = false;
            lgcActor = element as BaseLgcActor;

            // A monster with face 0 or less never walks.
            if(lgcActor.cfg.face <= 0)
            {
                finished = true;
                return;
            }

            //  更新朝向、速度
            UpdateByAim();
        }

        private void UpdateByAim()
        {
            // Before OnStart there is no actor yet, and OnStart calls this again.
            if (lgcActor == null)
                return;

            element.faceRight = aimPos.x > element.pos.x;
            element.speed.x = element.faceRight ? lgcActor.cfg.move_speed : -lgcActor.cfg.move_speed;

        }


        protected override void OnUpdate(int delta)
        {
            if(element == null || lgcActor == null)
            {
                finished = true;
                return;
            }

            if (aimId != 0)
            {
                BaseLgcElement target = LogicScene.Instance.GetElement(aimId);
                if (target == null)
                {
                    finished = true;
                    return;
                }

                VInt2 pos1 = element.pos;
                VInt2 pos2 = target.pos;
                // Stand-off point on the near side of the target. With the target at x 5000, the
                // walker at 2000 and aimDis 1000, endX is 4000, and the walk ends once the walker
                // is within 200 of it.
                int endX = pos2.x > pos1.x ? pos2.x - aimDis : pos2.x + aimDis;

                //  距离足够近，或者高度相差太大
                if ( UnityEngine.Mathf.Abs(pos1.x - endX) < 200 || UnityEngine.Mathf.Abs(pos1.y - pos2.y) > 3000)
                {
                    finished = true;
                    return;
                }

                // Re-aims only when the target point moved, so facing and speed change only then.
                if (aimPos.x != endX)
                {
                    aimPos.x = endX;
                    UpdateByAim();
                }

                // Keeps the goal at the walker's own height, since only x is chased.
                aimPos.y = pos1.y;
            }

            VInt2 oldPos = element.pos;
            VInt2 newPos = element.GetInertancePos(delta);

            // Passing the goal ends the walk without applying this update's step.
            if (element.faceRight && newPos.x > aimPos.x || !element.faceRight && newPos.x < aimPos.x)
            {

                newPos.x = aimPos.x;
                finished = true;
                return;
            }

            //  判断下一帧地面情况
            VInt2 posGround = newPos + VInt2.down * 30;
            // Probes 30 below the next position. No ground there, or a fall ahead, ends the walk.
            VInt2 tempPos;
            if (!LogicScene.Instance.CheckCollide(newPos, element.collideRect, posGround, out tempPos) || lgcActor.ForwardWillFall())
            {
                finished = true;
                return;
            }

            //  判断是否会撞墙
            if (LogicScene.Instance.CheckCollide(oldPos, element.collideRect, newPos, out newPos, false))
            {
                finished = true;
                return;
            }

            //  避免每帧更新
            if (!hasSetAction)
            {
                // The move action is set once, with the final MOVE_SPEED attribute as its last
                // argument.
                hasSetAction = true;
                element.SetAction(ActionType.Move, -1, true, lgcActor.GetFinalAttr(AttrType.MOVE_SPEED));
            }

            element.pos = newPos;
            //  空气阻力调整速度
            element.SpeedEvolution(delta);

        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            lgcActor = null;
        }
    }
}
