/*
 * Equipment item state: rolled attributes, equipment skills, level, enhancement and re-roll count,
 * all derived from Cfgequip and level templates. attrs holds current values and baseAttrs the
 * unenhanced ones, both indexed by attribute type. Enhancement recomputes attrs from baseAttrs,
 * while SetLevel and RandomBaseAttr roll new values into attrs and copy them into baseAttrs. Set,
 * run by Create when sid is nonzero, must precede SetLevel because the rolls read cfgequip.
 * Display names are cached per language in showName and cleared when enhancement or
 * deserialization changes the item.
 */
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using UnityEngine;

/// <summary>
///     装备
/// </summary>
public class Equipment : AbsItem
{
    /// <summary>
    /// Indexed by attribute type number. Slots 23 and 24 hold the damage pair rolled from the
    /// template's att_dmg.
    /// </summary>
    public int[] attrs = new int[142];
    private LanguageType nameLan;

    /// <summary>
    /// Holds at most five equipment skills, matching the clamp in Set. arrEquipSkillDamage holds
    /// each skill's rolled damage at the same index.
    /// </summary>
    public int[] arrEquipSkill = new int[5];
    public int[] arrEquipSkillDamage = new int[5];

    public int level;
    public int enhancementLevel;
    public int baptizeCount;
    public int[] baseAttrs = new int[142];

    internal Cfgequip cfgequip;

    public int equipSkillCount;
    public int skill;

    private string showName;

    public override int type => 2;

    /// <summary>
    /// The cached name is reused only while the language is unchanged; otherwise it is rebuilt. The
    /// enhancement suffix is added when showLevel is true.
    /// </summary>
    public string GetShowName(bool showLevel = true)
    {
        if (!string.IsNullOrEmpty(showName) && nameLan == T.currLanguage)
        {
            if (!showLevel) return showName;

            return showName + enhancementLevelText(enhancementLevel);
        }

        nameLan = T.currLanguage;


        if (quality == 6)
        {
            // Quality 6 names put the first equipment skill's name, when there is one, before the
            // base item name.
            var skill = equipSkillCount > 0 ? Cfgequip_skill.Get(arrEquipSkill[0]) : null;
            showName = skill == null ? string.Empty : T.t(skill.name);
            showName = showName + " " + T.t(cfg.name);
        }
        else if (quality > 1 && quality < 6)
        {
            var skill = equipSkillCount > 0 ? Cfgequip_skill.Get(arrEquipSkill[0]) : null;
            showName = skill == null ? string.Empty : T.t(skill.name);
            var max1 = 0;
            var max2 = 0;
            var max1_v = 0;
            var max2_v = 0;
            // Scans attribute slots 2 to 10 and then 34. When i reaches 11 it jumps to 34, and the
            // next increment ends the loop.
            for (var i = 2; i <= 11; i++)
            {
                if (i == 11) i = 34;

                var value = attrs[i];

                // Keeps the two largest values, and a new value replaces whichever kept slot is
                // smaller. With attrs[3] = 50, attrs[5] = 80 and the rest zero, 3 fills max2
                // first, then 5 replaces max1 because 0 < 50.
                if (value <= max1_v && value <= max2_v) continue;

                var x = max1_v < max2_v;
                max1 = x ? i : max1;
                max2 = x ? max2 : i;
                max1_v = x ? value : max1_v;
                max2_v = x ? max2_v : value;
            }

            // The key is the smaller index times 100 plus the larger, or the index itself when
            // both are equal. The example above gives 3 * 100 + 5 = 305. A single positive
            // attribute at slot 7 gives key 7, since max1 stays 0.
            var combine = Cfgatt_combine.Get(max1 == max2 ? max1 : max1 > max2 ? max2 * 100 + max1 : max1 * 100 + max2);
            if (combine != null) showName += T.t(combine.name);

            showName = showName + " " + T.t(cfg.name);
        }
        else
        {
            showName = T.t(cfg.name);
        }

        if (!showLevel) return showName;

        return showName + enhancementLevelText(enhancementLevel);
    }

    private string enhancementLevelText(int enhancementLevel)
    {
        // No suffix at level 0; otherwise a green rich-text +N.
        if (enhancementLevel <= 0) return "";

        return "<color=#3BFF00>+" + enhancementLevel + "</color>";
    }

