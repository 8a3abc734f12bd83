/*
 * Loads the summon table from a binary blob and decodes each row only when it is first needed.
 * FillBinary keeps an id and row-offset index together with the string blob and the row blob. Get
 * and CacheAll call ReadRow, which decodes one row into both arrData and dictData and releases the
 * row blob after the last row. The effect and audio columns hold a string offset until they are
 * first read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scene;
using Debug = UnityEngine.Debug;

/// <summary>
/// [由 配置工具 自动生成]
/// </summary>
public class Cfgsummon
{
    public const string fileName = "summon";
    private static Cfgsummon[] arrData;                                //所有数据
    private static Dictionary<int, Cfgsummon> dictData;                //提供查找功能
    private static int readedRowCount = 0;                            //当前行数
    private static int _rowCount;                                    //表格有效行数（最大行数）
    private static bool hasKeyColumn;                                //是否有主键
    private static int[] arrID;                                    //预存主键数据
    private static int[] arrRowDataPosition;                            //预存该行数据开始的位置
    private static ByteArray baTableData;                    //表格数据
    private static ByteArray baStringData;                        //字典数据
                                                                        ///<summary>
                                                                        ///Id    Id
                                                                        ///</summary>
    private int m_id;
    ///<summary>
    ///效果  特效
    ///</summary>
    private string m_effect; private int m_effect_ba_pos;
    ///<summary>
    ///音效  音效
    ///</summary>
    private string m_audio; private int m_audio_ba_pos;
    ///<summary>
    ///第一个召唤物延时 第一个召唤物延时
    ///</summary>
    private int m_first_delay;
    ///<summary>
    ///召唤物间隔 召唤物间隔
    ///</summary>
    private int m_delta;
    ///<summary>
    ///召唤时间  召唤时间
    ///</summary>
    private int m_time;
    ///<summary>
    ///召唤的召唤物ID    召唤的召唤物ID
    ///</summary>
    private int[] m_summon;

    public int id { get { return m_id; } }
    /// <summary>
    /// The stored int is an offset into baStringData: -1 yields an empty string and -2 means the
    /// text is already cached. The first read seeks the shared blob, caches the text and sets the
    /// marker to -2. audio works the same way.
    /// </summary>
    public string effect { get { if (m_effect_ba_pos != -2) { baStringData.position = m_effect_ba_pos; if (m_effect_ba_pos == -1) { m_effect = ""; } else { m_effect = baStringData.Read_string(); } m_effect_ba_pos = -2; } return m_effect; } }
    public string audio { get { if (m_audio_ba_pos != -2) { baStringData.position = m_audio_ba_pos; if (m_audio_ba_pos == -1) { m_audio = ""; } else { m_audio = baStringData.Read_string(); } m_audio_ba_pos = -2; } return m_audio; } }
    public int first_delay { get { return m_first_delay; } }
    public int delta { get { return m_delta; } }
    public int time { get { return m_time; } }
    public int[] summon { get { return m_summon; } }

    ///<summary>
    ///根据关键字查找对应的行[单行关键字]
    ///</summary>
    public static Cfgsummon Get(int v)
    {
        Cfgsummon data;
        // Parsed rows are found in dictData. Otherwise the id index is scanned, and a match is
        // parsed now. An unknown id scans every row and returns null.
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
    public static Cfgsummon[] GetAll()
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
        // Skips the work when every row is parsed. Otherwise it fills each null slot in index
        // order, and it returns true either way.
        if (readedRowCount >= _rowCount) return true;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
        }
        return true;
    }

    internal static void Clear()
    {
        // After this, FillBinary must run again before Get, GetAll or CacheAll, because all of
        // them use these collections.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    ///<summary>
    ///从Binary文件里加载数据表 [根据类型，生成相对应的方法]
    ///</summary>
    internal static void FillBinary(ByteArray ba)
    {
        // Order matches the blob: row count, string blob, key flag, one discarded int, an (id,
        // offset) pair per row, then the row blob.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgsummon[_rowCount];
        dictData = new Dictionary<int, Cfgsummon>(_rowCount);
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
        // With no row blob there is nothing to read, so the slot stays null.
        if (baTableData == null) return;
        readedRowCount++;
        baTableData.position = dataPosition;
        Cfgsummon data = new Cfgsummon();
        arrData[rowIndex] = data;
        // Ids must be unique, because Dictionary.Add throws on a repeated key.
        dictData.Add(id, data);
        data.m_id = id;
        // Column reads must keep the binary order of a row. String columns store offsets only.
        data.m_effect_ba_pos = baTableData.Read_int();
        data.m_audio_ba_pos = baTableData.Read_int();
        data.m_first_delay = baTableData.Read_int();
        data.m_delta = baTableData.Read_int();
        data.m_time = baTableData.Read_int();
        data.m_summon = baTableData.Read_int_array();
        // Releases the row blob once every row is parsed. The string blob stays for the lazy
        // getters.
        if (readedRowCount >= _rowCount) baTableData = null;
    }
}
