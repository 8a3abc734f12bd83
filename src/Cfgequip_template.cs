/// <summary>
/// Holds equipment template rows read from a binary table; each row has an id, a level and one int
/// array per attribute. FillBinary reads only the header and an index of row ids and byte offsets,
/// and keeps the row bytes undecoded. Get decodes a single row when it is first requested, while
/// CacheAll decodes all remaining rows and is called by GetAll and GetByLevel. Decoded rows are
/// stored both by row index and by id, and readedRowCount counts them so the row bytes can be
/// released after the last one. FillBinary must run before any lookup, and again after Clear.
/// </summary>
public class Cfgequip_template
{
    public const string fileName = "equip_template";
    /// <summary>
    /// Rows in file order; a null slot means that row has not been decoded yet.
    /// </summary>
    private static Cfgequip_template[] arrData;
    /// <summary>
    /// Holds decoded rows only, so an id is missing here until its row has been read.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, Cfgequip_template> dictData;
    private static int readedRowCount;
    private static int _rowCount;
    private static bool hasKeyColumn;
    /// <summary>
    /// Parallel to arrRowDataPosition: arrID[i] is row i's id and arrRowDataPosition[i] is its byte
    /// offset in baTableData.
    /// </summary>
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    private int m_id;
    private int m_level;
    private int[] m_att_max_hp;
    private int[] m_att_atk;
    private int[] m_att_def;
    private int[] m_att_matk;
    private int[] m_att_mdef;
    private int[] m_att_crit_damage;
    private int[] m_att_crit;
    private int[] m_att_nimble;
    private int[] m_att_lucky;
    private int[] m_att_reduce_damage;
    private int[] m_att_atk_speed;
    private int[] m_att_hp_recover;
    private int[] m_att_bloodsucking;
    private int[] m_att_ice;
    private int[] m_att_fire;
    private int[] m_att_poison;
    private int[] m_att_thunder;
    private int[] m_att_light;
    private int[] m_att_dark;
    private int[] m_att_dmg;

    public int id
    {
        get { return m_id; }
    }

    public int level
    {
        get { return m_level; }
    }

    public int[] att_max_hp
    {
        get { return m_att_max_hp; }
    }

    public int[] att_atk
    {
        get { return m_att_atk; }
    }

    public int[] att_def
    {
        get { return m_att_def; }
    }

    public int[] att_matk
    {
        get { return m_att_matk; }
    }

    public int[] att_mdef
    {
        get { return m_att_mdef; }
    }

    public int[] att_crit_damage
    {
        get { return m_att_crit_damage; }
    }

    public int[] att_crit
    {
        get { return m_att_crit; }
    }

    public int[] att_nimble
    {
        get { return m_att_nimble; }
    }

    public int[] att_lucky
    {
        get { return m_att_lucky; }
    }

    public int[] att_reduce_damage
    {
        get { return m_att_reduce_damage; }
    }

    public int[] att_atk_speed
    {
        get { return m_att_atk_speed; }
    }

    public int[] att_hp_recover
    {
        get { return m_att_hp_recover; }
    }

    public int[] att_bloodsucking
    {
        get { return m_att_bloodsucking; }
    }

    public int[] att_ice
    {
        get { return m_att_ice; }
    }

    public int[] att_fire
    {
        get { return m_att_fire; }
    }

    public int[] att_poison
    {
        get { return m_att_poison; }
    }

    public int[] att_thunder
    {
        get { return m_att_thunder; }
    }

    public int[] att_light
    {
        get { return m_att_light; }
    }

    public int[] att_dark
    {
        get { return m_att_dark; }
    }

    public int[] att_dmg
    {
        get { return m_att_dmg; }
    }

