/*
 * Holds the skill table loaded from a binary blob and parses its rows only when they are asked
 * for. FillBinary reads the header, an id and byte-offset index for every row, and keeps the
 * string blob and the row blob. Get and CacheAll call ReadRow, which decodes one row into a new
 * instance, stores it in both arrData and dictData, and releases the row blob once every row has
 * been read. String columns keep only an offset until their getter first reads from the shared
 * string blob. Instances also test the release range between two actors and check whether two
 * skills are linked through their combo chains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scene;
using Debug = UnityEngine.Debug;

/// <summary>
/// [由 配置工具 自动生成]
/// </summary>
public class Cfgskill
{
    public const string fileName = "skill";
    private static Cfgskill[] arrData;                                //所有数据
    private static Dictionary<int, Cfgskill> dictData;                //提供查找功能
    /// <summary>
    /// Counts rows parsed so far. When it reaches _rowCount, CacheAll returns at once and ReadRow
    /// releases baTableData.
    /// </summary>
    private static int readedRowCount = 0;                            //当前行数
    private static int _rowCount;                                    //表格有效行数（最大行数）
    private static bool hasKeyColumn;                                //是否有主键
    private static int[] arrID;                                    //预存主键数据
    private static int[] arrRowDataPosition;                            //预存该行数据开始的位置
    /// <summary>
    /// Set to null after the last row is parsed, because its contents have then all been copied
    /// into instances.
    /// </summary>
    private static ByteArray baTableData;                    //表格数据
    /// <summary>
    /// Kept for the whole table lifetime, because string getters resolve their offsets here long
    /// after the row has been parsed.
    /// </summary>
    private static ByteArray baStringData;                        //字典数据
                                                                        ///<summary>
                                                                        ///技能的唯一Id[主键]    所有角色技能分别处于不同的id段，战士：1～99，刺客：101～199，法师：201～299，召唤者：300～399，机械师：401～499
                                                                        ///</summary>
    private int m_id;
    ///<summary>
    ///技能名字，小于等于6个汉字
    ///</summary>
    private string m_name; private int m_name_ba_pos;
    ///<summary>
    ///技能类型    1.普攻，2.战技，3.终结技，4.被动技能，5.Boss技能，6.连击技能      对应技能文本表的名字
    ///</summary>
    private int m_sub_type;
    ///<summary>
    ///技能检查组        技能检查，两个skill处于同一组检查组时，会互相检查是否在释放，如果在释放，则不可释放
    ///</summary>
    private int m_check_group;
    ///<summary>
    ///技能CD组        技能检查，两个skill处于同一组检查组时，会互相检查是否在释放，如果在释放，则不可释放
    ///</summary>
    private int m_cd_group;
    ///<summary>
    ///技能CD      帧表示
    ///</summary>
    private int m_cd;
    ///<summary>
    ///释放技能需要的消耗值    角色的释放技能的消耗代表消耗角色自身的BUFF，其余的代表消耗玩家的资源
    ///</summary>
    private int m_cost;
    ///<summary>
    ///打断等级    是否可以打断   0.可被全部攻击打断，1：可被重击以上打断，2：可被霸体以上打断，3：完全无敌
    ///</summary>
    private int m_force_break;
    ///<summary>
    ///技能简介，说明特效逻辑
    ///</summary>
    private string m_desc; private int m_desc_ba_pos;
    ///<summary>
    ///释放技能时角色的自身BUFF    赋予角色的自身BUFF
    ///</summary>
    private int m_self_buff;
    ///<summary>
    ///移除自身的状态    移除角色自身的BUFF
    ///</summary>
    private int m_rm_self_buff;
    ///<summary>
    ///技能的作用对象附带的BUFF    赋予目标的BUFF
    ///</summary>
    private int m_aim_buff;
    ///<summary>
    ///对目标添加BUFF的概率    对目标添加BUFF的概率
    ///</summary>
    private int m_aim_buff_odds;
    ///<summary>
    ///自身存在的光环，给到addActor之上的光环使用，若自生存在的光环已经实现该功能则该值配置为0，selfAura存在时会覆盖auraParam中的参数
    ///</summary>
    private int m_self_aura;
    ///<summary>
    ///给予敌人的光环，该光环指的是影响敌人的光环,用来制作恶魔类技能，为0时走auraParam，aimAura存在时会覆盖auraParam中的参数, 若作用对象不含addActor则该值配置为0
    ///</summary>
    private int m_aim_aura;
    ///<summary>
    ///技能攻击动作的Id，目前有【1.普攻刀类，2.机械哨卫攻击，3.战士轻击，4.战士重击，5.bossg孵化，6.战士霸体重击，7.召唤师直线穿透，8.召唤师直线弹射，9.法师近战攻击，
    ///10.刀妹，11.刺客，12.小钻头，15.战士大招，16.骑士轻击，17.骑士重击，18.工程师直线跟随，19.工程师直线弹射，20.法师远程攻击，21.召唤师射箭，22.地刺球，23.诅咒
    ///24.游侠直线飞行，25.回旋刀
    ///26.小怪滚动技能，27.小怪发射子弹，28QTE词条致死效果，29.右键重击，30.右键重击挥砍动作2，31.右键重击挥砍动作3
    ///】
    ///</summary>
    private int m_animat_id;
    ///<summary>
    ///武器攻击动作的Id，只有法师动用
    ///</summary>
    private int m_weapon_animat_id;
    ///<summary>
    ///技能的连击技能
    ///</summary>
    private int m_combo;
    ///<summary>
    ///本技能带有的击退力度    格式{1,1...}[普攻段数]
    ///</summary>
    private int[] m_beat_back;
    ///<summary>
    ///击退效果
    ///</summary>
    private string m_beat_back_vfx; private int m_beat_back_vfx_ba_pos;
    ///<summary>
    ///本技能带有的震动力度    格式{1,1...}[0.无震动 1.轻震动 2.中震动 3.强震动 4.超强震动]
    ///</summary>
    private int m_shake;
    ///<summary>
    ///本技能带有的技能霸体力度  击破目标技能的霸体力度 1-6
    ///</summary>
    private int[] m_rigor;
    ///<summary>
    ///忽视对象霸体   是否会忽视目标的霸体   0.否，       1.是
    ///</summary>
    private int m_ignore_rigor;
    ///<summary>
    ///是否打断落地    是否会中断目标的落地状态，只对hurtBreak和monsterTag为1的earth生效
    ///</summary>
    private int m_land_break;
    ///<summary>
    ///是否打断落地    是否会中断目标的下落状态，只对hurtBreak和monsterTag为1的earth生效
    ///</summary>
    private int m_fall_break;
    ///<summary>
    ///是否攀爬蔓藤        满足条件 1.攀爬蔓藤 0.不满足
    ///</summary>
    private int m_can_climb;
    ///<summary>
    ///目标承受攻击时的抽搐   [0.不发生，         1.普通，       2.龟缩，       战士骑士使用该技能则自身抽搐为0,                3.人类抽搐 4.骑士防御抽搐  5.小怪抽搐]
    ///</summary>
    private int m_hurt_type;
    ///<summary>
    ///充能增量，格式为{x,x,x...} 规则是如果一共由x个技能时是该表最后一个参数；如果有y个技能，y>x，那,他依次类推则按x的顺序读取，如先按最后一个参数执行，然后执行倒数第二个的参数。直到x位
    ///</summary>
    private int[] m_charge;
    ///<summary>
    ///技能速度改变系数，该值会影响技能的动画播放，格式为{x,x,x..}，规则于charge的规则一致 ,配置为0的时候为1倍速，5000表示0毫秒， 10000表示正常速度，
    ///</summary>
    private int[] m_attack_speed;
    ///<summary>
    ///技能的位移方式和方向  0.不向前位移，1.向目标位移向目标正向位移，2.与目标面向一致同向位移，3.朝面向方向位移，4.朝输入方向的相反方向位移，5.朝前冲刺位移，6.向怪 推移动，7.后退，8.冲刺后再前进，9.前进后退，10.朝角色朝向后移动，11.朝角色朝向的反方向移动，12.不位移，但会取消负重（滞空）
    ///</summary>
    private int m_move_type;
    ///<summary>
    ///技能位移起始帧，该值会影响技能的动画播放
    ///</summary>
    private int m_move_start;
    ///<summary>
    ///技能位移结束帧，该值会影响技能的动画播放
    ///</summary>
    private int m_move_end;
    ///<summary>
    ///技能的位移参数，表达技能的位移具体数据
    ///</summary>
    private int m_move_param;
    ///<summary>
    ///角色在技能中存在残影特效，该技能残影特效出现的次数
    ///</summary>
    private int m_ghost;
    ///<summary>
    ///技能搜寻目标距离，目前用于跳出空气墙时搜寻敌方目标，若最近目标距离小于此距离，则向该目标直接位移，当m_move_type=1时生效
    ///</summary>
    private int m_find_target_dis;
    ///<summary>
    ///技能释放范围   水平
    ///</summary>
    private int m_release_max_x;
    ///<summary>
    ///技能释放范围   垂直
    ///</summary>
    private int m_release_max_y;
    ///<summary>
    ///技能最小释放距离，在此释放距离范围内不能使用技能，用于作用于类角色技能释放时判断距离使用
    ///</summary>
    private int m_release_min_dis;
    ///<summary>
    ///本技能伤害相对基础值差值      格式{天赋百分比，固定值,技能伤害百分比,1阶段属性百分比，2阶段属性百分比，3阶段属性百分比，4阶段属性百分比，5阶段属性百分比}
    ///</summary>
    private int[] m_damage_ratio;
    ///<summary>
    ///触发效果数量
    ///</summary>
    private int m_trigger_num;
    ///<summary>
    ///触发效果半径
    ///</summary>
    private int m_trigger_repeat;
    ///<summary>
    ///触发效果水平速度
    ///</summary>
    private int m_trigger_jump_speed;
    ///<summary>
    ///播放时间轴，格式和charge、attackSpeed规则一致 ,配置为0的时候为1倍速，5000表示0毫秒， 10000表示正常速度，
    ///</summary>
    private int[] m_trigger_frame;
    ///<summary>
    ///触发范围，格式和charge、attackSpeed规则一致 方框触发范围
    ///</summary>
    private int[][] m_trigger_area;
    ///<summary>
    ///技能受斜坡影响系数
    ///</summary>
    private int m_inertia;
    ///<summary>
    ///该技能可触发召唤的ID（根据summon表）
    ///</summary>
    private int m_summon;
    ///<summary>
    ///角色在此技能中的切割霸体参数，int[] ={魂值剩余比，霸体系数},若魂值剩余比大于等于设定值，则换算霸体力度额外加（霸体系数-10000）
    ///</summary>
    private int[] m_rigor_param;
    ///<summary>
    ///绽放天赋参数，int[] ={是否生效，节点生效系数，触发技能ID（根据skill表）},绽放天赋的技能ID不可为自身ID(折刀发射)，绽放天赋技能生成的怪物影响折刀冷却
    ///</summary>
    private int[] m_bloom;
    ///<summary>
    ///该技能是否会触发反击， 默认反击，再配置参数失效选项ill
    ///</summary>
    private int m_ignore_fight_back;
    ///<summary>
    ///承受方反击默认值
    ///</summary>
    private int[] m_hurt_back;
    ///<summary>
    ///前段hurtback
    ///</summary>
    private int[] m_hurt_color;
    ///<summary>
    ///承受方受击音效
    ///</summary>
    private string m_hurt_audio; private int m_hurt_audio_ba_pos;
    ///<summary>
    ///承受方受击音效
    ///</summary>
    private string m_shield_hurt_audio; private int m_shield_hurt_audio_ba_pos;
    ///<summary>
    ///承受方受击vfx
    ///</summary>
    private string m_vfx; private int m_vfx_ba_pos;
    ///<summary>
    ///承受方受击特效
    ///</summary>
    private string m_hurt_vfx; private int m_hurt_vfx_ba_pos;
    ///<summary>
    ///承受方受击特效-霸体
    ///</summary>
    private string m_shield_hurt_vfx; private int m_shield_hurt_vfx_ba_pos;
    ///<summary>
    ///承受方击退特效
    ///</summary>
    private int[] m_hit_setback;
    ///<summary>
    ///警戒显示框生成类型
    ///</summary>
    private string m_warning_flag; private int m_warning_flag_ba_pos;
    ///<summary>
    ///忽略角色霸体怪发技能
    ///</summary>
    private int m_ignore_role_shield;

    /// <summary>
    /// parseEx！主要为了预先处理一些数据
    /// </summary>
    private static void ParseEx(Cfgskill data)
    {
        // Squares release_min_dis once per row so IsConditionOk can compare against a squared
        // distance without taking a square root; for example, 3 becomes 9. ReadRow calls this for
        // every row it parses, so the value is set before any range check.
        data.sqrReleaseMinDis = data.release_min_dis * data.release_min_dis;
    }

    public int id { get { return m_id; } }
    /// <summary>
    /// The stored int is a byte offset into baStringData: -1 means an empty string and -2 means the
    /// text is already cached in m_name. The first call seeks the shared blob, reads the text and
    /// marks the offset -2, and later calls return the cached text. Every other string getter in
    /// this class works the same way.
    /// </summary>
    public string name { get { if (m_name_ba_pos != -2) { baStringData.position = m_name_ba_pos; if (m_name_ba_pos == -1) { m_name = ""; } else { m_name = baStringData.Read_string(); } m_name_ba_pos = -2; } return m_name; } }
    public int sub_type { get { return m_sub_type; } }
    public int check_group { get { return m_check_group; } }
    public int cd_group { get { return m_cd_group; } }
    public int cd { get { return m_cd; } }
    public int cost { get { return m_cost; } }
    public int force_break { get { return m_force_break; } }
    public string desc { get { if (m_desc_ba_pos != -2) { baStringData.position = m_desc_ba_pos; if (m_desc_ba_pos == -1) { m_desc = ""; } else { m_desc = baStringData.Read_string(); } m_desc_ba_pos = -2; } return m_desc; } }
    public int self_buff { get { return m_self_buff; } }
    public int rm_self_buff { get { return m_rm_self_buff; } }
    public int aim_buff { get { return m_aim_buff; } }
    public int aim_buff_odds { get { return m_aim_buff_odds; } }
    public int self_aura { get { return m_self_aura; } }
    public int aim_aura { get { return m_aim_aura; } }
    public int animat_id { get { return m_animat_id; } }
    public int weapon_animat_id { get { return m_weapon_animat_id; } }
    public int combo { get { return m_combo; } }
    /// <summary>
    /// Array getters return the stored array itself, so a caller that writes into it changes the
    /// row for every later reader.
    /// </summary>
    public int[] beat_back { get { return m_beat_back; } }
    public string beat_back_vfx { get { if (m_beat_back_vfx_ba_pos != -2) { baStringData.position = m_beat_back_vfx_ba_pos; if (m_beat_back_vfx_ba_pos == -1) { m_beat_back_vfx = ""; } else { m_beat_back_vfx = baStringData.Read_string(); } m_beat_back_vfx_ba_pos = -2; } return m_beat_back_vfx; } }
    public int shake { get { return m_shake; } }
    public int[] rigor { get { return m_rigor; } }
    public int ignore_rigor { get { return m_ignore_rigor; } }
    public int land_break { get { return m_land_break; } }
    public int fall_break { get { return m_fall_break; } }
    public int can_climb { get { return m_can_climb; } }
    public int hurt_type { get { return m_hurt_type; } }
    public int[] charge { get { return m_charge; } }
    public int[] attack_speed { get { return m_attack_speed; } }
    public int move_type { get { return m_move_type; } }
    public int move_start { get { return m_move_start; } }
    public int move_end { get { return m_move_end; } }
    public int move_param { get { return m_move_param; } }
    public int ghost { get { return m_ghost; } }
    public int find_target_dis { get { return m_find_target_dis; } }
    public int release_max_x { get { return m_release_max_x; } }
    public int release_max_y { get { return m_release_max_y; } }
    public int release_min_dis { get { return m_release_min_dis; } }
    public int[] damage_ratio { get { return m_damage_ratio; } }
    public int trigger_num { get { return m_trigger_num; } }
    public int trigger_repeat { get { return m_trigger_repeat; } }
    public int trigger_jump_speed { get { return m_trigger_jump_speed; } }
    public int[] trigger_frame { get { return m_trigger_frame; } }
    public int[][] trigger_area { get { return m_trigger_area; } }
    public int inertia { get { return m_inertia; } }
    public int summon { get { return m_summon; } }
    public int[] rigor_param { get { return m_rigor_param; } }
    public int[] bloom { get { return m_bloom; } }
    public int ignore_fight_back { get { return m_ignore_fight_back; } }
    public int[] hurt_back { get { return m_hurt_back; } }
    public int[] hurt_color { get { return m_hurt_color; } }
    /// <summary>
    /// Like every string getter here, this moves baStringData.position, so each getter seeks to its
    /// own offset before reading rather than relying on where the previous read stopped.
    /// </summary>
    public string hurt_audio { get { if (m_hurt_audio_ba_pos != -2) { baStringData.position = m_hurt_audio_ba_pos; if (m_hurt_audio_ba_pos == -1) { m_hurt_audio = ""; } else { m_hurt_audio = baStringData.Read_string(); } m_hurt_audio_ba_pos = -2; } return m_hurt_audio; } }
    public string shield_hurt_audio { get { if (m_shield_hurt_audio_ba_pos != -2) { baStringData.position = m_shield_hurt_audio_ba_pos; if (m_shield_hurt_audio_ba_pos == -1) { m_shield_hurt_audio = ""; } else { m_shield_hurt_audio = baStringData.Read_string(); } m_shield_hurt_audio_ba_pos = -2; } return m_shield_hurt_audio; } }
    public string vfx { get { if (m_vfx_ba_pos != -2) { baStringData.position = m_vfx_ba_pos; if (m_vfx_ba_pos == -1) { m_vfx = ""; } else { m_vfx = baStringData.Read_string(); } m_vfx_ba_pos = -2; } return m_vfx; } }
    public string hurt_vfx { get { if (m_hurt_vfx_ba_pos != -2) { baStringData.position = m_hurt_vfx_ba_pos; if (m_hurt_vfx_ba_pos == -1) { m_hurt_vfx = ""; } else { m_hurt_vfx = baStringData.Read_string(); } m_hurt_vfx_ba_pos = -2; } return m_hurt_vfx; } }
    public string shield_hurt_vfx { get { if (m_shield_hurt_vfx_ba_pos != -2) { baStringData.position = m_shield_hurt_vfx_ba_pos; if (m_shield_hurt_vfx_ba_pos == -1) { m_shield_hurt_vfx = ""; } else { m_shield_hurt_vfx = baStringData.Read_string(); } m_shield_hurt_vfx_ba_pos = -2; } return m_shield_hurt_vfx; } }
    public int[] hit_setback { get { return m_hit_setback; } }
    public string warning_flag { get { if (m_warning_flag_ba_pos != -2) { baStringData.position = m_warning_flag_ba_pos; if (m_warning_flag_ba_pos == -1) { m_warning_flag = ""; } else { m_warning_flag = baStringData.Read_string(); } m_warning_flag_ba_pos = -2; } return m_warning_flag; } }
    public int ignore_role_shield { get { return m_ignore_role_shield; } }

    ///<summary>
    ///根据关键字查找对应的行[单行关键字]
    ///</summary>
    public static Cfgskill Get(int v)
    {
        Cfgskill data;
        // Fast path: every row parsed so far is already in dictData.
        if (dictData.TryGetValue(v, out data)) { return data; }
        //如果没有读全整个表则需要遍历整个关键字列表
        for (int i = 0; i < _rowCount; i++)
        {
            // Otherwise the id index is scanned in order, and a matching row that is not yet
            // parsed is decoded now. ReadRow adds it to dictData, so the next lookup takes the
            // fast path. An id absent from the table scans all _rowCount entries on every call and
            // ends with null.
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
    public static Cfgskill[] GetAll()
    {
        // Parses every row still missing, then returns the static arrData array itself rather than
        // a copy.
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
        // When the counter shows every row parsed, the scan is skipped. Otherwise each null slot
        // is parsed in index order. The method returns true in both cases.
        if (readedRowCount >= _rowCount) return true;

        for (int i = 0; i < _rowCount; i++)
        {
            if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
        }
        return true;
    }

    internal static void Clear()
    {
        // Drops the parsed rows and the lookup dictionary and resets the counter. Get, GetAll and
        // CacheAll all use arrData or dictData, so FillBinary has to run again before any of them
        // is called.
        arrData = null;
        dictData = null;
        readedRowCount = 0;
    }

    ///<summary>
    ///从Binary文件里加载数据表 [根据类型，生成相对应的方法]
    ///</summary>
    internal static void FillBinary(ByteArray ba)
    {
        // The read order is the blob layout: row count, string blob, key-column flag, one int that
        // is read and discarded, an (id, row offset) pair per row, then the row blob. Reading any
        // item out of order would misalign everything after it.
        _rowCount = ba.Read_int();
        baStringData = ba.ReadByteArray();
        hasKeyColumn = ba.Read_int() == 1;
        ba.Read_int();
        // Row slots start out null and are filled only as rows are parsed.
        arrID = new int[_rowCount];
        arrRowDataPosition = new int[_rowCount];
        arrData = new Cfgskill[_rowCount];
        dictData = new Dictionary<int, Cfgskill>(_rowCount);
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
        // Looks up the id and start offset for a row index, then delegates to the full ReadRow.
        ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
    }

    ///<summary>
    ///解析一行数据 [根据类型，生成相对应的方法]
    ///</summary>
    private static void ReadRow(int id, int rowIndex, int dataPosition)
    {
        // Without a row blob, nothing is read and the slot stays null. This happens before
        // FillBinary, or after the last row has been parsed and the blob released.
        if (baTableData == null) return;
        // The counter is bumped before parsing. It drives both CacheAll's early return and the
        // release of baTableData at the end of this method.
        readedRowCount++;
        // Seeks to this row's own start offset, because rows may be parsed in any order.
        baTableData.position = dataPosition;
        Cfgskill data = new Cfgskill();
        arrData[rowIndex] = data;
        // Ids must be unique, because Dictionary.Add throws when the key is already present.
        dictData.Add(id, data);
        data.m_id = id;
        // Each read below must follow the column order of the binary row exactly. A string column
        // stores only its offset into baStringData here.
        data.m_name_ba_pos = baTableData.Read_int();
        data.m_sub_type = baTableData.Read_int();
        data.m_check_group = baTableData.Read_int();
        data.m_cd_group = baTableData.Read_int();
        data.m_cd = baTableData.Read_int();
        data.m_cost = baTableData.Read_int();
        data.m_force_break = baTableData.Read_int();
        data.m_desc_ba_pos = baTableData.Read_int();
        data.m_self_buff = baTableData.Read_int();
        data.m_rm_self_buff = baTableData.Read_int();
        data.m_aim_buff = baTableData.Read_int();
        data.m_aim_buff_odds = baTableData.Read_int();
        data.m_self_aura = baTableData.Read_int();
        data.m_aim_aura = baTableData.Read_int();
        data.m_animat_id = baTableData.Read_int();
        data.m_weapon_animat_id = baTableData.Read_int();
        data.m_combo = baTableData.Read_int();
        // Array columns vary in length, which is why rows are located through arrRowDataPosition
        // and not by a fixed stride.
        data.m_beat_back = baTableData.Read_int_array();
        data.m_beat_back_vfx_ba_pos = baTableData.Read_int();
        data.m_shake = baTableData.Read_int();
        data.m_rigor = baTableData.Read_int_array();
        data.m_ignore_rigor = baTableData.Read_int();
        data.m_land_break = baTableData.Read_int();
        data.m_fall_break = baTableData.Read_int();
        data.m_can_climb = baTableData.Read_int();
        data.m_hurt_type = baTableData.Read_int();
        data.m_charge = baTableData.Read_int_array();
        data.m_attack_speed = baTableData.Read_int_array();
        data.m_move_type = baTableData.Read_int();
        data.m_move_start = baTableData.Read_int();
        data.m_move_end = baTableData.Read_int();
        data.m_move_param = baTableData.Read_int();
        data.m_ghost = baTableData.Read_int();
        data.m_find_target_dis = baTableData.Read_int();
        data.m_release_max_x = baTableData.Read_int();
        data.m_release_max_y = baTableData.Read_int();
        data.m_release_min_dis = baTableData.Read_int();
        data.m_damage_ratio = baTableData.Read_int_array();
        data.m_trigger_num = baTableData.Read_int();
        data.m_trigger_repeat = baTableData.Read_int();
        data.m_trigger_jump_speed = baTableData.Read_int();
        data.m_trigger_frame = baTableData.Read_int_array();
        data.m_trigger_area = baTableData.Read_int_array_2d();
        data.m_inertia = baTableData.Read_int();
        data.m_summon = baTableData.Read_int();
        data.m_rigor_param = baTableData.Read_int_array();
        data.m_bloom = baTableData.Read_int_array();
        data.m_ignore_fight_back = baTableData.Read_int();
        data.m_hurt_back = baTableData.Read_int_array();
        data.m_hurt_color = baTableData.Read_int_array();
        data.m_hurt_audio_ba_pos = baTableData.Read_int();
        data.m_shield_hurt_audio_ba_pos = baTableData.Read_int();
        data.m_vfx_ba_pos = baTableData.Read_int();
        data.m_hurt_vfx_ba_pos = baTableData.Read_int();
        data.m_shield_hurt_vfx_ba_pos = baTableData.Read_int();
        data.m_hit_setback = baTableData.Read_int_array();
        data.m_warning_flag_ba_pos = baTableData.Read_int();
        data.m_ignore_role_shield = baTableData.Read_int();
        // Called after every column is set, because it reads release_min_dis.
        ParseEx(data);
        // After the last row, the row blob is released. The string blob stays, because string
        // getters still read from it.
        if (readedRowCount >= _rowCount) baTableData = null;
    }

    internal bool IsConditionOk(BaseLgcActor src, BaseLgcElement dst)
    {
        // First test: the target must not be too close. For example, release_min_dis 3 gives a
        // squared limit of 9, and a distance of 2.5 (squared 6.25) returns false.
        var dis = (src.pos - dst.pos).sqrMagnitude;
        if (dis < sqrReleaseMinDis) return false;

        // Second test, the horizontal gap: half the summed collideRect.x of both sides is taken
        // off the x distance between positions. For example, |dx| 10 with collideRect.x values 4
        // and 2 leaves 10 - 3 = 7, which fails when release_max_x is 6.
        dis = Mathf.Abs(src.pos.x - dst.pos.x);
        var offset = (src.collideRect.x + dst.collideRect.x) / 2;
        if (release_max_x < (dis - offset)) return false;

        // Third test, the vertical gap: each side's y is shifted by half its collideRect.y, and
        // the difference is reduced by half the summed collideRect.y values. The check passes only
        // when the remaining gap is at most release_max_y.
        dis = Mathf.Abs(src.pos.y + src.collideRect.y / 2 - (dst.pos.y + dst.collideRect.y / 2));
        offset = (src.collideRect.y + dst.collideRect.y) / 2;
        return release_max_y >= (dis - offset);
    }

    /// <summary>
    /// Filled by ParseEx when the row is parsed.
    /// </summary>
    private int sqrReleaseMinDis;
    /// <summary>
    /// Guards the one-time computation of _hurtColor on the first read of hurtColor.
    /// </summary>
    private bool initHurtColor = false;
    private Color _hurtColor;
    public Color32 hurtColor
    {
        get
        {
            if (!initHurtColor)
            {
                initHurtColor = true;
                // Fewer than three entries gives white. Otherwise the first three entries become
                // red, green and blue, each cast to byte, with alpha 254. The result is cached and
                // never recomputed.
                if (hurt_color.Length < 3) _hurtColor = Color.white;
                else _hurtColor = new Color32((byte) hurt_color[0], (byte) hurt_color[1], (byte) hurt_color[2], 254);
            }
            return _hurtColor;
        }
    }

    public bool IsComboWithMe(int skillId)
    {
        // A skill never counts as a combo with itself.
        if (skillId == id) return false;

        // First walk: follow combo links starting from skillId and return true if any skill on
        // that chain names this id as its combo. For example, skill 1 has combo 2 and skill 2 has
        // combo 3. On skill 3, IsComboWithMe(1) checks skill 1 (combo 2), then skill 2 (combo 3),
        // and returns true.
        var skill = Get(skillId);
        // Ends when Get returns null or after as many steps as there are rows, so a combo cycle
        // that never reaches this id cannot loop forever.
        var steps = 0;
        while (skill != null && steps++ < _rowCount)
        {
            if (skill.combo == id) return true;
            // Get parses rows on demand, so walking a chain can load rows. A combo id with no row
            // makes Get return null, which ends the walk.
            skill = Get(skill.combo);
        }

        // Second walk: the same search, starting from this skill and looking for skillId, so a
        // link is found in either direction.
        skill = this;
        steps = 0;
        while (skill != null && steps++ < _rowCount)
        {
            if (skill.combo == skillId) return true;
            skill = Get(skill.combo);
        }
        return false;
    }

    // 冲刺技能(steam)[pc]
    public const int SPRINT_SKILL_ID = 999998;
    public const int QUICK_FALL_SKILL_ID = 999996;
}
