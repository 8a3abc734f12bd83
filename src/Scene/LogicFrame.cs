/*
 * Holds one lockstep frame's batch of inputs and applies them to the LogicScene. Apply first feeds
 * the frame's random value to LgcRandomNumber, then summons monsters, refreshes roguelike buffs,
 * marks elements for removal or forwards each input to its element's HandleInput. The Add methods
 * merge duplicates: a frame keeps one MOVE_DIR, one USE_SKILL, and one move-start or fly per
 * element. LogicInput objects come from and return to LogicInput.listCache, and Create reuses
 * frames from listCache.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    class LogicFrame
    {
		public int index;
		public List<LogicInput> listInput;
		public int random;
		public static List<LogicFrame> listCache = new List<LogicFrame>();

		//停止读取操作
		public static bool pauseInput = false;
		public LogicFrame()
		{
			this.listInput = new List<LogicInput>();
		}

		public void Apply()
		{
			LogicScene instance = Singleton<LogicScene>.Instance;
			// An empty frame returns before LgcRandomNumber.Add, so it does not affect the random
			// sequence.
			if (this.listInput.Count == 0)
			{
				return;
			}
			LgcRandomNumber.Add(this.random);
			for (int i = 0; i < this.listInput.Count; i++)
			{
				LogicInput logicInput = this.listInput[i];
				if (logicInput.type == InputType.SOMMON)
				{
					Cfgrole cfgrole = Cfgrole.Get(logicInput.param);
					if (cfgrole == null)
					{
						// An unknown role id ends Apply here, so later inputs in the frame are not
						// applied.
						return;
					}
					LgcMonster lgcMonster = BaseLgcElement.Create<LgcMonster>();
					lgcMonster.id = DplPlayer.uniqueIdGen;
					lgcMonster.mapElementId = 0;
					lgcMonster.bornPos = (lgcMonster.pos = Singleton<LogicScene>.Instance.self.pos);
					lgcMonster.InitFromCfg(cfgrole.id, 1);
					if (!lgcMonster.isFlyActor)
					{
						// A ground monster is dropped up to 25000 below the player onto the first
						// collision. If nothing is hit, it stays at the player's position.
						VInt2 newPosOut = lgcMonster.pos + VInt2.down * 25000;
						if (Singleton<MapManager>.Instance.CheckCollide(lgcMonster.pos, lgcMonster.collideRect, newPosOut, out newPosOut, false))
						{
							lgcMonster.bornPos = (lgcMonster.pos = newPosOut);
						}
					}
					Singleton<LogicScene>.Instance.AddElement(lgcMonster);
				}
                else if (logicInput.type == InputType.FLUSH_ROGUELIKE_BUFF)
                {
                    this.FlushRoguelikeBuff();
                }
                else
				{
					BaseLgcElement element = instance.GetElement(logicInput.elementId);
					if (element != null)
					{
						if (logicInput.type == InputType.REMOVE_ELEMENT)
						{
							element.needRemove = true;
						}
						else
						{
							element.HandleInput(logicInput);
						}
					}
				}
			}
		}

		void FlushRoguelikeBuff()
        {
			var list = Singleton<LogicScene>.Instance.listElement;
			var dict = SingletonDataPool<DplPlayer>.Instance.dictRogueBuff;
			for (int i = 0; i < list.Count; i++)
            {
				var ele = list[i];
				if(ele.EType == ElementType.Player || ele.EType == ElementType.Pet || ele.EType == ElementType.Monster)
                {
					BaseLgcActor actor = ele as BaseLgcActor;
					// Each player, pet and monster gets the buffs listed under its cfg.type,
					// skipping any it already has.
					var dictBuff = dict[actor.cfg.type];
					for (int j = 0; j < dictBuff.Count; j++)
					{
						if(ele.GetBuff(dictBuff[j]) == null)
							ele.AddBuff(dictBuff[j]);
                    }
				}
            }
        }

		public void Recycle()
		{
			if (listInput.Count > 0)
			{
				for (int i = 0; i < listInput.Count; i++)
				{
					listInput[i].Recycle();
				}
				LogicInput.listCache.AddRange(listInput);
				listInput.Clear();
			}
		}
		public void AddInput(LogicInput input, bool force = false)
		{
			// While paused, unforced inputs go straight back to the cache and are dropped.
			if (!force && LogicFrame.pauseInput)
			{
				LogicInput.listCache.Add(input);
			}
			else
			{
				// A repeated move-start or fly for the same element replaces the earlier entry in
				// place, so its position in the order is kept.
				if (input.type == InputType.M_MOVE_START || input.type == InputType.FLY)
				{
					for (int i = 0; i < listInput.Count; i++)
					{
						LogicInput logicInput = listInput[i];
						if (logicInput.elementId == input.elementId && logicInput.type == input.type)
						{
							logicInput.Recycle();
							LogicInput.listCache.Add(logicInput);
							listInput[i] = input;
							return;
						}
					}
				}
				listInput.Add(input);
			}
		}

		public void AddOpenUIInput()
        {
			if (!(Singleton<StateManager>.Instance.currState is SttWorld)) return;

			var input = LogicInput.Create();
			input.elementId = Singleton<LogicScene>.Instance.self.id;
			input.type = InputType.OPEN_UI;
			listInput.Add(input);
        }
		public void AddKeyCodeInput(InputType type, int param = 0, int param2 = 0)
		{
			if (!LogicFrame.pauseInput)
			{
				if (type == InputType.MOVE_DIR)
				{
					// Any earlier MOVE_DIR in the frame, whatever its element, just takes the new
					// vector.
					for (int i = listInput.Count - 1; i >= 0; i--)
					{
						LogicInput logicInput = listInput[i];
						if (logicInput.type == type)
						{
							logicInput.vec2.x = param;
							logicInput.vec2.y = param2;
							return;
						}
					}
					var input = LogicInput.Create();
					input.elementId = Singleton<LogicScene>.Instance.self.id;
					input.type = type;
					input.vec2.x = param;
					input.vec2.y = param2;
					listInput.Add(input);
					return;
				}
				if (type == InputType.USE_SKILL)
				{
					bool found = false;
					for (int j = listInput.Count - 1; j >= 0; j--)
					{
						LogicInput skillInput = listInput[j];
						if (skillInput.type == InputType.USE_SKILL)
						{
							// A repeated USE_SKILL is moved to the end of the list with the new
							// param, so the frame keeps only one.
							listInput.RemoveAt(j);
							skillInput.param = param;
							listInput.Add(skillInput);
							found = true;
							break;
						}
					}
					if (!found)
					{
						var input = LogicInput.Create();
						input.elementId = Singleton<LogicScene>.Instance.self.id;
						input.type = type;
						input.param = param;
						listInput.Add(input);
						return;
					}
				}
				else if (type == InputType.RELEASE_SKILL)
				{
					// A release cancels a pending press of the same skill in this frame; otherwise
					// it is added once.
					for (int k = listInput.Count - 1; k >= 0; k--)
					{
						LogicInput existing = listInput[k];
						if (existing.type == InputType.USE_SKILL && existing.param == param)
						{
							existing.Recycle();
							LogicInput.listCache.Add(existing);
							listInput.RemoveAt(k);
							return;
						}
						if (existing.type == InputType.RELEASE_SKILL && existing.param == param)
						{
							return;
						}
					}
					var input = LogicInput.Create();
					input.elementId = Singleton<LogicScene>.Instance.self.id;
					input.type = type;
					input.param = param;
					listInput.Add(input);
					return;
				}
				else
				{
					LogicInput newInput = LogicInput.Create();
					newInput.elementId = Singleton<LogicScene>.Instance.self.id;
					newInput.type = type;
					newInput.param = param;
					listInput.Add(newInput);
				}
			}
		}
		public override string ToString()
		{
			string text = "frame:" + this.index.ToString() + ",input count=" + ((this.listInput == null) ? "0" : this.listInput.Count.ToString());
			for (int i = 0; i < this.listInput.Count; i++)
			{
				text = text + "\n    " + i.ToString() + " : " + this.listInput[i].ToString();
			}
			return text;
		}
		public static LogicFrame Create()
		{
			// Reuses from the front of the cache and allocates only when the cache is empty.
			if (LogicFrame.listCache.Count > 0)
			{
				LogicFrame result = LogicFrame.listCache[0];
				LogicFrame.listCache.RemoveAt(0);
				return result;
			}
			return new LogicFrame();
		}
	}
}
