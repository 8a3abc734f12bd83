/*
 * Provides one configuration table whose rows are decoded from a packed binary buffer the first
 * time they are requested. FillBinary reads, in order, the row count, the string block, a flag,
 * one skipped int, the id/offset index and the packed rows. Get, CacheAll and GetAll share the
 * static stores arrData and dictData, and ReadRow fills them row by row. Most text columns here
 * are kept as offsets into the string block and are read by their getters on first access. Once
 * the last row is decoded, the packed row buffer is released and no further row decoding is
 * possible.
 */
using System.Collections.Generic;

///<summary>
///子弹 bullet.xlsx
///</summary>
public class Cfgbullet
{
    public const string fileName = "bullet";
    /// <summary>
    /// Row objects by index position; a null entry marks a row not yet decoded.
    /// </summary>
    private static Cfgbullet[] arrData;
    /// <summary>
    /// Keys are ids of decoded rows only; Get uses it as the fast path.
    /// </summary>
    private static Dictionary<int, Cfgbullet> dictData;
    /// <summary>
    /// Compared with _rowCount both to stop CacheAll early and to release baTableData after the
    /// final decode.
    /// </summary>
    private static int readedRowCount = 0;

    private static int _rowCount = 0;
    private static bool hasKeyColumn = false;
    /// <summary>
    /// Row ids in stored order; Get scans this linearly when the dictionary misses.
    /// </summary>
    private static int[] arrID;
    /// <summary>
    /// Byte offset of each row within baTableData, matched to arrID by index.
    /// </summary>
    private static int[] arrRowDataPosition;
    private static ByteArray baTableData;
    /// <summary>
    /// Text values for all rows; getters seek into it, and it is not released with the packed rows.
    /// </summary>
    private static ByteArray baStringData;
    //==========================================================
    private int m_id;
    /// <summary>
    /// Each text column pairs a cached string with an offset: a real offset means not read yet, -1
    /// means empty, and -2 means the string field is already set.
    /// </summary>
    private string m_name; private int m_name_ba_pos;
    private string m_desc; private int m_desc_ba_pos;
    private string m_res; private int m_res_ba_pos;
    private int m_animat_id;
    private string m_mount; private int m_mount_ba_pos;
    private string m_born_audio; private int m_born_audio_ba_pos;
    private int m_hurt_ratio;
    private int m_motion;
    private int[] m_wave;
    private int m_rotation;
    private int m_speed;
    private int m_gravity;
    private int m_deceleration;
    private int m_fly_skill;
    private int m_fly_skill_delta;
    private int m_fly_ignore;
    private int m_end_skill;
    private int m_end_summon;
    private string m_end_vfx; private int m_end_vfx_ba_pos;
    private int m_end_radius;
    private int m_disappear_type;
    private int m_collide_num;
    private int m_life_time;

    /// <summary>
    /// 主键
    /// </summary>
    public int id { get { return m_id; } }

