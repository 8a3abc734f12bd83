/*
 * Serves pet-enhance rows out of a binary blob that is decoded row by row on demand; each row has
 * low, up, guaranteed and a cost array. FillBinary records per-row ids and offsets and keeps the
 * table bytes. Get looks up an id in the dictionary of decoded rows; otherwise it scans the id
 * array and decodes the match through ReadRow. ReadRow fills both arrData and dictData, and frees
 * the table bytes once the last row is read.
 */
using System.Collections.Generic;

public class Cfgpet_enhance
{
    public const string fileName = "pet_enhance";
    private static Cfgpet_enhance[] arrData;
    private static Dictionary<int, Cfgpet_enhance> dictData;
    private static int readedRowCount;

    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    private int m_id;
    public int id { get { return m_id; } }
    private int m_low;
    public int low { get { return m_low; } }
    private int m_up;
    public int up { get { return m_up; } }
    private int m_guaranteed;
    public int guaranteed { get { return m_guaranteed; } }
    private int[] m_cost;
    public int[] cost { get { return m_cost; } }

    public static Cfgpet_enhance Get(int v)
    {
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

    public static Cfgpet_enhance[] GetAll()
    {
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
        // Only the decoded caches are dropped; ids, offsets and _rowCount stay. Get dereferences
        // dictData, so FillBinary must run again before any lookup.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    internal static void FillBinary(ByteArray ba)
    {
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        int colCount = ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgpet_enhance[_rowCount];
        dictData = new Dictionary<int, Cfgpet_enhance>(_rowCount);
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
        // After the last row is read the table bytes are null, so this guard leaves the slot empty
        // instead of reading. With three rows, the third ReadRow brings readedRowCount to 3 and
        // releases the bytes.
        if (baTableData == null)
            return;
        ++readedRowCount;
        baTableData.position = dataPosition;
        Cfgpet_enhance row = new Cfgpet_enhance();
        arrData[rowIndex] = row;
        dictData.Add(id, row);
        row.m_id = id;
        // Fields are read in the exported column order low, up, guaranteed, cost, starting from
        // the position set above. Reordering these reads shifts every later value.
        row.m_low = baTableData.Read_int();
        row.m_up = baTableData.Read_int();
        row.m_guaranteed = baTableData.Read_int();
        row.m_cost = baTableData.Read_int_array();
        if (readedRowCount >= _rowCount)
            baTableData = null;
    }
    #region EntityCode

    #endregion
}
