/*
 * Holds the whole persistent state of one player in a single singleton pool. That state covers
 * currencies, the item sack, equipment slots, sacreds and pets, the map route, roguelike
 * abilities, black-tree cards, shops, the soul tree, story events, talents, tasks, level-up
 * attribute picks and minimap data. SerializeProto and DeserializeProto pack and unpack every
 * section into one dplPlayer protobuf message through a matching pair of per-section methods. Init
 * must run once before any other use, because it subscribes the task handlers and builds the role
 * tables, the minimap array and the card lookup arrays; Clear empties the sections and
 * InitNewPlayerData seeds a fresh save. Gameplay code changes state through methods such as
 * AddItem, EnterMap and AddEvent, and many of them push the change to LogicScene.Instance.self
 * through FlushByDpl or a queued LogicInput.
 */
using System.Collections.Generic;
using System;
using System.IO;
using Scene;
using UnityEngine;
using MiniMap;
using Google.Protobuf;

/// <summary>
/// 玩家数据池
/// </summary>
class DplPlayer : SingletonDataPool<DplPlayer>
{
    /// <summary>
    /// Archive writes this value first into its byte buffer.
    /// </summary>
    private const int ARCHIVE_VERSION = 1;

    #region Property
    /// <summary>
    /// 金币
    /// </summary>
    public int gold;
    /// <summary>
    /// 碎片
    /// </summary>
    public int soul;
    /// <summary>
    /// 连击
    /// </summary>
    public int comboHit;
    /// <summary>
    /// Logic frame index of the last hit that AddComboHit counted; the next hit compares against it
    /// to decide whether the chain has timed out.
    /// </summary>
    public int comboHitFrame;
    /// <summary>
    /// 进入游戏时间（毫秒）
    /// </summary>
    public float enterGameTime;
    /// <summary>
    /// Countdown in the units UnscaleTick receives; each time it reaches zero it is reloaded from
    /// the DAILY_TASK_REFRESH_DELTA setting and RefreshDailyTask runs.
    /// </summary>
    public float dailyTaskRefreshDelta;
    /// <summary>
    /// 是否为新玩家
    /// </summary>
    public bool isNewPlayer;
    public int currCinema;
    /// <summary>
    /// 待机计时
    /// </summary>
    public int stayGameFrame;
    /// <summary>
    /// Saved and restored with the proto, but Clear leaves it unchanged.
    /// </summary>
    public bool hasPlayEndingMovie;
    /// <summary>
    /// Highest one-minute damage sum that GetCurrMinuteHurt has seen; EnterMap zeroes it when the
    /// player leaves home for a map.
    /// </summary>
    public int maxMinuteHurt;
    /// <summary>
    /// Running damage total since the last departure from home; AddHurtStatistics restarts it from
    /// the latest hit if the sum overflows to a negative value.
    /// </summary>
    public long totalHurt;
    #endregion

    #region Blacktree
    /// <summary>
    /// Black-tree card ids the player owns, in the order gained; bt_cards_in_level runs parallel to
    /// it by index.
    /// </summary>
    private List<int> bt_cards;
    /// <summary>
    /// Cards gained during the current run; BT_TransClear and ClearBTCard empty it, while bt_cards
    /// keeps them.
    /// </summary>
    private List<int> bt_cards_inGame;
    /// <summary>
    /// 卡牌所在层数
    /// </summary>
    private List<int> bt_cards_in_level;
    /// <summary>
    /// Raised one step at a time by BT_LevelUp up to BlackTreeLevel.Arch; it is saved, and a saved
    /// 0 loads as BlackTreeLevel.Chu.
    /// </summary>
    private int bt_level;
    public int bt_select_level;
    public int bt_world_level;
    private bool bt_unlock_world_select;
    /// <summary>
    /// Indexed by card id minus 1 in config order: the map ids each card leads to. cardsIndex and
    /// craftFormula use the same indexing, and InitBTCards fills all three.
    /// </summary>
    private int[][] cardsMap;
    private int[] cardsIndex;
    private int[][] craftFormula;
    /// <summary>
    /// System.Random used only for card draws in RandomThemeCard, separate from the
    /// UnityEngine.Random calls elsewhere in this class.
    /// </summary>
    private System.Random rnd;
    /// <summary>
    /// Four craft slots; SetCraft writes the slot chosen by bt_select_craft, and CanCraft and
    /// FindCraftCard read them.
    /// </summary>
    private int[] bt_craft_data;
    public int bt_select_craft;
    public int bt_difficulty;
    public int bt_last_select_index;
    public int bt_last_select_theme;
    /// <summary>
    /// Handle returned by TimerUtil.SetTimeOut in AddBTCard; the callback removes the timer through
    /// this field.
    /// </summary>
    private int timer = 0;
    /// <summary>
    /// The pair of card ids currently offered by RandomThemeCard, with -1 for no second card.
    /// last_cards is the snapshot taken by SignLastRandomCards that BT_DeadClear copies back, and
    /// it is the copy that gets saved.
    /// </summary>
    private int[] cards;
    private int[] last_cards;
    #endregion

    #region Map
    /// <summary>
    /// 跳过的章节等级
    /// </summary>
    public int jumpLevelIndex = 0;
    /// <summary>
    /// 跳过的次数
    /// </summary>
    public int jumpIndex = 0;
    /// <summary>
    /// 当前地图
    /// </summary>
    public int mapId = 0;
    /// <summary>
    /// 上一张地图ID
    /// </summary>
    public int lastMapId = 0;
    /// <summary>
    /// 地图层级, 等于cfgmap.json中的map_level
    /// </summary>
    public int mapLevel = 0;
    /// <summary>
    /// 上一张地图的地图层级, 如果进入的地图不是探索地图，lastMapLevel无作用。
    /// </summary>
    public int lastMapLevel = 0;
    /// <summary>
    /// 上一张地图，从入口出去
    /// </summary>
    public int lastExitDoor = 0;
    /// <summary>
    /// 玩家进入地图的入口ID
    /// </summary>
    public int enterDoor = 0;
    /// <summary>
    /// Reset to 0 whenever the player leaves home for a map, and saved with the map proto.
    /// </summary>
    public int mapGroupUseTime = 0;
    /// <summary>
    /// The type and sid of whatever last killed the player; they are only stored, saved and loaded
    /// here.
    /// </summary>
    public ElementType lastKillMeType = 0;
    public int lastKillMeSid = 0;
    /// <summary>
    /// endlesstype 0表示无尽模式，1表示无尽模式2
    /// </summary>
    public int endlessType = 0;
    /// <summary>
    /// Layer reached in the current endless run; EnterMap raises maxEndlessLayer or
    /// maxEndless2Layer to it depending on endlessType.
    /// </summary>
    public int endlessLayer = 0;
    public int maxEndlessLayer = 0;
    public int maxEndless2Layer = 0;
    /// <summary>
    /// EnterMap reloads it from ENDLESS_MAP_TIME[0] * 1000 each time the player leaves home.
    /// </summary>
    public int endlessRemainTime = 0;
    #endregion
    #region Property Json
    /// <summary>
    /// Map ids stay unique: AddMarkedMap skips duplicates, and SerializeProto removes any that slip
    /// in.
    /// </summary>
    public List<int> listMarkedMap = new List<int>();
    public List<int> listSceneGuide = new List<int>();
    public List<int> listHelpTheme = new List<int>();
    /// <summary>
    /// Drop-config ids whose step drop has already fired; IsStepConditionOk then uses the higher
    /// "already dropped" thresholds for them.
    /// </summary>
    public List<int> listHasStepDropSid = new List<int>();
    /// <summary>
    /// Six equipment counters and four kill counters that IsStepConditionOk sums or compares;
    /// DealStepDrop and Clear zero both arrays.
    /// </summary>
    public int[] arrEquipDropForStep = new int[6];
    public int[] arrKillMonsterForStep = new int[4];
    public List<int> listHasPlayedMovie = new List<int>();
    /// <summary>
    /// Parallel lists of damage amounts and the logic frame of each, always added and trimmed
    /// together so index i in one matches index i in the other.
    /// </summary>
    private List<int> listHurt = new List<int>(97);
    private List<int> listHurtTime = new List<int>(97);
    #endregion

    /// <summary>
    /// 初始容量
    /// </summary>
    private const int INIT_COUNT = 211;
    /// <summary>
    /// Number of equipment qualities; valid quality indexes for dEEL_EQUIPs are 0 to 6.
    /// </summary>
    public const int QUALITY_COUNT = 7;
    /// <summary>
    /// Bit flags: GetBlacksmithScreeAuthority(i) and GetSellScreeAuthority(i) return bit i;
    /// ClearSack zeroes both.
    /// </summary>
    public int blacksmithScreeAuthority;
    public int sellScreeAuthority;
    /// <summary>
    /// Bit set read and written by GetBlacksmithSortAuthority and SetBlacksmithSortAuthority; saved
    /// with the sack.
    /// </summary>
    private int blacksmithQualitySortAuthority;

    #region Equip
    /// <summary>
    /// Item instance ids per equipment slot, not sids, with 0 for an empty slot; a two-handed
    /// weapon puts the same id in both weapon slots (see WormEquip).
    /// </summary>
    public int[] arrEquiped = new int[EquipConst.SLOT_COUNT];
    #endregion
    #region Pet

    /// <summary>
    /// Sacred sids of the pets in the three pet slots, 0 when empty; AddPetExp(exp, index) maps
    /// index 0, 1 and 2 onto these fields.
    /// </summary>
    public int equipedPet1 = 0;

    public int equipedPet2 = 0;

    public int equipedPet3 = 0;
    #endregion

    #region SoulTree
    /// <summary>
    /// Divisors used by GetMemoryPercent; at 1 the percentage is simply count over maximum.
    /// </summary>
    private float equipMemoryPercent = 1;
    private float stateMemoryPercent = 1;
    private float treeMemoryPercent = 1;
    /// <summary>
    /// Capacity of soulEquip; DeserializeSoulTreeProto resizes the array to it, and
    /// SetSoulEquipMemory caps the count at it.
    /// </summary>
    public int equipMemoryMax = 50;
    private int stateMemoryMax = 50;
    private int treeMemoryMax = 50;
    /// <summary>
    /// Threshold in GetSoulEquipWith: classes up to it filter by weapon sub type, larger ones
    /// filter by slot.
    /// </summary>
    private int maxWeaponIndex = 7;
    #endregion

    /// <summary>
    /// Number of filled entries at the front of soulEquip; RemoveSoulEquipMemory shifts entries
    /// left so the filled ones stay contiguous.
    /// </summary>
    public int epuipMemoryCount = 0;
    public int stateMemoryCount = 0;
    public int treeMemoryCount = 0;
    public bool needCheckMapStory = false;

    public List<int> listTalentDark = new List<int>();

    /// <summary>
    /// Set by InitStoryCount to the number of events that are neither INTERACTIVE nor NOSCREEN; it
    /// is the denominator of GetStoryExplorePercent.
    /// </summary>
    private int showAllEventCount = 0;

    #region Talent
    /// <summary>
    /// Unspent points for each of the three talent sets; the getters and setters pick one by
    /// currTalentMemory.
    /// </summary>
    public int talentPoint = 0;
    public int talentPoint2 = 0;
    public int talentPoint3 = 0;
    /// <summary>
    /// Selects the active talent set: 0, 1 or 2. Getters treat any other value as set 2, and
    /// SetTalentPoint and AddTalentPoint ignore it.
    /// </summary>
    public int currTalentMemory = 0;
    public bool needEscForTalent;
    /// <summary>
    /// Set by DeserializeTalentProto when a save has no second talent tree; RepairPlayerTalent acts
    /// once and then clears it.
    /// </summary>
    public bool needRepairPlayerTalent = false;
    #endregion

    /// <summary>
    /// Polled by UnscaleTick; CheckTaskAutoTalk clears it, and the task callbacks set it again when
    /// the next dialog should be checked.
    /// </summary>
    public bool needCheckTaskAutoTalk = false;

    #region dcafte
    /// <summary>
    /// Level-up offer: candidate attribute types and rolled values, paired by index. The static
    /// Default_Attr_Count is initialised before any instance exists, so both arrays have length 4.
    /// </summary>
    public int[] upgradeAttrTypes = new int[Default_Attr_Count];
    public int[] upgradeAttrValue = new int[Default_Attr_Count];
    /// <summary>
    /// Player level up to which level-up picks have been taken; canUpgrade and upgradeCount compare
    /// it with the live player level.
    /// </summary>
    public int lastUpgradeLevel = 1;
    /// <summary>
    /// Bonus accumulated per attribute type, keyed by the codes in curAttrPool; resetAttrValues
    /// puts every code back to 0.
    /// </summary>
    public Dictionary<int,int> attrValues = new Dictionary<int,int>();
    public int curSelectedAttrIdx = 0;
    public int curSelectedAttrType = 0;
    public int curSelectedAttrValue = 0;
    /// <summary>
    /// Display order used by selectAttr to map a shown index onto an index of upgradeAttrTypes; the
    /// default is the identity order.
    /// </summary>
    public int[] curAttrSort = new int[]{0,1,2,3};
    public Cfgplayer_intensify_template curUpgradeCfg = null;
    /// <summary>
    /// The nine attribute codes that can be offered; getRandomValByAttrType has a matching config
    /// range for each.
    /// </summary>
    public static int[] curAttrPool = {2,3,4,5,6,9,10,7,8};
    public static int Default_Attr_Count = 4;
    #endregion

    /// <summary>
    /// Each read returns a new id: the first read after 0 gives 1. When the counter reaches
    /// int.MaxValue it wraps to int.MinValue and returns that, so int.MaxValue itself is never
    /// handed out. The counter is saved as NowAbsItemID.
    /// </summary>
    public static int uniqueIdGen
    {
        get
        {
            ++_uniqueIdGen;
            if ( _uniqueIdGen >= int.MaxValue )
            {
                _uniqueIdGen = int.MinValue;
            }
            return _uniqueIdGen;
        }
    }

    private static int _uniqueIdGen = 0;

    /// <summary>
    /// Must run exactly once. InitTask subscribes handlers with += (a second call would make them
    /// fire twice), and InitRoguelike uses Dictionary.Add, which throws on a repeated key.
    /// InitBlackTree comes last because it builds the card and theme arrays used by the map and
    /// card queries.
    /// </summary>
    public void Init()
    {
        InitTask();
        InitSoulTreeAbilitys();
        InitMiniMap();
        InitRoguelike();
        InitBlackTree();
    }

    public void GenTestProp()
    {
    }

    /// <summary>
    /// Seeds a fresh save. The map step calls EnterMap, which also saves the game, so equipment and
    /// tasks are already in place when that first save is written.
    /// </summary>
    public void InitNewPlayerData()
    {
        isNewPlayer = true;

        InitNewPlayerEquip();
        InitNewPlayerTask();
        InitNewPlayerMap();
        InitNewPlayerTalent();
        resetUpgrade();
    }

    #region Serialize and Deserialzie(proto)
    /// <summary>
    /// Builds the message section by section. The repeated fields are cleared before filling, and
    /// explicit counts such as SceneGuideCount are written next to their lists because
    /// DeserializeProto loops over the count field, not the list length.
    /// </summary>
    public byte[] SerializeProto()
    {
        dplPlayer data = new dplPlayer();
        data.Stree = SerializeSoulTreeProto();
        data.NowAbsItemID = _uniqueIdGen;
        data.Gold = gold;
        data.Soul = soul;
        data.ComboHit = comboHit;
        data.ComboHitFrame = comboHitFrame;
        data.CurrCinema = currCinema;
        data.StayGameFrame = stayGameFrame;
        data.HasPlayEndingMovie = hasPlayEndingMovie;
        // Duplicates in listMarkedMap are dropped here, so MarkedMapCount counts unique ids.
        data.MarkedMap.Clear();
        for(int i = 0;i < listMarkedMap.Count; ++i){
            if(!data.MarkedMap.Contains(listMarkedMap[i])){
                data.MarkedMap.Add(listMarkedMap[i]);
            }
        }
        data.MarkedMapCount = data.MarkedMap.Count;
        data.SceneGuideCount = listSceneGuide.Count;
        data.SceneGuide.Clear();
        for(int i = 0;i < listSceneGuide.Count; ++i){
            data.SceneGuide.Add(listSceneGuide[i]);
        }
        data.ListHelpTheme.Clear();
        for(int i = 0;i < listHelpTheme.Count; ++i){
            data.ListHelpTheme.Add(listHelpTheme[i]);
        }
        data.ListHasStepDropSid.Clear();
        for(int i = 0;i < listHasStepDropSid.Count; ++i){
            data.ListHasStepDropSid.Add(listHasStepDropSid[i]);
        }
        data.ListHasPlayedMovie.Clear();
        for(int i = 0;i < listHasPlayedMovie.Count; ++i){
            data.ListHasPlayedMovie.Add(listHasPlayedMovie[i]);
        }
        data.ArrEquipDropForStep.Clear();
        for(int i = 0;i < arrEquipDropForStep.Length; ++i){
            data.ArrEquipDropForStep.Add(arrEquipDropForStep[i]);
        }
        data.ArrKillMonsterForStep.Clear();
        for(int i = 0;i < arrKillMonsterForStep.Length; ++i){
            data.ArrKillMonsterForStep.Add(arrKillMonsterForStep[i]);
        }
        data.Equips = SerializeEquipProto();
        data.Sacreds = SerializeSacredProto();
        data.Talent = SerializeTalentProto();
        data.Shopinfo = SerializedShopProto();
        data.Tasks = SerializeTaskProto();
        data.Maps = SerializeMapProto();
        data.Sack = SerializeSackProto();
        data.Minimaps.Clear();
        // _miniMapData must already exist, which Init (InitMiniMap) or a previous DeserializeProto
        // guarantees.
        foreach (var d in _miniMapData)
        {
            data.Minimaps.Add(d.SerializeProto());
        }
        data.Roguelike = SerializeRoguelikeProto();
        data.Upgrade = SerializeUpgradeProto();
        data.Story = SerializeStoryProto();
        data.BTree = SerializeBlackTreeProto();

        return data.ToByteArray();
    }
    /// <summary>
    /// Restores every section in the same grouping as SerializeProto. DeserializeStoryProto near
    /// the end calls FlushByDpl on the live player, so the other sections are loaded before it
    /// refreshes.
    /// </summary>
    public void DeserializeProto(byte[] data)
    {
        dplPlayer player = dplPlayer.Parser.ParseFrom(data);
        DeserializeSoulTreeProto(player.Stree);
        _uniqueIdGen = player.NowAbsItemID;
        gold = player.Gold;
        soul = player.Soul;
        comboHit = player.ComboHit;
        comboHitFrame = player.ComboHitFrame;
        currCinema = player.CurrCinema;
        stayGameFrame = player.StayGameFrame;
        hasPlayEndingMovie = player.HasPlayEndingMovie;
        // Going through AddMarkedMap keeps the restored list free of duplicates.
        int markedCount = player.MarkedMap.Count;
        listMarkedMap.Clear();
        for (int i = 0; i < markedCount; i++)
        {
            AddMarkedMap(player.MarkedMap[i]);
        }
        listSceneGuide.Clear();
        // The loop uses the saved count field, so the saved SceneGuide list must hold at least
        // that many entries.
        markedCount = player.SceneGuideCount;
        for (int i = 0; i < markedCount; i++)
        {
            int mapId = player.SceneGuide[i];
            if(!listSceneGuide.Contains(mapId)){
                listSceneGuide.Add(mapId);
            }
        }
        listHelpTheme.Clear();
        if(player.ListHelpTheme != null){
            for(int i = 0;i < player.ListHelpTheme.Count; ++i){
                listHelpTheme.Add(player.ListHelpTheme[i]);
            }
        }
        listHasStepDropSid.Clear();
        if(player.ListHasStepDropSid != null){
            for(int i = 0;i < player.ListHasStepDropSid.Count; ++i){
                int sid = player.ListHasStepDropSid[i];
                listHasStepDropSid.Add(sid);
            }
        }
        listHasPlayedMovie.Clear();
        if(player.ListHasPlayedMovie != null){
            for(int i = 0;i < player.ListHasPlayedMovie.Count; ++i){
                int movieId = player.ListHasPlayedMovie[i];
                listHasPlayedMovie.Add(movieId);
            }
        }
        // Copied index by index into the fixed-length arrays; a saved list longer than 6 or 4
        // entries would index past the end.
        if(player.ArrEquipDropForStep != null){
            for(int i = 0;i < player.ArrEquipDropForStep.Count; ++i){
                arrEquipDropForStep[i] = player.ArrEquipDropForStep[i];
            }
        }
        if(player.ArrKillMonsterForStep != null){
            for(int i = 0;i < player.ArrKillMonsterForStep.Count; ++i){
                arrKillMonsterForStep[i] = player.ArrKillMonsterForStep[i];
            }
        }

        DeserializeEquipProto(player.Equips);
        DeserializeSacredProto(player.Sacreds);
        DeserializeTalentProto(player.Talent);
        DeserializeShopProto(player.Shopinfo);
        DeserializeTaskProto(player.Tasks);
        DeserializeMapProto(player.Maps);
        DeserializeSackProto(player.Sack);
        // The minimap array is rebuilt from the save each time instead of merged into the old one.
        _miniMapData = new MiniMapData[player.Minimaps.Count];
        for (int i = 0; i < player.Minimaps.Count; i++){
            var md = new MiniMapData();
            md.DeserializeProto(player.Minimaps[i]);
            _miniMapData[i] = md;
        }
        DeserializeRoguelikeProto(player.Roguelike);
        DeserializeUpgradeProto(player.Upgrade);
        DeserializeStoryProto(player.Story);
        DeserializeBlackTreeProto(player.BTree);
    }
    #endregion

    #region Step and Hurt
    /// <summary>
    /// Loads resources ahead of play for the skills in the active talent set and for both equipped
    /// weapons. GetSackItem returns null for an empty slot, so missing weapons are skipped; a
    /// two-handed weapon sits in both slots and is preloaded twice.
    /// </summary>
    public void PreloadDataRes()
    {
        foreach (int talentId in GetEquipedTalent())
        {
            PreloadUtil.PreloadTalentSkillRes(talentId);
        }
        Equipment weapon = GetSackItem(arrEquiped[EquipConst.SLOT_WEAPON1]) as Equipment;
        if (weapon != null)
        {
            PreloadUtil.PreloadEquipRes(weapon.sid);
        }
        weapon = GetSackItem(arrEquiped[EquipConst.SLOT_WEAPON2]) as Equipment;
        if (weapon != null)
        {
            PreloadUtil.PreloadEquipRes(weapon.sid);
        }
    }
    /// <summary>
    /// Called once a step drop fires: all progress counters restart from zero, and the drop id is
    /// remembered so later checks use the "already dropped" thresholds.
    /// </summary>
    public void DealStepDrop(int dropSid)
    {
        Array.Clear(arrEquipDropForStep, 0, arrEquipDropForStep.Length);
        Array.Clear(arrKillMonsterForStep, 0, arrKillMonsterForStep.Length);
        if (!listHasStepDropSid.Contains(dropSid))
        {
            listHasStepDropSid.Add(dropSid);
        }
    }
    /// <summary>
    /// step_condition is read as: [0] the 1-based position of the first equipment counter to sum,
    /// [1] and [2] the equipment totals needed before and after the first drop, [3] a kill counter
    /// chosen as index step_condition[3] - 4, [4] and [5] the kills needed before and after.
    /// Example {3,5,8,4,10,20}, not yet dropped: true if kill counter 0 is at least 10, otherwise
    /// if counters 2 to 5 sum to at least 5.
    /// </summary>
    public bool IsStepConditionOk(Cfgdrop cfg)
    {
        bool hasDropped = listHasStepDropSid.Contains(cfg.id);
        int killNeed = hasDropped ? cfg.step_condition[5] : cfg.step_condition[4];
        // The kill test comes first; reaching it alone is enough.
        if (arrKillMonsterForStep[cfg.step_condition[3] - 4] >= killNeed)
        {
            return true;
        }
        int equipCount = 0;
        // Every counter from the start position to the end of the array is summed, not just the
        // one at that position.
        for (int i = cfg.step_condition[0] - 1; i < arrEquipDropForStep.Length; i++)
        {
            equipCount += arrEquipDropForStep[i];
        }
        int equipNeed = hasDropped ? cfg.step_condition[2] : cfg.step_condition[1];
        return equipCount >= equipNeed;
    }
    public void AddMarkedMap(int mapId)
    {
        if (!listMarkedMap.Contains(mapId))
        {
            listMarkedMap.Add(mapId);
        }
    }
    /// <summary>
    /// 记录伤害，保留最近一分钟（1200帧）内的记录
    /// </summary>
    public void AddHurtStatistics(int hurt)
    {
        // Kept as a long so it can exceed the int range; if it still wraps negative, the total
        // restarts at the current hit.
        totalHurt += hurt;
        if (totalHurt < 0)
        {
            totalHurt = hurt;
        }
        int frame = LogicScene.Instance.frameIndex;
        listHurt.Add(hurt);
        listHurtTime.Add(frame);
        // Trimming waits until 90 entries have piled up, so most calls only append.
        if (listHurt.Count < 90) { return; }
        int lastExpired = -1;
        // An entry is live if it falls within the last 1200 frames and is not from a later frame.
        // Entries are appended in frame order, so the scan stops at the first live one. Example at
        // frame 5000 with times 3500, 3900, 4200: 3500 + 1200 = 4700 has expired, and 3900 + 1200
        // = 5100 is live, so only the first entry is removed.
        for (int i = 0; i < listHurt.Count; i++)
        {
            if (listHurtTime[i] <= frame && listHurtTime[i] + 1200 > frame)
            {
                break;
            }
            lastExpired = i;
        }
        if (lastExpired >= 0)
        {
            listHurt.RemoveRange(0, lastExpired + 1);
            listHurtTime.RemoveRange(0, lastExpired + 1);
        }
    }
    /// <summary>
    /// Applies the same expiry scan as AddHurtStatistics, then sums what remains within the last
    /// 1200 frames.
    /// </summary>
    public int GetCurrMinuteHurt()
    {
        int frame = LogicScene.Instance.frameIndex;
        int lastExpired = -1;
        for (int i = 0; i < listHurt.Count; i++)
        {
            if (listHurtTime[i] <= frame && listHurtTime[i] + 1200 > frame)
            {
                break;
            }
            lastExpired = i;
        }
        if (lastExpired >= 0)
        {
            listHurt.RemoveRange(0, lastExpired + 1);
            listHurtTime.RemoveRange(0, lastExpired + 1);
        }
        int sum = 0;
        for (int i = 0; i < listHurt.Count; i++)
        {
            sum += listHurt[i];
        }
        // A negative sum, as after int overflow, is reported as int.MaxValue; the result also
        // raises maxMinuteHurt when it is larger.
        sum = sum < 0 ? int.MaxValue : sum;
        maxMinuteHurt = maxMinuteHurt < sum ? sum : maxMinuteHurt;
        return sum;
    }
    /// <summary>
    /// Runs on unscaled time, so the daily refresh countdown keeps going when game time is scaled
    /// or paused.
    /// </summary>
    public void UnscaleTick(float delta)
    {
        dailyTaskRefreshDelta -= delta;
        if (dailyTaskRefreshDelta <= 0f)
        {
            // The countdown is reloaded to the full setting instead of adding to the negative
            // remainder, so any overshoot is dropped.
            dailyTaskRefreshDelta = Cfgglobal.GetInt("DAILY_TASK_REFRESH_DELTA");
            RefreshDailyTask();
        }
        if (needCheckTaskAutoTalk)
        {
            CheckTaskAutoTalk();
        }
    }
    #endregion

