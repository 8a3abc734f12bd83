/*
 * Decodes one configuration table from binary data, one row at a time and only when a row is asked
 * for. FillBinary reads the header, the shared string block, the id/offset index and the packed
 * rows. Get and CacheAll route through ReadRow, which fills a row object and registers it by
 * position and by id. Text columns are resolved against the string block on first access,
 * including one column that holds a list of text offsets and becomes a string array when it is
 * first read. The packed row buffer is released after all rows are decoded.
 */
using System.Collections.Generic;

///<summary>
///建筑 building.xlsx
///</summary>
public class Cfgbuilding
{
    public const string fileName = "building";
    private static Cfgbuilding[] arrData;
    /// <summary>
    /// Contains only rows already decoded; Get falls back to scanning arrID for any other id.
    /// </summary>
    private static Dictionary<int, Cfgbuilding> dictData;
    /// <summary>
    /// Decoded-row count; equal to _rowCount once the table is fully decoded and baTableData has
    /// been released.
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
    /// The _ba_pos field is an offset into baStringData, -1 for empty, or -2 after the text has
    /// been cached in m_name.
    /// </summary>
    private string m_name; private int m_name_ba_pos;
    private string m_sprite; private int m_sprite_ba_pos;
    private string m_mount; private int m_mount_ba_pos;
    private int m_type;
    private int m_param;
    private int[] m_arr_param;
    private int m_state;
    private int[] m_size;
    private int m_destroy;
    private int m_destroy_type;
    private string m_hurt_audio; private int m_hurt_audio_ba_pos;
    private string m_hurt_vfx; private int m_hurt_vfx_ba_pos;
    private int m_interact;
    /// <summary>
    /// m_animation_audio stays null until first read; its offsets sit in m_animation_audio_pos_arr
    /// until then.
    /// </summary>
    private string[] m_animation_audio;
        private int[] m_animation_audio_pos_arr;

    /// <summary>
    /// 主键
    /// </summary>
    public int id { get { return m_id; } }

    /// <summary>
    /// 场景物件
    /// </summary>
    public string name
    { get
        {
            // On first access this seeks to the stored offset, reads the text and marks it with
            // -2; later calls skip the buffer entirely.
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
    /// 物件sprite
    /// </summary>
    public string sprite
    { get
        {
            if (m_sprite_ba_pos != -2)//未加载
            {
                baStringData.position = m_sprite_ba_pos;
                if (m_sprite_ba_pos == -1)
                    m_sprite = "";
                else
                    m_sprite = baStringData.Read_string();
                m_sprite_ba_pos = -2;
            }
            return m_sprite;
        }
    }

    /// <summary>
    /// 物件Mount
    /// </summary>
    public string mount
    { get
        {
            if (m_mount_ba_pos != -2)//未加载
            {
                baStringData.position = m_mount_ba_pos;
                // -1 gives an empty string and skips Read_string.
                if (m_mount_ba_pos == -1)
                    m_mount = "";
                else
                    m_mount = baStringData.Read_string();
                m_mount_ba_pos = -2;
            }
            return m_mount;
        }
    }

    /// <summary>
    /// 场景物件行为
    /// </summary>
    public int type { get { return m_type; } }

    /// <summary>
    /// 类型相关参数
    /// </summary>
    public int param { get { return m_param; } }

    /// <summary>
    /// 类型相关的参数组
    /// </summary>
    public int[] arr_param { get { return m_arr_param; } }

    /// <summary>
    /// 初始状态
    /// </summary>
    public int state { get { return m_state; } }

    /// <summary>
    /// 占据二维坐标
    /// </summary>
    public int[] size { get { return m_size; } }

    /// <summary>
    /// 是否可破坏物件
    /// </summary>
    public int destroy { get { return m_destroy; } }

    /// <summary>
    /// 破坏效果
    /// </summary>
    public int destroy_type { get { return m_destroy_type; } }

    /// <summary>
    /// 受击音效
    /// </summary>
    public string hurt_audio
    { get
        {
            if (m_hurt_audio_ba_pos != -2)//未加载
            {
                baStringData.position = m_hurt_audio_ba_pos;
                if (m_hurt_audio_ba_pos == -1)
                    m_hurt_audio = "";
                else
                    m_hurt_audio = baStringData.Read_string();
                m_hurt_audio_ba_pos = -2;
            }
            return m_hurt_audio;
        }
    }

    /// <summary>
    /// 受击特效
    /// </summary>
    public string hurt_vfx
    { get
        {
            if (m_hurt_vfx_ba_pos != -2)//未加载
            {
                baStringData.position = m_hurt_vfx_ba_pos;
                if (m_hurt_vfx_ba_pos == -1)
                    m_hurt_vfx = "";
                else
                    m_hurt_vfx = baStringData.Read_string();
                m_hurt_vfx_ba_pos = -2;
            }
            return m_hurt_vfx;
        }
    }

    /// <summary>
    /// 物件交互
    /// </summary>
    public int interact { get { return m_interact; } }

    /// <summary>
    /// 动作音效
    /// </summary>
    public string[] animation_audio
    {
        get
        {
            // Here a null array is the not-yet-loaded marker, not a -2 offset.
            if (m_animation_audio == null)
            {
                // Builds one string per stored offset. For example, offsets [12, -1] give the
                // string read at offset 12 followed by an empty string.
                int len = m_animation_audio_pos_arr.Length;
                m_animation_audio = new string[len];
                for (int i = 0; i < len; i++)
                {
                    baStringData.position = m_animation_audio_pos_arr[i];
                    m_animation_audio[i] = m_animation_audio_pos_arr[i] == -1 ? "" : baStringData.Read_string();
                }
                // The offsets are no longer needed once every entry is resolved; the null check
                // above keeps this block from running again.
                m_animation_audio_pos_arr = null;
            }
            return m_animation_audio;
        }
    }

    /// <summary>
    /// 获取(行策划自用)
    /// </summary>
    public static Cfgbuilding Get(int v)
    {
        Cfgbuilding o;
        // Decoded rows come from the dictionary; otherwise the scan below decodes the row, or the
        // method returns null when no row has this id.
        if (dictData.TryGetValue(v, out o))
            return o;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrID[i] == v)
            {
                // Decodes on first request, and the row is then added to dictData so later lookups
                // of the same id skip the scan.
                if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
                return arrData[i];
            }
        }
        
        return null;
    }
    /// <summary>
    /// 获取全部数据(行策划自用)
    /// </summary>
    public static Cfgbuilding[] GetAll()
    {
        // GetAll hands out the array the class itself keeps, after CacheAll has decoded every
        // remaining row.
        CacheAll();

        return arrData;
    }

