/*
 * Exposes one configuration table as row objects that are built lazily. FillBinary loads a row
 * index, a shared string block and the packed row bytes, and Get or CacheAll decode a row the
 * first time it is needed. Each decoded row is kept both by position in arrData and by id in
 * dictData. Text columns are not read during row decoding: the row keeps an int offset into
 * baStringData, and each text getter reads and caches its string on first access. The packed row
 * buffer is released after the last row is decoded, while the string block stays loaded for those
 * later reads.
 */
using System.Collections.Generic;

///<summary>
///黑树挖卡牌 black_tree_card.xlsx
///</summary>
public class Cfgblack_tree_card
{
    public const string fileName = "black_tree_card";
    private static Cfgblack_tree_card[] arrData;
    private static Dictionary<int, Cfgblack_tree_card> dictData;
    /// <summary>
    /// Counts decoded rows; when it equals _rowCount, CacheAll returns at once and the packed row
    /// buffer has been released.
    /// </summary>
    private static int readedRowCount = 0;

    private static int _rowCount = 0;
    private static bool hasKeyColumn = false;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    //==========================================================
    private int m_id;
    /// <summary>
    /// m_name_ba_pos holds the offset of the text in baStringData, -1 for an empty value, or -2
    /// once m_name has been filled in.
    /// </summary>
    private string m_name; private int m_name_ba_pos;
    private string m_desc; private int m_desc_ba_pos;
    private string m_img; private int m_img_ba_pos;
    private int[] m_map;
    private int[] m_event_;
    private int[] m_formula;
    private int m_index;
    private int m_echoIndex;
    private int m_explore;

    /// <summary>
    /// 主键
    /// </summary>
    public int id { get { return m_id; } }

    /// <summary>
    /// 标题
    /// </summary>
    public string name
    { get
        {
            // For example, a stored offset of 40 seeks baStringData to 40 and reads the string
            // there; the -2 marker then makes later calls return the cached text without touching
            // the buffer.
            if (m_name_ba_pos != -2)//未加载
            {
                baStringData.position = m_name_ba_pos;
                if (m_name_ba_pos == -1)
                    m_name = "";
                else
                    m_name = baStringData.Read_string();
                m_name_ba_pos = -2;
            }
            return m_name;
        }
    }

    /// <summary>
    /// 说明
    /// </summary>
    public string desc
    { get
        {
            if (m_desc_ba_pos != -2)//未加载
            {
                baStringData.position = m_desc_ba_pos;
                // The seek above still happens, but for -1 nothing is read and the getter returns
                // an empty string.
                if (m_desc_ba_pos == -1)
                    m_desc = "";
                else
                    m_desc = baStringData.Read_string();
                m_desc_ba_pos = -2;
            }
            return m_desc;
        }
    }

    /// <summary>
    /// 图片
    /// </summary>
    public string img
    { get
        {
            if (m_img_ba_pos != -2)//未加载
            {
                baStringData.position = m_img_ba_pos;
                if (m_img_ba_pos == -1)
                    m_img = "";
                else
                    m_img = baStringData.Read_string();
                m_img_ba_pos = -2;
            }
            return m_img;
        }
    }

    /// <summary>
    /// 地图
    /// </summary>
    public int[] map { get { return m_map; } }

    /// <summary>
    /// 事件
    /// </summary>
    public int[] event_ { get { return m_event_; } }

    /// <summary>
    /// 配方
    /// </summary>
    public int[] formula { get { return m_formula; } }

    /// <summary>
    /// 排序
    /// </summary>
    public int index { get { return m_index; } }

    /// <summary>
    /// 回响顺序
    /// </summary>
    public int echoIndex { get { return m_echoIndex; } }

    /// <summary>
    /// 探索点
    /// </summary>
    public int explore { get { return m_explore; } }

    /// <summary>
    /// 获取(行策划自用)
    /// </summary>
    public static Cfgblack_tree_card Get(int v)
    {
        Cfgblack_tree_card o;
        // Only rows decoded earlier are in the dictionary; otherwise the scan below finds the row
        // index and decodes it, or returns null if no row has that id.
        if (dictData.TryGetValue(v, out o))
            return o;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrID[i] == v)
            {
                if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
                return arrData[i];
            }
        }
        
        return null;
    }
    /// <summary>
    /// 获取全部数据(行策划自用)
    /// </summary>
    public static Cfgblack_tree_card[] GetAll()
    {
        // Decodes every row that is not yet decoded before handing out arrData, which is the same
        // array instance the class keeps.
        CacheAll();

        return arrData;
    }

    public static int rowCount { get { return _rowCount; } }

    /// <summary>
    /// 读表数据全部加载到内存
    /// </summary>
    public static bool CacheAll()
    {
        if (readedRowCount >= _rowCount) return true;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null)
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
        }
        return true;
    }
    internal static void Clear()
    {
        // Only the row stores and the counter are reset; _rowCount, arrID and the buffers keep
        // their values, so FillBinary has to run before the next lookup.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        // The value is discarded; reading it only advances the buffer to the id/offset pairs.
        ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgblack_tree_card[_rowCount];
        dictData = new Dictionary<int, Cfgblack_tree_card>(_rowCount);

        int v;
        for (int i = 0; i < _rowCount; i++)
        {
            // Each index entry is an id followed by that row's byte offset inside the packed row
            // buffer, which is read right after the loop.
            v = ba.Read_int();
            arrID[i] = v;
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

        // Counted before decoding, so the release check at the end already includes this row.
        readedRowCount++;

        baTableData.position = dataPosition;
        var o = new Cfgblack_tree_card();
        // Dictionary.Add throws if the id is already present, so each row must reach this point
        // only once.
        arrData[rowIndex] = o; dictData.Add(id, o);

        o.m_id = id;

        // Text columns store only an int offset here; the string is read later by the matching
        // getter.
        o.m_name_ba_pos = baTableData.Read_int();

        o.m_desc_ba_pos = baTableData.Read_int();

        o.m_img_ba_pos = baTableData.Read_int();

        // Array columns are read whole by Read_int_array at this point in the sequence, so every
        // later column depends on this call keeping its place.
        o.m_map = baTableData.Read_int_array();

        o.m_event_ = baTableData.Read_int_array();

        o.m_formula = baTableData.Read_int_array();

        o.m_index = baTableData.Read_int();

        o.m_echoIndex = baTableData.Read_int();

        o.m_explore = baTableData.Read_int();

        // Releases the packed rows after the last decode; baStringData is kept because text
        // getters still read from it.
        if (readedRowCount >= _rowCount)   
            baTableData = null;
    }

}
