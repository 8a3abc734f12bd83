/*
 * Keeps the cinema table as static, lazily built row objects read from a ByteArray, with one
 * instance per row exposing its columns as read-only properties. FillBinary must run first: it
 * reads the row count, a shared string blob, a per-row index of ids and byte offsets, and then the
 * packed row blob. Get and CacheAll then turn offsets into objects on demand through ReadRow,
 * which stores each new row in arrData by row index and in dictData by id. Once every row has been
 * read the row blob is released. String columns stay as offsets until their property is first
 * read.
 */
using System.Collections.Generic;

// Auto Generated Code
/// <summary>表名,用于代码引用  cinema(过场动画)</summary>
public class Cfgcinema
{
    public const string fileName = "cinema";
    /// <summary>
    /// Row objects by row index; an entry stays null until ReadRow decodes that row.
    /// </summary>
    static Cfgcinema[] arrData = null;
    static Dictionary<int, Cfgcinema>dictData = null;
    /// <summary>
    /// Counts rows decoded since the last FillBinary or Clear; when it reaches _rowCount, ReadRow
    /// drops the row blob.
    /// </summary>
    static int readedRowCount;
    static int _rowCount;
    static bool hasKeyColumn;
    /// <summary>
    /// arrID and arrRowDataPosition are parallel: entry i gives the id of row i and the offset in
    /// baTableData where its columns start.
    /// </summary>
    static int[] arrID;
    static int[] arrRowDataPosition;
    static ByteArray baTableData = null;
    static ByteArray baStringData = null;
    private int m_id;
    public int id { get { return m_id; } }
    private int m_next;
    public int next { get { return m_next; } }
    private int m_can_esc;
    public int can_esc { get { return m_can_esc; } }
    private int m_movie_effect;
    public int movie_effect { get { return m_movie_effect; } }
    private int m_duration;
    public int duration { get { return m_duration; } }
    private int m_behavior;
    public int behavior { get { return m_behavior; } }
    private int m_target;
    public int target { get { return m_target; } }
    private string m_text;
    /// <summary>
    /// Offset of this row's text in baStringData, where -1 means an empty value and -2 means m_text
    /// already holds the decoded string.
    /// </summary>
    private int m_text_ba_pos;
    public string text
    {
        get
        {
            // The string is decoded on first access only. The shared baStringData position is set
            // on every decode because other rows and columns move it.
            if (m_text_ba_pos != -2)
            {
                baStringData.position = m_text_ba_pos;
                if (m_text_ba_pos == -1)
                {
                    m_text = "";
                }
                else
                {
                    m_text = baStringData.Read_string();
                }
                m_text_ba_pos = -2; // 已经读取过，不需要重新读取
            }
            return m_text;
        }
    }
    private int m_talk_bg;
    public int talk_bg { get { return m_talk_bg; } }
    private int m_talk_width;
    public int talk_width { get { return m_talk_width; } }
    private int m_talk_height;
    public int talk_height { get { return m_talk_height; } }
    private string m_camera;
    private int m_camera_ba_pos;
    public string camera
    {
        get
        {
            if (m_camera_ba_pos != -2)
            {
                baStringData.position = m_camera_ba_pos;
                if (m_camera_ba_pos == -1)
                {
                    m_camera = "";
                }
                else
                {
                    m_camera = baStringData.Read_string();
                }
                m_camera_ba_pos = -2; // 已经读取过，不需要重新读取
            }
            return m_camera;
        }
    }
    private int[] m_action;
    public int[] action { get { return m_action; } }
    private int m_pos_x;
    public int pos_x { get { return m_pos_x; } }
    private string m_audio;
    private int m_audio_ba_pos;
    public string audio
    {
        get
        {
            if (m_audio_ba_pos != -2)
            {
                baStringData.position = m_audio_ba_pos;
                if (m_audio_ba_pos == -1)
                {
                    m_audio = "";
                }
                else
                {
                    m_audio = baStringData.Read_string();
                }
                m_audio_ba_pos = -2; // 已经读取过，不需要重新读取
            }
            return m_audio;
        }
    }
    private int m_role_id;
    public int role_id { get { return m_role_id; } }
    private string m_movie;
    private int m_movie_ba_pos;
    public string movie
    {
        get
        {
            if (m_movie_ba_pos != -2)
            {
                baStringData.position = m_movie_ba_pos;
                if (m_movie_ba_pos == -1)
                {
                    m_movie = "";
                }
                else
                {
                    m_movie = baStringData.Read_string();
                }
                m_movie_ba_pos = -2; // 已经读取过，不需要重新读取
            }
            return m_movie;
        }
    }
    private int m_ignore_movie;
    public int ignore_movie { get { return m_ignore_movie; } }
    private int m_start_event;
    public int start_event { get { return m_start_event; } }
    private int m_event_;
    public int event_ { get { return m_event_; } }
    private int m_end_event;
    public int end_event { get { return m_end_event; } }
    public static Cfgcinema Get(int v)
    {
        // Rows that are already decoded come straight from the dictionary, and a miss falls back
        // to a linear scan of arrID for the row index. For example, with arrID {3, 5, 9} and no
        // rows read, Get(5) matches at i = 1, decodes that row from arrRowDataPosition[1] and
        // returns arrData[1]. An id not in arrID returns null. Before FillBinary, dictData is null
        // and this call throws.
        if(dictData.TryGetValue(v, out Cfgcinema result))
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
    public static Cfgcinema[] GetAll()
    {
        // Forces every row to be decoded, then returns the shared arrData array itself rather than
        // a copy.
        CacheAll();
        return arrData;
    }
    public static int rowCount { get { return _rowCount; } }
    public static bool CacheAll()
    {
        // Returns true on every path. Rows that are already decoded are skipped, so repeated calls
        // cost only this count check.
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
        // Lookups after this dereference null arrays, so FillBinary must run again before Get,
        // GetAll or CacheAll.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }
    internal static void FillBinary(ByteArray ba)
    {
        // The reads must follow the stream layout exactly: row count, string blob, key flag, one
        // further int, one id and offset pair per row, then the row blob.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        int position = ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgcinema[_rowCount];
        dictData = new Dictionary<int, Cfgcinema>(_rowCount);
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
        // The count is raised before decoding, so the row that brings it to _rowCount is the one
        // that releases baTableData at the end.
        readedRowCount++;
        // Seeking to the row's own offset lets rows be decoded in any order. Adding, removing or
        // reordering a read below shifts every later column.
        baTableData.position = dataPosition;
        Cfgcinema tempData = new Cfgcinema();
        arrData[rowIndex] = tempData;
        // Dictionary.Add throws if two rows carry the same id.
        dictData.Add(id, tempData);
        tempData.m_id = id;
        tempData.m_next = baTableData.Read_int(); // 1
        tempData.m_can_esc = baTableData.Read_int(); // 2
        tempData.m_movie_effect = baTableData.Read_int(); // 3
        tempData.m_duration = baTableData.Read_int(); // 4
        tempData.m_behavior = baTableData.Read_int(); // 5
        tempData.m_target = baTableData.Read_int(); // 6
        // String columns store only an offset into baStringData here, and their getter decodes it
        // later.
        tempData.m_text_ba_pos = baTableData.Read_int(); // 7
        tempData.m_talk_bg = baTableData.Read_int(); // 8
        tempData.m_talk_width = baTableData.Read_int(); // 9
        tempData.m_talk_height = baTableData.Read_int(); // 10
        tempData.m_camera_ba_pos = baTableData.Read_int(); // 11
        // This array read fills column 12, which is why the trailing column count skips from 11 to
        // 13.
        tempData.m_action = baTableData.Read_int_array();
        tempData.m_pos_x = baTableData.Read_int(); // 13
        tempData.m_audio_ba_pos = baTableData.Read_int(); // 14
        tempData.m_role_id = baTableData.Read_int(); // 15
        tempData.m_movie_ba_pos = baTableData.Read_int(); // 16
        tempData.m_ignore_movie = baTableData.Read_int(); // 17
        tempData.m_start_event = baTableData.Read_int(); // 18
        tempData.m_event_ = baTableData.Read_int(); // 19
        tempData.m_end_event = baTableData.Read_int(); // 20
        // After the last unread row is decoded the table bytes are dropped. Every row object is
        // then held in arrData and dictData, so later lookups never need those bytes.
        if (readedRowCount >= _rowCount)
        {
            baTableData = null;
        }
    }
}
