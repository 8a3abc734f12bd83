/*
 * Loads a binary table of roguelike pool entries, each with id, weight, a role_type array, ability
 * fields, child, quality and three text fields. FillBinary stores the row index, a shared string
 * block and the raw row bytes, and ReadRow parses a row on first use into arrData and dictData.
 * Text fields keep only an offset into the string block and read the string when first asked for.
 * FillBinary must run before any lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cfgroguelike_pool
{
	public const string fileName = "roguelike_pool";
	private static Cfgroguelike_pool[] arrData = null;
	private static System.Collections.Generic.Dictionary<int, Cfgroguelike_pool> dictData = null;
	private static int readedRowCount = 0;
	private static int _rowCount = 0;
	private static bool hasKeyColumn = false;
	private static int[] arrID = null;
	private static int[] arrRowDataPosition = null;
	private static ByteArray baTableData = null;
	private static ByteArray baStringData = null;
	private int m_id;
	private string m_name;
	/// <summary>
	/// Offset of name in baStringData: -1 means an empty string, -2 means m_name is already
	/// resolved, and any other value is where the string starts.
	/// </summary>
	private int m_name_ba_pos;
	private string m_desc;
	private int m_desc_ba_pos;
	private int m_weight;
	private int[] m_role_type;
	private int m_ability;
	private int m_ability_param;
	private int m_child;
	private string m_icon;
	private int m_icon_ba_pos;
	private int m_quality;
	
	public int id
	{
		get
		{
			return m_id;
		}
	}
	public string name
	{
		get
		{
			// The string is read once and then marked resolved. For example, an offset of 40 moves
			// baStringData to 40, reads the string into m_name and sets the offset to -2, so later
			// calls return the cached value. The position is set before each read because all rows
			// and fields share one block.
			if (m_name_ba_pos != -2)
			{
				baStringData.position = m_name_ba_pos;
				if (m_name_ba_pos == -1)
				{
					m_name = "";
				}
				else
				{
					m_name = baStringData.Read_string();
				}
				m_name_ba_pos = -2;
			}
			return m_name;
		}
	}
	public string desc
	{
		get
		{
			if (m_desc_ba_pos != -2)
			{
				baStringData.position = m_desc_ba_pos;
				if (m_desc_ba_pos == -1)
				{
					m_desc = "";
				}
				else
				{
					m_desc = baStringData.Read_string();
				}
				m_desc_ba_pos = -2;
			}
			return m_desc;
		}
	}
	public int weight
	{
		get
		{
			return m_weight;
		}
	}
	public int[] role_type
	{
		get
		{
			return m_role_type;
		}
	}
	public int ability
	{
		get
		{
			return m_ability;
		}
	}
	public int ability_param
	{
		get
		{
			return m_ability_param;
		}
	}
	public int child
	{
		get
		{
			return m_child;
		}
	}
	public string icon
	{
		get
		{
			if (m_icon_ba_pos != -2)
			{
				baStringData.position = m_icon_ba_pos;
				if (m_icon_ba_pos == -1)
				{
					m_icon = "";
				}
				else
				{
					m_icon = baStringData.Read_string();
				}
				m_icon_ba_pos = -2;
			}
			return m_icon;
		}
	}
	public int quality
	{
		get
		{
			return m_quality;
		}
	}
	/// <summary>
	/// The dictionary covers only parsed rows, so a miss scans arrID and parses the matching row;
	/// it returns null if no row has id v.
	/// </summary>
	public static Cfgroguelike_pool Get(int v)
	{
		Cfgroguelike_pool cfg;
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
	public static Cfgroguelike_pool[] GetAll()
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
		// Stream layout: count, string block, key-column flag, an ignored int, id and offset
		// pairs, then the row block.
		_rowCount = ba.Read_int();
		baStringData = ba.ReadByteArray();
		
		hasKeyColumn = ba.Read_int() == 1;
		ba.Read_int();
		arrID = new int[_rowCount];
		arrRowDataPosition = new int[_rowCount];
		
		arrData = new Cfgroguelike_pool[_rowCount];
		dictData = new System.Collections.Generic.Dictionary<int, Cfgroguelike_pool>(_rowCount);
		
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
	/// Reads the columns one after another from the row's offset, so the order below must match the
	/// stored layout; text columns store only string offsets. dictData.Add throws on a repeated id.
	/// </summary>
	static void ReadRow(int id, int rowIndex, int dataPosition)
	{
		if (baTableData == null)
			return;
		readedRowCount++;
		baTableData.position = dataPosition;
		Cfgroguelike_pool cfg =  new Cfgroguelike_pool();
		arrData[rowIndex] = cfg;
		dictData.Add(id, cfg);
		
		//id
		cfg.m_id = id;
		//name
		cfg.m_name_ba_pos = baTableData.Read_int();
		//desc
		cfg.m_desc_ba_pos = baTableData.Read_int();
		//weight
		cfg.m_weight = baTableData.Read_int();
		//role_type
		cfg.m_role_type = baTableData.Read_int_array();
		//ability
		cfg.m_ability = baTableData.Read_int();
		//ability_param
		cfg.m_ability_param = baTableData.Read_int();
		//child
		cfg.m_child = baTableData.Read_int();
		//icon
		cfg.m_icon_ba_pos = baTableData.Read_int();
		//quality
		cfg.m_quality = baTableData.Read_int();
		// With every row parsed the row block is released, while the string block stays because
		// the lazy text getters still read from it.
		if (readedRowCount >= _rowCount)
		{
			baTableData = null;
		}
	}
	
}