    public void Enhancement(int level = 1)
    {
        // If no enhancement row exists for the target level nothing changes, so enhancing past the
        // end of the table has no effect.
        var cfgEquipEnhancement = Cfgequip_enhancement.Get(enhancementLevel + level);

        if (cfgEquipEnhancement == null) return;

        enhancementLevel += level;

        // Only nonzero attributes in slots 2 to 24 are scaled, each from its base value: base 100
        // with equation 150 gives 100 + ceil(15) = 115.
        for (var i = 2; i <= 24; i++)
            if (attrs[i] != 0)
                attrs[i] = baseAttrs[i] + Mathf.CeilToInt(baseAttrs[i] * cfgEquipEnhancement.equation / 1000f);

        // Clears the cached name so the new level shows the next time the name is read.
        CleanShowName();
    }

    public void CleanShowName()
    {
        showName = string.Empty;
    }

    public Dictionary<int, int> GetExtractorItem()
    {
        var itemDict = new Dictionary<int, int>();


        // Each extractor entry is an [item, count] pair, and repeated item ids add their counts.
        foreach (var tmp in cfgequip.extractor_items)
        {
            var Index = tmp[0];
            var Count = tmp[1];
            if (!itemDict.TryAdd(Index, Count)) itemDict[Index] += Count;
        }


        for (var i = 1; i <= enhancementLevel; i++)
        {
            var cfgEquipEnhancement = Cfgequip_enhancement.Get(i);
            if (cfgEquipEnhancement != null)
            {
                // Uses the first enhancement item row whose first element matches this equipment's
                // sub_type and reads the rest as item, count pairs. Row {3, 101, 2, 102, 5} adds 2
                // of item 101 and 5 of item 102, and an odd trailing value is ignored.
                var items = cfgEquipEnhancement.items.Where(x => x[0] == cfgequip.sub_type);
                if (items.Any())
                {
                    var tmpitems = items.ToList()[0].Where((_, j) => j > 0).ToList();

                    for (var j = 0; j < tmpitems.Count / 2; j++)
                    {
                        var index = tmpitems[j * 2];
                        var count = tmpitems[j * 2 + 1];

                        if (itemDict.Any(x => x.Key == index))
                            itemDict[index] += count;
                        else
                            itemDict.Add(index, count);
                    }
                }
            }
        }

        return itemDict;
    }

    protected override void Set(int sid, int count)
    {
        base.Set(sid, count);

        // Resets per-instance state, since Create may hand back a reused object.
        showName = string.Empty;
        enhancementLevel = 0;
        baptizeCount = 0;
        cfgequip = Cfgequip.Get(sid);
        skill = cfgequip.skill;
        equipSkillCount = cfgequip.equip_skill_rnd_count;


        // The skill count is limited by the number of configured skills and by the five-slot
        // arrays.
        var cfgLen = cfgequip.equip_skill.Length;
        equipSkillCount = equipSkillCount > cfgLen ? cfgLen : equipSkillCount;
        equipSkillCount = equipSkillCount > 5 ? 5 : equipSkillCount;


        // When every configured skill fits, they are all taken in config order without randomness.
        if (equipSkillCount > 0 && equipSkillCount == cfgLen)
        {
			for (var i = 0; i < equipSkillCount; i++)
			{
				arrEquipSkill[i] = cfgequip.equip_skill[i];
				var cfgequipSkill = Cfgequip_skill.Get(arrEquipSkill[i]);

				// Damage is the single configured value, 1000 when none is configured, or a roll
				// between the first two values. The integer Random.Range excludes the upper bound.
				arrEquipSkillDamage[i] = cfgequipSkill.attack_damage.Length switch
				{
					1 => cfgequipSkill.attack_damage[0],
					0 => 1000,
					_ => UnityEngine.Random.Range(cfgequipSkill.attack_damage[0], cfgequipSkill.attack_damage[1])
				};
			}

            return;
        }

        if (equipSkillCount > 0)
        {
            listRndIndex.Clear();

            // Draws distinct random indices into the configured skills until enough are collected.
            // The loop can finish because equipSkillCount is below cfgLen on this path.
            while (listRndIndex.Count < equipSkillCount)
            {
                var index = Random.Range(0, 1000) % cfgLen;
                if (!listRndIndex.Contains(index)) listRndIndex.Add(index);
            }

            // Sorting keeps the chosen skills in config order.
            listRndIndex.Sort();


            for (var i = 0; i < equipSkillCount; i++)
            {
                arrEquipSkill[i] = cfgequip.equip_skill[listRndIndex[i]];
                var cfgequipSkill = Cfgequip_skill.Get(arrEquipSkill[i]);

				arrEquipSkillDamage[i] = cfgequipSkill.attack_damage.Length switch
				{
					1 => cfgequipSkill.attack_damage[0],
					0 => 1000,
					_ => UnityEngine.Random.Range(cfgequipSkill.attack_damage[0], cfgequipSkill.attack_damage[1])
				};
			}
        }
    }

