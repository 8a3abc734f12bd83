/*
 * Keeps each player's achievement progress in memory and ties it to the achievement config table
 * and to Steam stats. Progress is stored as value records in a dictionary keyed by achievement id.
 * Every change reads a record, calls one of its update methods and stores the returned copy back.
 * A second map groups ids by a combined main/sub type key, so gameplay events can find the
 * achievements they may advance; after progress is added or replaced, reached records are pushed
 * to Steam and save is called on the AccountAnalysis and AccountAchievement singletons. Records
 * are written to and read from protobuf messages, and type-based lookups return ids only after
 * initTypeIndex has built the type map.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;


[Serializable]
class AchievementCustom : Singleton<AchievementCustom> {
    /// <summary>
    /// Keyed by achievement id. Records are value copies, so a change to a record read out of the
    /// map is lost unless it is stored back under the key, as the methods below do.
    /// </summary>
    [SerializeField]
    public Dictionary<int, AchievementData> playerAchievement = new Dictionary<int, AchievementData>();

    /// <summary>
    /// Maps a combined key from getTypeID to the config ids of that type, each id listed once. It
    /// stays empty until initTypeIndex runs, and while it is empty getAchieveIdByType returns null.
    /// </summary>
    public Dictionary<int,List<int>> typeIndex = new Dictionary<int, List<int>>();

    /// <summary>
    /// Packs both parts into one int: mainType 9 and subType 3 give 9003. The key splits back
    /// correctly only while subType stays in 0..999, because subType 1003 with mainType 8 also
    /// gives 9003.
    /// </summary>
    public int getTypeID(int mainType ,int subType) {
        return mainType*1000 + subType;
    }

    /// <summary>
    /// Reverses getTypeID with integer division and remainder, so 9003 gives (9, 3).
    /// </summary>
    public VInt2 getTypeByID(int typeId) {
        return new VInt2(typeId/1000,typeId%1000);
    }

    /// <summary>
    /// A linear scan that keeps typeIndex lists free of duplicate ids. An empty list returns false.
    /// </summary>
    public bool listContain(List<int> ints,int target) {
        for (int i = 0; i < ints.Count; i++) {
            if (ints[i] == target) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Empties both maps. Type lookups return null until initTypeIndex runs again.
    /// </summary>
    public void resetAchievement() {
        playerAchievement.Clear();
        typeIndex.Clear();
    }

    /// <summary>
    /// Indexes every config row, open or not. achievementCountByID adds new ids to this map only
    /// after it is non-empty.
    /// </summary>
    public void initTypeIndex() {

        // Clearing first makes a second call rebuild the map rather than merge into the old one.
        typeIndex.Clear();
        Cfgachievement[] arr = Cfgachievement.GetAll();

        for (int i = 0; i < arr.Length; i++) {
            int key = getTypeID(arr[i].maintype, arr[i].subtype);

            if (!typeIndex.ContainsKey(key)) {
                typeIndex.Add(key, new List<int>());
            }

            if (!listContain(typeIndex[key], arr[i].id)) {
                typeIndex[key].Add(arr[i].id);
            }
        }
    }

    /// <summary>
    /// Creates a record for each open config row. For a record that already exists, it refreshes
    /// the id, limit and Steam flag from config and keeps the count and the reached and got flags.
    /// DeserializeAchieveProto overwrites whole records, so running this after a load makes limits
    /// follow the current config. Stored records whose row is closed are left as they are.
    /// </summary>
    public void initAchievementHashMap() {
        Cfgachievement[] arrData = Cfgachievement.GetAll();
        for (int i = 0; i < arrData.Length; i++) {
            if (arrData[i].open > 0) {
                // default gives a zeroed record for an id that is not stored yet.
                AchievementData ach = playerAchievement.ContainsKey(arrData[i].id) ? playerAchievement[arrData[i].id] : default;
                ach.achieveID = arrData[i].id;
                ach.achieveLimit = arrData[i].targetlimit;
                ach.isSteamAchieve = !string.IsNullOrEmpty(arrData[i].steamachieveid);
                playerAchievement[arrData[i].id] = ach;
            }
        }
    }

    /// <summary>
    /// Decides whether an event target counts toward an achievement. A missing or closed config
    /// never matches, and an empty targetid list accepts any target. Example: targetid {3, 5}
    /// accepts 5 and rejects 4.
    /// </summary>
    public bool checkTargetIdOwned(int achId , int targetId) {
        Cfgachievement config = Cfgachievement.Get(achId);

        if (config == null || config.open <= 0) {
            return false;
        }

        int[] targetLimit = config.targetid;
        if (targetLimit.Length == 0) {
            return true;
        }else {
            for (int i = 0;i< targetLimit.Length; i++) {
                if (targetId == targetLimit[i]) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Stored ids without a config row are skipped, so a save may hold ids that config no longer
    /// has.
    /// </summary>
    public void checkAllSpecialAchievement() {
        // Loops over a copied list because the loop writes into playerAchievement, and changing a
        // Dictionary while enumerating it directly makes the enumerator throw.
        foreach (KeyValuePair<int, AchievementData> dic in new List<KeyValuePair<int, AchievementData>>(playerAchievement)) {
            // Finds the config by the record's stored achieveID, not by the dictionary key.
            Cfgachievement config = Cfgachievement.Get(dic.Value.achieveID);
            bool isSpecial = config != null && checkSpecialAchievement(config.maintype, config.subtype, config.targetid,config.targetlimit);
            // A special record is raised by its whole limit in one step, not by 1.
            if (isSpecial) {
                // The enumerator yields value-type copies, so the result of rise is written back
                // into the dictionary.
                playerAchievement[dic.Key] = dic.Value.rise(dic.Value.achieveLimit);
                if (config != null && config.steamachieveid != null) {
                    bool earned;
                    // GetAchievement returns whether the read worked and fills earned. Only after
                    // a successful read that shows the achievement is not yet earned does the code
                    // set it and upload with StoreStats, so repeated calls change nothing on
                    // Steam.
                    if(SteamUserStats.GetAchievement(config.steamachieveid, out earned)) {
                        if (!earned) {
                            UnityEngine.Debug.LogError("SteamAchieveID:" + config.steamachieveid);
                            SteamUserStats.SetAchievement(config.steamachieveid);
                            SteamUserStats.StoreStats();
                        }
                    }
                }
            }
        }
    }

    
    //检车是否是特殊类型成就
    public bool checkSpecialAchievement(int mainType, int subType , int[] prms , int count) {
        // Type 10/0 adds up the finished stories of each theme id in prms and compares the total
        // with count. Example: themes with 2 and 1 finished stories against count 3 return true.
        if (mainType == 10 && subType == 0) {
            int haveStoryCount = 0;
            for (int i = 0; i < prms.Length; i++) {
                haveStoryCount += SingletonDataPool<DplPlayer>.Instance.GetStoryFinishedCountByTheme(prms[i]);
            }
            return haveStoryCount >= count;
        } else if (mainType == 9 && subType == 3) {
            // Type 9/3 counts each listed id as its stack count when the item is in the sack, or
            // else as 1 when dictSacred marks it true. Example: one id held as a stack of 2 plus
            // one sacred id gives 3.
            int sackCount = 0;
            for(int i = 0; i < prms.Length; i++) {
                AbsItem tempItem = SingletonDataPool<DplPlayer>.Instance.GetSackItem(prms[i]);
                if (tempItem != null) {
                    sackCount += tempItem.count;
                } else {
                    bool isSacred = false;
                    SingletonDataPool<DplPlayer>.Instance.dictSacred.TryGetValue(prms[i], out isSacred);
                    if (isSacred) {
                        sackCount++;
                    }
                }
            }
            return sackCount >= count;
        } 
        // Any other type pair is not special.
        return false;
    }

    /// <summary>
    /// The result of rise(1) is written back too, so entries at their limit become reached.
    /// </summary>
    public void checkAllAchievement() {
        // Loops over a snapshot copy so the write-back inside the loop does not break enumeration.
        // Every record whose count is at or above its limit is raised by 1 on each run.
        foreach(KeyValuePair<int, AchievementData> dic in new List<KeyValuePair<int, AchievementData>>(playerAchievement)) {
            if (dic.Value.achieveCount >= dic.Value.achieveLimit) {
                playerAchievement[dic.Key] = dic.Value.rise(1);

                Cfgachievement config = Cfgachievement.Get(dic.Value.achieveID);
                if (config != null && config.steamachieveid != null) {
                    bool earned;
                    if (SteamUserStats.GetAchievement(config.steamachieveid, out earned)) {
                        if (!earned) {
                            UnityEngine.Debug.LogError("SteamAchieveID:" + config.steamachieveid);
                            SteamUserStats.SetAchievement(config.steamachieveid);
                            SteamUserStats.StoreStats();
                        }
                    } 
                }
            }
        }
    }

    /// <summary>
    /// Checks one extra condition by id. Id 0 needs the map level read with argument 0 to be at
    /// least conVal. Id 1 needs MapMgr to report that the player is not injured. Any other id
    /// passes.
    /// </summary>
    public static bool checkCompcatedCondition(int conId,int conVal) {
        switch(conId) {
            case 0:
                return SingletonDataPool<DplPlayer>.Instance.GetMapLevel(0) >= conVal;
            case 1:
                return !Singleton<MapMgr>.Instance.isPlayerInjured;
        }
        return true;
    }

    public static bool checkCompcatedAchievement(int achId) { 
        // Returns false in any state other than World, before config is read.
        if(Singleton<StateManager>.Instance.currStateType != StateType.World) {
            return false;
        } 

        Cfgachievement config = Cfgachievement.Get(achId);      

        // Conditions apply only when pc is non-empty and pcval has the same length; otherwise the
        // result is true. Each pc entry is paired with the pcval entry at the same index, and all
        // of them must hold.
        if(config.pc != null && config.pc.Length > 0 && config.pcval != null && config.pc.Length == config.pcval.Length) {
            for(int i = 0;i< config.pc.Length; i++) {
                if (!checkCompcatedCondition(config.pc[i], config.pcval[i])) {
                    return false;
                }
            }
        }
        return true;
    }

    //传入成就id 以及想要增加的值
    public void achievementCountByID(int achID,int riseVal,bool isAdd = true) {

        // First progress for an id not yet stored. The record starts with a count of riseVal and
        // the configured limit, and it is added to the type index only if the index has already been
        // built.
        if (!playerAchievement.ContainsKey(achID)) {
            Cfgachievement config = Cfgachievement.Get(achID);
            if (config == null || config.open <= 0) {
                return;
            }

            AchievementData ach = default;
            ach.isSteamAchieve = !string.IsNullOrEmpty(config.steamachieveid);
            ach.achieveID = achID;
            ach.achieveLimit = config.targetlimit;
            ach.hasReached = false;
            // riseVal becomes the starting count whether isAdd is true or false.
            ach.achieveCount = riseVal;

            playerAchievement.Add(achID , ach);

            int key = getTypeID(config.maintype , config.subtype);

            // When the map has not been built yet, nothing is lost, because initTypeIndex reads
            // every config row anyway.
            if(typeIndex != null && typeIndex.Count > 0) {
                if (!typeIndex.ContainsKey(key)) {
                    typeIndex.Add(key, new List<int>());
                }

                if (!listContain(typeIndex[key],config.id)) {
                    typeIndex[key].Add(config.id);
                }
            }
            // A new record may start at or above its limit, so records are rechecked here. The
            // check walks every stored record, not only achID.
            checkAllAchievement();
        } else {
            // Records that are already reached or rewarded take no more progress.
            if (playerAchievement[achID].hasGot || playerAchievement[achID].hasReached) {
                return;
            }

            // isAdd chooses rise to add to the count or replace to set it; onAchieveReplace is the
            // caller that passes false.
            if (isAdd) {
                playerAchievement[achID] = playerAchievement[achID].rise(riseVal);
            } else {
                playerAchievement[achID] = playerAchievement[achID].replace(riseVal);
            }
        }

        // Runs after both branches, so a record that is reached now, or was reached by the
        // recheck, is reported to Steam.
        if (playerAchievement[achID].hasReached) {
            Cfgachievement config = Cfgachievement.Get(achID);
            if (config != null && config.steamachieveid != null) {
                bool earned;
                if (SteamUserStats.GetAchievement(config.steamachieveid, out earned)) {
                    if (!earned) {
                        UnityEngine.Debug.LogError("SteamAchieveID:" + config.steamachieveid);
                        SteamUserStats.SetAchievement(config.steamachieveid);
                        SteamUserStats.StoreStats();
                    }
                }
            }
        }
        // Both saves run after every update that gets past the early returns.
        Singleton<AccountAnalysis>.Instance.save(null);
        Singleton<AccountAchievement>.Instance.save(null);
    }

    //存储proto数据 

    public playerAchieve SerializeAchieveProto() {
        // Copies each record into the protobuf map under its dictionary key.
        playerAchieve achData = new playerAchieve();

        foreach (KeyValuePair<int, AchievementData> dic in playerAchievement) {
            achieve single = new achieve();
            single.AchieveID = dic.Value.achieveID;
            single.AchieveCount = dic.Value.achieveCount;
            single.SteamAchieve = dic.Value.isSteamAchieve;
            single.AchieveLimit = dic.Value.achieveLimit;
            single.HasGot = dic.Value.hasGot;
            single.HasReached = dic.Value.hasReached;
            achData.Achieves.Add(dic.Key, single);
        }

        return achData;
    }

    public void DeserializeAchieveProto(playerAchieve data) {
        // Merges rather than replaces. Loaded keys overwrite whole records, and stored ids missing
        // from data stay, so call resetAchievement first for a clean load.
        foreach (KeyValuePair<int, achieve> dic in data.Achieves) {
            AchievementData single = default;
            single.achieveID = dic.Value.AchieveID;
            single.achieveCount = dic.Value.AchieveCount;
            single.isSteamAchieve = dic.Value.SteamAchieve;
            single.achieveLimit = dic.Value.AchieveLimit;
            single.hasReached = dic.Value.HasReached;
            single.hasGot = dic.Value.HasGot;
            if (playerAchievement.ContainsKey(dic.Key)) {
                playerAchievement[dic.Key] = single;
            } else {
                playerAchievement.Add(dic.Key, single);
            }
        }
    }


    /// <summary>
    /// Returns null both before initTypeIndex has run and for an unknown type. ToArray returns a
    /// new array, so callers loop over a snapshot.
    /// </summary>
    public int[] getAchieveIdByType(int mainType , int subType) {
        if(typeIndex == null || typeIndex.Count == 0) {
            return null;
        }

        List<int> achieveIds;

        if(typeIndex.TryGetValue(getTypeID(mainType,subType) , out achieveIds)) {
            return achieveIds.ToArray();
        }

        return null;
    }

    /// <summary>
    /// For stored ids, achievementCountByID does not check the config again, so this guard is what
    /// stops progress on records whose row has since been closed. riseVal defaults to 1.
    /// </summary>
    public void onAchieveAdd(int achId , int riseVal = 1) {
        if(Cfgachievement.Get(achId) == null || Cfgachievement.Get(achId).open <= 0) {
            return;
        }
        achievementCountByID(achId, riseVal);
    }

    /// <summary>
    /// Same guard as onAchieveAdd, but newVal is set as the count through replace.
    /// </summary>
    public void onAchieveReplace(int achId, int newVal = 1) {
        if (Cfgachievement.Get(achId) == null || Cfgachievement.Get(achId).open <= 0) {
            return;
        }
        achievementCountByID(achId, newVal,false);
    }

    /// <summary>
    /// Ignores unknown ids. The copy returned by reward is stored back.
    /// </summary>
    public void onAchieveReward(int achId) {
        if (!playerAchievement.ContainsKey(achId)) {
            return;
        }
        playerAchievement[achId] = playerAchievement[achId].reward();
    }

    /// <summary>
    /// Advances only records that are stored, not yet reached, and whose target list accepts
    /// targetID. Ids with no record get nothing here, so records must already exist, for example
    /// from initAchievementHashMap.
    /// </summary>
    public void checkAchievementAnalysisAdd(int mainType, int subType , int targetID , int riseVal = 1) {
        int[] achArr = getAchieveIdByType(mainType, subType);
        if (achArr == null || achArr.Length == 0) {
            return;
        }

        for (int i = 0; i < achArr.Length; i++) {
            if (playerAchievement.ContainsKey(achArr[i]) && !playerAchievement[achArr[i]].hasReached && checkTargetIdOwned(achArr[i], targetID)) {
                onAchieveAdd(achArr[i],riseVal);
            }
        }
    }

    /// <summary>
    /// Uses the same filter as checkAchievementAnalysisAdd, but riseVal is set as the new count
    /// instead of added.
    /// </summary>
    public void checkAchievementAnalysisReplace(int mainType , int subType , int targetID , int riseVal = 1) {
        int[] achArr = getAchieveIdByType(mainType, subType);
        if (achArr == null || achArr.Length == 0) {
            return;
        }

        for(int i = 0;i < achArr.Length; i++) {
            if (playerAchievement.ContainsKey(achArr[i]) && !playerAchievement[achArr[i]].hasReached && checkTargetIdOwned(achArr[i], targetID)) {
                onAchieveReplace(achArr[i], riseVal);
            }
        }
    }

    /// <summary>
    /// Looks only at hasReached; hasGot plays no part.
    /// </summary>
    public bool getAchievementFinishedById (int id) {
        if(playerAchievement.ContainsKey(id) && playerAchievement[id].hasReached ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns 2 when id 68 is reached, otherwise 1 when id 67 is, otherwise 0. Id 68 is tested
    /// first, so it wins when both are reached.
    /// </summary>
    public int getFinalEventFinished() {
        if(getAchievementFinishedById(68)) {
            return 2;
        }

        if (getAchievementFinishedById(67)) {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// A non-negative id that is stored logs only that record; the default -1, or an unknown id,
    /// logs every record.
    /// </summary>
    public void logAllAchievement(int achid = -1) {
        if(achid >= 0 && playerAchievement.ContainsKey(achid)) {
            UnityEngine.Debug.LogWarning(string.Format("achId:{0}   achLimit:{1}  achCount:{2}", playerAchievement[achid].achieveID, playerAchievement[achid].achieveLimit, playerAchievement[achid].achieveCount));
            return;
        }

        foreach (KeyValuePair<int,AchievementData> dic in playerAchievement) {
            UnityEngine.Debug.LogWarning(string.Format("achId:{0}   achLimit:{1}  achCount:{2}", dic.Value.achieveID,dic.Value.achieveLimit,dic.Value.achieveCount));
        }
    }
}

/// <summary>
/// Holds play counters and keyed tallies as public fields. Each dictionary pairs a key, such as an
/// id, level or type, with a count, as its note says.
/// </summary>
[Serializable]
public class AnalysisBaseData {

    #region BaseData

    [SerializeField]
    public int riposteCount;//>反击次数 (拿到盾触发的完美格挡)
    [SerializeField]
    public int maxComboCount;//最高连击数
    [SerializeField]
    public int talentResetCount;//天赋重置次数
    [SerializeField]
    public int clientRunningSec;//客户端运行秒数
    [SerializeField]
    public int enchanceSucCount;//强化次数
    [SerializeField]
    public int enchanceFailCount;// 失败次数
    [SerializeField]
    public int enchanceCost;//强化费用(拆解获得 + 强化专用代币)
    [SerializeField]
    public int breakEquipCount;//拆解次数
    [SerializeField]
    public int totalCoin;//种类数
    [SerializeField]
    public int totalCoinCost;//高阶代币的总获取量
    [SerializeField]
    public int totalSoul;//魂   (低阶代币总量)
    [SerializeField]
    public int totalSoulCost;//基础灵魂 (花费)
    [SerializeField]
    public int deadCount;


    #region multiple

    [SerializeField]
    public Dictionary<int, int> killMonsters = new Dictionary<int, int>();//击杀怪物字典 id_count
    [SerializeField]
    public Dictionary<int, int> killMonstersType = new Dictionary<int, int>();//击杀怪物字典 mainType_count
    [SerializeField]
    public Dictionary<int, int> killSkills = new Dictionary<int, int>();//> 击杀技能字典击杀技能字典 id_count
    [SerializeField]
    public Dictionary<int, int> killWeapons = new Dictionary<int, int>();//> 击杀武器字典 id - count
    [SerializeField]
    public Dictionary<int, int> useSkills = new Dictionary<int, int>();//技能使用字典 id_count
    [SerializeField]
    public Dictionary<int, int> talentHighestLevel = new Dictionary<int, int>();//天赋最高等级 talentId_cout
    [SerializeField]
    public Dictionary<int, int> dtypeTalentCount = new Dictionary<int, int>();//破壶天赋种类 talentId_count
    [SerializeField]
    public Dictionary<int, int> mapCount = new Dictionary<int, int>();//> 地图经过字典 id_count
    [SerializeField]
    public Dictionary<int, int> themeCount = new Dictionary<int, int>();//主题经过字典 id_count
    [SerializeField]
    public Dictionary<int, int> hardCount = new Dictionary<int, int>();//难度经过字典 id_count
    [SerializeField]
    public Dictionary<int, int> equipLevelGot = new Dictionary<int, int>();//获取装备阶级字典 level_count
    [SerializeField]
    public Dictionary<int, int> itemIDGot = new Dictionary<int, int>();//> 获取装备id字典 id_count
    [SerializeField]
    public Dictionary<int, int> equipTypeGot = new Dictionary<int, int>();//获取装备种类字典 type_count
    [SerializeField]
    public Dictionary<int, int> eventFinished = new Dictionary<int, int>();//> 完成事件字典 id_count
    [SerializeField]
    public Dictionary<int, int> interactiveMapEleId = new Dictionary<int, int>();//交互地块 id_count
    [SerializeField]
    public Dictionary<int, int> killerCountTrap = new Dictionary<int, int>();//遇敌陷阱 id_count
    [SerializeField]
    public Dictionary<int, int> killerCountMonster = new Dictionary<int, int>();//遇敌怪物 id_count

    #endregion

    #endregion
}
