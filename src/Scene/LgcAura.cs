/*
 * Runs a timed area effect bound to a scene element. Create reuses a pooled object from listCache
 * or makes a new one. For a nonzero aura id, Init loads the configs, sets the duration and
 * randomly picks two sets of buffs. Tick counts down the remaining time and, every 1000 time
 * units, Trigger finds targets around the element and applies the buffs and the configured skill.
 * SerializeProto and DeserializeProto save and restore this state, reloading the configs from the
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    class LgcAura
    {
        public int sid { get; private set; }
        internal Cfgaura cfg { get; private set; }

        int elementId;
        public int remainTime;

        /// <summary>
        /// 触发间隔
        /// </summary>
        int currInterval;

        Cfgskill cfgskill;
        List<int> listBuff1 = new List<int>();
        List<int> listBuff2 = new List<int>();

        void Init(int _elementId, int auraId)
        {
            elementId = _elementId;
            sid = auraId;
            cfg = Cfgaura.Get(sid);
            cfgskill = Cfgskill.Get(cfg.skill1);
            // A duration of 0 means no limit. The value -1 never counts down in Tick, while a
            // remainTime of 0 stops the aura.
            remainTime = cfg.duration == 0 ? -1 : cfg.duration;
            currInterval = 0;
            listBuff1.Clear();
            // 计算属性1
            int num = Mathf.Min(cfg.buff1_num, cfg.buff1.Length);
            // Picks up to buff1_num ids, capped at the array length, and picks none when
            // buff1_role is empty.
            num = cfg.buff1_role.Length == 0 ? 0 : num;
            // Draws random indices until num distinct buff ids are collected. Duplicate draws are
            // discarded and redrawn.
            while (listBuff1.Count < num)
            {
                int index = UnityEngine.Random.Range(1, 1000) % cfg.buff1.Length;
                int buffId = cfg.buff1[index];
                if (!listBuff1.Contains(buffId))
                    listBuff1.Add(buffId);
            }

            listBuff2.Clear();
            // 计算属性2
            num = Mathf.Min(cfg.buff2_num, cfg.buff2.Length);
            num = cfg.buff2_role.Length == 0 ? 0 : num;
            while (listBuff2.Count < num)
            {
                int index = UnityEngine.Random.Range(1, 1000) % cfg.buff2.Length;
                int buffId = cfg.buff2[index];
                if (!listBuff2.Contains(buffId))
                    listBuff2.Add(buffId);
            }
        }

        public aura SerializeProto()
        {
            aura obj = new aura();
            obj.Sid = this.sid;
            obj.ElementId = this.elementId;
            obj.RemainTime = this.remainTime;
            obj.CurrInterval = this.currInterval;
            obj.ListBuff1Count = listBuff1.Count;
            obj.ListBuff1.Clear();
            for (int i = 0; i < listBuff1.Count; ++i)
                obj.ListBuff1.Add(listBuff1[i]);
            obj.ListBuff2Count = listBuff2.Count;
            obj.ListBuff2.Clear();
            for (int i = 0; i < listBuff2.Count; ++i)
                obj.ListBuff2.Add(listBuff2[i]);
            return obj;

        }

        public void DeserializeProto(aura data)
        {
            sid = data.Sid;
            elementId = data.ElementId;
            remainTime = data.RemainTime;
            currInterval = data.CurrInterval;
            listBuff1.Clear();
            // Loop bounds come from the stored count fields, not from the sizes of the proto
            // lists.
            var num = data.ListBuff1Count;
            for (int i = 0; i < num; ++i)
                listBuff1.Add(data.ListBuff1[i]);
            listBuff2.Clear();
            num = data.ListBuff2Count;
            for (int i = 0; i < num; ++i)
                listBuff2.Add(data.ListBuff2[i]);
            // Configs are not saved, only sid, so they are reloaded here and sid must still name
            // an aura config.
            cfg = Cfgaura.Get(sid);
            cfgskill = Cfgskill.Get(cfg.skill1);
        }

        public void Tick(int delta)
        {
            // Only positive time counts down, clamped at 0, so the unlimited value -1 is left
            // unchanged.
            if (remainTime > 0)
            {
                remainTime -= delta;
                remainTime = remainTime < 0 ? 0 : remainTime;
            }

            if (remainTime == 0)
                return;

            // currInterval starts at 0, so the first Tick triggers at once. Afterwards 1000 is
            // added rather than reset, which keeps any overshoot: an interval at -30 becomes 970.
            currInterval -= delta;
            if (currInterval <= 0)
            {
                currInterval += 1000;//1秒
                Trigger();
            }
        }

        private void Trigger()
        {
            // If the owning element no longer exists, the aura ends itself by setting remainTime
            // to 0.
            var o = Singleton<LogicScene>.Instance.GetElement(elementId);
            if (o == null)
            {
                remainTime = 0;
                return;
            }

            // Group 1 targets are those matching buff1_role within cfg.radius. Each gets every
            // buff1 id and, if skill1 is set, the skill with the element as its source.
            if (listBuff1.Count > 0 || cfgskill != null)
            {
                var arrActors = Singleton<LogicScene>.Instance.GetAuraTarget(o, cfg.radius, cfg.buff1_role);
                for (int j = 0; j < arrActors.Count; ++j)
                {
                    for (int i = 0; i < listBuff1.Count; ++i)
                        arrActors[j].AddBuff(listBuff1[i], elementId, false, false, 0, 0);
                    if (cfg.skill1 != 0)
                        arrActors[j].ApplySkill(o, cfgskill, null, 0, 100, 0);
                }
            }

            if (listBuff2.Count > 0)
            {
                var arrActors = Singleton<LogicScene>.Instance.GetAuraTarget(o, cfg.radius, cfg.buff2_role);
                for (int j = 0; j < arrActors.Count; ++j)
                {
                    for (int i = 0; i < listBuff2.Count; ++i)
                        arrActors[j].AddBuff(listBuff2[i], elementId, false, false, 0, 0);
                }
            }
        }

        public static List<LgcAura> listCache = new List<LgcAura>();

        /// <summary>
        /// A pooled object comes back without being cleared. With auraId 0, Init is skipped and the
        /// object keeps its previous or default state.
        /// </summary>
        public static LgcAura Create(int elementId, int auraId)
        {
            LgcAura obj;
            if (listCache.Count > 0)
            {
                obj = listCache[0];
                listCache.RemoveAt(0);
            }
            else
                obj = new LgcAura();

            if (auraId != 0)
                obj.Init(elementId, auraId);
            return obj;
        }
    }

}
