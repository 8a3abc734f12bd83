/*
 * Loads the talent table from a binary blob and parses each row on first use. FillBinary reads the
 * header and an id and row-offset index, then keeps the string blob and the row blob. Get and
 * CacheAll call ReadRow, which decodes one row into arrData and dictData and releases the row blob
 * after the last row. Each string column keeps a byte offset until its getter first reads it.
 * iconType is derived once, lazily, from whether icon_small is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scene;
using Debug = UnityEngine.Debug;


/// <summary>
/// [由 配置工具 自动生成]
/// </summary>
public class Cfgtalent
{
    public const string fileName = "talent";
    private static Cfgtalent[] arrData;                                //所有数据
    private static Dictionary<int, Cfgtalent> dictData;                //提供查找功能
    private static int readedRowCount = 0;                            //当前行数
    private static int _rowCount;                                    //表格有效行数（最大行数）
    private static bool hasKeyColumn;                                //是否有主键
    private static int[] arrID;                                    //预存主键数据
    private static int[] arrRowDataPosition;                            //预存该行数据开始的位置
    private static ByteArray baTableData;                    //表格数据
    private static ByteArray baStringData;                        //字典数据
                                                                        ///<summary>
                                                                        ///主键    主键
                                                                        ///</summary>
    private int m_id;
    ///<summary>
    ///名称  名称
    ///</summary>
    private string m_name; private int m_name_ba_pos;
    private int m_type;
    ///<summary>
    ///属性类型    属性类：发育能力；效果类：解锁战斗能力    此属性代表是否是可发育的属性，非0值则可发育，0不可发育且在人物详情不显示，默认0值
    ///</summary>
    private int m_dev_type;
    ///<summary>
    ///属性参数    属性参数
    ///</summary>
    private int m_param;
    ///<summary>
    ///属性参数（邪堕）  属性参数（邪堕）
    ///</summary>
    private int m_param_dark;
    ///<summary>
    ///buff ID    buff ID
    ///</summary>
    private int[] m_buff;
    ///<summary>
    ///buff ID（邪堕）  buff ID（邪堕）
    ///</summary>
    private int[] m_buff_dark;
    ///<summary>
    ///技能类天赋最大发育等级  技能类天赋最大发育等级
    ///</summary>
    private int m_max_level;
    ///<summary>
    ///各等级对应的玩家等级要求   各等级对应的玩家等级要求
    ///</summary>
    private int[] m_player_level;
    ///<summary>
    ///消耗记忆值    消耗记忆值
    ///</summary>
    private int m_cost;
    ///<summary>
    ///图标文件  图标文件
    ///</summary>
    private string m_icon; private int m_icon_ba_pos;
    ///<summary>
    ///小图标 小图标
    ///</summary>
    private string m_icon_small; private int m_icon_small_ba_pos;
    ///<summary>
    ///大类图标文件  大类图标文件
    ///</summary>
    private string m_type_icon; private int m_type_icon_ba_pos;
    ///<summary>
    ///大类小图标 大类小图标
    ///</summary>
    private string m_type_icon_small; private int m_type_icon_small_ba_pos;
    ///<summary>
    ///上面连接线    上面连接线
    ///</summary>
    private int m_up;
    ///<summary>
    ///右边连接线    右边连接线
    ///</summary>
    private int m_right;
    ///<summary>
    ///下面连接线    下面连接线
    ///</summary>
    private int m_down;
    ///<summary>
    ///左边连接线    左边连接线
    ///</summary>
    private int m_left;

    public int id { get { return m_id; } }
    /// <summary>
    /// The stored int is an offset into baStringData: -1 yields an empty string and -2 marks text
    /// already cached in m_name. The first read seeks the shared blob, caches the text and sets the
    /// marker to -2. All four icon getters follow the same scheme, and each one moves the shared
    /// blob's position.
    /// </summary>
    public string name { get { if (m_name_ba_pos != -2) { baStringData.position = m_name_ba_pos; if (m_name_ba_pos == -1) { m_name = ""; } else { m_name = baStringData.Read_string(); } m_name_ba_pos = -2; } return m_name; } }
    public int type { get { return m_type; } }
    public int dev_type { get { return m_dev_type; } }
    public int param { get { return m_param; } }
    public int param_dark { get { return m_param_dark; } }
    /// <summary>
    /// Returns the stored array itself, so writing into it changes the row for every caller.
    /// </summary>
    public int[] buff { get { return m_buff; } }
    public int[] buff_dark { get { return m_buff_dark; } }
    public int max_level { get { return m_max_level; } }
    public int[] player_level { get { return m_player_level; } }
    public int cost { get { return m_cost; } }
    public string icon { get { if (m_icon_ba_pos != -2) { baStringData.position = m_icon_ba_pos; if (m_icon_ba_pos == -1) { m_icon = ""; } else { m_icon = baStringData.Read_string(); } m_icon_ba_pos = -2; } return m_icon; } }
    public string icon_small { get { if (m_icon_small_ba_pos != -2) { baStringData.position = m_icon_small_ba_pos; if (m_icon_small_ba_pos == -1) { m_icon_small = ""; } else { m_icon_small = baStringData.Read_string(); } m_icon_small_ba_pos = -2; } return m_icon_small; } }
    public string type_icon { get { if (m_type_icon_ba_pos != -2) { baStringData.position = m_type_icon_ba_pos; if (m_type_icon_ba_pos == -1) { m_type_icon = ""; } else { m_type_icon = baStringData.Read_string(); } m_type_icon_ba_pos = -2; } return m_type_icon; } }
    public string type_icon_small { get { if (m_type_icon_small_ba_pos != -2) { baStringData.position = m_type_icon_small_ba_pos; if (m_type_icon_small_ba_pos == -1) { m_type_icon_small = ""; } else { m_type_icon_small = baStringData.Read_string(); } m_type_icon_small_ba_pos = -2; } return m_type_icon_small; } }
    public int up { get { return m_up; } }
    public int right { get { return m_right; } }
    public int down { get { return m_down; } }
    public int left { get { return m_left; } }

    ///<summary>
    ///根据关键字查找对应的行[单行关键字]
    ///</summary>
    public static Cfgtalent Get(int v)
    {
        Cfgtalent data;
        // Rows already parsed are returned from dictData. Otherwise the id index is scanned in
        // order, and a matching row is parsed on the spot, which also adds it to dictData. An
        // unknown id scans all rows on every call and returns null.
        if (dictData.TryGetValue(v, out data)) { return data; }
        //如果没有读全整个表则需要遍历整个关键字列表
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

    ///<summary>
    ///获取完整数组数据
    ///</summary>
    public static Cfgtalent[] GetAll()
    {
        CacheAll();
        return arrData;
    }

    ///<summary>
    ///最大行数
    ///</summary>
    public static int rowCount { get { return _rowCount; } }

    ///<summary>
    ///验证数据是否加载完毕，没有则加载。
    ///全缓存已经加载完了则直接返回true
    ///<para>此操作会生成一次所有行的数组缓存 arrData ，禁止频繁调用</para>
    ///</summary>
    public static bool CacheAll()
    {
        // Returns at once when every row is parsed. Otherwise each null slot is parsed in index
        // order, and the method returns true either way.
        if (readedRowCount >= _rowCount) return true;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
        }
        return true;
    }

    internal static void Clear()
    {
        // Get, GetAll and CacheAll all use these collections, so FillBinary must run again before
        // any of them is called.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    ///<summary>
    ///从Binary文件里加载数据表 [根据类型，生成相对应的方法]
    ///</summary>
    internal static void FillBinary(ByteArray ba)
    {
        // The reads follow the blob layout: row count, string blob, key-column flag, one int that
        // is read and discarded, an (id, row offset) pair per row, then the row blob. Changing the
        // order would misalign every later read.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgtalent[_rowCount];
        dictData = new Dictionary<int, Cfgtalent>(_rowCount);
        for (int i = 0; i < _rowCount; i++)
        {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        baTableData = ba.ReadByteArray();
    }

    ///<summary>
    ///解析一行数据
    ///</summary>
    private static void ReadRow(int rowIndex)
    {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }

    ///<summary>
    ///解析一行数据 [根据类型，生成相对应的方法]
    ///</summary>
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        // Without a row blob, for example after every row has been parsed, nothing is read and the
        // slot stays null.
        if (baTableData == null) return;
        // Counted before parsing. The counter drives CacheAll's early return and the release of
        // the row blob below.
        readedRowCount++;
        baTableData.position = dataPosition;
        Cfgtalent data = new Cfgtalent();
        arrData[rowIndex] = data;
        // Ids must be unique, because Dictionary.Add throws on a repeated key.
        dictData.Add(id, data);
        data.m_id = id;
        // Reads must follow the row's column order. Offsets for name and the icon columns are
        // stored here and resolved later by their getters.
        data.m_name_ba_pos = baTableData.Read_int();
        data.m_type = baTableData.Read_int();
        data.m_dev_type = baTableData.Read_int();
        data.m_param = baTableData.Read_int();
        data.m_param_dark = baTableData.Read_int();
        data.m_buff = baTableData.Read_int_array();
        data.m_buff_dark = baTableData.Read_int_array();
        data.m_max_level = baTableData.Read_int();
        data.m_player_level = baTableData.Read_int_array();
        data.m_cost = baTableData.Read_int();
        data.m_icon_ba_pos = baTableData.Read_int();
        data.m_icon_small_ba_pos = baTableData.Read_int();
        data.m_type_icon_ba_pos = baTableData.Read_int();
        data.m_type_icon_small_ba_pos = baTableData.Read_int();
        data.m_up = baTableData.Read_int();
        data.m_right = baTableData.Read_int();
        data.m_down = baTableData.Read_int();
        data.m_left = baTableData.Read_int();
        // After the last row the row blob is released, while baStringData stays for the string
        // getters.
        if (readedRowCount >= _rowCount) baTableData = null;
    }


    ///<summary>
    ///以下属性不会被表格编辑器识别
    ///<para>内部标记类型，用来代表词条图标的种类renderer 0 :无，1：大图，2：小图</para>
    ///</summary>
    private int _iconType;
    /// <summary>
    /// A value of 0 means not yet computed. The first read stores 1 when icon_small is null or
    /// empty and 2 otherwise, and both results are nonzero, so the test runs only once. Reading
    /// icon_small may itself resolve that string from baStringData.
    /// </summary>
    public int iconType { get { if (_iconType == 0) { _iconType = string.IsNullOrEmpty(icon_small) ? 1 : 2; } return _iconType; } }

}
