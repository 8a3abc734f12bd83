/*
 * Keeps an actor idle. It zeroes speed, plays the idle loop, makes monsters leaving move or skill
 * behaviors think again, and records the player's last landing position. Each update it cycles the
 * player's idle variants and, until the actor has landed, keeps applying gravity and collision.
 */
using UnityEngine;

namespace Scene
{
	class BhvIdle : BaseBehavior
	{
		BaseLgcActor actor;
		int changeAction;//主角从idle到idle1需要延迟
		bool landingOk;//是否在落地状态
		protected override void OnStart(BaseBehavior lastBehavior)
		{
			actor = element as BaseLgcActor;
			if (element.EType == ElementType.Monster && !actor.isFlyActor)
			{
				if (lastBehavior is BhvMove_M || lastBehavior is BhvUseSkill_M)
				{
					var th = Singleton<Brain>.Instance.GetThinker(element.id) as ThkrMonster;
					//如果是怪物，因为用的是自己的思考流程，所以要手动强制下一次的思考
					th.Think(0);
				}
			}
			else if (element is LgcPlayer)
				(element as LgcPlayer).lastLandPos = element.pos;

			element.speed = VInt2.zero;
			element.SetAction(ActionType.Idle, actor.EType == ElementType.Player ? 0 : -1, true, 100);
			// For the player, after 10000 of accumulated delta idle variant 1 plays once. Variant
			// 2 then loops and the counter goes to -1 so neither step repeats. Other actors start
			// at -1 and never switch.
			changeAction = actor.EType == ElementType.Player ? 10000 : -1;//主角idle超过10秒才播idle1
			landingOk = false;
		}

		protected override void OnUpdate(int delta)
		{
			if (changeAction > 0)
			{
				changeAction -= delta;
				if (changeAction <= 0)
				{
					changeAction = 0;
					element.SetAction(ActionType.Idle, 1, false, 100);
				}
			}
			else if (changeAction == 0 && element.playedLastSprite)
			{
				changeAction = -1;
				element.SetAction(ActionType.Idle, 2, true, 100);
			}

			if (element is LgcPlayer)
				finished = UI.UIManager.Instance.interruptEventUICount <= 0 && (element as LgcPlayer).wantDir.x != 0;
			if (finished)
				return;

			//没有落地要置落地标记
			if (landingOk || actor.isFlyActor)
				return;

			landingOk = actor.IsLanding();
			//落在移动平台上不算落地
			if (landingOk && Singleton<LogicScene>.Instance.IsLandingOnMovePlatform(actor))
				landingOk = false;

			if (landingOk && element is LgcPlayer)
				(element as LgcPlayer).lastLandPos = element.pos;

			//下落理论位置处理
			element.SpeedEvolution(delta);

			VInt2 srcPos = element.pos;
			VInt2 dstPos = element.GetInertancePos(delta);
			if (srcPos == dstPos)
				return;

			//移动碰撞处理
			Singleton<LogicScene>.Instance.CheckCollide(srcPos, element.collideRect, dstPos, out dstPos, false);
			element.pos = dstPos;//由于直接修改了pos, 调用此函数是为了逻辑格的更新
		}
		public override void OnRecycle()
		{
			base.OnRecycle();
			actor = null;
		}
	}
}
