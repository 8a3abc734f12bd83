/*
 * Logic-layer player actor that runs movement physics, jumps, shield, skill input, equipment-skill
 * and talent effects, levelling, incoming damage and item cooldowns, with no view of its own.
 * HandleInput records wanted direction and shield requests and switches behaviors.
 * GetDefaultBehavior picks the fallback behavior whenever one is needed. TickFirst re-evaluates
 * equipment passives and Tick handles MP regeneration, the shield cooldown and the stay timer.
 * Much state is shared with the DplPlayer data-pool singleton (equipped item ids, talent levels,
 * dark talents, combo count, events). FlushByDpl rebuilds the equipment slots, talents and event
 * attributes from it and sets hasAttrChange so final attributes get recomputed.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf;
using LdtkMap;
using ThinkingAnalytics;
using UI;
using UnityEngine;
using Grid = LdtkMap.Grid;

namespace Scene
{
	/// <summary>
	/// 玩家原型，没有孵化view。用于逻辑层构建虚拟世界
	/// </summary>
	internal class LgcPlayer : BaseLgcActor
	{
		/// <summary>
		/// Loaded in InitSprite from the actor atlas path with ".actor" swapped for ".weapon";
		/// SetWeaponAction looks weapon actions up in it, so a non-zero action id needs InitSprite
		/// to have run with a non-empty path.
		/// </summary>
		public WeaponAtlas weaponAtlas { get; private set; }
		public WeaponAction weaponAction { get; private set; }
		/// <summary>
		/// -1 while no weapon action is set; otherwise starts at the action's range.x and is
		/// stepped by TickAction in lockstep with the body sprite, clamped to the action's range.
		/// </summary>
		public int weaponSpriteIndex { get; private set; }
		public bool weaponActionLoop;
		public int lastSkillEquipSid;
		/// <summary>
		/// Latest movement input; each axis is compared against -1, 0 and 1, with y == -1 meaning
		/// down (squat, drop through, ladder) and y == 1 meaning up (climb).
		/// </summary>
		public VInt2 wantDir;
		//已经施加的状态
		public int wantShield;
		/// <summary>
		/// True only while the current behavior is BhvShield, which is independent of wantShield;
		/// ApplySkill needs both for a shield block to count.
		/// </summary>
		public bool isShield
		{
			get { return currBehavior is BhvShield; }
		}
		/// <summary>
		/// Shield cooldown counted down by Tick; when it reaches zero with a pending wantShield,
		/// the shield is restarted.
		/// </summary>
		public int shieldCD;
		public VInt2 weaponOffset { get; private set; }
		/// <summary>
		/// Seven slots filled by FlushByDpl in the same order as DplPlayer.arrEquiped; only slots 0
		/// and 1 are used as skill keys, shields and talent weapon checks, while all seven
		/// contribute attributes and equipment skills.
		/// </summary>
		public LgcEquip[] arrEquip = new LgcEquip[7];
		private int _weaponActionId;
		/// <summary>
		/// Maximum number of jumps: 3 once unlock flag 2 in DplPlayer.arrFuncUnlock is set,
		/// otherwise 2.
		/// </summary>
		public int fullJumpEnergy
		{
			get
			{
				if (!SingletonDataPool<DplPlayer>.Instance.arrFuncUnlock[2])
					return 2;

				return 3;
			}
		}
		/// <summary>
		/// Jumps left. Each air jump from input spends one. It is refilled whenever vertical speed
		/// is zero, when GetDefaultBehavior sees the player landed, and in FallOut. A drop-through
		/// JumpDown leaves one fewer than the maximum.
		/// </summary>
		public int jumpEnergy = 1;

		/// <summary>
		/// Countdown for TickEquipSkill. It starts at 0, so the first tick evaluates at once. It is
		/// reset to 1000 after each run, so it never exceeds 1000.
		/// </summary>
		private int tickEquipSkillDelta = 0;
		/// <summary>
		/// Countdown for MP regeneration in Tick; regeneration fires each time accumulated delta
		/// reaches 1000.
		/// </summary>
		private int recoverMpDelta = 0;

		/// <summary>
		/// Scratch map of talent id to level gathered from equipment skills; cleared and refilled
		/// on every TickEquipSkill pass, then compared with the pooled copy.
		/// </summary>
		private Dictionary<int, int> dictTalentLvTemp = new Dictionary<int, int>();
		/// <summary>
		/// Skill id of the last ground attack, and the key that triggered it; a non-zero autoSkill
		/// lets AUTO_SKILL input replay autoSkillKey while idle.
		/// </summary>
		public int autoSkill;
		public int autoSkillKey;
		/// <summary>
		/// Counted down by Tick while positive; equipment skills with check_player_stay compare it,
		/// where 1 requires it to be at or below zero and 2 requires it positive.
		/// </summary>
		public int stayStateDelta;
		/// <summary>
		/// Sum of enhancementLevel over the items loaded by FlushByDpl; an equipment skill with a
		/// non-zero check_enhancement is skipped once this sum reaches or passes that value.
		/// </summary>
		public int totalEnhancementLevel;
		/// <summary>
		/// Grows by delta only while HP is positive, is reset on death, and is the one
		/// player-specific field carried by SerializeProto.
		/// </summary>
		public int survivalTime;
		/// <summary>
		/// Frame time of the last level-up slowdown and effect, so several levels gained in one
		/// frame through the recursive AddExp play it only once.
		/// </summary>
		private int lastPlayLvVfxTime;

		/// <summary>
		/// While set, invincible reports true and AUTO_SKILL input is ignored; SET_CINEMA_STATE
		/// sets it and any movement input or Recycle clears it.
		/// </summary>
		private bool isCinema;
		public VInt2 lastLandPos;
		/// <summary>
		/// Scratch rectangle reused by CheckClimb for the edge and platform probes.
		/// </summary>
		private VInt2 checkClimbRect;
		/// <summary>
		/// Box tested at pos by canStand; GetDefaultBehavior forces a squat while it is blocked.
		/// </summary>
		public static VInt2 STAND_RECT = new VInt2(1000, 2800);

		/// <summary>
		/// 被玩家攻击的属性改变（例如击飞姿态）时的包含事件属性的最终属性
		/// </summary>
		public int[] eventAttrs = new int[AttrType.WITH_RATIO_COUNT];
		/// <summary>
		/// Equipment-skill ids granted by fully collected event groups; rebuilt by RecoverEventData
		/// and evaluated each TickEquipSkill pass with equipment id and sid 0.
		/// </summary>
		public List<int> listEventEquipSkill = new List<int>();

		/// <summary>
		/// After the base setter runs, the position is saved to MapMgr only if the PosChange flag
		/// is set, so an unchanged position is not saved again.
		/// </summary>
		public override VInt2 pos
		{
			set
			{
				base.pos = value;
				if(!GetChangeFlag(ElementChangeFlag.PosChange))
					return;

				Singleton<MapMgr>.Instance.savePlayerPos(value);
			}
		}

		/// <summary>
		/// 视野范围
		/// </summary>
		private int _light = 0;
		/// <summary>
		/// Writing the value it already holds does nothing; a real change sets LightChange so
		/// observers of the change flags can pick it up.
		/// </summary>
		public int viewDis
		{
			set
			{
				if(_light == value)
					return;

				_light = value;
				SetChangeFlag(ElementChangeFlag.LightChange);
			}
			get { return _light; }
		}

		/// <summary>
		/// Cinema state makes the player invincible on top of whatever the base class reports,
		/// which also makes AddBuff refuse negative buffs.
		/// </summary>
		public override bool invincible
		{
			get { return isCinema || base.invincible; }
		}

		/// <summary>
		/// Any negative HP change marks the player as injured on MapMgr and runs the low-HP warning
		/// with a flash; healing and other attributes only go through the base.
		/// </summary>
		public override void AddAttr(int attrId, int value, int mender, int skill, int weapon)
		{
			base.AddAttr(attrId, value, mender, skill, weapon);
			if (attrId == AttrType.HP && value < 0)
				Singleton<MapMgr>.Instance.isPlayerInjured = true;

			if(attrId != AttrType.HP || value >= 0)
				return;

			CheckHitWarning(true);
		}

		/// <summary>
		/// Opens or reuses the hit-warning UI when HP is at or below a quarter of max HP, with
		/// integer division. For example, max 399 gives 99, so HP 99 warns and HP 100 does not.
		/// Only a flash request makes it blink, so DeserializeProto can show the warning after
		/// loading without a flash.
		/// </summary>
		private void CheckHitWarning(bool flash)
		{
			int hp = attrs[AttrType.HP];
			int maxHp = GetFinalAttr(AttrType.MAX_HP);
			if(hp <= maxHp * 25 / 100)
			{
				HitWarningUI ui = UI.UIManager.Instance.FindOrOpenScene<HitWarningUI>(true, false);
				if(flash)
					ui.Flash();
			}
		}

		#region 计算最终属性
		/// <summary>
		/// RecordItemUsed only prunes expired cooldown entries once more than this many item ids
		/// are being tracked.
		/// </summary>
		const int CHECK_COUNT = 25;
		/// <summary>
		/// Adds the DplPlayer upgrade value for every one of the AttrType.COUNT attributes onto the
		/// final attributes.
		/// </summary>
		protected override void AddUpgradeToFinalAttrs()
		{
			DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
			for (int i = 0; i < AttrType.COUNT; i++)
			{
				finalAttrs[i] += dpl.getUpgradeAttrValue(i);
			}
		}

		/// <summary>
		/// Empty slots add nothing; each filled slot adds its own attributes into finalAttrs.
		/// </summary>
		protected override void AddEquipToFinalAttrs()
		{
			for (int i = 0; i < arrEquip.Length; i++)
			{
				if (arrEquip[i] != null)
					arrEquip[i].AddAttsTo(finalAttrs);
			}
		}

		/// <summary>
		/// Only the first WITH_RATIO_COUNT attributes get the event bonuses that RecoverEventData
		/// summed into eventAttrs.
		/// </summary>
		protected override void AddEventsToFinalAttrs()
		{
			int length = AttrType.WITH_RATIO_COUNT;
			for (int i = 0; i < length; i++)
				finalAttrs[i] += eventAttrs[i];
		}
		#endregion

		/// <summary>
		/// MP regeneration runs only while alive, before base.Tick. It is capped at what is
		/// missing: max MP 100, current 95 and regen 10 give +5. The shield cooldown and stay timer
		/// run after base.Tick, whether alive or not.
		/// </summary>
		public override void Tick(int delta)
		{
			if(GetAttr(AttrType.HP) > 0)
			{
				survivalTime += delta;

				recoverMpDelta -= delta;
				if (recoverMpDelta <= 0)
				{
					recoverMpDelta = 1000;

					int recoverValue = GetFinalAttr(AttrType.MP_RECOVER);
					int left = attrs[AttrType.MP];
					int toFull = GetFinalAttr(AttrType.MAX_MP) - left;
					recoverValue = recoverValue > toFull ? toFull : recoverValue;

					AddAttr(AttrType.MP, recoverValue,id, 0,0);
				}
			}

			base.Tick(delta);

			if (shieldCD > 0)
			{
				shieldCD -= delta;
				if (shieldCD <= 0 && wantShield != 0)
				{
					// wantShield is cleared before the call because HandleShieldStart returns at
					// once while a request is pending; copying it first lets the same request be
					// replayed.
					int temp = wantShield;
					wantShield = 0;
					HandleShieldStart(temp);
				}
			}

			if(stayStateDelta > 0)
				stayStateDelta -= delta;
		}

		protected override void CheckShowSelf()
		{
			showSelf = true;
		}

		/// <summary>
		/// EType is set before the base init, and equipment is loaded from the data pool before HP
		/// and MP are filled from the final maxima; talents are applied last.
		/// </summary>
		public override void InitFromCfg(int cfgId, int lv)
		{
			EType = ElementType.Player;
			farawayCancelTick = false;
			base.InitFromCfg(cfgId, lv);
			FlushByDpl(true, false, false);
			ReplaceAttr(AttrType.HP, GetFinalAttr(AttrType.MAX_HP), 0, true);
			ReplaceAttr(AttrType.MP, GetFinalAttr(AttrType.MAX_MP), 0, true);
			UpdateTalent();
		}

		//仅用于调试
		public void resetBaseAttr()
		{
			// Drops the level to 1, rebuilds base attributes (HP reset included) and recomputes
			// final attributes.
			level = 1;
			FlushAttr();
			CalculateFinalAttrs();
		}

		/// <summary>
		/// The base actor's own bytes are parsed back into a logicActor message so they can be
		/// nested inside logicPlayer next to survivalTime.
		/// </summary>
		public byte[] SerializeProto()
		{
			logicPlayer p = new logicPlayer()
			{
				SurvivalTime = survivalTime,
				BaseActor = logicActor.Parser.ParseFrom(base.SerializeProto())
			};
			return p.ToByteArray();
		}

		/// <summary>
		/// Reverses SerializeProto, then reloads equipment, talents and events from the data pool
		/// and recomputes final attributes before checking the low-HP warning, because the saved
		/// actor holds none of that derived state.
		/// </summary>
		public void DeserializeProto(byte[] data)
		{
			logicPlayer p = logicPlayer.Parser.ParseFrom(data);
			survivalTime = p.SurvivalTime;
			base.DeserializeProto(p.BaseActor.ToByteArray());
			FlushByDpl(true, true, true);
			CalculateFinalAttrs();
			CheckHitWarning(false);
		}

		/// <summary>
		/// The previous LgcEquip in the slot goes back to LgcEquip.listCache before being replaced.
		/// Clearing an empty slot does not flag an attribute change; clearing a filled slot or
		/// filling one does.
		/// </summary>
		public void SetEquip(int index, Equipment equipment)
		{
			if (arrEquip[index] != null)
				LgcEquip.listCache.Add(arrEquip[index]);

			if (equipment == null)
			{
				if(arrEquip[index] != null)
					hasAttrChange = true;
				
				arrEquip[index] = null;
				return;
			}

			LgcEquip lgcEquip = LgcEquip.Create();
			lgcEquip.Fill(equipment);
			arrEquip[index] = lgcEquip;
			hasAttrChange = true;
		}

		/// <summary>
		/// MAX_EXP comes from the next level's row; when there is no next row (top level) the
		/// current level's row is used instead, and EXP always restarts at 0.
		/// </summary>
		protected override void FlushAttr(bool resetHp = true)
		{
			base.FlushAttr(resetHp);
			Cfgplayer_level cfgLevel = Cfgplayer_level.GetByTypeAndLevel(1, level + 1);
			//已经升到满级
			if (cfgLevel == null)
				cfgLevel = Cfgplayer_level.GetByTypeAndLevel(1, level);
			ReplaceAttr(AttrType.MAX_EXP, cfgLevel.exp, 0, true);
			ReplaceAttr(AttrType.EXP, 0, 0, true);
		}

		/// <summary>
		/// True when there is no horizontal input or the facing already matches it; movement and
		/// default behavior treat a mismatch as a turn to perform first.
		/// </summary>
		public bool isExpectFace
		{
			get
			{
				if (wantDir.x == 0)
					return true;

				return faceRight && wantDir.x == 1 || !faceRight && wantDir.x == -1;
			}
		}

		public bool canStand
		{
			get { return !Singleton<MapManager>.Instance.isBlock(pos, STAND_RECT); }
		}

		/// <summary>
		/// Facing follows horizontal input; with x == 0 the current facing is kept.
		/// </summary>
		public void ResetFaceByWant()
		{
			if(wantDir.x == -1)
			{
				faceRight = false;
			}
			else if(wantDir.x == 1)
				faceRight = true;
		}

		/// <summary>
		/// Clears the previous-frame position, moves through the pos override (which saves it on
		/// change), raises change flag 7 and restores the configured scale.
		/// </summary>
		public void ResetByLoading(VInt2 p)
		{
			lastFramePos = VInt2.zero;
			pos = p;
			SetChangeFlag(7);
			scale = cfg.scale;
		}

		/// <summary>
		/// Three horizontal cases. Input against current motion while the facing matches zeroes
		/// speed.x at once. With no input or a pending turn, friction slows toward zero. Otherwise
		/// it accelerates up to move_speed. Vertical speed of zero also refills jumps.
		/// </summary>
		public override void SpeedEvolution(int delta)
		{
			base.SpeedEvolution(delta);

			int moveSpeed = cfg.move_speed;

			//表现层require当停下，会掉帧
			if(isExpectFace && wantDir.x * speed.x < 0)
				speed.x = 0;
			
			// Friction of RESISTING_X per 1000 delta is applied against the direction of motion
			// and never overshoots. Speed 300 with friction 500 gives -200, whose product with 300
			// is negative, so speed becomes 0.
			if (wantDir.x == 0 || !isExpectFace)
			{
				int resignSpeed = speed.x;
				if (resignSpeed != 0)
				{
					int deltaSpeed = Cfgglobal.RESISTING_X * delta / 1000;
					deltaSpeed = resignSpeed > 0 ? -deltaSpeed : deltaSpeed;
					speed.x += deltaSpeed;
					speed.x = (speed.x * resignSpeed <= 0) ? 0 : speed.x;
				}
			}
			else
			{
				// Below top speed it accelerates by ACCELERATED_X per 1000 delta and is capped.
				// Speed 4800 toward move_speed 5000 plus 400 gives 5200, which is set to 5000. At
				// or above top speed it snaps to exactly wantDir.x * move_speed.
				if (Mathf.Abs(speed.x) < moveSpeed)
				{
					speed.x += wantDir.x * Cfgglobal.ACCELERATED_X * delta / 1000;
					if (Mathf.Abs(speed.x) > moveSpeed)
						speed.x = wantDir.x * moveSpeed;
				}
				else
					speed.x = wantDir.x * moveSpeed;
			}

			if(speed.y == 0)
				jumpEnergy = fullJumpEnergy;
		}

		/// <summary>
		/// The weapon atlas shares the actor atlas path with the extension changed; an empty path
		/// loads neither and leaves weaponAtlas as it was.
		/// </summary>
		protected override void InitSprite(string path)
		{
			base.InitSprite(path);
			if(string.IsNullOrEmpty(path))
				return;

			path = path.Replace(".actor", ".weapon");
			weaponAtlas = Singleton<ElementAtlasCache>.Instance.GetAtlas<WeaponAtlas>(path);
		}

		/// <summary>
		/// The change flag is raised in every case. Id 0 clears the weapon action. An id not found
		/// in the atlas leaves weaponAction null but keeps the previous weaponSpriteIndex.
		/// </summary>
		public void SetWeaponAction(int id, bool loop = false)
		{
			_weaponActionId = id;
			weaponActionLoop = loop;
			SetChangeFlag(ElementChangeFlag.WeaponActionChange);
			if (id == 0)
			{
				weaponAction = null;
				weaponSpriteIndex = -1;
				return;
			}
			weaponAction = weaponAtlas.GetWeaponAction(_weaponActionId);
			if (weaponAction != null)
				weaponSpriteIndex = weaponAction.range.x;
		}

		/// <summary>
		/// Equipment passives are re-evaluated after the base first-tick work on every frame,
		/// though TickEquipSkill itself only does work once per 1000 delta.
		/// </summary>
		public override void TickFirst(int delta)
		{
			base.TickFirst(delta);
			TickEquipSkill(delta);
		}

		/// <summary>
		/// Rebuilds equipment-derived talent levels from scratch. It clears the dark-talent list,
		/// runs every equipment skill of every slot and then every event skill through
		/// DealEquipSkill, and compares the result with DplPlayer.dictTalentEquipSkillLevel. Only a
		/// difference copies the new map, marks talents changed and calls CombineTalentLevel.
		/// </summary>
		public void TickEquipSkill(int delta)
		{
			tickEquipSkillDelta -= delta;
			if(tickEquipSkillDelta > 0)
				return;

			tickEquipSkillDelta = 1000;
			dictTalentLvTemp.Clear();
			//装备武器被动技能
			DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
			dpl.listTalentDark.Clear();
			for (int i = 0; i < 7; i++)
			{
				LgcEquip equip = arrEquip[i];
				if (equip == null || equip.equipSkillCount == 0)
					continue;
				
				for (int j = 0; j < equip.equipSkillCount; j++)
				{
					Cfgequip_skill skill = Cfgequip_skill.Get(equip.arrEquipSkill[j]);
					DealEquipSkill(skill, dictTalentLvTemp, equip.id, equip.cfg.id);
				}
			}

			//事件被动技能
			for (int i = 0; i < listEventEquipSkill.Count; i++)
			{
				Cfgequip_skill skill = Cfgequip_skill.Get(listEventEquipSkill[i]);
				DealEquipSkill(skill, dictTalentLvTemp, 0, 0);
			}

			//设置最终天赋数据
			Dictionary<int, int> dictTalentLvOrigin = dpl.dictTalentEquipSkillLevel;
			// Counts are compared first. With equal counts, every stored key being present in the
			// new map with the same level means the maps are equal. Stored {5:1} against new {5:2}
			// still differs and triggers a change.
			bool needChange = true;
			if (dictTalentLvOrigin.Count == dictTalentLvTemp.Count)
			{
				needChange = false;
				foreach (int talentId in dictTalentLvOrigin.Keys)
				{
					if(!dictTalentLvTemp.ContainsKey(talentId) || dictTalentLvTemp[talentId] != dictTalentLvOrigin[talentId])
					{
						needChange = true;
						break;
					}
				}
			}
			if (needChange)
			{
				dpl.isTalentChange = true;
				dictTalentLvOrigin.Clear();
				foreach (int talentId in dictTalentLvTemp.Keys)
					dictTalentLvOrigin.Add(talentId, dictTalentLvTemp[talentId]);
					    
				dpl.CombineTalentLevel();
			}
		}

		/// <summary>
		/// Applies one passive equipment skill if all its conditions hold. A check_pet of 1 needs a
		/// pet and 2 needs none. For check_player_stay, 1 needs stayStateDelta at or below zero and
		/// 2 needs it positive. For the attribute check, [0] is compared with [1] scaled by [2]
		/// percent; cmpType 1 needs greater and 2 needs less. With left 50, right 200 and 30%,
		/// right is 60 and cmpType 2 passes.
		/// </summary>
		private void DealEquipSkill(Cfgequip_skill skill, Dictionary<int, int> dictTalentLvTemp, int equipId, int equipSid)
		{
			if (skill == null)
				return;

			DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
			if (skill.player_buff == 0 && skill.talent_id.Length == 0)
				return;

			if (skill.check_combo_hit > dpl.comboHit)
				return;

			if (skill.check_pet != 0)
			{
				if (skill.check_pet != (Singleton<LogicScene>.Instance.selfPet == null ? 2 : 1))
					return;
			}

			if (skill.check_player_stay != 0)
			{
				if (skill.check_player_stay != (stayStateDelta <= 0 ? 1 : 2))
					return;
			}

			if(skill.check_enhancement != 0 && skill.check_enhancement <= totalEnhancementLevel)
				return;

			//检查自身属性
			if (skill.check_player_att.Length >= 4)
			{
				int left = GetFinalAttr(skill.check_player_att[0]);
				int right = GetFinalAttr(skill.check_player_att[1]);
				right = right * skill.check_player_att[2] / 100;
				int cmpType = skill.check_player_att[3];
				if (cmpType == 1)
				{
					if (left <= right)
						return;
				}
				else if (cmpType == 2)
				{
					if (left >= right)
						return;
				}
			}

			// The buff is added with the equipment's id and config id as owner and source weapon,
			// and is marked as an equipment-skill buff.
			if (skill.player_buff != 0)
				AddBuff(skill.player_buff, equipId, false, true, skill.id, equipSid);

			if (skill.talent_id.Length != 0)
			{
				for (int i = 0; i < skill.talent_id.Length; i++)
				{
					int talent = skill.talent_id[i];
					int level = skill.talent_param[i];
					// A negative talent level marks the talent as dark (listed once) instead of
					// adding levels; UpdateTalent and talent skills then use the dark variants.
					if(level < 0)
					{
						if(!dpl.listTalentDark.Contains(talent))
							dpl.listTalentDark.Add(talent);
						continue;
					}

					// Levels from different skills add up: two skills granting talent 7 at levels
					// 1 and 2 leave level 3.
					if (dictTalentLvTemp.ContainsKey(talent))
						dictTalentLvTemp[talent] += level;
					else
						dictTalentLvTemp.Add(talent, level);
				}
			}
		}

		/// <summary>
		/// The weapon frame advances by the same number of frames the body did this tick, clamped
		/// to the weapon range. Body 3 to 5 with weapon at 13 and range 10..14 gives 15, clamped to
		/// 14. A body frame moving backward steps the weapon back, down to range.x.
		/// </summary>
		protected override void TickAction(int delta)
		{
			int left = spriteIndex;
			base.TickAction(delta);
			if(weaponAction != null && left != spriteIndex)
			{
				int consume = spriteIndex - left;
				int weaponIndex = weaponSpriteIndex + consume;
				weaponSpriteIndex =  Mathf.Clamp(weaponIndex, weaponAction.range.x, weaponAction.range.y);
			}
		}

		/// <summary>
		/// Damage is threaded through every equipment skill of every slot in order, so multipliers
		/// compound. With 1000 damage and two skills of factor 1500, the result is 1500 and then
		/// 2250.
		/// </summary>
		public int HandleAttackEquipSkill(LgcPlayer player, LgcMonster monster, int damage, bool isBackHit, int atkType, bool magicAtk, int skillId)
		{
			for (int i = 0; i < 7; i++)
			{
				LgcEquip equip = arrEquip[i];
				if(equip == null || equip.equipSkillCount == 0)
					continue;

				for (int j = 0; j < equip.equipSkillCount; j++)
				{
					damage = HandleSingleAttackEquipSkill(player, monster, damage, isBackHit, atkType, equip.arrEquipSkill[j], equip.arrEquipSkillDamage[j], magicAtk, skillId);	
				}
			}
			return damage;
		}

		/// <summary>
		/// skillDamage is a per-mille factor where 1000 leaves damage unchanged. A skill with a
		/// neutral factor and no buffs is skipped first. Every later check returns the damage
		/// untouched when it fails. For check_back_hit, 1 needs a back hit and other positive
		/// values need a front hit. For check_monster_dead, 1 needs the monster at zero HP and 2
		/// needs it alive.
		/// </summary>
		private int HandleSingleAttackEquipSkill(LgcPlayer player, LgcMonster monster,int damage, bool isBackHit, int atkType, int equipSkillId, int skillDamage, bool magicAtk, int skillId)
		{
			Cfgequip_skill cfgequip_skill = Cfgequip_skill.Get(equipSkillId);
			if(skillDamage == 1000 && cfgequip_skill.attack_self_buff == 0 && cfgequip_skill.attack_buff == 0)
				return damage;

			if(cfgequip_skill.attack_type != atkType)
				return damage;

			if (cfgequip_skill.check_combo_hit > SingletonDataPool<DplPlayer>.Instance.comboHit)
				return damage;

			if (cfgequip_skill.check_back_hit > 0 && (cfgequip_skill.check_back_hit == 1) != isBackHit)
				return damage;

			if (cfgequip_skill.check_monster_dead != 0)
			{
				if (cfgequip_skill.check_monster_dead != (monster.GetAttr(AttrType.HP) > 0 ? 2 : 1))
					return damage;
			}
			
			if (cfgequip_skill.check_pet != 0)
			{
				if (cfgequip_skill.check_pet != (Singleton<LogicScene>.Instance.selfPet == null ? 2 : 1))
					return damage;
			}

			if (cfgequip_skill.check_player_stay != 0)
			{
				if (cfgequip_skill.check_player_stay != (stayStateDelta <= 0 ? 1 : 2))
					return damage;
			}

			if(cfgequip_skill.check_enhancement != 0 && cfgequip_skill.check_enhancement <= totalEnhancementLevel)
				return damage;

			bool canDeal; 
			Cfgskill cfgskill;
			//检查自身属性
			if (cfgequip_skill.check_player_att.Length >= 4)
			{
				int attrId = cfgequip_skill.check_player_att[0];
				int left = attrId == 1 ? player.GetAttr(attrId) : player.GetFinalAttr(attrId);
				
				attrId = cfgequip_skill.check_player_att[1];
				int right = attrId < 0 ? -attrId : attrId == 1 ? player.GetAttr(attrId) : player.GetFinalAttr(attrId);
				right = right * cfgequip_skill.check_player_att[2] / 100;
				int cmpType = cfgequip_skill.check_player_att[3];
				if (cmpType == 1)
				{
					if (left <= right)
						return damage;
				}
				else if (cmpType == 2)
				{
					if (left >= right)
						return damage;
				}
			}

			//检查敌人属性
			if (cfgequip_skill.check_monster_att.Length >= 4)
			{
				int left = monster.GetFinalAttr(cfgequip_skill.check_monster_att[0]);
				int right = monster.GetFinalAttr(cfgequip_skill.check_monster_att[1]);
				right = right * cfgequip_skill.check_monster_att[2] / 100;
				int cmpType = cfgequip_skill.check_monster_att[3];
				if (cmpType == 1)
				{
					if (left <= right)
						return damage;
				}
				else if (cmpType == 2)
				{
					if (left >= right)
						return damage;
				}
			}

			//检查目标类型
			canDeal = cfgequip_skill.check_monster_type.Length == 0;
			for (int i = 0; i < cfgequip_skill.check_monster_type.Length; i++)
			{
				if (monster.cfg.type == cfgequip_skill.check_monster_type[i])
				{
					canDeal = true;
					break;
				}
			}
			if (!canDeal)
				return damage;

			//检查目标buff
			canDeal = cfgequip_skill.check_monster_buff.Length == 0;
			for (int i = 0; i < cfgequip_skill.check_monster_buff.Length; i++)
			{
				if (monster.GetBuffByType(cfgequip_skill.check_monster_buff[i]) != null)
				{
					canDeal = true;
					break;
				}
			}
			if (!canDeal)
				return damage;

			//检查装备type
			canDeal = cfgequip_skill.check_equip_type.Length == 0;
			for (int i = 0; i < cfgequip_skill.check_equip_type.Length; i++)
			{
				for (int j = 0; j < 7; j++)
				{
					LgcEquip equip = arrEquip[j];
					if (equip != null && equip.cfg.sub_type == cfgequip_skill.check_equip_type[i])
					{
						canDeal = true;
						break;
					}
				}

				if (canDeal)
					break;
			}
			if (!canDeal)
				return damage;

			//检查技能type
			canDeal = cfgequip_skill.check_skill.Length == 0;
			cfgskill = Cfgskill.Get(skillId);
			for (int i = 0; i < cfgequip_skill.check_skill.Length; i++)
			{
				if (cfgskill.check_group == cfgequip_skill.check_skill[i])
				{
					canDeal = true;
					break;
				}
			}
			if (!canDeal)
				return damage;

			//满足条件
			if (cfgequip_skill.attack_buff != 0)
			{
				if(atkType == Logic.DAMAGE_PHYSICS)
					player.AddBuff(cfgequip_skill.attack_buff, id, magicAtk, false, equipSkillId, 0);
				else
					monster.AddBuff(cfgequip_skill.attack_buff, id, magicAtk, false, equipSkillId, 0);
			}

			if (cfgequip_skill.attack_self_buff != 0)
			{
				if(atkType == Logic.DAMAGE_MAGIC)
					player.AddBuff(cfgequip_skill.attack_self_buff, id, magicAtk, false, equipSkillId, 0);
				else if(atkType == Logic.DAMAGE_PHYSICS)
					monster.AddBuff(cfgequip_skill.attack_self_buff, id, magicAtk, false, equipSkillId, 0);
			}

			if (skillDamage != 1000)
			{
				//战宠召唤技能倍率增加
				if (cfgequip_skill.attack_damage_multi == 1)
				{
					int count = Singleton<LogicScene>.Instance.equipPetCount;
					skillDamage = (skillDamage - 1000) * count + 1000;
					skillDamage = skillDamage < 0 ? 0 : skillDamage;
				}
				// Above 20000 the damage is divided before multiplying to keep the product
				// smaller. 50000 at factor 1600 gives 80000, and 500 at 1600 gives 800. A result
				// below one thousandth of the input, as with factor 0 or a product wrapping past
				// int range, keeps the input damage, or int.MaxValue when the input is above ten
				// million.
				int temp = damage > 20000 ? damage / 1000 * skillDamage:damage * skillDamage / 1000;
				damage = temp < damage * 0.001f ? damage > 10000000 ? int.MaxValue : damage : temp;
			}

			return damage;
		}

		/// <summary>
		/// 使用技能时的装备效果
		/// </summary>
		public void HandleUseSkillEquipSkill(LgcPlayer player, int skillId)
		{
			// Runs every equipment skill of every slot against the skill just used; it only adds
			// buffs and changes no numbers.
			for (int i = 0; i < 7; i++)
			{
				LgcEquip equip = arrEquip[i];
				if (equip == null || equip.equipSkillCount == 0)
					continue;

				for (int j = 0; j < equip.equipSkillCount; j++)
				{
					HandleSingleUseSkillEquipSkill(player, equip.arrEquipSkill[j], skillId);
				}
			}
		}

		/// <summary>
		/// Adds skill_buff to the player when the skill's combo, pet, enhancement, self-attribute,
		/// weapon-type and skill-group conditions pass. Attribute id 1 reads the current value and
		/// others the final value on both sides. A missing equipment-skill or skill config ends it
		/// quietly.
		/// </summary>
		private void HandleSingleUseSkillEquipSkill(LgcPlayer player, int equipSkillId, int skillId)
		{
			Cfgequip_skill cfgequip_skill = Cfgequip_skill.Get(equipSkillId);
			if (cfgequip_skill == null)
				return;
			
			if(cfgequip_skill.skill_buff == 0)
				return;

			if (cfgequip_skill.check_combo_hit > SingletonDataPool<DplPlayer>.Instance.comboHit)
				return;

			if (cfgequip_skill.check_pet != 0)
			{
				if (cfgequip_skill.check_pet != (Singleton<LogicScene>.Instance.selfPet == null ? 2 : 1))
					return;
			}
			
			if(cfgequip_skill.check_enhancement != 0 && cfgequip_skill.check_enhancement <= totalEnhancementLevel)
				return;

			bool canDeal; 
			Cfgskill cfgskill;
			//检查自身属性
			if (cfgequip_skill.check_player_att.Length >= 4)
			{
				int attrId = cfgequip_skill.check_player_att[0];
				int left = attrId == 1 ? player.GetAttr(attrId) : player.GetFinalAttr(attrId);
				
				attrId = cfgequip_skill.check_player_att[1];
				int right = attrId == 1 ? player.GetAttr(attrId) : player.GetFinalAttr(attrId);
				right = right * cfgequip_skill.check_player_att[2] / 100;
				int cmpType = cfgequip_skill.check_player_att[3];
				if (cmpType == 1)
				{
					if (left <= right)
						return;
				}
				else if (cmpType == 2)
				{
					if (left >= right)
						return;
				}
			}

			//检查装备type
			canDeal = cfgequip_skill.check_equip_type.Length == 0;
			for (int i = 0; i < cfgequip_skill.check_equip_type.Length; i++)
			{
				for (int j = 0; j < 7; j++)
				{
					LgcEquip equip = arrEquip[j];
					if (equip != null && equip.cfg != null && equip.cfg.sub_type == cfgequip_skill.check_equip_type[i])
					{
						canDeal = true;
						break;
					}
				}

				if (canDeal)
					break;
			}
			if (!canDeal)
				return;

			//检查技能type
			canDeal = cfgequip_skill.check_skill.Length == 0;
			cfgskill = Cfgskill.Get(skillId);
			if(cfgskill == null)
				return;
			for (int i = 0; i < cfgequip_skill.check_skill.Length; i++)
			{
				if (cfgskill.check_group == cfgequip_skill.check_skill[i])
				{
					canDeal = true;
					break;
				}
			}
			if (!canDeal)
				return;

			player.AddBuff(cfgequip_skill.skill_buff, id, false, false, equipSkillId, 0);
		}

		/// <summary>
		/// Picks the behavior to fall back to, in priority order. Death comes first, then freeze
		/// unless invincible, then falling when airborne, then a requested shield off cooldown with
		/// no blocking UI, then a turn or squat, then moving when input and UI allow, else idle.
		/// Being on the ground also refills jumps as a side effect.
		/// </summary>
		public override BaseBehavior GetDefaultBehavior()
		{
			if (GetAttr(AttrType.HP) <= 0)
				return BaseBehavior.Create<BhvDead>(this);

			if (GetBuffByType((int)STATE_BUFF_TYPE.INVINCIBLE) == null && GetBuffByType((int)STATE_BUFF_TYPE.FROZEN) != null)
				return BaseBehavior.Create<BhvFrozen>(this);

			bool isLanding = IsLanding();
			bool isUiFree = UI.UIManager.Instance.interruptEventUICount <= 0;
			
			if(isLanding)
				jumpEnergy = fullJumpEnergy;

			if (!isLanding)
				return BaseBehavior.Create<BhvFall>(this);

			if (isUiFree && wantShield != 0 && shieldCD <= 0)
			{
				ResetFaceByWant();
				return BaseBehavior.Create<BhvShield>(this);
			}

			// With a pending turn, squatting wins; a player still sliding gets BhvMoveStop to
			// finish the slide, and only a stopped player turns on the spot and idles.
			if (!isExpectFace)
			{
				if(wantDir.y == -1)
					return BaseBehavior.Create<BhvSquatIdle>(this);
				else if (speed.x != 0)
					return BaseBehavior.Create<BhvMoveStop>(this);
				else
				{
					ResetFaceByWant();
					return BaseBehavior.Create<BhvIdle>(this);
				}
			}
			else
			{
				// A blocked standing box forces a squat even without down input, so the player
				// cannot stand up into a ceiling.
				if(wantDir.y == -1 || !canStand)
					return BaseBehavior.Create<BhvSquatIdle>(this);
				else if (isUiFree && wantDir.x != 0)
					return BaseBehavior.Create<BhvMove>(this);
				return BaseBehavior.Create<BhvIdle>(this);
			}
		}

		/// <summary>
		/// Adds experience; levels flagged can_level_up 0 gain nothing. EXP 80 of 100 plus 250
		/// levels up with 230 left over. If the next max is 150, 230 exceeds it, so EXP resets and
		/// AddExp(230) levels again, leaving 80. Leftover exactly equal to the new max is stored
		/// without another level-up. Without a next role template, EXP is pinned at max.
		/// </summary>
		public void AddExp(int exp)
		{
			Cfgplayer_level cfg = Cfgplayer_level.GetByTypeAndLevel(1, level); 
			if(cfg.can_level_up == 0)
				return;
			
			int left = GetAttr(AttrType.EXP);
			int max = GetAttr(AttrType.MAX_EXP);
			int deltaMax = max - left;
			if (exp < deltaMax)
			{
				AddAttr(AttrType.EXP, exp, 0, 0, 0);
				return;
			}
			
			int nextLv = level + 1;
			Cfgrole_template nextCfg = Cfgrole_template.GetByTypeAndLevel(cfg.type, nextLv);
			DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
			if (nextCfg != null)
			{
				//这里如果现实引用玩家的原型，会导致数值变化延迟
				level++;
				//刷新属性
				cfg = Cfgplayer_level.GetByTypeAndLevel(1, level);
				//玩家表天赋值
				dpl.talentPoint += cfg.talent;
				// Every level grants the row's talent value to all three talent point pools;
				// FlushAttr(false) then rebuilds attributes without resetting HP.
				dpl.talentPoint2 += cfg.talent;
				dpl.talentPoint3 += cfg.talent;
				FlushAttr(false);
				deltaMax = exp - deltaMax;
				max = GetAttr(AttrType.MAX_EXP);
				if (deltaMax > max)
				{
					ReplaceAttr(AttrType.EXP, 0, 0, true);
					AddExp(deltaMax);
				}
				else
					ReplaceAttr(AttrType.EXP, deltaMax, 0, true);
				
				// At most once per logic frame, time is slowed to 0.2 for 0.3 seconds. The
				// level-up effect is then shown on the render element's root, or at the logic
				// position when no render element exists.
				if (lastPlayLvVfxTime != Singleton<LogicScene>.Instance.frameTime)
				{
					lastPlayLvVfxTime = Singleton<LogicScene>.Instance.frameTime;
					Time.timeScale = 0.2f;
					TimerUtil.SetTimeOut(0.3f, () =>
					{
						Time.timeScale = 1f;
						BaseRdrElement re = Singleton<RenderScene>.Instance.GetElement(id);
						if(re == null)
							Singleton<VfxUtil>.Instance.ShowVfx("Effect/Other/Prefabs/leveUp_1.prefab", null, pos.vec3, Vector3.one,Vector3.zero, 2f, false, "player_effect");
						else
							Singleton<VfxUtil>.Instance.ShowVfx("Effect/Other/Prefabs/leveUp_1.prefab", re.root, Vector3.zero, Vector3.one, Vector3.zero, 2f, false, "player_effect");
					});
				}

				// The talent flag is set and the level-up event dispatched for each level gained,
				// including those reached through the recursive call.
				dpl.needEscForTalent = true;

				//升级处理事件
				EventCenter.Dispatch_onLevelUp(level);
			}
			else
			{
				ReplaceAttr(AttrType.EXP, max, 0, true);
			}
		}

		public void LevelUp(int _level)
		{
		}

		/// <summary>
		/// Unknown buff ids are refused, negative buffs are refused while invincible (cinema
		/// included), and buffs whose sacred value is on the data pool's immunity list are refused
		/// before the base applies the rest.
		/// </summary>
		public override bool AddBuff(int sid, int ownerId = 0, bool magicAtk = false, bool isEquipSkillBuff = false,int srcSkill = 0, int srcWeapon = 0)
		{
			Cfgbuff cfg = Cfgbuff.Get(sid);
			if(cfg == null)
				return false;
			
			//主角对敌人增减益buff和出色效果
			if(cfg.type == (int)STATE_BUFF_TYPE.NEGATIVE && invincible)
				return false;
			
			if (SingletonDataPool<DplPlayer>.Instance.listImmuneBuff.Contains(cfg.sacred))
				return false;
			
			return base.AddBuff(sid, ownerId, magicAtk, isEquipSkillBuff, srcSkill, srcWeapon);
		}

		/// <summary>
		/// Clears the player-only state on top of the base recycle: weapon action, skill memory,
		/// cinema, auto-skill, item cooldowns and event data.
		/// </summary>
		public override void Recycle()
		{
			base.Recycle();
			_weaponActionId = 0;
			weaponSpriteIndex = -1;
			weaponAction = null;
			lastSkillEquipSid = 0;
			isCinema = false;
			
			autoSkill = 0;
			autoSkillKey = 0;

			ClearItemCD();
			Array.Clear(eventAttrs, 0, eventAttrs.Length);
			listEventEquipSkill.Clear();
		}

		//刷新装备 或天赋 生效事件效果 接口
		public void FlushByDpl(bool equip, bool talent = false, bool events = false)
		{
			// When slots 0 and 1 hold the same item id, slot 0 is emptied and loading starts at 1,
			// so the item and its enhancement count once.
			if (equip)
			{
				DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
				//本质上是备用武器栏符号，目前不需要区分，所以视为同一个
				int sameBak = (dpl.arrEquiped[0] == dpl.arrEquiped[1]) ? 1 : 0;
				if(sameBak == 1)
					SetEquip(0, null);
				totalEnhancementLevel = 0;
				for (int i = sameBak; i < dpl.arrEquiped.Length; i++)
				{
					Equipment equipment = dpl.GetSackItem(dpl.arrEquiped[i]) as Equipment;
					SetEquip(i, equipment);
					totalEnhancementLevel += equipment == null ? 0 : equipment.enhancementLevel;
				}
			}

			if (talent)
			{
				UpdateTalent();
				// Ticking buffs with zero delta right after UpdateTalent is what applies the newly
				// added talent buffs.
				TickBuff(0);// 会添加天赋buff
			}
			
			if (events)
			{
				RecoverEventData();
				hasAttrChange = true;
			}

			// Old equipment-skill buffs are removed and TickEquipSkill(1000) is forced. The
			// countdown never exceeds 1000, so subtracting 1000 always makes it run now instead of
			// up to a second later.
			if (equip || events)
			{
				RemoveEquipSkillBuff();
				TickEquipSkill(1000);
			}
		}

		/// <summary>
		/// Returns the first slot whose skill field equals the id given, or null.
		/// </summary>
		public LgcEquip GetEquip(int equipSkillId)
		{
			for (int i = 0; i < arrEquip.Length; i++)
			{
				if (arrEquip[i] != null && arrEquip[i].skill == equipSkillId)
					return arrEquip[i];
			}

			return null;
		}

		/// <summary>
		/// Input is ignored while MapMgr.fallSteps is above 2. The first switch updates wanted
		/// direction and interrupt state even when frozen, noting which axes changed before
		/// overwriting wantDir. The second switch acts on the input and is skipped while frozen.
		/// </summary>
		public override void HandleInput(LogicInput input)
		{
			//为了角色变换时表现层不要残留特效等情况
			if((short)MapMgr.Instance.fallSteps > 2)
				return;
			base.HandleInput(input);
			bool hMoveChange = false, vMoveChange = false;
			switch (input.type)
			{
				case InputType.MOVE_DIR:
					hMoveChange = wantDir.x != input.vec2.x;
					vMoveChange = wantDir.y != input.vec2.y;
					wantDir = input.vec2;
					break;
				// Opening UI or losing focus stops walking, drops any queued behavior and cancels
				// a pending shield request.
				case InputType.OPEN_UI:
				case InputType.GAME_FOCUS_CHANGE:
					if (currBehavior is BhvMove)
					{
						BhvIdle idle = BaseBehavior.Create<BhvIdle>(this);
						SetCurrBehavior(idle);
					}
					SetNextBehavior(null);
					wantShield = 0;
					break;
			}

			if(currBehavior is BhvFrozen)
				return;

			bool dead = GetAttr(AttrType.HP) <= 0;
			switch (input.type)
			{
				// Revive sets HP to 1 and clears dissolve and shield state. It reapplies soul
				// buffs and reloads equipment, talents and events, then fills HP and MP to the new
				// maxima. The player wakes through BhvSleep unless the recorded last killer type
				// is Player, as set for deaths without a killer.
				case InputType.REVIVE:
					ReplaceAttr(AttrType.HP, 1, 0, true);
					dissolve = 0;
					wantShield = shieldCD = 0;
					FlushSoulBuff();
					//这里不知道死亡时是否装备了，死亡逻辑与装备影响hp，是两个息息相关的过程
					FlushByDpl(true, true, true);
					ReplaceAttr(AttrType.HP, GetFinalAttr(AttrType.MAX_HP), 0, true);
					ReplaceAttr(AttrType.MP, GetFinalAttr(AttrType.MAX_MP), 0, true);
					if (SingletonDataPool<DplPlayer>.Instance.lastKillMeType != ElementType.Player)
					{
						BhvSleep sleep = BaseBehavior.Create<BhvSleep>(this);
						SetCurrBehavior(sleep);
					}
					else
					{
						BhvIdle sleep = BaseBehavior.Create<BhvIdle>(this);
						SetCurrBehavior(sleep);
					}
					break;
				case InputType.MOVE_DIR:
					isCinema = false;
					if (hMoveChange)
					{
						HandleHMove();
					}
					if (vMoveChange)
					{
						HandleVMove();
					}
					break;
				// Jumps are refused during interaction, portal entry or an unbreakable hurt.
				// Holding down while airborne does a fast drop. On the ground or mid-air with
				// jumps left (not while edge or platform climbing), holding down over a crossable
				// platform or on a rope drops through. Otherwise one jump is spent and a fresh
				// jump starts.
				case InputType.JUMP_START:
					if (!(currBehavior is BhvInteraction || currBehavior is BhvEnterPortal || currBehavior is BhvHurt && !((BhvHurt)currBehavior).breakByJump))
					{
						//下跳落地小跳（优先级高，这个情况很难实现）
						if (!dead && wantDir.y == -1 && (currBehavior is BhvJump || currBehavior is BhvFall))
						{
							JumpDown(true);
							break;
						}
						if ((currBehavior is BhvJump || currBehavior is BhvFall) && fullJumpEnergy == 1)
						{
							SysInfoUI.OpenWith(T.t("no_function_sacred"));
							break;
						}

						//空中跳跃
						if (!dead && jumpEnergy > 0 && !(currBehavior is BhvClimbCross || currBehavior is BhvClimbEdge))
						{
							//下跳落地攀爬优先级更高
							if (wantDir.y == -1 && (IsLandingOnCross() || currBehavior is BhvClimbRope))
								JumpDown();
							else
							{
								jumpEnergy--;
								BhvJump jump = BaseBehavior.Create<BhvJump>(this);
								SetCurrBehavior(jump);
								SetNextBehavior(null);
							}

							// A jump from water while not holding down plays a splash at the
							// surface point the map reports and clears isInWater.
							VInt2 underwater;
							//水中上浮
							if (Singleton<MapManager>.Instance.isWater(pos, collideRect, out underwater) && wantDir.y != -1 && isInWater)
							{
								isInWater = false;
								Singleton<WaterEffectMgr>.Instance.playWaterSplash(underwater, wantDir.y != -1);
							}
						}
					}
					break;
				case InputType.JUMP_END:
					if(currBehavior is BhvJump)
					{
						((BhvJump) currBehavior).EndJumpKeep();
					}
					break;
				// Releasing a key stops auto-repeat and ends any charge; releasing key 0 or 1
				// while that slot holds a shield also cancels the shield request.
				case InputType.RELEASE_SKILL:
					autoSkill = 0;
					autoSkillKey = 0;
					if (currBehavior is BhvUseSkill)
						((BhvUseSkill)currBehavior).EndCharge();
					if (input.param <= 1 && input.param >= 0 && arrEquip[input.param] != null && arrEquip[input.param].cfg.sub_type == WeaponType.Shield)
					{
					    wantShield = 0;
					}
					break;
				// A negative key is a talent slot. Key 0 or 1 on a shield only records the shield
				// request through HandleShieldStart, and any other key casts the weapon or
				// character skill.
				case InputType.USE_SKILL:
					if(currBehavior is BhvInteraction || currBehavior is BhvEnterPortal || currBehavior is BhvHurt && !((BhvHurt)currBehavior).breakBySkill)
						break;
					
					if (input.param < 0)
						HandleInputTalentSkill(input);
					else
					{
						if (input.param <= 1 && arrEquip[input.param] != null)
						{
							LgcEquip equip = arrEquip[input.param];
							if (equip.cfg.sub_type == WeaponType.Shield)
							{
								//设置下一个防御
								HandleShieldStart(equip.skill);
								return;
							}
						}

						HandleInputSkill(input.param);
					}
					break;
				// Param 0 stops auto-repeat; otherwise the remembered key is replayed only while
				// idle and after a ground attack set autoSkill.
				case InputType.AUTO_SKILL:
					if(isCinema)
						break;

					if (input.param == 0)
					{
						autoSkill = 0;
						autoSkillKey = 0;
					}
					else
					{
						if(autoSkill == 0 || !(currBehavior is BhvIdle))
							break;
						
						HandleInputSkill(autoSkillKey);
					}
					break;
				case InputType.ENTER_PORTAL:
					BhvEnterPortal portal = BaseBehavior.Create<BhvEnterPortal>(this);
					portal.portalId = input.param;
					portal.mapId = input.vec2.x;
					SetCurrBehavior(portal);
					break;
				// vec2.x carries the target map id and vec2.y the id of the teleporter element
				// whose position is handed to the behavior.
				case InputType.ENTER_TELEPORTER:
					int mapId = input.vec2.x;
					speed = VInt2.zero;
					BaseLgcElement lgcP = Singleton<LogicScene>.Instance.GetElement(input.vec2.y);
					BhvEnterTeleporter teleporter = BaseBehavior.Create<BhvEnterTeleporter>(this);
					teleporter.SetParam(mapId,lgcP.pos);
					SetCurrBehavior(teleporter);
					break;
				// Entry is refused when the transfer element is more than 3000 away; the squared
				// distance is compared as a long against 9,000,000.
				case InputType.ENTER_TRANSFER:
					if((Singleton<LogicScene>.Instance.GetElement(input.param).pos - pos).sqrMagnitudeLong > 3000 * 3000)
						break;
					speed = VInt2.zero;
					BhvEnterTransfer transfer = BaseBehavior.Create<BhvEnterTransfer>(this);
					transfer.transferId = input.param;
					SetCurrBehavior(transfer);
					break;
				case InputType.INTERACTION:
					if(currBehavior is BhvInteraction)
						break;
					
					BhvInteraction interaction = BaseBehavior.Create<BhvInteraction>(this);
					interaction.Init(input.param);
					SetCurrBehavior(interaction);
					break;
				// Spawns a pet beside the player. The config offset is shifted 2000 left per
				// equipment index, so role_pos (-1500, 800) at index 1 gives (-3500, 800). A
				// missing or zero pet level becomes 1.
				case InputType.SACRED:
					LgcPet lgcPet =BaseLgcElement.Create<LgcPet>();
					lgcPet.id = DplPlayer.uniqueIdGen;
					lgcPet.indexInEquip = input.vec2.x;
					Cfgsacred sacredCfg = Cfgsacred.Get(input.param);
					VInt2 bornOffset = new VInt2(sacredCfg.role_pos[0] - lgcPet.indexInEquip * 2000, sacredCfg.role_pos[1]);
					lgcPet.pos = bornOffset + pos;
					lgcPet.bornOffset = bornOffset;
					lgcPet.faceRight = faceRight;
					SingletonDataPool<DplPlayer>.Instance.dictPetLevel.TryGetValue(sacredCfg.role, out int petLevel);
					petLevel = petLevel < 1 ? 1 : petLevel;
					lgcPet.InitFromCfg(sacredCfg.role, petLevel);
					Singleton<LogicScene>.Instance.AddElement(lgcPet);
					Singleton<VfxUtil>.Instance.ShowVfx(sacredCfg.role_vfx,null,lgcPet.pos.vec3, Vector3.one, Vector3.zero, 2f, true, "monster_effect");
					Singleton<AudioUtil>.Instance.Play2dEffect(sacredCfg.role_sfx);
					break;
				case InputType.SOUL_ABILITY_CHANGE:
					FlushSoulBuff();
					break;
				case InputType.AWAKE:
					BhvAwake awake = BaseBehavior.Create<BhvAwake>(this);
					SetCurrBehavior(awake);
					break;
				case InputType.FLUSH_UPGRADE_ATTR:
					CalculateFinalAttrs();
					break;
				case InputType.ADD_EXP:
					AddExp(input.param);
					break;
				case InputType.SET_CINEMA_STATE:
					isCinema = input.param == 1;
					break;
				case InputType.TALENT:
					UpdateTalent();
					break;
				case InputType.SUICIDE:
					ReplaceAttr(AttrType.HP, 0, 0, true);
					break;
			}
		}

		/// <summary>
		/// A quick drop sets fall speed to three times MAX_FALL_SPEED and enters BhvFall. A normal
		/// drop uses one jump's worth of energy, moves the player down by up to 1100 stopping at
		/// collision, and then falls.
		/// </summary>
		private void JumpDown(bool quick = false)
		{
			if (quick)
			{
				speed.y = Cfgglobal.MAX_FALL_SPEED * 3;
				if (!(currBehavior is BhvFall))
				{
					BhvFall fall = BaseBehavior.Create<BhvFall>(this);
					SetCurrBehavior(fall);
				}
				return;
			}

			jumpEnergy = fullJumpEnergy - 1;
			VInt2 from = pos;
			VInt2 end = from + VInt2.down * 1100;
			MapManager.Instance.CheckCollide(from, collideRect, end, out end, true);
			
			Transfer(end);
			BhvFall down = BaseBehavior.Create<BhvFall>(this);
			SetCurrBehavior(down);
		}

		/// <summary>
		/// Soul abilities are reapplied as plain buffs through the AddBuff override, so its
		/// invincibility and immunity filters still apply; empty entries are skipped.
		/// </summary>
		private void FlushSoulBuff()
		{
			Cfgbuff[] configs = SingletonDataPool<DplPlayer>.Instance.soulAbility;
			for (int i = 0; i < configs.Length; i++)
			{
				if (configs[i] == null)
					continue;

				AddBuff(configs[i].id, 0, false, false, 0);
			}
		}

		/// <summary>
		/// The request is stored even when the shield cannot start now (dead, cooling down or
		/// frozen), so Tick can retry it after the cooldown. From skill, movement, idle or squat
		/// the behavior is replaced by the default one, which picks BhvShield when no UI blocks
		/// input.
		/// </summary>
		private void HandleShieldStart(int shieldSkill)
		{
			if(wantShield != 0)
				return;
			
			wantShield = shieldSkill;
			if(GetAttr(AttrType.HP) <= 0 || shieldCD > 0 || currBehavior is BhvFrozen)
				return;
			if (currBehavior is BhvUseSkill || currBehavior is BhvMoveStop || currBehavior is BhvMove || currBehavior is BhvIdle || currBehavior is BhvSquatIdle)
				SetCurrBehavior(GetDefaultBehavior());
			//浮空时不能启用格挡是有道理的，浮空就是满足不可控条件，能够由操作拿到控制权的反而是出问题。且玩家在这时操作是不可预知的，需要重新判断状态
		}

		/// <summary>
		/// Resolves a hit on the player. It returns false for self-hits, while invincible and on a
		/// dodge. Otherwise it computes damage with shield, reduction, equipment and charge factors
		/// and a 10% floor, applies it, heals the attacker by lifesteal, and builds up stagger. It
		/// then shows the damage number, effect and sound.
		/// </summary>
		internal override bool ApplySkill(BaseLgcElement src, Cfgskill cfgskill, Cfgtalent_skill cfgtalent_Skill,
			int sacredAndTalentPercent, int chargePower, int equipSid)
		{
			if(src == this || invincible)
				return false;

			//回避
			if (DealMiss())
				return false;

			lastAtkMeActor = src.id;

			//击飞不能格挡
			int srcLastX = src.GetLastFramePos().x;
			// Direction is taken from the attacker's motion, or from its position when it did not
			// move. A stationary attacker to the right counts as coming from the right, so only a
			// player facing left is hit in the back. An attacker level with the player counts as
			// in front.
			bool isBackHit = faceRight != (srcLastX == src.pos.x ? srcLastX == pos.x ? faceRight : srcLastX > pos.x : srcLastX > src.pos.x);
			bool shieldValid = isShield && wantShield != 0 && !isBackHit;
			BaseLgcActor atkActor = src as BaseLgcActor;
			// For bullets the owning actor supplies type, crit and damage stats; atkType falls
			// back to 4 when no owner actor is found.
			BaseLgcActor owner = src.EType == ElementType.Bullet ? Singleton<LogicScene>.Instance.GetElement(src.ownerId)  as BaseLgcActor : atkActor;
			//计算造成的实际伤害
			int atkType = owner == null ? 4 : owner.cfg.type;
			DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
			bool isCrit = FightMath.JudgeCrit(owner == null ? atkActor : owner, isBackHit);
			int realDamage = FightMath.CalculateBaseDamage(owner == null ? atkActor : owner, this, isCrit, cfgskill.hurt_type == 2);
			realDamage = realDamage * cfgskill.damage_ratio[0] / 100;
			Cfgshield_skill cfgSkillPlayer = Cfgshield_skill.Get(wantShield);
			shieldValid &= cfgSkillPlayer != null;
			// Example: base 1000 at damage_ratio 120 gives 1200, a shield ratio of 50 gives 600,
			// and a reduction of 100 per mille gives 540. The minimum is then 54.
			if (shieldValid)
				realDamage = realDamage * cfgSkillPlayer.damage_ratio[dpl.GetSkillAbilityLevel(atkType, RogueSkillAbility.SHIELD_DAMAGE_RATIO)] / 100;
			// The incoming percentage argument is replaced by the data pool's arrSacredWeapon[4]
			// before use.
			sacredAndTalentPercent = SingletonDataPool<DplPlayer>.Instance.arrSacredWeapon[4];
			realDamage -= realDamage * sacredAndTalentPercent / 1000;
			LgcMonster lgcMonster = src as LgcMonster;
			if (lgcMonster == null && src is LgcBullet)
				lgcMonster = Singleton<LogicScene>.Instance.GetElement(src.ownerId) as LgcMonster;

			//防御力增伤至少造成10%伤害
			int leastDamage = realDamage / 10;
			leastDamage = leastDamage < 1 ? 1 : leastDamage;
			//增伤
			if(lgcMonster != null)
				realDamage = HandleAttackEquipSkill(this, lgcMonster, realDamage, isBackHit, Logic.DAMAGE_PHYSICS, cfgskill.hurt_type == 2, cfgskill.id);
			realDamage = realDamage * chargePower / 100;
			realDamage = FightMath.CalculateDarkDecDamage(this, realDamage);
			
			realDamage = realDamage < leastDamage ? leastDamage : realDamage;
			AddAttr(AttrType.HP, -realDamage, owner == null ? 0 : owner.id, cfgskill.id, equipSid);
			
			int bloodSuckResult = 0;
			bool isLive = GetAttr(AttrType.HP) > 0;
			if (owner != null && isLive)
			{
				bloodSuckResult = FightMath.CalculateBloodSucking(owner);
				owner.AddAttr(AttrType.HP, bloodSuckResult, owner.id, 0, 0);
			}

			if (realDamage > 0 && cfgskill.hurt_color.Length >= 3)
				SetSpriteColor(shieldValid ? cfgSkillPlayer.hurtColor : cfgskill.hurtColor, Cfgglobal.HURT_COLOR_DELTA);

			bool dealPassive = isLive && DealPassiveSkill();
			BhvUseSkill bhvSkill = currBehavior is BhvUseSkill ? (BhvUseSkill)currBehavior : null;
			bool ignoreRigor = bhvSkill != null && bhvSkill.cfgskill != null && bhvSkill.cfgskill.ignore_rigor == 1;
			int priority = currBehavior is BhvHurt ? ((BhvHurt)currBehavior).priority : int.MinValue;
			// The hit's stagger only counts if its priority beats the hurt behavior already
			// running, where higher numbers resist interruption. It also needs no triggered
			// passive, no valid shield, no ignore_rigor skill in progress, no freeze and no rigor
			// immunity.
			bool canBeRigor = cfgskill.rigor_param.Length >= 4 && cfgskill.rigor_param[0] != 0 && cfgskill.rigor_param[1] > priority;//定义优先级，数字越大，越不该被打断
			//免于僵直状态
			if (!dealPassive && !shieldValid && !ignoreRigor && canBeRigor && isLive && !(currBehavior is BhvFrozen) && GetFinalAttr(AttrType.IMMUNE_RIGOR) <= 0)
				rigor += cfgskill.rigor[0];
			// This check runs on every hit, so stagger built up earlier triggers the hurt once it
			// reaches the configured threshold, even on a hit that added none.
			if (rigor >= cfg.rigor)
			{
				rigor = 0;
				BhvHurt bhvHurt = BaseBehavior.Create<BhvHurt>(this);
				bhvHurt.Set(src, cfgskill.rigor_param, cfgskill.hurt_back);
				SetNextBehavior(null);
				SetCurrBehavior(bhvHurt, currBehavior is BhvMove);
			}

			//飘血表现
			BloodUI bloodUI = UI.UIManager.Instance.FindScene<BloodUI>();
			if (bloodUI != null)
			{
				// The damage-number offset cycles -1, 0, 1, then back to -1 so that consecutive
				// numbers do not overlap.
				bloodHudOffset++;
				if (bloodHudOffset > 1)
					bloodHudOffset = -1;
				
				bloodUI.RequestBlood(realDamage.ToString(), pos.vec3, bloodHudOffset, isCrit, isCrit ? BloodFontType.player_hurt_big : BloodFontType.player_hurt);
				if(bloodSuckResult > 0 && owner != null)
					bloodUI.RequestBlood(bloodSuckResult.ToString(), owner.pos.vec3, bloodHudOffset, false, BloodFontType.add_hp);
			}

			//角色受击特效和音效
			string hitVfx = isShield && cfgSkillPlayer != null ? cfgSkillPlayer.hurt_vfx : cfgskill.hurt_vfx;
			Singleton<VfxUtil>.Instance.ShowVfx(hitVfx, null,
				pos.vec3 + Vector3.up * collideRect.y / 2 / 1000f, Vector3.one, Vector3.zero, 2f, !faceRight, "player_effect");
			string sfx_path = isShield && cfgSkillPlayer != null ? cfgSkillPlayer.hurt_audio : cfgskill.hurt_audio;
			Singleton<AudioUtil>.Instance.Play2dEffect(sfx_path);
			return true;
		}

		/// <summary>
		/// No passive while frozen; when the base decides a passive fires, the configured passive
		/// skill starts at once and any queued behavior is dropped.
		/// </summary>
		protected override bool DealPassiveSkill()
		{
			if (currBehavior is BhvFrozen)
				return false;

			if (base.DealPassiveSkill())
			{
				Cfgpassive_skill cfgskill = Cfgpassive_skill.Get(cfg.passive_skill);
				BhvUseSkill bhvSkill = BaseBehavior.Create<BhvUseSkill>(this);
				bhvSkill.Set(cfgskill.skill, 0, 0, 0);
				SetNextBehavior(null);
				SetCurrBehavior(bhvSkill, currBehavior is BhvMove);

				return true;
			}

			return false;
		}

		protected override void OnDead(long killer, int killSkill, int killWeapon)
		{
			survivalTime = 0;
			DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
			// With no killer id the death is recorded as caused by the player type with the
			// player's own sid; a killer element found by id overwrites that record.
			if (killer == 0)
			{
				dpl.lastKillMeType = ElementType.Player;
				dpl.lastKillMeSid = sid;
			}
			BaseLgcElement kill = Singleton<LogicScene>.Instance.GetElement((int)killer);
			if (kill != null)
			{
				dpl.lastKillMeType = kill.EType;
				dpl.lastKillMeSid = kill.sid;
			}
			base.OnDead(killer, killSkill, killWeapon);

			ClearItemCD();
			Singleton<LogicScene>.Instance.ClearSkillCDExclude(id);
			hasAttrChange = true;
		}
		
		/// <summary>
		/// Starts walking from idle when horizontal input appears and no UI blocks it. Walking with
		/// no shield pending turns into a stop when input ends or reverses. A stop is resumed
		/// straight away if facing matches, or queued after the turn. Releasing the direction
		/// during a skill drops the queued follow-up.
		/// </summary>
		private void HandleHMove()
		{
			bool isUiFree = UI.UIManager.Instance.interruptEventUICount <= 0;
			if (isUiFree && currBehavior is BhvIdle && wantDir.x != 0) {
			    BhvMove move = BaseBehavior.Create<BhvMove>(this);
			    SetCurrBehavior(move);
			}
			if (currBehavior is BhvMove && wantShield == 0) {
			    if (!isExpectFace || wantDir.x == 0) {
			        BhvMoveStop stop = BaseBehavior.Create<BhvMoveStop>(this);
			        SetCurrBehavior(stop, wantDir.x != 0);
			    }
			}

			if (isUiFree && currBehavior is BhvMoveStop && wantDir.x != 0) {
			    BhvMove move = BaseBehavior.Create<BhvMove>(this);
			    if (isExpectFace)
			        SetCurrBehavior(move);
			    else
			        SetNextBehavior(move);
			}

			if (wantDir.x == 0 && currBehavior is BhvUseSkill)
			    SetNextBehavior(null);
		}

		/// <summary>
		/// Pressing up from idle or falling tries a ladder first. Pressing down on the ground
		/// climbs down a ladder found about 1800 below, or squats unless a shield request is ready
		/// to start.
		/// </summary>
		private void HandleVMove()
		{
			//攀爬
			if (wantDir.y == 1 && (currBehavior is BhvIdle || currBehavior is BhvFall))
			{
				if (CheckClimb(false, false, false, true))
					return;
			}

			//站住
			if (wantDir.y == -1 && (currBehavior is BhvMove || currBehavior is BhvMoveStop || currBehavior is BhvIdle) && IsLanding())
			{
				// A 500 box centred 1800 below the player finds the ladder, and the climb starts
				// at the grid position offset 500 right and 900 down.
				VInt2 area = VInt2.one * 500;
				VInt2 pointDown = pos + VInt2.down * 1800;
				Grid rope = MapManager.Instance.detectingArea(pointDown, area, GroundType.Ladder);
				//水平局限判断
				if (!rope.isNull())
				{
					BhvClimbRope climbRope = BaseBehavior.Create<BhvClimbRope>(this);
					climbRope.SetPos(rope.pos + VInt2.right * 500 + VInt2.down * 900);
					SetCurrBehavior(climbRope);
				}
				else if (wantShield == 0 || shieldCD > 0)
				{
					BhvSquatIdle bhv = BaseBehavior.Create<BhvSquatIdle>(this);
					SetCurrBehavior(bhv);
				}
			}

			if(wantDir.y == -1 && currBehavior is BhvUseSkill)
				SetNextBehavior(null);
		}

		/// <summary>
		/// Key 0 and key 1 each use the other hand's slot as partner, so a two-handed weapon in the
		/// other slot attacks even when the pressed slot is empty. Air, squat or ground skill
		/// depends on state, and only a ground skill arms auto-repeat. Without a weapon the
		/// character's own skill arrays are indexed by key.
		/// </summary>
		private void HandleInputSkill(int key)
		{
			if(currBehavior is BhvDead || currBehavior is BhvClimbCross || currBehavior is BhvClimbEdge)
				return;

			int skillId;
			LgcEquip equip = key == 0 ? arrEquip[1] : arrEquip[0];
			int sacredPercent = 0;
			int equipSid = 0;
			autoSkill = 0;
			autoSkillKey = key;
			if (key <= 1 && (arrEquip[key] != null || (equip != null && equip.cfg.isBothHand)))
			{
				LgcEquip atkEquip = arrEquip[key] == null ? equip : arrEquip[key];
				if(!IsLanding() || currBehavior is BhvJump)
					skillId = atkEquip.cfg.air_skill;
				else if(currBehavior is BhvSquatIdle)
					skillId = atkEquip.cfg.squat_skill;
				else
					autoSkill = skillId = atkEquip.skill;
					
				equipSid = atkEquip.cfg.id;
				// The damage bonus passed to the skill is the data pool's bonus for this weapon
				// sub-type plus the talent bonus collected by UpdateTalent for the same sub-type.
				sacredPercent = SingletonDataPool<DplPlayer>.Instance.arrSacredWeapon[atkEquip.cfg.sub_type];
				//武器类型的特殊装备效果计算
				sacredPercent += arrTalentEquipDamage[atkEquip.cfg.sub_type];
			}
			else
			{
				int[] ss = cfg.skill;
				if(!IsLanding() || currBehavior is BhvJump)
					ss = cfg.air_skill;
				else if(currBehavior is BhvSquatIdle)
					ss = cfg.squat_skill;
				else
					autoSkill = ss[key];
				
				skillId = ss[key];
			}

			DoSkill(skillId, sacredPercent, equipSid);
		}

		/// <summary>
		/// A talent key param of -1 reads equipped talent slot 0, -2 reads slot 1, and so on. Empty
		/// slots, level zero and a missing required weapon in slot 0 or 1 each show a message and
		/// stop. Dark talents use the dark skill group. The cast is reported to analytics with the
		/// talent id and translated name.
		/// </summary>
		private void HandleInputTalentSkill(LogicInput input)
		{
			if(currBehavior is BhvDead || currBehavior is BhvClimbCross || currBehavior is BhvClimbEdge)
				return;

			DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
			int[] arr = dpl.GetEquipedTalent();
			int talentId = arr[-input.param - 1];
			if (talentId == 0)
			{
				if(-input.param <= Logic.EQUIPED_TALENT_ID_BAK)
					SysInfoUI.OpenWith(T.t("not_put_talent_skill1"));
				else
					SysInfoUI.OpenWith(T.t("not_put_talent_skill2"));
				return;
			}

			int equipSid = 0;
			Cfgtalent cfgTalent = Cfgtalent.Get(talentId);
			int lv;
			dpl.dictTalentTotalLevel.TryGetValue(talentId, out lv);
			if (lv <= 0)
			{
				SysInfoUI.OpenWith(T.t("no_level"));
				return;
			}
			Cfgtalent_skill cfgTSkill = Cfgtalent_skill.GetByGroupAndLevel(dpl.listTalentDark.Contains(talentId) ? cfgTalent.param_dark : cfgTalent.param, lv);
			if (cfgTSkill.equip_type != 0)
			{
				LgcEquip equip = arrEquip[0];
				equipSid = equip != null && equip.cfg.sub_type == cfgTSkill.equip_type ? equip.cfg.id : 0;
				if (equipSid == 0)
				{
					equip = arrEquip[1];
					equipSid = equip != null && equip.cfg.sub_type == cfgTSkill.equip_type ? equip.cfg.id : 0;
				}
				if (equipSid == 0)
				{
					SysInfoUI.OpenWith(T.t("not_equip_equip_type" + cfgTSkill.equip_type));
					return;
				}
			}

			autoSkill = 0;
			autoSkillKey = 0;
			int skillId;
			if (!IsLanding() || currBehavior is BhvJump)
				skillId = cfgTSkill.air_skill;
			else if (currBehavior is BhvSquatIdle)
				skillId = cfgTSkill.squat_skill;
			else 
				autoSkill = skillId = cfgTSkill.skill;
				
			int sacredAndTalentPercent = dpl.arrSacredWeapon[cfgTSkill.equip_type];
			//武器天赋额外增伤
			sacredAndTalentPercent += arrTalentEquipDamage[cfgTSkill.equip_type];
			DoSkill(skillId, sacredAndTalentPercent, equipSid, cfgTSkill);
			
			AccountAnalysis.Instance.onSkillUsing(cfgTalent.id);
			Dictionary<string, object> properties = new Dictionary<string, object>();
			properties.Add("skill_id", cfgTalent.id);
			properties.Add("skill_name", T.t(cfgTalent.name));
			ThinkingAnalyticsAPI.Track("player_use_skill", properties, DateTime.Now, TimeZoneInfo.Utc);
		}

		/// <summary>
		/// Checks cooldown, then MP cost reduced by SKILL_MP_COST_PARAM percent capped at 100, so a
		/// cost of 50 with 20 gives 40 and with 150 gives 0. A skill already running gets the new
		/// one queued; otherwise a fresh skill behavior replaces the current one.
		/// </summary>
		private void DoSkill(int skillId, int sacredAndTalentPercent, int equipSid, Cfgtalent_skill cfgTalentSkill = null)
		{
			if (skillId == 0)
				return;

			Cfgskill cfg = Cfgskill.Get(skillId);
			if(cfg == null)
				return;

			if (Singleton<LogicScene>.Instance.IsSkillCD(id, cfg.cd_group))
			{
				if(skillId != Logic.NOTHING_SKILL_ID)
					SysInfoUI.OpenWith(T.t("skill_in_cd"));
				return;
			}

			int cost = cfgTalentSkill == null ? cfg.cost : cfgTalentSkill.re_cost;
			cost = cost * (100 - Mathf.Min(100, GetFinalAttr(AttrType.SKILL_MP_COST_PARAM))) / 100;
			if (GetFinalAttr(AttrType.MP) < cost)
			{
				SysInfoUI.OpenWith(T.t("lack_of_mp"));
				return;
			}

			if (currBehavior is BhvUseSkill)
				((BhvUseSkill) currBehavior).SetNext(skillId, sacredAndTalentPercent, equipSid, cfgTalentSkill);
			else
			{
				BhvUseSkill bhvSkill = BaseBehavior.Create<BhvUseSkill>(this);
				bhvSkill.Set(skillId, sacredAndTalentPercent, 0, equipSid, cfgTalentSkill);
				SetNextBehavior(null);
				SetCurrBehavior(bhvSkill, currBehavior is BhvMove);
			}
		}

		/// <summary>
		/// 仅用于是否弃绳判断
		/// </summary>
		public bool NextPosNoRope() {
		    // Probes a strip as wide as the collision box and 100 tall, at half body height plus
		    // 700 in the vertical input direction; true means no ladder there.
		    VInt2 area = new VInt2(collideRect.x, 100);
		    VInt2 target = pos + VInt2.up * collideRect.y / 2 + VInt2.up * wantDir.y * 700;
		    return MapManager.Instance.detectingArea(target, area, GroundType.Ladder).isNull();
		}

		/// <summary>
		/// 角色进入某些状态是检查是否满足可攀爬条件，进行相应的行为改变
		/// 目前检查平台在玩家当前坐标往上的距离是否小于平台增益，以此判断是否是攀爬平台
		/// 其他检查都在玩家碰撞中心奇偶列检查，玩家有自己的碰撞和攀爬规则，只与curr*有关
		/// </summary>
		public bool CheckClimb(bool setNext, bool checkEdge, bool checkPlatform, bool checkRope)
		{
			// Tries edge, then platform, then rope, and the first hit wins; setNext queues the
			// climb instead of starting it. The edge probe sits half the width plus 50 ahead, is
			// collideRect.y - 1100 tall, and looks for the corner type matching the facing.
			if (checkEdge)
			{
				VInt2 climbCenter = pos + (faceRight ? VInt2.right * (collideRect.x / 2 + 50) : VInt2.left * (collideRect.x / 2 + 50));
		        checkClimbRect.x = collideRect.x / 2;
		        checkClimbRect.y = collideRect.y - 1100;//if 足够低的边缘
		        Grid edge = MapManager.Instance.detectingArea((climbCenter), checkClimbRect, faceRight ? GroundType.LeftCorner : GroundType.RightCorner);
				if (!edge.isNull())
				{
					BhvClimbEdge climbEdge = BaseBehavior.Create<BhvClimbEdge>(this);
					VInt2 stopPos = edge.pos + VInt2.up * 1000 + (faceRight ? VInt2.right * 10 : VInt2.right * 990);
					
					climbEdge.SetEndPos(stopPos);
					
					if (setNext)
						SetNextBehavior(climbEdge);
					else
						SetCurrBehavior(climbEdge);
					return true;
				}
			}
			
			if(checkPlatform)
		    {
		        checkClimbRect = new VInt2(1000, collideRect.y + 50);
		        
		        Grid platform = MapManager.Instance.detectingArea(pos, checkClimbRect, GroundType.Platform);
		        BaseLgcBuilding building;
		        if (!platform.isNull())
		        {
		            // Landing x follows the current velocity. A rise of 1500 with speed.x 4000 and
		            // speed.y 10000 uses the floor of 20000, giving 1500 * 4000 / 20000 = 300. A
		            // wall on the way clamps x. If there is no ground 30 below the landing point,
		            // x falls back to the current x.
		            int minRatio = 20000;
		            int vectorRatio = speed.y < minRatio ? minRatio : speed.y;
		            int finalY = platform.pos.y + 1000;
		            int deltaY = finalY - pos.y;
		            int finalX = pos.x + deltaY * speed.x / vectorRatio;
		            VInt2 stopPos = new VInt2(finalX, finalY);
		            VInt2 from = new VInt2(pos.x, stopPos.y);
		            if (Singleton<MapManager>.Instance.CheckCollide(from, collideRect, stopPos, out from))
		            {
		                stopPos.x = from.x;
		            }

		            from = stopPos + VInt2.down * 30;
		            if(!Singleton<MapManager>.Instance.CheckCollide(stopPos, collideRect, from, out VInt2 down, false)
		                || Singleton<MapManager>.Instance.CheckCollide(stopPos, collideRect, from, out down, true))
		            {
		                stopPos.x = pos.x;
		            }

		            BhvClimbCross bhv = BaseBehavior.Create<BhvClimbCross>(this);
		            bhv.SetEndPos(stopPos);
					if (setNext)
						SetNextBehavior(bhv);
					else
		                SetCurrBehavior(bhv);
		            return true;
		        }
		        // With no platform tile, a climbable building found by the logic scene is used,
		        // landing at the building's height directly above.
		        building = Singleton<LogicScene>.Instance.GetCanClimbCrossBuilding(this);
		        if (building != null)
		        {
		            VInt2 stopPos = new VInt2(pos.x, building.pos.y);
		            BhvClimbCross bhv = BaseBehavior.Create<BhvClimbCross>(this);
		            bhv.SetEndPos(stopPos, building);
					if (setNext)
						SetNextBehavior(bhv);
					else
		                SetCurrBehavior(bhv);
		            return true;
		        }
		    }
		    
		    if (checkRope)
		    {
		        // A ladder overlapping the collision box starts a rope climb at the grid position
		        // offset 500 right and 50 up.
		        Grid rope = MapManager.Instance.detectingArea(pos, collideRect, GroundType.Ladder);
		        if (!rope.isNull())
		        {
		            BhvClimbRope bhv = BaseBehavior.Create<BhvClimbRope>(this);
		            bhv.SetPos(rope.pos + VInt2.right * 500 + VInt2.up * 50);
					if (setNext)
						SetNextBehavior(bhv);
					else
		                SetCurrBehavior(bhv);
		            return true;
		        }
		    }

			return false;
		}

		public void ExitRoguelike()
		{
			// Removes the rogue buffs the data pool lists under key 1; that key must exist in
			// dictRogueBuff.
			List<int> buffs = SingletonDataPool<DplPlayer>.Instance.dictRogueBuff[1];
			for (int i = 0; i < buffs.Count; i++)
			{
				RemoveBuff(buffs[i], 0);
			}
		}

		/// <summary>
		/// Stops the player, refills jumps and adds buff 20005. After 0.2 seconds the player is
		/// moved back to safe ground unless dead by then.
		/// </summary>
		public void FallOut()
		{
			speed.x = 0;
			speed.y = 0;
			jumpEnergy = fullJumpEnergy;
			AddBuff(20005, 0);
			TimerUtil.SetTimeOut(0.2f, () =>
			{
				if (GetAttr(AttrType.HP) <= 0)
					return;
				resetPosAfterFall();
			});
		}

		public void resetPosAfterFall()
		{
			// Returns to the last standing position. If that is outside any room or cannot be
			// stood on, the first anchor entity is used. Camera target, bounds and landing are
			// restored 0.4 seconds later.
			MapMgr.Instance.fallSteps = LdtkMap.FallStep.FallInjured;
			pos = MapMgr.Instance.lastPlayerStandPos;
			Room tmpRm = MapMgr.Instance.getPointRoom(pos);
			if (tmpRm == null || !tmpRm.canStandPos(pos))
			{
				EntityInfo[] arr = MapMgr.Instance.anchorEntities.ToArray();
				pos = new VInt2(arr[0].worldPos);
			}

			TimerUtil.SetTimeOut(0.4f, () =>
			{
				CameraMgr.Instance.resetCameraTarget();
				CameraMgr.Instance.resetCameraBoundries();
				BhvLand bhvLand = BaseBehavior.Create<BhvLand>(this);
				SetNextBehavior(bhvLand);
			});
		}

		/// <summary>
		/// Rebuilds event bonuses from zero by summing the attribute fields of every event the data
		/// pool holds. Each event group whose collected count reaches its event count contributes
		/// its equipment skill.
		/// </summary>
		private void RecoverEventData()
		{
			Array.Clear(eventAttrs, 0, eventAttrs.Length);
			DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
			List<int> servList = SingletonDataPool<DplPlayer>.Instance.listEvent;

			for (int i = 0; i < servList.Count; ++i)
			{
				Cfgevent cfg = Cfgevent.Get(servList[i]);

				eventAttrs[AttrType.MAX_HP] += cfg.att_max_hp;
				eventAttrs[AttrType.MAX_MP] += cfg.att_max_mp;
				eventAttrs[AttrType.ATK] += cfg.att_atk;
				eventAttrs[AttrType.DEF] += cfg.att_def;
				eventAttrs[AttrType.MATK] += cfg.att_matk;
				eventAttrs[AttrType.MDEF] += cfg.att_mdef;

				eventAttrs[AttrType.CRIT_DAMAGE] += cfg.att_crit_damage;
				eventAttrs[AttrType.CRIT] += cfg.att_crit;
				eventAttrs[AttrType.NIMBLE] += cfg.att_nimble;
				eventAttrs[AttrType.LUCKY] += cfg.att_lucky;
			}

			listEventEquipSkill.Clear();
			foreach (Cfgevent_group cfgevent_Group in Cfgevent_group.GetAll())
			{
				if(dpl.GetEventGetCount(cfgevent_Group) >= cfgevent_Group.events.Length)
					listEventEquipSkill.Add(cfgevent_Group.equip_skill);
			}

			hasAttrChange = true;
		}

		/// <summary>
		/// Returns the time left, where cd 5000 used at 1000 and checked at 3000 gives 3000. The
		/// result is negative once expired and 0 for items never used.
		/// </summary>
		public int GetItemCD(int itemSid, int cd)
		{
			int lastUse;
			if (dictItemCD.TryGetValue(itemSid, out lastUse))
				return cd - (Singleton<LogicScene>.Instance.frameTime - lastUse);

			return 0;
		}

		/// <summary>
		/// 获取道具最近一次使用时间
		/// </summary>
		public int GetItemLastUseTime(int itemSid)
		{
			if (dictItemCD.TryGetValue(itemSid, out var lastUse))
				return lastUse;
			return -1;
		}

		/// <summary>
		/// Also stamps the shared item cooldown on the logic scene. Once more than CHECK_COUNT ids
		/// are tracked, entries whose own cd has passed are pruned, stepping i back after each
		/// removal so no entry is skipped.
		/// </summary>
		public void RecordItemUsed(int itemSid)
		{
			int now = Singleton<LogicScene>.Instance.frameTime;
			Singleton<LogicScene>.Instance.itemPublicCD = now;
			int lastUse;
			if (dictItemCD.TryGetValue(itemSid, out lastUse))
			{
				dictItemCD[itemSid] = now;
				return;
			}
			dictItemCD.Add(itemSid, now);
			listItemSid.Add(itemSid);
			if (listItemSid.Count <= CHECK_COUNT)
				return;
			for (int i = 0; i < listItemSid.Count; i++)
			{
				int sid = listItemSid[i];
				Cfgitem cfg = Cfgitem.Get(sid);
				if (now - dictItemCD[sid] >= cfg.cd)
				{
					dictItemCD.Remove(sid);
					listItemSid.RemoveAt(i);
					i--;
				}
			}
		}

		public void ClearItemCD()
		{
			dictItemCD.Clear();
			listItemSid.Clear();
		}

		/// <summary>
		/// Mirrors the keys of dictItemCD in insertion order so pruning can walk them by index.
		/// </summary>
		private List<int> listItemSid = new List<int>();
		private Dictionary<int, int> dictItemCD = new Dictionary<int, int>();

		//玩家当前装备和使用天赋后的 但没有 buff_id的天赋效果生效
        private List<int> listTalentBuff = new List<int>();
		/// <summary>
		/// Extra damage per weapon sub-type (8 entries) from equip-type talents, added to the bonus
		/// passed to weapon and talent skills.
		/// </summary>
		public int[] arrTalentEquipDamage = new int[8];
		/// <summary>
		/// Removes the buffs the last pass added, then rebuilds from the data pool's total talent
		/// levels, skipping level 0. Buff talents add the buff at index level - 1 (dark list for
		/// dark talents), so level 2 uses entry 1. Equip talents add their damage ratio to their
		/// weapon type.
		/// </summary>
		private void UpdateTalent()
		{
			hasAttrChange |= listTalentBuff.Count > 0;
			for (int i = 0; i < listTalentBuff.Count; i++) {
				RemoveBuff(listTalentBuff[i], id);
			}
			listTalentBuff.Clear();

			Array.Clear(arrTalentEquipDamage, 0, 8);

			Dictionary<int, int> dictTalent = SingletonDataPool<DplPlayer>.Instance.dictTalentTotalLevel;
			List<int> talentDark = SingletonDataPool<DplPlayer>.Instance.listTalentDark;
			foreach (int talent in dictTalent.Keys) {
			    if (dictTalent[talent] != 0) {
			        Cfgtalent cfgTalent = Cfgtalent.Get(talent);
			        if (cfgTalent.type == (int)Talent.BUFF) {
                        int talentBuf = (talentDark.Contains(talent) ? cfgTalent.buff_dark : cfgTalent.buff)[dictTalent[talent] - 1];

                        hasAttrChange |= AddBuff(talentBuf, id);
						listTalentBuff.Add(talentBuf);
			        }
			        else if (cfgTalent.type == (int)Talent.EQUIP) {
			            Cfgtalent_equip cfgTe = Cfgtalent_equip.GetByGroupAndLevel(talentDark.Contains(talent) ? cfgTalent.param_dark : cfgTalent.param, dictTalent[talent]);
						arrTalentEquipDamage[cfgTe.equip_type] += cfgTe.damage_ratio;
					}
			    }
			}
		}
	}
}
