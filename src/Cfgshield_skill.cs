/// <summary>
/// Holds one decoded row of a binary table per instance and decodes rows lazily, by id through Get
/// or all at once through CacheAll. FillBinary reads the header, an id and offset for each row, and
/// the row bytes, and must run before any lookup. ReadRow decodes one row and registers it in
/// arrData and dictData; the row bytes are dropped after the last row. Text columns are kept only
/// as offsets into the shared string block until their getter first runs. hurtColor turns the
/// hurt_color column into a Unity color and caches it per instance.
/// </summary>
public class Cfgshield_skill {
    public const string fileName = "shield_skill";
    private static Cfgshield_skill[] arrData;
    private static System.Collections.Generic.Dictionary<int, Cfgshield_skill> dictData;
    private static int readedRowCount;
    private static int _rowCount;
    private static bool hasKeyColumn;
    private static int[] arrID;
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    private static ByteArray baStringData;
    private int m_id;
    private string m_name;
    /// <summary>
    /// This is the name's offset in baStringData. -1 stands for an empty string, and -2 marks that
    /// m_name is already filled. Each text column below uses the same pair of fields and the same
    /// scheme.
    /// </summary>
    private int m_name_ba_pos;
    private string m_desc;
    private int m_desc_ba_pos;
    private int m_cd;
    private int m_uplift_animat_id;
    private int m_idle_animat_id;
    private int m_atk_animat_id;
    private int[] m_hurt_color;
    private string m_hurt_audio;
    private int m_hurt_audio_ba_pos;
    private string m_hurt_vfx;
    private int m_hurt_vfx_ba_pos;
    private int m_self_buff;
    private int[] m_rigor_param;
    private int[] m_hurt_back;
    private string m_fight_back_audio;
    private int m_fight_back_audio_ba_pos;
    private string m_fight_back_vfx;
    private int m_fight_back_vfx_ba_pos;
    private int m_fight_back_shake;
    private int m_fight_back_skill;
    private int m_fight_back_start;
    private int m_fight_back_end;
    private int m_reduce_damage_type;
    private int[] m_damage_ratio;
    private int[] m_fight_back_ratio;
    public int id{
        get { return m_id; }
    }
    public string name{
        get {
            // The first read resolves the offset and then sets it to -2, so later reads return the
            // stored string without touching baStringData. The position is set even for -1, but
            // only a real offset is read from. ReadRow and Clear never null baStringData, so text
            // can still be resolved after baTableData has been released.
            if (m_name_ba_pos != -2) {
                baStringData.position = m_name_ba_pos;
                if (m_name_ba_pos == -1) { m_name = ""; }else { 
                    m_name  = baStringData.Read_string();
                }
                m_name_ba_pos = -2;
            }
            return m_name; 
        }
    }
    public string desc{
        get {
            if (m_desc_ba_pos != -2) {
                baStringData.position = m_desc_ba_pos;
                if (m_desc_ba_pos == -1) { m_desc = ""; }else { 
                    m_desc  = baStringData.Read_string();
                }
                m_desc_ba_pos = -2;
            }
            return m_desc; 
        }
    }
    public int cd{
        get { return m_cd; }
    }
    public int uplift_animat_id{
        get { return m_uplift_animat_id; }
    }
    public int idle_animat_id{
        get { return m_idle_animat_id; }
    }
    public int atk_animat_id{
        get { return m_atk_animat_id; }
    }
    public int[] hurt_color{
        get { return m_hurt_color; }
    }
    public string hurt_audio{
        get {
            if (m_hurt_audio_ba_pos != -2) {
                baStringData.position = m_hurt_audio_ba_pos;
                if (m_hurt_audio_ba_pos == -1) { m_hurt_audio = ""; }else { 
                    m_hurt_audio  = baStringData.Read_string();
                }
                m_hurt_audio_ba_pos = -2;
            }
            return m_hurt_audio; 
        }
    }
    public string hurt_vfx{
        get {
            if (m_hurt_vfx_ba_pos != -2) {
                baStringData.position = m_hurt_vfx_ba_pos;
                if (m_hurt_vfx_ba_pos == -1) { m_hurt_vfx = ""; }else { 
                    m_hurt_vfx  = baStringData.Read_string();
                }
                m_hurt_vfx_ba_pos = -2;
            }
            return m_hurt_vfx; 
        }
    }
    public int self_buff{
        get { return m_self_buff; }
    }
    public int[] rigor_param{
        get { return m_rigor_param; }
    }
    public int[] hurt_back{
        get { return m_hurt_back; }
    }
    public string fight_back_audio{
        get {
            if (m_fight_back_audio_ba_pos != -2) {
                baStringData.position = m_fight_back_audio_ba_pos;
                if (m_fight_back_audio_ba_pos == -1) { m_fight_back_audio = ""; }else { 
                    m_fight_back_audio  = baStringData.Read_string();
                }
                m_fight_back_audio_ba_pos = -2;
            }
            return m_fight_back_audio; 
        }
    }
    public string fight_back_vfx{
        get {
            if (m_fight_back_vfx_ba_pos != -2) {
                baStringData.position = m_fight_back_vfx_ba_pos;
                if (m_fight_back_vfx_ba_pos == -1) { m_fight_back_vfx = ""; }else { 
                    m_fight_back_vfx  = baStringData.Read_string();
                }
                m_fight_back_vfx_ba_pos = -2;
            }
            return m_fight_back_vfx; 
        }
    }
    public int fight_back_shake{
        get { return m_fight_back_shake; }
    }
    public int fight_back_skill{
        get { return m_fight_back_skill; }
    }
    public int fight_back_start{
        get { return m_fight_back_start; }
    }
    public int fight_back_end{
        get { return m_fight_back_end; }
    }
    public int reduce_damage_type{
        get { return m_reduce_damage_type; }
    }
    public int[] damage_ratio{
        get { return m_damage_ratio; }
    }
    public int[] fight_back_ratio{
        get { return m_fight_back_ratio; }
    }
    public static Cfgshield_skill Get(int v) {
        Cfgshield_skill ret;
        // A dictionary miss means the row is not decoded yet. The first header index whose id
        // equals v is decoded once and then returned. If no index matches, the result is null.
        if (dictData.TryGetValue(v, out ret)) {
            return ret;
        }
        for(int i = 0; i < _rowCount; i++)
        {
            if (arrID[i] == v)
            {
                if (arrData[i] == null)
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
            
                return arrData[i];
            }
        }
        return null;
    }
    public static Cfgshield_skill[] GetAll() {
        CacheAll();
    	return arrData;
    }
    public static int rowCount {
        get { return _rowCount; }
    }
	public static bool CacheAll()
	{
        // Rows that were already decoded by Get are skipped in the loop, because only empty slots
        // of arrData are passed to ReadRow.
        if (readedRowCount >= _rowCount) {
            return true;
        }
	    for(int i = 0; i < _rowCount; i++)
	    {
            if (arrData[i] == null)
                ReadRow(arrID[i], i, arrRowDataPosition[i]);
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
        // This int is read only to move past it, so the id table that follows starts at the right
        // place. Its value is not kept.
        ba.Read_int();
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgshield_skill[_rowCount];
        dictData = new System.Collections.Generic.Dictionary<int, Cfgshield_skill>(_rowCount);
        // The header holds one (id, offset) pair per row. ReadRow uses each offset as a position
        // in baTableData, the block read right after this loop.
        for(int i = 0; i < _rowCount; i++)
        {
            arrID[i] = ba.Read_int();
            arrRowDataPosition[i] = ba.Read_int();
        }
        baTableData = ba.ReadByteArray();
    }
    
    static void ReadRow(int rowIndex) {
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }

    static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        if (baTableData == null) { return; }
        readedRowCount ++;
        // Seeking to the stored offset lets rows be decoded in any order, not only in header
        // order.
        baTableData.position = dataPosition;
        Cfgshield_skill data = new Cfgshield_skill();
        arrData[rowIndex] = data;
        // The row is registered before its fields are filled. A second row with an already
        // registered id makes Add throw.
        dictData.Add(id,data);
        data.m_id = id;
        // Fields must be read in the exact column order of the row bytes. Text columns store only
        // their string offset here; int and int-array columns are read in full.
        data.m_name_ba_pos=  baTableData.Read_int();
        data.m_desc_ba_pos=  baTableData.Read_int();
        data.m_cd=  baTableData.Read_int();
        data.m_uplift_animat_id=  baTableData.Read_int();
        data.m_idle_animat_id=  baTableData.Read_int();
        data.m_atk_animat_id=  baTableData.Read_int();
        data.m_hurt_color=  baTableData.Read_int_array();
        data.m_hurt_audio_ba_pos=  baTableData.Read_int();
        data.m_hurt_vfx_ba_pos=  baTableData.Read_int();
        data.m_self_buff=  baTableData.Read_int();
        data.m_rigor_param=  baTableData.Read_int_array();
        data.m_hurt_back=  baTableData.Read_int_array();
        data.m_fight_back_audio_ba_pos=  baTableData.Read_int();
        data.m_fight_back_vfx_ba_pos=  baTableData.Read_int();
        data.m_fight_back_shake=  baTableData.Read_int();
        data.m_fight_back_skill=  baTableData.Read_int();
        data.m_fight_back_start=  baTableData.Read_int();
        data.m_fight_back_end=  baTableData.Read_int();
        data.m_reduce_damage_type=  baTableData.Read_int();
        data.m_damage_ratio=  baTableData.Read_int_array();
        data.m_fight_back_ratio=  baTableData.Read_int_array();
        // After the last row is decoded, the row bytes are dropped. Any further ReadRow call
        // returns at the null check without decoding.
        if (readedRowCount >= _rowCount) { baTableData = null; }
    }
    
    /// <summary>
    /// This is set on the first hurtColor read, so the color is built once per row instance.
    /// </summary>
    private bool initHurtColor;
    private UnityEngine.Color _hurtColor;
    public UnityEngine.Color32 hurtColor {
        get {
            if (!initHurtColor) {
                initHurtColor = true;
                // Fewer than three entries give white. Otherwise the first three entries become
                // red, green and blue with full alpha: {255, 128, 0} gives Color32(255, 128, 0,
                // 255). Each value is cast to byte, so 300 becomes 44 and -1 becomes 255. A fourth
                // entry is ignored.
                if (hurt_color.Length < 3) {
                    _hurtColor = UnityEngine.Color.white;
                } else {
                    _hurtColor = (UnityEngine.Color)new UnityEngine.Color32((byte)hurt_color[0], (byte)hurt_color[1], (byte)hurt_color[2], (byte)255);
                }
            }
            // The cached value is kept as Color and converted back to Color32 on every read. For
            // byte components this round trip returns the same numbers.
            return (UnityEngine.Color32)_hurtColor;
        }
    }
}
