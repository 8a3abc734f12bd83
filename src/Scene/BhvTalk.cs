/*
 * Plays an actor's talk action once and ends on its last sprite, or ends at once if the action
 * cannot be set.
 */
using UnityEngine;

namespace Scene
{
    //timeline播放中进行交互的表现行为
    class BhvTalk : BaseBehavior
    {
        BaseLgcActor self;
        private LgcPlayer player;

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            self = element as BaseLgcActor;

            if (!element.SetAction(ActionType.Talk, -1, false, 100))
            {
                finished = true;
                return;
            }

            if (self.cfg.face_talk == 1 && !(self is LgcPlayer))//总是玩家感兴趣
                player = Singleton<LogicScene>.Instance.self;
        }

        protected override void OnUpdate(int delta)
        {
            //播放完成
            if (!finished && element.playedLastSprite)
            {
                finished = true;
                return;
            }

            /* 说话动作时心里还是惦记着玩家 */
            if (self.cfg.face >= 0 && self.cfg.face_talk == 1 && player != null)
                element.faceRight = element.pos.x < player.pos.x;
        }

        protected override void OnEnd()
        {
            if (player != null && self.cfg.face >= 0)//说话结束后回到之前的面朝
                element.faceRight = self.cfg.face == 0;
        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            self = null;
            player = null;
        }
    }
}
