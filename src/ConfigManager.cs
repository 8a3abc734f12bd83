/*
 * Loads game configuration tables from one binary file into static Cfg tables, through one lazily
 * created shared instance. Initialize loads the file once, and LoadCfgBinary walks it as a series
 * of length-prefixed records, each naming its table. FillBinaryToCfg passes the ByteArray to that
 * table's FillBinary, which reads the record body from the current position. Uninitialize clears
 * every table and resets the flag so a later Initialize loads again.
 */
using UnityEngine;

public class ConfigManager
{
    /// <summary>
    /// Created on the first GetInstance call and kept for the rest of the run.
    /// </summary>
    private static ConfigManager _inst;
	/// <summary>
	/// Set by Initialize and cleared by Uninitialize; a second Initialize while it is true does
	/// nothing.
	/// </summary>
	bool hasInit;

    public static ConfigManager GetInstance() {
		if (_inst == null) {
			_inst = new ConfigManager();
		}
        return _inst;
    }

    public void Initialize(string path)
	{
		// The flag is set before loading, so if LoadCfgBinary throws, later Initialize calls still
		// return here and the file is not read again until Uninitialize runs.
		if (hasInit)
		{
			return;
		}
		hasInit = true;
		LoadCfgBinary(path);
	}

    #region 以下函数为生成

    //反初始化
    public void Uninitialize()
    {
		// Returns early when nothing was loaded, so repeated Uninitialize calls are harmless.
		if (!hasInit)
		{
			return;
		}
        hasInit = false;
		// Each table that FillBinaryToCfg can fill is cleared here, so a later Initialize does not
		// load on top of old rows.
		Cfgachievement.Clear();
		Cfgai.Clear();
		Cfgatt_combine.Clear();
		Cfgaura.Clear();
		Cfgblack_tree_card.Clear();
		Cfgbuff.Clear();
		Cfgbuilding.Clear();
		Cfgbullet.Clear();
		Cfgcinema.Clear();
		Cfgdrop.Clear();
		Cfgequip.Clear();
		Cfgequip_enhancement.Clear();
		Cfgequip_skill.Clear();
		Cfgequip_template.Clear();
		Cfgevent.Clear();
		Cfgevent_group.Clear();
		Cfgglobal.Clear();
		Cfghelp.Clear();
		Cfginteract.Clear();
		Cfgitem.Clear();
		Cfgloading_tips.Clear();
		Cfgmap.Clear();
		Cfgmap_element.Clear();
		Cfgmap_level.Clear();
		Cfgminimap.Clear();
		Cfgpassive_skill.Clear();
		Cfgpet_enhance.Clear();
		Cfgplayer_att_max.Clear();
		Cfgplayer_intensify_template.Clear();
		Cfgplayer_level.Clear();
		Cfgroguelike_pool.Clear();
		Cfgrole.Clear();
		Cfgrole_template.Clear();
		Cfgsacred.Clear();
		Cfgscene_guide.Clear();
		Cfgscene_trigger.Clear();
		Cfgshield_skill.Clear();
		Cfgshop.Clear();
		Cfgskill.Clear();
		Cfgsummon.Clear();
		Cfgtalent.Clear();
		Cfgtalent_equip.Clear();
		Cfgtalent_skill.Clear();
		Cfgtask.Clear();
		Cfgtheme.Clear();
		Cfgtrap.Clear();

    }

    /// <summary>
    /// Each record is a 4-byte int length, a name string, then the table's body; the length covers
    /// the whole record, including its own 4 bytes.
    /// </summary>
    void LoadCfgBinary(string path)
    {
        ByteArray ba = new ByteArray(path);
        while (ba.position < ba.length)
        {
            int oldPos = ba.position;
            int bin_length;
            bin_length = ba.Read_int();
            // Moves past the 4-byte length field, so the name read starts at oldPos + 4.
            ba.position = oldPos + 4;
            string binname = ba.Read_string();
            FillBinaryToCfg(binname, ba);
            // A mismatch means the table read more or less than its record holds. Example: a
            // record at 0 with length 120 whose table stops reading at 116 logs the error. Loading
            // then continues with the next record.
            if((oldPos + bin_length) != ba.position)
            {
                UnityEngine.Debug.LogError("解析配置错误：" + binname + ",oldPos=" + oldPos + ",len=" + bin_length + ",pos=" + ba.position);
            }
            // Jumps to the recorded end no matter how much was read, so one bad record cannot
            // shift the start of the records after it. In the example above, the next record
            // starts at 120.
            ba.position = oldPos + bin_length;
        }
    }