    #region Save
    public void Archive()
    {
        var ba = new ByteArray(1024 * 1024 * 10);
        ba.Write(ARCHIVE_VERSION);
    }
    #endregion
    #region Player
    /// <summary>
    /// Resets every section before a different save is loaded or a new player starts. Items held by
    /// the sack, shops and endless pick list go back to AbsItem.listCache instead of being dropped.
    /// CleanMiniMapData(false) also discards the home minimap.
    /// </summary>
    public override void Clear()
    {
        gold = 0;
        soul = 0;
        comboHit = 0;
        comboHitFrame = 0;
        isNewPlayer = false;
        currCinema = 0;
        stayGameFrame = 0;
        maxEndlessLayer = 0;
        maxEndless2Layer = 0;
        listHelpTheme.Clear();
        listSceneGuide.Clear();
        listHasStepDropSid.Clear();
        Array.Clear(arrEquipDropForStep, 0, arrEquipDropForStep.Length);
        Array.Clear(arrKillMonsterForStep, 0, arrKillMonsterForStep.Length);
        ClearEquip();
        ClearSacred();
        ClearShop();
        ClearTask();
        ClearMap();
        ClearRoguelike();
        ClearTalent();
        ClearStory();
        ClearBTCard();
        ClearSack();
        CleanMiniMapData(false);
    }
    #endregion

