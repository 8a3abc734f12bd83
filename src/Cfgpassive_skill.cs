/*
 * Holds a table of passive-skill rows loaded from a binary blob, and decodes each row only the
 * first time it is asked for. FillBinary must run first: it reads the row count, one id and byte
 * offset per row, and keeps the remaining table bytes. Get, GetAll and CacheAll then call ReadRow,
 * which seeks to a row's offset, builds the object and stores it in both the array slot and the id
 * dictionary. Once every row has been decoded, the table bytes are dropped.
 */
using System.Collections.Generic;

public class Cfgpassive_skill
{
    public const string fileName = "passive_skill";
    private static Cfgpassive_skill[] arrData;
    private static Dictionary<int, Cfgpassive_skill> dictData;
    private static int readedRowCount;

    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    private int m_id;
    public int id { get { return m_id; } }
    private int m_percent;
    public int percent { get { return m_percent; } }
    private int[] m_check_att;
    public int[] check_att { get { return m_check_att; } }
    private int m_skill;
    public int skill { get { return m_skill; } }

    public static Cfgpassive_skill Get(int v)
    {
        // Rows already decoded are found here. A miss falls through to a linear scan of arrID, so
        // an id that is not in the table costs a full pass and returns null.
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

    public static Cfgpassive_skill[] GetAll()
    {
        CacheAll();
        return arrData;
    }

    public static int rowCount { get { return _rowCount; } }

    public static bool CacheAll()
    {
        // readedRowCount reaches _rowCount only after every slot holds a row, so later calls skip
        // the loop.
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
        // colCount is read only to move past that header field. The layout is row count, string
        // block, key flag, column count, one id/offset pair per row, then the table block.
        int colCount = ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgpassive_skill[_rowCount];
        dictData = new Dictionary<int, Cfgpassive_skill>(_rowCount);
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
        Cfgpassive_skill row = new Cfgpassive_skill();
        arrData[rowIndex] = row;
        // Dictionary.Add throws if the id is already present, so ids in the table must be unique.
        dictData.Add(id, row);
        row.m_id = id;
        row.m_percent = baTableData.Read_int();
        row.m_check_att = baTableData.Read_int_array();
        row.m_skill = baTableData.Read_int();
        if (readedRowCount >= _rowCount)
            baTableData = null;
    }
    #region EntityCode

    #endregion
}
