/*
 * Holds the equip_skill table as static, lazily decoded row objects: condition checks, talent and
 * buff references, attack parameters and two text columns. FillBinary must run first to load the
 * row count, the string blob, the per-row id and offset index, and the row blob. Get decodes one
 * row on first request, and GetAll and CacheAll decode all remaining rows through ReadRow, which
 * caches each row in arrData by index and in dictData by id. The desc and name columns stay as
 * offsets into baStringData until their getter first runs. The row blob is released after the last
 * row, but the string blob is kept for those later reads.
 */
using System.Collections.Generic;

// Auto Generated Code
/// <summary>表名,用于代码引用  equip_skill(装备技能)</summary>
public class Cfgequip_skill
{
    public const string fileName = "equip_skill";
    static Cfgequip_skill[] arrData = null;
    static Dictionary<int, Cfgequip_skill>dictData = null;
    static int readedRowCount;
    static int _rowCount;
    static bool hasKeyColumn;
    static int[] arrID;
    static int[] arrRowDataPosition;
    static ByteArray baTableData = null;
    static ByteArray baStringData = null;
    private int m_id;
    public int id { get { return m_id; } }
    private string m_desc;
    /// <summary>
    /// Offset of desc in baStringData, where -1 means empty and -2 means m_desc already holds the
    /// decoded text.
    /// </summary>
    private int m_desc_ba_pos;
    public string desc
    {
        get
        {
            // For an offset of 40, the first read seeks baStringData to 40, decodes the string and
            // marks the offset -2. Later reads return the cached string without touching the blob.
            // Seeking every time is required because all rows share one string blob and its
            // position.
            if (m_desc_ba_pos != -2)
            {
                baStringData.position = m_desc_ba_pos;
                if (m_desc_ba_pos == -1)
                {
                    m_desc = "";
                }
                else
                {
                    m_desc = baStringData.Read_string();
                }
                m_desc_ba_pos = -2; // 已经读取过，不需要重新读取
            }
            return m_desc;
        }
    }
    private int[] m_check_player_att;
    public int[] check_player_att { get { return m_check_player_att; } }
    private int[] m_check_monster_att;
    public int[] check_monster_att { get { return m_check_monster_att; } }
    private int m_check_combo_hit;
    public int check_combo_hit { get { return m_check_combo_hit; } }
    private int m_check_player_stay;
    public int check_player_stay { get { return m_check_player_stay; } }
    private int m_check_back_hit;
    public int check_back_hit { get { return m_check_back_hit; } }
    private int[] m_check_monster_type;
    public int[] check_monster_type { get { return m_check_monster_type; } }
    private int m_check_monster_dead;
    public int check_monster_dead { get { return m_check_monster_dead; } }
    private int[] m_check_monster_buff;
    public int[] check_monster_buff { get { return m_check_monster_buff; } }
    private int[] m_check_equip_type;
    public int[] check_equip_type { get { return m_check_equip_type; } }
    private int m_check_enhancement;
    public int check_enhancement { get { return m_check_enhancement; } }
    private int[] m_check_skill;
    public int[] check_skill { get { return m_check_skill; } }
    private int m_check_pet;
    public int check_pet { get { return m_check_pet; } }
    private int m_player_buff;
    public int player_buff { get { return m_player_buff; } }
    private int[] m_talent_id;
    public int[] talent_id { get { return m_talent_id; } }
    private int[] m_talent_param;
    public int[] talent_param { get { return m_talent_param; } }
    private int m_skill_buff;
    public int skill_buff { get { return m_skill_buff; } }
    private int m_attack_type;
    public int attack_type { get { return m_attack_type; } }
    private int m_attack_self_buff;
    public int attack_self_buff { get { return m_attack_self_buff; } }
    private int m_attack_buff;
    public int attack_buff { get { return m_attack_buff; } }
    private int[] m_attack_damage;
    public int[] attack_damage { get { return m_attack_damage; } }
    private int m_attack_damage_multi;
    public int attack_damage_multi { get { return m_attack_damage_multi; } }
    private string m_name;
    /// <summary>
    /// Same scheme as desc: -1 means empty, -2 means already decoded, and any other value is an
    /// offset into baStringData.
    /// </summary>
    private int m_name_ba_pos;
    public string name
    {
        get
        {
            if (m_name_ba_pos != -2)
            {
                baStringData.position = m_name_ba_pos;
                if (m_name_ba_pos == -1)
                {
                    m_name = "";
                }
                else
                {
                    m_name = baStringData.Read_string();
                }
                m_name_ba_pos = -2; // 已经读取过，不需要重新读取
            }
            return m_name;
        }
    }
    public static Cfgequip_skill Get(int v)
    {
        // A dictionary hit returns at once. Otherwise arrID is scanned, and the matching row is
        // decoded from its stored offset. An id missing from arrID yields null.
        if(dictData.TryGetValue(v, out Cfgequip_skill result))
        {
            return result;
        }
        for(int i = 0; i < _rowCount; ++i)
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
    public static Cfgequip_skill[] GetAll()
    {
        // After CacheAll no entry of arrData is null, and that array itself is returned.
        CacheAll();
        return arrData;
    }
    public static int rowCount { get { return _rowCount; } }
    public static bool CacheAll()
    {
        if (readedRowCount >= _rowCount)
        {
            return true;
        }
        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null)
            {
                ReadRow(arrID[i], i, arrRowDataPosition[i]); // 没读取的数据，现在读取出来
            }
        }
        return true;
    }
    internal static void Clear()
    {
        // The row caches and the decode count are reset, and lookups need a new FillBinary before
        // they can run.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }
    internal static void FillBinary(ByteArray ba)
    {
        // Reads follow the stream layout in order: row count, string blob, key flag, an extra int,
        // one id and offset pair per row, then the row blob.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        int position = ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgequip_skill[_rowCount];
        dictData = new Dictionary<int, Cfgequip_skill>(_rowCount);
        for (int i = 0; i < _rowCount; i++)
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
        if (baTableData == null) // 已经全部读取完毕
        {
            return;
        }
        // The count is raised before any column is read, so the call that reaches _rowCount is the
        // one that releases the row blob.
        readedRowCount++;
        baTableData.position = dataPosition;
        Cfgequip_skill tempData = new Cfgequip_skill();
        arrData[rowIndex] = tempData;
        // Dictionary.Add throws on a repeated id, after the row is already placed in arrData.
        dictData.Add(id, tempData);
        tempData.m_id = id;
        // Columns 1 and 23 are string offsets resolved later by the desc and name getters, so the
        // row can be decoded without touching the string blob.
        tempData.m_desc_ba_pos = baTableData.Read_int(); // 1
        // Array columns 2, 3, 7, 9, 10, 12, 15, 16 and 21 carry no trailing number but keep their
        // place in the fixed read order.
        tempData.m_check_player_att = baTableData.Read_int_array();
        tempData.m_check_monster_att = baTableData.Read_int_array();
        tempData.m_check_combo_hit = baTableData.Read_int(); // 4
        tempData.m_check_player_stay = baTableData.Read_int(); // 5
        tempData.m_check_back_hit = baTableData.Read_int(); // 6
        tempData.m_check_monster_type = baTableData.Read_int_array();
        tempData.m_check_monster_dead = baTableData.Read_int(); // 8
        tempData.m_check_monster_buff = baTableData.Read_int_array();
        tempData.m_check_equip_type = baTableData.Read_int_array();
        tempData.m_check_enhancement = baTableData.Read_int(); // 11
        tempData.m_check_skill = baTableData.Read_int_array();
        tempData.m_check_pet = baTableData.Read_int(); // 13
        tempData.m_player_buff = baTableData.Read_int(); // 14
        tempData.m_talent_id = baTableData.Read_int_array();
        tempData.m_talent_param = baTableData.Read_int_array();
        tempData.m_skill_buff = baTableData.Read_int(); // 17
        tempData.m_attack_type = baTableData.Read_int(); // 18
        tempData.m_attack_self_buff = baTableData.Read_int(); // 19
        tempData.m_attack_buff = baTableData.Read_int(); // 20
        tempData.m_attack_damage = baTableData.Read_int_array();
        tempData.m_attack_damage_multi = baTableData.Read_int(); // 22
        tempData.m_name_ba_pos = baTableData.Read_int(); // 23
        // Only the row blob is dropped here, so desc and name on cached rows can still be decoded
        // afterwards.
        if (readedRowCount >= _rowCount)
        {
            baTableData = null;
        }
    }
}
