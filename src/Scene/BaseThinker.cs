/*
 * Base type for per-element AI thinkers, each tied to one logic element by elementId. Subclasses
 * override Init and Think, and Think queues LogicInput commands into LogicScene's new frame rather
 * than acting on elements directly. The skill helpers try candidate skills in several orders, and
 * all of them finish in UseSkill, which checks id, config, cooldown group and optional condition
 * before queuing a USE_SKILL input. Create picks the subclass from the element type, prefers a
 * pooled instance from listCache, then sets elementId and calls Init. Brain adds finished thinkers
 * back to that pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Scene
{
    abstract class BaseThinker
    {
        public bool finished { get; protected set; }

        /// <summary>
        /// Static pool shared by all thinker types. Create takes the first entry whose runtime type
        /// matches and removes it from the list.
        /// </summary>
        public static List<BaseThinker> listCache = new List<BaseThinker>();

        public int elementId { get; protected set; }

        protected virtual void Init() { }

        public virtual void Think(float delta) { }

        protected void DoPassiveSkill()
        {
            LogicInput input = LogicInput.Create();
            input.elementId = elementId;
            input.type = InputType.AUTO_SKILL;
            LogicScene.Instance.newFrame.AddInput(input);
        }

        /// <summary>
        /// arrBuff holds two entries per skill: index 2i is a buff src must have and 2i+1 a buff
        /// dst must have, where 0 means no requirement. For example, skill 0 with arrBuff [12, 0]
        /// is tried only while src has buff 12. The first skill that UseSkill accepts ends the
        /// search.
        /// </summary>
        protected bool DoBuffChooseSkill(int[] arrSkillId, int[] arrBuff, BaseLgcActor src, BaseLgcElement dst, bool checkCondition = true)
        {
            for (int i = 0; i < arrSkillId.Length; i++)
            {
                if (arrBuff[i * 2] != 0 && src.GetBuff(arrBuff[i * 2]) == null) continue;
                if (arrBuff[i * 2 + 1] != 0 && dst.GetBuff(arrBuff[i * 2 + 1]) == null) continue;

                if (UseSkill(arrSkillId[i], src, dst, checkCondition))
                {
                    return true;
                }
            }
            return false;
        }

        protected bool DoSequenceSkill(int[] arrSkillId, BaseLgcActor src, BaseLgcElement dst, bool checkCondition = true)
        {
            for (int i = 0; i < arrSkillId.Length; i++)
            {
                if (UseSkill(arrSkillId[i], src, dst, checkCondition))
                {
                    return true;
                }
            }
            return false;
        }

        protected bool DoWeightPrioritySkill(int[] arrSkillId, int[] arrWeight, BaseLgcActor src, BaseLgcElement dst, bool checkCondition = true)
        {
            // Any empty or mismatched pair of arrays gives false and uses no random number.
            if (arrSkillId.Length == 0 || arrSkillId.Length != arrWeight.Length) return false;
            int chooseIndex = -1;
            // Weights are read as a share of 0..99. With weights [30, 50, 20] and a roll of 45: 45
            // > 30, so 30 is subtracted to give 15, and 15 <= 50 picks index 1. A roll equal to a
            // running weight counts as a hit, and a roll left over after every weight picks
            // nothing.
            int randomNum = UnityEngine.Random.Range(0, 100);
            for (int i = 0; i < arrWeight.Length; i++)
            {
                if (randomNum <= arrWeight[i])
                {
                    chooseIndex = i;
                    break;
                }
                randomNum -= arrWeight[i];
            }
            if (chooseIndex >= 0 && UseSkill(arrSkillId[chooseIndex], src, dst, checkCondition))
            {
                return true;
            }
            return false;
        }

        private bool UseSkill(int skillId, BaseLgcActor src, BaseLgcElement dst, bool checkCondition)
        {
            // A skill id of 0 marks an empty slot and is never used.
            if (skillId == 0) return false;
            Cfgskill cfg = Cfgskill.Get(skillId);
            if (cfg == null) return false;

            if (LogicScene.Instance.IsSkillCD(src.id, cfg.cd_group)) return false;

            if (!checkCondition || cfg.IsConditionOk(src, dst))
            {
                LogicInput input = LogicInput.Create();
                input.elementId = src.id;
                input.type = InputType.USE_SKILL;
                input.param = skillId;
                // The target element's id travels in vec2.x of the input.
                input.vec2.x = dst.id;
                LogicScene.Instance.newFrame.AddInput(input);
                return true;
            }
            return false;
        }

        public static BaseThinker Create(BaseLgcElement ele)
        {
            BaseThinker instance = null;
            Type type = null;

            switch (ele.EType)
            {
                case ElementType.Monster:
                    bool isFlyActor = (ele as BaseLgcActor).isFlyActor;
                    if (isFlyActor)
                    {
                        type = typeof(ThkrFlyMonster);
                    }
                    else
                    {
                        type = typeof(ThkrMonster);
                    }
                    break;
                case ElementType.Player:
                    type = typeof(ThkrMainPlayer);
                    break;
            }

            // With an element type not handled above, type stays null and no pooled entry matches,
            // so for a Pet a new ThkrPet is always built.
            for (int i = 0; i < listCache.Count; i++)
            {
                if (listCache[i].GetType() == type)
                {
                    instance = listCache[i];
                    listCache.RemoveAt(i);
                    break;
                }
            }

            if (instance == null)
            {
                switch (ele.EType)
                {
                    case ElementType.Monster:
                        bool isFlyActor = (ele as BaseLgcActor).isFlyActor;
                        if (isFlyActor)
                        {
                            instance = new ThkrFlyMonster();
                        }
                        else
                        {
                            instance = new ThkrMonster();
                        }
                        break;
                    case ElementType.Player:
                        instance = new ThkrMainPlayer();
                        break;
                    case ElementType.Pet:
                        instance = new ThkrPet();
                        break;
                }
            }

            // Any element type not handled by either switch gets no thinker.
            if (instance == null) return null;
            // elementId has to be set before Init, because subclass Init methods look up their
            // element by this id.
            instance.elementId = ele.id;
            instance.Init();
            return instance;
        }
    }
}
