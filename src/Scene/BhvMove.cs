/*
 * Walks the player along the ground with collision, playing the move action at the player's
 * move-speed attribute. Each update moves, applies speed changes and checks landing. Leaving the
 * ground queues a fall behavior, and releasing or reversing the horizontal input ends the walk.
 * OnEnd restores stayStateDelta and stops ghost trails.
 */
using UnityEngine;

namespace Scene
{
	//移动
	//展示move图片并开始计移动时间
	class BhvMove : BaseBehavior
	{
		private bool fall;
		private LgcPlayer player;
		private int ghostDelta;

		protected override void OnStart(BaseBehavior lastBehavior)
		{
			player = element as LgcPlayer;
			player.stayStateDelta = 100000;//very large
			// Coming out of a skill while the player cannot stand ends the walk before any action
			// is set.
			if(lastBehavior is BhvUseSkill && ! player.canStand)
			{
				finished = true;
				return;
			}

			element.SetAction(ActionType.Move, -1, true, player.GetFinalAttr(AttrType.MOVE_SPEED));
			player.ResetFaceByWant();
			fall = false;
			ghostDelta = player.cfg.ghost[6];
			player.genGhost = ghostDelta > 0;
			CameraMgr.Instance.setCameraOffsetSpreadTimer();
		}

		//检查移动结束条件--面朝不改动 取消行走
		protected void CheckFinish()
		{
			if (fall)
			{
				BhvFall bhv = BaseBehavior.Create<BhvFall>(element);
				element.SetNextBehavior(bhv);
				finished = true;
			}
			else
			{
				finished = !player.isExpectFace || player.wantDir.x == 0;
			}
		}

		protected override void OnUpdate(int delta)
		{

			VInt2 srcPos = element.pos;
			VInt2 dstPos = element.GetInertancePos(delta);
			Singleton<LogicScene>.Instance.CheckCollide(srcPos, element.collideRect, dstPos, out dstPos);
			element.pos = dstPos;//由于直接修改了pos, 调用此函数是为了逻辑格的更新
			element.SpeedEvolution(delta);

			// A single update off the ground is enough to switch to falling.
			if (!player.IsLanding())
				fall = true;
			else
				player.lastLandPos = dstPos;

			//残影检查
			if (ghostDelta > 0)
			{
				ghostDelta -= delta;
				if (ghostDelta <= 0)
					player.genGhost = false;
			}

			CheckFinish();
			if (!finished && player.wantDir.y > 0)
				player.CheckClimb(false, false, false, true);//解决玩家按上方向未成功进入攀爬状态
		}

		protected override void OnEnd()
		{
			if (player != null)
			{
				player.stayStateDelta = 1000;//1000是逻辑帧delta,表示恢复正常状态
				player.genGhost = false;
			}
		}

		public override void OnRecycle()
		{
			base.OnRecycle();
			player = null;
		}
	}
}
