/*
 * Plays the player's stop animation while momentum carries them, with ghost trails on. Once the
 * animation ends, horizontal speed is forced to zero. The behavior then ends after turning to the
 * wanted direction, or ends earlier if vertical speed becomes negative.
 */
using UnityEngine;

namespace Scene
{
	class BhvMoveStop : BaseBehavior
	{
		protected bool animatEnd;

		protected override void OnStart(BaseBehavior lastBehavior)
		{
			animatEnd = false;
			element.SetAction(ActionType.MoveStop, -1, false, 100);
			var player = element as LgcPlayer;
			player.genGhost = true;
		}

		//检查移动结束条件--动画结束，速度为零，才能退出本状态
		protected void CheckFinish()
		{
			if (animatEnd && element.speed.x == 0)
			{
				//若突然换了方向则反转,需要从原地转身的移动停止图
				(element as LgcPlayer).ResetFaceByWant();
				finished = true;
			}
			else
			{
				if (element.speed.y < 0)//如果高空终止移动,需要执行跳跃至落下的行为
					finished = true;
			}
		}

		protected override void OnUpdate(int delta)
		{
			if (!animatEnd && element.playedLastSprite)
			{
				animatEnd = true;
			}

			VInt2 srcPos = element.pos;
			VInt2 dstPos = element.GetInertancePos(delta);
			Singleton<LogicScene>.Instance.CheckCollide(srcPos, element.collideRect, dstPos, out dstPos);
			element.pos = dstPos;
			element.SpeedEvolution(delta);

			if (animatEnd)
			{
				// This runs right before CheckFinish, so the behavior ends on the same update that
				// first sees the last sprite.
				element.speed.x = 0;
			}
			CheckFinish();
		}

		protected override void OnEnd()
		{
			var player = element as LgcPlayer;
			player.genGhost = false;

			//由于停止移动到ide之间有很久延迟会导致镜头漂移，在开始出处理已经停止移动，确保角色视野中心正确为移动时重设
			CameraMgr.Instance.cameraVisionOffsetOnStop();
		}
	}
}
