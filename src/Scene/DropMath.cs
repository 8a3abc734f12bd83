/*
 * Rolls the items that a drop config yields for a player. CpuDrop looks up the config and sends
 * type 1 to a single-pool path and type 2 to a multi-pool path. Both paths pick entries from flat
 * arrays of (item id, min, max) triples and build each item through GenItem, which sets an
 * equipment level or a stack count. Both then update the player data pool's step state: a step
 * drop calls DealStepDrop, and otherwise each dropped equipment item adds one to a per-quality
 * counter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    static class DropMath
    {
        //起始等级
        //1.角色等级
        //2.关卡等级
        //3.角色等级和关卡等级较小值
        //4.固定1级
        //elementLv:掉落物所在地图元素的等级

        public static List<LgcItem> CpuDrop(int dropId, BaseLgcActor player, int elementLv)
        {
            // A missing config, or a type other than 1 or 2, gives null rather than an empty list,
            // so callers must check for null.
            var cfg = Cfgdrop.Get(dropId);
            if (cfg == null)
                return null;

            switch (cfg.type)
            {
                case 1:
                    return CpuDropSingle(cfg, player, elementLv);
                case 2:
                    return CpuDropMulti(cfg, player, elementLv);
            }

            return null;
        }

        /// <summary>
        /// Tries the pools in the order step, special, normal, fixed. A later pool runs only if
        /// every earlier pool produced nothing, so one call yields items from at most one pool.
        /// That pool may still add several items, because it rolls count times.
        /// </summary>
        static List<LgcItem> CpuDropSingle(Cfgdrop cfg, BaseLgcActor player, int elementLv)
        {
            var sdp = SingletonDataPool<DplPlayer>.Instance;
            var listResult = new List<LgcItem>();

            int id, min, max;
            bool fixed_ = false;
            bool stepDrop = false;
            // fix is the number of whole triples. For example, a step array of 7 values gives 2
            // entries, and the trailing value is never read.
            int fix = cfg.step.Length / 3;
            int count = cfg.step_count;
            // The step pool needs entries and the player pool's step condition. Its chance,
            // step_odds, comes straight from the config and is compared with each random roll.
            if (fix > 0 && sdp.IsStepConditionOk(cfg))
            {
                int odds = cfg.step_odds;
                for (int a = 0; a < count; ++a)
                {
                    var odds1 = LgcRandomNumber.Get();
                    if (odds1 <= odds)
                    {
                        // A winning roll below 5 is replaced by a fresh roll before the entry is
                        // chosen. Otherwise the roll that passed the chance check also picks the
                        // entry.
                        odds1 = odds1 < 5 ? LgcRandomNumber.Get() : odds1;
                        // Maps the roll to the start of a triple. With 3 entries, a roll of 7
                        // gives 7 % 3 = 1, then index 3, so id, min and max are read from indices
                        // 3, 4 and 5.
                        odds1 = (odds1 % fix) * 3;
                        id = cfg.step[odds1];
                        min = cfg.step[odds1 + 1];
                        max = cfg.step[odds1 + 2];
                        var item = GenItem(id, cfg, player, elementLv, min, max, fixed_);
                        listResult.Add(item);
                    }
                }
                // Set only when at least one step roll hit. It decides below whether the step
                // state is handed to DealStepDrop or the equipment counters grow.
                if (listResult.Count > 0)
                    stepDrop = true;
            }

            fix = cfg.special.Length / 3;
            count = cfg.special_count;
            if (listResult.Count == 0 && fix > 0)
            {
                for (int a = 0; a < count; ++a)
                {
                    // Drop chance is the SMFB attribute plus LUCKY scaled by SMFR
                    // percent, and it is recomputed on every roll.
                    var odds = player.GetFinalAttr(AttrType.SMFB) + player.GetFinalAttr(AttrType.LUCKY) * Cfgglobal.SMFR / 100;//掉落率
                    var odds1 = LgcRandomNumber.Get();
                    if (odds1 <= odds)
                    {
                        odds1 = odds1 < 5 ? LgcRandomNumber.Get() : odds1;
                        odds1 = (odds1 % fix) * 3;
                        id = cfg.special[odds1];
                        min = cfg.special[odds1 + 1];
                        max = cfg.special[odds1 + 2];
                        var item = GenItem(id, cfg, player, elementLv, min, max, fixed_);
                        listResult.Add(item);
                    }
                }
            }

            fix = cfg.normal.Length / 3;
            count = cfg.normal_count;
            if (listResult.Count == 0 && fix > 0)
            {
                for (int a = 0; a < count; ++a)
                {
                    // Same form as the special chance. For example, NMFB 20, LUCKY 50 and NMFR 40
                    // give 20 + 50*40/100 = 40, so rolls of 40 or less hit.
                    var odds = player.GetFinalAttr(AttrType.NMFB) + player.GetFinalAttr(AttrType.LUCKY) * Cfgglobal.NMFR / 100;//掉落率
                    var odds1 = LgcRandomNumber.Get();
                    if (odds1 <= odds)
                    {
                        odds1 = odds1 < 5 ? LgcRandomNumber.Get() : odds1;
                        odds1 = (odds1 % fix) * 3;
                        id = cfg.normal[odds1];
                        min = cfg.normal[odds1 + 1];
                        max = cfg.normal[odds1 + 2];
                        var item = GenItem(id, cfg, player, elementLv, min, max, fixed_);
                        listResult.Add(item);
                    }
                }
            }

            fix = cfg.fixed_.Length / 3;
            count = cfg.fixed_count;
            // The fixed pool is a fallback with no chance check. When nothing else dropped, it
            // adds exactly fixed_count items and passes fixed_ as true, so GenItem applies the
            // gold or experience bonus.
            if (listResult.Count == 0 && fix > 0)
            {
                for (int a = 0; a < count; ++a)
                {
                    fixed_ = true;
                    var odds1 = LgcRandomNumber.Get();
                    odds1 = (odds1 % fix) * 3;
                    id = cfg.fixed_[odds1];
                    min = cfg.fixed_[odds1 + 1];
                    max = cfg.fixed_[odds1 + 2];
                    var item = GenItem(id, cfg, player, elementLv, min, max, fixed_);
                    listResult.Add(item);
                }
            }

            // A step drop only calls DealStepDrop with the config id. Otherwise each equipment
            // item (item type 1) increments the counter at quality - 1, so quality 1 goes to slot
            // 0.
            if (stepDrop)
                sdp.DealStepDrop(cfg.id);
            else
            {
                for (int a = 0; a < listResult.Count; ++a)
                {
                    var item = listResult[a];
                    if (item.cfgitem.type == 1)
                        sdp.arrEquipDropForStep[item.cfgitem.quality - 1]++;
                }
            }
            return listResult;
        }

        /// <summary>
        /// Unlike the single path, every pool with entries contributes, and no pool has a chance
        /// check: each adds exactly its count of items, chosen by roll modulo the entry count.
        /// fixed_ is always false here, so no gold or experience bonus applies.
        /// </summary>
        static List<LgcItem> CpuDropMulti(Cfgdrop cfg, BaseLgcActor player, int elementLv)
        {
            var sdp = SingletonDataPool<DplPlayer>.Instance;
            var listResult = new List<LgcItem>();

            int id, min, max;
            int fix = cfg.special.Length / 3;
            int count = cfg.special_count;
            if (fix > 0)
            {
                for (int a = 0; a < count; ++a)
                {
                    var odds1 = LgcRandomNumber.Get();
                    odds1 = (odds1 % fix) * 3;
                    id = cfg.special[odds1];
                    min = cfg.special[odds1 + 1];
                    max = cfg.special[odds1 + 2];
                    var item = GenItem(id, cfg, player, elementLv, min, max, false);
                    listResult.Add(item);
                }
            }

            fix = cfg.normal.Length / 3;
            count = cfg.normal_count;
            if (fix > 0)
            {
                for (int a = 0; a < count; ++a)
                {
                    var odds1 = LgcRandomNumber.Get();
                    odds1 = (odds1 % fix) * 3;
                    id = cfg.normal[odds1];
                    min = cfg.normal[odds1 + 1];
                    max = cfg.normal[odds1 + 2];
                    var item = GenItem(id, cfg, player, elementLv, min, max, false);
                    listResult.Add(item);
                }
            }

            fix = cfg.fixed_.Length / 3;
            count = cfg.fixed_count;
            if (fix > 0)
            {
                for (int a = 0; a < count; ++a)
                {
                    var odds1 = LgcRandomNumber.Get();
                    odds1 = (odds1 % fix) * 3;
                    id = cfg.fixed_[odds1];
                    min = cfg.fixed_[odds1 + 1];
                    max = cfg.fixed_[odds1 + 2];
                    var item = GenItem(id, cfg, player, elementLv, min, max, false);
                    listResult.Add(item);
                }
            }

            // The step pool comes last here. It sets stepDrop whenever its condition holds and it
            // has entries, even when step_count is zero.
            fix = cfg.step.Length / 3;
            count = cfg.step_count;
            bool stepDrop = false;
            if (fix > 0 && sdp.IsStepConditionOk(cfg))
            {
                for (int a = 0; a < count; ++a)
                {
                    var odds1 = LgcRandomNumber.Get();
                    odds1 = (odds1 % fix) * 3;
                    id = cfg.step[odds1];
                    min = cfg.step[odds1 + 1];
                    max = cfg.step[odds1 + 2];
                    var item = GenItem(id, cfg, player, elementLv, min, max, false);
                    listResult.Add(item);
                }
                stepDrop = true;
            }

            // When stepDrop is set, no equipment from any pool in this call is counted, including
            // items from the special, normal and fixed pools.
            if (stepDrop)
                sdp.DealStepDrop(cfg.id);
            else
            {
                for (int a = 0; a < listResult.Count; ++a)
                {
                    var item = listResult[a];
                    if (item.cfgitem.type == 1)
                        sdp.arrEquipDropForStep[item.cfgitem.quality - 1]++;
                }
            }
            return listResult;
        }

        /// <summary>
        /// Builds one item from a chosen entry. Equipment (item type 1) ignores the entry's min and
        /// max and takes its level range and start-level mode from equip_level. Every other type
        /// uses min and max as an inclusive stack-count range.
        /// </summary>
        static LgcItem GenItem(int id, Cfgdrop cfg, BaseLgcActor player, int elementLv, int min, int max, bool fixed_)
        {
            var cfgitem = Cfgitem.Get(id);

            if (cfgitem.type == 1)
            {
                //装备等级
                min = cfg.equip_level[1];
                max = cfg.equip_level[2];
                // range counts inclusive values: min 2 and max 5 give 4 possible offsets.
                int range = max - min + 1;
                int startLevel = 0;
                // equip_level[0] picks the start level. A mode outside 1 to 4 leaves startLevel at
                // 0, the same as mode 4.
                int type = cfg.equip_level[0];
                switch (type)
                {
                    case 1:
                        startLevel = player.level;
                        break;
                    case 2:
                        startLevel = elementLv;
                        break;
                    case 3:
                        startLevel = Mathf.Min(player.level, elementLv);//角色等级和关卡等级中较小值
                        break;
                    case 4:
                        startLevel = 0;
                        break;
                }
                // Level is the start level plus a value in min..max. With min 2, max 5, mode 1 and
                // player level 10, a draw of 17 gives 17 % 4 + 2 + 10 = 13.
                int level = UnityEngine.Random.Range(0, 1000 + max) % range + min + startLevel;
                level = level < 1 ? 1 : level;
                var equip = BaseLgcElement.Create<LgcItem>();
                equip.InitFromCfg(id, level);
                return equip;
            }

            {
                int range = max - min + 1;
                // Same inclusive draw for the stack count. For example, min 10 and max 20 give
                // range 11, so a draw of 25 gives 25 % 11 + 10 = 13.
                int count = UnityEngine.Random.Range(0, 1000 + max) % range + min;
                if (fixed_ && cfgitem.overlay != 1)
                {
                    int odds = 0;
                    // Only type 4 reads GOLD_UP and only type 6 reads EXP_UP. Other types keep
                    // odds at 0, so the count is unchanged.
                    if (cfgitem.type == 4)
                        odds = player.GetFinalAttr(AttrType.GOLD_UP);
                    else if (cfgitem.type == 6)
                        odds = player.GetFinalAttr(AttrType.EXP_UP);
                    // Percentage bonus: 50 gold with GOLD_UP 20 gives 50 + 10 = 60. Items with
                    // overlay 1 never get it.
                    count += count * odds / 100;
                }
                var item = BaseLgcElement.Create<LgcItem>();
                item.InitFromCfg(id, count);
                return item;
            }
        }
    }
}