    public static Cfgequip_template Get(int v)
    {
        Cfgequip_template temp;
        // Fast path for a row that is already decoded; otherwise the index is scanned in row
        // order, and null is returned if no row has id v.
        if (dictData.TryGetValue(v, out temp)) return temp;
        
        for (int i = 0; i < _rowCount; ++i)
        {
            if (arrID[i] != v) continue;
            if (arrData[i] == null)
            {
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
            return arrData[i];
        }
        
        return null;
    }
    
    public static Cfgequip_template[] GetAll()
    {
        // Returns the shared internal array, not a copy.
        CacheAll();
        return arrData;
    }
    
    public static int rowCount
    {
        get { return _rowCount; }
    }

    public static bool CacheAll()
    {
        if (readedRowCount >= _rowCount) 
            return true;
        
        for (int i = 0; i < _rowCount; ++i)
        {
            // Skips decoded slots, because ReadRow would add the same id to dictData a second
            // time.
            if (arrData[i] != null) continue;
            ReadRow(arrID[i], i, arrRowDataPosition[i]);
        }

        return true;
    }

    #region 二进制加载
    /// <summary>
    /// Drops the decoded rows but keeps _rowCount and the index arrays; FillBinary must run again
    /// before Get, CacheAll or GetAll, which use arrData and dictData.
    /// </summary>
    internal static void Clear()
    {
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }
    
    /// <summary>
    /// Reads, in this order: row count, string block, key-column flag, row size (discarded), one
    /// id/offset pair per row, then the row data block.
    /// </summary>
    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = (ba.Read_int() == 1);
        ba.Read_int(); // 一行数据的Size
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgequip_template[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgequip_template>(_rowCount);
        for (int i = 0; i < _rowCount; ++i)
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
        if (baTableData == null) return;
        // Counted before decoding; with _rowCount 3, the third call brings this to 3 and releases
        // baTableData at the end.
        readedRowCount++;

        // Seeking to the row's own offset lets rows be decoded in any order.
        baTableData.position = dataPosition;
        Cfgequip_template data = new Cfgequip_template();
        arrData[rowIndex] = data;
        // Dictionary.Add throws if the id is already present, so every id in the table must be
        // unique for CacheAll to finish.
        dictData.Add(id, data);

        data.m_id = id;
        // These reads must follow the column order of the binary row; reordering them shifts every
        // later field.
        data.m_level = baTableData.Read_int();
        data.m_att_max_hp = baTableData.Read_int_array();
        data.m_att_atk = baTableData.Read_int_array();
        data.m_att_def = baTableData.Read_int_array();
        data.m_att_matk = baTableData.Read_int_array();
        data.m_att_mdef = baTableData.Read_int_array();
        data.m_att_crit_damage = baTableData.Read_int_array();
        data.m_att_crit = baTableData.Read_int_array();
        data.m_att_nimble = baTableData.Read_int_array();
        data.m_att_lucky = baTableData.Read_int_array();
        data.m_att_reduce_damage = baTableData.Read_int_array();
        data.m_att_atk_speed = baTableData.Read_int_array();
        data.m_att_hp_recover = baTableData.Read_int_array();
        data.m_att_bloodsucking = baTableData.Read_int_array();
        data.m_att_ice = baTableData.Read_int_array();
        data.m_att_fire = baTableData.Read_int_array();
        data.m_att_poison = baTableData.Read_int_array();
        data.m_att_thunder = baTableData.Read_int_array();
        data.m_att_light = baTableData.Read_int_array();
        data.m_att_dark = baTableData.Read_int_array();
        data.m_att_dmg = baTableData.Read_int_array();
        if (readedRowCount >= _rowCount) baTableData = null;
    }
    #endregion
        
    public static Cfgequip_template GetByLevel(int level)
    {
        // Decodes every row first, because the loop reads arrData slots directly.
        CacheAll();
        for (int i = 0; i < _rowCount; i++)
        {
            Cfgequip_template q = arrData[i];
            // Returns the first row in file order that has this level, or null if none does.
            if (q.level == level)
            {
                return q;
            }
        }
        return null;
    }
}
