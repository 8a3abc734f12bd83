/*
 * Runs the fixed-step logic side of a level. Every logic element sits in one list and a
 * dictionary, and doors, traps, monsters, elevators and platforms also go into typed side lists.
 * Tick turns render time into 50-unit logic frames and queues them in listFrame. GoNextFrame
 * consumes one queued frame, ticks the elements in two passes and removes those flagged
 * needRemove. Elements come in through AddElement, from the Gen* builders or from
 * DeserializeProto, and leave through RemoveElementAt or Reset, which keep the list, the
 * dictionary, listElementCount and the side lists in step. The class also keeps per-map mission,
 * interaction, skill-cooldown and summon state, which SerializeProto and DeserializeProto save and
 * restore in the same order.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Scene
{
	/// <summary>
	/// A single shared instance through Singleton; the class itself reaches it as
	/// Singleton&lt;LogicScene&gt;.Instance when it queues pick inputs.
	/// </summary>
	class LogicScene : Singleton<LogicScene>
	{
		/// <summary>
		/// 逻辑中多少重度=渲染里的重度，为了处理物理问题时的数据统一
		/// </summary>
		public const int UNIT_LOGIC_PER_RENDER = 1000;
		/// <summary>
		/// 渲染中多少重度=逻辑里的重度，为了处理物理问题时的数据统一
		/// </summary>
		public const float UNIT_RENDER_PER_LOGIC = 1f / UNIT_LOGIC_PER_RENDER;

		#region 元素
		/// <summary>
		/// Reset and ResetFrame both set this back to false.
		/// </summary>
		public bool hasInit;
		///只能查询，不能直接add和remove元素
		public LgcPlayer self { get; private set; }
		/// <summary>
		/// Three equip slots indexed by LgcPet.indexInEquip. AddElement fills a slot only for pets
		/// whose autoDisappearTime is 0, and RemoveElementAt empties the slot again.
		/// </summary>
		public LgcPet[] selfPet = new LgcPet[3];
		/// <summary>
		/// All live elements in insertion order. Loops use listElementCount rather than Count, so
		/// every add or remove must change the list and the counter together.
		/// </summary>
		public List<BaseLgcElement> listElement;
		/// <summary>
		/// The same elements keyed by id, so GetElement is a single lookup instead of a scan.
		/// AddElement and RemoveElementAt keep it matched with listElement.
		/// </summary>
		Dictionary<int, BaseLgcElement> dictElement;
		/// <summary>
		/// Mirrors listElement.Count. AddElement, RemoveElementAt and Reset are the only places
		/// that change it.
		/// </summary>
		public int listElementCount;
		/// <summary>
		/// Typed subsets of listElement, filled by AddElement from EType. They let collision and
		/// monster queries skip unrelated elements.
		/// </summary>
		List<LgcElevator> listElevators = new List<LgcElevator>();
		List<LgcMovePlatform> listMovePlatform = new List<LgcMovePlatform>();
		List<LgcDoor> listDoor = new List<LgcDoor>();
		List<LgcTrap> listTrap = new List<LgcTrap>();
		/// <summary>
		/// Holds doors and boxes. A door is therefore in both listDoor and this list, and removal
		/// takes it out of both.
		/// </summary>
		List<BaseLgcBuilding> listCanAtkBuilding = new List<BaseLgcBuilding>();
		List<LgcMonster> listMonster = new List<LgcMonster>();
		/// <summary>
		/// Map element ids of decorations whose building param is 1. The list is saved and restored
		/// with the scene.
		/// </summary>
		public List<int> listHideDecorate = new List<int>();
		//info
		public bool lastFrameHasAddRemove { get; private set; }
		/// <summary>
		/// Stores the frameTime of the last item use, not a remaining time.
		/// </summary>
		int _itemPublicCD = -1000;
		/// <summary>
		/// The getter turns the stored timestamp into remaining cooldown, while the setter takes a
		/// timestamp. Worked case: if ITEM_PUBLIC_CD were 3000 and the value was set at frameTime
		/// 1000, then at 2500 the getter returns 3000 − 1500 = 1500, and at 4500 it returns 0
		/// instead of −500.
		/// </summary>
		public int itemPublicCD
		{
			get
			{
				var res = frameTime - _itemPublicCD;
				res = Cfgglobal.ITEM_PUBLIC_CD - res;
				res = res < 0 ? 0 : res;
				return res;
			}
			set { _itemPublicCD = value; }
		}
		/// <summary>
		/// Counts the filled pet slots, from 0 to 3.
		/// </summary>
		public int equipPetCount
		{
			get
			{
				int r = 0;
				r += selfPet[0] != null ? 1 : 0;
				r += selfPet[1] != null ? 1 : 0;
				r += selfPet[2] != null ? 1 : 0;
				return r;
			}
		}
		#endregion 元素

		/// <summary>
		/// Pre-sizes the element list, the dictionary and the frame queue to 353 entries. InitFrame
		/// then leaves frameIndex at −1, so the first GoNextFrame steps to frame 0.
		/// </summary>
		public LogicScene()
		{
			int capacity = 353;
			listElement = new List<BaseLgcElement>(capacity);
			dictElement = new Dictionary<int, BaseLgcElement>(capacity);
			listElementCount = 0;
			lastFrameHasAddRemove = false;
			InitFrame(capacity);
		}

		/// <summary>
		/// Returns the first element placed by that map element, skipping any that are flagged for
		/// removal or dissolving. Returns null if none match.
		/// </summary>
		public BaseLgcElement GetByMapElementId(int mapElementId)
		{
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele.mapElementId == mapElementId && !ele.needRemove && ele.dissolve == 0)
					return listElement[i];
			}
			return null;
		}

		/// <summary>
		/// Unlike GetElement, this does not filter out elements flagged needRemove or dissolving.
		/// </summary>
		public BaseLgcElement GetBySid(int sid)
		{
			for (int i = 0; i < listElementCount; i++)
			{
				if (listElement[i].sid == sid)
					return listElement[i];
			}
			return null;
		}

		/// <summary>
		/// Same scan as the one-argument overload, but it skips the element whose id is excludeId.
		/// </summary>
		public BaseLgcElement GetBySid(int sid, int excludeId)
		{
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele.sid == sid && ele.id != excludeId)
					return listElement[i];
			}
			return null;
		}

		/// <summary>
		/// An element flagged needRemove stays in dictElement until GoNextFrame removes it. This
		/// lookup hides it by returning null in the meantime.
		/// </summary>
		public BaseLgcElement GetElement(int id)
		{
			dictElement.TryGetValue(id, out BaseLgcElement ele);
			if (ele != null && ele.needRemove)
				ele = null;
			return ele;
		}

		/// <summary>
		/// Builds a new list on each call. It filters only needRemove, so elements that are
		/// dissolving are still included.
		/// </summary>
		public List<T> GetElement<T>() where T : BaseLgcElement
		{
			var ret = new List<T>();
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele is T && !ele.needRemove)
					ret.Add(ele as T);
			}
			return ret;
		}
		/// <summary>
		/// Returns the first element of type T that is not flagged needRemove and whose id is not
		/// excludeId.
		/// </summary>
		public T GetElement<T>(int excludeId) where T : BaseLgcElement
		{
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele is T && ele.id != excludeId && !ele.needRemove)
					return ele as T;
			}
			return null;
		}

		/// <summary>
		/// 非准备召唤敌人也非气球敌人是否存活
		/// </summary>
		/// <returns></returns>
		public bool HasLevelAliveMonster()
		{
			// A monster counts only if it is task-shown, not flagged for removal, not dissolving,
			// not in NPC state, not cfg.type 7, and has HP above 0. GetLevelAliveMonsterNum uses
			// the same filter, and CheckPassGroup relies on this method.
			for (int i = 0; i < listMonster.Count; i++)
			{
				var mon = listMonster[i];
				if (!mon.taskShow || mon.needRemove || mon.dissolve > 0 || mon.state == (int)MonsterState.NPC
					|| mon.cfg.type == 7)
					continue;
				if (mon.GetAttr(AttrType.HP) > 0)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Counts the monsters that pass the same filter as HasLevelAliveMonster.
		/// </summary>
		public int GetLevelAliveMonsterNum()
		{
			int num = 0;
			for (int i = 0; i < listMonster.Count; i++)
			{
				var mon = listMonster[i];
				if (!mon.taskShow || mon.needRemove || mon.dissolve > 0 || mon.state == (int)MonsterState.NPC
					|| mon.cfg.type == 7)
					continue;
				if (mon.GetAttr(AttrType.HP) > 0)
					num++;
			}
			return num;
		}

		/// <summary>
		/// Unlike the level-alive checks, this does not exclude cfg.type 7. CheckPassGroup uses it
		/// for the target-monster mission.
		/// </summary>
		public LgcMonster GetAliveMonsterByMapElementId(int mapElementId)
		{
			for (int i = 0; i < listMonster.Count; i++)
			{
				var mon = listMonster[i];
				if (mon.mapElementId != mapElementId || !mon.taskShow || mon.needRemove || mon.dissolve > 0
					|| mon.state == (int)MonsterState.NPC)
					continue;
				if (mon.GetAttr(AttrType.HP) > 0)
					return mon;
			}
			return null;
		}

		/// <summary>
		/// rect is measured from src.pos. Monsters are taken in list order until maxCount. The
		/// count is checked after each add, so a maxCount of 0 or less still returns at most one
		/// monster.
		/// </summary>
		public List<LgcMonster> GetColliderMonster(BaseLgcElement src, VInt2Rect rect, int maxCount,
			bool containDead = false, List<int> listExclude = null)
		{
			var ret = new List<LgcMonster>();
			for (int i = 0; i < listMonster.Count; i++)
			{
				var mon = listMonster[i];
				if (!mon.taskShow || mon.needRemove || mon.dissolve > 0 || mon.state == (int)MonsterState.NPC)
					continue;
				if (listExclude != null && listExclude.Contains(mon.id))
					continue;
				if (!containDead && mon.GetAttr(AttrType.HP) <= 0)
					continue;
				if (!IntMath.IsRectIntersect(src.pos, rect, mon.pos, mon.collideRect))
					continue;
				ret.Add(mon);
				if (ret.Count >= maxCount)
					break;
			}
			return ret;
		}

		/// <summary>
		/// Returns the first door or box that can be attacked, has non-zero hurtEnergy, is not
		/// excluded and overlaps rect placed at src.pos.
		/// </summary>
		public BaseLgcBuilding GetAttackBuilding(BaseLgcElement src, VInt2Rect rect, List<int> listExclude = null)
		{
			for (int i = 0; i < listCanAtkBuilding.Count; i++)
			{
				var build = listCanAtkBuilding[i];
				if (build.hurtEnergy == 0 || !build.canAttack)
					continue;
				if (listExclude != null && listExclude.Contains(build.id))
					continue;
				if (!IntMath.IsRectIntersect(src.pos, rect, build.pos, build.collideRect))
					continue;
				return build;
			}
			return null;
		}

		/// <summary>
		/// Skips src itself and any filtered monster. wantDirX 1 keeps only monsters at or right of
		/// src, −1 only those at or left, and 0 keeps both. maxSqrDistance bounds the weighted
		/// squared distance.
		/// </summary>
		public LgcMonster GetNearestMonster(BaseLgcElement src, int maxSqrDistance = int.MaxValue,
			bool containDead = false, int wantDirX = 0)
		{
			long minDis = long.MaxValue;
			LgcMonster ret = null;
			int srcX = src.pos.x;
			for (int i = 0; i < listMonster.Count; i++)
			{
				var mon = listMonster[i];
				if (mon == src || !mon.taskShow || mon.needRemove || mon.dissolve > 0
					|| mon.state == (int)MonsterState.NPC)
					continue;
				if (!containDead && mon.GetAttr(AttrType.HP) <= 0)
					continue;
				if (wantDirX == 1 && srcX > mon.pos.x)
					continue;
				if (wantDirX == -1 && srcX < mon.pos.x)
					continue;
				var offsetPos = mon.pos - src.pos; //越高的怪权重越重
				// Doubling y counts vertical gaps twice. An offset of (300, 400) gives 300² + 800²
				// = 730000 instead of 250000.
				offsetPos.y *= 2;
				long dis = offsetPos.sqrMagnitudeLong;
				if (dis >= maxSqrDistance)
					continue;
				// A candidate replaces the current pick when there is no pick yet, when both have
				// the same cfg.type and the candidate is closer, when the current pick is type 7,
				// or when the candidate is not type 7 and has a higher type. Higher type therefore
				// outranks distance, and type 7 is chosen only when nothing else qualifies.
				if (ret == null || (mon.cfg.type == ret.cfg.type && minDis > dis) ||
					(ret.cfg.type == 7 || (mon.cfg.type != 7 && mon.cfg.type > ret.cfg.type)))
				{
					minDis = dis;
					ret = mon;
				}
			}
			return ret;
		}

		/// <summary>
		/// Picks the nearest element of the given type that lies ahead of dir (positive dot
		/// product), within angle, and closer than 20000 units. NPC-state monsters are skipped.
		/// </summary>
		public BaseLgcElement GetBulletImageTarget(ElementType type, VInt2 pos, VInt2 dir, int angle)
		{
			long minDis = long.MaxValue;
			BaseLgcElement ret = null;
			for (var i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele.EType != type || ele.needRemove || ele.dissolve > 0)
					continue;
				if (type == ElementType.Monster && (ele as LgcMonster).state == (int)MonsterState.NPC)
					continue;
				var offset = ele.pos - pos;
				if (VInt2.Dot(dir, offset) <= 0)
					continue;
				if (VInt2.Angle360(dir, offset) > angle)
					continue;
				long dis = (ele.pos - pos).sqrMagnitudeLong;
				// 20000 × 20000 = 400,000,000, which still fits in int before it is compared with
				// the long distance.
				if (dis >= 20000 * 20000)
					continue;
				if (minDis <= dis)
					continue;
				minDis = dis;
				ret = ele;
			}
			return ret;
		}

		/// <summary>
		/// Chooses the target side from src. A bullet targets monsters when its owner is the player
		/// or a pet, otherwise the player. A player source targets monsters, and any other source
		/// defaults to the player.
		/// </summary>
		public List<BaseLgcActor> GetNearbyEnemy(BaseLgcElement src, int distance, int maxCount,
			bool containDead = false)
		{
			ElementType type = ElementType.Player;
			if (src is LgcBullet)
				type = (src as LgcBullet).ownerIsPlayerOrPet ? ElementType.Monster : ElementType.Player;
			else if (src.EType == ElementType.Player)
				type = ElementType.Monster;
			//
			var ret = new List<BaseLgcActor>();
			// Returns early, so a maxCount of 0 gives an empty list here, unlike
			// GetColliderMonster.
			if (maxCount == 0)
				return ret;
			// The test box is distance × distance. Its anchor is raised to src's mid-height, then
			// lowered by half the distance. With collideRect.y 2000 and distance 6000, the anchor
			// y is pos.y + 1000 − 3000 = pos.y − 2000.
			var rectSize = VInt2.one * distance;
			var checkPos = src.pos + VInt2.up * src.collideRect.y / 2 //角色中线
				+ VInt2.down * distance / 2; //距离的一半
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele == src || ele.EType != type || ele.needRemove || ele.dissolve > 0)
					continue;
				if (type == ElementType.Monster)
				{
					var mon = ele as LgcMonster;
					if (!mon.taskShow || mon.state == (int)MonsterState.NPC)
						continue;
				}
				var actor = ele as BaseLgcActor;
				if (!containDead && actor.GetAttr(AttrType.HP) <= 0)
					continue;
				if (!IntMath.IsRectIntersect(checkPos, rectSize, ele.pos, ele.collideRect))
					continue;
				ret.Add(actor);
				if (ret.Count >= maxCount)
					break;
			}
			return ret;
		}

		/// <summary>
		/// Enemy bullets test only the player and return at once. Player-side bullets scan monsters
		/// up to maxCount.
		/// </summary>
		public List<BaseLgcActor> GetBulletTarget(LgcBullet src, VInt2 oldPos, VInt2 newPos, VInt2Rect rect, int maxCount,
			List<int> listExclude = null)
		{
			//子弹
			ElementType type = src.ownerIsPlayerOrPet ? ElementType.Monster : ElementType.Player;
			// Uses whichever of oldPos and newPos is further left, so rect is measured from the
			// left end of the bullet's travel whichever way it flies.
			VInt2 offsetPos = oldPos.x <= newPos.x ? oldPos : newPos; //放向右飞时id以右下角为基底，反之以左下角为基底
			//
			var ret = new List<BaseLgcActor>();
			if (type == ElementType.Player)
			{
				if (self.GetAttr(AttrType.HP) <= 0)
					return ret;
				if (listExclude != null && listExclude.Contains(self.id))
					return ret;
				if (IntMath.IsRectIntersect(offsetPos, rect, self.pos, self.collideRect))
					ret.Add(self);
				return ret;
			}
			//
			var isFlyIgnore = src.cfgbullet.fly_ignore == 1;
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele.EType != type || ele.needRemove || ele.dissolve > 0)
					continue;
				if (listExclude != null && listExclude.Contains(ele.id))
					continue;
				// In this loop type is Monster, so each element that gets past the EType check is
				// a monster.
				LgcMonster mantaMon = ele as LgcMonster;
				if (isFlyIgnore && mantaMon.cfg.type == 7)
					continue;
				if (!mantaMon.taskShow || mantaMon.state == (int)MonsterState.NPC)
					continue;
				if (mantaMon.GetAttr(AttrType.HP) <= 0)
					continue;
				if (!IntMath.IsRectIntersect(offsetPos, rect, ele.pos, ele.collideRect))
					continue;
				ret.Add(mantaMon);
				if (ret.Count >= maxCount)
					break;
			}
			return ret;
		}

		/// <summary>
		/// Reused result buffers. GetAuraTarget clears and returns listAuraTargetRet, so a caller
		/// must copy it before the next call.
		/// </summary>
		List<BaseLgcElement> listAuraTargetRet = new List<BaseLgcElement>();
		List<int> listRoleTpyeTest = new List<int>();
		/// <summary>
		/// radius 0 means the target must overlap src's collide rect. A positive radius uses
		/// DistanceSimple &lt; radius instead. Monsters are matched by cfg.type against
		/// arrRoleType, and the player by the PLAYER role type.
		/// </summary>
		internal List<BaseLgcElement> GetAuraTarget(BaseLgcElement src, int radius, int[] arrRoleType)
		{
			listAuraTargetRet.Clear();
			listRoleTpyeTest.Clear();
			for (int i = 0; i < arrRoleType.Length; i++)
			{
				listRoleTpyeTest.Add(arrRoleType[i]);
			}
			if (listRoleTpyeTest.Contains((int)RoleType.PLAYER))
			{
				bool isPlayerAlive = self.GetAttr(AttrType.HP) > 0;
				if (radius == 0 && isPlayerAlive && IntMath.IsRectIntersect(src.pos, src.collideRect, self.pos, self.collideRect))
					listAuraTargetRet.Add(self);
				else if (radius > 0 && isPlayerAlive && VInt2.DistanceSimple(src.pos, self.pos) < radius)
					listAuraTargetRet.Add(self);
				// When PLAYER is the only requested type, the monster scan is skipped.
				if (listRoleTpyeTest.Count == 1)
					return listAuraTargetRet;
			}

			for (int i = 0; i < listMonster.Count; i++)
			{
				var mon = listMonster[i];
				if (mon.needRemove || mon.dissolve > 0 || mon.state == (int)MonsterState.NPC || mon.GetAttr(AttrType.HP) <= 0 
					|| !listRoleTpyeTest.Contains(mon.cfg.type))
					continue;
				// With radius 0, a monster that is src itself is included even without an overlap
				// test.
				if (radius == 0 && (mon == src || IntMath.IsRectIntersect(src.pos, src.collideRect, mon.pos, mon.collideRect)))
					listAuraTargetRet.Add(mon);
				else if (radius > 0 && VInt2.DistanceSimple(src.pos, mon.pos) < radius)
					listAuraTargetRet.Add(mon);
			}
			return listAuraTargetRet;
		}

		/// <summary>
		/// Connects every elevator switch to the elevator whose top or bottom stop is nearest, and
		/// passes which stop it is. Elevators must already be in listElevators; with none present,
		/// no switch is linked.
		/// </summary>
		public void LinkElevatorSwitch()
		{
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele.EType != ElementType.ElevatorSwitch)
					continue;
				//查找与其最近的电梯
				long minDis = long.MaxValue;
				int minDisIndex = -1;
				bool minIsUp = false;
				for (int j = 0; j < listElevators.Count; j++)
				{
					var lift = listElevators[j];
					long disUp = (ele.pos - lift.posUp).sqrMagnitudeLong;
					long disDown = (ele.pos - lift.posDown).sqrMagnitudeLong;
					var isUp = disUp < disDown;
					long dis = isUp ? disUp : disDown;
					if (minDis <= dis)
						continue;
					minDis = dis;
					minDisIndex = j;
					minIsUp = isUp;
				}
				if (minDisIndex != -1)
					(ele as LgcElevatorSwitch).SetControl(listElevators[minDisIndex].id, minIsUp);
			}
		}
		/// <summary>
		/// The switch's arr_param lists door sids. An empty list lets any door qualify, otherwise
		/// only the listed doors do. The nearest qualifying door is measured from the switch's
		/// mid-height.
		/// </summary>
		public LgcDoor GetNearestDoor(LgcDoorSwitch src)
		{
			var checkPos = src.pos + VInt2.up * src.collideRect.y / 2; //角色中线
			long minDis = long.MaxValue;
			var param = src.cfg.arr_param;
			int minIndex = -1;
			for (int i = 0; i < listDoor.Count; i++)
			{
				var door = listDoor[i];
				//过滤后去掉这次不触发的门
				bool filter = param.Length > 0;
				for (int j = 0; j < param.Length; j++)
				{
					if (param[j] != door.sid)
						continue;
					filter = false;
					break;
				}
				if (filter)
					continue;
				//
				long dis = (checkPos - door.pos).sqrMagnitudeLong;
				if (minDis <= dis)
					continue;
				minDis = dis;
				minIndex = i;
			}
			if (minIndex != -1)
				return listDoor[minIndex];
			return null;
		}
		/// <summary>
		/// Returns the first trap with that sid, or null.
		/// </summary>
		public LgcTrap GetTrap(int sid)
		{
			for (int i = 0; i < listTrap.Count; i++)
			{
				var trap = listTrap[i];
				if (trap.sid != sid)
					continue;
				return trap;
			}
			return null;
		}

		/// <summary>
		/// Returns the first portal whose cfg.param is −1 or below. Portals with param above −1 are
		/// skipped.
		/// </summary>
		public LgcPortal GetEnterPortal()
		{
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele.EType != ElementType.Portal)
					continue;
				var portal = ele as LgcPortal;
				if (portal.cfg.param > -1) //是从某个地图进来的
					continue;
				return portal;
			}
			return null;
		}

		#region 电梯
		/// <summary>
		/// True if any elevator reports ele landing on it.
		/// </summary>
		public bool IsLandingOnElevator(BaseLgcActor ele)
		{
			for (int i = 0; i < listElevators.Count; i++)
			{
				if (listElevators[i].IsLandingOnMe(ele))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Same scan as IsLandingOnElevator, but returns the elevator found.
		/// </summary>
		public LgcElevator LandingElevator(BaseLgcActor ele)
		{
			for (int i = 0; i < listElevators.Count; i++)
			{
				if (listElevators[i].IsLandingOnMe(ele))
					return listElevators[i];
			}
			return null;
		}
		/// <summary>
		/// outPos starts as newPos so it has a value when there are no elevators. Each IsCollideMe
		/// call writes it, and the loop stops at the first hit.
		/// </summary>
		public bool CheckCollideElevator(VInt2 oldPos, VInt2 newPos, out VInt2 outPos)
		{
			outPos = newPos;
			for (int i = 0; i < listElevators.Count; i++)
			{
				if (listElevators[i].IsCollideMe(oldPos, newPos, out outPos))
					return true;
			}
			return false;
		}
		#endregion 电梯

		#region 平台
		/// <summary>
		/// True if any moving platform reports ele landing on it.
		/// </summary>
		public bool IsLandingOnMovePlatform(BaseLgcActor ele)
		{
			for (int i = 0; i < listMovePlatform.Count; i++)
			{
				if (listMovePlatform[i].IsLandingOnMe(ele))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Same pattern as CheckCollideElevator, over moving platforms.
		/// </summary>
		public bool CheckCollideMovePlatform(VInt2 oldPos, VInt2 newPos, out VInt2 outPos)
		{
			outPos = newPos;
			for (int i = 0; i < listMovePlatform.Count; i++)
			{
				if (listMovePlatform[i].IsCollideMe(oldPos, newPos, out outPos))
					return true;
			}
			return false;
		}
		#endregion 平台

		#region 障碍
		/// <summary>
		/// Doors and traps are checked with the mover's rect. The first hit ends the loop and
		/// leaves IsCollideMe's outPos in place.
		/// </summary>
		public bool CheckCollideDoor(VInt2 oldPos, VInt2 rect, VInt2 newPos, out VInt2 outPos)
		{
			outPos = newPos;
			for (int i = 0; i < listDoor.Count; i++)
			{
				if (listDoor[i].IsCollideMe(oldPos, rect, newPos, out outPos))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Same first-hit pattern as CheckCollideDoor, over traps.
		/// </summary>
		public bool CheckCollideTrap(VInt2 oldPos, VInt2 rect, VInt2 newPos, out VInt2 outPos)
		{
			outPos = newPos;
			for (int i = 0; i < listTrap.Count; i++)
			{
				if (listTrap[i].IsCollideMe(oldPos, rect, newPos, out outPos))
					return true;
			}
			return false;
		}
		#endregion 障碍

		/// <summary>
		/// Finds a platform edge between the actor's feet and one render unit above its head, with
		/// x strictly inside the building's span. Worked case: feet at y 0 and height 2000 give
		/// topY 3000, so a platform at y 2500 qualifies. Visible moving platforms are checked
		/// before elevators, and elevators are not checked for isShow.
		/// </summary>
		public BaseLgcBuilding GetCanClimbCrossBuilding(BaseLgcActor actor)
		{
			int x = actor.pos.x;
			int y = actor.pos.y;
			int topY = y + actor.collideRect.y + UNIT_LOGIC_PER_RENDER; //防止误判包含到头顶上方的情况
			for (int i = 0; i < listMovePlatform.Count; i++)
			{
				var build = listMovePlatform[i];
				if (!build.isShow)
					continue;
				int buildY = build.pos.y;
				if (x > build.minX && x < build.maxX && y < buildY && topY > buildY)
					return build;
			}
			for (int i = 0; i < listElevators.Count; i++)
			{
				var build = listElevators[i];
				int buildY = build.pos.y;
				if (x > build.minX && x < build.maxX && y < buildY && topY > buildY)
					return build;
			}
			return null;
		}

		/// <summary>
		/// Tries the dropped start point first, then alternates right and left in 800-unit steps up
		/// to 8000. It returns the first spot with no item nearby. If all 21 tries are taken, it
		/// returns the dropped start point.
		/// </summary>
		public VInt2 GetEnableItemPos(VInt2 startPos, int space = 1000)
		{
			int findCount = 10;
			var enablePos = CpuItemPos(startPos, space);
			var fuscoPos = enablePos;
			if (!HasItem(enablePos))
				return enablePos;
			for (int i = 1; i <= findCount; i++)
			{
				enablePos = CpuItemPos(fuscoPos + VInt2.right * 800 * i, space);
				if (!HasItem(enablePos))
					return enablePos;
				enablePos = CpuItemPos(fuscoPos + VInt2.left * 800 * i, space);
				if (!HasItem(enablePos))
					return enablePos;
			}
			return fuscoPos;
		}
		/// <summary>
		/// If the space is free and a 20000-unit downward cast hits ground, the hit point raised by
		/// 600 is returned. Otherwise the player's last landing point raised by 600 is used. With
		/// no player, the 600 lift goes onto whatever lastPos holds: pos itself if isBlock stopped
		/// the &amp;&amp; first, else CheckCollide's output.
		/// </summary>
		private VInt2 CpuItemPos(VInt2 pos, int space)
		{
			var lastPos = pos;
			var mgr = Singleton<MapManager>.Instance;
			bool canLand = !mgr.isBlock(pos, VInt2.one * space)
				&& mgr.CheckCollide(lastPos, VInt2.one, lastPos + VInt2.down * 20000, out lastPos);
			if (self != null && !canLand)
				lastPos = self.lastLandPos + VInt2.up * 600;
			else
				lastPos += VInt2.up * 600;
			return lastPos;
		}
		/// <summary>
		/// An item counts as nearby within a squared distance of 2,000,000, about 1414 units. A
		/// negative square can only come from int overflow, so it is treated as out of range.
		/// </summary>
		private bool HasItem(VInt2 pos)
		{
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				if (ele.EType != ElementType.Item)
					continue;
				int dis = (pos - ele.pos).sqrMagnitude;
				if (dis < 0 || dis >= 1000 * 1000 * 2)
					continue;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Zeroes changeFlag on every element.
		/// </summary>
		public void ResetElementFlag()
		{
			for (int i = 0; i < listElementCount; i++)
				listElement[i].changeFlag = 0;
		}
		/// <summary>
		/// Recycles every element, or every one except the player and the equipped pets when
		/// excludeSelf is set. It then clears all lists and re-adds only the kept player and pets.
		/// Frames, the item cooldown and summons are reset too.
		/// </summary>
		public void Reset(bool excludeSelf)
		{
			hasInit = false;
			if (listElementCount > 0)
			{
				for (int i = 0; i < listElementCount; i++)
				{
					var ele = listElement[i];
					if (excludeSelf && (ele == self || ele == selfPet[0] || ele == selfPet[1] || ele == selfPet[2])) //不移除玩家
						continue;
					// Recycled elements go back into BaseLgcElement.listCache for reuse.
					ele.Recycle();
					BaseLgcElement.listCache.Add(ele);
				}
				listElement.Clear();
				dictElement.Clear();
				listElevators.Clear();
				listMovePlatform.Clear();
				listDoor.Clear();
				listTrap.Clear();
				listCanAtkBuilding.Clear();
				listMonster.Clear();
				listHideDecorate.Clear();
				listElementCount = 0;

				// Sets every other role's cooldown to 1, so the next TickSkillCD expires and
				// compacts those entries.
				if (self != null)
					ClearSkillCDExclude(self.id);
			}
			// Without excludeSelf, the player and pet slots are dropped as well, so nothing is
			// re-added below.
			if (!excludeSelf)
			{
				self = null;
				Array.Clear(selfPet, 0, 3);
			}
			if (self != null)
			{
				self.ClearItemCD();
				listElement.Add(self);
				dictElement.Add(self.id, self);
				listElementCount += 1;
			}
			for (int i = 0; i < selfPet.Length; i++)
			{
				if (selfPet[i] == null)
					continue;
				listElement.Add(selfPet[i]);
				dictElement.Add(selfPet[i].id, selfPet[i]);
				listElementCount += 1;
			}
			ResetFrame();
			itemPublicCD = -1000;
			RecycleSummon();
		}
		/// <summary>
		/// The non-short-circuit | makes all three checks run. Each stage takes the previous
		/// stage's outPos as its target, so door, then trap, then map can each clamp the move.
		/// Arguments are evaluated left to right, so outPos is read before the same call overwrites
		/// it.
		/// </summary>
		public bool CheckCollide(VInt2 oldPos, VInt2 rect, VInt2 newPos, out VInt2 outPos, bool platformFliter = false)
		{
			return CheckCollideDoor(oldPos, rect, newPos, out outPos)
				| CheckCollideTrap(oldPos, rect, outPos, out outPos)
				| Singleton<MapManager>.Instance.CheckCollide(oldPos, rect, outPos, out outPos, platformFliter);
		}

		#region 增删元素
		/// <summary>
		/// Null input and ids already in the dictionary are ignored, so adding twice has no effect.
		/// The element with id 1 becomes self.
		/// </summary>
		public void AddElement(BaseLgcElement element)
		{
			if (element == null)
				return;

			if (dictElement.ContainsKey(element.id))
				return;

			if (element.id == 1)
				self = (element as LgcPlayer);

			// Only permanent pets (autoDisappearTime 0) take an equip slot. A pet already in that
			// slot is flagged needRemove and leaves during the next GoNextFrame pass.
			if (element.EType == ElementType.Pet && (element as LgcPet).autoDisappearTime == 0)
			{
				var pet = element as LgcPet;
				if (selfPet[pet.indexInEquip] != null)
				{
					selfPet[pet.indexInEquip].needRemove = true;
				}
				selfPet[pet.indexInEquip] = pet;
			}
			listElement.Add(element);
			dictElement.Add(element.id, element);
			#region 加入到专属列表中
			if (element.EType == ElementType.Elevator)
				listElevators.Add(element as LgcElevator);
			else if (element.EType == ElementType.MovePlatform)
				listMovePlatform.Add(element as LgcMovePlatform);
			else if (element.EType == ElementType.Door)
				listDoor.Add(element as LgcDoor);
			else if (element.EType == ElementType.Trap)
				listTrap.Add(element as LgcTrap);
			else if (element.EType == ElementType.Monster)
				listMonster.Add(element as LgcMonster);
			#endregion 加入到专属列表中
			#region 可被攻击的建筑
			if (element.EType == ElementType.Door || element.EType == ElementType.Box)
				listCanAtkBuilding.Add(element as BaseLgcBuilding);
			#endregion 可被攻击的建筑
			listElementCount += 1;
			lastFrameHasAddRemove = true;

			// Thinkers are registered only while a player exists. Monsters or pets added before
			// self get no AddThinker call here.
			if (self != null && (self == element || element.EType == ElementType.Monster || element.EType == ElementType.Pet))
				Singleton<Brain>.Instance.AddThinker(element);
		}

		/// <summary>
		/// Callers iterating listElement must step their index back after this, as GoNextFrame
		/// does. The element is put into listCache and then recycled at the end, after it has left
		/// every list.
		/// </summary>
		void RemoveElementAt(int index)
		{
			var element = listElement[index];
			if (element == self)
			{
				self = null;
			}
			else if (element is LgcPet)
			{
				for (int i = 0; i < selfPet.Length; i++)
				{
					if (selfPet[i] != element)
						continue;
					selfPet[i] = null;
					break;
				}
			}
			lastFrameHasAddRemove = true;
			Singleton<Brain>.Instance.RemoveThinker(element.id);
			BaseLgcElement.listCache.Add(element);
			listElement.RemoveAt(index);
			// Removes the id from dictElement if it is there.
			if (dictElement.ContainsKey(element.id))
				dictElement.Remove(element.id);

			#region 移除专属列表中
			switch (element.EType)
			{
				case ElementType.Elevator:
					listElevators.Remove(element as LgcElevator);
					break;
				case ElementType.MovePlatform:
					listMovePlatform.Remove(element as LgcMovePlatform);
					break;
				case ElementType.Door:
					listDoor.Remove(element as LgcDoor);
					break;
				case ElementType.Trap:
					listTrap.Remove(element as LgcTrap);
					break;
				case ElementType.Monster:
					listMonster.Remove(element as LgcMonster);
					break;
				case ElementType.ElevatorSwitch:
					break;
				case ElementType.Teleporter:
					break;
			}
			#endregion 移除专属列表中
			#region 可被攻击的建筑
			if (element.EType == ElementType.Door || element.EType == ElementType.Box)
				listCanAtkBuilding.Remove(element as BaseLgcBuilding);
			#endregion 可被攻击的建筑
			listElementCount -= 1;
			element.Recycle();
		}
		#endregion 增删元素

		#region frame
		/// <summary>
		/// Sealed frames waiting to run, oldest first. Each frame's index is one more than the one
		/// before it.
		/// </summary>
		public List<LogicFrame> listFrame { get; private set; }
		public int frameIndex { get; private set; }
		/// <summary>
		/// 即当前tick帧中的时间
		/// </summary>
		public int frameTime { get { return frameIndex * lOGIC_FRAME_DELTA; } }
		public static readonly int lOGIC_FRAME_DELTA = 50;
		/// <summary>
		/// How many sealed frames are ahead of the current one. If frames up to index 12 are queued
		/// and frameIndex is 9, this is 3.
		/// </summary>
		public int heapFrameCount
		{
			get
			{
				if (listFrame.Count == 0)
					return 0;
				var newestFrame = listFrame[listFrame.Count - 1];
				return (newestFrame.index - frameIndex);
			}
		}
		/// <summary>
		/// frameIndex −1 and newFrame index 0 line up, so the first GoNextFrame applies the first
		/// sealed frame.
		/// </summary>
		void InitFrame(int capacity)
		{
			frameIndex = -1;
			listFrame = new List<LogicFrame>(capacity);
			newFrame = LogicFrame.Create();
			newFrameIndex = 0;
			newFrame.index = newFrameIndex;
		}
		int newFrameIndex = 0;
		/// <summary>
		/// Render time left before the next frame is sealed.
		/// </summary>
		float waitFrameDelta = 0;
		//
		public LogicFrame newFrame;
		/// <summary>
		/// Seals at most one frame per call. Worked case: with waitFrameDelta 0 and delta 0.02, the
		/// value goes to −0.02, then +0.05 gives 0.03 and a frame is sealed. The next two calls
		/// give 0.01 and return, then −0.01 seals again.
		/// </summary>
		public void Tick(float delta)
		{
			waitFrameDelta -= delta;
			if (waitFrameDelta > 0f)
				return;
			

			waitFrameDelta += lOGIC_FRAME_DELTA * UNIT_RENDER_PER_LOGIC;
			// The clamp stops a long delta from building up a debt. A 0.12 delta seals one frame
			// and leaves 0 rather than −0.07.
			waitFrameDelta = waitFrameDelta < 0 ? 0 : waitFrameDelta;
			// 添加随机
			newFrame.random = UnityEngine.Random.Range(0, UNIT_LOGIC_PER_RENDER);
			listFrame.Add(newFrame);
			newFrame = LogicFrame.Create();
			newFrameIndex += 1;
			newFrame.index = newFrameIndex;
		}

		public bool breakFrameLoop;
		/// <summary>
		/// Needs at least one sealed frame and a non-null self. Summons and skill cooldowns advance
		/// before any element ticks. becauseHeap frames skip interaction and timers.
		/// </summary>
		public void GoNextFrame(bool becauseHeap)
		{
			if (listFrame.Count == 0)
				return;
			//
			++frameIndex;
			lastFrameHasAddRemove = false;
			TickSummon(lOGIC_FRAME_DELTA);
			TickSkillCD(lOGIC_FRAME_DELTA);
			var selfPos = self.pos;
			for (int i = 0; i < listElementCount; i++) //第一遍筛选需要tick的
			{
				var ele = listElement[i];
				// Elements with farawayCancelTick tick only within 60000 units of the player. The
				// bound is squared as a long, because 3.6e9 does not fit in an int.
				ele.tickThisFrame = !ele.farawayCancelTick
					|| (ele.pos - selfPos).sqrMagnitudeLong <= 60000L * 60000L;
				if (ele.tickThisFrame)
					ele.TickFirst(lOGIC_FRAME_DELTA);
			}
			// The head frame's inputs are applied only when its index equals the new frameIndex. A
			// head index ahead of frameIndex stays queued.
			var frame = listFrame[0];
			if (frame.index == frameIndex)
			{
				listFrame.RemoveAt(0);
				frame.Apply();
				frame.Recycle();
				LogicFrame.listCache.Add(frame);
			}
			else if (frame.index < frameIndex)
			{ //不应该出现的情况
				Debug.LogError("frame index error:frame.index=" + frame.index + ",frameIndex=" + frameIndex);
			}
			breakFrameLoop = false;
			// An element flagged during this pass is removed right away. The index steps back so
			// the next element is not skipped.
			for (int i = 0; i < listElementCount; i++) //第二遍才是实际tick
			{
				var ele = listElement[i];
				if (!ele.tickThisFrame)
					continue;
				if (!ele.needRemove)
					ele.Tick(lOGIC_FRAME_DELTA);
				// Any element may set breakFrameLoop to end the pass early. The breaking element
				// is then not removed in this frame.
				if (breakFrameLoop)
					break;
				if (ele.needRemove)
				{
					RemoveElementAt(i);
					i -= 1;
				}
			}

			if (!becauseHeap)
			{
				FlushInteraction();
				//通用信息更新
				if (mapGroupMission == 3 && stayLevelTime > 0)
					stayLevelTime -= lOGIC_FRAME_DELTA;
				// Play time counts only while the player is alive and the group is not passed.
				// endlessRemainTime counts down and is floored at 0.
				if (self.GetAttr(AttrType.HP) > 0 && !hasPassGroup) //当前组关是生命状态且不是已通关情况下才计算游玩时间
					dpl.mapGroupUseTime += lOGIC_FRAME_DELTA;
				dpl.endlessRemainTime -= lOGIC_FRAME_DELTA;
				dpl.endlessRemainTime = dpl.endlessRemainTime < 0 ? 0 : dpl.endlessRemainTime;
				dpl.stayGameFrame++;
			}
		}
		/// <summary>
		/// Returns all queued frames to LogicFrame.listCache and rewinds indices to the state
		/// InitFrame creates, reusing the pending newFrame.
		/// </summary>
		public void ResetFrame()
		{
			hasInit = false;
			if (listFrame.Count > 0)
			{
				for (int i = 0; i < listFrame.Count; i++)
					listFrame[i].Recycle();
				LogicFrame.listCache.AddRange(listFrame);
				listFrame.Clear();
			}
			frameIndex = -1;
			newFrameIndex = 0;
			newFrame.Recycle();
			newFrame.index = newFrameIndex;
		}
		#endregion
		/// <summary>
		/// The player data pool, cached once when the scene is constructed.
		/// </summary>
		DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;

		#region 地图信息
		public int mapId;
		public int mapGroupMission;
		public int mapGroupMissionParam;
		public int linkMap1;
		public int linkMap2;
		public int willLinkMap;

		#region 怪物难度等级，生成怪物时使用
		public int roleLvMin;
		public int roleLvMax;
		/// <summary>
		/// Read from Cfgglobal on the first call and kept for later calls.
		/// </summary>
		static int[] MAP_ROLE_LEVEL;
		static int[] WORLD_LEVEL;
		/// <summary>
		/// Sets the monster level range from the current map type. Types 2–5 with a valid map index
		/// use MAP_ROLE_LEVEL, type 6 uses the endless table for the layer, and type 1 fixes both
		/// to 1. Other types, or a negative index, leave the previous range unchanged.
		/// </summary>
		public void InitMonsterLevelRange()
		{
			var cfg = Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId);
			int mapIndex = SingletonDataPool<DplPlayer>.Instance.GetMapIndex();
			if (MAP_ROLE_LEVEL == null)
				MAP_ROLE_LEVEL = Cfgglobal.GetIntArray("MAP_ROLE_LEVEL");
			if (WORLD_LEVEL == null)
				WORLD_LEVEL = Cfgglobal.GetIntArray("WORLD_LEVEL");
			switch (cfg.type)
			{
				case 2: //支线
				case 3: //主线
				case 4: //教学
				case 5: //boss
					if (mapIndex >= 0)
					{
						var d = SingletonDataPool<DplPlayer>.Instance;
						var arrLevel = MAP_ROLE_LEVEL;
						// With bt_world_level 1 or below the offset is 0. Otherwise it is
						// WORLD_LEVEL[bt_world_level − 2].
						var worldOffset = d.bt_world_level <= 1 ? 0 : WORLD_LEVEL[SingletonDataPool<DplPlayer>.Instance.bt_world_level - 2];// 世界等级偏移值，bt_world_level在2-50之间
						int playerLevel = self.level;
						// Each map index reads four values from baseIndex: a base level, a cap, a
						// min offset and a max offset. When baseIndex runs past the array, the
						// last four entries are used. Worked case: values 10, 15, 2, 5 with player
						// level 12 give base min(12, 15) = 12, so the range is 14 to 17 before the
						// world offset.
						int baseIndex = mapIndex * d.configBit;
						int viceDifficultBase = baseIndex > arrLevel.Length - 1
							? arrLevel[arrLevel.Length - 4] : arrLevel[baseIndex];
						int minSelectLevel = baseIndex + 1 > arrLevel.Length - 1
							? arrLevel[arrLevel.Length - 3] : arrLevel[baseIndex + 1];
						int finalDifficultBase = playerLevel > viceDifficultBase
							? Mathf.Min(playerLevel, minSelectLevel) : viceDifficultBase;
						roleLvMin = finalDifficultBase + (baseIndex + 2 > arrLevel.Length - 1
							? arrLevel[arrLevel.Length - 2] : arrLevel[baseIndex + 2]);
						roleLvMax = finalDifficultBase + (baseIndex + 3 > arrLevel.Length - 1
							? arrLevel[arrLevel.Length - 1] : arrLevel[baseIndex + 3]);
						// A minimum below 1 becomes 1 without the world offset, and a maximum
						// below the minimum becomes the minimum.
						roleLvMin = roleLvMin < 1 ? 1 : roleLvMin + worldOffset;
						roleLvMax = roleLvMax < roleLvMin ? roleLvMin : roleLvMax + worldOffset;
						return;
					}
					break;
				case 6:
				{
					var arrSel = SingletonDataPool<DplPlayer>.Instance.endlessType == 0
						? Cfgglobal.ENDLESS_MAP_LEVEL : Cfgglobal.ENDLESS2_MAP_LEVEL;
					int layerIndex = SingletonDataPool<DplPlayer>.Instance.endlessLayer;
					// Layers beyond the table reuse its last entry.
					layerIndex = layerIndex >= arrSel.Length ? arrSel.Length - 1 : layerIndex;
					roleLvMax = roleLvMin = arrSel[layerIndex];
					break;
				}
				case 1: //营地
					roleLvMin = roleLvMax = 1;
					break;
			}
		}
		#endregion
		#endregion 地图信息
		#region 生成元素
		/// <summary>
		/// Dispatches on the map element's type, 1 to 5. Any other type creates nothing.
		/// </summary>
		public void GenElements(Cfgmap_element cfg, Vector3 worldPos)
		{
			if (cfg.type == 1)
				GenRole(cfg, worldPos);
			else if (cfg.type == 2)
				GenBuilding(cfg, worldPos);
			else if (cfg.type == 3)
				GenTrap(cfg, worldPos);
			else if (cfg.type == 4)
				GenItem(cfg, worldPos);
			else if (cfg.type == 5)
				GenCinemaTrigger(cfg, worldPos);
		}
		/// <summary>
		/// Picks one role id at random from ele_id. With min 5 and max 8 the level is 5 + r % 4, so
		/// 5 to 8 inclusive.
		/// </summary>
		void GenRole(Cfgmap_element cfg, Vector3 worldPos)
		{ //不满足条件时，随机选择
			int arrRoleIndex = UnityEngine.Random.Range(0, UNIT_LOGIC_PER_RENDER) % cfg.ele_id.Length;
			var cfgRole = Cfgrole.Get(cfg.ele_id[arrRoleIndex]);
			if (cfgRole == null)
				return;
			LgcMonster role = BaseLgcElement.Create<LgcMonster>();
			role.id = DplPlayer.uniqueIdGen;
			role.mapElementId = cfg.id;
			VInt2 lgcPos = role.bornPos = role.pos = new VInt2(worldPos);
			if (!string.IsNullOrEmpty(cfg.camera_param))
				role.cameraZoomId = Singleton<CameraMgr>.Instance.createZoomTrigger(cfg.camera_param, role.pos);
			//
			int roleLv = (roleLvMax > roleLvMin) ? (roleLvMin
				+ UnityEngine.Random.Range(0, UNIT_LOGIC_PER_RENDER) % (roleLvMax - roleLvMin + 1)) : roleLvMin;
			role.InitFromCfg(cfgRole.id, roleLv); //必须在AddElement前，否则因碰到单位时死的情况dictElement会有null
			// A ground monster is dropped up to 25000 units and placed where the cast first hits.
			// With no hit it keeps its spawn point.
			if (!role.isFlyActor)//对于非飞行怪检测下生成位置碰撞
			{
				VInt2 newPos = role.pos + VInt2.down * 25 * 1000;
				if (Singleton<MapManager>.Instance.CheckCollide(role.pos, role.collideRect, newPos, out newPos)) //生成位置有碰撞
				{
					lgcPos = role.bornPos = role.pos = newPos;
				}
			}
			AddElement(role);
		}
		/// <summary>
		/// Decorations go only to the render scene. Elevators and moving platforms wait in paired
		/// buffers for GenElevator and GenMovePlatform. Any other listed building type is created
		/// and added, and unknown types are dropped.
		/// </summary>
		void GenBuilding(Cfgmap_element cfg, Vector3 worldPos)
		{
			int arrBuildIndex = cfg.ele_id.Length;
			int roleID = arrBuildIndex == 1
				? cfg.ele_id[0] : cfg.ele_id[Random.Range(0, UNIT_LOGIC_PER_RENDER) % arrBuildIndex];
			Cfgbuilding cfgBuild = Cfgbuilding.Get(roleID);
			if (cfgBuild.type == (int)BUILDING_TYPE.DECORATE)
			{
				if (cfgBuild.param == 1 && !listHideDecorate.Contains(cfg.id))
					listHideDecorate.Add(cfg.id);
				Singleton<RenderScene>.Instance.AddDecorate(cfg.id, cfgBuild.mount, worldPos);
			}
			else if (cfgBuild.type == (int)BUILDING_TYPE.LOGIC_ELEVATOR)
			{//电梯需两两匹配
				listWaitElevator.Add(cfgBuild);
				listWaitElevatorPos.Add(worldPos);
				listWaitElevatorId.Add(cfg.id);
			}
			else if (cfgBuild.type == (int)BUILDING_TYPE.MOVE_PLATFORM)
			{
				listWaitMovePlatform.Add(cfgBuild);
				listWaitMovePlatformPos.Add(worldPos);
				listWaitMovePlatformId.Add(cfg.id);
			}
			else
			{
				BaseLgcElement building = null;
				switch (cfgBuild.type)
				{
					case (int)BUILDING_TYPE.LOGIC_PASS:
					case (int)BUILDING_TYPE.RETURN_CHECKPOINT:
					{
						var portal = BaseLgcElement.Create<LgcPortal>();
						building = portal;
					}
					break;
					case (int)BUILDING_TYPE.ELEVATOR_SWITCH:
						building = BaseLgcElement.Create<LgcElevatorSwitch>();
						break;
					case (int)BUILDING_TYPE.TELEPORTER:
						building = BaseLgcElement.Create<LgcTeleporter>();
						break;
					case (int)BUILDING_TYPE.DOOR:
					case (int)BUILDING_TYPE.LOGIC_BLOCK:
						building = BaseLgcElement.Create<LgcDoor>();
						break;
					case (int)BUILDING_TYPE.TRANSFER:
						building = BaseLgcElement.Create<LgcTransfer>();
						break;
					case (int)BUILDING_TYPE.SOUL_TREE:
						building = BaseLgcElement.Create<LgcSoulTree>();
						break;
					case (int)BUILDING_TYPE.BOX:
						building = BaseLgcElement.Create<LgcBox>();
						break;
					case (int)BUILDING_TYPE.DOOR_SWITCH:
						building = BaseLgcElement.Create<LgcDoorSwitch>();
						break;
					case (int)BUILDING_TYPE.PART_MOVE_PLATFORM:
					case (int)BUILDING_TYPE.ORBIT_MOVE_PLATFORM:
						building = BaseLgcElement.Create<LgcMovePlatform>();
						break;
					case (int)BUILDING_TYPE.SUPPLY_PLATFORM:
						building = BaseLgcElement.Create<LgcSupplyPlatform>();
						break;
					case (int)BUILDING_TYPE.TRAP_SWITCH:
						building = BaseLgcElement.Create<LgcTrapSwitch>();
						break;
				}
				if (building == null)
					return;
				building.id = DplPlayer.uniqueIdGen;
				building.mapElementId = cfg.id;
				building.pos = new VInt2(worldPos);
				if (!string.IsNullOrEmpty(cfg.camera_param))
					building.cameraZoomId = Singleton<CameraMgr>.Instance.createZoomTrigger(cfg.camera_param, building.pos);
				// LOGIC_PASS buildings initialise with 0 as the second argument, and all others
				// with 1.
				building.InitFromCfg(roleID, cfgBuild.type == (int)BUILDING_TYPE.LOGIC_PASS ? 0 : 1);
				AddElement(building);
			}
		}

		/// <summary>
		/// Traps always face right. The trap id is picked at random when ele_id has more than one
		/// entry.
		/// </summary>
		void GenTrap(Cfgmap_element cfg, Vector3 worldPos)
		{
			int arrBuildIndex = cfg.ele_id.Length;
			int roleID = arrBuildIndex == 1
				? cfg.ele_id[0] : cfg.ele_id[Random.Range(0, UNIT_LOGIC_PER_RENDER) % arrBuildIndex];
			BaseLgcElement trap = BaseLgcElement.Create<LgcTrap>();
			trap.id = DplPlayer.uniqueIdGen;
			trap.mapElementId = cfg.id;
			trap.faceRight = true;
			trap.pos = new VInt2(worldPos);
			if (!string.IsNullOrEmpty(cfg.camera_param))
				trap.cameraZoomId = Singleton<CameraMgr>.Instance.createZoomTrigger(cfg.camera_param, trap.pos);
			trap.InitFromCfg(roleID, 0);
			AddElement(trap);
		}
		void GenItem(Cfgmap_element cfg, Vector3 worldPos)
		{
			int arrBuildIndex = cfg.ele_id.Length;
			int roleID = arrBuildIndex == 1
				? cfg.ele_id[0] : cfg.ele_id[Random.Range(0, UNIT_LOGIC_PER_RENDER) % arrBuildIndex];
			// With item_check 1, an item the player already holds is not spawned. Its pick events
			// are fired instead.
			if (cfg.item_check == 1 && SingletonDataPool<DplPlayer>.Instance.HasItem(roleID))
			{
				var cfgItem = Cfgitem.Get(roleID);     // 获取物品配置
				if (cfgItem == null)
					return;
				for (int i = 0; i < cfgItem.pick_event.Length; i++)
				{        // 遍历物品拾取事件
					SingletonDataPool<DplPlayer>.Instance.AddEvent(cfgItem.pick_event[i]); // 添加事件到玩家信息
				}
				return;
			}
			LgcItem item = BaseLgcElement.Create<LgcItem>();
			item.id = DplPlayer.uniqueIdGen;
			item.mapElementId = cfg.id;
			// item_hide 1 spawns the item hidden, and AutoInteractionEle then ignores it.
			item.hide = cfg.item_hide == 1;
			item.pos = new VInt2(worldPos);
			if (!string.IsNullOrEmpty(cfg.camera_param))
				item.cameraZoomId = Singleton<CameraMgr>.Instance.createZoomTrigger(cfg.camera_param, item.pos);
			item.InitFromCfg(roleID, 1);
			AddElement(item);
		}
		/// <summary>
		/// Always uses the first ele_id. It is skipped under item_check 1 when the player already
		/// holds that id.
		/// </summary>
		void GenCinemaTrigger(Cfgmap_element cfg, Vector3 worldPos)
		{
			int roleID = cfg.ele_id[0];
			if (cfg.item_check == 1 && SingletonDataPool<DplPlayer>.Instance.HasItem(roleID))
				return;
			var trigger = BaseLgcElement.Create<LgcSceneTrigger>();
			trigger.id = DplPlayer.uniqueIdGen;
			trigger.mapElementId = cfg.id;
			trigger.pos = new VInt2(worldPos);
			trigger.InitFromCfg(roleID, 1);
			AddElement(trigger);
		}

		#region 两个一组的元素
		/// <summary>
		/// Parallel buffers: the same index refers to the same map element across the three lists.
		/// </summary>
		List<Cfgbuilding> listWaitElevator = new List<Cfgbuilding>();
		List<Vector3> listWaitElevatorPos = new List<Vector3>();
		List<int> listWaitElevatorId = new List<int>();
		List<int> listHasGenElevator = new List<int>();
		/// <summary>
		/// Pairs the first two buffered entries with the same building id. The higher one becomes
		/// the upper stop, and param 0 starts the lift at the lower stop. An id seen only once
		/// makes no elevator, and a third entry is skipped through listHasGenElevator.
		/// </summary>
		public void GenElevator()
		{
			for (int i = 0; i < listWaitElevator.Count; i++)
			{
				var eleCfg = listWaitElevator[i];
				if (listHasGenElevator.Contains(eleCfg.id))
					continue;
				for (int j = i + 1; j < listWaitElevator.Count; j++)
				{
					if (listWaitElevator[j].id != eleCfg.id)
						continue;
					listHasGenElevator.Add(eleCfg.id);
					var pos1 = new VInt2(listWaitElevatorPos[i]);
					var pos2 = new VInt2(listWaitElevatorPos[j]);
					var posUpper = pos1.y > pos2.y ? pos1 : pos2;
					var posLower = pos1.y > pos2.y ? pos2 : pos1;
					var lift = BaseLgcElement.Create<LgcElevator>();
					lift.id = DplPlayer.uniqueIdGen;
					// The lift takes the map element id of the second entry in the pair.
					lift.mapElementId = listWaitElevatorId[j];
					lift.pos = eleCfg.param == 0 ? posLower : posUpper;
					lift.InitFromCfg(eleCfg.id, 1);
					lift.SetEndPoint(posLower, posUpper);
					AddElement(lift);
					break;
				}
			}
			listWaitElevator.Clear();
			listWaitElevatorPos.Clear();
			listWaitElevatorId.Clear();
			listHasGenElevator.Clear();
		}
		List<Cfgbuilding> listWaitMovePlatform = new List<Cfgbuilding>();
		List<Vector3> listWaitMovePlatformPos = new List<Vector3>();
		List<int> listWaitMovePlatformId = new List<int>();
		List<int> listHasGenMovePlatform = new List<int>();
		/// <summary>
		/// Pairs entries the same way, but an unpaired entry still makes a platform whose two
		/// points are equal. The platform takes the first entry's map element id.
		/// </summary>
		public void GenMovePlatform()
		{
			for (int i = 0; i < listWaitMovePlatform.Count; i++)
			{
				var platCfg = listWaitMovePlatform[i];
				if (listHasGenMovePlatform.Contains(platCfg.id))
					continue;
				int pairIndex = -1;
				for (int j = i + 1; j < listWaitMovePlatform.Count; j++)
				{
					if (listWaitMovePlatform[j].id != platCfg.id)
						continue;
					pairIndex = j;
					break;
				}
				listHasGenMovePlatform.Add(platCfg.id);
				var pos1 = new VInt2(listWaitMovePlatformPos[i]);
				var pos2 = pairIndex == -1 ? pos1 : new VInt2(listWaitMovePlatformPos[pairIndex]);
				var plat = BaseLgcElement.Create<LgcMovePlatform>();
				plat.id = DplPlayer.uniqueIdGen;
				plat.mapElementId = listWaitMovePlatformId[i];
				plat.pos = pos1;
				plat.SetPoint(pos1, pos2);
				plat.InitFromCfg(platCfg.id, 1);
				AddElement(plat);
			}
			listWaitMovePlatform.Clear();
			listWaitMovePlatformPos.Clear();
			listWaitMovePlatformId.Clear();
			listHasGenMovePlatform.Clear();
		}
		#endregion 两个一组的元素
		#endregion 生成元素

		#region 交互
		int interactionDelta;
		public int interactionEle;
		int lastSwitch;
		/// <summary>
		/// Auto-talk and item checks run every frame. Switch handling and the nearest-interactable
		/// search run only when the countdown reaches 0, which is one frame in five.
		/// </summary>
		void FlushInteraction()
		{
			//更新靠近交互物
			FlushAutoTalkNpc();
			interactionDelta--;
			AutoInteractionEle(interactionDelta > 0);
			if (interactionDelta <= 0)
			{
				interactionDelta = 5;
				FlushInteractionEle();
			}
		}

		/// <summary>
		/// At most five nearby NPCs are tracked.
		/// </summary>
		int[] arrAutoTalkNpcCheck = new int[5];
		public List<int> listAutoTalkNpc = new List<int>(5);
		public List<int> listAutoTalkNpcSid = new List<int>(5);
		/// <summary>
		/// Runs only while the player is moving, idle or using a skill. It flags a task auto-talk
		/// check when the set of nearby interactable monsters changes in members or size; a change
		/// of order alone does not trigger it.
		/// </summary>
		void FlushAutoTalkNpc()
		{
			if (!(self.currBehavior is BhvMove || self.currBehavior is BhvIdle || self.currBehavior is BhvUseSkill))
				return;
			var pos = self.pos;
			Array.Clear(arrAutoTalkNpcCheck, 0, 5);
			bool havDiff = false;
			int num = 0;
			for (int i = 0; i < listMonster.Count && num < 5; i++)
			{
				var mon = listMonster[i];
				if (!mon.canInteract)
					continue;
				if ((mon.pos - pos).sqrMagnitudeLong > Cfgglobal.sqrAUTO_TALK_DISTANCE)
					continue;
				arrAutoTalkNpcCheck[num] = mon.id;
				havDiff |= !listAutoTalkNpc.Contains(mon.id);
				num++;
			}
			havDiff |= !(listAutoTalkNpc.Count == num);
			if (havDiff)
			{
				listAutoTalkNpc.Clear();
				listAutoTalkNpcSid.Clear();
				for (int i = 0; i < num; i++)
				{
					listAutoTalkNpc.Add(arrAutoTalkNpcCheck[i]);
					var ele = GetElement(arrAutoTalkNpcCheck[i]);
					listAutoTalkNpcSid.Add(ele.sid);
				}
				SingletonDataPool<DplPlayer>.Instance.needCheckTaskAutoTalk = true;
			}
		}

		// 检查最近的可交互元素
		void FlushInteractionEle()
		{
			VInt2 selfPos = self.pos;
			int eleId = 0;
			long dis = long.MaxValue;
			int inteType = 0;
			for (int i = 0; i < listElement.Count; i++)
			{
				var ele = listElement[i];
				if (!ele.canInteract)
					continue;
				long eleDis = (ele.pos - self.pos).sqrMagnitudeLong;
				int interactionType = ele.EType == ElementType.Item ? 3
					: (ele.EType == ElementType.Portal ? 2 : 1);
				long offset = inteType < interactionType
					? -1000 * 1000 * 2 : (inteType > interactionType ? 1000 * 1000 * 2 : 0);
				if (eleDis + offset >= dis)
					continue;
				// The raw distance is stored, not the biased one, so later candidates are compared
				// against the true distance.
				dis = eleDis;
				eleId = ele.id;
				inteType = interactionType;
			}

			if (eleId != 0)
			{
				var element = GetElement(eleId);
				VInt2 elePos = element.pos;
				// The horizontal gap is measured between edges. Centres 3000 apart with widths
				// 1000 and 800 give 3000 − 900 = 2100, which is over 2000, so the pick is dropped.
				int lenX = Mathf.Abs(elePos.x - selfPos.x) - (element.collideRect.x + self.collideRect.x) / 2;
				int lenY = Mathf.Abs(elePos.y - selfPos.y);
				if (lenX > 2000 || lenY > 2000)
				{
					eleId = 0;
				}
			}
			if (eleId == interactionEle)
				return;
			// When nothing qualifies now, the previous target is kept if it is still interactable
			// and within the same 2000 limits.
			if (eleId == 0 && interactionEle != 0)
			{
				eleId = interactionEle;
				var element = GetElement(eleId);
				if (element == null || element.canInteract == false)
				{
					eleId = 0;
				}
				else
				{
					VInt2 elePos = element.pos;
					int lenX = Mathf.Abs(elePos.x - selfPos.x) - (element.collideRect.x + self.collideRect.x) / 2;
					int lenY = Mathf.Abs(elePos.y - selfPos.y);
					if (lenX > 2000 || lenY > 2000)
					{
						eleId = 0;
					}
				}
			}

			// The change event fires only when the chosen id actually differs.
			if (interactionEle != eleId)
			{
				interactionEle = eleId;
				EventCenter.Dispatch_onInteractionEleChange(interactionEle);
			}
		}
		// 更新拨杆和拾取物
		void AutoInteractionEle(bool onlyItem)
		{
			VInt2 selfPos = self.pos;
			int selfPosLeftX = selfPos.x - self.collideRect.x / 2;
			int selfPosRightX = selfPos.x + self.collideRect.x / 2;
			VInt2 selfPosCheck = selfPos + VInt2.up * self.collideRect.y / 2;
			//退出互动
			int lastSw = lastSwitch;
			if (lastSwitch != 0 && !onlyItem)
			{
				var lastSwitchEle = GetElement(lastSwitch);
				if (lastSwitchEle == null || selfPos.y < lastSwitchEle.pos.y - UNIT_LOGIC_PER_RENDER
					|| selfPos.y > lastSwitchEle.pos.y + UNIT_LOGIC_PER_RENDER)
				{
					lastSwitch = 0;
				}
				else
				{
					int switchWidth = lastSwitchEle.collideRect.x / 2;
					if (selfPosRightX < lastSwitchEle.pos.x - switchWidth || selfPosLeftX > lastSwitchEle.pos.x + switchWidth)
					{
						lastSwitch = 0;
					}
				}
				if (lastSwitch == 0)
				{
					var loseInteractionInput = LogicInput.Create();
					loseInteractionInput.elementId = lastSw;
					loseInteractionInput.type = InputType.LOSE_INTERACTION;
					newFrame.AddInput(loseInteractionInput);
				}
				//退出和拨杆的交互
			}

			int targetEle = 0;
			//查找交互元素，可能是电梯开关，门开关，或者是物品
			for (int i = 0; i < listElement.Count; i++)
			{
				var ele = listElement[i];
				if (ele.EType == ElementType.ElevatorSwitch || ele.EType == ElementType.DoorSwitch)
				{
					if (onlyItem || targetEle != 0 || (ele as BaseLgcBuilding).canInteract
						|| selfPos.y < ele.pos.y - UNIT_LOGIC_PER_RENDER
						|| selfPos.y > ele.pos.y + UNIT_LOGIC_PER_RENDER)
						continue;
					int switchWidth = ele.collideRect.x / 2;
					if (selfPosRightX < ele.pos.x - switchWidth || selfPosLeftX > ele.pos.x + switchWidth)
						continue;
					targetEle = ele.id;
					if (targetEle != lastSwitch)
					{
						if (lastSwitch != 0)
						{
							var loseInteractionInput = LogicInput.Create();
							loseInteractionInput.elementId = lastSwitch;
							loseInteractionInput.type = InputType.LOSE_INTERACTION;
							newFrame.AddInput(loseInteractionInput);
						}
						lastSwitch = targetEle;
						var interactionInput = LogicInput.Create();
						interactionInput.elementId = lastSwitch;
						interactionInput.type = InputType.INTERACTION;
						newFrame.AddInput(interactionInput);
					}
					continue;
				}
				if (ele.EType == ElementType.Item)
				{
					LgcItem item = ele as LgcItem;
					if (item.isDroping || item.hide)
						continue;
					var deel = item.cfgitem.type == (int)ItemType.EQUIP
						? SingletonDataPool<DplPlayer>.Instance.getDeelWayByEquipQuality(item.cfgitem.quality) : DEEL_EQUIP.SHOW_TIPS;
					if (item.cfgitem.pick == 0 && deel == DEEL_EQUIP.SHOW_TIPS)
						continue;
					var itempos = item.pos;
					int dir = itempos.x - selfPosCheck.x;
					// Items count only within 1800 units of the player's mid-height on both axes.
					if (dir > 1800 || dir < -1800)              // 不在横向范围内
						continue;
					dir = itempos.y - selfPosCheck.y;
					if (dir > 1800 || dir < -1800)              // 不在纵向范围内
						continue;

					if (item.cfgitem.pick == (int)ITEM_PICKUP.INTERACION)
					{
						var interactionInput = LogicInput.Create();
						interactionInput.elementId = ele.id;
						interactionInput.type = InputType.INTERACTION;
						newFrame.AddInput(interactionInput);
						// An INTERACION-pickup item of PERSON type ends the whole scan after its
						// input is queued.
						if (item.cfgitem.type == (int)ItemType.PERSON)
						{
							return;
						}
						continue;
					}
					// param −1 with INTERACTION means sell and −2 means destroy. Pick and mark
					// also send −1.
					switch (deel)
					{
						case DEEL_EQUIP.QUICKLY_PICK_UP: //拾取
							{
								var interactionInput = LogicInput.Create();
								interactionInput.elementId = ele.id;
								interactionInput.type = InputType.PICK;
								interactionInput.param = -1;
								Singleton<LogicScene>.Instance.newFrame.AddInput(interactionInput);
							}
							break;
						case DEEL_EQUIP.QUICKLY_MARK: //标记
							{
								var interactionInput = LogicInput.Create();
								interactionInput.elementId = ele.id;
								interactionInput.type = InputType.MARK_EQUIP;
								interactionInput.param = -1;
								Singleton<LogicScene>.Instance.newFrame.AddInput(interactionInput);
							}
							break;
						case DEEL_EQUIP.QUICKLY_SELL: //出售
							{
								var interactionInput = LogicInput.Create();
								interactionInput.elementId = ele.id;
								interactionInput.type = InputType.INTERACTION;
								interactionInput.param = -1;
								Singleton<LogicScene>.Instance.newFrame.AddInput(interactionInput);
							}
							break;
						case DEEL_EQUIP.QUICKLY_DESTROY: //分解
							{
								var interactionInput = LogicInput.Create();
								interactionInput.elementId = ele.id;
								interactionInput.type = InputType.INTERACTION;
								interactionInput.param = -2;
								Singleton<LogicScene>.Instance.newFrame.AddInput(interactionInput);
							}
							break;
					}
					continue;
				}
			}
		}
		#endregion 交互
		
		#region #选关数据
		public int hasKillMonsterNum;
		public int stayLevelTime;
		public bool hasPassGroup;
		/// <summary>
		/// Sets mission data from the map config. Link targets are chosen from cfg.link: none, the
		/// single link, or two random unvisited maps. willLinkMap is set only when fewer than two
		/// were found. Picked-item records are recycled, and revive and replace data are rebuilt.
		/// </summary>
		public void InitMapData(int mapId)
		{
			this.mapId = mapId;
			var cfg = Cfgmap.Get(mapId);
			mapGroupMission = cfg.mission;
			mapGroupMissionParam = cfg.mission_param;
			linkMap1 = linkMap2 = willLinkMap = 0;
			if (cfg.link.Length == 0)
			{
				//没有连接地图可以直接隔断
			}
			else if(cfg.link.Length == 1)
			{
				linkMap1 = willLinkMap = cfg.link[0];
			}
			else
			{
				GetNextEnterMap(cfg.link, out linkMap1, out linkMap2);
				if (linkMap2 == 0)
				{
					if (linkMap1 == 0)
						willLinkMap = 171101; //上对军火时，自动表示赶往镇中心
					else
						willLinkMap = linkMap1;
				}
			}
			AbsItem.listCache.AddRange(listMapPickedItem);
			listMapPickedItem.Clear();

			hasKillMonsterNum = 0;
			if (cfg.mission == 3)
				stayLevelTime = cfg.mission_param;
			Array.Clear(arrReviveTime, 0, arrReviveTime.Length);
			hasPassGroup = false;
			InitReplace();
		}
		/// <summary>
		/// 进入即为下轮可进入地图
		/// </summary>
		/// <param name="map1"></param>
		/// <param name="map2"></param>
		public void GetNextEnterMap(int[] arr, out int map1, out int map2)
		{
			map1 = map2 = 0;
			List<int> checkd = new List<int>();
			var route = SingletonDataPool<DplPlayer>.Instance.listMapRoute;
			while (map1 == 0 || map2 == 0)
			{
				int index = UnityEngine.Random.Range(0, UNIT_LOGIC_PER_RENDER) % arr.Length;
				while (checkd.Contains(index))
				{
					index += 1;
					index = index >= arr.Length ? 0 : index;
				}
				int mapId = arr[index];
				if (!route.Contains(mapId))
				{
					if (map1 == 0)
						map1 = mapId;
					else
						map2 = mapId;
				}
				checkd.Add(index);
				if (checkd.Count >= arr.Length)
					break;
			}
		}
		#endregion
		#region 变化
		/// <summary>
		/// For mission 2, maps a spawn point id to the id that replaces it.
		/// </summary>
		public Dictionary<int, int> dictEleReplace = new Dictionary<int, int>();
		/// <summary>
		/// For other non-zero missions, holds up to four revive times, one per role type.
		/// </summary>
		public int[] arrReviveTime = new int[4];
		/// <summary>
		/// mission_replace is read as id pairs for mission 2, and as up to four revive times for
		/// any other non-zero mission.
		/// </summary>
		void InitReplace()
		{
			var cfg = Cfgmap.Get(mapId);
			dictEleReplace.Clear();
			if (cfg.mission == 2)
			{ //替代信息为:怪点id,替代id
				for (int j = 0; j < cfg.mission_replace.Length; j += 2)
					dictEleReplace.Add(cfg.mission_replace[j], cfg.mission_replace[j + 1]);
			}
			else if (cfg.mission != 0)
			{ //小副本，替代信息为角色类型对应的刷新时间
				for (int i = 0; i < cfg.mission_replace.Length && i < 4; i++)
				{
					arrReviveTime[i] = cfg.mission_replace[i];
				}
			}
		}
		#endregion 变化

		#region 拾取物
		/// <summary>
		/// Items picked up on this map. InitMapData returns them to AbsItem.listCache.
		/// </summary>
		public List<AbsItem> listMapPickedItem = new List<AbsItem>();
		/// <summary>
		/// Returns false and changes nothing for items with overlay 1, or when no entry with the
		/// same sid exists. Otherwise it adds the count to that entry.
		/// </summary>
		public bool AddPickedItemNum(AbsItem item)
		{
			// 可叠加物品
			if (item.cfg.overlay == 1)
				return false;
			// 查找当前数量
			for (int i = 0; i < listMapPickedItem.Count; i++)
			{
				if (listMapPickedItem[i].sid != item.sid)
					continue;
				listMapPickedItem[i].count += item.count;
				return true;
			}
			return false;
		}
		#endregion 拾取物

		#region 刷怪
		/// <summary>
		/// Only kill-count missions count kills, and cfg.type 7 monsters are never counted.
		/// </summary>
		public void ReportMonsterDead(LgcMonster monster)
		{
			if (mapGroupMission == (int)MAP_GROUP_MISSION.KILL_MONSTER_COUNT && monster.cfg.type != 7)
				hasKillMonsterNum += 1;
		}
		/// <summary>
		/// Once passed, the group stays passed until InitMapData or DeserializeProto resets the
		/// flag. A pass on map type 6 adds ENDLESS_MAP_TIME[2] for boss maps or [1] otherwise,
		/// times 1000, capped at [0] times 1000. With 300, 60 and 120 that adds 60000, capped at
		/// 300000.
		/// </summary>
		public void CheckPassGroup()
		{
			if (hasPassGroup || mapGroupMission == (int)MAP_GROUP_MISSION.NO_MISSION)
				return;
			bool result = false;
			switch (mapGroupMission)
			{
				case (int)MAP_GROUP_MISSION.KILL_ALL_MONSTER:
					// Pending summons count as living enemies, so the group is not cleared while
					// any summon is queued.
					result = !HasLevelAliveMonster() && listSummonItem.Count == 0;
					break;
				case (int)MAP_GROUP_MISSION.KILL_TARGET_MONSTER:
					result = GetAliveMonsterByMapElementId(mapGroupMissionParam) == null;
					break;
				case (int)MAP_GROUP_MISSION.SURVIVE_DURATION:
					result = stayLevelTime <= 0;
					break;
				case (int)MAP_GROUP_MISSION.KILL_MONSTER_COUNT:
					result = mapGroupMissionParam > 0 && mapGroupMissionParam <= hasKillMonsterNum;
					break;
				case (int)MAP_GROUP_MISSION.COLLECT_TARGET_ITEM:
					result = SingletonDataPool<DplPlayer>.Instance.GetSackItemBySid(mapGroupMissionParam) != null;
					break;
			}
			if (result)
			{
				hasPassGroup = true;
				var cfg = Cfgmap.Get(mapId);
				if (cfg.type == 6)
				{
					var dp = SingletonDataPool<DplPlayer>.Instance;
					bool isBossMap = dp.IsEndlessBossMap();
					dp.endlessRemainTime += Cfgglobal.ENDLESS_MAP_TIME[isBossMap ? 2 : 1] * UNIT_LOGIC_PER_RENDER;
					int remainTimeMax = Cfgglobal.ENDLESS_MAP_TIME[0] * UNIT_LOGIC_PER_RENDER;
					dp.endlessRemainTime = dp.endlessRemainTime > remainTimeMax ? remainTimeMax : dp.endlessRemainTime;
				}
				CinemaUI.OpenWith(cfg.cinema, null);
			}
		}
		#endregion 刷怪

		#region 存档
		/// <summary>
		/// arrReviveTime is written before InitReplace reloads it from config. The element filter
		/// below uses the reloaded values.
		/// </summary>
		public byte[] SerializeProto()
		{ //数据的序列化名称和顺序必须和DeserializeProto中一致
			logicScene scene = new logicScene();
			scene.MapId = mapId;
			scene.LinkMap1 = linkMap1;
			scene.LinkMap2 = linkMap2;
			scene.WillLinkMap = willLinkMap;
			scene.HasKilledMonsterCount = hasKillMonsterNum;
			scene.MapGroupMission = mapGroupMission;
			scene.MapGroupMissionParam = mapGroupMissionParam;
			scene.StayLevelTime = stayLevelTime;
			scene.HasPassedGroup = hasPassGroup;
			scene.RoleLvMin = roleLvMin;
			scene.RoleLvMax = roleLvMax;
			scene.ArrReviveTime.Clear();
			for (int i = 0; i < arrReviveTime.Length; i++)
				scene.ArrReviveTime.Add(arrReviveTime[i]);

			scene.ListMapPickedItem.Clear();
			for (int i = 0; i < listMapPickedItem.Count; i++)
			{
				scene.ListMapPickedItem.Add(savedAbsItem.Parser.ParseFrom(listMapPickedItem[i].SerializeSavedProto()));
			}
			InitReplace();
			int actualNum = 0;
			var checkReviveTime = arrReviveTime;
			for (int i = 0; i < listElementCount; i++)
			{
				var ele = listElement[i];
				//只存储玩家，宠物，怪, 物品beam，电梯需存储,门需存储，消失时间没到的宠物不存
				if (ele is LgcPlayer)
					continue;
				if (ele is LgcPet)
					continue;
				if (ele is LgcBullet)
					continue;
				// A dead monster in normal state is dropped when its role type has no revive time.
				// The table is indexed by cfg.type minus RoleType.NORMAL.
				var mon = ele as LgcMonster;
				if (mon != null && mon.state == (int)MonsterState.NORMAL
					&& mon.GetAttr(AttrType.HP) == 0 && checkReviveTime[mon.cfg.type - (int)RoleType.NORMAL] <= 0)
					continue;
				actualNum += 1;
				savedElement element = new savedElement();
				element.ElementType = (int)ele.EType;
				switch (ele.EType)
				{
					case ElementType.Pet:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as BaseLgcActor).SerializeProto());
						break;
					case ElementType.Monster:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcMonster).SerializeProto());
						break;
					case ElementType.Item:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcItem).SerializeProto());
						break;
					case ElementType.Portal:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcPortal).SerializeProto());
						break;
					case ElementType.Elevator:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcElevator).SerializeProto());
						break;
					case ElementType.ElevatorSwitch:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcElevatorSwitch).SerializeProto());
						break;
					case ElementType.Trap:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcTrap).SerializeProto());
						break;
					case ElementType.Teleporter:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcTeleporter).SerializeProto());
						break;
					case ElementType.Door:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcDoor).SerializeProto());
						break;
					case ElementType.CinemaTrigger:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcSceneTrigger).SerializeProto());
						break;
					case ElementType.Transfer:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcTransfer).SerializeProto());
						break;
					case ElementType.SoulTree:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcSoulTree).SerializeProto());
						break;
					case ElementType.MovePlatform:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcMovePlatform).SerializeProto());
						break;
					case ElementType.Box:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcBox).SerializeProto());
						break;
					case ElementType.DoorSwitch:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcDoorSwitch).SerializeProto());
						break;
					case ElementType.SupplyPlatform:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcSupplyPlatform).SerializeProto());
						break;
					case ElementType.TrapSwitch:
						element.Data = Google.Protobuf.ByteString.CopyFrom((ele as LgcTrapSwitch).SerializeProto());
						break;
				}
				scene.ListElement.Add(element);
			}
			// DeserializeProto uses this count as its loop bound, so it must equal the number of
			// entries saved.
			scene.LivingElementCount = actualNum;
			//存储召唤对象
			scene.ListSummonItem.Clear();
			for (int i = 0; i < listSummonItem.Count; i++)
			{
				var item = listSummonItem[i];
				if (item.finished)  // 已完成的召唤物品跳过
					continue;
				scene.ListSummonItem.Add(item.Serialize());
			}
			//删除的装饰品
			scene.ListHideDecorate.Clear();
			for (int i = 0; i < listHideDecorate.Count; i++)
			{
				scene.ListHideDecorate.Add(listHideDecorate[i]);
			}
			//技能CD
			scene.ArrSkillCDRole.Clear();
			for (int i = 0; i < arrSkillCDRole.Length; i++)
				scene.ArrSkillCDRole.Add(arrSkillCDRole[i]);
			scene.ArrSkillCDGroup.Clear();
			for (int i = 0; i < arrSkillCDGroup.Length; i++)
				scene.ArrSkillCDGroup.Add(arrSkillCDGroup[i]);
			scene.ArrSkillCDTotal.Clear();
			for (int i = 0; i < arrSkillCDTotal.Length; i++)
				scene.ArrSkillCDTotal.Add(arrSkillCDTotal[i]);
			scene.ArrSkillCDCurr.Clear();
			for (int i = 0; i < arrSkillCDCurr.Length; i++)
				scene.ArrSkillCDCurr.Add(arrSkillCDCurr[i]);
			return scene.ToByteArray();
		}
		/// <summary>
		/// Adds the saved elements through AddElement without clearing existing ones, so duplicate
		/// ids are ignored. When all three link fields are 0, links are rebuilt the same way
		/// InitMapData does.
		/// </summary>
		public void DeserializeProto(byte[] data)
		{
			logicScene scene = logicScene.Parser.ParseFrom(data);
			mapId = scene.MapId;
			linkMap1 = scene.LinkMap1;
			linkMap2 = scene.LinkMap2;
			willLinkMap = scene.WillLinkMap;
			if (linkMap1 == 0 && linkMap2 == 0 && willLinkMap == 0)
			{
				var cfg = Cfgmap.Get(mapId);
				if (cfg.link.Length == 0)
				{
					//没有连接地图可以直接隔断
				}
				else if (cfg.link.Length == 1)
				{
					linkMap1 = willLinkMap = cfg.link[0];
				}
				else
				{
					GetNextEnterMap(cfg.link, out linkMap1, out linkMap2);
					if (linkMap2 == 0)
					{
						if (linkMap1 == 0)
							willLinkMap = 171101; //上对军火时，自动表示赶往镇中心
						else
							willLinkMap = linkMap1;
					}
				}
			}
			hasKillMonsterNum = scene.HasKilledMonsterCount;
			mapGroupMission = scene.MapGroupMission;
			mapGroupMissionParam = scene.MapGroupMissionParam;
			stayLevelTime = scene.StayLevelTime;
			hasPassGroup = scene.HasPassedGroup;
			roleLvMin = scene.RoleLvMin;
			roleLvMax = scene.RoleLvMax;
			for (int i = 0; i < arrReviveTime.Length && i < scene.ArrReviveTime.Count; i++)
				arrReviveTime[i] = scene.ArrReviveTime[i];

			listMapPickedItem.Clear();
			for (int i = 0; i < scene.ListMapPickedItem.Count; i++)
			{
				listMapPickedItem.Add(AbsItem.ReadProto(scene.ListMapPickedItem[i]));
			}
			int monsterNum = scene.LivingElementCount;
			for (int i = 0; i < monsterNum; i++)
			{
				BaseLgcElement element;
				switch ((ElementType)scene.ListElement[i].ElementType)
				{
					case ElementType.Pet:
						element = BaseLgcElement.Create<LgcPet>();
						break;
					case ElementType.Monster:
						element = BaseLgcElement.Create<LgcMonster>();
						(element as LgcMonster).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.Item:
						element = BaseLgcElement.Create<LgcItem>();
						(element as LgcItem).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.Portal:
						element = BaseLgcElement.Create<LgcPortal>();
						(element as LgcPortal).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.Elevator:
						element = BaseLgcElement.Create<LgcElevator>();
						(element as LgcElevator).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.ElevatorSwitch:
						element = BaseLgcElement.Create<LgcElevatorSwitch>();
						(element as LgcElevatorSwitch).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.Trap:
						element = BaseLgcElement.Create<LgcTrap>();
						(element as LgcTrap).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.Teleporter:
						element = BaseLgcElement.Create<LgcTeleporter>();
						(element as LgcTeleporter).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.Door:
						element = BaseLgcElement.Create<LgcDoor>();
						(element as LgcDoor).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.CinemaTrigger:
						element = BaseLgcElement.Create<LgcSceneTrigger>();
						(element as LgcSceneTrigger).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.Transfer:
						element = BaseLgcElement.Create<LgcTransfer>();
						(element as LgcTransfer).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.SoulTree:
						element = BaseLgcElement.Create<LgcSoulTree>();
						(element as LgcSoulTree).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.MovePlatform:
						element = BaseLgcElement.Create<LgcMovePlatform>();
						(element as LgcMovePlatform).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.Box:
						element = BaseLgcElement.Create<LgcBox>();
						(element as LgcBox).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.DoorSwitch:
						element = BaseLgcElement.Create<LgcDoorSwitch>();
						(element as LgcDoorSwitch).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.SupplyPlatform:
						element = BaseLgcElement.Create<LgcSupplyPlatform>();
						(element as LgcSupplyPlatform).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					case ElementType.TrapSwitch:
						element = BaseLgcElement.Create<LgcTrapSwitch>();
						(element as LgcTrapSwitch).DeserializeProto(scene.ListElement[i].Data.ToByteArray());
						break;
					// Element types not listed are skipped.
					default:
						continue;
				}
				AddElement(element);
			}
			RecycleSummon();
			if (scene.ListSummonItem != null)
			{
				for (int i = 0; i < scene.ListSummonItem.Count; i++)
				{
					SummonItem item = SummonItem.Create(0, null, VInt2.zero, 0, false, 0, 0);
					item.Deserialize(scene.ListSummonItem[i]);
					listSummonItem.Add(item);
				}
			}
			listHideDecorate.Clear();
			if (scene.ListHideDecorate != null)
			{
				for (int i = 0; i < scene.ListHideDecorate.Count; i++)
					listHideDecorate.Add(scene.ListHideDecorate[i]);
			}
			//技能CD
			if (scene.ArrSkillCDRole != null)
			{
				for (int i = 0; i < scene.ArrSkillCDRole.Count; i++)
					arrSkillCDRole[i] = scene.ArrSkillCDRole[i];
			}
			if (scene.ArrSkillCDGroup != null)
			{
				for (int i = 0; i < scene.ArrSkillCDGroup.Count; i++)
					arrSkillCDGroup[i] = scene.ArrSkillCDGroup[i];
			}
			if (scene.ArrSkillCDTotal != null)
			{
				for (int i = 0; i < scene.ArrSkillCDTotal.Count; i++)
					arrSkillCDTotal[i] = scene.ArrSkillCDTotal[i];
			}
			if (scene.ArrSkillCDCurr != null)
			{
				for (int i = 0; i < scene.ArrSkillCDCurr.Count; i++)
					arrSkillCDCurr[i] = scene.ArrSkillCDCurr[i];
			}
		}
		#endregion

		#region 技能CD
		//策划要求技能CD需要保存退出重进游戏还能冷却，所以不能简易的保存在技能里，需要记录到处都能查询
		const int RECORD_NUM = 50;
		/// <summary>
		/// Four parallel arrays, kept packed from index 0. A role of 0 marks the end, so every scan
		/// stops at the first empty slot.
		/// </summary>
		int[] arrSkillCDRole = new int[50];     // 角色sid
		int[] arrSkillCDGroup = new int[50];    // 技能cdgroup
		int[] arrSkillCDTotal = new int[50];    // 技能总冷却
		int[] arrSkillCDCurr = new int[50];     // 技能当前冷却
		/// <summary>
		/// Counts down every entry and clears expired ones. It then fills holes by moving the last
		/// live entry into each gap. Worked case: A, B, C, D with B expired become A, D, C.
		/// </summary>
		void TickSkillCD(int delta)
		{
			int lastIndex = 0;
			int removeIndex = -1;
			for (int i = 0; i < 50; i++)
			{
				if (arrSkillCDRole[i] == 0)
					break;
				lastIndex = i;
				arrSkillCDCurr[i] -= delta;
				if (arrSkillCDCurr[i] <= 0)
				{
					if (removeIndex == -1)
						removeIndex = i;
					arrSkillCDRole[i] = arrSkillCDGroup[i] = arrSkillCDCurr[i] = arrSkillCDTotal[i] = 0;
				}
			}
			//整理整个数组
			if (removeIndex >= 0 && removeIndex < lastIndex)
			{
				for (int i = removeIndex; i < lastIndex; i++)
				{
					if (arrSkillCDRole[i] != 0)
						continue;
					for (; lastIndex > i; lastIndex--)
					{
						if (arrSkillCDRole[lastIndex] == 0)
							continue;
						arrSkillCDRole[i] = arrSkillCDRole[lastIndex];
						arrSkillCDGroup[i] = arrSkillCDGroup[lastIndex];
						arrSkillCDCurr[i] = arrSkillCDCurr[lastIndex];
						arrSkillCDTotal[i] = arrSkillCDTotal[lastIndex];
						arrSkillCDRole[lastIndex] = arrSkillCDGroup[lastIndex] = arrSkillCDCurr[lastIndex] = arrSkillCDTotal[lastIndex] = 0;
						//先处理掉交换的这个
						lastIndex -= 1;
						break;
					}
				}
			}
		}

		public bool IsSkillCD(int roleId, int skillCdGroup)
		{
			for (int i = 0; i < RECORD_NUM; i++)
			{
				if (arrSkillCDRole[i] == 0)
					break;
				if (arrSkillCDRole[i] == roleId && arrSkillCDGroup[i] == skillCdGroup)
					return true;
			}
			return false;
		}
		/// <summary>
		/// True if the role has any entry with under 300,000 units left. With 50 units per 50 ms
		/// frame, that is five minutes.
		/// </summary>
		public bool IsAnySkillCdIn5Minutes(int roleId)
		{
			for (int i = 0; i < RECORD_NUM; i++)
			{
				if (arrSkillCDRole[i] == 0)
					break;
				if (arrSkillCDRole[i] == roleId && arrSkillCDCurr[i] < 5 * 60 * 1000)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the remaining cooldown and, through totalCd, its full length. Both are 0 when
		/// there is no entry.
		/// </summary>
		public int GetSkillCD(int roleId, int skillCdGroup, out int totalCd)
		{
			totalCd = 0;
			for (int i = 0; i < RECORD_NUM; i++)
			{
				if (arrSkillCDRole[i] == 0)
					break;
				if (arrSkillCDRole[i] == roleId && arrSkillCDGroup[i] == skillCdGroup)
				{
					totalCd = arrSkillCDTotal[i];
					return arrSkillCDCurr[i];
				}
			}
			return 0;
		}
		/// <summary>
		/// The cooldown is scaled by the actor's CD_SCALE, in thousandths. cd 10000 with scale −300
		/// gives 10000 − 3000 = 7000. An existing entry is overwritten, otherwise the first empty
		/// slot is used. With all 50 slots taken, nothing is recorded.
		/// </summary>
		public void RecordSkillCD(int roleId, int skillCdGroup, int cd)
		{
			if (skillCdGroup == 0 || cd <= 0)
				return;
			//负数时缩短冷却，判断冷却削减对于逻辑角色已经到了最大
			var actor = GetElement(roleId) as BaseLgcActor;
			if (actor == null)
				return;
			int addCd = (cd * actor.GetFinalAttr(AttrType.CD_SCALE)) / UNIT_LOGIC_PER_RENDER;  //最大冷却缩减后＋100%
			int totalCd = cd + addCd;//负数时缩短冷却，判断冷却削减对于逻辑角色已经到了最大
			if (totalCd <= 0)
				return;
			for (int i = 0; i < RECORD_NUM; i++)
			{
				if (arrSkillCDRole[i] == roleId && arrSkillCDGroup[i] == skillCdGroup)
				{
					arrSkillCDCurr[i] = arrSkillCDTotal[i] = totalCd;
					return;
				}
				if (arrSkillCDRole[i] == 0)
				{
					arrSkillCDRole[i] = roleId;
					arrSkillCDGroup[i] = skillCdGroup;
					arrSkillCDCurr[i] = arrSkillCDTotal[i] = totalCd;
					return;
				}
			}
		}
		/// <summary>
		/// Leaves 1 unit on every other role's cooldowns, so the next TickSkillCD expires them.
		/// </summary>
		public void ClearSkillCDExclude(int roleId)
		{
			for (int i = 0; i < RECORD_NUM; i++)
			{
				if (arrSkillCDRole[i] == 0)
					break;
				if (arrSkillCDRole[i] != roleId)
					arrSkillCDCurr[i] = 1;
			}
		}
		#endregion 技能CD

		#region 召唤
		/// <summary>
		/// Pending summons advanced each frame by TickSummon.
		/// </summary>
		List<SummonItem> listSummonItem = new List<SummonItem>();
		public void ReqSummon(int sid, VInt2[] arrPos, VInt2 srcPos, int level, bool faceRight,
			int parentRole = 0, int talentSkillSid = 0)
		{
			var item = SummonItem.Create(sid, arrPos, srcPos, level, faceRight, parentRole, talentSkillSid);
			listSummonItem.Add(item);
		}
		/// <summary>
		/// Finished summons go back to SummonItem.listCache. The index steps back so the next item
		/// is not skipped.
		/// </summary>
		void TickSummon(int delta)
		{
			for (int i = 0; i < listSummonItem.Count; i++)
			{
				var item = listSummonItem[i];
				item.Summon(delta);
				if (!item.finished)
					continue;
				SummonItem.listCache.Add(item);
				listSummonItem.RemoveAt(i);
				i--;
			}
		}
		/// <summary>
		/// Returns every pending summon to the cache without running it.
		/// </summary>
		void RecycleSummon()
		{
			SummonItem.listCache.AddRange(listSummonItem);
			listSummonItem.Clear();
		}
		#endregion 召唤
	}
}