    public override byte[] SerializeProto()
    {
        var proto = new soulequip();
        // Nests the base item message by parsing the bytes that AbsItem produces.
        proto.BaseItem = absItem.Parser.ParseFrom(base.SerializeProto());
        proto.Level = level;
        proto.EquipSkillCount = equipSkillCount;
        proto.Attrs.Clear();
        for (var i = 0; i < attrs.Length; i++) proto.Attrs.Add(attrs[i]);


        // Only the first equipSkillCount skill slots are written, and DeserializeProto reads back
        // the same count.
        for (var i = 0; i < equipSkillCount; i++)
        {
            var skill = new equipSkill();
            skill.EquipSkill = arrEquipSkill[i];
            skill.EquipSkillDamage = arrEquipSkillDamage[i];
            proto.Equipskills.Add(skill);
        }


        proto.BaseeAttrs.Clear();
        for (var i = 0; i < baseAttrs.Length; i++) proto.BaseeAttrs.Add(baseAttrs[i]);
        proto.EnhancementLevel = enhancementLevel;
        proto.Skill = skill;
        proto.BaptizeCount = baptizeCount;

        return proto.ToByteArray();
    }

    public override void DeserializeProto(byte[] data)
    {
        // Drops any cached name so it is rebuilt from the loaded data.
        showName = string.Empty;

        var equipObj = soulequip.Parser.ParseFrom(data);
        base.DeserializeProto(equipObj.BaseItem.ToByteArray());
        level = equipObj.Level;
        equipSkillCount = equipObj.EquipSkillCount;
        System.Array.Clear(attrs, 0, attrs.Length);
        // Copies at most attrs.Length saved values. Slots missing from the data stay zero after
        // the clear.
        var len = Mathf.Min(equipObj.Attrs.Count, attrs.Length);
        for (var i = 0; i < len; i++) attrs[i] = equipObj.Attrs[i];

        for (var i = 0; i < equipSkillCount; i++)
        {
            arrEquipSkill[i] = equipObj.Equipskills[i].EquipSkill;
            arrEquipSkillDamage[i] = equipObj.Equipskills[i].EquipSkillDamage;
        }

        System.Array.Clear(baseAttrs, 0, baseAttrs.Length);
        for (var i = 0; i < len; i++) baseAttrs[i] = equipObj.BaseeAttrs[i];
        enhancementLevel = equipObj.EnhancementLevel;
        skill = equipObj.Skill;
        baptizeCount = equipObj.BaptizeCount;
        cfgequip = Cfgequip.Get(sid);

        // A saved skill of zero falls back to the configured skill.
        if (skill == 0) skill = cfgequip.skill;

        // Slot 1 equipment other than sub_type 4 that was saved with no damage pair gets one
        // rolled here from the level template, then scaled by the current enhancement.
        if (cfgequip.slot == 1 &&
            cfgequip.sub_type != 4 &&
            baseAttrs[23] == 0 &&
            baseAttrs[24] == 0)
        {
            var cfgEquipTemplate = Cfgequip_template.GetByLevel(level).att_dmg;
            var cfgDmgRndValue = cfgequip.att_dmg_rnd;

            if (cfgEquipTemplate.Length < 2 || cfgDmgRndValue.Length < 2)
            {
                return;
            }

            var rndRange = cfgEquipTemplate[1] - cfgEquipTemplate[0] + 1;
            // Rolls a value from att_dmg[0] to att_dmg[1] inclusive: with [10, 20] the range is 11
            // and the result falls between 10 and 20. With att_dmg_rnd [800, 1200] and a roll of
            // 15, base damage becomes 12 and 18.
            var minDmg = Random.Range(0, cfgEquipTemplate[1] * 10) % rndRange + cfgEquipTemplate[0];


            baseAttrs[23] = minDmg * cfgDmgRndValue[0] / 1000;
            baseAttrs[24] = minDmg * cfgDmgRndValue[1] / 1000;

            // Scaled the same way as in Enhancement. Without a row for the current level the base
            // values are used unchanged.
            var _cfgequip_enhancement = Cfgequip_enhancement.Get(enhancementLevel);
            if (_cfgequip_enhancement != null)
            {
                attrs[23] = baseAttrs[23] + Mathf.CeilToInt(baseAttrs[23] * _cfgequip_enhancement.equation / 1000f);
                attrs[24] = baseAttrs[24] + Mathf.CeilToInt(baseAttrs[24] * _cfgequip_enhancement.equation / 1000f);
            }
            else
            {
                attrs[23] = baseAttrs[23];
                attrs[24] = baseAttrs[24];
            }
        }
    }

