/*
 * Drives a door element's animation and vertical slide from its numeric state. Each update
 * compares door.state with the last state seen. On a change, it picks an action and a target
 * height for that state. After the action has shown its last sprite, the door slides toward that
 * height. Only once it arrives do the passing states (raise, lower, hit, both deaths, birth) move
 * on to their resting states. The behavior writes the resting state back to door.state and signals
 * it through SetChangeFlag(9).
 */
namespace Scene
{
    /// <summary>
    /// 门行为
    /// </summary>
    internal class BhvDoor : BaseBehavior
    {

        private LgcDoor door;
        private int lastState;
        /// <summary>
        /// Target y the door slides to once the current action has played through.
        /// </summary>
        private int needMoveAim;
        /// <summary>
        /// Stays true while a state's action or slide is still pending, and is cleared when the
        /// door reaches needMoveAim.
        /// </summary>
        private bool stateChange;
        /// <summary>
        /// Set when this behavior itself rewrote door.state, so the next update applies the new
        /// state.
        /// </summary>
        private bool autoChange;

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            door = element as LgcDoor;
            // Starting at -1 makes the first update treat the current state as new.
            lastState = -1;
            needMoveAim = 0;
            stateChange = true;
            autoChange = false;
        }

        protected override void OnUpdate(int delta)
        {
            // 状态发生变化
            if (autoChange || lastState != door.state)
            {
                autoChange = false;
                stateChange = true;
                lastState = door.state;

                switch (lastState)
                {
                    case 1: //  待机
                        door.SetAction(ActionType.Idle, door.isTriggerDoor ? 2 : 1, true, 100);
                        break;
                    case 2: //  升起
                        door.SetAction(ActionType.Skill, 1, false, 100);
                        break;
                    case 3: //  下降
                        door.SetAction(ActionType.Skill, door.isTriggerDoor ? 1 : 2, false, 100);
                        break;
                    case 4: //  升起待机
                        door.SetAction(ActionType.Idle, 2, true, 100);
                        break;
                    case 5: //  下降待机
                        door.SetAction(ActionType.Idle, door.isTriggerDoor ? 1 : 3, true, 100);
                        break;
                    case 6: //  受击
                        door.SetAction(ActionType.Hurt, -1, false, 100);
                        break;
                    case 7: //  死亡封闭
                        door.SetAction(ActionType.Death, 1, false, 100);
                        break;
                    case 8: //  死亡打开
                        door.SetAction(ActionType.Death, 2, false, 100);
                        break;
                    case 9: //  封闭待机
                        door.SetAction(ActionType.Idle, 4, true, 100);
                        break;
                    case 10: //  打开待机
                        door.SetAction(ActionType.Idle, 5, true, 100);
                        break;
                    case 11: // 出生
                        door.SetAction(ActionType.Skill, 2, false, 100);
                        break;
                }

                if (lastState == 2 || lastState == 3)
                {
                    // Raise and lower both aim at bornPos.y plus arr_param[0]. For example,
                    // bornPos.y 2000 with a param of 600 gives 2600. With no params the door stays
                    // at its current y.
                    needMoveAim = door.cfg.arr_param.Length == 0 ? door.pos.y : door.bornPos.y + door.cfg.arr_param[0];
                }
                else if (lastState == 11) {
                    // Birth goes back to the spawn height when params exist.
                    needMoveAim = door.cfg.arr_param.Length == 0 ? door.pos.y : door.bornPos.y;
                }
                else
                {
                    // All other states leave the door where it is.
                    needMoveAim = door.pos.y;
                }

            }

            // The slide and the follow-up state wait until the current action has shown its last
            // sprite.
            if (stateChange && element.playedLastSprite)
            {

                //  门整体移动
                VInt2 pos = door.pos;
                if (needMoveAim != pos.y)
                {
                    // Moves 4 units per unit of delta, clamped so the door never passes the
                    // target. For example, delta 33 moves 132.
                    int dis = delta*4;
                    if(pos.y < needMoveAim)
                    {
                        pos.y += dis;
                        if (pos.y > needMoveAim)
                            pos.y = needMoveAim;
                    }else if(pos.y > needMoveAim)
                    {
                        pos.y -= dis;
                        if (pos.y < needMoveAim)
                            pos.y = needMoveAim;
                    }
                    door.pos = pos;
                    // Returning keeps stateChange set, so the follow-up state is applied only on
                    // an update that finds the door already at its target.
                    return;
                }
                stateChange = false;

                // Snapshot used to detect whether the switch below rewrote the state. Resting
                // states 1, 4, 5, 9 and 10 leave it unchanged.
                int checkState = door.state;
                switch (lastState)
                {
                    case 2: //  升起后
                        door.state = 4;
                        break;
                    case 3: //  下降后
                        door.state = 5;
                        break;
                    case 6: //  受击后
                        door.state = 1;
                        break;
                    case 7: //  封闭死亡后
                        door.state = 9;
                        break;
                    case 8: //  打开死亡后
                        door.state = 10;
                        break;
                    case 11: //  出生后
                        door.state = 1;
                        break;
                }

                //  状态发生变化，即不是正常逻辑的接收状态
                if (checkState != door.state)
                {
                    autoChange = true;
                    door.SetChangeFlag(9);
                }
            }

        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            door = null;
        }
    }
}
