/*
 * Holds the player in a looping squat, facing the wanted direction and lowering the camera while
 * down is held. It ends when down is released and the player can stand, or when the player leaves
 * the ground while still holding down. OnEnd restores the camera.
 */
using UnityEngine;

namespace Scene
{
    class BhvSquatIdle : BaseBehavior
    {
        LgcPlayer lgcPlayer;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            element.speed = VInt2.zero;
            element.SetAction(ActionType.SquatIdle, -1, true, 100);
            lgcPlayer = element as LgcPlayer;
        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            lgcPlayer = null;
        }

        protected override void OnUpdate(int delta)
        {
            lgcPlayer.ResetFaceByWant();

            //镜头下移
            if (lgcPlayer.wantDir.y == -1)
                Singleton<CameraMgr>.Instance.watchDownCameraOffsetY();
            else
                Singleton<CameraMgr>.Instance.standUpCameraOffsetY();


            if (lgcPlayer.wantDir.y != -1)
            {
                // While canStand is false, the player stays squatting even after down is released.
                if (lgcPlayer.canStand)
                {
                    finished = true;
                }
            }
            else if(! lgcPlayer.IsLanding())//如果蹲下过程中自由落体则必须退出
            {
                finished = true;
            }
        }

        protected override void OnEnd()
        {
            //恢复镜头
            Singleton<CameraMgr>.Instance.standUpCameraOffsetY();
        }
    }
}
