/*
 * Runs the player's shield: a raise animation, then a looping guard while the shield input is
 * held, and a counter animation when the counter window is used. The window opens between
 * cfg.fight_back_start and cfg.fight_back_end only if shieldCD is zero or less. Releasing the
 * input inside the window, or a ranged hit through TriggerBeatBack, plays the counter and sets
 * shieldCD to cfg.cd. Releasing outside the window finishes the behavior.
 */
using UnityEngine;

namespace Scene
{
	/// <summary>
	/// 防卫状态
	/// </summary>
	class BhvShield : BaseBehavior
	{
		LgcPlayer player;
		int time;
		public bool canBeatBack;
		bool beatBackVfx;//防反表现
		bool beatBackShake;//防反震动
		int actionState;//0举起,1防御,2防反
		public Cfgshield_skill cfg;

		protected override void OnStart(BaseBehavior lastBehavior)
		{
			time = 0;
			canBeatBack = beatBackVfx = beatBackShake = false;
			actionState = 0;
			player = element as LgcPlayer;
			player.speed.x = 0;
			element.SetAction(ActionType.Skill, 10601, false, 100);
			cfg = Cfgshield_skill.Get(player.wantShield);
			player.SetWeaponAction(cfg.uplift_animat_id, false);

			var equip = player.GetEquip(player.wantShield);
			if(equip != null)
			{
				player.lastSkillEquipSid = equip.cfg.id;
			}
		}

		//尝试防反击中
		public void TriggerBeatBack(bool isCloseRange)
		{
			//防反表现
			if (!beatBackVfx)
			{
				// Effects, audio and shake each fire at most once per shield use. The shake
				// amplitude is cfg.fight_back_shake times 0.1, so 5 gives 0.5.
				beatBackVfx = true;
				VfxUtil.Instance.ShowVfx(cfg.fight_back_vfx, null, player.pos.vec3, player.faceRight ? Vector3.one : new Vector3(-1, 1, 1), Vector3.zero, 2, false, "effect");
				AudioUtil.Instance.Play2dEffect(cfg.fight_back_audio);
			}

			//防反震动(限近战)
			if (isCloseRange && !beatBackShake && cfg.fight_back_shake > 0)
			{
				beatBackShake = true;
				CameraMgr.Instance.shakeCamera(Vector2.one * cfg.fight_back_shake * 0.1f, 0.2f, 5, 0.1f, 45f);
			}

			//防反反弹动作(限远程)
			if (!isCloseRange && actionState < 2)
			{
				actionState = 2;
				player.shieldCD = cfg.cd;
				element.SetAction(ActionType.Skill, 10604, false, 100);
				player.SetWeaponAction(cfg.atk_animat_id, false);
			}
		}

		protected override void OnUpdate(int delta)
		{
			time += delta;
			if (!canBeatBack && player.shieldCD <= 0 && time >= cfg.fight_back_start && time <= cfg.fight_back_end)
			{
				// Once open, the window stays open until time passes cfg.fight_back_end, even if
				// shieldCD changes.
				canBeatBack = true;
			}
			else if(canBeatBack && time > cfg.fight_back_end)
			{
				canBeatBack = false;
			}

			//防御中且不在可防反时段时,才跟随输入调整朝向
			if (actionState == 1 && !canBeatBack)
				player.ResetFaceByWant();

			if (element.playedLastSprite)
			{
				// At the end of the raise: counter if the window is open and the input was
				// released, guard if it is still held. Otherwise the else branch finishes, which
				// also covers the end of the counter animation.
				if (actionState == 0 && canBeatBack && player.wantShield == 0)
				{
					actionState = 2;
					player.shieldCD = cfg.cd;
					element.SetAction(ActionType.Skill, 10604, false, 100);
					player.SetWeaponAction(cfg.atk_animat_id, false);
				}
				else if (actionState == 0 && player.wantShield != 0)
				{
					actionState = 1;
					element.SetAction(ActionType.Skill, 10602, true, 100);
					player.SetWeaponAction(cfg.idle_animat_id, true);
				}
				else
					finished = true;
			}

			//防御中松开防御键
			if (player.wantShield == 0 && actionState == 1)
			{
				if (canBeatBack)
				{
					actionState = 2;
					player.shieldCD = cfg.cd;
					element.SetAction(ActionType.Skill, 10604, false, 100);
					player.SetWeaponAction(cfg.atk_animat_id, false);
				}
				else
				{
					finished = true;
				}
			}
		}

		protected override void OnEnd()
		{
			player.SetWeaponAction(0, false);
		}

		public override void OnRecycle()
		{
			base.OnRecycle();
			player = null;
			cfg = null;
		}
	}
}
