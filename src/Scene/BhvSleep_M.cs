/*
 * Keeps a monster asleep until the player hits it or comes within its AI's awaken distance of
 * where it fell asleep. The check runs every 500 of delta. Ending the behavior always clears
 * monster.sleep.
 */
namespace Scene
{
    /// <summary>
    /// 休眠行为
    /// </summary>
    internal class BhvSleep_M : BaseBehavior
    {

        private LgcPlayer player;
        private LgcMonster monster;
        private VInt2 oldPos;
        private int checkDelta;
        private long checkDis;

        protected override void OnStart(BaseBehavior lastBehavior)
        {

            element.SetAction(ActionType.Sleep, -1, true, 100);


            monster = element as LgcMonster;
            monster.genGhost = false;
            player = LogicScene.Instance.self;
            oldPos = element.pos;

            Cfgai cfgai = Cfgai.Get((element as LgcMonster).cfg.ai);
            if(cfgai.perceive_type == 0)
            {
                // perceive_type 0 turns off waking by distance, leaving only hits.
                checkDis = 0;
                return;
            }

            checkDis = cfgai.awaken_dis;
            // Squared so it can be compared with sqrMagnitudeLong without a root. For example,
            // awaken_dis 3000 gives 9000000.
            checkDis *= checkDis;
        }

        protected override void OnUpdate(int delta)
        {


            checkDelta += delta;
            if (checkDelta < 500)
                return;
            checkDelta = 0;

            //  只要玩家打到怪物身上就被吵醒
            if (monster.playerHitMeDelta > 0)
            {
                monster.sleep = false;
                finished = true;
                return;
            }

            if (checkDis == 0)
                return;

            // Distance is measured from the position when sleep began, not the monster's current
            // one.
            if ((player.pos - oldPos).sqrMagnitudeLong <= checkDis)
            {
                monster.sleep = false;
                finished = true;
            }


        }

        protected override void OnEnd()
        {
            monster.sleep = false;
        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            player = null;
            monster = null;
        }
    }
}
