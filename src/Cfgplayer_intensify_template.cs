/*
 * Holds player-intensify template rows from a binary blob, decoding each row the first time it is
 * needed. FillBinary must be called first; it reads the row count, the id and byte offset of every
 * row, and the table bytes. Get, GetAll and CacheAll then route through ReadRow, which fills the
 * shared arrData array and dictData map. Each row carries a level, nine per-attribute int arrays
 * and a single cost.
 */
using System.Collections.Generic;

public class Cfgplayer_intensify_template
{
    public const string fileName = "player_intensify_template";
    private static Cfgplayer_intensify_template[] arrData;
    private static Dictionary<int, Cfgplayer_intensify_template> dictData;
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
    private int[] m_att_max_hp;
    public int[] att_max_hp { get { return m_att_max_hp; } }
    private int[] m_att_atk;
    public int[] att_atk { get { return m_att_atk; } }
    private int[] m_att_def;
    public int[] att_def { get { return m_att_def; } }
    private int[] m_att_matk;
    public int[] att_matk { get { return m_att_matk; } }
    private int[] m_att_mdef;
    public int[] att_mdef { get { return m_att_mdef; } }
    private int[] m_att_crit_damage;
    public int[] att_crit_damage { get { return m_att_crit_damage; } }
    private int[] m_att_crit;
    public int[] att_crit { get { return m_att_crit; } }
    private int[] m_att_nimble;
    public int[] att_nimble { get { return m_att_nimble; } }
    private int[] m_att_lucky;
    public int[] att_lucky { get { return m_att_lucky; } }
    private int m_cost;
    public int cost { get { return m_cost; } }

    public static Cfgplayer_intensify_template Get(int v)
    {
        if (dictData.TryGetValue(v, out var value))
        {
            return value;
        }
        // Scanning arrID covers rows that are not yet decoded. When the id appears in neither the
        // dictionary nor arrID, null is returned.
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

    public static Cfgplayer_intensify_template[] GetAll()
    {
        // Any rows still missing are decoded before the shared array is handed back, so no slot is
        // left null while the table bytes remain.
        CacheAll();
        return arrData;
    }

    public static int rowCount { get { return _rowCount; } }

    public static bool CacheAll()
    {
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
        // Header values are read from ba in a fixed sequence, so this order must match the layout
        // of the blob. The arrays are sized from _rowCount before the per-row id/offset pairs are
        // read into them.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        int colCount = ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgplayer_intensify_template[_rowCount];
        dictData = new Dictionary<int, Cfgplayer_intensify_template>(_rowCount);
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
        baTableData.position = dataPosition;
        Cfgplayer_intensify_template row = new Cfgplayer_intensify_template();
        arrData[rowIndex] = row;
        // Dictionary.Add throws on an id that is already present, so two rows with the same id
        // cannot both be decoded.
        dictData.Add(id, row);
        row.m_id = id;
        row.m_level = baTableData.Read_int();
        // Each of the nine attribute columns is read as an int array whose length comes from the
        // blob, and cost follows as a single int. Changing either kind of read misaligns the rest
        // of the row.
        row.m_att_max_hp = baTableData.Read_int_array();
        row.m_att_atk = baTableData.Read_int_array();
        row.m_att_def = baTableData.Read_int_array();
        row.m_att_matk = baTableData.Read_int_array();
        row.m_att_mdef = baTableData.Read_int_array();
        row.m_att_crit_damage = baTableData.Read_int_array();
        row.m_att_crit = baTableData.Read_int_array();
        row.m_att_nimble = baTableData.Read_int_array();
        row.m_att_lucky = baTableData.Read_int_array();
        row.m_cost = baTableData.Read_int();
        // Once every row is built the table bytes are released, and later ReadRow calls return
        // early.
        if (readedRowCount >= _rowCount)
            baTableData = null;
    }
    #region EntityCode

    #endregion
}