    public void SetLevel(int lv)
    {
        // Levels below 1 are raised to 1.
        lv = lv < 1 ? 1 : lv;

        level = lv;
        System.Array.Clear(attrs, 0, attrs.Length);
        RandomBaseAttr();


        var attDmg = Cfgequip_template.GetByLevel(level).att_dmg;
        var dmgRnd = cfgequip.att_dmg_rnd;

        if (attDmg.Length >= 2 && dmgRnd.Length >= 2)
        {
            var rnd = attDmg[1] - attDmg[0] + 1;
            var v0 = Random.Range(0, attDmg[1] * 10) % rnd + attDmg[0];
            attrs[23] = v0 * dmgRnd[0] / 1000;
            attrs[24] = v0 * dmgRnd[1] / 1000;
        }


        // The freshly rolled attributes become the new base for later enhancement.
        System.Array.Copy(attrs, baseAttrs, attrs.Length);
    }

    public void RandomBaseAttr()
    {
        // Clears slots 2 to 20, the range the template switch below can fill.
        System.Array.Clear(attrs, 2, 19);
        // The number of rolls is drawn from att_rnd_count[0] to att_rnd_count[1] inclusive.
        var v = cfgequip.att_rnd_count[1] - cfgequip.att_rnd_count[0] + 1;
        var count = Random.Range(0, 1000) % v + cfgequip.att_rnd_count[0];
        var rndTypeLength = cfgequip.att_rnd_type.Length;
        var cfgequipTemplate = Cfgequip_template.GetByLevel(level);

        for (var i = 0; i < count; i++)
        {
            // Types are drawn with replacement, so one attribute can receive several rolls whose
            // values add up.
            var index = Random.Range(0, 1000) % rndTypeLength;
            var attType = cfgequip.att_rnd_type[index];

            int[] tmp = attType switch
            {
                2 => cfgequipTemplate.att_max_hp,
                3 => cfgequipTemplate.att_atk,
                4 => cfgequipTemplate.att_def,
                5 => cfgequipTemplate.att_matk,
                6 => cfgequipTemplate.att_mdef,
                7 => cfgequipTemplate.att_nimble,
                8 => cfgequipTemplate.att_lucky,
                9 => cfgequipTemplate.att_crit,
                10 => cfgequipTemplate.att_crit_damage,
                11 => cfgequipTemplate.att_reduce_damage,
                12 => cfgequipTemplate.att_atk_speed,
                13 => cfgequipTemplate.att_bloodsucking,
                14 => cfgequipTemplate.att_hp_recover,
                15 => cfgequipTemplate.att_ice,
                16 => cfgequipTemplate.att_fire,
                17 => cfgequipTemplate.att_poison,
                18 => cfgequipTemplate.att_thunder,
                19 => cfgequipTemplate.att_light,
                20 => cfgequipTemplate.att_dark,
                _ => null
            };

            // Types outside 2 to 20, and template ranges shorter than two entries, are skipped.
            if (tmp is { Length: >= 2 })
            {
                v = tmp[1] - tmp[0] + 1;

                // Adds a value in [tmp[0], tmp[1]] by taking a modulo over a wider random range.
                attrs[attType] += Random.Range(0, tmp[1] * 10) % v + tmp[0];
            }
        }

        System.Array.Copy(attrs, 2, baseAttrs, 2, 19);
    }

    /// <summary>
    /// Uses integer arithmetic: with sell_price 100, level 10 and a factor of 20, the price is 100
    /// + 1000 / 20 = 150.
    /// </summary>
    public override int SellPrice => cfg.sell_price + (cfg.sell_price * level / Cfgglobal.EQUIP_PRICE_FACTOR);

    public override int BuyPrice => cfg.buy_price + (cfg.buy_price * level / Cfgglobal.EQUIP_PRICE_FACTOR);

    public int BuySoulPrice => 0;

    public override AbsItem Copy()
    {
        // Create runs Set, which rolls fresh skills. The copies that follow overwrite the arrays,
        // levels, quality and skill with this item's values.
        var copyEquip = Create<Equipment>(sid, count);
        System.Array.Copy(attrs, copyEquip.attrs, attrs.Length);
        System.Array.Copy(baseAttrs, copyEquip.baseAttrs, attrs.Length);
        System.Array.Copy(arrEquipSkill, copyEquip.arrEquipSkill, arrEquipSkill.Length);
        System.Array.Copy(arrEquipSkillDamage, copyEquip.arrEquipSkillDamage, arrEquipSkillDamage.Length);
        copyEquip.cfgequip = cfgequip;
        copyEquip.level = level;
        copyEquip.enhancementLevel = enhancementLevel;
        copyEquip.quality = quality;
        copyEquip.skill = skill;
        return copyEquip;
    }

    /// <summary>
    /// Shared scratch list for the skill draw in Set.
    /// </summary>
    private static List<int> listRndIndex = new();
}