    /// <summary>
    /// Matches the name exactly and calls only the first table that matches. An unknown name reads
    /// nothing, so the check in LoadCfgBinary logs an error unless the record has no body, and the
    /// record is then skipped.
    /// </summary>
    void FillBinaryToCfg(string fileName, ByteArray ba) {
        if(fileName == "achievement") {
		 	Cfgachievement.FillBinary(ba);
		 	return;
        }
		if(fileName == "ai") {
		 	Cfgai.FillBinary(ba);
		 	return;
        }
		if(fileName == "att_combine") {
		 	Cfgatt_combine.FillBinary(ba);
		 	return;
        }
		if(fileName == "aura") {
		 	Cfgaura.FillBinary(ba);
		 	return;
        }
		if(fileName == "black_tree_card") {
		 	Cfgblack_tree_card.FillBinary(ba);
		 	return;
        }
		if(fileName == "buff") {
		 	Cfgbuff.FillBinary(ba);
		 	return;
        }
		if(fileName == "building") {
		 	Cfgbuilding.FillBinary(ba);
		 	return;
        }
		if(fileName == "bullet") {
		 	Cfgbullet.FillBinary(ba);
		 	return;
        }
		if(fileName == "cinema") {
		 	Cfgcinema.FillBinary(ba);
		 	return;
        }
		if(fileName == "drop") {
		 	Cfgdrop.FillBinary(ba);
		 	return;
        }
		if(fileName == "equip") {
		 	Cfgequip.FillBinary(ba);
		 	return;
        }
		if(fileName == "equip_enhancement") {
		 	Cfgequip_enhancement.FillBinary(ba);
		 	return;
        }
		if(fileName == "equip_skill") {
		 	Cfgequip_skill.FillBinary(ba);
		 	return;
        }
		if(fileName == "equip_template") {
		 	Cfgequip_template.FillBinary(ba);
		 	return;
        }
		if(fileName == "event") {
		 	Cfgevent.FillBinary(ba);
		 	return;
        }
		if(fileName == "event_group") {
		 	Cfgevent_group.FillBinary(ba);
		 	return;
        }
		if(fileName == "global") {
		 	Cfgglobal.FillBinary(ba);
		 	return;
        }
		if(fileName == "help") {
		 	Cfghelp.FillBinary(ba);
		 	return;
        }
		if(fileName == "interact") {
		 	Cfginteract.FillBinary(ba);
		 	return;
        }
		if(fileName == "item") {
		 	Cfgitem.FillBinary(ba);
		 	return;
        }
		if(fileName == "loading_tips") {
		 	Cfgloading_tips.FillBinary(ba);
		 	return;
        }
		if(fileName == "map") {
		 	Cfgmap.FillBinary(ba);
		 	return;
        }
		if(fileName == "map_element") {
		 	Cfgmap_element.FillBinary(ba);
		 	return;
        }
		if(fileName == "map_level") {
		 	Cfgmap_level.FillBinary(ba);
		 	return;
        }
		if(fileName == "minimap") {
		 	Cfgminimap.FillBinary(ba);
		 	return;
        }
		if(fileName == "passive_skill") {
		 	Cfgpassive_skill.FillBinary(ba);
		 	return;
        }
		if(fileName == "pet_enhance") {
		 	Cfgpet_enhance.FillBinary(ba);
		 	return;
        }
		if(fileName == "player_att_max") {
		 	Cfgplayer_att_max.FillBinary(ba);
		 	return;
        }
		if(fileName == "player_intensify_template") {
		 	Cfgplayer_intensify_template.FillBinary(ba);
		 	return;
        }
		if(fileName == "player_level") {
		 	Cfgplayer_level.FillBinary(ba);
		 	return;
        }
		if(fileName == "roguelike_pool") {
		 	Cfgroguelike_pool.FillBinary(ba);
		 	return;
        }
		if(fileName == "role") {
		 	Cfgrole.FillBinary(ba);
		 	return;
        }
		if(fileName == "role_template") {
		 	Cfgrole_template.FillBinary(ba);
		 	return;
        }
		if(fileName == "sacred") {
		 	Cfgsacred.FillBinary(ba);
		 	return;
        }
		if(fileName == "scene_guide") {
		 	Cfgscene_guide.FillBinary(ba);
		 	return;
        }
		if(fileName == "scene_trigger") {
		 	Cfgscene_trigger.FillBinary(ba);
		 	return;
        }
		if(fileName == "shield_skill") {
		 	Cfgshield_skill.FillBinary(ba);
		 	return;
        }
		if(fileName == "shop") {
		 	Cfgshop.FillBinary(ba);
		 	return;
        }
		if(fileName == "skill") {
		 	Cfgskill.FillBinary(ba);
		 	return;
        }
		if(fileName == "summon") {
		 	Cfgsummon.FillBinary(ba);
		 	return;
        }
		if(fileName == "talent") {
		 	Cfgtalent.FillBinary(ba);
		 	return;
        }
		if(fileName == "talent_equip") {
		 	Cfgtalent_equip.FillBinary(ba);
		 	return;
        }
		if(fileName == "talent_skill") {
		 	Cfgtalent_skill.FillBinary(ba);
		 	return;
        }
		if(fileName == "task") {
		 	Cfgtask.FillBinary(ba);
		 	return;
        }
		if(fileName == "theme") {
		 	Cfgtheme.FillBinary(ba);
		 	return;
        }
		if(fileName == "trap") {
		 	Cfgtrap.FillBinary(ba);
		 	return;
        }
	}
    #endregion
}
