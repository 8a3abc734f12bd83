/*
 * Plays an actor's hurt reaction with optional knockback. Set stores the animation id, priority,
 * break flags and a four-value back block. OnStart then forces the hurt action, turns the actor
 * relative to the attacker and converts the block's percentages into a time window on the
 * animation. Each OnUpdate applies gravity and collision and adds a horizontal push inside that
 * window. The behavior ends on the animation's last sprite.
 */
using UnityEngine;

namespace Scene
{
	/// <summary>
	/// 挨打
	/// </summary>
	class BhvHurt : BaseBehavior
	{
		private BaseLgcActor lgcActor;
		protected BaseLgcElement src;

		private int animat_id;//配置的动画资源id
		public int priority;//优先级,0123
		public bool breakBySkill;//能被技能打断
		public bool breakByJump;//能被跳打断

		private int totalTime;
		private int time;
		private int startTime;
		private int endTime;
		private int[] arrBackParam = new int[4];
		private int speed;
		private VInt2 dir;
		/// <summary>
		/// arrParam needs at least four entries. A back block shorter than four is replaced by
		/// zeros, which means no turning and no knockback.
		/// </summary>
		internal void Set(BaseLgcElement _src, int[] arrParam, int[] arrBackParam)
		{
			src = _src;
			this.animat_id = arrParam[0];
			priority = arrParam[1];
			breakBySkill = arrParam[2] == 1;
			breakByJump = arrParam[3] == 1;
			if (arrBackParam != null && arrBackParam.Length >= 4)
				System.Array.Copy(arrBackParam, this.arrBackParam, 4);
			else
				System.Array.Clear(this.arrBackParam, 0, 4);
		}

		protected override void OnStart(BaseBehavior lastBehavior)
		{
			lgcActor = element as BaseLgcActor;

			totalTime = time = startTime = endTime = speed = 0;
			element.speed.x = 0;

			// If the forced hurt action cannot be set, the behavior finishes before any turning or
			// knockback is prepared.
			if (!element.SetActionForce(ActionType.Hurt, animat_id, false, 100))
			{
				finished = true;
				return;
			}
			if (lgcActor.cfg.face >= 0)
			{
				if (arrBackParam[0] == 1)//面向攻击者
					lgcActor.faceRight = src.pos.x > element.pos.x;
				else if (arrBackParam[0] == 2)//背向攻击者
					lgcActor.faceRight = src.pos.x < element.pos.x;
			}

			//按比例后退,从第1&2个比例参数推算时间,且目标可被击退
			if (arrBackParam[3] != 0 && arrBackParam[1] < arrBackParam[2] && lgcActor.cfg.hurt_back == 0)
			{
				// Example: with a total time of 800 and percentages 25 and 75, the push runs while
				// time is above 200 and at most 600.
				totalTime = element.atlasAction.totalTime;
				startTime = totalTime * arrBackParam[1] / 100;
				endTime = totalTime * arrBackParam[2] / 100;
				speed = arrBackParam[3];
				if (endTime <= startTime)
					speed = 0;
			}
			if (speed != 0)
			{
				// The direction points from attacker to target with y dropped, so the push is
				// horizontal only, and a negative speed pulls the target toward the attacker.
				dir = element.pos - src.pos;
				dir.y = 0;
				dir.Normalize();
			}
		}

		protected override void OnUpdate(int delta)
		{
			if (!finished && element.playedLastSprite)
			{
				finished = true;
				return;
			}

			time += delta;
			element.speed.x = 0;
			VInt2 srcPos = element.pos;
			VInt2 dstPos = element.GetInertancePos(delta);
			// The single | makes all three collision checks run before the landing test, each
			// refining dstPos for the next.
			if ((Singleton<Scene.LogicScene>.Instance.CheckCollideElevator(srcPos, dstPos, out dstPos)
				| Singleton<Scene.LogicScene>.Instance.CheckCollideMovePlatform(srcPos, dstPos, out dstPos)
				| Singleton<Scene.LogicScene>.Instance.CheckCollide(srcPos, element.collideRect, dstPos, out dstPos))
				&& lgcActor.IsLanding())
			{
				element.speed.y = 0;
				if (element is LgcPlayer)
					(element as LgcPlayer).jumpEnergy = (element as LgcPlayer).fullJumpEnergy;
			}
			element.SpeedEvolution(delta);

			//按比例后退
			if (speed != 0 && time > startTime && time <= endTime)
			{
				dstPos += dir * speed / 1000 * delta / 1000;
				//受击后退做攻击方的碰撞检查
				if (speed < 0)
				{
					BaseLgcElement attacker = src;
					// A pull toward the attacker stops at the average of the two collideRect.x
					// values away from the attacker's x, on the target's side, so the target does
					// not pass through it.
					int moveLimitedX = (attacker.collideRect.x + element.collideRect.x) / 2;
					moveLimitedX = attacker.pos.x + ((dir.x > 0) ? moveLimitedX : (-moveLimitedX));
					if (dir.x > 0 && dstPos.x < moveLimitedX)
						dstPos.x = moveLimitedX;
					else if (dir.x < 0 && dstPos.x > moveLimitedX)
						dstPos.x = moveLimitedX;
				}
				Singleton<Scene.LogicScene>.Instance.CheckCollide(element.pos, element.collideRect, dstPos, out dstPos);
			}

			element.pos = dstPos;
		}

		public override void OnRecycle()
		{
			base.OnRecycle();
			src = null;
			lgcActor = null;
		}
	}

}
