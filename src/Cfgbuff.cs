/*
 * Holds one configuration table whose rows are decoded from packed binary data only when
 * requested. FillBinary reads the header, a string block, an index of ids and row offsets, and the
 * packed row bytes, in that order. Get looks up decoded rows by id and falls back to scanning the
 * index. CacheAll decodes every remaining row, and GetAll returns the full row array after that.
 * ReadRow reads one row's columns in a fixed order; text columns keep only an offset that their
 * getters resolve against the shared string block on first access. When the decoded count reaches
 * the row count, the packed buffer is dropped; Clear discards the decoded rows and resets the
 * count.
 */
using System.Collections.Generic;

///<summary>
///buff buff.xlsx
///</summary>
public class Cfgbuff
{
    public const string fileName = "buff";
    /// <summary>
    /// Row objects by position in arrID; a slot stays null until its row is decoded.
    /// </summary>
    private static Cfgbuff[] arrData;
    /// <summary>
    /// Filled only as rows are decoded, so a miss here just sends Get on to the index scan.
    /// </summary>
    private static Dictionary<int, Cfgbuff> dictData;
    /// <summary>
    /// Number of rows decoded so far; reaching _rowCount stops CacheAll early and releases
    /// baTableData.
    /// </summary>
    private static int readedRowCount = 0;

    private static int _rowCount = 0;
    private static bool hasKeyColumn = false;
    private static int[] arrID;
    /// <summary>
    /// Byte offset of each row inside baTableData, parallel to arrID by row index.
    /// </summary>
    private static int[] arrRowDataPosition;
    /// <summary>
    /// Packed column values for all rows; set to null once every row is decoded.
    /// </summary>
    private static ByteArray baTableData;
    /// <summary>
    /// Shared block of text values that the string getters seek into; it stays loaded after row
    /// decoding ends.
    /// </summary>
    private static ByteArray baStringData;
    //==========================================================
    private int m_id;
    /// <summary>
    /// m_name_ba_pos is an offset into baStringData, -1 for an empty value, or -2 once m_name holds
    /// the resolved text.
    /// </summary>
    private string m_name; private int m_name_ba_pos;
    private string m_desc; private int m_desc_ba_pos;
    private int m_type;
    private string m_icon; private int m_icon_ba_pos;
    private int m_sacred;
    private int m_group_by_source;
    private int m_group;
    private int m_group_rank;
    private int m_time_rule;
    private int m_duration;
    private int m_interval;
    private int m_max_trigger_count;
    private int m_hurt_type;
    private int m_hurt;
    private int m_attr_rule;
    private int[] m_attr_change;
    private string m_vfx; private int m_vfx_ba_pos;
    private int m_vfx_y;
    private string m_trigger_vfx; private int m_trigger_vfx_ba_pos;
    private string m_trigger_sfx; private int m_trigger_sfx_ba_pos;
    private int[] m_rigor_param;
    private int m_tree_ability_type;
    private int m_ui_show;

    /// <summary>
    /// 主键
    /// </summary>
    public int id { get { return m_id; } }

