/*
 * Drives the player's rising phase of a jump. OnStart picks the ground or air jump animation, adds
 * a vertical elevator speed on ground jumps and sets the upward speed. Each update moves with
 * collision, checks for climbing, and holds the speed at its start value during the keep time. The
 * behavior ends at the apex, when vertical speed reaches zero or below.
 */
using UnityEngine;

namespace Scene
{
	class BhvJump : BaseBehavior
	{
		private LgcPlayer player;
		private int time;
		private bool endKeep;
		private bool hasSwitchAction;
		private int initSpeed;
		private int ghostDelta;
		public bool firstJump;

		protected override void OnStart(BaseBehavior lastBehavior)
		{
			player = element as LgcPlayer;
			player.stayStateDelta = 100000;//very large
			int playIndex = player.IsLanding() ? 1 : 2;//going up

			//出现初次跳跃的话,计算垂直移动平台速度
			int elevatorSpeed = 0;
			if (playIndex == 1)
			{
				var el = Singleton<LogicScene>.Instance.LandingElevator(player);
				if (el != null && el.state == 1)
					elevatorSpeed = el.speed.y * 1000 / LogicScene.lOGIC_FRAME_DELTA;

				firstJump = true;
			}
			else
				firstJump = false;

			if (lastBehavior is BhvClimbRope)
				playIndex = 1;
			element.SetActionForce(ActionType.JumpUp, playIndex, false, 100);//初次跳起
			endKeep = false;
			initSpeed = player.cfg.jump_speed + elevatorSpeed;
			element.speed.y = initSpeed;//起跳速度
			time = 0;
			hasSwitchAction = false;
			ghostDelta = player.cfg.ghost[6];
			player.genGhost = ghostDelta > 0;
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

		/// <summary>
		/// Ends the hold early so gravity takes over on the next update.
		/// </summary>
		public void EndJumpKeep()
		{
			endKeep = true;
		}

		protected override void OnUpdate(int delta)
		{
			time += delta;
			player.ResetFaceByWant();

			VInt2 srcPos = element.pos;
			VInt2 dstPos = element.GetInertancePos(delta);
			bool hitWall = Singleton<LogicScene>.Instance.CheckCollide(srcPos, element.collideRect, dstPos, out dstPos, true);
			element.pos = dstPos;
			if (player.CheckClimb(true, true, true, false))
			{
				finished = true;
				return;
			}
			// Hitting a wall above stops the rise and ends the hold.
			if (hitWall && player.UpperIsWall())
			{
				element.speed.y = 0;
				endKeep = true;//结束跳跃保持
			}

			element.SpeedEvolution(delta);

			if (!endKeep && time <= player.cfg.jump_keep)//跳跃保持状态
				element.speed.y = initSpeed;

			// The air animation takes over once, when speed drops below half the start speed.
			if (!hasSwitchAction && element.speed.y < initSpeed / 2)
			{
				hasSwitchAction = true;
				element.SetAction(ActionType.JumpAir, -1, false, 100);
			}
			finished = element.speed.y <= 0;

			//残影检查
			if (ghostDelta > 0)
			{
				ghostDelta -= delta;
				if (ghostDelta <= 0)
					player.genGhost = false;
			}
		}
	}
}
