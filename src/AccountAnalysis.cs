/*
 * Keeps per-account gameplay statistics in one AnalysisBaseData object, stores that object as a
 * BinaryFormatter file in a folder named after the current Steam user, and forwards each recorded
 * change to the AchievementCustom singleton. Gameplay code calls the on... event methods. Each one
 * creates any null dictionary it needs, updates a counter through the shared onAnalysisAdd,
 * onAnalysisRise or onAnalysisFall helpers, and then reports either an increment
 * (checkAchievementAnalysisAdd) or an absolute value (checkAchievementAnalysisReplace). init loads
 * the file once. None of the event methods write to disk, so changes persist only when save is
 * called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using ThinkingAnalytics;
using UnityEngine;
using UnityEngine.Serialization;

public class AccountAnalysis : Singleton<AccountAnalysis>
{
    #region --字段--
    /// <summary>
    /// Only the file name; getPath places it inside the per-user folder.
    /// </summary>
    public string fileName = "analysis.gd";//存档文件名
    /// <summary>
    /// The whole record that is serialized; a successful load replaces this reference with the
    /// deserialized object.
    /// </summary>
    [SerializeField] public AnalysisBaseData analysisData = new AnalysisBaseData();
    /// <summary>
    /// Set while save is writing, so a second save started during that time returns false instead
    /// of opening the same file.
    /// </summary>
    private bool writeFileLock = false;

    /// <summary>
    /// Start of the interval not yet added to clientRunningSec; it stays at its default value until
    /// onClientRunning first runs.
    /// </summary>
    public DateTime launchTime;//游戏次数开始计算的时间
    #endregion

    #region --存放目录、存读档、初始化--
    /// <summary>
    /// Builds the save path by appending the Steam ID string directly to FileUtils.WritablePath and
    /// creates that folder if it is absent, so every caller, including deleteAnalysisFile, may
    /// create the directory as a side effect.
    /// </summary>
    public string getPath()
    {
        // 获取当前SteamID
        CSteamID steamID = SteamUser.GetSteamID();
        string userId = steamID.ToString();
        if (userId == null)
        {
            userId = "defaultUser";
        }
        
        // 目标文件夹路径
        string userFolderPath = FileUtils.WritablePath + userId;

        // 检查文件夹是否存在，不存在则创建
        if (!Directory.Exists(userFolderPath))
        {
            Directory.CreateDirectory(userFolderPath);
            Debug.Log($"Folder created at {userFolderPath}");
        }
        
        // 拼接完整的存档文件路径
        return $"{userFolderPath}/{fileName}";
    }
    /// <summary>
    /// 删除存放的本地文件，
    /// 会导致本地所有AnalysisBaseData数据丢失
    /// </summary>
    public void deleteAnalysisFile()
    {
        var path = getPath();
        if(File.Exists(path))
            File.Delete(path);
    }
    /// <summary>
    /// Returns false without writing when there is no data or another save is in progress;
    /// otherwise it overwrites the file with the serialized analysisData and returns true.
    /// </summary>
    public bool save(BoolCallback onComplete = null)
    {
        if (analysisData == null) return false;
        
        if (writeFileLock) { return false; }
        writeFileLock = true;
        
        string path = getPath();
        IFormatter fmtter = new BinaryFormatter();
        // File.Create truncates any existing file, so the previous contents are gone as soon as
        // writing starts.
        FileStream vStream = File.Create(path);
        fmtter.Serialize(vStream, analysisData);
        vStream.Close();

        // The callback reports only whether the file exists after writing, and it runs before the
        // lock is released.
        if (onComplete != null) onComplete.Invoke(File.Exists(path));

        writeFileLock = false;
        return true;
    }
    /// <summary>
    /// Reads the save file into analysisData. A missing file is created empty and reported as
    /// false. An existing file is deserialized unless it is empty; on a read error it is recreated
    /// empty and the error is tracked, leaving analysisData unchanged, and the callback still gets
    /// true.
    /// </summary>
    public void load(BoolCallback onComplete=null)
    {
        string path = getPath();
        if (File.Exists(path))
        {
            IFormatter fmtter = new BinaryFormatter();
            // Deserialization resolves type names through BaseSave.SaveDataBinder.
            fmtter.Binder = new BaseSave.SaveDataBinder();
            FileStream vStream = File.Open(path, FileMode.Open);
            
            // An empty file, as produced by the recovery branches and the else branch below, is
            // skipped and leaves analysisData at its current value.
            if (vStream.Length != 0)
            {
                try
                {
                    // If the stored object is not an AnalysisBaseData, the cast throws and the
                    // general catch below handles it like a corrupt file.
                    analysisData = (AnalysisBaseData)(fmtter.Deserialize(vStream));
                    vStream.Close();
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    // 捕获序列化异常并记录
                    Debug.LogError($"二进制文件损坏：{ex.Message}");
                    // 关闭当前流，防止文件被占用
                    vStream.Close();
                    // 删除原有的损坏文件
                    File.Delete(path);
                    // 创建一个新的空文件
                    File.Create(path).Dispose();
                    // The exception object itself is sent as the tracked event's property.
                    var ThinkingEventProperties = new Dictionary<string, object>
                    {
                        { "error_data",ex }
                    };
                    ThinkingAnalyticsAPI.Track("ACCOUNT_ANALYSIS_FILE_ERROR", ThinkingEventProperties, DateTime.Now, TimeZoneInfo.Utc);
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    // 捕获文件未找到异常
                    Debug.LogError($"文件未找到：{ex.Message}");
                    // 文件未找到，创建一个新的空文件
                    File.Create(path).Dispose();
                    var ThinkingEventProperties = new Dictionary<string, object>
                    {
                        { "error_data",ex }
                    };
                    ThinkingAnalyticsAPI.Track("ACCOUNT_ANALYSIS_FILE_ERROR", ThinkingEventProperties, DateTime.Now, TimeZoneInfo.Utc);
                }
                catch (Exception ex)
                {
                    // 捕获其他异常并记录
                    Debug.LogError($"其他异常：{ex.Message}");
                    // 关闭当前流，防止文件被占用
                    vStream.Close();
                    // 删除原有的损坏文件
                    File.Delete(path);
                    // 创建一个新的空文件
                    File.Create(path).Dispose();
                    var ThinkingEventProperties = new Dictionary<string, object>
                    {
                        { "error_data",ex }
                    };
                    ThinkingAnalyticsAPI.Track("ACCOUNT_ANALYSIS_FILE_ERROR", ThinkingEventProperties, DateTime.Now, TimeZoneInfo.Utc);
                }
            }
            // Closes the stream on every path, including the empty-file case that skipped the try
            // block.
            vStream.Close();
            
            // true only means a file existed, even if it was empty or had to be replaced.
            if (onComplete != null) onComplete.Invoke(true);
        }
        else
        {
            //本地没有存档，创建一个新的
            File.Create(path).Dispose();
            if (onComplete != null) onComplete.Invoke(false);
        }
    }
    /// <summary>
    /// Loads without a callback, so the caller cannot tell whether a file existed.
    /// </summary>
    public void init()
    {
        load();
    }
    #endregion

    #region --操作逻辑--
    /// <summary>
    /// 添加/减少 分析记录的值
    /// </summary>
    /// <param name="targetId"></param>
    /// <param name="riseVal"></param>
    /// <param name="anaDict"></param>
    public int onAnalysisAdd(int targetId, int riseVal, ref Dictionary<int, int> anaDict, bool addIfNull = false)
    {
        // Example: with {5: 3}, a call with (5, 2) makes the value 5 and returns 5. A negative
        // riseVal lowers the value. With addIfNull, a missing key is inserted with riseVal as its
        // starting value.
        if (anaDict.ContainsKey(targetId))
            anaDict[targetId] += riseVal;
        else if (addIfNull)
            anaDict.Add(targetId, riseVal);

        // Reads the key back, so a missing key with addIfNull false throws KeyNotFoundException
        // here. Every dictionary call in this class passes true after making sure the dictionary
        // is not null.
        return anaDict[targetId];
    }
    /// <summary>
    /// 添加/减少 分析记录的值
    /// </summary>
    /// <param name="riseVal"></param>
    /// <param name="anaCount"></param>
    public int onAnalysisAdd(int riseVal, ref int anaCount)
    {
        // Works directly on the referenced field, so passing an analysisData counter updates the
        // stored total and returns the new value.
        anaCount += riseVal;
        return anaCount;
    }
    /// <summary>
    /// 提升/插入 记录的最高值
    /// </summary>
    /// <param name="targetId"></param>
    /// <param name="newVal"></param>
    /// <param name="anaDict"></param>
    public int onAnalysisRise(int targetId, int newVal, ref Dictionary<int, int> anaDict, bool addIfNull = false)
    {
        if (anaDict.ContainsKey(targetId))
        {
            // Keeps the maximum: a stored 10 with newVal 8 stays 10 and returns 10, while newVal
            // 12 replaces it. With addIfNull, a missing key is inserted as newVal whatever its
            // size.
            if (newVal > anaDict[targetId])
                anaDict[targetId] = newVal;
        }
        else if (addIfNull)
            anaDict.Add(targetId, newVal);

        // Same lookup rule as onAnalysisAdd: a missing key without addIfNull throws here.
        return anaDict[targetId];
    }
    /// <summary>
    /// 提升/插入 记录的最高值
    /// </summary>
    /// <param name="newVal"></param>
    /// <param name="anaVal"></param>
    public int onAnalysisRise(int newVal, ref int anaVal)
    {
        // The returned value equals newVal only when newVal set a new record or tied the old one;
        // callers below rely on this to detect a new best.
        if (newVal > anaVal)
            anaVal = newVal;

        return anaVal;
    }
    /// <summary>
    /// 提升/插入 记录的最低值
    /// </summary>
    /// <param name="targetId"></param>
    /// <param name="newVal"></param>
    /// <param name="anaDict"></param>
    public int onAnalysisFall(int targetId, int newVal, ref Dictionary<int, int> anaDict, bool addIfNull = false)
    {
        if (anaDict.ContainsKey(targetId))
        {
            // Keeps the minimum: a stored 10 with newVal 8 becomes 8, while newVal 12 leaves 10.
            if (newVal < anaDict[targetId])
                anaDict[targetId] = newVal;
        }
        else if (addIfNull)
            anaDict.Add(targetId, newVal);

        return anaDict[targetId];
    }
    /// <summary>
    /// 提升/插入 记录的最低值
    /// </summary>
    /// <param name="newVal"></param>
    /// <param name="anaVal"></param>
    public int onAnalysisFall(int newVal, ref int anaVal)
    {
        if (newVal < anaVal)
            anaVal = newVal;

        return anaVal;
    }

    /// <summary>
    /// Counts one kill in four dictionaries, by enemy ID, enemy type, weapon sub_type and skill
    /// check_group. Each increment is reported to achievements right after its own counter changes.
    /// </summary>
    public void onEnemyKilling(int enemyId, int enemyType, int killSkill, int killWeapon)
    {
        // The helpers index into these dictionaries, so each one that is null is created first.
        if (analysisData.killMonsters == null)
            analysisData.killMonsters = new Dictionary<int, int>();
        if (analysisData.killMonstersType == null)
            analysisData.killMonstersType = new Dictionary<int, int>();
        if (analysisData.killWeapons == null)
            analysisData.killWeapons = new Dictionary<int, int>();
        if (analysisData.killSkills == null)
            analysisData.killSkills = new Dictionary<int, int>();

        onAnalysisAdd(enemyId, 1, ref analysisData.killMonsters, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(0,0,enemyId, 1);
        onAnalysisAdd(enemyType, 1, ref analysisData.killMonstersType, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(0,1,enemyType, 1);
        // A killSkill without a config entry sends both its group and its sub_type to bucket 999
        // instead of dereferencing null.
        int weaponChkType = (Cfgskill.Get(killSkill) == null) ? 999 : Cfgskill.Get(killSkill).check_group;
        int weaponType = (Cfgskill.Get(killSkill) == null) ? 999 : Cfgskill.Get(killSkill).sub_type;
        onAnalysisAdd(weaponType, 1, ref analysisData.killWeapons, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(0,3,weaponType, 1);
        onAnalysisAdd(weaponChkType, 1, ref analysisData.killSkills, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(0,2,weaponChkType, 1);
    }
    public void onRiposteSuc()
    {
        onAnalysisAdd(1, ref analysisData.riposteCount);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(1, 0, 0, 1);
    }
    public void onMaxComboCount(int comboCount)
    {
        // Example: with a stored max of 20, combo 25 returns 25 and is reported; combo 15 returns
        // 20 and nothing is reported; combo 20 ties and reports 20 again.
        var maxCombo = onAnalysisRise(comboCount, ref analysisData.maxComboCount);
        if (maxCombo == comboCount)
        {
            Singleton<AchievementCustom>.Instance.checkAchievementAnalysisReplace(2, 0, 0, maxCombo);
        }
    }
    public void onSkillUsing(int skillId)
    {
        if (analysisData.useSkills == null)
            analysisData.useSkills = new Dictionary<int, int>();
        onAnalysisAdd(skillId, 1, ref analysisData.useSkills, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(3,0,skillId,1);
    }
    
    public void onTalentSet(int talentId, int newVal)
    {
        if (analysisData.talentHighestLevel == null)
            analysisData.talentHighestLevel = new Dictionary<int, int>();
        // The dictionary keeps the highest level seen, but the achievement check receives newVal
        // itself, which can be below the stored highest.
        onAnalysisRise(talentId, newVal, ref analysisData.talentHighestLevel, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisReplace(4,0,talentId,newVal);
    }
    public void onTalentCombine(Dictionary<int, int> dtypecount)
    {
        if (analysisData.dtypeTalentCount == null)
            analysisData.dtypeTalentCount = new Dictionary<int, int>();
        foreach (var kvp in dtypecount)
        {
            // A type is written and reported only when it is new or its count beats the stored
            // one, so lower counts from a later combination are ignored. The indexer assignment
            // inserts missing keys.
            if (!analysisData.dtypeTalentCount.ContainsKey(kvp.Key) || analysisData.dtypeTalentCount[kvp.Key] < kvp.Value)
            {
                analysisData.dtypeTalentCount[kvp.Key] = kvp.Value;
                Singleton<AchievementCustom>.Instance.checkAchievementAnalysisReplace(4,1,kvp.Key,analysisData.dtypeTalentCount[kvp.Key]);
            }
        }
    }
    public void onTalenReset()
    {
        onAnalysisAdd(1, ref analysisData.talentResetCount);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(4,2,0,1);
    }

    /// <summary>
    /// Adds the whole seconds elapsed since launchTime, then restarts the interval at now. Repeated
    /// calls therefore accumulate play time, and the very first call only starts the timer.
    /// </summary>
    public void onClientRunning()
    {
        if (launchTime == default(DateTime))
        {
            launchTime = DateTime.Now;
        }
        
        int seconds = 0;
        // Example: 90.7 seconds since the last call adds 90. Because launchTime is reset to now,
        // the leftover 0.7 seconds is not carried into the next interval.
        seconds = Mathf.FloorToInt((float)(DateTime.Now - launchTime).TotalSeconds);
        analysisData.clientRunningSec += seconds;
        launchTime = DateTime.Now;
        // Reports the running total, not the increment.
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisReplace(5,0,0,analysisData.clientRunningSec);
    }
    /// <summary>
    /// Counts a map visit by ID, theme and difficulty; all three counters update before any
    /// achievement is checked.
    /// </summary>
    public void onEnterNewMap(int mapId, int mapTheme, int mapHard)
    {
        if (analysisData.mapCount == null)
            analysisData.mapCount = new Dictionary<int, int>();
        if (analysisData.themeCount == null)
            analysisData.themeCount = new Dictionary<int, int>();
        if (analysisData.hardCount == null)
            analysisData.hardCount = new Dictionary<int, int>();
        onAnalysisAdd(mapId, 1, ref analysisData.mapCount, true);
        onAnalysisAdd(mapTheme, 1, ref analysisData.themeCount, true);
        onAnalysisAdd(mapHard, 1, ref analysisData.hardCount, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(6,1,mapTheme, 1);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(6,2,mapHard, 1);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(6,0,mapId, 1);
    }
    public void onEnchanceFinish(int cost)
    {
        // Each finished enhancement adds one to the success count and adds cost to the running
        // total, and the achievement checks receive the same two increments.
        onAnalysisAdd(1, ref analysisData.enchanceSucCount);
        onAnalysisAdd(cost, ref analysisData.enchanceCost);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(7,1,0,cost);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(7,0,0,1);
    }
    public void onBreakingEquipment(int breakNum)
    {
        // breakNum is added as given, so several items broken at once are counted in one call.
        onAnalysisAdd(breakNum, ref analysisData.breakEquipCount);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(8,0,0,breakNum);
    }
    /// <summary>
    /// 获取货币——金币的统计
    /// </summary>
    /// 为避免各种修改bug导致的数据丢失，会先获取该次操作后的总数，以避免统计进入修改流程
    /// <param name="coin"></param>
    public void onGetCoin(int coin)
    {
        // Zero and negative amounts return early, so totalCoin only grows; spending is recorded
        // separately by onCostCoin.
        if(coin<=0) return;
        
        onAnalysisAdd(coin, ref analysisData.totalCoin);
        if(coin>0)Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(9, 0, 0, coin);
    }
    public void onCostCoin(int cost)
    {
        // Same guard as onGetCoin: only positive spending is added to totalCoinCost.
        if(cost<=0) return;
                
        onAnalysisAdd(cost, ref analysisData.totalCoinCost);
        if(cost>0)Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(9, 4, 0, cost);
    }
    public void onGetSoul(int soul)
    {
        if(soul<=0) return;
        
        onAnalysisAdd(soul, ref analysisData.totalSoul);
        if(soul>0)Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(9, 1, 0, soul);
    }
    public void onCostSoul(int cost)
    {
        if(cost<=0) return;
                
        onAnalysisAdd(cost, ref analysisData.totalSoulCost);
        if(cost>0)Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(9, 5, 0, cost);
    }
    public void onGetItem(int itemId)
    {
        if (analysisData.itemIDGot == null)
            analysisData.itemIDGot = new Dictionary<int, int>();
        // Counts how many times each item ID was obtained.
        onAnalysisAdd(itemId, 1, ref analysisData.itemIDGot, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(9,3,itemId, 1);
    }
    public void onGetEquipment(int equipID, int equipType, int equipLevel)
    {
        if (analysisData.equipTypeGot == null)
            analysisData.equipTypeGot = new Dictionary<int, int>();
        if (analysisData.equipLevelGot == null)
            analysisData.equipLevelGot = new Dictionary<int, int>();

        // Equipment is counted by type and level, not by ID. The ID only goes to the achievement
        // check, through the same (9, 3) counter that onGetItem uses for item IDs.
        onAnalysisAdd(equipType, 1, ref analysisData.equipTypeGot, true);
        onAnalysisAdd(equipLevel, 1, ref analysisData.equipLevelGot, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(9,3,equipID, 1);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(9,2,equipLevel, 1);
    }
    /// <summary>
    /// 统计完成事件，主要用于珍宝商获取任务信息的
    /// </summary>
    /// <param name="achId">用于统计完整事件成就</param>
    /// <param name="theme">不同主题事件统计</param>
    /// <param name="eventCount">该主题的事件完成的数量（包含本次的完成）</param>
    public void onFinishEvent(int achId, int theme, int eventCount)
    {
        if (analysisData.eventFinished == null)
            analysisData.eventFinished = new Dictionary<int, int>();
        // eventCount is already the theme's total including this event, so it is stored as a
        // maximum rather than added; a repeated or smaller count leaves the stored value
        // unchanged.
        var eventFinishCount = onAnalysisRise(theme, eventCount, ref analysisData.eventFinished, true);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisReplace(10, 0, theme, eventFinishCount);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisReplace(10, 2, achId, 1);
        // The sum over all themes is recomputed only when the stored value became eventCount.
        // Example: with {1: 3, 2: 5}, theme 1 with eventCount 4 stores 4 and reports a total of 9.
        if (eventFinishCount == eventCount)
        {
            int totalCount = 0;
            foreach (var kvp in analysisData.eventFinished)
            {
                totalCount += kvp.Value;
            }
            Singleton<AchievementCustom>.Instance.checkAchievementAnalysisReplace(10, 1, 0, totalCount);
        }
    }

    public void onIterractive(int iEleType, int iEleID)
    {
        if (analysisData.interactiveMapEleId == null)
            analysisData.interactiveMapEleId = new Dictionary<int, int>();
        // Every interaction is counted by element ID whatever its type; only the achievement
        // routing depends on the type.
        onAnalysisAdd(iEleID, 1, ref analysisData.interactiveMapEleId, true);
        // Monster elements feed one counter, while any other type feeds two counters with the same
        // ID.
        if (iEleType == (int)Scene.ElementType.Monster)
        {
            Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(11,0,iEleID, 1);
        }
        else
        {
            Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(11,1,iEleID, 1);
            Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(11,2,iEleID, 1);
        }
    }

    /// <summary>
    /// Both dictionaries are created if needed even though only one is updated. The death counter
    /// then rises by one on every call, whatever the killer.
    /// </summary>
    public void onPlayerKilled(int killerId, bool istrap=false)
    {
        if (analysisData.killerCountTrap == null)
            analysisData.killerCountTrap = new Dictionary<int, int>();
        if (analysisData.killerCountMonster == null)
            analysisData.killerCountMonster = new Dictionary<int, int>();
        // istrap selects which dictionary and achievement counter receive killerId, so the same ID
        // can be counted separately as a trap and as a monster.
        if (istrap)
        {
            onAnalysisAdd(killerId, 1, ref analysisData.killerCountTrap, true);
            Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(12,0, killerId, 1);
        }
        else
        {
            onAnalysisAdd(killerId, 1, ref analysisData.killerCountMonster, true);
            Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(12,1,killerId, 1);
        }
        onAnalysisAdd(1, ref analysisData.deadCount);
        Singleton<AchievementCustom>.Instance.checkAchievementAnalysisAdd(12,2,0,1);
    }
    #endregion
}
