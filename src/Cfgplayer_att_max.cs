/*
 * Loads per-level attribute caps from a binary blob, and adds lookup by level and by attribute
 * code on top of the lazily decoded rows. FillBinary stores ids and row offsets and keeps the
 * table bytes. Get or GetAll triggers ReadRow, which seeks to a row's offset and reads the level
 * followed by eighteen attribute ints. GetByLevel forces every row to decode and scans for a
 * level. GetAttr, called on a row, picks one of those attribute fields by numeric code.
 */
using System.Collections.Generic;

public class Cfgplayer_att_max
{
    public const string fileName = "player_att_max";
    private static Cfgplayer_att_max[] arrData;
    private static Dictionary<int, Cfgplayer_att_max> dictData;
    private static int readedRowCount;

    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    private int m_id;
    public int id { get { return m_id; } }
    private int m_level;
    public int level { get { return m_level; } }
    private int m_att_atk;
    public int att_atk { get { return m_att_atk; } }
    private int m_att_def;
    public int att_def { get { return m_att_def; } }
    private int m_att_matk;
    public int att_matk { get { return m_att_matk; } }
    private int m_att_mdef;
    public int att_mdef { get { return m_att_mdef; } }
    private int m_att_crit_damage;
    public int att_crit_damage { get { return m_att_crit_damage; } }
    private int m_att_crit;
    public int att_crit { get { return m_att_crit; } }
    private int m_att_nimble;
    public int att_nimble { get { return m_att_nimble; } }
    private int m_att_lucky;
    public int att_lucky { get { return m_att_lucky; } }
    private int m_att_reduce_damage;
    public int att_reduce_damage { get { return m_att_reduce_damage; } }
    private int m_att_atk_speed;
    public int att_atk_speed { get { return m_att_atk_speed; } }
    private int m_att_hp_recover;
    public int att_hp_recover { get { return m_att_hp_recover; } }
    private int m_att_bloodsucking;
    public int att_bloodsucking { get { return m_att_bloodsucking; } }
    private int m_att_ice;
    public int att_ice { get { return m_att_ice; } }
    private int m_att_fire;
    public int att_fire { get { return m_att_fire; } }
    private int m_att_poison;
    public int att_poison { get { return m_att_poison; } }
    private int m_att_thunder;
    public int att_thunder { get { return m_att_thunder; } }
    private int m_att_light;
    public int att_light { get { return m_att_light; } }
    private int m_att_dark;
    public int att_dark { get { return m_att_dark; } }

    public static Cfgplayer_att_max Get(int v)
    {
        // dictData is created only in FillBinary, so that must have run first. A dictionary miss
        // falls back to scanning arrID and decoding the matching row.
        if (dictData.TryGetValue(v, out var value))
        {
            return value;
        }
        for (var i = 0; i < _rowCount; i++)
        {
            if (arrID[i] == v)
            {
                if (arrData[i] == null)
                {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
                return arrData[i];
            }
        }
        return null;
    }

    public static Cfgplayer_att_max[] GetAll()
    {
        // The returned array is the cache itself, not a copy, so writing into it changes what
        // later GetAll and GetByLevel calls see.
        CacheAll();
        return arrData;
    }

    public static int rowCount { get { return _rowCount; } }

    public static bool CacheAll()
    {
        // ReadRow is called only for empty slots, so every decode increments readedRowCount once.
        // Equality with _rowCount therefore means all rows are built.
        if (readedRowCount >= _rowCount)
            return true;
        for (var i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null)
            {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
        }
        return true;
    }

    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        int colCount = ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgplayer_att_max[_rowCount];
        dictData = new Dictionary<int, Cfgplayer_att_max>(_rowCount);
        for (var i = 0; i < _rowCount; i++)
        {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        baTableData = ba.ReadByteArray();
    }

    private static void ReadRow(int rowIndex)
    {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }

    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (baTableData == null)
            return;
        ++readedRowCount;
        // Offsets come from FillBinary, so rows can be decoded in any order. The reads below must
        // follow the exported column order, since each field continues where the previous one
        // stopped.
        baTableData.position = dataPosition;
        Cfgplayer_att_max row = new Cfgplayer_att_max();
        arrData[rowIndex] = row;
        dictData.Add(id, row);
        row.m_id = id;
        // The level is read first, then the attribute ints. This read order differs from the code
        // order used by GetAttr.
        row.m_level = baTableData.Read_int();
        row.m_att_atk = baTableData.Read_int();
        row.m_att_def = baTableData.Read_int();
        row.m_att_matk = baTableData.Read_int();
        row.m_att_mdef = baTableData.Read_int();
        row.m_att_crit_damage = baTableData.Read_int();
        row.m_att_crit = baTableData.Read_int();
        row.m_att_nimble = baTableData.Read_int();
        row.m_att_lucky = baTableData.Read_int();
        row.m_att_reduce_damage = baTableData.Read_int();
        row.m_att_atk_speed = baTableData.Read_int();
        row.m_att_hp_recover = baTableData.Read_int();
        row.m_att_bloodsucking = baTableData.Read_int();
        row.m_att_ice = baTableData.Read_int();
        row.m_att_fire = baTableData.Read_int();
        row.m_att_poison = baTableData.Read_int();
        row.m_att_thunder = baTableData.Read_int();
        row.m_att_light = baTableData.Read_int();
        row.m_att_dark = baTableData.Read_int();
        if (readedRowCount >= _rowCount)
            baTableData = null;
    }
    #region EntityCode
 /// <summary>
 /// Decodes all rows, then returns the first whose level matches, or null when none does. For
 /// example, with levels 1 to 50 stored and level 60 asked for, the loop checks every row and
 /// returns null.
 /// </summary>
 public static Cfgplayer_att_max GetByLevel(int level)
    {
          
        Cfgplayer_att_max[] array = Cfgplayer_att_max.GetAll();
        for (int i = 0; i < Cfgplayer_att_max.rowCount; i++)
        {
            Cfgplayer_att_max m_cfg = array[i];
            if (m_cfg.level == level)
            {
                return m_cfg;
            }
        }
        return null;
    }
    //通过index返回指定属性值 GetAttr  
    public int GetAttr(int attrType)
    {
        // Codes 3 to 20 map to the caps, but not in field order: 7 gives att_nimble, 9 att_crit
        // and 10 att_crit_damage, while 13 gives att_bloodsucking and 14 att_hp_recover. Any other
        // code, including 0 to 2, returns 0, which the caller cannot tell apart from a stored cap
        // of 0.
        switch (attrType)
        {
            case 3: return att_atk;
            case 4: return att_def;
            case 5: return att_matk;
            case 6: return att_mdef;
            case 7: return att_nimble;
            case 8: return att_lucky;
            case 9: return att_crit;
            case 10: return att_crit_damage;
            case 11: return att_reduce_damage;
            case 12: return att_atk_speed;
            case 13: return att_bloodsucking;
            case 14: return att_hp_recover;
            case 15: return att_ice;
            case 16: return att_fire;
            case 17: return att_poison;
            case 18: return att_thunder;
            case 19: return att_light;
            case 20: return att_dark;
            default: return 0;
        }
    }
    #endregion
}