    #region Sack
    /// <summary>
    /// Entry point for anything the player picks up. Pick events run first, because AddEvent can
    /// grant black-tree cards and open story UI. The item is then routed by config type, onAddItem
    /// is dispatched so task counters update, and finally any pick cinema plays.
    /// </summary>
    public void AddItem(AbsItem item)
    {
        for (int i = 0; i < item.cfg.pick_event.Length; i++)
        {
            AddEvent(item.cfg.pick_event[i]);
        }
        GetItemTipsUI.OpenWith(item.id, item.sid, item.count);
        if (item.cfg.type == (int)ItemType.GOLD)
        {
            // Gold and soul only raise the counters; the item object itself goes back to the pool,
            // so callers must not keep using it afterwards.
            AbsItem.listCache.Add(item);
            gold += item.count;
            AccountAnalysis.Instance.onGetCoin(item.count);
        }
        else if (item.cfg.type == (int)ItemType.SOUL)
        {
            AbsItem.listCache.Add(item);
            soul += item.count;
            AccountAnalysis.Instance.onGetSoul(item.count);
        }
        else if (item.cfg.type == (int)ItemType.EXP)
        {
            // Experience is applied through the logic simulation: an ADD_EXP input is queued on
            // the next frame for the player element instead of being changed here.
            var logicInput = LogicInput.Create();
            logicInput.type = InputType.ADD_EXP;
            logicInput.elementId = LogicScene.Instance.self.id;
            logicInput.param = item.count;
            LogicScene.Instance.newFrame.AddInput(logicInput);
        }
        else if (item.cfg.type == (int)ItemType.SACRED)
        {
            // SummonPet sacreds are not recorded in dictSacred on this path; every other sacred is
            // recorded once, and its free function is unlocked by FlushSacredFunction.
            if (Cfgsacred.Get(item.sid).function != SacredFunc.SummonPet)
            {
                if (!dictSacred.ContainsKey(item.sid))
                {
                    dictSacred.Add(item.sid, true);
                    FlushSacredFunction(item);
                }
            }
            AbsItem.listCache.Add(item);
            GetSacredUI.OpenWith(item.cfg.id);
            AccountAnalysis.Instance.onGetItem(item.cfg.id);
        }
        else if (item.cfg.type == (int)ItemType.EQUIP)
        {
            AddEquipment(item);
        }
        else
        {
            AddProp(item);
        }

        EventCenter.Dispatch_onAddItem(item);
        // Sacreds are left out here because GetSacredUI has already opened for them above.
        if (item.cfg.type != (int)ItemType.SACRED && item.cfg.pick_cinema != 0)
        {
            CinemaUI.OpenWith(item.cfg.pick_cinema);
        }
    }
    public bool HasItem(int sid)
    {
        if (dictItem.ContainsKey(sid)) { return true; }
        if(dictSacred.ContainsKey(sid)) { return true; }
        return false;
    }
    /// <summary>
    /// id is the item instance id. Nothing happens when the item is missing or holds fewer than num
    /// units; stock is taken first, and then ApplyEffect runs once per unit used.
    /// </summary>
    public void UseItem(int id, int num = 1)
    {
        AbsItem item = GetSackItem(id);
        if (null == item || item.count < num) { return; }
        ReduceSackItem(id, num);
        for (int i = 0; i < num; ++i)
        {
            item.ApplyEffect();
        }
        LogicScene.Instance.self.RecordItemUsed(item.sid);
        EventCenter.Dispatch_onUsedItem(item.sid);
    }
    /// <summary>
    /// Both item lists go to the shared pool before being emptied; the authority bit sets are
    /// reset, while the per-quality handling in dEEL_EQUIPs is kept.
    /// </summary>
    public void ClearSack()
    {
        AbsItem.listCache.AddRange(listEquipment);
        AbsItem.listCache.AddRange(listProp);
        listEquipment.Clear();
        listProp.Clear();
        dictItem.Clear();
        blacksmithScreeAuthority = 0;
        sellScreeAuthority = 0;
        blacksmithQualitySortAuthority = 0;
    }
    /// <summary>
    /// Each item's saved bytes are parsed back into a savedAbsItem message so they can be embedded
    /// in the repeated field. The count fields are written because DeserializeSackProto loops over
    /// them.
    /// </summary>
    public virtual playerSack SerializeSackProto()
    {
        playerSack data = new playerSack();
        data.ListEquipmentCount = listEquipment.Count;
        data.ListEquipment.Clear();
        data.Deelequips.Clear();
        for (int i = 0; i < listEquipment.Count; i++)
        {
            data.ListEquipment.Add(savedAbsItem.Parser.ParseFrom(listEquipment[i].SerializeSavedProto()));
        }
        data.ListPropCount = listProp.Count;
        data.ListProp.Clear();
        for (int i = 0; i < listProp.Count; i++)
        {
            data.ListProp.Add(savedAbsItem.Parser.ParseFrom(listProp[i].SerializeSavedProto()));
        }
        data.BlacksmithScreeAuthority = blacksmithScreeAuthority;
        data.SellScreeAuthority = sellScreeAuthority;
        // Every per-quality handling value is written as an int, in quality order.
        for (int i = 0; i < dEEL_EQUIPs.Length; i++)
        {
            data.Deelequips.Add((int)dEEL_EQUIPs[i]);
        }
        data.BlacksmithSortAuthority = blacksmithQualitySortAuthority;
        return data;
    }
    /// <summary>
    /// The lists and index are emptied even when data is null, leaving an empty sack. Rebuilt items
    /// are indexed by instance id; Dictionary.Add throws if two saved items share an id.
    /// </summary>
    public virtual void DeserializeSackProto(playerSack data)
    {
        listEquipment.Clear();
        listProp.Clear();
        dictItem.Clear();
        if (data == null)
        {
            return;
        }
        int count = data.ListEquipmentCount;
        for (int i = 0; i < count; i++)
        {
            AbsItem item = AbsItem.ReadProto(data.ListEquipment[i]);
            listEquipment.Add(item);
            dictItem.Add(item.id, item);
        }
        count = data.ListPropCount;
        for (int i = 0; i < count; i++)
        {
            AbsItem item = AbsItem.ReadProto(data.ListProp[i]);
            listProp.Add(item);
            dictItem.Add(item.id, item);
        }
        blacksmithScreeAuthority = data.BlacksmithScreeAuthority;
        sellScreeAuthority = data.SellScreeAuthority;
        if (data.Deelequips != null && data.Deelequips.Count > 0)
        {
            for (int i = 0; i < data.Deelequips.Count; i++)
            {
                dEEL_EQUIPs[i] = (DEEL_EQUIP)data.Deelequips[i];
            }
            // After loading, a first entry above 1 is set back to SHOW_TIPS.
            if ((int)dEEL_EQUIPs[0] > 1)
            {
                dEEL_EQUIPs[0] = DEEL_EQUIP.SHOW_TIPS;
            }
        }
        else
        {
            // Saves without handling data get SHOW_TIPS for every quality.
            resetDeelEquip();
        }
        blacksmithQualitySortAuthority = data.BlacksmithSortAuthority;
    }
    /// <summary>
    /// item must be an Equipment, since the cast below would otherwise throw. The list is re-sorted
    /// after each add so the sack view stays ordered.
    /// </summary>
    public void AddEquipment(AbsItem item)
    {
        listEquipment.Add(item);
        dictItem.Add(item.id, item);
        SortEquipment();
        Equipment equip = (Equipment)item;
        AccountAnalysis.Instance.onGetEquipment(item.cfg.id, equip.cfgequip.sub_type, item.quality);
    }
    /// <summary>
    /// 已装备优先，然后按等级、品质降序，部位、子类型升序，最后按sid降序
    /// </summary>
    public void SortEquipment()
    {
        // IsEquiped scans the slot array for each comparison, so equipped items come first without
        // a separate pass. The as-casts assume every entry of listEquipment is an Equipment.
        listEquipment.Sort((AbsItem a, AbsItem b) =>
        {
            bool aEquiped = IsEquiped(a.id);
            bool bEquiped = IsEquiped(b.id);
            if (aEquiped && !bEquiped) { return -1; }
            if (!aEquiped && bEquiped) { return 1; }
            Equipment equipA = a as Equipment;
            Equipment equipB = b as Equipment;
            if (equipA.level > equipB.level) { return -1; }
            if (equipA.level < equipB.level) { return 1; }
            if (a.quality > b.quality) { return -1; }
            if (a.quality < b.quality) { return 1; }
            int valueA = equipA.cfgequip.slot;
            int valueB = equipB.cfgequip.slot;
            if (valueA > valueB) { return 1; }
            if (valueA < valueB) { return -1; }
            valueA = equipA.cfgequip.sub_type;
            valueB = equipB.cfgequip.sub_type;
            if (valueA > valueB) { return 1; }
            if (valueA < valueB) { return -1; }
            if (a.sid > b.sid) { return -1; }
            if (a.sid < b.sid) { return 1; }
            return 0;
        });
    }
    public void AddProp(AbsItem item)
    {
        // overlay 1 never stacks, so each pickup gets its own entry; overlay 0 stacks without a
        // limit onto the first entry with the same sid; larger values are a per-stack cap.
        if (item.cfg.overlay == 1)
        {
            listProp.Add(item);
            dictItem.Add(item.id, item);
            SortProp();
        }
        else if (item.cfg.overlay == 0)
        {
            AbsItem exist = GetPropBySid(item.sid);
            if (exist == null)
            {
                listProp.Add(item);
                dictItem.Add(item.id, item);
                SortProp();
            }
            else
            {
                exist.count += item.count;
                // The merged copy is no longer needed once its count has moved to the existing
                // stack, so it goes back to the pool.
                AbsItem.listCache.Add(item);
            }
        }
        else
        {
            // Fills existing stacks in list order up to the cap and keeps whatever is left as a
            // new stack. Example with cap 10, stacks of 7 and 10, adding 5: the first stack takes
            // 3, the second takes 0, and a new stack of 2 is added. The clamp to 0 covers stacks
            // already above the cap.
            int maxOverlay = item.cfg.overlay;
            for (int i = 0; i < listProp.Count; i++)
            {
                if (listProp[i].sid == item.sid)
                {
                    AbsItem prop = listProp[i];
                    int addCount = Mathf.Min(maxOverlay - prop.count, item.count);
                    addCount = addCount < 0 ? 0 : addCount;
                    prop.count += addCount;
                    item.count -= addCount;
                    if (item.count == 0)
                    {
                        break;
                    }
                }
            }
            if (item.count > 0)
            {
                listProp.Add(item);
                dictItem.Add(item.id, item);
                SortProp();
            }
            else
            {
                AbsItem.listCache.Add(item);
            }
        }
        AccountAnalysis.Instance.onGetItem(item.cfg.id);
    }
    /// <summary>
    /// 按等级、品质降序，类型升序
    /// </summary>
    public void SortProp()
    {
        listProp.Sort((AbsItem a, AbsItem b) =>
        {
            if (a.cfg.level > b.cfg.level) { return -1; }
            if (a.cfg.level < b.cfg.level) { return 1; }
            if (a.quality > b.quality) { return -1; }
            if (a.quality < b.quality) { return 1; }
            if (a.cfg.type > b.cfg.type) { return 1; }
            if (a.cfg.type < b.cfg.type) { return -1; }
            return 0;
        });
    }
    /// <summary>
    /// Counts props first and only looks at equipment when no prop with that sid exists, so a sid
    /// present in both lists reports only the prop total.
    /// </summary>
    public int GetSackItemCount(int sid)
    {
        int count = 0;
        for (int i = 0; i < listProp.Count; i++)
        {
            if (listProp[i].sid == sid)
            {
                count += listProp[i].count;
            }
        }
        if (count > 0)
        {
            return count;
        }
        for (int i = 0; i < listEquipment.Count; i++)
        {
            if (listEquipment[i].sid == sid)
            {
                count += listEquipment[i].count;
            }
        }
        return count;
    }
    public int GetPropCount(int sid)
    {
        int count = 0;
        for (int i = 0; i < listProp.Count; i++)
        {
            if (listProp[i].sid == sid)
            {
                count += listProp[i].count;
            }
        }
        return count;
    }
    /// <summary>
    /// Returns the first stack in list order; AddProp relies on this for overlay-0 merging.
    /// </summary>
    public AbsItem GetPropBySid(int sid)
    {
        for (int i = 0; i < listProp.Count; i++)
        {
            if (listProp[i].sid == sid)
            {
                return listProp[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Looks up by instance id through dictItem; id 0 means an empty slot and returns null without
    /// a lookup.
    /// </summary>
    public AbsItem GetSackItem(int id)
    {
        if (id == 0)
        {
            return null;
        }
        AbsItem item;
        if (dictItem.TryGetValue(id, out item))
        {
            return item;
        }
        return null;
    }
    /// <summary>
    /// Searches props before equipment and returns the first match in either list.
    /// </summary>
    public AbsItem GetSackItemBySid(int sid)
    {
        for (int i = 0; i < listProp.Count; i++)
        {
            if (listProp[i].sid == sid)
            {
                return listProp[i];
            }
        }
        for (int i = 0; i < listEquipment.Count; i++)
        {
            if (listEquipment[i].sid == sid)
            {
                return listEquipment[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Partial use lowers the count. Once num reaches or exceeds the count, the whole item leaves
    /// the index and its list and returns to the pool. Example: count 3 with num 3 or num 5 removes
    /// it; count 3 with num 2 leaves 1.
    /// </summary>
    public void ReduceSackItem(int id, int num = 1)
    {
        AbsItem item = GetSackItem(id);
        if (item == null)
        {
            return;
        }
        if (item.count > num)
        {
            item.count -= num;
            return;
        }
        dictItem.Remove(item.id);
        if (item is Equipment)
        {
            listEquipment.Remove(item);
        }
        else
        {
            listProp.Remove(item);
        }
        AbsItem.listCache.Add(item);
    }
    /// <summary>
    /// Consumes across stacks of the same sid in list order; --i keeps the loop on the element that
    /// moved into the removed slot. Example with stacks 4 and 6 and num 7: the first stack is
    /// removed (3 still owed), and the second drops to 3. When stock is short, everything with that
    /// sid is removed and nothing is reported.
    /// </summary>
    public void ReducePropBySid(int sid, int num = 1)
    {
        for (int i = 0; i < listProp.Count; i++)
        {
            AbsItem item = listProp[i];
            if (item.sid == sid)
            {
                if (item.count > num)
                {
                    item.count -= num;
                    num = 0;
                }
                else
                {
                    num -= item.count;
                    dictItem.Remove(item.id);
                    listProp.RemoveAt(i);
                    AbsItem.listCache.Add(item);
                    --i;
                }
                if (num <= 0)
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 分解装备，返回获得的物品 [sid, count, sid, count...]
    /// </summary>
    public int[] Extractor(AbsItem x)
    {
        // Yields that share a sid are merged so each becomes one Prop below.
        bool hasEquiped = false;
        Dictionary<int, int> items = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> pair in (x as Equipment).GetExtractorItem())
        {
            if (!items.TryAdd(pair.Key, pair.Value))
            {
                items[pair.Key] += pair.Value;
            }
        }
        // The equipped state is read before removal, because the logic player only needs
        // refreshing when a worn item is destroyed.
        hasEquiped |= IsEquiped(x.id);
        ReduceSackItem(x.id, 1);
        AccountAnalysis.Instance.onBreakingEquipment(1);
        if (hasEquiped)
        {
            PushEquipToLogicScene();
        }
        // The result holds [sid, count] pairs in dictionary enumeration order. Each pair becomes a
        // new Prop that goes through AddItem, so stacking, pick events and task counters apply,
        // and each yield plays its pick sound if it has one.
        int[] result = new int[items.Count * 2];
        int index = 0;
        foreach (KeyValuePair<int, int> pair in items)
        {
            Prop prop = AbsItem.Create<Prop>(pair.Key, 1);
            prop.count = pair.Value;
            result[index * 2] = pair.Key;
            result[index * 2 + 1] = pair.Value;
            AddItem(prop);
            index++;
            if (!string.IsNullOrEmpty(prop.cfg.pick_sfx))
            {
                AudioUtil.Instance.Play2dEffect(prop.cfg.pick_sfx);
            }
        }
        return result;
    }
    /// <summary>
    /// Batch form of Extractor: entries that are not Equipment are skipped, yields from all items
    /// are merged by sid, and the logic player is refreshed at most once at the end.
    /// </summary>
    public int[] Extractor(List<AbsItem> list)
    {
        bool hasEquiped = false;
        Dictionary<int, int> items = new Dictionary<int, int>();
        foreach (AbsItem x in list)
        {
            Equipment equip = x as Equipment;
            if (equip == null)
            {
                continue;
            }
            foreach (KeyValuePair<int, int> pair in equip.GetExtractorItem())
            {
                if (!items.TryAdd(pair.Key, pair.Value))
                {
                    items[pair.Key] += pair.Value;
                }
            }
            hasEquiped |= IsEquiped(x.id);
            ReduceSackItem(x.id, 1);
        }
        if (hasEquiped)
        {
            PushEquipToLogicScene();
        }
        int[] result = new int[items.Count * 2];
        int index = 0;
        foreach (KeyValuePair<int, int> pair in items)
        {
            Prop prop = AbsItem.Create<Prop>(pair.Key, 1);
            prop.count = pair.Value;
            result[index * 2] = pair.Key;
            result[index * 2 + 1] = pair.Value;
            AddItem(prop);
            index++;
            if (!string.IsNullOrEmpty(prop.cfg.pick_sfx))
            {
                AudioUtil.Instance.Play2dEffect(prop.cfg.pick_sfx);
            }
        }
        return result;
    }
    /// <summary>
    /// 融合两件装备, fuseMethod: 0 继承属性, 1 继承技能, 2 全部继承
    /// </summary>
    public void Fuse(Equipment equip, Equipment material, int fuseMethod)
    {
        // The base item becomes quality 7 and keeps the higher level of the two. Attribute slots
        // 23 and 24 take the larger base value of the pair and are written to both the base and
        // current arrays.
        equip.quality = 7;
        equip.level = Math.Max(equip.level, material.level);
        equip.attrs[23] = equip.baseAttrs[23] = Mathf.Max(equip.baseAttrs[23], material.baseAttrs[23]);
        equip.attrs[24] = equip.baseAttrs[24] = Mathf.Max(equip.baseAttrs[24], material.baseAttrs[24]);
        // Shields keep the skill with the larger fight_back_ratio[0]; on a tie the material's
        // skill wins.
        if (equip.cfgequip.sub_type == WeaponType.Shield)
        {
            Cfgshield_skill equipSkill = Cfgshield_skill.Get(equip.skill);
            Cfgshield_skill materialSkill = Cfgshield_skill.Get(material.skill);
            equip.skill = equipSkill.fight_back_ratio[0] > materialSkill.fight_back_ratio[0] ? equip.skill : material.skill;
        }
        if (fuseMethod == 0 || fuseMethod == 2)
        {
            // Methods 0 and 2 copy 19 attribute entries (indexes 2 to 20) from the material's base
            // values into both arrays; Enhancement(0) then runs on the result.
            Array.Copy(material.baseAttrs, 2, equip.baseAttrs, 2, 19);
            Array.Copy(material.baseAttrs, 2, equip.attrs, 2, 19);
        }
        equip.Enhancement(0);
        if (fuseMethod == 1 || fuseMethod == 2)
        {
            equip.equipSkillCount = material.equipSkillCount;
            for (int i = 0; i < equip.arrEquipSkill.Length; i++)
            {
                equip.arrEquipSkill[i] = material.arrEquipSkill[i];
                equip.arrEquipSkillDamage[i] = material.arrEquipSkillDamage[i];
            }
        }
        // Checked before the material is destroyed, since its id disappears from the sack
        // afterwards.
        bool hasEquiped = IsEquiped(equip.id) || IsEquiped(material.id);
        equip.CleanShowName();
        // Soul is deducted without a balance check here, so callers must confirm the player can
        // pay FUSE_COST[fuseMethod].
        soul -= Cfgglobal.FUSE_COST[fuseMethod];
        AccountAnalysis.Instance.onCostSoul(Cfgglobal.FUSE_COST[fuseMethod]);
        // An enhanced material is broken down so its yields return to the player; an unenhanced
        // one is removed outright.
        if (material.enhancementLevel > 0)
        {
            Extractor(material);
        }
        else
        {
            ReduceSackItem(material.id, material.count);
        }
        // One unit of the prop with sid fuseMethod + 50000 is also consumed.
        ReducePropBySid(fuseMethod + 50000, 1);
        if (hasEquiped)
        {
            PushEquipToLogicScene();
        }
    }
    /// <summary>
    /// 洗练
    /// </summary>
    public void Baptize(Equipment equ)
    {
        // The count is raised first, so the first baptize reads cost pair 0.
        equ.baptizeCount++;
        equ.RandomBaseAttr();
        equ.Enhancement(0);
        equ.CleanShowName();
        int costIndex = equ.baptizeCount - 1;
        // BAPTIZE_COST holds [soul, prop count] pairs, and the pair index is clamped to the last
        // pair. Example with 3 pairs on the fifth baptize: index 4 is clamped to 2, so soul cost
        // is element 4 and the prop 50003 count is element 5.
        int costCount = Cfgglobal.BAPTIZE_COST.Length / 2;
        costIndex = costIndex >= costCount ? costCount - 1 : costIndex;
        costIndex *= 2;
        soul -= Cfgglobal.BAPTIZE_COST[costIndex];
        ReducePropBySid(50003, Cfgglobal.BAPTIZE_COST[costIndex + 1]);
        if (IsEquiped(equ.id))
        {
            PushEquipToLogicScene();
        }
    }
    /// <summary>
    /// Lists equipment of the given quality that is neither worn nor marked, which makes it
    /// eligible for bulk handling.
    /// </summary>
    public List<AbsItem> GetEquipsByQuality(int quality)
    {
        DplPlayer dpl = DplPlayer.Instance;
        return listEquipment.FindAll((AbsItem x) =>
        {
            return x.quality == quality && !dpl.IsEquiped(x.id) && !(x as Equipment).mark;
        });
    }
    public int GetBlacksmithScreeAuthority(int index)
    {
        // Example: a value of 5 (binary 101) gives 1 for index 0 and 2, and 0 for index 1.
        return (blacksmithScreeAuthority >> index) & 1;
    }
    public int GetSellScreeAuthority(int index)
    {
        return (sellScreeAuthority >> index) & 1;
    }
    public int GetBlacksmithSortAuthority(int index)
    {
        return (blacksmithQualitySortAuthority >> index) & 1;
    }
    /// <summary>
    /// Sets or clears a single bit and leaves the others unchanged.
    /// </summary>
    public void SetBlacksmithSortAuthority(int index, bool state)
    {
        if (state)
        {
            blacksmithQualitySortAuthority |= 1 << index;
            return;
        }
        blacksmithQualitySortAuthority &= ~(1 << index);
    }
    /// <summary>
    /// Qualities outside 0 to 6 get SHOW_TIPS instead of an exception.
    /// </summary>
    public DEEL_EQUIP getDeelWayByEquipQuality(int qua)
    {
        if (qua >= 0 && qua < QUALITY_COUNT)
        {
            return dEEL_EQUIPs[qua];
        }
        return DEEL_EQUIP.SHOW_TIPS;
    }
    /// <summary>
    /// Rejects qualities outside 0 to 6 and handling values outside 0 to 4, returning false without
    /// writing anything.
    /// </summary>
    public bool setDeelByQua(int qua, DEEL_EQUIP deel)
    {
        if (qua < 0 || qua >= QUALITY_COUNT || (int)deel < 0 || (int)deel > 4)
        {
            return false;
        }
        dEEL_EQUIPs[qua] = deel;
        return true;
    }
    public void resetDeelEquip()
    {
        for (int i = 0; i < QUALITY_COUNT; i++)
        {
            dEEL_EQUIPs[i] = DEEL_EQUIP.SHOW_TIPS;
        }
    }
    public List<DEEL_EQUIP> getDeelALLData()
    {
        List<DEEL_EQUIP> list = new List<DEEL_EQUIP>(QUALITY_COUNT);
        for (int i = 0; i < QUALITY_COUNT; i++)
        {
            list.Add(dEEL_EQUIPs[i]);
        }
        return list;
    }
    /// <summary>
    /// A list is applied only when its length matches the array exactly; otherwise nothing changes.
    /// </summary>
    public void setDeelALL(List<DEEL_EQUIP> da)
    {
        if (null == da || da.Count == 0 || da.Count != dEEL_EQUIPs.Length)
        {
            return;
        }
        for (int i = 0; i < da.Count; i++)
        {
            dEEL_EQUIPs[i] = da[i];
        }
    }
    #endregion
    #region Combo
    public void AddComboHit()
    {
        // Elapsed frames times LogicScene.lOGIC_FRAME_DELTA is compared against COMBO_HIT_TIME.
        // Example: with a frame delta of 50 and a limit of 1000, a hit 25 frames later gives 1250,
        // so the chain restarts at 1 with no UI or analytics; a hit 10 frames later continues it.
        int cf = LogicScene.Instance.frameIndex;
        if ((cf - comboHitFrame) * LogicScene.lOGIC_FRAME_DELTA > Cfgglobal.COMBO_HIT_TIME)
        {
            comboHitFrame = cf;
            comboHit = 1;
            return;
        }
        comboHitFrame = cf;
        comboHit++;
        // The combo UI appears only from the fifth chained hit onward.
        if(comboHit >= 5) { ComboHitUI.Show(); }
        AccountAnalysis.Instance.onMaxComboCount(comboHit);
    }
    #endregion
    #region Equip
    /// <summary>
    /// INIT_PLAYER_EQUIP lists one equipment id per slot index, with 0 meaning none. Slot indexes 0
    /// and 1 both require a config slot of 1; every other index must match its config slot exactly,
    /// or the entry is skipped. Each piece is created at level 1, added through AddItem so pick
    /// events fire, and then worn.
    /// </summary>
    private void InitNewPlayerEquip()
    {
        int[] arr = Cfgglobal.GetIntArray("INIT_PLAYER_EQUIP");
        for(int i = 0, counti = EquipConst.SLOT_COUNT; i < counti && i < arr.Length; ++i)
        {
            int id = arr[i];
            if(0 == id) { continue; }
            int indexSlot = (i <= 1) ? 1 : i;
            var cfg = Cfgequip.Get(id);
            if (null == cfg || cfg.slot != indexSlot) { continue; }
            
            var equip = AbsItem.Create<Equipment>(id, 1);
            equip.SetLevel(1);
            AddItem(equip);
            WormEquip(i, equip.id);
        }
    }
    private void ClearEquip()
    {
        Array.Clear(arrEquiped, 0, EquipConst.SLOT_COUNT);
    }
    public playerEquip SerializeEquipProto()
    {
        playerEquip data = new playerEquip();

        data.ArrEquiped.Clear();
        for (int i = 0; i < arrEquiped.Length; i++)
        {
            data.ArrEquiped.Add(arrEquiped[i]);
        }
        return data;
    }
    /// <summary>
    /// A null message leaves the slots untouched. An empty list leaves every slot cleared;
    /// otherwise the saved list must hold at least as many entries as there are slots.
    /// </summary>
    public void DeserializeEquipProto(playerEquip data)
    {
        if (data == null)
        {
            return;
        }
        Array.Clear(arrEquiped, 0, arrEquiped.Length);
        if (data.ArrEquiped.Count > 0)
        {
            for (int i = 0; i < arrEquiped.Length; i++)
            {
                arrEquiped[i] = data.ArrEquiped[i];
            }
        }
    }
    /// <summary>
    /// 装备一件装备, 适用单手武器和双手武器
    /// </summary>
    /// <param name="slotIndex">EquipConst.SLOT_*</param>
    public void WormEquip(int slotIndex, int equipId)
    {
        // Slot indexes up to SLOT_WEAPON2 are the two weapon hands. For those, equipId must refer
        // to equipment in the sack, because its config is read right away.
        arrEquiped[slotIndex] = equipId;
        if(slotIndex <= EquipConst.SLOT_WEAPON2)
        {
            int oppsiteIndex = (slotIndex == EquipConst.SLOT_WEAPON1) ? EquipConst.SLOT_WEAPON2 : EquipConst.SLOT_WEAPON1;
            Equipment e1 = GetSackItem(arrEquiped[slotIndex]) as Equipment;
            Equipment e2 = GetSackItem(arrEquiped[oppsiteIndex]) as Equipment;
            // A two-handed weapon fills both hands. Equipping a one-handed weapon clears the other
            // hand if that hand holds a two-handed weapon or this same item.
            if (e1.cfgequip.isBothHand)
            {
                arrEquiped[oppsiteIndex] = arrEquiped[slotIndex];
            }
            else if (null != e2)
            {
                if (e2.cfgequip.isBothHand || e2.id == e1.id)
                {
                    arrEquiped[oppsiteIndex] = 0;
                }
            }
        }

        // Re-sorting is needed because worn items sort to the front of listEquipment; the logic
        // player is then refreshed with the new loadout.
        SortEquipment();
        PushEquipToLogicScene();

        if(slotIndex <= EquipConst.SLOT_WEAPON2 && equipId > 0)
        {
            PreloadUtil.PreloadEquipRes((GetSackItem(equipId) as Equipment).sid);
        }
    }
    /// <summary>
    /// Does nothing when no logic player exists yet, such as before a scene loads.
    /// </summary>
    public void PushEquipToLogicScene()
    {
        LgcPlayer self = LogicScene.Instance.self;
        if (self != null)
        {
            self.FlushByDpl(true);
        }
    }
    /// <summary>
    /// Checks the seven slot entries; passing 0 returns true whenever any slot is empty.
    /// </summary>
    public bool IsEquiped(int id)
    {
        return arrEquiped[0] == id || arrEquiped[1] == id || arrEquiped[2] == id ||
            arrEquiped[3] == id || arrEquiped[4] == id || arrEquiped[5] == id ||
            arrEquiped[6] == id;
    }
    /// <summary>
    /// EquipConst.EquipSlotType maps a slot index to the config slot type an item needs; excludeId
    /// lets the item currently in that slot be ignored.
    /// </summary>
    public bool HasCanPutSlotEquip(int slotIndex, int excludeId)
    {
        for(int i = 0; i < listEquipment.Count; ++i)
        {
            Equipment e = listEquipment[i] as Equipment;
            if (null != e && e.id != excludeId && e.cfgequip.slot == EquipConst.EquipSlotType[slotIndex])
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region Pet

    public bool isHomeMap
    {
        get { return IsHomeMap(mapId); }
    }
    public bool IsHomeMap(int id)
    {
        Cfgmap cfgMap = Cfgmap.Get(id);
        return null != cfgMap && cfgMap.type == (int)MapType.HOME;
    }
    /// <summary>
    /// id 0 means the current map; a map counts as themed when its config theme is above 0.
    /// </summary>
    public bool IsThemeMap(int id = 0)
    {
        if (id == 0)
        {
            id = mapId;
        }
        Cfgmap cfgMap = Cfgmap.Get(id);
        return null != cfgMap && cfgMap.theme > 0;
    }
    #endregion

    #region Sacred
    /// <summary>
    /// Also drops pet levels, experience and enhancement records and the derived buff, building and
    /// weapon lists.
    /// </summary>
    private void ClearSacred()
    {
        dictSacred.Clear();
        Array.Clear(arrEquipedSacred, 0, arrEquipedSacred.Length);
        equipedPet1 = 0;
        equipedPet2 = 0;
        equipedPet3 = 0;
        dictPetLevel.Clear();
        dictPetExp.Clear();
        Array.Clear(arrFuncUnlock, 0, arrFuncUnlock.Length);
        listImmuneBuff.Clear();
        listDestoryBuilding.Clear();
        Array.Clear(arrSacredWeapon, 0, arrSacredWeapon.Length);
        listPetCfg.Clear();
        petEnhance.Clear();
    }
    public playerSacred SerializeSacredProto()
    {
        playerSacred data = new playerSacred();
        // Counts are written next to the maps; the maps themselves are copied entry by entry.
        data.SacredCount = dictSacred.Count;
        data.SacredMap.Clear();
        foreach (KeyValuePair<int, bool> pair in dictSacred)
        {
            data.SacredMap.Add(pair.Key, pair.Value);
        }
        data.EquipedSacred.Clear();
        for (int i = 0; i < arrEquipedSacred.Length; i++)
        {
            data.EquipedSacred.Add(arrEquipedSacred[i]);
        }
        data.EquipedPerSacred = equipedPet1;
        data.EquipedPetSacred2 = equipedPet2;
        data.EquipedPetSacred3 = equipedPet3;
        data.PetCount = dictPetLevel.Count;
        data.PetLevel.Clear();
        foreach (int key in dictPetLevel.Keys)
        {
            data.PetLevel.Add(key, dictPetLevel[key]);
        }
        data.PetExp.Clear();
        foreach (int key in dictPetExp.Keys)
        {
            data.PetExp.Add(key, dictPetExp[key]);
        }
        data.FuncUnlock.Clear();
        for (int i = 0; i < arrFuncUnlock.Length; i++)
        {
            data.FuncUnlock.Add(arrFuncUnlock[i]);
        }
        data.ImmuneBuffCount = listImmuneBuff.Count;
        data.ImmuneBuff.Clear();
        for (int i = 0; i < listImmuneBuff.Count; i++)
        {
            data.ImmuneBuff.Add(listImmuneBuff[i]);
        }
        data.ListDestoryBuilding.Clear();
        for (int i = 0; i < listDestoryBuilding.Count; i++)
        {
            data.ListDestoryBuilding.Add(listDestoryBuilding[i]);
        }
        data.SacredWeapon.Clear();
        for (int i = 0; i < arrSacredWeapon.Length; i++)
        {
            data.SacredWeapon.Add(arrSacredWeapon[i]);
        }
        foreach (KeyValuePair<int, PetEnhance> pair in petEnhance)
        {
            data.PetEnhanceValues.Add(pair.Value);
        }
        return data;
    }
    /// <summary>
    /// EquipedSacred and SacredWeapon are read by local array length, so the save must hold at
    /// least 3 and 8 entries. Enhancement records with Id 0 are skipped.
    /// </summary>
    public void DeserializeSacredProto(playerSacred data)
    {
        if (data == null)
        {
            return;
        }
        dictSacred.Clear();
        foreach (KeyValuePair<int, bool> pair in data.SacredMap)
        {
            dictSacred.Add(pair.Key, pair.Value);
        }
        for (int i = 0; i < arrEquipedSacred.Length; i++)
        {
            arrEquipedSacred[i] = data.EquipedSacred[i];
        }
        equipedPet1 = data.EquipedPerSacred;
        equipedPet2 = data.EquipedPetSacred2;
        equipedPet3 = data.EquipedPetSacred3;
        dictPetLevel.Clear();
        foreach (KeyValuePair<int, int> pair in data.PetLevel)
        {
            dictPetLevel.Add(pair.Key, pair.Value);
        }
        dictPetExp.Clear();
        foreach (KeyValuePair<int, int> pair in data.PetExp)
        {
            dictPetExp.Add(pair.Key, pair.Value);
        }
        Array.Clear(arrFuncUnlock, 0, arrFuncUnlock.Length);
        for (int i = 0; i < data.FuncUnlock.Count; i++)
        {
            arrFuncUnlock[i] = data.FuncUnlock[i];
        }
        listImmuneBuff.Clear();
        for (int i = 0; i < data.ImmuneBuff.Count; i++)
        {
            listImmuneBuff.Add(data.ImmuneBuff[i]);
        }
        listDestoryBuilding.Clear();
        for (int i = 0; i < data.ListDestoryBuilding.Count; i++)
        {
            listDestoryBuilding.Add(data.ListDestoryBuilding[i]);
        }
        for (int i = 0; i < arrSacredWeapon.Length; i++)
        {
            arrSacredWeapon[i] = data.SacredWeapon[i];
        }
        for (int i = 0; i < data.PetEnhanceValues.Count; i++)
        {
            PetEnhance enhance = data.PetEnhanceValues[i];
            if (enhance.Id != 0)
            {
                petEnhance.Add(enhance.Id, enhance);
            }
        }
    }
    /// <summary>
    /// Each of the three pet slots receives the full amount; empty slots are skipped inside the
    /// per-slot overload.
    /// </summary>
    public void AddPetExp(int exp)
    {
        AddPetExp(exp, 0);
        AddPetExp(exp, 1);
        AddPetExp(exp, 2);
    }
    /// <summary>
    /// Level and experience are keyed by the sacred's role, so pets sharing a role share one level.
    /// A role with no level yet is stored at 1, and level 100 is the cap.
    /// </summary>
    public void AddPetExp(int exp, int index)
    {
        int petSid;
        switch (index)
        {
            case 0: petSid = equipedPet1; break;
            case 1: petSid = equipedPet2; break;
            default: petSid = equipedPet3; break;
        }
        if (petSid == 0)
        {
            return;
        }
        int role = Cfgsacred.Get(petSid).role;
        int level;
        if (!dictPetLevel.TryGetValue(role, out level))
        {
            dictPetLevel.Add(role, 1);
        }
        level = level < 1 ? 1 : level;
        if (level >= 100)
        {
            return;
        }
        Cfgplayer_level cfgLevel = Cfgplayer_level.GetByTypeAndLevel((int)LevelType.PET, level + 1);
        if (dictPetExp.ContainsKey(role))
        {
            dictPetExp[role] += exp;
        }
        else
        {
            dictPetExp.Add(role, exp);
        }
        bool isLevelUp = false;
        // Carries leftover experience through as many levels as it covers. Example at level 3
        // gaining 250 with 100 and 120 needed for the next two levels: 250 becomes 150 at level 4,
        // then 30 at level 5. At 100 the loop stops and the remainder stays stored.
        while (dictPetExp[role] >= cfgLevel.exp)
        {
            isLevelUp = true;
            dictPetLevel[role]++;
            dictPetExp[role] -= cfgLevel.exp;
            if (dictPetLevel[role] >= 100)
            {
                break;
            }
            cfgLevel = Cfgplayer_level.GetByTypeAndLevel((int)LevelType.PET, dictPetLevel[role] + 1);
        }
        // Only a pet present in the scene is refreshed: a FLUSH_ATTR input is queued and the
        // level-up effect plays at its position.
        LgcPet pet = LogicScene.Instance.selfPet[index];
        if (isLevelUp && pet != null)
        {
            LogicInput logicInput = LogicInput.Create();
            logicInput.elementId = pet.id;
            logicInput.type = InputType.FLUSH_ATTR;
            LogicScene.Instance.newFrame.AddInput(logicInput);
            VfxUtil.Instance.ShowVfx("Effect/Other/Prefabs/leveUp_1.prefab", null, pet.pos.vec3, Vector3.one * 3f, Vector3.left * 90f, 2f, false, "player_effect", false, -1, true);
        }
    }
    /// <summary>
    /// Only free sacreds (cost 0) unlock their function as soon as they are picked up. A function
    /// index outside arrFuncUnlock is ignored, and a Buff function returns right after recording
    /// its immunity.
    /// </summary>
    private void FlushSacredFunction(AbsItem newItem)
    {
        Cfgsacred cfg = Cfgsacred.Get(newItem.sid);
        if (cfg == null) { return; }
        if (cfg.function >= arrFuncUnlock.Length) { return; }
        if (cfg.cost == 0)
        {
            arrFuncUnlock[cfg.function] = true;
            if (cfg.function == SacredFunc.Buff && !listImmuneBuff.Contains(cfg.common_param))
            {
                listImmuneBuff.Add(cfg.common_param);
                return;
            }
            if (cfg.function == SacredFunc.DestoryBuilding && !listDestoryBuilding.Contains(cfg.common_param))
            {
                listDestoryBuilding.Add(cfg.common_param);
            }
        }
    }
    /// <summary>
    /// Rebuilds the derived lists from scratch. Unlocked functions of free sacreds contribute their
    /// buff or building, functions of paid sacreds are locked, and then each equipped sacred
    /// re-unlocks its function and adds its buff, building or weapon bonus.
    /// </summary>
    public void FlushEquipSacredFunction()
    {
        listImmuneBuff.Clear();
        listDestoryBuilding.Clear();
        Array.Clear(arrSacredWeapon, 0, arrSacredWeapon.Length);
        foreach (Cfgsacred cfg in Cfgsacred.GetAll())
        {
            if (cfg.cost == 0)
            {
                if (arrFuncUnlock[cfg.function])
                {
                    if (cfg.function == SacredFunc.Buff && !listImmuneBuff.Contains(cfg.common_param))
                    {
                        listImmuneBuff.Add(cfg.common_param);
                    }
                    else if (cfg.function == SacredFunc.DestoryBuilding && !listDestoryBuilding.Contains(cfg.common_param))
                    {
                        listDestoryBuilding.Add(cfg.common_param);
                    }
                }
            }
            else
            {
                arrFuncUnlock[cfg.function] = false;
            }
        }
        for (int i = 0; i < arrEquipedSacred.Length; i++)
        {
            Cfgsacred cfg = Cfgsacred.Get(arrEquipedSacred[i]);
            if (cfg != null)
            {
                arrFuncUnlock[cfg.function] = true;
                if (cfg.function == SacredFunc.Buff && !listImmuneBuff.Contains(cfg.common_param))
                {
                    listImmuneBuff.Add(cfg.common_param);
                }
                else if (cfg.function == SacredFunc.DestoryBuilding && !listDestoryBuilding.Contains(cfg.common_param))
                {
                    listDestoryBuilding.Add(cfg.common_param);
                }
                else if (cfg.function == SacredFunc.Weapon && cfg.equip_type != 0)
                {
                    // Weapon bonuses from several equipped sacreds with the same equip_type add
                    // together.
                    arrSacredWeapon[cfg.equip_type] += cfg.equip_param;
                }
            }
        }
    }
    /// <summary>
    /// Treats function 0 already being unlocked as "everything enabled" and returns. Otherwise it
    /// unlocks every function, records every configured sacred as owned and rebuilds the
    /// free-sacred lists.
    /// </summary>
    public void EnableAllSacred()
    {
        if (arrFuncUnlock[0]) { return; }
        for (int i = 0; i < arrFuncUnlock.Length; i++)
        {
            arrFuncUnlock[i] = true;
        }
        listImmuneBuff.Clear();
        listDestoryBuilding.Clear();
        foreach (Cfgsacred cfg in Cfgsacred.GetAll())
        {
            if (cfg.cost == 0)
            {
                if (cfg.function == SacredFunc.Buff && !listImmuneBuff.Contains(cfg.common_param))
                {
                    listImmuneBuff.Add(cfg.common_param);
                }
                else if (cfg.function == SacredFunc.DestoryBuilding && !listDestoryBuilding.Contains(cfg.common_param))
                {
                    listDestoryBuilding.Add(cfg.common_param);
                }
            }
            if (!dictSacred.ContainsKey(cfg.id))
            {
                dictSacred.Add(cfg.id, true);
            }
        }
        SysInfoUI.OpenWith(T.t("temp_open_tips"));
    }
    public bool HasEquipSacred(int sid)
    {
        for (int i = 0; i < arrEquipedSacred.Length; i++)
        {
            if (arrEquipedSacred[i] == sid)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Clears only the first slot holding sid, then recomputes all sacred functions.
    /// </summary>
    public void UnequipSacred(int sid)
    {
        for (int i = 0; i < arrEquipedSacred.Length; i++)
        {
            if (arrEquipedSacred[i] == sid)
            {
                arrEquipedSacred[i] = 0;
                FlushEquipSacredFunction();
                return;
            }
        }
    }
    /// <summary>
    /// Returns the first free slot index, or -1 when all three are used.
    /// </summary>
    public int GetEmptySacredSlot()
    {
        for (int i = 0; i < arrEquipedSacred.Length; i++)
        {
            if (arrEquipedSacred[i] == 0)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// The tier row is floor(Count / 5) + 1, so every five enhancements move up a row. Example:
    /// Count 12 gives row 3. Past the end of the table the row rowCount - 1 is used.
    /// </summary>
    public int GetPetEnhanceID(int id)
    {
        Cfgpet_enhance cfg = Cfgpet_enhance.Get((int)Math.Floor(GetEnhance(id).Count / 5f) + 1);
        if (cfg == null)
        {
            cfg = Cfgpet_enhance.Get(Cfgpet_enhance.rowCount - 1);
        }
        return cfg.id;
    }
    /// <summary>
    /// 强化宠物, 返回 0 成功, -1 未拥有, -2 碎片不足, -3 材料不足, -4 已满
    /// </summary>
    public int EnhancementPet(int id)
    {
        // Checks run in a fixed order: the value cap (-4), ownership (-1), soul (-2), then
        // materials (-3). GetEnhancementPetValue creates an empty record even for an id the player
        // does not own.
        int result = -1;
        if (GetEnhancementPetValue(id) >= 1000)
        {
            return -4;
        }
        if (dictSacred.ContainsKey(id))
        {
            PetEnhance enhance = GetEnhance(id);
            Cfgpet_enhance cfg = Cfgpet_enhance.Get((int)Math.Floor(enhance.Count / 5f) + 1);
            if (cfg == null)
            {
                cfg = Cfgpet_enhance.Get(Cfgpet_enhance.rowCount - 1);
            }
            Cfgsacred cfgSacred = Cfgsacred.Get(id);
            // cost[1] is the soul price, and cost[0] is the number of the sacred's consume[1]
            // material.
            if (soul < cfg.cost[1])
            {
                return -2;
            }
            if (GetSackItemCount(cfgSacred.consume[1]) < cfg.cost[0])
            {
                return -3;
            }
            soul -= cfg.cost[1];
            ReducePropBySid(cfgSacred.consume[1], cfg.cost[0]);
            int value;
            do
            {
                // Unity's int Random.Range excludes the upper bound, so the roll is in [low, up -
                // 1], and a zero roll is redrawn.
                value = UnityEngine.Random.Range(cfg.low, cfg.up);
            } while (value == 0);
            // The fifth enhancement of each group (Count % 5 == 4) adds the guaranteed bonus. Only
            // the last five rolls are kept in Values, while AllValue keeps the full total.
            int step = enhance.Count % 5;
            if (enhance.Values.Count >= 5)
            {
                enhance.Values.RemoveAt(0);
            }
            if (step == 4)
            {
                value += cfg.guaranteed;
            }
            enhance.Values.Add(value);
            enhance.Count++;
            enhance.AllValue += value;
            petEnhance[id] = enhance;
            result = 0;
        }
        return result;
    }
    public PetEnhance GetEnhance(int id)
    {
        PetEnhance enhance;
        if (!petEnhance.TryGetValue(id, out enhance))
        {
            enhance = new PetEnhance();
            enhance.Id = id;
            petEnhance[id] = enhance;
        }
        return enhance;
    }
    /// <summary>
    /// Reports the accumulated total capped at 1000; EnhancementPet refuses further enhancement at
    /// that cap.
    /// </summary>
    public int GetEnhancementPetValue(int id)
    {
        int value = GetEnhance(id).AllValue;
        if (value > 1000)
        {
            value = 1000;
        }
        return value;
    }
    /// <summary>
    /// Built once from sacreds with cost 99 that are not hidden, then re-sorted on every call. The
    /// shared list is returned, so callers see later sorts.
    /// </summary>
    public List<int> GetAllPet()
    {
        if (listPetCfg.Count <= 0)
        {
            listPetCfg = new List<int>();
            foreach (Cfgsacred cfg in Cfgsacred.GetAll())
            {
                if (cfg.cost == 99 && cfg.hide != 1)
                {
                    listPetCfg.Add(cfg.id);
                }
            }
        }
        SortPetsByUnLock();
        return listPetCfg;
    }
    public void SortPetsByUnLock()
    {
        // Unlocked pets come first, then ascending id within each group.
        listPetCfg.Sort((int a, int b) =>
        {
            bool unlockA;
            dictSacred.TryGetValue(a, out unlockA);
            bool unlockB;
            dictSacred.TryGetValue(b, out unlockB);
            if (unlockA == unlockB)
            {
                return a - b;
            }
            return unlockA ? -1 : 1;
        });
    }
    public bool IsPetUnlock(int id)
    {
        bool unlock;
        dictSacred.TryGetValue(id, out unlock);
        return unlock;
    }
    /// <summary>
    /// Level is looked up by the sacred's role; a role with no record reports level 1.
    /// </summary>
    public int GetPetLevel(int id)
    {
        Cfgsacred cfg = Cfgsacred.Get(id);
        int level;
        dictPetLevel.TryGetValue(cfg.role, out level);
        return level < 1 ? 1 : level;
    }
    /// <summary>
    /// Counts paid sacreds the player has unlocked that are not currently in a slot.
    /// </summary>
    public int CanEquipSacredCount
    {
        get
        {
            Cfgsacred[] arr = Cfgsacred.GetAll();
            int count = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                Cfgsacred cfg = arr[i];
                if (cfg.cost != 0)
                {
                    bool unlock;
                    dictSacred.TryGetValue(cfg.id, out unlock);
                    if (unlock && !HasEquipSacred(cfg.id))
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }
    #endregion

    #region Map
    /// <summary>
    /// Goes through EnterMap, which also records the route and saves the game.
    /// </summary>
    private void InitNewPlayerMap()
    {
        EnterMap(Cfgglobal.GetInt("INIT_MAP_ID"), 0, 0);
    }

    /// <summary>
    /// Progress position is jumpLevelIndex * 6 + jumpIndex + route length - 1. Asking about another
    /// map adds 1 for the next step. Example: jump 1, index 2, route 3 gives 10, which GetMapLevel
    /// turns into level 10 / 6 + 1 = 2.
    /// </summary>
    public int GetMapIndex(int mapID = 0)
    {
        int index = jumpLevelIndex * 6 + jumpIndex + listMapRoute.Count - 1;
        if (mapID == 0)
        {
            mapID = mapId;
        }
        else
        {
            index++;
        }
        int endIndex = MapIndexMax() - 1;
        // Near the end of the table, for maps that are not NewHOME, the position comes from the
        // map's black-tree card instead: endIndex - 7 + card index, capped at endIndex.
        if (index >= endIndex && Cfgmap.Get(mapID).type != (int)MapType.NewHOME)
        {
            index = endIndex - 7 + Cfgblack_tree_card.Get(GetBTCardByMap(mapID)).index;
            if (index > endIndex)
            {
                index = endIndex;
            }
        }
        return index;
    }
    public int GetMapRouteCountByTheme(int theme)
    {
        return listMapRoute.FindAll((int x) =>{
            return Cfgmap.Get(x).theme == theme;
        }).Count;
    }
    /// <summary>
    /// 获取整张地图进度的等级,返回marp_role_level等级
    /// </summary>
    /// <returns></returns>
    public int MapIndexMax()
    {
        // Each level uses configBit (4) entries of MAP_ROLE_LEVEL. Example: 40 entries give 10.
        return Cfgglobal.GetIntArray("MAP_ROLE_LEVEL").Length / configBit;
    }
    /// <summary>
    /// Same position formula as GetMapIndex. The result is true only when jumpLevelIndex is at most
    /// 6, the derived level is above 7 and the map theme is below 7.
    /// </summary>
    public bool IsNotLevelUpMap(int mapID = 0)
    {
        int index = jumpLevelIndex * 6 + jumpIndex + listMapRoute.Count - 1;
        if (mapID != 0)
        {
            index++;
        }
        Cfgmap cfgMap = GetMapCheck(mapID);
        if (cfgMap == null) { return false; }
        int level = index / 6 + 1;
        return jumpLevelIndex <= 6 && level > 7 && cfgMap.theme < 7;
    }
    /// <summary>
    /// Returns null for an unknown map, for an unthemed map that is not a transit map, or when no
    /// route has been recorded.
    /// </summary>
    private Cfgmap GetMapCheck(int mapID = 0)
    {
        //判断是否存在
        if (mapID == 0)
        {
            mapID = mapId;
        }
        var cfgMap = Cfgmap.Get(mapID);
        if (cfgMap == null) { return null; }
        if (cfgMap.theme == 0 && Cfgmap.Get(mapID).type != (int)MapType.TRANSIT) { return null; }
        //轻客户端
        if (listMapRoute.Count == 0) { return null; }
        return cfgMap;
    }
    public static bool IsBoosMap(int mapID = 0)
    {
        if (mapID == 0)
        {
            mapID = DplPlayer.Instance.mapId;
        }
        Cfgmap cfgMap = Cfgmap.Get(mapID);
        if (cfgMap == null) { return false; }
        return cfgMap.type == (int)MapType.BOSS;
    }
    /// <summary>
    /// The check runs against the current map even when mapID names another map; a failed check
    /// gives level 0.
    /// </summary>
    public int GetMapLevel(int mapID = 0)
    {
        if (GetMapCheck() == null)
        {
            return 0;
        }
        return GetMapIndex(mapID) / 6 + 1;
    }
    /// <summary>
    /// Also returns endless pickups to the item pool and zeroes the current and last map ids.
    /// </summary>
    private void ClearMap()
    {
        listMapRoute.Clear();
        listPassedTheme.Clear();
        jumpLevelIndex = 0;
        mapId = mapLevel = lastMapLevel = 0;
        lastMapId = 0;
        Array.Clear(arrKillMonsterNum, 0, arrKillMonsterNum.Length);
        if (listEndlessPickItem.Count > 0)
        {
            AbsItem.listCache.AddRange(listEndlessPickItem);
        }
        listEndlessPickItem.Clear();
    }
    public void JumpLevelDifficulty(int difficulty)
    {
        jumpLevelIndex = difficulty;
    }
    public void JumpIndex(int index)
    {
        jumpIndex = index;
    }
    public playerMap SerializeMapProto()
    {
        playerMap data = new playerMap();

        data.MapId = mapId;
        data.LastMapId = lastMapId;
        data.LastExitDoor = lastExitDoor;
        data.MapLevel = mapLevel;
        data.LastMapLevel = lastMapLevel;
        data.MapGroupUseTime = mapGroupUseTime;

        data.ArrKillMonsterNum.Clear();
        // Writes MapKillMonsterType.MAX counters; DeserializeMapProto reads back exactly three.
        for (int i = 0; i < (int)MapKillMonsterType.MAX; ++i)
        {
            data.ArrKillMonsterNum.Add(arrKillMonsterNum[i]);
        }
        data.ListMapRoute.Clear();
        for (int i = 0; i < listMapRoute.Count; ++i)
        {
            data.ListMapRoute.Add(listMapRoute[i]);
        }
        data.ListPassedTheme.Clear();
        for (int i = 0; i < listPassedTheme.Count; ++i)
        {
            data.ListPassedTheme.Add(listPassedTheme[i]);
        }
        data.LastKillMeType = (int)lastKillMeType;
        data.LastKillMeSid = lastKillMeSid;

        data.JumpLevelIndex = jumpLevelIndex;
        data.JumpIndex = jumpIndex;
        data.EnterDoor = enterDoor;
        data.EndlessType = endlessType;
        data.EndlessLayer = endlessLayer;
        data.MaxEndlessLayer = maxEndlessLayer;
        data.MaxEndless2Layer = maxEndless2Layer;
        data.EndlessRemainTime = endlessRemainTime;
        data.ListEndlessPickItem.Clear();
        for (int i = 0; i < listEndlessPickItem.Count; ++i)
        {
            data.ListEndlessPickItem.Add(savedAbsItem.Parser.ParseFrom(listEndlessPickItem[i].SerializeSavedProto()));
        }
        return data;
    }
    public void DeserializeMapProto(playerMap data)
    {
        if (data == null)
        {
            return;
        }
        mapId = data.MapId;
        lastMapId = data.LastMapId;
        lastExitDoor = data.LastExitDoor;
        mapLevel = data.MapLevel;
        lastMapLevel = data.LastMapLevel;
        mapGroupUseTime = data.MapGroupUseTime;

        for (int i = 0; i < 3; i++)
        {
            arrKillMonsterNum[i] = data.ArrKillMonsterNum[i];
        }
        int count = data.ListMapRoute.Count;
        listMapRoute.Clear();
        for (int i = 0; i < count; i++)
        {
            listMapRoute.Add(data.ListMapRoute[i]);
        }
        count = data.ListPassedTheme.Count;
        listPassedTheme.Clear();
        for (int i = 0; i < count; i++)
        {
            listPassedTheme.Add(data.ListPassedTheme[i]);
        }
        lastKillMeType = (ElementType)data.LastKillMeType;
        lastKillMeSid = data.LastKillMeSid;

        jumpLevelIndex = data.JumpLevelIndex;
        jumpIndex = data.JumpIndex;
        enterDoor = data.EnterDoor;
        endlessType = data.EndlessType;
        endlessLayer = data.EndlessLayer;
        maxEndlessLayer = data.MaxEndlessLayer;
        maxEndless2Layer = data.MaxEndless2Layer;
        endlessRemainTime = data.EndlessRemainTime;
        listEndlessPickItem.Clear();
        count = data.ListEndlessPickItem.Count;
        for (int i = 0; i < count; ++i)
        {
            AbsItem item = AbsItem.ReadProto(data.ListEndlessPickItem[i]);
            listEndlessPickItem.Add(item);
        }
    }
    /// <summary>
    /// Returns the player home. When recoverPlayerState is true and the player is still alive, the
    /// player leaves roguelike mode with full HP and MP. The run's route, created maps, positions,
    /// marks and minimaps (except home) are discarded before the home map is entered.
    /// </summary>
    public void EnterHome(bool recoverPlayerState = false)
    {
        if (mapId == Cfgglobal.HOME_MAP_ID) { return; }
        LgcPlayer player = LogicScene.Instance.self;
        if (recoverPlayerState && null != player && player.GetAttr(AttrType.HP) > 0)
        {
            player.ExitRoguelike();
            player.ReplaceAttr(AttrType.HP, player.GetFinalAttr(AttrType.MAX_HP));
            player.ReplaceAttr(AttrType.MP, player.GetFinalAttr(AttrType.MAX_MP));
        }
        listMapRoute.Clear();
        listPassedTheme.Clear();
        MapManager.Instance.cleanCreatedMap();
        MapManager.Instance.cleanSavedPos();
        if(null != player)
        {
            player.survivalTime = 0;
        }
        
        Map.Instance.pause = true;
        listMarkedMap.Clear();
        // ClearMap zeroes mapId first, so EnterMap records lastMapId as 0 and does not treat the
        // trip as leaving home.
        ClearMap();
        CleanMiniMapData();
        EnterMap(Cfgglobal.HOME_MAP_ID, 0, 0);
        // Must come after EnterMap: EnterMap's ClearRandomCard snapshots the offered cards into
        // last_cards, and this copies them back into cards.
        BT_DeadClear();
        // Stops the current logic frame loop so the Loading state can take over.
        LogicScene.Instance.breakFrameLoop = true;
        StateManager.Instance.Change(StateType.Loading);
        AchievementCustom.Instance.checkAllSpecialAchievement();
    }
    /// <summary>
    /// Points the map fields at home directly, without EnterMap's resets, the route update or the
    /// save.
    /// </summary>
    public void SetMapToHome(){
        lastMapId = 0;
        lastMapLevel = 0;
        mapId = Cfgglobal.HOME_MAP_ID;
        enterDoor = 0;
        lastExitDoor = 0;
        mapLevel = 0;
        listMarkedMap.Remove(mapId);
    }
    /// <summary>
    /// 进入地图
    /// </summary>
    /// <param name="mapId"></param>
    /// <param name="enterDoor">enterDoor doorId, -1表示reset</param>
    /// <param name="exitDoor"></param>
    public void EnterMap(int mapId, int enterDoor, int exitDoor, int mapLevel = 0, int endlessType = -1, int endlessLayer = 0) //自动计算已经通过的map
    {
        if (this.mapId == mapId) { return; }

        // Read before mapId changes, so it says whether the player is leaving home.
        bool isFromHomeToMap = isHomeMap;

        // Leaving home starts a new run: passed themes, kill counts, minimaps (home kept), damage
        // statistics, endless timer and endless pickups are all reset.
        if (isFromHomeToMap)
        {
            mapGroupUseTime = 0;
            listPassedTheme.Clear();
            Array.Clear(arrKillMonsterNum, 0, arrKillMonsterNum.Length);
            CleanMiniMapData(true);
            listHurt.Clear();
            listHurtTime.Clear();
            maxMinuteHurt = 0;
            totalHurt = 0;

            endlessRemainTime = Cfgglobal.ENDLESS_MAP_TIME[0] * 1000;
            if (listEndlessPickItem.Count > 0)
            {
                AbsItem.listCache.AddRange(listEndlessPickItem);
            }
            listEndlessPickItem.Clear();
        }

        CameraCutGameObject.Instance.Pause();
        CameraMgr.Instance.stopCameraActions();
        // Snapshots the currently offered cards into last_cards before they are dropped.
        ClearRandomCard();
        lastMapId = this.mapId;
        lastMapLevel = mapLevel;
        this.mapId = mapId;
        this.enterDoor = enterDoor;
        lastExitDoor = exitDoor;
        this.mapLevel = mapLevel;
        this.endlessType = endlessType;
        this.endlessLayer = endlessLayer;
        if (endlessType == 0)
        {
            maxEndlessLayer = maxEndlessLayer < endlessLayer ? endlessLayer : maxEndlessLayer;
        }
        else if (endlessType == 1)
        {
            maxEndless2Layer = maxEndless2Layer < endlessLayer ? endlessLayer : maxEndless2Layer;
        }

        comboHit = 0;
        comboHitFrame = 0;

        //mapLevel
        Cfgmap cfgmap = Cfgmap.Get(mapId);
        // A mapLevel of 0 picks one entry of the config map_level array: a roll in [0, 1000)
        // modulo its length.
        if (mapLevel == 0)
        {
            int[] arr = cfgmap.map_level;
            this.mapLevel = arr[UnityEngine.Random.Range(0, 1000) % (arr.Length)];
        }
        else
        {
            this.mapLevel = mapLevel;
        }
        
        // Minimap data of a transit map is forgotten once it is left, and a NewHOME map always
        // starts with a fresh one.
        if (Cfgmap.Get(lastMapId)?.type == (int)MapType.TRANSIT) { CleanMiniMapData(lastMapId); }
        if(cfgmap.type == (int)MapType.NewHOME){ CleanMiniMapData(mapId); }
        if (!(listPassedTheme.Contains(cfgmap.theme)))
        {
            listPassedTheme.Add(cfgmap.theme);
        }
        var t = cfgmap.type;
        // Only NORMAL and BOSS maps join the route, each once; the route length drives
        // GetMapIndex.
        if (t == (int)MapType.NORMAL || t == (int)MapType.BOSS)
        {
            if (!listMapRoute.Contains(mapId)) { listMapRoute.Add(mapId); }
        }

        LgcPlayer player = LogicScene.Instance.self;
        // Arriving home from a map other than home marks the loading screen as a death return and
        // ends the roguelike state.
        if (!isFromHomeToMap && isHomeMap && null != player)
        {
            LoadingUI.isForDead = true;
            player.ExitRoguelike();
        }
        if (null != player)
        {
            // Clears the movement direction so the player does not keep walking into the new map.
            player.wantDir = VInt2.zero;
        }
        LogicScene.Instance.breakFrameLoop = true;

        //保存游戏
        GameMain.SaveGame(true);
    }

    /// <summary>
    /// Type 0 cycles through ENDLESS_MAP_TYPE by layer (example: 5 entries, layer 7 uses index 2),
    /// and a value of 1 selects the boss pool. Pools are [mapId, eventId] pairs, and a map is
    /// eligible only once its event is in listEvent. The result is -1 when none qualify.
    /// </summary>
    public int GetNextEndlessMapId(int type, int currLayer)
    {
        //更新无尽模式地图
        if (type == 0)
        {
            int[] arr = Cfgglobal.ENDLESS_MAP_TYPE;
            int index = currLayer >= arr.Length ? (currLayer % arr.Length) : currLayer;
            int[] mapPool = (arr[index] == 1) ? Cfgglobal.ENDLESS_BOSS_MAP_POOL : Cfgglobal.ENDLESS_MAP_POOL;
            List<int> listMapId = new List<int>();
            for (int i = 1; i < mapPool.Length; i += 2)
            {
                if (listEvent.Contains(mapPool[i]))
                {
                    listMapId.Add(mapPool[i - 1]);
                }
            }
            if (listMapId.Count == 0) { return -1; }
            int index1 = UnityEngine.Random.Range(0, 10000);
            index1 = (index1 >= listMapId.Count) ? (index1 % listMapId.Count) : index1;
            index1 = listMapId[index1];
            return index1;
        }
        else
        {
            // Any other type draws any entry of the flat ENDLESS2 pool.
            int[] mapPool = Cfgglobal.ENDLESS2_MAP_POOL;
            int index1 = UnityEngine.Random.Range(0, 10000);
            index1 = (index1 >= mapPool.Length) ? (index1 % mapPool.Length) : index1;
            return mapPool[index1];
        }
    }

    /// <summary>
    /// An item with a sid already in the list stacks onto it, unless overlay is 1, in which case
    /// the new one is ignored. Otherwise a copy is inserted so the list runs by quality (high
    /// first), then type, then equipment slot, and the list is kept to at most 16 entries.
    /// </summary>
    public void AddEndlessPickItem(AbsItem item)
    {
        for (int i = 0; i < listEndlessPickItem.Count; ++i)
        {
            if (listEndlessPickItem[i].sid == item.sid)
            {
                if (item.cfg.overlay != 1)
                {
                    listEndlessPickItem[i].count += item.count;
                }
                return;
            }
        }
        bool success = false;
        for (int i = 0; i < listEndlessPickItem.Count; ++i)
        {
            AbsItem ci = listEndlessPickItem[i];
            if (item.quality >= ci.quality)
            {
                if (item.quality == ci.quality && (item.cfg.type > ci.cfg.type || item.cfg.type == (int)ItemType.EQUIP && ci.cfg.type == (int)ItemType.EQUIP && ((Equipment)item).cfgequip.slot > ((Equipment)ci).cfgequip.slot)) { continue; }
                success = true;
                listEndlessPickItem.Insert(i, item.Copy());
                break;
            }
        }
        if (!success)
        {
            if (listEndlessPickItem.Count < 16)
            {
                listEndlessPickItem.Add(item.Copy());
            }
        }
        // When an insert pushes the list to 17 entries, the last one is dropped and returned to
        // the pool.
        if (listEndlessPickItem.Count > 16)
        {
            AbsItem.listCache.Add(listEndlessPickItem[listEndlessPickItem.Count - 1]);
            listEndlessPickItem.RemoveAt(listEndlessPickItem.Count - 1);
        }
    }

    /// <summary>
    /// Counts NORMAL, ELITE and BOSS kills for the map, then removes the monster's minimap markers.
    /// </summary>
    public void ReportMonsterDead(LgcMonster monster)
    {
        switch (monster.cfg.type)
        {
            case RoleType.NORMAL:
                arrKillMonsterNum[(int)MapKillMonsterType.NORMAL]++;
                break;
            case RoleType.ELITE:
                arrKillMonsterNum[(int)MapKillMonsterType.ELITE]++;
                break;
            case RoleType.BOSS:
                arrKillMonsterNum[(int)MapKillMonsterType.BOSS]++;
                break;
            default:
                break;
        }
        OnMonsterDeadMiniMap(monster.id);
    }
    /// <summary>
    /// 创建地图时调用，判断当前地图是否是无尽模式的boss地图。
    /// </summary>
    /// <returns>false表示当前地图不是无尽模式的boss地图</returns>
    public bool IsEndlessBossMap()
    {
        // Uses the same cyclic layer index as GetNextEndlessMapId, and is never true outside
        // endless type 0.
        if (endlessType != 0) { return false; }
        int[] arr = Cfgglobal.ENDLESS_MAP_TYPE;
        int index = endlessLayer >= arr.Length ? (endlessLayer % arr.Length) : endlessLayer;
        return arr[index] == 1;
    }
    #endregion

    #region Roguelike
    /// <summary>
    /// Dictionary.Add throws on a repeated key, so this may only run once per instance.
    /// </summary>
    private void InitRoguelike()
    {
        // Role types run from 1 to MAX; NPC has no tables, so looking it up later throws.
        for (int i = 1; i <= RoleType.MAX; i++)
        {
            if (i == RoleType.NPC) { continue; }
            dictRogueSkillLevel.Add(i, new Dictionary<RogueSkillAbility, int>());
            dictRogueBuff.Add(i, new List<int>());
        }
    }
    /// <summary>
    /// Only the ability list and the three pending pool entries are saved; the per-role tables are
    /// rebuilt on load by replaying SetRoleAbility.
    /// </summary>
    public playerRoguelike SerializeRoguelikeProto()
    {
        playerRoguelike data = new playerRoguelike();
        data.ListPlayerAbility.Clear();
        data.ListEnemyAbility.Clear();
        data.ArrCurrPlayerPool.Clear();
        for (int i = 0; i < listPlayerAbility.Count; i++)
        {
            data.ListPlayerAbility.Add(listPlayerAbility[i]);
        }
        for (int i = 0; i < 3; i++)
        {
            data.ArrCurrPlayerPool.Add(arrCurrPlayerPool[i]);
        }
        return data;
    }
    /// <summary>
    /// Abilities are appended without clearing first, so the list is expected to be empty, as after
    /// Clear. The saved pool must hold at least three entries.
    /// </summary>
    public void DeserializeRoguelikeProto(playerRoguelike data)
    {
        if (data == null)
        {
            return;
        }

        {
            int enemyAbilityCount = System.Linq.Enumerable.Count(data.ListPlayerAbility);
            for (int i = 0; i < enemyAbilityCount; i++)
            {
                listPlayerAbility.Add(data.ListPlayerAbility[i]);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            arrCurrPlayerPool[i] = data.ArrCurrPlayerPool[i];
        }

        // Replays every saved ability into the per-role tables. Level bumps are capped at 2 and
        // buffs are added once, so the replay order does not change the result.
        for (int i = 0; i < listPlayerAbility.Count; i++)
        {
            Cfgroguelike_pool cfg = Cfgroguelike_pool.Get(listPlayerAbility[i]);
            if (null != cfg)
            {
                SetRoleAbility(cfg);
            }
        }
    }
    /// <summary>
    /// Roguelike 玩家重置状态(进入家结束后)
    /// </summary>
    public void ClearRoguelike()
    {
        // Empties the per-role tables but keeps their keys, which InitRoguelike created.
        Array.Clear(arrCurrPlayerPool, 0, 3);
        listPlayerAbility.Clear();

        for (int i = 1; i <= RoleType.MAX; i++)
        {
            if (i == RoleType.NPC) { continue; }
            dictRogueSkillLevel[i].Clear();
            dictRogueBuff[i].Clear();
        }
    }
    /// <summary>
    /// 获取技能能力的等级
    /// </summary>
    public int GetSkillAbilityLevel(int roleType, RogueSkillAbility abilityType)
    {
        // Returns 0 for an ability not learned. roleType must be a key created by InitRoguelike;
        // NPC or an out-of-range type throws.
        int level;
        if (dictRogueSkillLevel[roleType].TryGetValue(abilityType, out level))
        {
            return level;
        }
        return 0;
    }
    /// <summary>
    /// 玩家进入一个地图的时候刷新技能池
    /// </summary>
    public void FlushPlayerRoguelikePool()
    {
        // A non-zero first entry means an offer is still waiting for SelectRogueAbility, so the
        // existing offer is kept, even across a reload.
        if (arrCurrPlayerPool[0] != 0) { return; } //由于是缓存，所以不需要刷新
        int allWeight = 0;
        Cfgmap cfgmap = Cfgmap.Get(mapId);
        int[] skillPool = cfgmap.skill_group;
        List<Cfgroguelike_pool> listCfgPool = new List<Cfgroguelike_pool>();
        for (int i = 0; i < skillPool.Length; i++)
        {
            int cid = skillPool[i];
            // Follows each group entry's child chain past abilities already owned to its next
            // upgrade; a chain ending in 0 is fully owned and skipped.
            while (listPlayerAbility.Contains(cid))
            {
                cid = Cfgroguelike_pool.Get(cid).child;
            }
            if (cid != 0)
            {
                Cfgroguelike_pool cfgColl = Cfgroguelike_pool.Get(cid);
                allWeight += cfgColl.weight;
                listCfgPool.Add(cfgColl);
            }
        }

        // When fewer than three candidates remain, entries from skill_group_fix are added so three
        // can be offered.
        int fix = 3 - listCfgPool.Count;
        for (int i = 0; i < fix; i++)
        {
            Cfgroguelike_pool cfgColl = Cfgroguelike_pool.Get(cfgmap.skill_group_fix[i]);
            allWeight += cfgColl.weight;
            listCfgPool.Add(cfgColl);
        }

        //随机选出三个技能加入池中
        for (int i = 0; i < 3; i++)
        {
            // Weighted draw without replacement. A roll modulo the remaining weight is reduced by
            // each weight until it reaches 0 or below. Example: weights 10, 20, 30 and roll 25
            // give 15 then -5, so the second is picked and removed. allWeight must be above 0, or
            // the modulo throws.
            int weight = UnityEngine.Random.Range(0, 100000);
            weight %= allWeight;
            for (int j = 0; j < listCfgPool.Count; ++j)
            {
                Cfgroguelike_pool cfg = listCfgPool[j];
                weight -= cfg.weight;
                if (weight <= 0)
                {
                    allWeight -= cfg.weight;
                    arrCurrPlayerPool[i] = cfg.id;
                    listCfgPool.RemoveAt(j);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 玩家地图随机一个技能
    /// </summary>
    /// <returns></returns>
    public int RandomRogueAbility()
    {
        // Single-pick version of the pool draw. The child chain stops on a missing config,
        // skill_group_fix is used only when nothing else is available, and the method retries by
        // recursion if no entry was reached.
        int allWeight = 0;
        Cfgmap cfgmap = Cfgmap.Get(mapId);
        int[] skillPool = cfgmap.skill_group;
        List<Cfgroguelike_pool> listCfgPool = new List<Cfgroguelike_pool>();
        for (int i = 0; i < skillPool.Length; i++)
        {
            int cid = skillPool[i];
            while (listPlayerAbility.Contains(cid))
            {
                Cfgroguelike_pool c = Cfgroguelike_pool.Get(cid);
                if (c == null) { break; }
                cid = c.child;
            }
            if (cid != 0)
            {
                Cfgroguelike_pool cfgColl = Cfgroguelike_pool.Get(cid);
                allWeight += cfgColl.weight;
                listCfgPool.Add(cfgColl);
            }
        }


        int fix = 1 - listCfgPool.Count;
        for (int i = 0; i < fix; i++)
        {
            Cfgroguelike_pool cfgColl = Cfgroguelike_pool.Get(cfgmap.skill_group_fix[i]);
            allWeight += cfgColl.weight;
            listCfgPool.Add(cfgColl);
        }

        int weight1 = UnityEngine.Random.Range(0, 100000);
        weight1 %= allWeight;
        for (int i = 0; i < listCfgPool.Count; ++i)
        {
            weight1 -= listCfgPool[i].weight;
            if (weight1 <= 0)
            {
                return listCfgPool[i].id;
            }
        }
        return RandomRogueAbility();
    }
    /// <summary>
    /// 玩家选择技能
    /// </summary>
    /// <param name="index"></param>
    public void SelectRogueAbility(int index, bool selectEnemyAbility = true)
    {
        // The chosen ability goes to the front of the list, so the list runs newest first;
        // clearing the pool lets FlushPlayerRoguelikePool roll a new offer.
        listPlayerAbility.Insert(0, arrCurrPlayerPool[index]);
        var cfgcoll = Cfgroguelike_pool.Get(arrCurrPlayerPool[index]);
        SetRoleAbility(cfgcoll);

        Array.Clear(arrCurrPlayerPool, 0, 3);
    }

    /// <summary>
    /// Grants one ability drawn from the current map's pool directly, without an offer; does
    /// nothing at home.
    /// </summary>
    private void AddOnePlayerRogueAbility()
    {
        if(isHomeMap) { return; }

        int allWeight = 0;
        Cfgmap cfgmap = Cfgmap.Get(mapId);
        int[] skillPool = cfgmap.skill_group;
        List<Cfgroguelike_pool> listCfgPool = new List<Cfgroguelike_pool>();
        for (int i = 0; i < skillPool.Length; i++)
        {
            int cid = skillPool[i];
            while (listPlayerAbility.Contains(cid))
            {
                cid = Cfgroguelike_pool.Get(cid).child;
            }
            if (cid != 0)
            {
                Cfgroguelike_pool cfgColl = Cfgroguelike_pool.Get(cid);
                allWeight += cfgColl.weight;
                listCfgPool.Add(cfgColl);
            }
        }

        int fix = 3 - listCfgPool.Count;
        for (int i = 0; i < fix; i++)
        {
            Cfgroguelike_pool cfgColl = Cfgroguelike_pool.Get(cfgmap.skill_group_fix[i]);
            allWeight += cfgColl.weight;
            listCfgPool.Add(cfgColl);
        }

        int weight1 = UnityEngine.Random.Range(0, 100000);
        weight1 %= allWeight;
        for (int i = 0; i < listCfgPool.Count; ++i)
        {
            Cfgroguelike_pool cfg = listCfgPool[i];
            weight1 -= cfg.weight;
            if (weight1 <= 0)
            {
                listPlayerAbility.Insert(0, cfg.id);
                SetRoleAbility(cfg);
                return;
            }
        }
    }
    /// <summary>
    /// Unknown ids are ignored; otherwise the ability is recorded newest first and applied.
    /// </summary>
    public void SetPlayerRogueAbility(int id)
    {
        Cfgroguelike_pool cfgcoll = Cfgroguelike_pool.Get(id);
        if (null == cfgcoll)
        {
            return;
        }
        listPlayerAbility.Insert(0, id);
        SetRoleAbility(cfgcoll);
    }
    /// <summary>
    /// ADD_BUFF adds ability_param to each listed role's buff list once. Any other ability raises
    /// that skill level for each listed role, starting at 1 and capped at 2.
    /// </summary>
    private void SetRoleAbility(Cfgroguelike_pool cfg)
    {
        if (cfg.ability == (int)RogueAbilityType.ADD_BUFF)
        {
            for (int i = 0; i < cfg.role_type.Length; i++)
            {
                List<int> arrBuff = dictRogueBuff[cfg.role_type[i]];
                if (!arrBuff.Contains(cfg.ability_param))
                {
                    arrBuff.Add(cfg.ability_param);
                }
            }
        }
        else
        {
            for (int i = 0; i < cfg.role_type.Length; i++)
            {
                Dictionary<RogueSkillAbility, int> dictSkillAbility = dictRogueSkillLevel[cfg.role_type[i]];
                int level;
                if (dictSkillAbility.TryGetValue((RogueSkillAbility)cfg.ability_param, out level))
                {
                    if (level < 2)
                    {
                        ++level;
                        dictSkillAbility[(RogueSkillAbility)cfg.ability_param] = level;
                    }
                }
                else
                {
                    dictSkillAbility.Add((RogueSkillAbility)cfg.ability_param, 1);
                }
            }
        }
    }
    #endregion

    #region Blacktree
    /// <summary>
    /// InitBTCards must run before InitTheme, because it fills the theme list that InitTheme sorts
    /// into gained and missing.
    /// </summary>
    public void InitBlackTree()
    {
        rnd = new System.Random();
        InitBTCards();
        InitTheme();
        bt_unlock_world_select = false;
        bt_last_select_index = 0;
        bt_craft_data = new int[4];
        InitStoryCount();
    }
    /// <summary>
    /// 使用cardID判断主题是否解锁
    /// </summary>
    /// <param name="cardID"></param>
    /// <returns></returns>
    public bool CheckBanCard(int cardID)
    {
        // Returns true when the card is banned: from difficulty Zhang upward, or for themes beyond
        // Infinit_Dou. Unknown cards return false.
        if (Cfgblack_tree_card.Get(cardID) == null) { return false; }
        int them = GetThemeByCardID(cardID);
        if (bt_difficulty >= (int)BlackTreeLevel.Zhang)
        {
            return true;
        }
        if (them > (int)MapTheme.Infinit_Dou)
        {
            return true;
        }
        return false;
    }
    public static int GetThemeByCardID(int cardID)
    {
        return GetThemeByMapID(Cfgblack_tree_card.Get(cardID).map[0]);
    }
    /// <summary>
    /// Card ids are 1-based, so id 1 reads index 0.
    /// </summary>
    public int[] FindFormula(int id)
    {
        return craftFormula[id - 1];
    }
    public int[] GetCrafts()
    {
        return bt_craft_data;
    }
    public void ClearCrafts()
    {
        bt_craft_data = new int[4];
    }
    public void SetCraft(int id)
    {
        // An out-of-range selected slot is ignored instead of throwing.
        if (bt_select_craft >= bt_craft_data.Length) { return; }
        bt_craft_data[bt_select_craft] = id;
    }

    /// <summary>
    /// ClearRandomCard snapshots the offered cards, but last_cards is then replaced with an empty
    /// array, so nothing is restored after a clear.
    /// </summary>
    public void ClearBTCard()
    {
        bt_cards.Clear();
        bt_cards_inGame.Clear();
        bt_cards_in_level.Clear();
        bt_level = 1;
        bt_unlock_world_select = false;
        bt_world_level = 1;
        bt_difficulty = -1;
        ClearRandomCard();
        last_cards = Array.Empty<int>();
    }
    public void ClearLastBTCard()
    {
        last_cards = null;
        cards = null;
    }

    /// <summary>
    /// Crafting needs at least two filled slots.
    /// </summary>
    public bool CanCraft()
    {
        int haveCount = 0;
        for (int i = 0; i < bt_craft_data.Length; i++)
        {
            if (bt_craft_data[i] != 0)
            {
                haveCount++;
            }
        }
        return haveCount >= 2;
    }

    /// <summary>
    /// Finds the first formula whose length equals the number of filled slots and whose entries
    /// match the slots in order; filled slots must therefore sit at the front. Example: slots
    /// {3,5,0,0} match formula {3,5}. Returns the card id (index + 1), or 0 when nothing matches.
    /// </summary>
    public int FindCraftCard()
    {
        int length = 0;
        for (int i = 0; i < bt_craft_data.Length; i++)
        {
            if (bt_craft_data[i] > 0)
            {
                length++;
            }
        }
        int card = System.Array.FindIndex(craftFormula, (x) =>
        {
            for (int i = 0; i < length; i++)
            {
                if (length != x.Length)
                {
                    return false;
                }
                if (bt_craft_data[i] != x[i])
                {
                    return false;
                }
            }
            return true;
        });
        return card + 1;
    }

    /// <summary>
    /// Restores the saved offer into cards unless there is none, both entries are -1, or IsHomeMap
    /// is true for either entry.
    /// </summary>
    void BT_DeadClear()
    {
        if (last_cards == null) { return; }
        if (last_cards.Length == 0) { return; }
        if (last_cards[0] == -1 && last_cards[1] == -1) { return; }
        if (IsHomeMap(last_cards[0]) || IsHomeMap(last_cards[1])) { return; }
        cards = new int[last_cards.Length];
        Array.Copy(last_cards, cards, cards.Length);
    }

    /// <summary>
    /// Starts a new run segment: in-game cards and the route are dropped while owned cards stay.
    /// </summary>
    public void BT_TransClear()
    {
        bt_cards_inGame.Clear();
        listMapRoute.Clear();
    }

    /// <summary>
    /// Card arrays follow config order, and card id i + 1 corresponds to index i throughout this
    /// class. Distinct non-zero themes of each card's first map are collected for InitTheme.
    /// </summary>
    private void InitBTCards()
    {
        bt_cards = new List<int>();
        bt_cards_inGame = new List<int>();
        bt_cards_in_level = new List<int>();
        bt_level = (int)BlackTreeLevel.Chu;
        bt_world_level = (int)BlackTreeLevel.Chu;

        Cfgblack_tree_card[] cfgCards = Cfgblack_tree_card.GetAll();
        cardsMap = new int[cfgCards.Length][];
        cardsIndex = new int[cfgCards.Length];
        craftFormula = new int[cfgCards.Length][];
        for (int i = 0; i < cardsMap.Length; i++)
        {
            cardsMap[i] = cfgCards[i].map;
            craftFormula[i] = cfgCards[i].formula;
            cardsIndex[i] = cfgCards[i].echoIndex;
            int t = GetThemeByMapID(cfgCards[i].map[0]);
            if (!themes.Contains(t) && t != 0)
            {
                themes.Add(t);
            }
        }
    }

    /// <summary>
    /// Returns the 1-based id of the card in that theme with the given echo index, or -1 when there
    /// is none.
    /// </summary>
    public int GetThemeCardIDByIndex(int theme, int index)
    {
        for (int i = 0; i < cardsMap.Length; i++)
        {
            if (GetThemeByMapID(cardsMap[i][0]) == theme && cardsIndex[i] == index)
            {
                return i + 1;
            }
        }
        return -1;
    }
    /// <summary>
    /// 判断卡牌是否是层头
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsEndCard(int id)
    {
        // A card counts as an end card when its first map is the home map.
        Cfgmap cfg_map = Cfgmap.Get(Cfgblack_tree_card.Get(id).map[0]);
        if (cfg_map == null) return false;
        if (cfg_map.type == (int)MapType.HOME) return true;
        return false;
    }

    /// <summary>
    /// An event of type BlackTreeLevelUP raises the tree level and shows the new level. Afterwards,
    /// only the first card whose maps include the current map is checked, and it is granted when it
    /// lists events and all of them are done.
    /// </summary>
    private void BTCardEvent(int _event)
    {
        Cfgevent cfg_event = Cfgevent.Get(_event);
        if (cfg_event == null) { return; }
        if (cfg_event.type == ENUM_EVENT.BlackTreeLevelUP)
        {
            BT_LevelUp();
            UI.TopLeftUI.PreviewMapLevel();
            TipsUI_V2.ShowMapNameTips(string.Format(T.t("black_tree_level_up"), T.t("roman_" + bt_level)), showLevel: false);
        }
        if (cfg_event.text_title_type != 0)
        {
            TipsUI_V2.ShowMapNameTips(T.t("story_choose_title") + "：" + T.t(cfg_event.name));
        }
        for (int i = 0; i < cardsMap.Length; i++)
        {
            if (System.Linq.Enumerable.Contains(cardsMap[i], mapId))
            {
                int id = i + 1;
                var cfg_blackCard = Cfgblack_tree_card.Get(id);
                if (cfg_blackCard.event_.Length == 0 || !HaveAllEvent(cfg_blackCard.event_))
                {
                    break;
                }
                AddBTCard(id);
                break;
            }
        }
    }
    /// <summary>
    /// Counts completed level-up events and raises bt_level by one only when that count has reached
    /// the current level. Example: at level 2 with three such events done, the level becomes 3. The
    /// level is capped at Arch, and the increase is sent to analytics.
    /// </summary>
    public void BT_LevelUp()
    {
        int level = 0;
        foreach (var item in listEvent)
        {
            if (Cfgevent.Get(item).type == ENUM_EVENT.BlackTreeLevelUP)
            {
                level++;
            }
        }
        if (level < bt_level) { return; }
        if (bt_level >= (int)BlackTreeLevel.Arch)
        {
            bt_level = (int)BlackTreeLevel.Arch;
            return;
        }
        else
        {
            bt_level++;
            Dictionary<string, object> eventBody = new Dictionary<string, object>();
            eventBody.Add("player_level", LogicScene.Instance.self.level); //等级
            eventBody.Add("Hard", bt_level);     //打开迷之木的难度
            ThinkingAnalytics.ThinkingAnalyticsAPI.Track("unlock_hard_level", eventBody);
        }
    }
    /// <summary>
    /// Ignores -1, cards already owned and unknown ids. The player's map level at the time of the
    /// gain is stored in the parallel bt_cards_in_level list.
    /// </summary>
    public void AddBTCard(int id)
    {
        if (id == -1)
        {
            return;
        }
        if (bt_cards.IndexOf(id) != -1)
        {
            return;
        }
        if (Cfgblack_tree_card.Get(id) == null)
        {
            return;
        }
        bt_cards.Add(id);
        // World selection unlocks once the card named in UNLOCK_WORLD_SELECT is owned.
        bt_unlock_world_select = (GetBTCard(Cfgglobal.GetIntArray("UNLOCK_WORLD_SELECT")[0]) != null);
        bt_cards_inGame.Add(id);
        bt_cards_in_level.Add(GetMapLevel());

        //设置解锁卡牌界面镜头动作
        timer = TimerUtil.SetTimeOut(1f, () =>
        {
            if (UI.UIManager.Instance.IsOpenUI<CinemaUI>()) { return; }
            BlackTreeGetCardUI.Open(id);
            TimerUtil.RemoveTimeOut(timer);
        }, -1);
    }

    /// <summary>
    /// Falls back to the current tree level for cards without a recorded level.
    /// </summary>
    public int GetCardInLevel(int cardID)
    {
        int index = bt_cards.IndexOf(cardID);
        if (index != -1 && index < bt_cards_in_level.Count)
        {
            return bt_cards_in_level[index];
        }
        else
        {
            return bt_level;
        }
    }

    /// <summary>
    /// Returns the live list, so callers see later changes.
    /// </summary>
    public List<int> GetInGameCards()
    {
        return bt_cards_inGame;
    }
    /// <summary>
    /// 返回卡牌对应的地图ID
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetBTCardMap(int id)
    {
        // Returns -1 for an unknown card.
        Cfgblack_tree_card cfg = Cfgblack_tree_card.Get(id);
        if (cfg == null) return -1;
        return cfg.map[0];
    }

    /// <summary>
    /// Highest config index among owned cards of the same theme, and at least 1.
    /// </summary>
    public int BT_UnLockIndex(int cardID)
    {
        int theme = GetThemeByMapID(Cfgblack_tree_card.Get(cardID).map[0]);
        int index = 1;
        for (int i = 0; i < bt_cards.Count; i++)
        {
            Cfgblack_tree_card cfgCard = Cfgblack_tree_card.Get(bt_cards[i]);
            if (GetThemeByMapID(cfgCard.map[0]) == theme)
            {
                index = Math.Max(cfgCard.index, index);
            }
        }
        return index;
    }

    /// <summary>
    /// Cards in the Haven_Ogre and Haven_Dream themes report fixed levels; every other card reports
    /// the current tree level.
    /// </summary>
    public int BT_GetLevel(int id)
    {
        switch (Cfgmap.Get(GetBTCardMap(id)).theme)
        {
            case (int)MapTheme.Haven_Ogre: return (int)BlackTreeLevel.Xuan;
            case (int)MapTheme.Haven_Dream: return (int)BlackTreeLevel.Di;
            default: return bt_level;
        }
    }
    public int BT_GetLevel()
    {
        return bt_level;
    }

    #region lv
    /// <summary>
    /// 已经获得的主题
    /// </summary>
    private List<int> getThemes = new List<int>(6);
    /// <summary>
    /// Themes with no owned card yet, filled by InitTheme; temp is a shared scratch list reused by
    /// GetBTCardsByTheme and RandomThemeCard.
    /// </summary>
    private List<int> noGetThemes = new List<int>(6);
    private List<int> themes = new List<int>(6);
    private List<int> temp = new List<int>(6);
    private void InitTheme()
    {
        foreach (var id in bt_cards)
        {
            int t = GetThemeByMapID(Cfgblack_tree_card.Get(id).map[0]);
            if (!getThemes.Contains(t))
            {
                getThemes.Add(t);
            }
        }
        for (int i = 0; i < themes.Count; i++)
        {
            if (!getThemes.Contains(themes[i]))
            {
                noGetThemes.Add(themes[i]);
            }
        }

    }
    /// <summary>
    /// Returns -1 for an unknown map.
    /// </summary>
    public static int GetThemeByMapID(int mapID)
    {
        int theme = -1;
        Cfgmap cfg = Cfgmap.Get(mapID);
        if (cfg != null)
        {
            theme = cfg.theme;
        }
        return theme;
    }

    /// <summary>
    /// Returns the c-th digit from the right, counting from 1. Example: num 123456 with c 2 gives
    /// 123456 % 100 / 10 = 5. When the number has exactly c digits, num / 100000 is used instead,
    /// which gives 1 for 123456 with c 6.
    /// </summary>
    public static int GetDigitNumber(int num, int c)
    {
        int digit = 0;
        int ex = num;
        while (ex != 0)
        {
            ex /= 10;
            digit++;
        }
        int result = -1;
        if (digit == c)
        {
            result = num / 100000;
        }
        else
        {
            result = num % ((int)Math.Pow(10, c)) / ((int)Math.Pow(10, c - 1));
        }
        return result;
    }
    #endregion

    public bool IsUnlockWorldSelect()
    {
        return bt_unlock_world_select;
    }
    public List<int> GetBTCards()
    {
        return bt_cards;
    }
    /// <summary>
    /// Returns the shared temp list, so the result is overwritten by the next call to this method
    /// or to RandomThemeCard.
    /// </summary>
    public List<int> GetBTCardsByTheme(int theme)
    {
        temp.Clear();
        for (int i = 0; i < bt_cards.Count; i++)
        {
            int id = bt_cards[i];
            if (GetThemeByMapID(Cfgblack_tree_card.Get(id).map[0]) == theme)
            {
                temp.Add(id);
            }
        }
        return temp;
    }
    /// <summary>
    /// Returns 0 when no card contains the map (index -1 plus 1).
    /// </summary>
    public int GetBTCardByMap(int map = -1)
    {
        if (map == -1)
        {
            map = mapId;
        }
        return (GetCardMapIndex(map) + 1);
    }
    /// <summary>
    /// 暂存了当前地图的卡片， 有状态控制，保证不会一直刷新，如果在已经存的卡片地图，直接刷新那张地图的卡片，保证回退时，不会造成数据丢失。
    /// </summary>
    public void SignLastRandomCards()
    {
        // Keeps an independent copy, so later changes to cards do not affect the snapshot.
        if (cards == null) { return; }
        last_cards = new int[cards.Length];
        Array.Copy(cards, last_cards, cards.Length);
    }
    public void ClearRandomCard()
    {
        SignLastRandomCards();
        cards = null;
    }
    #region Opt
    /// <summary>
    /// Distinct non-zero themes along the route, in the order first seen.
    /// </summary>
    private List<int> GetInGameTheme()
    {
        var ret = new List<int>(8);
        foreach (var m in listMapRoute)
        {
            var t = Cfgmap.Get(m).theme;
            if (t != 0)
            {
                if (!ret.Exists((int x) => { return x == t; }))
                {
                    ret.Add(t);
                }
            }
        }
        return ret;
    }
    #endregion

    /// <summary>
    /// 判断是不是boss卡
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsBoosCard(int id)
    {
        // A card is a boss card when its first map is a BOSS map; unknown ids return false.
        Cfgblack_tree_card cfg = Cfgblack_tree_card.Get(id);
        if (cfg == null) return false;
        return IsBoosMap(cfg.map[0]);
    }

    public int[] RandomThemeCard()
    {
        // At home, a saved offer is restored first so a return after death shows the same cards.
        if (isHomeMap)
        {
            BT_DeadClear();
        }
        if (cards != null)
        {
            // A cached offer is discarded and redrawn when it is at home and its first card leads
            // home, when its second card leads home, or when either entry is 0; otherwise it is
            // returned unchanged.
            if (isHomeMap && IsHomeMap(GetBTCardMap(cards[0])) || (IsHomeMap(GetBTCardMap(cards[1])) || cards[0] == 0 || cards[1] == 0))
            {
                cards = null;
                last_cards = null;
                return RandomThemeCard();
            }
            return cards;
        }

        int maximum = (int)BlackTreeLevel.Qi;
        if (cards == null)
        {
            cards = new int[] { -1, -1 };
        }
        Cfgmap curmapCfg = Cfgmap.Get(mapId);
        // Themes whose boss card the player owns; the count is compared with BlackTreeLevel.Qi
        // below.
        List<int> theme_Boos = new List<int>(6);
        foreach (var item in bt_cards)
        {
            if (IsBoosCard(item))
            {
                theme_Boos.Add(GetThemeByMapID(Cfgblack_tree_card.Get(item).map[0]));
            }
        }

        temp.Clear();

        // True when the current map's first link enters another theme, which is when theme
        // filtering applies.
        bool bantoFind = (GetThemeByMapID(curmapCfg.link[0]) != GetThemeByMapID(mapId));
        foreach (var l in curmapCfg.link)
        {
            if (!listMapRoute.Contains(l))
            {
                temp.Add(l);
            }
        }

        if (!isHomeMap && bantoFind)
        {
            // Below Qi owned bosses, links into themes whose boss is owned are dropped, and
            // QiYuanZhi_Land links are dropped until at least Qi - 1 bosses are owned. If a
            // QiYuanZhi_Land link leaves one candidate or none, a link into a theme not yet on the
            // route is added.
            if (theme_Boos.Count < maximum)
            {
                for (int i = 0; i < curmapCfg.link.Length; i++)
                {
                    int map = curmapCfg.link[i];
                    if (theme_Boos.Contains(GetThemeByMapID(map)))
                    {
                        temp.Remove(map);
                    }
                    if (GetThemeByMapID(map) == (int)MapTheme.QiYuanZhi_Land && theme_Boos.Count < maximum - 1)
                    {
                        temp.Remove(map);
                    }
                    if (GetThemeByMapID(map) == (int)MapTheme.QiYuanZhi_Land && temp.Count <= 1)
                    {
                        int[] arr = Array.FindAll(curmapCfg.link, delegate (int x)
                        {
                            return !listMapRoute.Exists((int xx) =>
                            {
                                return Cfgmap.Get(x).theme == Cfgmap.Get(xx).theme;
                            });
                        });
                        temp.Add(arr[rnd.Next(0, arr.Length - 1)]);
                    }
                }
            }
            else
            {
                // With enough bosses, links into themes already visited on this route are dropped.
                foreach (var i in curmapCfg.link)
                {
                    if (temp.Contains(i))
                    {
                        int point = GetThemeByMapID(i);
                        if (listMapRoute.Exists((int x) => { return GetThemeByMapID(x) == point; }))
                        {
                            temp.Remove(i);
                        }
                    }
                }
            }
        }

        // With no candidate left, the offer becomes the single card containing the home map.
        if (temp.Count == 0)
        {
            cards[0] = GetCardMapIndex(Cfgglobal.HOME_MAP_ID) + 1;
            cards[1] = -1;
            return cards;
        }

        if (curmapCfg.link.Length != 0)
        {
            // The first card must have the candidate as its first map; if none does, the home card
            // is offered instead. The second card is any card containing another random candidate,
            // or -1 when none remain.
            int map1 = temp[rnd.Next(0, temp.Count)];
            temp.Remove(map1);
            for (int i = 0; i < cardsMap.Length; i++)
            {
                if (cardsMap[i][0] == map1) { cards[0] = i + 1; }
            }
            if (cards[0] == 0)
            {
                cards[0] = GetCardMapIndex(Cfgglobal.HOME_MAP_ID) + 1;
                cards[1] = -1;
                return cards;
            }
        }
        if (curmapCfg.link.Length > 1)
        {
            if (temp.Count <= 0)
            {
                cards[1] = -1;
            }
            else
            {
                int map2 = temp[rnd.Next(0, temp.Count)];
                cards[1] = GetCardMapIndex(map2) + 1;
            }
        }
        if (curmapCfg.link.Length == 0) { temp.Clear(); }
        return cards;
    }

    /// <summary>
    /// Returns the index of the first card that lists the map anywhere, or -1.
    /// </summary>
    private int GetCardMapIndex(int map)
    {
        for (int i = 0; i < cardsMap.Length; i++)
        {
            if (System.Linq.Enumerable.Contains(cardsMap[i], map))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The first map of a theme is id 101101 + theme * 10000 (example: theme 3 gives 131101); when
    /// that map does not exist, home is used.
    /// </summary>
    public int GetThemeFirstMap(int theme)
    {
        var cfgMap = Cfgmap.Get(101101 + theme * 10000);
        if (null == cfgMap)
        {
            return Cfgglobal.HOME_MAP_ID;
        }
        else
        {
            return cfgMap.id;
        }
    }
    public int GetCardsCount()
    {
        return bt_cards.Count;
    }
    /// <summary>
    /// Returns the config only when the player owns the card, otherwise null.
    /// </summary>
    public Cfgblack_tree_card GetBTCard(int id)
    {
        int index = -1;
        foreach (var card in bt_cards)
        {
            if (card == id)
            {
                index = card;
                break;
            }
        }
        if (index == -1)
        {
            return null;
        }
        return Cfgblack_tree_card.Get(id);
    }

    /// <summary>
    /// Saves the snapshot last_cards instead of the live offer; an absent snapshot is stored as an
    /// empty list.
    /// </summary>
    public blackTree SerializeBlackTreeProto()
    {
        blackTree data = new blackTree();
        data.Cards.Add(bt_cards);
        data.CardsInGame.Add(bt_cards_inGame);
        data.Level = bt_level;
        data.CardsInLevel.Add(bt_cards_in_level);
        data.RandomCards.Add(last_cards ?? Array.Empty<int>());
        data.WorldLevel = bt_world_level;
        return data;
    }

    /// <summary>
    /// A saved level or world level of 0 loads as BlackTreeLevel.Chu, and an empty card list loads
    /// as no snapshot. World selection is recomputed from the owned cards.
    /// </summary>
    public void DeserializeBlackTreeProto(blackTree data)
    {
        if (data == null) { return; }
        bt_cards = new List<int>(data.Cards.Count);
        for (int i = 0; i < data.Cards.Count; i++)
        {
            bt_cards.Add(data.Cards[i]);
        }
        bt_unlock_world_select = (GetBTCard(Cfgglobal.GetIntArray("UNLOCK_WORLD_SELECT")[0]) != null);
        bt_cards_inGame = new List<int>(data.CardsInGame.Count);
        for (int i = 0; i < data.CardsInGame.Count; i++)
        {
            bt_cards_inGame.Add(data.CardsInGame[i]);
        }
        bt_level = data.Level == 0 ? (int)BlackTreeLevel.Chu : data.Level;
        bt_cards_in_level = new List<int>(data.CardsInLevel.Count);
        for (int i = 0; i < data.CardsInLevel.Count; i++)
        {
            bt_cards_in_level.Add(data.CardsInLevel[i]);
        }

        if (data.RandomCards.Count <= 0)
        {
            last_cards = null;
        }
        else
        {
            last_cards = new int[data.RandomCards.Count];
            for (int i = 0; i < data.RandomCards.Count; i++)
            {
                last_cards[i] = data.RandomCards[i];
            }
        }

        bt_world_level = data.WorldLevel == 0 ? (int)BlackTreeLevel.Chu : data.WorldLevel;
    }
    #endregion

    #region Shop
    /// <summary>
    /// Stock per shop group, and the stayGameFrame / 20 value at that group's last restock.
    /// </summary>
    Dictionary<int, List<AbsItem>> dictShop = new Dictionary<int, List<AbsItem>>();
    Dictionary<int, int> dictShopLastFlushTime = new Dictionary<int, int>();

    /// <summary>
    /// Returns all stocked items to the pool before dropping the groups.
    /// </summary>
    private void ClearShop()
    {
        foreach (int key in dictShop.Keys)
        {
            var listItem = dictShop[key];
            AbsItem.listCache.AddRange(listItem);
            listItem.Clear();
        }
        dictShop.Clear();
        dictShopLastFlushTime.Clear();
    }
    /// <summary>
    /// Restock times are flattened into [group, time, group, time, ...] so they fit one repeated
    /// int field.
    /// </summary>
    public playerShop SerializedShopProto()
    {
        playerShop data = new playerShop();
        data.ShopCount = dictShop.Count;
        foreach (var key in dictShop.Keys)
        {
            List<AbsItem> listItem = dictShop[key];
            global::shopTypes shopTypes = new global::shopTypes();
            for (int i = 0; i < listItem.Count; i++)
            {
                shopTypes.ShopItems.Add(savedAbsItem.Parser.ParseFrom(listItem[i].SerializeSavedProto()));
            }
            data.Goods.Add(key, shopTypes);
        }
        data.DictShopLastFlushTime.Clear();
        foreach (var key in dictShopLastFlushTime.Keys)
        {
            data.DictShopLastFlushTime.Add(key);
            data.DictShopLastFlushTime.Add(dictShopLastFlushTime[key]);
        }
        return data;
    }
    /// <summary>
    /// The saved item type picks the class: 1 is Prop and 2 is Equipment. Restock times are read
    /// back two entries at a time.
    /// </summary>
    public void DeserializeShopProto(playerShop data)
    {
        if (data == null)
        {
            return;
        }
        dictShop.Clear();
        foreach (var keyValue in data.Goods)
        {
            dictShop[keyValue.Key] = new List<AbsItem>();
            for (int i = 0; i < keyValue.Value.ShopItems.Count; i++)
            {
                int type = keyValue.Value.ShopItems[i].ItemType;
                AbsItem item = null;
                switch (type)
                {
                    case 1:
                        item = AbsItem.Create<Prop>(0, 1);
                        break;
                    case 2:
                        item = AbsItem.Create<Equipment>(0, 1);
                        break;
                    default:
                        break;
                }
                item.DeserializeSavedProto(keyValue.Value.ShopItems[i].ToByteArray());
                dictShop[keyValue.Key].Add(item);
            }
        }
        dictShopLastFlushTime.Clear();
        for (int i = 0; i < data.DictShopLastFlushTime.Count; i += 2)
        {
            dictShopLastFlushTime.Add(data.DictShopLastFlushTime[i], data.DictShopLastFlushTime[i + 1]);
        }
    }
    /// <summary>
    /// Existing stock is reused while fewer than 18000 units (stayGameFrame / 20) have passed since
    /// the last restock. Example: restocked at 1000, now 18500 reuses the stock, and 19000
    /// restocks. A group never stocked is filled on first request.
    /// </summary>
    public List<AbsItem> GetShopItem(int group)
    {
        int frame = stayGameFrame / 20;
        if (dictShop.TryGetValue(group, out List<AbsItem> listItem) && dictShopLastFlushTime.ContainsKey(group))
        {
            if (frame - dictShopLastFlushTime[group] < 18000)
            {
                return listItem;
            }
        }
        FlushShop(group);
        return dictShop[group];
    }
    /// <summary>
    /// Restocks eight cells for the group. The live player must exist, because its level filters
    /// the offers.
    /// </summary>
    public void FlushShop(int group)
    {
        int frame = stayGameFrame / 20;
        if (dictShopLastFlushTime.ContainsKey(group))
        {
            dictShopLastFlushTime[group] = frame;
        }
        else
        {
            dictShopLastFlushTime.Add(group, frame);
        }
        if (!dictShop.TryGetValue(group, out List<AbsItem> listItem))
        {
            listItem = new List<AbsItem>();
            dictShop.Add(group, listItem);
        }
        listItem.Clear();
        int level = LogicScene.Instance.self.level;
        Cfgshop[] arrCfgShop = Cfgshop.GetAll();
        List<Cfgshop> listShopCfg = new List<Cfgshop>();
        //保底每个格子都有物品。
        for (int i = 0; i < 8; i++)
        {
            listShopCfg.Clear();
            int allWeight = 0, curWeight = 0;
            int pos = i + 1;
            for (int j = 0; j < arrCfgShop.Length; j++)
            {
                Cfgshop cfg = arrCfgShop[j];
                // A config row is eligible for a cell when it belongs to this group, its level
                // limit is at or below the player level, and the 1-based cell lies within its min
                // and max cell.
                if (cfg.group == group && cfg.level_limit <= level && pos >= cfg.min_cell && pos <= cfg.max_cell)
                {
                    listShopCfg.Add(cfg);
                    allWeight += cfg.weight;
                }
            }
            if (listShopCfg.Count == 0) { continue; }
            // The roll covers 0 to allWeight inclusive, and the first row whose running weight
            // reaches the roll wins. Example: weights 30 and 70, a roll of 30 picks the first and
            // 31 the second.
            int weight = UnityEngine.Random.Range(0, 100000) % (allWeight + 1);
            for (int j = 0; j < listShopCfg.Count; j++)
            {
                curWeight += listShopCfg[j].weight;
                if (weight <= curWeight)
                {
                    Cfgshop cfg = listShopCfg[j];
                    // One [itemId, count] pair of the row is chosen uniformly.
                    weight = UnityEngine.Random.Range(0, 1000) % (cfg.item.Length / 2);
                    Cfgitem itemCfg = Cfgitem.Get(cfg.item[weight * 2]);
                    AbsItem item;
                    if (itemCfg.type == (int)ItemType.EQUIP)
                    {
                        item = AbsItem.Create<Equipment>(itemCfg.id, 1);
                        // Equipment level is the player level plus a roll in [equip_level[0],
                        // equip_level[1]], capped at 120; props take the pair's count instead.
                        int offsetLevel = cfg.equip_level[1] - cfg.equip_level[0] + 1;
                        offsetLevel = UnityEngine.Random.Range(0, 1000) % (offsetLevel) + cfg.equip_level[0];
                        offsetLevel += level;
                        offsetLevel = offsetLevel > 120 ? 120 : offsetLevel;
                        ((Equipment)item).SetLevel(offsetLevel);
                        item.count = 1;
                    }
                    else
                    {
                        item = AbsItem.Create<Prop>(itemCfg.id, 1);
                        item.count = cfg.item[weight * 2 + 1];
                    }
                    listItem.Add(item);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Deducts without a balance check and reports the cost to analytics.
    /// </summary>
    public void CostSoul(int cost)
    {
        soul -= cost;
        AccountAnalysis.Instance.onCostSoul(cost);
    }
    #endregion

    #region SoulTree
    public void InitSoulTreeAbilitys()
    {
    }
    /// <summary>
    /// The map takes the first free (0) place of unLockMap, else a new one at the end; the portal
    /// unlocked with it (UnlockPortal, called first) sits at the same place of unLockPortal, where
    /// LgcSoulTree.PortalMap reads it.
    /// </summary>
    public void UnlockMap(int id)
    {
        // Fills the first 0 entry if there is one, otherwise grows the array by one.
        int index = Array.IndexOf(unLockMap, 0);
        if (index < 0)
        {
            index = unLockMap.Length;
            Array.Resize(ref unLockMap, index + 1);
        }
        unLockMap[index] = id;
    }
    public void UnlockPortal(int id)
    {
        // Looks up the same position UnlockMap will use, so it must be called before UnlockMap
        // fills that entry.
        int index = Array.IndexOf(unLockMap, 0);
        if (index < 0)
        {
            index = unLockMap.Length;
        }
        if (unLockPortal.Length <= index)
        {
            Array.Resize(ref unLockPortal, index + 1);
        }
        unLockPortal[index] = id;
    }
    /// <summary>
    /// Soul equipment entries are written as serialized bytes wrapped in ByteString; only the first
    /// epuipMemoryCount entries are written, and null ones are skipped.
    /// </summary>
    public soulTree SerializeSoulTreeProto()
    {
        soulTree data = new soulTree();
        data.EquipMemoryMax = equipMemoryMax;
        data.StateMemoryMax = stateMemoryMax;
        data.TreeMemoryMax = treeMemoryMax;
        data.EquipMemoryCount = epuipMemoryCount;
        data.StateMemoryCount = stateMemoryCount;
        data.TreeMemoryCount = treeMemoryCount;
        data.MaxWeaponIndex = maxWeaponIndex;
        data.Soulequips.Clear();
        for (int i = 0; i < epuipMemoryCount; i++)
        {
            if (null != soulEquip[i])
            {
                data.Soulequips.Add(ByteString.CopyFrom(soulEquip[i].SerializeProto()));
            }
        }
        data.Abilitys.Clear();
        for (int i = 0; i < stateMemoryCount; i++)
        {
            data.Abilitys.Add(soulAbility[i].id);
        }
        data.UnlockMaps.Clear();
        for (int i = 0; i < stateMemoryCount; i++)
        {
            data.UnlockMaps.Add(unLockMap[i]);
        }
        data.UnlockPortrals.Clear();
        for (int i = 0; i < stateMemoryCount; i++)
        {
            data.UnlockPortrals.Add(unLockPortal[i]);
        }
        return data;
    }
    /// <summary>
    /// Arrays are resized to the saved maxima before filling, so the saved counts must not exceed
    /// them. Existing soul equipment objects are reused and new ones are created only for null
    /// entries.
    /// </summary>
    public void DeserializeSoulTreeProto(soulTree data)
    {
        if (data == null)
        {
            return;
        }
        equipMemoryMax = data.EquipMemoryMax;
        stateMemoryMax = data.StateMemoryMax;
        treeMemoryMax = data.TreeMemoryMax;
        epuipMemoryCount = data.EquipMemoryCount;
        stateMemoryCount = data.StateMemoryCount;
        treeMemoryCount = data.TreeMemoryCount;
        maxWeaponIndex = data.MaxWeaponIndex;
        int index = data.Soulequips.Count;
        Array.Resize(ref soulEquip, equipMemoryMax);
        for (int i = 0; i < index; i++)
        {
            if (null == soulEquip[i])
            {
                soulEquip[i] = AbsItem.Create<Equipment>(0, 0);
            }
            soulEquip[i].DeserializeProto(data.Soulequips[i].ToByteArray());
        }
        index = data.Abilitys.Count;
        Array.Resize(ref soulAbility, stateMemoryMax);
        for (int i = 0; i < index; i++)
        {
            int id = data.Abilitys[i];

            // Abilities are stored as config ids and resolved back to Cfgbuff rows here.
            soulAbility[i] = Cfgbuff.Get(id);
        }
        index = data.UnlockMaps.Count;
        Array.Resize(ref unLockMap, treeMemoryMax);
        for (int i = 0; i < index; i++)
        {
            unLockMap[i] = data.UnlockMaps[i];
        }
        index = data.UnlockPortrals.Count;
        // The portal array takes exactly the saved length, unlike the map array, which takes
        // treeMemoryMax.
        Array.Resize(ref unLockPortal, index);
        for (int i = 0; i < index; i++)
        {
            unLockPortal[i] = data.UnlockPortrals[i];
        }
    }
    /// <summary>
    /// Class 0 returns the whole array, including null entries. Classes above maxWeaponIndex filter
    /// by slot equipClass - maxWeaponIndex + 1 (example: 7 and 9 give slot 3); other classes filter
    /// by weapon sub type. Null entries never match a filter.
    /// </summary>
    public Equipment[] GetSoulEquipWith(int equipClass)
    {
        if (equipClass == 0)
        {
            return soulEquip;
        }
        if (equipClass > maxWeaponIndex)
        {
            return Array.FindAll(soulEquip, (x) => { return (x?.cfgequip.slot) == (equipClass - maxWeaponIndex + 1); });
        }
        return Array.FindAll(soulEquip, (x) => { return x?.cfgequip.sub_type == equipClass; });
    }
    /// <summary>
    /// Appends the config row; unknown ids are ignored, and stateMemoryCount is left unchanged.
    /// </summary>
    public void AddSoulAility(int id)
    {
        Cfgbuff cfg_id = Cfgbuff.Get(id);
        if (cfg_id == null) { return; }
        ArrayUtil.Add(ref soulAbility, cfg_id);
    }
    public Cfgbuff[] GetSoulAbilityWith(int stateClass)
    {
        if (stateClass == 0)
        {
            return soulAbility;
        }
        return Array.FindAll(soulAbility, (x) => { return x != null ? x.tree_ability_type == stateClass : false; });
    }
    //获取总内存占用进度 为条状的百分之
    public float GetMemoryPercent()
    {
        // The int counts are divided by float values, so the division is fractional. Example: 25
        // equipment and 10 states against maxima of 50 give 0.5 + 0.2 = 0.7.
        return epuipMemoryCount / (equipMemoryMax * equipMemoryPercent)
                + stateMemoryCount / (stateMemoryMax * stateMemoryPercent);
    }
    /// <summary>
    /// Allocates the array on first use, and indexes at or past equipMemoryMax are ignored. The
    /// count is capped at the maximum even when an occupied index is overwritten.
    /// </summary>
    public void SetSoulEquipMemory(Equipment equip, int index = -1)
    {
        if (soulEquip.Length == 0)
        {
            soulEquip = new Equipment[equipMemoryMax];
        }
        if (index >= equipMemoryMax) { return; }
        soulEquip[index] = equip;

        epuipMemoryCount++;
        if (epuipMemoryCount > equipMemoryMax)
        {
            epuipMemoryCount = equipMemoryMax;
        }
    }


    /// <summary>
    /// Shifts every later entry one place left so the filled entries stay contiguous at the front.
    /// Example: [A,B,C] with a count of 3, removing index 1, gives [A,C,null] and a count of 2.
    /// </summary>
    public void RemoveSoulEquipMemory(int index)
    {
        if (soulEquip.Length == 0)
        {
            return;
        }
        if (index >= equipMemoryMax) { return; }
        soulEquip[index] = null;

        for (int i = index; i < epuipMemoryCount; i++)
        {
            soulEquip[i] = i + 1 < soulEquip.Length ? soulEquip[i + 1] : null;
        }

        epuipMemoryCount--;
        if (epuipMemoryCount < 0)
        {
            epuipMemoryCount = 0;
        }
    }
    #endregion

    #region Story
    /// <summary>
    /// Ids of completed story events in completion order; other sections read it, such as the
    /// endless pools and the black-tree level count.
    /// </summary>
    public List<int> listEvent = new List<int>();

    private void ClearStory()
    {
        listEvent.Clear();
    }

    private playerStory SerializeStoryProto()
    {
        playerStory data = new playerStory();
        data.ListEvent.Clear();
        for (int i = 0; i < listEvent.Count; i++)
        {
            data.ListEvent.Add(listEvent[i]);
        }
        return data;
    }

    /// <summary>
    /// After loading, the live player is refreshed so event-driven effects apply.
    /// </summary>
    private void DeserializeStoryProto(playerStory data)
    {
        if (data == null)
        {
            return;
        }
        listEvent.Clear();
        for (int i = 0; i < data.ListEvent.Count; i++)
        {
            listEvent.Add(data.ListEvent[i]);
        }

        LgcPlayer player = LogicScene.Instance.self;
        if (null != player)
        {
            player.FlushByDpl(false, false, true);
        }
    }

    /* 添加事件 */
    public void AddEvent(int id)
    {
        // Duplicate events are ignored. BTCardEvent runs before any UI so level-ups and card
        // grants happen first; the event UI then opens by show type, and the player is refreshed.
        if (listEvent.Contains(id)) { return; }
        listEvent.Add(id);
        BTCardEvent(id);
        var cfgEvent = Cfgevent.Get(id);
        if (cfgEvent.show_type == (int)EventShowType.FULLSCREEN)
        {
            StoryUI.OpenWith(0, 0, 0);
        }
        else if (cfgEvent.show_type == (int)EventShowType.SMALLSCREEN || cfgEvent.show_type == (int)EventShowType.NOSCREEN)
        {
            LgcPlayer player = LogicScene.Instance.self;
            BaseRdrElement playerRdr = RenderScene.Instance.self;
            if (null != player && null != playerRdr)
            {
                TalkUI.OpenWith(playerRdr.root, Vector3.up * 240, T.t(player.cfg.name), T.t(cfgEvent.desc), cfgEvent.talk_bg);
            }
        }
        EventCenter.Dispatch_onEventFinish(id);
        LgcPlayer self = LogicScene.Instance.self;
        if (self != null)
        {
            self.FlushByDpl(false, false, true);
        }

        // Only events with a positive pos are reported, together with the count finished so far in
        // their theme.
        if (cfgEvent.pos > 0)
        {
            AccountAnalysis.Instance.onFinishEvent(id, cfgEvent.theme, GetStoryFinishedCountByTheme(cfgEvent.theme));
        }
    }

    /// <summary>
    /// An empty array counts as having every event.
    /// </summary>
    public bool HaveAllEvent(int[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (!listEvent.Contains(arr[i]))
            {
                return false;
            }
        }
        return true;
    }
    public int HaveEventCount(int[] arr)
    {
        int count = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (listEvent.Contains(arr[i]))
            {
                count++;
            }
        }
        return count;
    }

    public int GetEventGetCount(Cfgevent_group cfg)
    {
        int[] arr = cfg.events;
        int count = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (listEvent.Contains(arr[i]))
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Replaces the list directly, so no card grants, UI or refreshes fire for the events added.
    /// </summary>
    public void EnableAllEvent()
    {
        listEvent.Clear();
        Cfgevent[] arrCfg = Cfgevent.GetAll();
        for (int i = 0; i < arrCfg.Length; ++i)
        {
            listEvent.Add(arrCfg[i].id);
        }
        SysInfoUI.OpenWith(T.t("temp_open_all_event_tips"));
    }
    private void InitStoryCount()
    {
        showAllEventCount = 0;
        Cfgevent[] arrEvent = Cfgevent.GetAll();
        for (int i = 0; i < arrEvent.Length; i++)
        {
            if (arrEvent[i].show_type != ((int)EventShowType.INTERACTIVE) && arrEvent[i].show_type != ((int)EventShowType.NOSCREEN))
            {
                showAllEventCount++;
            }
        }
    }
    /// <summary>
    /// The numerator uses the same show-type filter as InitStoryCount; if that count is 0, the
    /// float division gives NaN or infinity.
    /// </summary>
    public float GetStoryExplorePercent()
    {
        int count = 0;
        for (int i = 0; i < listEvent.Count; i++)
        {
            Cfgevent cfg = Cfgevent.Get(listEvent[i]);
            if (cfg.show_type != ((int)EventShowType.INTERACTIVE) && cfg.show_type != ((int)EventShowType.NOSCREEN))
            {
                count++;
            }
        }
        return (float)count / showAllEventCount;
    }
    /// <summary>
    /// 置针记录数
    /// </summary>
    /// <returns></returns>
    public float GetStoryExploreCount()
    {
        // Counts events with any non-zero pos, while GetStoryFinishedCountByTheme counts only
        // positive ones.
        int count = 0;
        for (int i = 0; i < listEvent.Count; i++)
        {
            Cfgevent cfg = Cfgevent.Get(listEvent[i]);
            if (cfg.pos != 0)
            {
                count++;
            }
        }
        return count;
    }
    public int GetStoryFinishedCountByTheme(int theme)
    {
        int count = 0;
        for (int i = 0; i < listEvent.Count; i++)
        {
            Cfgevent cfg = Cfgevent.Get(listEvent[i]);
            if (cfg.theme == theme && cfg.pos > 0)
            {
                count++;
            }
        }
        return count;
    }
    #endregion

    #region PlayerTalent
    /// <summary>
    /// 玩家主天赋树缓存的已点数 1级时1点
    /// </summary>
    public Dictionary<int, int> dictTalentUpgradeLevel = new Dictionary<int, int>();
    /// <summary>
    /// 玩家支线天赋树缓存的已点数 1级时1点
    /// </summary>
    public Dictionary<int, int> dictTalentUpgradeLevel2 = new Dictionary<int, int>();
    /// <summary>
    /// Point map for the third talent set. In all three maps a key means the talent is unlocked,
    /// and its value is the points spent, 0 meaning not learned yet.
    /// </summary>
    public Dictionary<int, int> dictTalentUpgradeLevel3 = new Dictionary<int, int>();
    /// <summary>
    /// 装配天赋技能带来的天赋点数
    /// </summary>
    public Dictionary<int, int> dictTalentEquipSkillLevel = new Dictionary<int, int>();
    /// <summary>
    /// 主天赋和装配带来的支线天赋，已点点数
    /// </summary>
    public Dictionary<int, int> dictTalentTotalLevel = new Dictionary<int, int>();
    /// <summary>
    /// Equipped talent skills per slot for each of the three sets, 0 meaning empty.
    /// </summary>
    public int[] arrEquipedTalent = new int[(int)TalentSlot.MAX];
    public int[] arrEquipedTalent2 = new int[(int)TalentSlot.MAX];
    public int[] arrEquipedTalent3 = new int[(int)TalentSlot.MAX];
    /// <summary>
    /// Dirty flag consumed by PushTalentToLogicScene; every talent change sets it.
    /// </summary>
    public bool isTalentChange = true;

    /// <summary>
    /// All three sets start with the level-1 talent points and with the neighbours of talent 1
    /// unlocked.
    /// </summary>
    private void InitNewPlayerTalent()
    {
        Cfgplayer_level cfgLv = Cfgplayer_level.GetByTypeAndLevel((int)LevelType.PLAYER, 1);
        talentPoint = talentPoint2 = talentPoint3 = cfgLv.talent;
        Cfgtalent cfgTalent = Cfgtalent.Get(1);
        dictTalentUpgradeLevel.Clear();
        dictTalentUpgradeLevel2.Clear();
        dictTalentUpgradeLevel3.Clear();
        UnlockSubTalent(cfgTalent, dictTalentUpgradeLevel);
        UnlockSubTalent(cfgTalent, dictTalentUpgradeLevel2);
        UnlockSubTalent(cfgTalent, dictTalentUpgradeLevel3);
        CombineTalentLevel();
        isTalentChange = true;
    }

    /// <summary>
    /// Runs only once after a flagged load. It rebuilds all three sets from scratch, grants the sum
    /// of the talent points for levels 1 to playerLv, and empties every equipped slot.
    /// </summary>
    public void RepairPlayerTalent(int playerLv)
    {
        if (!needRepairPlayerTalent)
        {
            return;
        }
        needRepairPlayerTalent = false;
        dictTalentUpgradeLevel.Clear();
        dictTalentUpgradeLevel2.Clear();
        dictTalentUpgradeLevel3.Clear();
        Cfgtalent cfgTalent = Cfgtalent.Get(1);
        UnlockSubTalent(cfgTalent, dictTalentUpgradeLevel);
        UnlockSubTalent(cfgTalent, dictTalentUpgradeLevel2);
        UnlockSubTalent(cfgTalent, dictTalentUpgradeLevel3);
        talentPoint = talentPoint2 = talentPoint3 = 0;
        for(int i = 1; i <= playerLv; ++i)
        {
            Cfgplayer_level cfgPlayerLevel = Cfgplayer_level.GetByTypeAndLevel((int)LevelType.PLAYER, i);

            talentPoint += cfgPlayerLevel.talent;
            talentPoint2 += cfgPlayerLevel.talent;
            talentPoint3 += cfgPlayerLevel.talent;
        }
        Array.Clear(arrEquipedTalent, 0, (int)TalentSlot.MAX);
        Array.Clear(arrEquipedTalent2, 0, (int)TalentSlot.MAX);
        Array.Clear(arrEquipedTalent3, 0, (int)TalentSlot.MAX);
        CombineTalentLevel();
        isTalentChange = true;
    }

    private void ClearTalent()
    {
        talentPoint = 0;
        talentPoint2 = 0;
        talentPoint3 = 0;
        dictTalentUpgradeLevel.Clear();
        dictTalentUpgradeLevel2.Clear();
        dictTalentUpgradeLevel3.Clear();
        dictTalentEquipSkillLevel.Clear();
        dictTalentTotalLevel.Clear();
        listTalentDark.Clear();
        Array.Clear(arrEquipedTalent, 0, (int)TalentSlot.MAX);
        Array.Clear(arrEquipedTalent2, 0, (int)TalentSlot.MAX);
        Array.Clear(arrEquipedTalent3, 0, (int)TalentSlot.MAX);
        isTalentChange = true;
    }

    /// <summary>
    /// Only the point maps and equipped arrays are saved; the total-level map is recomputed on load
    /// by CombineTalentLevel.
    /// </summary>
    public playerTalent SerializeTalentProto()
    {
        playerTalent data = new playerTalent();
        data.TalentPoint = talentPoint;
        data.TalentPoint2 = talentPoint2;
        data.TalentPoint3 = talentPoint3;
        data.CurrTalentMemory = currTalentMemory;
        data.DictTalentUpgradeLevel.Clear();
        foreach (var key in dictTalentUpgradeLevel.Keys)
        {
            data.DictTalentUpgradeLevel.Add(key, dictTalentUpgradeLevel[key]);
        }
        data.DictTalentUpgradeLevel2.Clear();
        foreach (var key in dictTalentUpgradeLevel2.Keys)
        {
            data.DictTalentUpgradeLevel2.Add(key, dictTalentUpgradeLevel2[key]);
        }
        data.DictTalentUpgradeLevel3.Clear();
        foreach (var key in dictTalentUpgradeLevel3.Keys)
        {
            data.DictTalentUpgradeLevel3.Add(key, dictTalentUpgradeLevel3[key]);
        }
        data.DictTalentEquipSkillLevel.Clear();
        foreach (var key in dictTalentEquipSkillLevel.Keys)
        {
            data.DictTalentEquipSkillLevel.Add(key, dictTalentEquipSkillLevel[key]);
        }
        data.ArrEquipedTalent.Clear();
        for (int i = 0; i < arrEquipedTalent.Length; i++)
        {
            data.ArrEquipedTalent.Add(arrEquipedTalent[i]);
        }
        data.ArrEquipedTalent2.Clear();
        for (int i = 0; i < arrEquipedTalent2.Length; i++)
        {
            data.ArrEquipedTalent2.Add(arrEquipedTalent2[i]);
        }
        data.ArrEquipedTalent3.Clear();
        for (int i = 0; i < arrEquipedTalent3.Length; i++)
        {
            data.ArrEquipedTalent3.Add(arrEquipedTalent3[i]);
        }
        return data;
    }
    public void DeserializeTalentProto(playerTalent data)
    {
        if (data == null)
        {
            return;
        }
        talentPoint = data.TalentPoint;
        talentPoint2 = data.TalentPoint2;
        talentPoint3 = data.TalentPoint3;
        currTalentMemory = data.CurrTalentMemory;
        dictTalentUpgradeLevel.Clear();
        foreach (var keyValue in data.DictTalentUpgradeLevel)
        {
            dictTalentUpgradeLevel.Add(keyValue.Key, keyValue.Value);
        }
        dictTalentUpgradeLevel2.Clear();
        // A save without a second set gets the default unlock and is flagged so RepairPlayerTalent
        // can rebuild points from the player level.
        if (data.DictTalentUpgradeLevel2 != null && data.DictTalentUpgradeLevel2.Count > 0)
        {
            foreach (var keyValue in data.DictTalentUpgradeLevel2)
            {
                dictTalentUpgradeLevel2.Add(keyValue.Key, keyValue.Value);
            }
        }
        else
        {
            Cfgtalent cfgTalent = Cfgtalent.Get(1);
            UnlockSubTalent(cfgTalent, dictTalentUpgradeLevel2);
            needRepairPlayerTalent = true;
        }
        // A missing third set gets the default unlock only, without setting the repair flag.
        dictTalentUpgradeLevel3.Clear();
        if (data.DictTalentUpgradeLevel3 != null && data.DictTalentUpgradeLevel3.Count > 0)
        {
            foreach (var keyValue in data.DictTalentUpgradeLevel3)
            {
                dictTalentUpgradeLevel3.Add(keyValue.Key, keyValue.Value);
            }
        }
        else
        {
            Cfgtalent cfgTalent = Cfgtalent.Get(1);
            UnlockSubTalent(cfgTalent, dictTalentUpgradeLevel3);
        }
        dictTalentEquipSkillLevel.Clear();
        foreach (var keyValue in data.DictTalentEquipSkillLevel)
        {
            dictTalentEquipSkillLevel.Add(keyValue.Key, keyValue.Value);
        }
        Array.Clear(arrEquipedTalent, 0, arrEquipedTalent.Length);
        // Equipped arrays are copied by local length when the save holds any, so the saved lists
        // must be at least that long.
        if (data.ArrEquipedTalent.Count > 0)
        {
            for (int i = 0; i < arrEquipedTalent.Length; i++)
            {
                arrEquipedTalent[i] = data.ArrEquipedTalent[i];
            }
        }
        Array.Clear(arrEquipedTalent2, 0, arrEquipedTalent2.Length);
        if (data.ArrEquipedTalent2 != null && data.ArrEquipedTalent2.Count > 0)
        {
            for (int i = 0; i < arrEquipedTalent2.Length; i++)
            {
                arrEquipedTalent2[i] = data.ArrEquipedTalent2[i];
            }
        }
        Array.Clear(arrEquipedTalent3, 0, arrEquipedTalent3.Length);
        if (data.ArrEquipedTalent3 != null && data.ArrEquipedTalent3.Count > 0)
        {
            for (int i = 0; i < arrEquipedTalent3.Length; i++)
            {
                arrEquipedTalent3[i] = data.ArrEquipedTalent3[i];
            }
        }

        CombineTalentLevel();
        isTalentChange = true;
    }

    /// <summary>
    /// Switching sets recomputes the combined levels, which can unequip skills that are missing
    /// from the new set.
    /// </summary>
    public void SetTalentMemory(int index)
    {
        if (currTalentMemory == index) { return; }
        currTalentMemory = index;
        CombineTalentLevel();
        isTalentChange = true;
    }

    public Dictionary<int, int> GetTalentUpgradeLevel()
    {
        switch (currTalentMemory)
        {
            case 0: return dictTalentUpgradeLevel;
            case 1: return dictTalentUpgradeLevel2;
            case 2: return dictTalentUpgradeLevel3;
            default: return dictTalentUpgradeLevel3;
        }
    }

    public int[] GetEquipedTalent()
    {
        switch (currTalentMemory)
        {
            case 0: return arrEquipedTalent;
            case 1: return arrEquipedTalent2;
            case 2: return arrEquipedTalent3;
            default: return arrEquipedTalent3;
        }
    }

    public int GetTalentPoint()
    {
        switch (currTalentMemory)
        {
            case 0: return talentPoint;
            case 1: return talentPoint2;
            case 2: return talentPoint3;
            default: return talentPoint3;
        }
    }
    public void SetTalentPoint(int point)
    {
        switch (currTalentMemory)
        {
            case 0: talentPoint = point; break;
            case 1: talentPoint2 = point; break;
            case 2: talentPoint3 = point; break;
            default: break;
        }
    }
    public void AddTalentPoint(int point)
    {
        switch (currTalentMemory)
        {
            case 0: talentPoint += point; break;
            case 1: talentPoint2 += point; break;
            case 2: talentPoint3 += point; break;
            default: break;
        }
    }
    /// <summary>
    /// The talent must be unlocked (a key), below its max level and affordable, and the player
    /// level must meet player_level indexed by the current level. On failure the reason is shown
    /// and false is returned.
    /// </summary>
    public bool CanAddTalenLevel(int id)
    {
        var dictTalent = GetTalentUpgradeLevel();
        if (!dictTalent.ContainsKey(id))
        {
            SysInfoUI.OpenWith(T.t("talent_pre_con_fail"));
            return false;
        }
        Cfgtalent cfgTalent = Cfgtalent.Get(id);
        int level = dictTalent[id];
        if (level >= cfgTalent.max_level)
        {
            SysInfoUI.OpenWith(T.t("talent_level_max"));
            return false;
        }
        if (GetTalentPoint() < cfgTalent.cost)
        {
            SysInfoUI.OpenWith(T.t("lack_of_talent_point"));
            return false;
        }
        if (LogicScene.Instance.self.level < cfgTalent.player_level[level])
        {
            SysInfoUI.OpenWith(T.t("level_limit2"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Assumes CanAddTalenLevel has passed. The first point in a talent unlocks its neighbours, and
    /// totals are then recomputed.
    /// </summary>
    public void AddTalenLevel(int id)
    {
        var dictTalent = GetTalentUpgradeLevel();
        Cfgtalent cfgTalent = Cfgtalent.Get(id);
        int level = dictTalent[id];
        dictTalent[id] = level + 1;
        AddTalentPoint(-cfgTalent.cost);
        if (level == 0)
        {
            UnlockSubTalent(cfgTalent, dictTalent);

        }
        this.CombineTalentLevel();
        this.isTalentChange = true;
    }

    /// <summary>
    /// 计算当前天树的最终天赋等级, 让技能获取天赋等级的时候能方便一些.
    /// 每次学习天赋时需调用此函数
    /// </summary>
    public void CombineTalentLevel()
    {
        // Combines the active set's points with the levels granted by equipped skills into one
        // map; dictionary TryAdd adds a new key or else the values are summed.
        var dictTalent = GetTalentUpgradeLevel();
        dictTalentTotalLevel.Clear();
        foreach (var id in dictTalent.Keys)
        {
            dictTalentTotalLevel.Add(id, dictTalent[id]);
        }
        foreach (var id in dictTalentEquipSkillLevel.Keys)
        {
            if (!dictTalentTotalLevel.TryAdd(id, dictTalentEquipSkillLevel[id]))
            {
                dictTalentTotalLevel[id] += dictTalentEquipSkillLevel[id];
            }
        }



        int[] arrEquipedTalent = GetEquipedTalent();
        bool hasCancleEquip = false;
        // Any equipped skill whose combined level is missing or 0 is unequipped; the shortcut keys
        // are then refreshed and the player is told.
        for (int i = 0; i < (int)TalentSlot.MAX; i++)
        {
            int id = arrEquipedTalent[i];
            if (id != 0)
            {
                int level;
                if (!dictTalentTotalLevel.TryGetValue(id, out level) || level == 0)
                {
                    arrEquipedTalent[i] = 0;
                    hasCancleEquip = true;
                }
            }
        }

        if (hasCancleEquip)
        {
            //快捷键设置变更
            EventCenter.Dispatch_onSetShortcutKey();

            SysInfoUI.OpenWith(T.t("equiped_talent_skill_dec"));
        }

        // Counts learned talents per dev_type line for analytics.
        Dictionary<int, int> dictLine = new Dictionary<int, int>();
        foreach (var keyValue in dictTalentTotalLevel)
        {
            AccountAnalysis.Instance.onTalentSet(keyValue.Key, keyValue.Value);
            if (keyValue.Value > 0)
            {
                int line = Cfgtalent.Get(keyValue.Key).dev_type;
                if (!dictLine.ContainsKey(line))
                {
                    dictLine.Add(line, 1);
                }
                else
                {
                    dictLine[line]++;
                }
            }
        }
        AccountAnalysis.Instance.onTalentCombine(dictLine);
    }
    /// <summary>
    /// 点击天赋时自动解锁其四个方向的天赋
    /// </summary>
    /// <param name="cfgTalent"></param>
    private void UnlockSubTalent(Cfgtalent cfgTalent, Dictionary<int, int> dict)
    {
        // Dictionary.Add throws on a key already present, so none of the four neighbours may be
        // unlocked yet.
        if (cfgTalent.up != 0) { dict.Add(cfgTalent.up, 0); }
        if (cfgTalent.right != 0) { dict.Add(cfgTalent.right, 0); }
        if (cfgTalent.down != 0) { dict.Add(cfgTalent.down, 0); }
        if (cfgTalent.left != 0) { dict.Add(cfgTalent.left, 0); }
    }
    /// <summary>
    /// Returns false when the skill is already in that slot. If it sits in another slot it moves,
    /// so a skill occupies at most one slot.
    /// </summary>
    public bool EquipTalent(int index, int id)
    {
        int[] arr = GetEquipedTalent();
        if (arr[index] == id)
        {
            return false;
        }
        for (int i = 0; i < (int)TalentSlot.MAX; i++)
        {
            if (i != index && arr[i] == id)
            {
                arr[i] = 0;
            }
        }
        arr[index] = id;
        this.CombineTalentLevel();
        isTalentChange = true;
        PreloadUtil.PreloadTalentSkillRes(id);
        return true;
    }

    public bool IsTalentEquiped(int id)
    {
        int[] arr = GetEquipedTalent();
        for (int i = 0; i < (int)TalentSlot.MAX; i++)
        {
            if (arr[i] == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sums level times cost over the node and, recursively, its learned neighbours; a node that is
    /// not learned stops the walk. Example: a root at level 2 costing 1 with an up child at level 3
    /// costing 2 gives 2 + 6 = 8.
    /// </summary>
    public int GetNodeAddedTalentPoint(int rootId)
    {
        Dictionary<int, int> dict = GetTalentUpgradeLevel();
        int point = 0;
        if (dict.TryGetValue(rootId, out int level) && level > 0)
        {
            Cfgtalent talent = Cfgtalent.Get(rootId);
            point += level * talent.cost;
            if (talent.up != 0)
            {
                point += GetNodeAddedTalentPoint(talent.up);
            }
            if (talent.right != 0)
            {
                point += GetNodeAddedTalentPoint(talent.right);
            }
            if (talent.down != 0)
            {
                point += GetNodeAddedTalentPoint(talent.down);
            }
            if (talent.left != 0)
            {
                point += GetNodeAddedTalentPoint(talent.left);
            }
        }
        return point;
    }
    /// <summary>
    /// 重置子树回到解锁状态
    /// </summary>
    /// <param name="rootId">子树根节点</param>
    public void ResetNodeAddedTalentPoint(int rootId, bool first = false)
    {
        // Refunds level times cost for the node and its learned neighbours. With first set, the
        // root stays unlocked at 0; every other node visited is removed, which locks it again.
        // Nodes at level 0 are removed without recursion.
        Dictionary<int, int> dict = GetTalentUpgradeLevel();
        if (dict.TryGetValue(rootId, out int level))
        {
            if (first)
            {
                dict[rootId] = 0;
            }
            else
            {
                dict.Remove(rootId);
            }
            if (level == 0) { return; }

            Cfgtalent talent = Cfgtalent.Get(rootId);

            AddTalentPoint(level * talent.cost);
            if (talent.up != 0) { ResetNodeAddedTalentPoint(talent.up); }
            if (talent.right != 0) { ResetNodeAddedTalentPoint(talent.right); }
            if (talent.down != 0) { ResetNodeAddedTalentPoint(talent.down); }
            if (talent.left != 0) { ResetNodeAddedTalentPoint(talent.left); }

            AccountAnalysis.Instance.onTalenReset();
        }
        CombineTalentLevel();
        isTalentChange = true;
    }
    /// <summary>
    /// 减少一级
    /// </summary>
    /// <param name="rootId"></param>
    public void ResetTalentOnePoint(int rootId)
    {
        // A talent is never lowered below level 1 here; each call refunds one cost.
        Dictionary<int, int> dict = GetTalentUpgradeLevel();
        if (dict.TryGetValue(rootId, out int level))
        {
            if (level <= 1)
            {
                return;
            }
            dict[rootId] = level - 1;

            Cfgtalent talent = Cfgtalent.Get(rootId);

            AddTalentPoint(talent.cost);
            CombineTalentLevel();
            isTalentChange = true;
            AccountAnalysis.Instance.onTalenReset();
        }
    }
    /// <summary>
    /// Sends talent changes to the live player only when something changed since the last push.
    /// </summary>
    public void PushTalentToLogicScene()
    {
        if (isTalentChange)
        {
            isTalentChange = false;
            LgcPlayer self = LogicScene.Instance.self;
            if (self != null)
            {
                self.FlushByDpl(false, true);
            }
        }
    }
    #endregion
    #region Task
    /// <summary>
    /// Finished task ids; the value 1 is only a marker. RefreshDailyTask removes daily ones so they
    /// can run again.
    /// </summary>
    public Dictionary<int, int> dictFinishTask = new Dictionary<int, int>();
    public List<int> listWaitReceiveTask = new List<int>();
    /// <summary>
    /// 条件未达成的任务表，前置任务未领取，前置任务未完成，等级条件不足
    /// </summary>
    public List<int> listWaitReceiveConditionTask = new List<int>();
    /// <summary>
    /// 进行中的任务表
    /// </summary>
    public List<TaskState> listDoingTask = new List<TaskState>();
    /// <summary>
    /// 等待提交的任务
    /// </summary>
    public List<int> listWaitCommitTask = new List<int>();

    /// <summary>
    /// Level-ups and finished tasks re-check the waiting list; monster deaths and item pickups
    /// advance task goals.
    /// </summary>
    private void InitTask()
    {
        EventCenter.onLevelUp += FlushReceiveConditionTask;
        EventCenter.onTaskFinish += FlushReceiveConditionTask;
        EventCenter.onMonsterDead += OnMonsterDead;
        EventCenter.onAddItem += OnAddItem;
    }

    private void InitNewPlayerTask()
    {
        Cfgtask[] arr = Cfgtask.GetAll();
        for (int i = 0, counti = arr.Length; i < counti; ++i)
        {
            InitTaskState(arr[i]);
        }
    }
    /// <summary>
    /// Sorts a task into its starting list. receive_npc 0 is never offered. A level limit above 1
    /// or more than one prerequisite waits for conditions. -1 starts at once (aim type -3 goes
    /// straight to commit); any other receiver waits to be accepted.
    /// </summary>
    private void InitTaskState(Cfgtask cfg)
    {
        if (cfg.receive_npc == 0)
        {
            return;
        }
        if (cfg.lv_limit > 1 || cfg.task_limit.Length > 1)
        {
            listWaitReceiveConditionTask.Add(cfg.id);
            return;
        }
        if (cfg.receive_npc == -1)
        {
            if (cfg.aim_type == -3) //直接提交的任务
            {
                listWaitCommitTask.Add(cfg.id);
            }
            else //初始激活的任务
            {
                TaskState taskState = TaskState.Create(cfg.id);
                listDoingTask.Add(taskState);
            }
        }
        else
        {
            listWaitReceiveTask.Add(cfg.id);
        }
    }

    private void ClearTask()
    {
        dictFinishTask.Clear();
        listWaitReceiveTask.Clear();
        listWaitReceiveConditionTask.Clear();
        listDoingTask.Clear();
        listWaitCommitTask.Clear();
    }

    /// <summary>
    /// Writes count-prefixed sections in a fixed order; DeserializeTask must read them back in
    /// exactly this order.
    /// </summary>
    public void SerializeTask(ByteArray ba)
    {
        ba.Write(dictFinishTask.Count);
        foreach (int key in dictFinishTask.Keys)
        {
            ba.Write(key);
            ba.Write(dictFinishTask[key]);
        }
        ba.Write(listWaitReceiveTask.Count);
        for (int i = 0; i < listWaitReceiveTask.Count; ++i)
        {
            ba.Write(listWaitReceiveTask[i]);
        }
        ba.Write(listWaitReceiveConditionTask.Count);
        for (int i = 0; i < listWaitReceiveConditionTask.Count; ++i)
        {
            ba.Write(listWaitReceiveConditionTask[i]);
        }
        ba.Write(listDoingTask.Count);
        for (int i = 0; i < listDoingTask.Count; ++i)
        {
            listDoingTask[i].Serialize(ba);
        }
        ba.Write(listWaitCommitTask.Count);
        for (int i = 0; i < listWaitCommitTask.Count; ++i)
        {
            ba.Write(listWaitCommitTask[i]);
        }
    }

    /// <summary>
    /// Appends to the existing lists and index without clearing them, so they must be empty first.
    /// </summary>
    public void DeserializeTask(ByteArray ba)
    {
        int count = ba.Read_int();
        for (int i = 0; i < count; ++i)
        {
            int k = ba.Read_int();
            int v = ba.Read_int();
            dictFinishTask.Add(k, v);
        }
        count = ba.Read_int();
        for (int i = 0; i < count; ++i)
        {
            listWaitReceiveTask.Add(ba.Read_int());
        }
        count = ba.Read_int();
        for (int i = 0; i < count; ++i)
        {
            listWaitReceiveConditionTask.Add(ba.Read_int());
        }
        count = ba.Read_int();
        for (int i = 0; i < count; ++i)
        {
            TaskState taskState = TaskState.Create();
            taskState.Deserialize(ba);
            listDoingTask.Add(taskState);
        }
        count = ba.Read_int();
        for (int i = 0; i < count; ++i)
        {
            listWaitCommitTask.Add(ba.Read_int());
        }
    }
    public playerTask SerializeTaskProto()
    {
        playerTask data = new playerTask();

        data.FinishTasks.Clear();
        foreach (int key in dictFinishTask.Keys)
        {
            data.FinishTasks.Add(key, dictFinishTask[key]);
        }
        data.WaitRecvTasks.Clear();
        for (int i = 0; i < listWaitReceiveTask.Count; ++i)
        {
            data.WaitRecvTasks.Add(listWaitReceiveTask[i]);
        }
        data.WaitRecvConditionTasks.Clear();
        for (int i = 0; i < listWaitReceiveConditionTask.Count; ++i)
        {
            data.WaitRecvConditionTasks.Add(listWaitReceiveConditionTask[i]);
        }
        data.DoingTasks.Clear();
        for (int i = 0; i < listDoingTask.Count; ++i)
        {
            data.DoingTasks.Add(listDoingTask[i].SerializeProto());
        }
        data.WaitCommitTasks.Clear();
        for (int i = 0; i < listWaitCommitTask.Count; ++i)
        {
            data.WaitCommitTasks.Add(listWaitCommitTask[i]);
        }
        return data;
    }
    /// <summary>
    /// The finished map is cleared, but the lists are appended to, so they are expected to be
    /// empty, as after Clear.
    /// </summary>
    public void DeserializeTaskProto(playerTask data)
    {
        if (data == null)
        {
            return;
        }
        dictFinishTask.Clear();
        foreach (int key in data.FinishTasks.Keys)
        {
            dictFinishTask.Add(key, data.FinishTasks[key]);
        }
        for (int i = 0; i < data.WaitRecvTasks.Count; ++i)
        {
            listWaitReceiveTask.Add(data.WaitRecvTasks[i]);
        }
        for (int i = 0; i < data.WaitRecvConditionTasks.Count; ++i)
        {
            listWaitReceiveConditionTask.Add(data.WaitRecvConditionTasks[i]);
        }
        for (int i = 0; i < data.DoingTasks.Count; ++i)
        {
            TaskState taskState = TaskState.Create();
            taskState.DeserializeProto(data.DoingTasks[i]);
            listDoingTask.Add(taskState);
        }
        for (int i = 0; i < data.WaitCommitTasks.Count; ++i)
        {
            listWaitCommitTask.Add(data.WaitCommitTasks[i]);
        }
    }
    public TaskState GetTaskState(int sid)
    {
        for (int i = 0; i < listDoingTask.Count; i++)
        {
            if (listDoingTask[i].id == sid)
            {
                return listDoingTask[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 整点调用，刷新日常任务，注意非每日0点
    /// </summary>
    public void RefreshDailyTask()
    {
        // Daily tasks that were finished are removed from the finished map and sorted again by
        // InitTaskState, which offers them anew.
        Cfgtask[] arr = Cfgtask.GetAll();
        for (int i = 0, counti = arr.Length; i < counti; ++i)
        {
            Cfgtask cfg = arr[i];
            if (cfg.type == (int)TaskType.DAY && dictFinishTask.TryGetValue(cfg.id, out _))
            {
                dictFinishTask.Remove(cfg.id);
                InitTaskState(cfg);
            }
        }
    }
    /// <summary>
    /// 正在进行前置任务判断
    /// </summary>
    /// <param name="arr"></param>
    /// <returns></returns>
    public bool IsTaskDoing(int[] arr)
    {
        // True if any of the ids is currently in progress.
        for (int i = 0; i < arr.Length; i++)
        {
            if (IsTaskDoing(arr[i]))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 正在进行任务判断
    /// </summary>
    public bool IsTaskDoing(int id)
    {
        for (int i = 0; i < listDoingTask.Count; ++i)
        {
            if (listDoingTask[i].id == id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 任务已经存在判断
    /// </summary>
    /// <param name="arr"></param>
    /// <returns></returns>
    public bool IsTaskProceed(int[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (IsTaskProceed(arr[i]))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 任务已经存在判断
    /// </summary>
    public bool IsTaskProceed(int id)
    {
        // A task counts as present while it is waiting to be committed, waiting to be accepted or
        // in progress; finished tasks and tasks still waiting on conditions do not count.
        for (int i = 0; i < listWaitCommitTask.Count; ++i)
        {
            if (listWaitCommitTask[i] == id)
            {
                return true;
            }
        }
        for (int i = 0; i < listWaitReceiveTask.Count; ++i)
        {
            if (listWaitReceiveTask[i] == id)
            {
                return true;
            }
        }
        for (int i = 0; i < listDoingTask.Count; ++i)
        {
            if (listDoingTask[i].id == id)
            {
                return true;
            }
        }
        return false;
    }

    private void CheckTaskAutoTalk()
    {
        // Cleared before the checks. When a cinema, sacred or reward UI is still open, nothing is
        // done until the flag is set again.
        needCheckTaskAutoTalk = false;
        CinemaUI cui = UI.UIManager.Instance.FindScene<CinemaUI>();
        if (null != cui && !cui.HasClosed) { return; }
        GetSacredUI gsui = UI.UIManager.Instance.FindScene<GetSacredUI>();
        if (null != gsui && !gsui.HasClosed) { return; }
        GetRewardUI gradui = UI.UIManager.Instance.FindScene<GetRewardUI>();
        if (null != gradui && !gradui.HasClosed) { return; }

        List<int> listAutoTalkSid = LogicScene.Instance.listAutoTalkNpcSid;

        // Checked in priority order: commits, then receives, then in-progress talks. At most one
        // dialog starts per call, and its callback sets the flag again so the next candidate is
        // handled on a later tick.
        for (int i = 0; i < listWaitCommitTask.Count; ++i)
        {
            Cfgtask cfg = Cfgtask.Get(listWaitCommitTask[i]);
            // A commit task with no finish talk completes at once.
            if (cfg.finish_talk.Length == 0) //自动完成的任务
            {
                OnWaitCommitTaskTalkFinish(cfg.id, LogicScene.Instance.self.id);
                return;
            }
            int indexTalkMonster = listAutoTalkSid.IndexOf(cfg.finish_npc);
            //玩家提交任务 或 已创建的怪物提交任务
            if (cfg.finish_npc == -1 || (indexTalkMonster >= 0 && cfg.finish_talk[0] == (int)TalkType.AUTOMATIC))
            {
                int targetId = cfg.finish_npc == -1 ? LogicScene.Instance.self.id : LogicScene.Instance.listAutoTalkNpc[indexTalkMonster];
                CinemaUI.OpenWith(cfg.finish_talk[1], OnWaitCommitTaskTalkFinish, cfg.id, targetId);
                return;
            }
        }

        for (int i = 0; i < listWaitReceiveTask.Count; ++i) //等待领取的任务
        {
            Cfgtask cfg = Cfgtask.Get(listWaitReceiveTask[i]);
            int indexTalkMonster = listAutoTalkSid.IndexOf(cfg.receive_npc);
            if (indexTalkMonster >= 0 && cfg.receive_talk[0] == (int)TalkType.AUTOMATIC)
            {
                int targetId = LogicScene.Instance.listAutoTalkNpc[indexTalkMonster];
                CinemaUI.OpenWith(cfg.receive_talk[1], OnWaitReceiveTaskTalkFinish, cfg.id, targetId);
                return;
            }
        }

        for (int i = 0; i < listDoingTask.Count; ++i)
        {
            TaskState taskState = listDoingTask[i];
            // For talk tasks the aim type holds the NPC sid to talk to.
            int indexTalkMonster = listAutoTalkSid.IndexOf(taskState.cfgtask.aim_type);
            if (indexTalkMonster >= 0 && taskState.cfgtask.aim_param[0] == (int)TalkType.AUTOMATIC)
            {
                int targetId = LogicScene.Instance.listAutoTalkNpc[indexTalkMonster];
                CinemaUI.OpenWith(taskState.cfgtask.aim_param[1], OnDoingTaskTalkFinish, taskState.cfgtask.id, targetId);
                return;
            }
        }
    }
    /// <summary>
    /// 当point触发,npc触发对话时判断
    /// </summary>
    public bool CheckTaskManualTalk(LgcMonster monster)
    {
        // Same priority as the automatic check, but only for MANUAL talks with the NPC the player
        // interacted with; returns true when a dialog opened.
        int monsterSid = monster.sid;

        for (int i = 0; i < listWaitCommitTask.Count; ++i)
        {
            Cfgtask cfg = Cfgtask.Get(listWaitCommitTask[i]);
            if (cfg.finish_talk.Length != 0 && cfg.finish_npc == monsterSid && cfg.finish_talk[0] == (int)TalkType.MANUAL)
            {
                CinemaUI.OpenWith(cfg.finish_talk[1], OnWaitCommitTaskTalkFinish, cfg.id, monster.id);
                return true;
            }
        }
        for (int i = 0; i < listWaitReceiveTask.Count; ++i)
        {
            Cfgtask cfg = Cfgtask.Get(listWaitReceiveTask[i]);
            if (cfg.receive_npc == monsterSid && cfg.receive_talk[0] == (int)TalkType.MANUAL)
            {
                CinemaUI.OpenWith(cfg.receive_talk[1], OnWaitReceiveTaskTalkFinish, cfg.id, monster.id);
                return true;
            }
        }
        for (int i = 0; i < listDoingTask.Count; ++i)
        {
            TaskState taskState = listDoingTask[i];
            if (taskState.cfgtask.aim_type == monsterSid && taskState.cfgtask.aim_param[0] == (int)TalkType.MANUAL)
            {
                CinemaUI.OpenWith(taskState.cfgtask.doing_talk, OnDoingTaskTalkFinish, taskState.id, monster.id);
                return true;
            }
        }
        return false;
    }
    #region Task Finish
    /// <summary>
    /// Finishing the talk moves the task to the commit list and returns its state object to the
    /// pool.
    /// </summary>
    private void OnDoingTaskTalkFinish(int taskId, int npcId)
    {
        for (int i = 0; i < listDoingTask.Count; i++)
        {
            TaskState taskState = listDoingTask[i];
            if (taskState.id == taskId)
            {
                listWaitCommitTask.Add(taskState.id);
                listDoingTask.RemoveAt(i);
                TaskState.listCache.Add(taskState);
                needCheckTaskAutoTalk = true;
                return;
            }
        }
    }
    private void OnWaitReceiveTaskTalkFinish(int taskId, int npcId)
    {
        listWaitReceiveTask.Remove(taskId);
        Cfgtask cfg = Cfgtask.Get(taskId);
        // Commit-only tasks, and item tasks whose items are already held, skip the progress stage.
        // Other item tasks start with their counters set to the current sack counts.
        if (cfg.aim_type == -3 || (cfg.aim_type == -1 && HaveAllTaskItem(cfg)))
        {
            listWaitCommitTask.Add(cfg.id);
        }
        else
        {
            TaskState taskState = TaskState.Create(cfg.id);
            listDoingTask.Add(taskState);
            if (cfg.aim_type == -1)
            {
                for (int i = 0; i < cfg.aim_param.Length; i += 2)
                {
                    taskState.arrAimNum[i / 2] = GetSackItemCount(cfg.aim_param[i]);
                }
            }
        }
        needCheckTaskAutoTalk = true;
    }
    /// <summary>
    /// Repeated commits are ignored. Rewards are granted, the task is finished, the reward UI and
    /// any cinema are chained, and the flag is set again once the last of them closes.
    /// </summary>
    private void OnWaitCommitTaskTalkFinish(int taskId, int npcId)
    {
        if (dictFinishTask.ContainsKey(taskId))
        {
            return;
        }
        Cfgtask cfg = Cfgtask.Get(taskId);
        GetTaskReward(cfg);
        dictFinishTask.Add(taskId, 1);
        listWaitCommitTask.Remove(taskId);
        EventCenter.Dispatch_onTaskFinish(taskId);
        int cinema = cfg.finish_cinema;
        var itemCfg = cfg.reward.Length < 2 ? null : Cfgitem.Get(cfg.reward[0]);
        if (null != itemCfg && itemCfg.type != (int)ItemType.SACRED)
        {
            if (cinema == 0)
            {
                GetRewardUI.OpenWith(cfg.reward, (int x) => { needCheckTaskAutoTalk = true; });
            }
            else
            {
                GetRewardUI.OpenWith(cfg.reward, (int a) =>
                {
                    CinemaUI.OpenWith(cinema, delegate (int _, int _) { needCheckTaskAutoTalk = true; });
                });
            }
        }
        else
        {
            if (cinema == 0)
            {
                needCheckTaskAutoTalk = true;
            }
            else
            {
                CinemaUI.OpenWith(cinema, delegate (int _, int _) { needCheckTaskAutoTalk = true; });
            }
        }


        // A chain end of task type 1 opens the ending UI.
        if (cfg.next_id == 0)
        {
            if (cfg.type == 1)
            {
                UI.UIManager.Instance.FindOrOpenScene<EndingUI>(true, false);
            }
        }
        else
        {
            // The next task skips the receive stage. Unless all of its prerequisites are finished
            // and the level is met, it waits in the condition list; otherwise it goes straight to
            // commit or progress.
            cfg = Cfgtask.Get(cfg.next_id);
            bool alreadyContainLimitTask = true;
            for (int i = 0; i < cfg.task_limit.Length; i++)
            {
                if (!dictFinishTask.ContainsKey(cfg.task_limit[i]))
                {
                    alreadyContainLimitTask = false;
                    break;
                }
            }
            if (!alreadyContainLimitTask || cfg.lv_limit > LogicScene.Instance.self.level)
            {
                ////判断条件未达成的领取任务
                listWaitReceiveConditionTask.Add(cfg.id);
                return;
            }
            if (cfg.aim_type == -3 || (cfg.aim_type == -1 && HaveAllTaskItem(cfg)))
            {
                listWaitCommitTask.Add(cfg.id);
                EventCenter.Dispatch_onTaskStartProceed(cfg.id);
                needCheckTaskAutoTalk = true;
            }
            else
            {
                TaskState taskState = TaskState.Create(cfg.id);
                listDoingTask.Add(taskState);
                if (cfg.aim_type == -1)
                {
                    for (int i = 0; i < cfg.aim_param.Length; i += 2)
                    {
                        taskState.arrAimNum[i / 2] = GetSackItemCount(cfg.aim_param[i]);
                    }
                }
                EventCenter.Dispatch_onTaskStartProceed(cfg.id);
            }
        }
    }
    /// <summary>
    /// aim_param holds [sid, count] pairs, and every pair must be met.
    /// </summary>
    private bool HaveAllTaskItem(Cfgtask cfgtask)
    {
        for (int i = 0; i < cfgtask.aim_param.Length; i += 2)
        {
            if (GetSackItemCount(cfgtask.aim_param[i]) < cfgtask.aim_param[i + 1])
            {
                return false;
            }
        }
        return true;
    }
    private void GetTaskReward(Cfgtask cfg)
    {
        // For ROLE_ABILITY tasks every reward entry is a buff id, added to the soul abilities and
        // shown.
        if (cfg.type == (int)TaskType.ROLE_ABILITY)
        {
            for (int i = 0; i < cfg.reward.Length; ++i)
            {
                var cfgbuff = Cfgbuff.Get(cfg.reward[i]);
                if (cfgbuff != null)
                {
                    ArrayUtil.Add(ref soulAbility, cfgbuff);
                    GetAbilityUI.OpenWith(cfgbuff);
                }
            }
            return;
        }
        bool isPlaySfx = false;
        // Otherwise rewards are [itemId, n] pairs: n is the level for equipment and the count for
        // props. Only the first pick sound found plays.
        for (int i = 0; i < cfg.reward.Length; i += 2)
        {
            Cfgitem item = Cfgitem.Get(cfg.reward[i]);
            if (item.type == (int)ItemType.EQUIP)
            {
                Equipment equipment = AbsItem.Create<Equipment>(item.id, 1);
                equipment.SetLevel(cfg.reward[i + 1]);
                AddItem(equipment);
            }
            else
            {
                Prop prop = AbsItem.Create<Prop>(item.id, cfg.reward[i + 1]);
                AddItem(prop);
            }
            if (!isPlaySfx && !string.IsNullOrEmpty(item.pick_sfx))
            {
                isPlaySfx = true;
                AudioUtil.Instance.Play2dEffect(item.pick_sfx);
            }
        }
    }
    #endregion

    /// <summary>
    /// 判断任务是否进行中
    /// </summary>
    /// <param name="sid"></param>
    /// <returns></returns>
    public bool IsDoingTask(int sid)
    {
        for (int i = 0; i < listDoingTask.Count; i++)
        {
            if (listDoingTask[i].id == sid) { return true; }
        }
        return false;
    }

    /// <summary>
    /// 当任务完成或等级提升时，检查条件是否完成
    /// </summary>
    private void FlushReceiveConditionTask(int a)
    {
        // The handler argument is not used. The live player must exist, because its level is read.
        int playerLevel = LogicScene.Instance.self.level;
        for (int i = 0; i < listWaitReceiveConditionTask.Count; i++)
        {
            Cfgtask cfg = Cfgtask.Get(listWaitReceiveConditionTask[i]);
            // A task leaves the waiting list once the level is met and every prerequisite is
            // finished. A receiver of 0 or below starts it directly (aim type -3 to commit);
            // otherwise it waits to be accepted. --i keeps the loop in step after RemoveAt.
            if (cfg.lv_limit <= playerLevel)
            {
                bool alreadyContainLimitTask = true;
                for (int j = 0; j < cfg.task_limit.Length; j++)
                {
                    if (!dictFinishTask.TryGetValue(cfg.task_limit[j], out _))
                    {
                        alreadyContainLimitTask = false;
                        break;
                    }
                }
                if (alreadyContainLimitTask)
                {
                    listWaitReceiveConditionTask.RemoveAt(i);
                    if (cfg.receive_npc <= 0)
                    {
                        if (cfg.aim_type == -3)
                        {
                            listWaitCommitTask.Add(cfg.id);
                            needCheckTaskAutoTalk = true;
                        }
                        else
                        {
                            TaskState taskState = TaskState.Create(cfg.id);
                            listDoingTask.Add(taskState);
                        }
                    }
                    else
                    {
                        listWaitReceiveTask.Add(cfg.id);
                    }
                    --i;
                }
            }
        }
    }

    private void OnMonsterDead(int sid)
    {
        AddAimNum(sid, 1, -2);
    }
    private void OnAddItem(AbsItem item)
    {
        AddAimNum(item.sid, item.count, -1);
    }
    /// <summary>
    /// type -2 counts kills and -1 counts item pickups. Matching goals add count, and a task whose
    /// goals all reach their targets moves to commit; --i compensates for the removal.
    /// </summary>
    private void AddAimNum(int sid, int count, int type)
    {
        for (int i = 0; i < listDoingTask.Count; ++i)
        {
            TaskState taskState = listDoingTask[i];
            if (taskState.cfgtask.aim_type == type)
            {
                bool isComplete = true;
                for (int j = 0; j < taskState.cfgtask.aim_param.Length; j += 2)
                {
                    if (taskState.cfgtask.aim_param[j] == sid)
                    {
                        taskState.arrAimNum[j / 2] += count;
                    }
                    if (taskState.arrAimNum[j / 2] < taskState.cfgtask.aim_param[j + 1])
                    {
                        isComplete = false;
                    }
                }
                if (isComplete)
                {
                    listWaitCommitTask.Add(taskState.id);
                    listDoingTask.RemoveAt(i);
                    TaskState.listCache.Add(taskState);
                    needCheckTaskAutoTalk = true;
                    --i;
                }
            }
        }
    }

    private int[] FindPreTaskIds(int taskId, int[] limits = null)
    {
        return limits;
    }
    public void CompletePreTasks(int taskId)
    {
    }
    #endregion
    #region Upgrade
    /// <summary>
    /// Replaces the offer arrays with fresh zeroed ones and clears the current selection.
    /// </summary>
    public void cleanUpgradeData()
    {
        curSelectedAttrIdx = 0;
        curSelectedAttrType = 0;
        curSelectedAttrValue = 0;
        upgradeAttrTypes = new int[Default_Attr_Count];
        upgradeAttrValue = new int[Default_Attr_Count];
    }
    /// <summary>
    /// Every pool attribute goes back to 0, so each code is a key that later += can use.
    /// </summary>
    public void resetAttrValues()
    {
        attrValues.Clear();
        for (int i = 0; i < curAttrPool.Length; ++i)
        {
            attrValues.Add(curAttrPool[i], 0);
        }
    }
    public void resetUpgrade()
    {
        lastUpgradeLevel = 1;
        cleanUpgradeData();
        attrValues = new Dictionary<int, int>();
        resetAttrValues();
    }
    /// <summary>
    /// Repairs attrValues if its key count drifted from the pool, so every pool code has a value to
    /// write.
    /// </summary>
    public playerUpgrade SerializeUpgradeProto()
    {
        if (attrValues.Count != curAttrPool.Length)
        {
            resetAttrValues();
        }
        playerUpgrade data = new playerUpgrade();
        data.CurSelectedAttrIdx = curSelectedAttrIdx;
        data.CurSelectedAttrType = curSelectedAttrType;
        data.CurSelectedAttrValue = curSelectedAttrValue;
        data.LastUpgradeLevel = lastUpgradeLevel;
        data.UpgradeAttrTypes.Clear();
        data.UpgradeAttrValue.Clear();
        for (int i = 0; i < Default_Attr_Count; ++i)
        {
            data.UpgradeAttrTypes.Add(upgradeAttrTypes[i]);
            data.UpgradeAttrValue.Add(upgradeAttrValue[i]);
        }
        for (int i = 0; i < curAttrPool.Length; ++i)
        {
            data.AttrValues[curAttrPool[i]] = attrValues[curAttrPool[i]];
        }

        return data;
    }
    /// <summary>
    /// Values are reset first, so a null or partial save leaves zeros. The offer arrays are
    /// restored only when both saved lists exist and hold at least four entries, and values only
    /// when the count matches the pool.
    /// </summary>
    public void DeserializeUpgradeProto(playerUpgrade data)
    {
        resetAttrValues();
        if (data == null)
        {
            return;
        }
        upgradeAttrTypes = new int[Default_Attr_Count];
        upgradeAttrValue = new int[Default_Attr_Count];
        if (data.UpgradeAttrTypes.Count > 0 && data.UpgradeAttrValue.Count > 0)
        {
            for (int i = 0; i < Default_Attr_Count; i++)
            {
                upgradeAttrTypes[i] = data.UpgradeAttrTypes[i];
                upgradeAttrValue[i] = data.UpgradeAttrValue[i];
            }
        }
        if (data.AttrValues.Count == curAttrPool.Length)
        {
            for (int i = 0; i < curAttrPool.Length; ++i)
            {
                attrValues[curAttrPool[i]] = data.AttrValues[curAttrPool[i]];
            }
        }
        curSelectedAttrIdx = data.CurSelectedAttrIdx;
        curSelectedAttrType = data.CurSelectedAttrType;
        curSelectedAttrValue = data.CurSelectedAttrValue;
        lastUpgradeLevel = data.LastUpgradeLevel;
    }

    public bool canUpgrade()
    {
        int curLevel = LogicScene.Instance.self.level;
        return lastUpgradeLevel < curLevel;
    }
    /// <summary>
    /// Number of level-up picks not yet taken. Example: player level 5 with lastUpgradeLevel 2
    /// gives 3.
    /// </summary>
    public int upgradeCount()
    {
        return LogicScene.Instance.self.level - lastUpgradeLevel;
    }
    /// <summary>
    /// A new offer is needed when a pick is pending and any slot has a zero type or value.
    /// </summary>
    public bool needInitialUpgradePool()
    {
        if (!canUpgrade()) { return false; }
        for (int i = 0; i < Default_Attr_Count; ++i)
        {
            if (upgradeAttrTypes[i] * upgradeAttrValue[i] == 0)
            {
                return true;
            }
        }
        return false;
    }
    public void flushUpgradePool(bool iscost = false)
    {
        getRandomUpgradeAttrs(iscost);
    }
    /// <summary>
    /// The template is 1000 + lastUpgradeLevel (example: level 3 uses 1003). A paid reroll with too
    /// little soul returns without rolling. Otherwise the pool is shuffled, the first four are
    /// taken, sorted ascending and given values.
    /// </summary>
    public void getRandomUpgradeAttrs(bool iscost = false)
    {
        if (LogicScene.Instance.self == null)
        {
            return;
        }
        curUpgradeCfg = Cfgplayer_intensify_template.Get(1000 + lastUpgradeLevel);
        if (curUpgradeCfg == null){
            return;
        }
        if (iscost)
        {
            if (soul < curUpgradeCfg.cost)
            {
                return;
            }
            soul -= curUpgradeCfg.cost;
            AccountAnalysis.Instance.onCostSoul(curUpgradeCfg.cost);
        }
        List<int> listBigRandRet = new List<int>();
        List<int> listSurRand = new List<int>();
        for (int i = 0; i < curAttrPool.Length; ++i)
        {
            listSurRand.Add(curAttrPool[i]);
        }
        listSurRand = LdtkMap.Tools.RandomSort(listSurRand);
        for (int attrIter = 0; attrIter < Default_Attr_Count; ++attrIter)
        {
            listBigRandRet.Add(listSurRand[attrIter]);
        }
        listBigRandRet.Sort();
        upgradeAttrTypes = listBigRandRet.ToArray();
        getNewSettledAttrByType();
    }
    /// <summary>
    /// Stops at the first slot with type 0.
    /// </summary>
    public void getNewSettledAttrByType()
    {
        for (int attrIter = 0; attrIter < Default_Attr_Count; ++attrIter)
        {
            if (upgradeAttrTypes[attrIter] == 0)
            {
                break;
            }
            upgradeAttrValue[attrIter] = getRandomValByAttrType(upgradeAttrTypes[attrIter]);
        }
    }

    /// <summary>
    /// curUpgradeCfg must already be set. Unity's int Random.Range excludes the upper bound, so the
    /// value is in [min, max - 1]; unknown codes and ranges not of length two give 0.
    /// </summary>
    public int getRandomValByAttrType(int attrT)
    {
        int retVal = 0;
        int[] rangeArray = null;
        switch (attrT)
        {
            case 2: rangeArray = curUpgradeCfg.att_max_hp; break;
            case 3: rangeArray = curUpgradeCfg.att_atk; break;
            case 4: rangeArray = curUpgradeCfg.att_def; break;
            case 5: rangeArray = curUpgradeCfg.att_matk; break;
            case 6: rangeArray = curUpgradeCfg.att_mdef; break;
            case 9: rangeArray = curUpgradeCfg.att_crit; break;
            case 10: rangeArray = curUpgradeCfg.att_crit_damage; break;
            case 7: rangeArray = curUpgradeCfg.att_nimble; break;
            case 8: rangeArray = curUpgradeCfg.att_lucky; break;
            default: break;
        }
        if (null != rangeArray && rangeArray.Length == 2)
        {
            retVal = UnityEngine.Random.Range(rangeArray[0], rangeArray[1]);
        }
        return retVal;
    }

    /// <summary>
    /// The shown index is mapped through curAttrSort onto the offer arrays.
    /// </summary>
    public bool selectAttr(int idx)
    {
        if (idx >= Default_Attr_Count) { return false; }
        curSelectedAttrIdx = idx;
        curSelectedAttrType = upgradeAttrTypes[curAttrSort[idx]];
        curSelectedAttrValue = upgradeAttrValue[curAttrSort[idx]];
        return true;
    }

    public bool getAttrByIdx(int idx, out int attT, out int attV)
    {
        attT = 0; attV = 0;
        if (idx >= Default_Attr_Count) { return false; }
        attT = upgradeAttrTypes[idx];
        attV = upgradeAttrValue[idx];
        return true;
    }

    /// <summary>
    /// curSelectedAttrType must be a pool code, since += on a missing key throws. Taking the pick
    /// advances lastUpgradeLevel by one and queues a FLUSH_UPGRADE_ATTR input so the player's stats
    /// update.
    /// </summary>
    public void addAttrValueByType()
    {
        if (attrValues.Count == 0) { resetAttrValues(); }
        attrValues[curSelectedAttrType] += curSelectedAttrValue;
        lastUpgradeLevel++;
        cleanUpgradeData();
        LogicInput logicInput = LogicInput.Create();
        logicInput.type = InputType.FLUSH_UPGRADE_ATTR;
        logicInput.elementId = LogicScene.Instance.self.id;
        LogicScene.Instance.newFrame.AddInput(logicInput);
    }
    /// <summary>
    /// 外部调用展示属性值
    /// </summary>
    /// <param name="attrId"></param>
    /// <returns></returns>
    public int getUpgradeAttrValue(int attrId)
    {
        // Returns 0 for codes with no value.
        int retVal = 0;
        attrValues.TryGetValue(attrId, out retVal);
        return retVal;
    }
    #endregion

    #region MiniMap
    /// <summary>
    /// Cached per map; the cache is looked up again whenever mapId changes, and an entry is created
    /// and appended the first time a map is seen.
    /// </summary>
    public MiniMapData MiniMapData
    {
        get
        {
            if (_cache == null || _cache.mapGroupID != mapId)
            {
                MiniMapData found = Array.Find(_miniMapData, (MiniMapData x) => { return x.mapGroupID == mapId; });
                if (found == null)
                {
                    found = new MiniMapData() { mapGroupID = mapId };
                    ArrayUtil.Add(ref _miniMapData, found);
                }
                _cache = found;
            }
            return _cache;
        }
    }
    /// <summary>
    /// With saveHome true, only the home map's entry survives; the cache is always reset so the
    /// next access looks up again.
    /// </summary>
    public void CleanMiniMapData(bool saveHome = true)
    {
        if (saveHome)
        {
            MiniMapData home = Array.Find(_miniMapData, (MiniMapData x) => { return x.mapGroupID == Cfgglobal.HOME_MAP_ID; });
            _miniMapData = Array.Empty<MiniMapData>();
            if (home != null)
            {
                ArrayUtil.Add(ref _miniMapData, home);
            }
        }
        else
        {
            _miniMapData = Array.Empty<MiniMapData>();
        }
        _cache = null;
    }
    /// <summary>
    /// Removes the first entry for that map and resets the cache.
    /// </summary>
    public void CleanMiniMapData(int id)
    {
        foreach (MiniMapData data in _miniMapData)
        {
            if (data.mapGroupID == id)
            {
                ArrayUtil.Remove(ref _miniMapData, data, false);
                _cache = null;
                return;
            }
        }
    }
    private void InitMiniMap()
    {
        _miniMapData = Array.Empty<MiniMapData>();
    }
    /// <summary>
    /// Drops the dead monster's markers from the current map's minimap, then shrinks the array by
    /// the number removed.
    /// </summary>
    private void OnMonsterDeadMiniMap(int id)
    {
        MiniMapData currMap = DplPlayer.Instance.MiniMapData;
        int removeCount = 0;
        int length = currMap.poss.Length;
        for (int i = 0; i < length; i++)
        {
            if (currMap.poss[i].id == id)
            {
                ArrayUtil.Remove(ref currMap.poss, i, true);
                removeCount++;
            }
        }
        if (removeCount > 0)
        {
            Array.Resize(ref currMap.poss, length - removeCount);
        }
    }
    #endregion

    #region map
    /// <summary>
    /// 线性地图路线, 如果是multimap中，则是相对于left的一条线
    /// </summary>
    public List<int> listMapRoute = new List<int>();
    /// <summary>
    /// Number of MAP_ROLE_LEVEL entries per level, used by MapIndexMax.
    /// </summary>
    public readonly int configBit = 4;// 配置使用的标记位长度
    /// <summary>
    /// 按照Enum MAP_KILL_MONSTER_TYPE的精灵王的数量
    /// </summary>
    public int[] arrKillMonsterNum = new int[3];
    /// <summary>
    /// Themes entered during the current run, each once; reset on leaving home and in EnterHome.
    /// </summary>
    public List<int> listPassedTheme = new List<int>();
    /// <summary>
    /// Endless pickups, sorted and capped at 16 by AddEndlessPickItem.
    /// </summary>
    public List<AbsItem> listEndlessPickItem = new List<AbsItem>(16);
    #endregion
    #region RogueLike
    /// <summary>
    /// Owned roguelike abilities, newest first; arrCurrPlayerPool holds the three on offer, with
    /// all zeros when none are pending.
    /// </summary>
    public List<int> listPlayerAbility = new List<int>();
    public int[] arrCurrPlayerPool = new int[3];

    /// <summary>
    /// Per role type: skill ability levels (1 or 2) and buff ids, filled by SetRoleAbility.
    /// </summary>
    public Dictionary<int, Dictionary<RogueSkillAbility, int>> dictRogueSkillLevel = new Dictionary<int, Dictionary<RogueSkillAbility, int>>();
    public Dictionary<int, List<int>> dictRogueBuff = new Dictionary<int, List<int>>();
    #endregion
    #region SackData
    /// <summary>
    /// Sack contents, with dictItem indexing both lists by instance id; every add and remove keeps
    /// the lists and the index in step.
    /// </summary>
    public List<AbsItem> listEquipment = new List<AbsItem>(INIT_COUNT);
    public List<AbsItem> listProp = new List<AbsItem>(INIT_COUNT);
    private Dictionary<int, AbsItem> dictItem = new Dictionary<int, AbsItem>(INIT_COUNT);
    /// <summary>
    /// Handling setting per equipment quality, 0 to 6.
    /// </summary>
    private DEEL_EQUIP[] dEEL_EQUIPs = new DEEL_EQUIP[QUALITY_COUNT];
    #endregion
    #region SacredData
    /// <summary>
    /// Owned sacred sids, with true meaning unlocked; IsPetUnlock and the pet sort read the flag.
    /// </summary>
    public Dictionary<int, bool> dictSacred = new Dictionary<int, bool>();
    public int[] arrEquipedSacred = new int[3];
    /// <summary>
    /// Pet level and experience keyed by sacred role, not sid.
    /// </summary>
    public Dictionary<int, int> dictPetLevel = new Dictionary<int, int>();
    public Dictionary<int, int> dictPetExp = new Dictionary<int, int>();
    public Dictionary<int, PetEnhance> petEnhance = new Dictionary<int, PetEnhance>();
    /// <summary>
    /// Unlock flag per sacred function index; FlushSacredFunction ignores functions past the end.
    /// </summary>
    public bool[] arrFuncUnlock = new bool[22];
    public List<int> listImmuneBuff = new List<int>();
    public List<int> listDestoryBuilding = new List<int>();
    /// <summary>
    /// Bonus per equip_type, summed from equipped weapon sacreds.
    /// </summary>
    public int[] arrSacredWeapon = new int[8];
    private List<int> listPetCfg = new List<int>();
    #endregion
    #region MiniMapData
    private MiniMapData[] _miniMapData;
    private MiniMapData _cache;
    #endregion


    /// <summary>
    /// Soul-tree equipment with the first epuipMemoryCount entries filled.
    /// </summary>
    public Equipment[] soulEquip = Array.Empty<Equipment>();
    public Cfgbuff[] soulAbility = Array.Empty<Cfgbuff>();
    /// <summary>
    /// Starts with one empty (0) entry, which the first UnlockMap fills; unLockPortal grows
    /// alongside it.
    /// </summary>
    public int[] unLockMap = new int[1];
    public int[] unLockPortal = Array.Empty<int>();
}