    /// <summary>
    /// 名称
    /// </summary>
    public string name
    { get
        {
            // First access seeks to the stored offset and reads the text; writing -2 afterwards
            // makes later calls return the cached field.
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
                // For -1 the getter returns an empty string without reading from the buffer.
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
    /// 资源
    /// </summary>
    public string res
    { get
        {
            if (m_res_ba_pos != -2)//未加载
            {
                baStringData.position = m_res_ba_pos;
                // Same lazy pattern: for example, an offset of 0 is a valid position and reads the
                // first string in the block.
                if (m_res_ba_pos == -1)
                    m_res = "";
                else
                    m_res = baStringData.Read_string();
                m_res_ba_pos = -2;
            }
            return m_res;
        }
    }

    /// <summary>
    /// 帧动画id
    /// </summary>
    public int animat_id { get { return m_animat_id; } }

    /// <summary>
    /// 挂点
    /// </summary>
    public string mount
    { get
        {
            if (m_mount_ba_pos != -2)//未加载
            {
                baStringData.position = m_mount_ba_pos;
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
    /// 音效
    /// </summary>
    public string born_audio
    { get
        {
            // Each text getter keeps its own marker, so reading one text column never loads
            // another.
            if (m_born_audio_ba_pos != -2)//未加载
            {
                baStringData.position = m_born_audio_ba_pos;
                if (m_born_audio_ba_pos == -1)
                    m_born_audio = "";
                else
                    m_born_audio = baStringData.Read_string();
                m_born_audio_ba_pos = -2;
            }
            return m_born_audio;
        }
    }

    /// <summary>
    /// 命中伤害比例
    /// </summary>
    public int hurt_ratio { get { return m_hurt_ratio; } }

    /// <summary>
    /// 运行模式
    /// </summary>
    public int motion { get { return m_motion; } }

    /// <summary>
    /// 震荡参数 x(频率) y(强度)
    /// </summary>
    public int[] wave { get { return m_wave; } }

    /// <summary>
    /// 自旋
    /// </summary>
    public int rotation { get { return m_rotation; } }

    /// <summary>
    /// 飞行速度
    /// </summary>
    public int speed { get { return m_speed; } }

    /// <summary>
    /// 重力因子
    /// </summary>
    public int gravity { get { return m_gravity; } }

    /// <summary>
    /// 减速度
    /// </summary>
    public int deceleration { get { return m_deceleration; } }

    /// <summary>
    /// 飞行技能(空代表无技能)
    /// </summary>
    public int fly_skill { get { return m_fly_skill; } }

    /// <summary>
    /// 偏移技能效果的值
    /// </summary>
    public int fly_skill_delta { get { return m_fly_skill_delta; } }

    /// <summary>
    /// 指定忽略类型(部分飞行技能可用)
    /// </summary>
    public int fly_ignore { get { return m_fly_ignore; } }

    /// <summary>
    /// 结束技能(优先级高于固定范围搜敌)
    /// </summary>
    public int end_skill { get { return m_end_skill; } }

    /// <summary>
    /// 结束召唤物
    /// </summary>
    public int end_summon { get { return m_end_summon; } }

    /// <summary>
    /// 结束特效兼消亡特效
    /// </summary>
    public string end_vfx
    { get
        {
            // Row objects handed out earlier still resolve this text after Clear, since
            // baStringData is left in place.
            if (m_end_vfx_ba_pos != -2)//未加载
            {
                baStringData.position = m_end_vfx_ba_pos;
                if (m_end_vfx_ba_pos == -1)
                    m_end_vfx = "";
                else
                    m_end_vfx = baStringData.Read_string();
                m_end_vfx_ba_pos = -2;
            }
            return m_end_vfx;
        }
    }

    /// <summary>
    /// 结束搜敌半径
    /// </summary>
    public int end_radius { get { return m_end_radius; } }

    /// <summary>
    /// 结束消亡类型 0:点效果 1:线性
    /// </summary>
    public int disappear_type { get { return m_disappear_type; } }

    /// <summary>
    /// 碰撞次数(同一批次触发结束删除和技能)
    /// </summary>
    public int collide_num { get { return m_collide_num; } }

    /// <summary>
    /// 生命时间
    /// </summary>
    public int life_time { get { return m_life_time; } }

    /// <summary>
    /// 获取(行策划自用)
    /// </summary>
    public static Cfgbullet Get(int v)
    {
        Cfgbullet o;
        // A dictionary hit returns the decoded row; otherwise the loop below finds its index and
        // decodes it, or the method returns null for an id that is not in arrID.
        if (dictData.TryGetValue(v, out o))
            return o;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrID[i] == v)
            {
                // Decoding here also adds the row to dictData, so only the first Get for an id
                // pays for the scan.
                if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
                return arrData[i];
            }
        }
        
        return null;
    }
    /// <summary>
    /// 获取全部数据(行策划自用)
    /// </summary>
    public static Cfgbullet[] GetAll()
    {
        // After this call arrData has every row decoded, and the caller receives the same array
        // instance the class keeps.
        CacheAll();

        return arrData;
    }

    public static int rowCount { get { return _rowCount; } }

    /// <summary>
    /// 读表数据全部加载到内存
    /// </summary>
    public static bool CacheAll()
    {
        // Skips the loop when every row is already decoded, which is also when the packed buffer
        // has been released.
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
        // Nulls the row stores and resets the count; the next Get, GetAll or CacheAll needs
        // FillBinary to run first.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    internal static void FillBinary(ByteArray ba)
    {
        // Header values must be read in this exact order, because each read moves the shared
        // position of ba.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        // Discarded value, read only to advance ba to the id/offset pairs.
        ba.Read_int();

        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgbullet[_rowCount];
        dictData = new Dictionary<int, Cfgbullet>(_rowCount);

        int v;
        // Reads _rowCount id/offset pairs; the packed row bytes come right after them.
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
        // Once the packed rows are released this does nothing, so the row's slot stays null.
        if (baTableData == null) return;

        // Incremented before decoding, so the check at the end counts this row.
        readedRowCount++;

        baTableData.position = dataPosition;
        var o = new Cfgbullet();
        // Dictionary.Add throws if the id is already present, so ids must be unique and a row is
        // decoded at most once.
        arrData[rowIndex] = o; dictData.Add(id, o);

        o.m_id = id;

        // Text columns store only their offset at this point; the getters read the strings later.
        o.m_name_ba_pos = baTableData.Read_int();

        o.m_desc_ba_pos = baTableData.Read_int();

        o.m_res_ba_pos = baTableData.Read_int();

        o.m_animat_id = baTableData.Read_int();

        o.m_mount_ba_pos = baTableData.Read_int();

        o.m_born_audio_ba_pos = baTableData.Read_int();

        // Plain ints and text offsets are read with the same call, so the order of reads alone
        // maps bytes to columns; moving one line shifts every field after it.
        o.m_hurt_ratio = baTableData.Read_int();

        o.m_motion = baTableData.Read_int();

        // The array column is read whole in one call, and the following read starts where it ends.
        o.m_wave = baTableData.Read_int_array();

        o.m_rotation = baTableData.Read_int();

        o.m_speed = baTableData.Read_int();

        o.m_gravity = baTableData.Read_int();

        o.m_deceleration = baTableData.Read_int();

        o.m_fly_skill = baTableData.Read_int();

        o.m_fly_skill_delta = baTableData.Read_int();

        o.m_fly_ignore = baTableData.Read_int();

        o.m_end_skill = baTableData.Read_int();

        o.m_end_summon = baTableData.Read_int();

        o.m_end_vfx_ba_pos = baTableData.Read_int();

        o.m_end_radius = baTableData.Read_int();

        o.m_disappear_type = baTableData.Read_int();

        o.m_collide_num = baTableData.Read_int();

        o.m_life_time = baTableData.Read_int();

        // Releases the packed rows after the final decode; text getters still work because
        // baStringData is kept.
        if (readedRowCount >= _rowCount)   
            baTableData = null;
    }

}