    public static int rowCount { get { return _rowCount; } }

    /// <summary>
    /// 读表数据全部加载到内存
    /// </summary>
    public static bool CacheAll()
    {
        // Returns at once when every row is decoded; otherwise decodes each slot that is still
        // null.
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
        // Existing row objects keep their values, but lookups need FillBinary to run again before
        // use, since the stores are now null.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        // This header value is read and discarded so that the id/offset pairs that follow line up.
        ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgbuilding[_rowCount];
        dictData = new Dictionary<int, Cfgbuilding>(_rowCount);

        int v;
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
        // Nothing is decoded once the packed buffer is gone; the slot is left empty.
        if (baTableData == null) return;

        readedRowCount++;

        baTableData.position = dataPosition;
        var o = new Cfgbuilding();
        // Dictionary.Add throws on a repeated id, so each row is decoded at most once; callers
        // check the arrData slot first.
        arrData[rowIndex] = o; dictData.Add(id, o);

        o.m_id = id;

        // Columns are read in a fixed order starting at dataPosition; reordering or inserting a
        // read shifts every later field.
        o.m_name_ba_pos = baTableData.Read_int();

        o.m_sprite_ba_pos = baTableData.Read_int();

        o.m_mount_ba_pos = baTableData.Read_int();

        o.m_type = baTableData.Read_int();

        o.m_param = baTableData.Read_int();

        // Array columns are read whole here, and the next read continues right after them.
        o.m_arr_param = baTableData.Read_int_array();

        o.m_state = baTableData.Read_int();

        o.m_size = baTableData.Read_int_array();

        o.m_destroy = baTableData.Read_int();

        o.m_destroy_type = baTableData.Read_int();

        o.m_hurt_audio_ba_pos = baTableData.Read_int();

        o.m_hurt_vfx_ba_pos = baTableData.Read_int();

        o.m_interact = baTableData.Read_int();

        // Only the offsets are stored; animation_audio turns them into strings on first access.
        o.m_animation_audio_pos_arr = baTableData.Read_int_array();

        // The string block is kept after this release because text getters still read from it.
        if (readedRowCount >= _rowCount)   
            baTableData = null;
    }

}