    /// <summary>
    /// 名字
    /// </summary>
    public string name
    { get
        {
            // The first call seeks baStringData to the stored offset and reads the text; setting
            // the offset to -2 afterwards turns every later call into a plain field return.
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
    /// 描述
    /// </summary>
    public string desc
    { get
        {
            if (m_desc_ba_pos != -2)//未加载
            {
                baStringData.position = m_desc_ba_pos;
                // -1 yields an empty string without calling Read_string, even though the seek
                // above still runs.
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
    /// 类型
    /// </summary>
    public int type { get { return m_type; } }

    /// <summary>
    /// 图标
    /// </summary>
    public string icon
    { get
        {
            // Same lazy pattern as the other text getters: one read on first access, then the
            // cached value.
            if (m_icon_ba_pos != -2)//未加载
            {
                baStringData.position = m_icon_ba_pos;
                if (m_icon_ba_pos == -1)
                    m_icon = "";
                else
                    m_icon = baStringData.Read_string();
                m_icon_ba_pos = -2;
            }
            return m_icon;
        }
    }

    /// <summary>
    /// 不可净化
    /// </summary>
    public int sacred { get { return m_sacred; } }

    /// <summary>
    /// 分组发源
    /// </summary>
    public int group_by_source { get { return m_group_by_source; } }

    /// <summary>
    /// 分组
    /// </summary>
    public int group { get { return m_group; } }

    /// <summary>
    /// 分组等级
    /// </summary>
    public int group_rank { get { return m_group_rank; } }

    /// <summary>
    /// 时效类型
    /// </summary>
    public int time_rule { get { return m_time_rule; } }

    /// <summary>
    /// 持续时间(s)
    /// </summary>
    public int duration { get { return m_duration; } }

    /// <summary>
    /// 间隔时间(s)
    /// </summary>
    public int interval { get { return m_interval; } }

    /// <summary>
    /// 最大触发次数(-1代表无限)
    /// </summary>
    public int max_trigger_count { get { return m_max_trigger_count; } }

    /// <summary>
    /// 伤害替换类型
    /// </summary>
    public int hurt_type { get { return m_hurt_type; } }

    /// <summary>
    /// 伤害替换值
    /// </summary>
    public int hurt { get { return m_hurt; } }

    /// <summary>
    /// 数值改变规则类型
    /// </summary>
    public int attr_rule { get { return m_attr_rule; } }

    /// <summary>
    /// 数值改变组(多个个改变一起)
    /// </summary>
    public int[] attr_change { get { return m_attr_change; } }

    /// <summary>
    /// 持续特效
    /// </summary>
    public string vfx
    { get
        {
            // Row objects handed out before Clear still resolve text here, because Clear leaves
            // baStringData in place.
            if (m_vfx_ba_pos != -2)//未加载
            {
                baStringData.position = m_vfx_ba_pos;
                if (m_vfx_ba_pos == -1)
                    m_vfx = "";
                else
                    m_vfx = baStringData.Read_string();
                m_vfx_ba_pos = -2;
            }
            return m_vfx;
        }
    }

    /// <summary>
    /// vfx纵向偏移(像素)
    /// </summary>
    public int vfx_y { get { return m_vfx_y; } }

    /// <summary>
    /// 触发特效
    /// </summary>
    public string trigger_vfx
    { get
        {
            if (m_trigger_vfx_ba_pos != -2)//未加载
            {
                baStringData.position = m_trigger_vfx_ba_pos;
                if (m_trigger_vfx_ba_pos == -1)
                    m_trigger_vfx = "";
                else
                    m_trigger_vfx = baStringData.Read_string();
                m_trigger_vfx_ba_pos = -2;
            }
            return m_trigger_vfx;
        }
    }

    /// <summary>
    /// 触发音效
    /// </summary>
    public string trigger_sfx
    { get
        {
            if (m_trigger_sfx_ba_pos != -2)//未加载
            {
                baStringData.position = m_trigger_sfx_ba_pos;
                if (m_trigger_sfx_ba_pos == -1)
                    m_trigger_sfx = "";
                else
                    m_trigger_sfx = baStringData.Read_string();
                m_trigger_sfx_ba_pos = -2;
            }
            return m_trigger_sfx;
        }
    }

    /// <summary>
    /// 收集额外参数
    /// </summary>
    public int[] rigor_param { get { return m_rigor_param; } }

    /// <summary>
    /// 生命之树能力类型
    /// </summary>
    public int tree_ability_type { get { return m_tree_ability_type; } }

    /// <summary>
    /// UI界面是否展示
    /// </summary>
    public int ui_show { get { return m_ui_show; } }

    /// <summary>
    /// 获取(行策划自用)
    /// </summary>
    public static Cfgbuff Get(int v)
    {
        Cfgbuff o;
        // The dictionary answers only for rows already decoded; the loop below handles the rest,
        // and null comes back only when no row in arrID has this id.
        if (dictData.TryGetValue(v, out o))
            return o;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrID[i] == v)
            {
                // For example, if v is the id at row 7, this decodes from arrRowDataPosition[7],
                // fills arrData[7] and adds v to dictData, so the next Get(v) skips the scan.
                if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
                return arrData[i];
            }
        }
        
        return null;
    }
    /// <summary>
    /// 获取全部数据(行策划自用)
    /// </summary>
    public static Cfgbuff[] GetAll()
    {
        // Forces every row to be decoded so that the shared arrData returned next has its slots
        // filled.
        CacheAll();

        return arrData;
    }

    public static int rowCount { get { return _rowCount; } }

    /// <summary>
    /// 读表数据全部加载到内存
    /// </summary>
    public static bool CacheAll()
    {
        // Returns at once when all rows are decoded, which is also when baTableData has already
        // been set to null.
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
        // After this, Get, GetAll and CacheAll index null stores, so FillBinary must run again
        // before they are used.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    internal static void FillBinary(ByteArray ba)
    {
        // The header order is fixed: row count, string block, key-column flag (true only when the
        // value is 1), and one extra int that is skipped.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        // Read only to advance past this header value; without it, every id/offset pair would be
        // read one int off.
        ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgbuff[_rowCount];
        dictData = new Dictionary<int, Cfgbuff>(_rowCount);

        int v;
        // Reads _rowCount pairs of id and row offset; the packed row bytes follow directly after
        // them.
        for (int i = 0; i < _rowCount; i++)
        {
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
        // After the packed buffer is released, this returns without decoding and leaves the slot
        // as it is.
        if (baTableData == null) return;

        // Counted up front, so the release check at the end of this method includes the current
        // row.
        readedRowCount++;

        baTableData.position = dataPosition;
        var o = new Cfgbuff();
        // Stored in both the position array and the id dictionary before the columns are read;
        // Dictionary.Add throws if the id was added before.
        arrData[rowIndex] = o; dictData.Add(id, o);

        o.m_id = id;

        // A text column contributes only its int offset; the string is read by the getter on first
        // access.
        o.m_name_ba_pos = baTableData.Read_int();

        o.m_desc_ba_pos = baTableData.Read_int();

        // Plain int columns go straight into their fields; nothing in the data marks which column
        // a value belongs to, so this reading order is the only mapping.
        o.m_type = baTableData.Read_int();

        o.m_icon_ba_pos = baTableData.Read_int();

        o.m_sacred = baTableData.Read_int();

        o.m_group_by_source = baTableData.Read_int();

        o.m_group = baTableData.Read_int();

        o.m_group_rank = baTableData.Read_int();

        o.m_time_rule = baTableData.Read_int();

        o.m_duration = baTableData.Read_int();

        o.m_interval = baTableData.Read_int();

        o.m_max_trigger_count = baTableData.Read_int();

        o.m_hurt_type = baTableData.Read_int();

        o.m_hurt = baTableData.Read_int();

        o.m_attr_rule = baTableData.Read_int();

        // Array columns are read whole in one call; the next read starts where this one ends.
        o.m_attr_change = baTableData.Read_int_array();

        // A text offset and a plain int are read the same way, so swapping two such reads would
        // raise no error and would just mix the values up.
        o.m_vfx_ba_pos = baTableData.Read_int();

        o.m_vfx_y = baTableData.Read_int();

        o.m_trigger_vfx_ba_pos = baTableData.Read_int();

        o.m_trigger_sfx_ba_pos = baTableData.Read_int();

        o.m_rigor_param = baTableData.Read_int_array();

        o.m_tree_ability_type = baTableData.Read_int();

        o.m_ui_show = baTableData.Read_int();

        // Drops the packed rows once the last one is decoded; the string block is kept for the
        // lazy getters.
        if (readedRowCount >= _rowCount)   
            baTableData = null;
    }

}
