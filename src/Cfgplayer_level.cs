/*
 * Loads a binary table of player levels and serves its rows as objects holding type, level, exp,
 * can_level_up and talent. FillBinary stores the row index and raw row bytes, and ReadRow parses a
 * row on first need and caches it in arrData and dictData. FillBinary must run before any lookup,
 * since dictData starts null.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cfgplayer_level
{
	public const string fileName = "player_level";
	private static Cfgplayer_level[] arrData = null;
	private static System.Collections.Generic.Dictionary<int, Cfgplayer_level> dictData = null;
	private static int readedRowCount = 0;
	private static int _rowCount = 0;
	private static bool hasKeyColumn = false;
	private static int[] arrID = null;
	private static int[] arrRowDataPosition = null;
	private static ByteArray baTableData = null;
	private static ByteArray baStringData = null;
	private int m_id;
	private int m_type;
	private int m_level;
	private int m_exp;
	private int m_can_level_up;
	private int m_talent;
	
	public int id
	{
		get
		{
			return m_id;
		}
	}
	public int type
	{
		get
		{
			return m_type;
		}
	}
	public int level
	{
		get
		{
			return m_level;
		}
	}
	public int exp
	{
		get
		{
			return m_exp;
		}
	}
	public int can_level_up
	{
		get
		{
			return m_can_level_up;
		}
	}
	public int talent
	{
		get
		{
			return m_talent;
		}
	}
	/// <summary>
	/// The dictionary holds only rows already parsed, so a miss falls back to scanning arrID and
	/// parsing the matching row on demand; it returns null when no row has id v.
	/// </summary>
	public static Cfgplayer_level Get(int v)
	{
		Cfgplayer_level cfg;
		if (dictData.TryGetValue(v, out cfg))
		{
			return cfg;
		}
		
		for (int i = 0; i < _rowCount; i++)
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
	public static Cfgplayer_level[] GetAll()
	{
		CacheAll();
		return arrData;
	}
	public static int rowCount
	{
		get
		{
			return _rowCount;
		}
	}
	public static bool CacheAll()
	{
		if (readedRowCount >= _rowCount)
			return true;
		for (int i = 0; i < _rowCount; i++)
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
		// Stream layout: row count, string block, key-column flag, one int that is read and
		// discarded, an id and byte offset per row, then the row data block.
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		
		arrData = new Cfgplayer_level[_rowCount];
		dictData = new System.Collections.Generic.Dictionary<int, Cfgplayer_level>(_rowCount);
		
		for (int i = 0; i < _rowCount; i++)
		{
			
			//id
			arrID[i] = ba.Read_int();
			//dataposition
			arrRowDataPosition[i] = ba.Read_int();
		}
		baTableData = ba.ReadByteArray();
	}
	
	
	static void ReadRow(int rowIndex)
	{
		ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
	}
	
	/// <summary>
	/// Reads the columns in stored order from the row's offset. Each row must be parsed only once,
	/// since dictData.Add throws on an id already present.
	/// </summary>
	static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (baTableData == null)
			return;
		readedRowCount++;
		baTableData.position = dataPosition;
		Cfgplayer_level cfg =  new Cfgplayer_level();
		arrData[rowIndex] = cfg;
		dictData.Add(id, cfg);
		
		//id
		cfg.m_id = id;
		//type
		cfg.m_type = baTableData.Read_int();
		//level
		cfg.m_level = baTableData.Read_int();
		//exp
		cfg.m_exp = baTableData.Read_int();
		//can_level_up
		cfg.m_can_level_up = baTableData.Read_int();
		//talent
		cfg.m_talent = baTableData.Read_int();
		// Once every row is parsed the row bytes are no longer needed, so they are released.
		if (readedRowCount >= _rowCount)
		{
			baTableData = null;
		}
	}
	
	 // 根据 type 和 level 获取对应的配置项
    public static Cfgplayer_level GetByTypeAndLevel(int type, int level)
    {
        // Returns the first row whose type and level both match, for example type 1 and level 5,
        // whatever its id; null if none does.
        CacheAll(); // 确保所有数据已加载

        for (int i = 0; i < _rowCount; i++)
        {
            Cfgplayer_level cfg = arrData[i];
            if (cfg.type == type && cfg.level == level)
            {
                return cfg;
            }
        }

        return null;
    }

}
