/*
 * Keeps the game's save data as one in-memory BaseBinarySave per slot, up to SLOT_LIMIT slots,
 * plus a separate system save that holds the chosen slot and the settings. The file-checking,
 * deleting and backup code works in a per-Steam-user folder under FileUtils.WritablePath. The
 * Instance getter creates the singleton and runs init, which reads the system file, takes
 * curSlotID from it, carries demo saves forward, loads every slot and points gameData at the
 * current one. Gameplay code reads and writes keyed byte blobs through gameData. Each save first
 * refreshes a DISPLAY_SLOT_DATA summary (slotDisplayData) so a slot can be shown without starting
 * the game. Other paths write throttled auto-save copies, copy all .sg files into dated backup
 * folders, prune them and restore from the newest.
 */
using Steamworks;
using UnityEngine;
using Google.Protobuf;
using System;
using System.Collections.Generic;
using Scene;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

public class GameSaveMgr
{
    /// <summary>
    /// Part of every slot file name, "gd_proto_&lt;VERSION_SAVE&gt;_&lt;slot&gt;.sg", so slot 3
    /// becomes "gd_proto_r0.99_3.sg". Changing the value means files written under the old name are
    /// no longer found.
    /// </summary>
    public static string VERSION_SAVE = "r0.99";
    /// <summary>
    /// Version prefix of demo slot files, which copyDemoSaveSlot copies into current-version names.
    /// </summary>
    public static string VERSION_DEMO_SAVE = "d0.92";

    /// <summary>
    /// Size of gameDatas and the bound for every slot loop and for chosenSlotId.
    /// </summary>
    public static int SLOT_LIMIT = 25;

    private static GameSaveMgr _instance = null;
    /// <summary>
    /// Created lazily; the first access also runs init, so system and slot data are loaded before
    /// the instance is returned.
    /// </summary>
    public static GameSaveMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameSaveMgr();
                _instance.init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Index into gameDatas of the active slot, read from the system option; it is 0 when no
    /// setting was saved.
    /// </summary>
    public int curSlotID;
    /// <summary>
    /// After FlushData this is the same object as gameDatas[curSlotID], so writes through it also
    /// change the cached slot.
    /// </summary>
    public BaseBinarySave gameData = new BaseBinarySave();
    public BaseBinarySave[] gameDatas = new BaseBinarySave[SLOT_LIMIT];
    /// <summary>
    /// Per-user folder with a trailing slash, filled on first use by checkCurVersionSaveSlot.
    /// </summary>
    public string savePath;
    /// <summary>
    /// default(DateTime) means nothing has been auto-saved yet, which lets the first autoSave write
    /// without waiting.
    /// </summary>
    private DateTime lastSaveTime;

    /// <summary>
    /// Minimum number of seconds between auto-save writes; the auto-save timer uses two thirds of
    /// it.
    /// </summary>
    private static float saveDevidingTime = 30f;
	/// <summary>
	/// Handle from TimerUtil.SetTimeOut; -1 means no timer has been set.
	/// </summary>
	private int localSaveTimerIdx = -1;
    private BaseBinarySave autoSaver = new BaseBinarySave();

    /// <summary>
    /// Save folder cached by getSavePath for the backup methods, which fill it when it is null.
    /// </summary>
    public string searchPath;

    /// <summary>
    /// Once there are more backup folders than this, cleanBackupDirectories prunes them.
    /// </summary>
    private static int BACK_UP_SLOT_NUM = 6;
    public void init()
    {
        // Outside play mode nothing is loaded. Order matters: getCurSavingSlot must set curSlotID
        // before FlushData indexes gameDatas with it, and initAllSaveSlots copies demo files
        // before it reads the slots.
        if (!Application.isPlaying)
        {
            return;
        }
        systemData.init(systemPath);
        getCurSavingSlot();

        initAllSaveSlots();
        FlushData();
    }

    // decide current version saving
    public bool checkCurVersionSaveSlot(int slotID)
    {
        string fname = string.Format("gd_proto_{0}_{1}.sg", VERSION_SAVE, slotID);
        // Fills savePath on first use. copyDemoSaveSlot relies on this, because it always reaches
        // this method through isCurVerSaveSlotUsed before it builds its own paths.
        if (savePath == null)
        {
            savePath = getSavePath();
        }

        return File.Exists(savePath + fname);
    }
    public bool isCurVerSaveSlotUsed()
    {
        // Returns true as soon as any slot from 0 to SLOT_LIMIT-1 has a current-version file.
        for (int i = 0; i < SLOT_LIMIT; ++i)
        {
            if (checkCurVersionSaveSlot(i))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// version help
    /// </summary>
    public void copyDemoSaveSlot()
    {
        // Copies only when no current-version slot file exists, so the player's current saves are
        // not overwritten. Demo slot i goes to current slot i, and slots with no demo file stay
        // absent.
        if (!isCurVerSaveSlotUsed())
        {
            if(VERSION_DEMO_SAVE!=null)
            {
                // search all save slot
                for (int i = 0; i < SLOT_LIMIT; ++i)
                {
                    string demoName = string.Format("gd_proto_{0}_{1}.sg", VERSION_DEMO_SAVE, i);
                    if (File.Exists(savePath + demoName))
                    {
                        string saveName = string.Format("gd_proto_{0}_{1}.sg", VERSION_SAVE, i);
                        File.Copy(savePath + demoName, savePath + saveName, true);
                    }
                }
            }
        }
    }
    public void initAllSaveSlots()
    {
        copyDemoSaveSlot();
        // init all saves
        for (int idx = 0; idx < SLOT_LIMIT; ++idx)
        {
            // Fills every entry, so no slot in gameDatas is null after this.
            gameDatas[idx] = readSavedSlot(idx);
        }
    }
    public BaseBinarySave readSavedSlot(int idx)
    {
        string format = string.Format("gd_proto_{0}_{1}.sg", VERSION_SAVE, idx);

        BaseBinarySave bdata = new BaseBinarySave();
        // Hands only the file name to BaseBinarySave.init, which loads the slot.
        bdata.init(format);

        return bdata;
    }
    public BaseBinarySave createNewSaveSlot(int idx)
    {
        string format = string.Format("gd_proto_{0}_{1}.sg", VERSION_SAVE, idx);

        BaseBinarySave bdata = new BaseBinarySave();
        // Same name as readSavedSlot, but it starts from initEmpty and does not read; used when a
        // slot is wiped.
        bdata.initEmpty(format);

        return bdata;
    }

    public void FlushData()
    {
        // Makes gameData share the cached slot object, then rebuilds curDisplayData from that
        // slot's stored summary.
        gameData = gameDatas[curSlotID];
        getDisplayData();
    }
    public void choseGameData(int curid)
    {
        // chosenSlotId also writes the choice into the system save before the slot switch.
        chosenSlotId(curid);
        FlushData();
    }

    public void timerMark()
    {
        gameData.saveData.markTime = DateTime.Now;
    }

    /// <summary>
    /// saving game
    /// </summary>
    public void save(BoolCallback onComplete)
    {
        // Refreshes the display summary first, so the slot cover stored in the save matches the
        // state being written.
        saveCurDisplayData();
        gameData.save(onComplete);
    }

    public bool getSavedObj(string key, out byte[] obj)
    {
        return gameData.getSavedObj(key, out obj);
    }

    /// <summary>
    /// only create, not delete old
    /// after that, need manually save option
    /// </summary>
    public void setSavedObj<T>(string key, T obj, bool saveImmediatly)
    {
        // each time on save need to serialize ui data
        if (saveImmediatly)
        {
            // saveCurDisplayData itself calls setSavedObj with false, so this branch does not
            // recurse.
            saveCurDisplayData();
        }
        gameData.setSavedObj(key, obj, saveImmediatly);
    }

    public void deleteSaveObj(string key, bool saveImmediatly)
    {
        // each time on save need to serialize ui data
        if (saveImmediatly)
        {
            saveCurDisplayData();
        }
        gameData.deleteSavedObj(key, saveImmediatly);
    }


    /// <summary>
    /// restore from saving file
    /// </summary>
    public BaseBinarySave getBinaryDataByIdx(int idx)
    {
        // Returns null for an index outside 0..length-1 or for an unset entry.
        if (idx < 0 || idx >= gameDatas.Length || gameDatas[idx] == null)
        {
            return null;
        }

        return gameDatas[idx];
    }
    public bool tryGetBinaryDataByIdx(int idx, out BaseBinarySave bdata)
    {
        string fname = string.Format("gd_proto_{0}_{1}.sg", VERSION_SAVE, idx);
        string fpath = FileUtils.WritablePath + fname;
        string steamdId = SteamUser.GetSteamID().ToString();
        steamdId = steamdId == null ? "defaultUser" : steamdId;
        string targetFolder = FileUtils.WritablePath + steamdId;

        // check path
        if (!Directory.Exists(targetFolder))
        {
            Directory.CreateDirectory(targetFolder);
            Debug.Log("Folder created at " + targetFolder);
        }
        
        // Checks that the file exists on disk, but returns the cached gameDatas entry rather than
        // re-reading the file.
        if (File.Exists(targetFolder + "/" + fname))
        {
            bdata = getBinaryDataByIdx(idx);
            return true;
        }

        bdata = null;
        return false;
    }
    public void rewriteSaveFile(int idx)
    {
        // Replaces the slot with an empty one and writes it, ignoring the callback. It repoints
        // gameData if this is the current slot, then deletes the slot's auto-save file so
        // readAutoSaveData cannot bring back the old progress.
        gameDatas[idx] = createNewSaveSlot(idx);
        gameDatas[idx].save((bool isfinish) => { });
        gameData = idx == curSlotID ? gameDatas[idx] : gameData;

        deleteAutoSavingFile(idx);
    }
    public void cleanAllSaveData()
    {
        rewriteSaveFile(curSlotID);
    }
    public void deleteSaveSlotById(int idx)
    {
        // Empties the slot in memory and deletes its file on disk; the slot's auto-save file is
        // left in place.
        gameDatas[idx] = createNewSaveSlot(idx);
        gameData = idx == curSlotID ? gameDatas[idx] : gameData;

        deleteSaveFileById(idx);
    }
    public void deleteSaveFileById(int idx)
    {
        string fname = string.Format("gd_proto_{0}_{1}.sg", VERSION_SAVE, idx);
        string fpath = FileUtils.WritablePath + fname;
        string steamdId = SteamUser.GetSteamID().ToString();
        steamdId = steamdId == null ? "defaultUser" : steamdId;
        string targetFolder = FileUtils.WritablePath + steamdId;

        // check path
        if (!Directory.Exists(targetFolder))
        {
            Directory.CreateDirectory(targetFolder);
            Debug.Log("Folder created at " + targetFolder);
        }
        fpath = targetFolder + "/" + fname;
        // if exist, delete
        if (File.Exists(fpath))
        {
            File.Delete(fpath);
        }
    }
    public void deletaAllSaveData()
    {
        for(int i=0; i < SLOT_LIMIT; ++i)
        {
            deleteSaveSlotById(i);
        }
    }

    /// <summary>
    /// achievement
    /// </summary>
    public void logAchievement(int achid = -1)
    {
        Singleton<AchievementCustom>.Instance.logAllAchievement(achid);
    }

	/// <summary>
	/// auto saving
	/// </summary>
	public void autoSave()
    {
		// Throttle: a call 10 seconds after the last write returns at once, while a call after 31
		// seconds writes.
		if (lastSaveTime != default(DateTime)){
			DateTime now = DateTime.Now;
			if ((now - lastSaveTime).TotalSeconds < saveDevidingTime)
            {
                return;
            }
		}
		//save time
		lastSaveTime = DateTime.Now;

        // Stores the summary into gameData before copying it, so the auto-save copy includes the
        // summary.
        saveCurDisplayData();
        // create temporary
        // here we use save slot id
        string fname = string.Format("gd_auto_proto_{0}_{1}.sg", VERSION_SAVE, curSlotID);
        // The copy carries the auto file name, so saving it leaves the main slot file untouched.
        // cleanData then drops the copy's data once it has been written.
        autoSaver = gameData.copy(fname);

        // temp save file no need callback
        autoSaver.save(null);
        // release memory of saved data
        autoSaver.cleanData();
    }
	public void setAutoSaveTimer()
    {
		removeAutoSaveTimer();
		// The interval is 30 * 2 / 3 = 20 seconds. Any earlier timer is removed first, so only one
		// handle is tracked.
		localSaveTimerIdx = TimerUtil.SetTimeOut(saveDevidingTime*2/3,  ()=>{ autoSave(); }, -1, null);
	}
	public void removeAutoSaveTimer()
    {
		if(localSaveTimerIdx >=0)
        {
			TimerUtil.RemoveTimeOut(localSaveTimerIdx);
        } 
    }
    public void readAutoSaveData()
    {
        string fname = string.Format("gd_auto_proto_{0}_{1}.sg", VERSION_SAVE, curSlotID);
        string fpath = FileUtils.WritablePath + fname;
        string steamdId = SteamUser.GetSteamID().ToString();
        steamdId = steamdId == null ? "defaultUser" : steamdId;
        string targetFolder = FileUtils.WritablePath + steamdId;

        // check path
        if (!Directory.Exists(targetFolder))
        {
            Directory.CreateDirectory(targetFolder);
            Debug.Log("Folder created at " + targetFolder);
        }
        fpath = targetFolder + "/" + fname;

        // Loads the current slot's auto file, renames the copy to the regular slot name and makes
        // it both the cached slot and gameData. Nothing is written to disk here.
        autoSaver.init(fpath);
        // replace original save data
        fname = string.Format("gd_proto_{0}_{1}.sg", VERSION_SAVE, curSlotID);
        gameDatas[curSlotID] = autoSaver.copy(fname);
        gameData = gameDatas[curSlotID];
    }
    public void deleteAutoSavingFile(int idx)
    {
        string fname = string.Format("gd_auto_proto_{0}_{1}.sg", VERSION_SAVE, idx);
        string fpath = FileUtils.WritablePath + fname;
        string steamdId = SteamUser.GetSteamID().ToString();
        steamdId = steamdId == null ? "defaultUser" : steamdId;
        string targetFolder = FileUtils.WritablePath + steamdId;

        // check path
        if (!Directory.Exists(targetFolder))
        {
            Directory.CreateDirectory(targetFolder);
            Debug.Log("Folder created at " + targetFolder);
        }
        fpath = targetFolder + "/" + fname;
        // if exist, delete
        if (File.Exists(fpath))
        {
            File.Delete(fpath);
        }
    }

    /// <summary>
    /// backup & restore
    /// </summary>
    private string getSavePath()
    {
        // Creates the per-user folder when it is missing and caches the path, with a trailing
        // slash, in searchPath.
        string path = FileUtils.WritablePath;
        string steamdId = SteamUser.GetSteamID().ToString();
        steamdId = steamdId == null ? "defaultUser" : steamdId;
        string targetFolder = FileUtils.WritablePath + steamdId;

        // check path
        if (!Directory.Exists(targetFolder))
        {
            Directory.CreateDirectory(targetFolder);
            Debug.Log("Folder created at " + targetFolder);
        }

        path = targetFolder + "/";
        // cache save path
        searchPath = path;
        return path;
    }
    private string transNumber(int num)
    {
        // Zero-pads to two digits: 7 gives "07", 12 gives "12", and a negative number gives "".
        if (num < 0)
        {
            return "";
        }

        int abs = Mathf.Abs(num);
        if (abs >= 10)
        {
            return string.Format("{0}", abs);
        }
        return string.Format("0{0}", abs);
    }
    private string getBackupDate(string dirname = null)
    {
        if (dirname == null)
        {
            // use current date
            DateTime now = DateTime.Now;
            // Year, then the two-digit month and day, e.g. month 3 and day 9 give the year
            // followed by "0309". These eight digits are what the backup sorts parse as an int.
            return string.Format("{0}{1}{2}", now.Year, transNumber(now.Month), transNumber(now.Day));
        }

        // other wise use director name
        string[] segs = Path.GetFileName(dirname).Split('_');
        if (segs.Length <= 1)
        {
            return null;
        }
        return segs[1];
    }
    private string getBackupPath()
    {
        return "backup_" + getBackupDate();
    }

    private bool isCurSavedPath(string path)
    {
        // True when the folder's date part equals today's date string.
        return getBackupDate() == getBackupDate(path);
    }

    /// <summary>
    /// automatically backup, after delay seconds
    /// </summary>
    public void backup()
    {
        // Waits 5 seconds, saves through GameMain.SaveGame(false), then copies the files, so the
        // backup holds the state that was just saved.
        TimerUtil.SetTimeOut(5f, () => {
            GameMain.SaveGame(false);
            BackUp();
        }, 1, null);
    }

    /// <summary>
    /// actual code for backup
    /// </summary>
    private void BackUp(VoidCallback callback = null)
    {
        if (searchPath == null)
        {
            getSavePath();
        }
        // 获取源文件夹中的所有文件
        string[] files = Directory.GetFiles(searchPath, "*.sg");

        // 动态获取目标文件夹路径
        string targetFolder = searchPath + getBackupPath();
        // 检查文件夹是否存在
        if (!Directory.Exists(targetFolder))
        {
            Directory.CreateDirectory(targetFolder);
            Debug.Log("Folder created at " + targetFolder);
        }

        // 遍历每个文件
        foreach (string file in files)
        {
            // 获取文件名
            string fileName = Path.GetFileName(file);

            // 构建目标文件路径
            File.Copy(file, Path.Combine(targetFolder, fileName), true);
        }
        Debug.Log("File backup completed.");
        if (callback!=null)
        {
            callback();
        } 

        // Pruning runs after the copy, so today's folder is counted.
        cleanBackupDirectories();
    }
    public void cleanBackupDirectories()
    {
        if (searchPath == null)
        {
            getSavePath();
        }
        // 获取所有以 "backup" 开头的文件夹
        string[] directories = Directory.GetDirectories(searchPath, "backup*", SearchOption.TopDirectoryOnly);

        if (directories.Length == 0)
        {
            return;
        }

        // limit backup count
        if (directories.Length > BACK_UP_SLOT_NUM)
        {
            // sort
            Array.Sort(directories, (a, b) => {
                int ai = int.Parse(getBackupDate(a));
                int bi = int.Parse(getBackupDate(b));
                // Sorts in descending date order, newest first.
                return bi - ai;
            });

            // clean
            for(int i=BACK_UP_SLOT_NUM-1; i< directories.Length; ++i)
            {
                Directory.Delete(directories[i], true);
            }
        }
    }

    public void restoreBackupData(BoolCallback boolCallback = null)
    {
        if (searchPath == null)
        {
            getSavePath();
        }
        // 获取所有以 "backup" 开头的文件夹
        string[] directories = Directory.GetDirectories(searchPath, "backup*", SearchOption.TopDirectoryOnly);

        // With no backup folder the callback gets false and no file changes.
        if (directories.Length == 0)
        {
            if (boolCallback != null)
            {
                boolCallback(false);
            } 
            return;
        }

        // sort
        if(directories.Length > 1)
        {
            // Sorts in ascending date order, so the last entry is the newest folder.
            Array.Sort(directories, (a, b) =>
            {
                int ai = int.Parse(getBackupDate(a));
                int bi = int.Parse(getBackupDate(b));
                return ai - bi;
            });
        }
        
        // copy to map root path
        // 获取备份文件夹中的所有文件
        string[] files = Directory.GetFiles(directories[directories.Length-1], "*.sg");

        // 遍历每个文件
        foreach (string file in files)
        {
            // 获取文件名
            string fileName = Path.GetFileName(file);

            // 构建目标文件路径
            File.Copy(file, Path.Combine(searchPath, fileName), true);
        }
        // Reports true after every .sg file from the newest folder has been copied over the save
        // folder. Save files with no copy in that backup are left as they are.
        if (boolCallback != null)
        {
            boolCallback(true);
        }
    }

    /// <summary>
    /// read data in backup
    /// </summary>
    public bool tryGetBackupFileByFilename(string filename, StringCallback callback)
    {
        if (searchPath == null)
        {
            getSavePath();
        }
        // 获取所有以 "backup" 开头的文件夹
        string[] directories = Directory.GetDirectories(searchPath, "backup*", SearchOption.TopDirectoryOnly);

        if (directories.Length == 0)
        {
            return false;
        }

        // sort
        if (directories.Length > 1)
        {
            Array.Sort(directories, (a, b) =>
            {
                int ai = int.Parse(getBackupDate(a));
                int bi = int.Parse(getBackupDate(b));
                return ai - bi;
            });
        }

        // copy to map root path
        // search from the newest
        for (int i = directories.Length-1; i>=0; --i)
        {
            // Searches from the newest folder to the oldest and uses the first one that has this
            // file and reads successfully.
            string path = Path.Combine(directories[i], filename);
            if (File.Exists(path))
            {
                // record last valid backup data
                try
                {
                    // Deserializing with BaseSave.SaveDataBinder serves as a validity test, and
                    // the result is discarded. On an exception the loop moves on to the next older
                    // copy, and a failure in the oldest folder returns false.
                    FileStream fileStream = File.Open(path, FileMode.Open);
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Binder = new BaseSave.SaveDataBinder();
                    BinaryData mydata = (BinaryData)formatter.Deserialize(fileStream);
                    fileStream.Close();
                }
                catch (System.Exception)
                {
                    if (i == 0)
                    {
                        return false;
                    }
                    continue;
                }

                // 构建目标文件路径
                File.Copy(path, Path.Combine(searchPath, filename), true);

                if (callback != null)
                {
                    // Gets the backup path of the copy that was restored.
                    callback(path);
                }

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// get main display data without init game
    /// </summary>
    /// <returns> current display data </returns>
    public slotDisplayData curDisplayData;
    public slotDisplayData getDisplayData()
    {
        // The out parameter replaces this new object, so curDisplayData becomes null when the slot
        // has no summary; saveCurDisplayData handles that null.
        curDisplayData = new slotDisplayData();

        tryGetSavedDisplayData(out curDisplayData);

        return curDisplayData;
    }
    public bool tryGetSavedDisplayData(out slotDisplayData ddata)
    {
        // in some cases , we need up to change saver
        if (gameData == null || gameData == null)
        {
            ddata = null;
            return false;
        }

        byte[] data = null;
        // read display slot
        if (getSavedObj("DISPLAY_SLOT_DATA", out data)==false || data==null || data.Length==0)
        {
            ddata = null;
        }
        else
        {
            ddata = new slotDisplayData();
            ddata.setSavingDisplayDataProto(data);
        }
        return ddata != null;
    }
    public void saveCurDisplayData()
    {
        // Reuses the existing object, so when there is no player readCurDisplayData leaves the
        // previous values in place.
        curDisplayData = curDisplayData == null ? new slotDisplayData() : curDisplayData;
        curDisplayData.readCurDisplayData();
        // Passing false only stores the bytes in memory; the callers that save write them to disk.
        setSavedObj("DISPLAY_SLOT_DATA", curDisplayData.getSavingDisplayDataProto(), false);
    }

    /// <summary>
    /// for system,  =====================
    /// one slots option in system, 
    /// contains 
    /// 1. which slot player chose
    /// 2. other system settings
    /// </summary>

    public BaseBinarySave systemData = new BaseBinarySave();
    /// <summary>
    /// Built lazily by getSystemOption or setSystemOption.
    /// </summary>
    public systemOption curSystemOption;

    private string curSlotKey = "CUR_SAVE_SLOT";
    private string sysKey = "SETTING";

    
    public void saveSystemOption(BoolCallback onComplete)
    {
        systemData.save(onComplete);
    }
    public systemOption setSystemOption()
    {
        // Keeps curSaveSlotId, takes the live settings from SystemSettingMgr and stores the
        // serialized record under the SETTING key.
        curSystemOption = curSystemOption == null ? new systemOption() : curSystemOption;
        curSystemOption.readCurSystemOption();

        systemData.setSavedObj(sysKey, SerializeProto(), true);

        return curSystemOption;
    }
    public systemOption getSystemOption()
    {
        curSystemOption = curSystemOption == null ? new systemOption() : curSystemOption;

        byte[] bdata;
        // With no SETTING record, curSaveSlotId stays 0 and curSetting stays null, which
        // getCurSavingSlot treats as needing the default settings.
        if(getSysObj(sysKey, out bdata) && bdata!=null)
        {
            DeserializeProto(bdata);
        }

        return curSystemOption;
    }

    public byte[] SerializeProto()
    {
        systemOptions proto = new systemOptions();

        proto.CurSlot = curSystemOption.curSaveSlotId;

        // Copies the settings one by one into the repeated proto field.
        proto.CurSettings.Clear();
        for(int i=0; i< curSystemOption.curSetting.Count; ++i)
        {
            proto.CurSettings.Add(curSystemOption.curSetting[i]);
        }

        return proto.ToByteArray();
    }

    public void DeserializeProto(byte[] data)
    {
        // This local shadows the field; "this." below refers to the field. The parsed settings are
        // also pushed into SystemSettingMgr.
        systemOptions curSystemOption = systemOptions.Parser.ParseFrom(data);
        if (curSystemOption != null)
        {
            this.curSystemOption.curSaveSlotId = curSystemOption.CurSlot;
            this.curSystemOption.curSetting = curSystemOption.CurSettings.ToList();

            Singleton<SystemSettingMgr>.Instance.loadSavedSettings(this.curSystemOption.curSetting);
        }
    }

    public object getSystemData()
    {
        return systemData.getAllData();
    }

    // get current saving
    public void getCurSavingSlot()
    {
        if(curSystemOption==null)
        {
            getSystemOption();
        }

        curSlotID = curSystemOption.curSaveSlotId;

        // A null settings list means none was loaded, so the defaults are applied.
        if(curSystemOption.curSetting==null)
        {
            Singleton<SystemSettingMgr>.Instance.setDefaultSetting();
        }
    }
    public void chosenSlotId(int idx)
    {
        // An out-of-range index is ignored: 30 with a limit of 25 keeps the previous slot, but the
        // system data is still saved.
        if(idx>=0 && idx < SLOT_LIMIT)
        {
            curSlotID = idx;
        }
        curSystemOption.curSaveSlotId = curSlotID;
        saveSys(null);
    }
    public void saveSys(BoolCallback onComplete)
    {
        // Refreshes the SETTING record before the write, so the file holds the chosen slot.
        setSystemOption();
        systemData.save(onComplete);
    }

    /// <summary>
    /// saving of system , control what slot user chose
    /// </summary>
    public bool getSysObj(string key, out byte[] obj)
    {
        return systemData.getSavedObj(key, out obj);
    }

    public void setSysObj(string key, byte[] obj, bool saveImmediatly)
    {
        // each time on save need to serialize ui data
        if (saveImmediatly)
        {
            saveCurDisplayData();
        }
        systemData.setSavedObj(key, obj, saveImmediatly);
    }

    public void deleteSysObj(string key, bool saveImmediatly)
    {
        // each time on save need to serialize ui data
        if (saveImmediatly)
        {
            saveCurDisplayData();
        }
        systemData.deleteSavedObj(key, saveImmediatly);
    }

    /// <summary>
    /// File name given to systemData.init in init.
    /// </summary>
    public static string systemPath = "setting.sg";
}

/// <summary>
/// saved player state, for save cover
/// </summary>
[System.Serializable]
public class slotDisplayData
{
    public int LEVEL;
    // current play map_
    public int CUR_MAP = 100;         // for now, tutorial is the inital map
    public string MAP_STYLE;

    //properties
    public int HP;
    public int MAX_HP;
    public int ATK;
    public int DEF;
    public int MATK;
    public int MDEF;
    public int NIMBLE;
    public int LUCKY;
    public int CRIT;
    public int CRIT_DAMAGE;
    public int EXP;
    public int MAX_EXP;
    public int COIN;
    public int SOUL;

    // can not response during awake
    public void readCurDisplayData()
    {
        // When there is no logic player or no display player the method returns early and leaves
        // every field as it was.
        LgcPlayer player = Singleton<LogicScene>.Instance.self;

        // scene has been released
        DplPlayer dplPlayer = SingletonDataPool<DplPlayer>.Instance;
        if (player == null || dplPlayer == null)
        {
            return;
        }

        // use current save map
        MAP_STYLE = Singleton<MapMgr>.Instance.curMapCfg.mtype;

        LEVEL = player.level;
        // HP is the current value, while the other stats are final values from GetFinalAttr.
        HP = player.GetAttr(AttrType.HP);
        MAX_HP = player.GetFinalAttr(AttrType.MAX_HP);
        ATK = player.GetFinalAttr(AttrType.ATK);
        DEF = player.GetFinalAttr(AttrType.DEF);
        MATK = player.GetFinalAttr(AttrType.MATK);
        MDEF = player.GetFinalAttr(AttrType.MDEF);
        NIMBLE = player.GetFinalAttr(AttrType.NIMBLE);
        LUCKY = player.GetFinalAttr(AttrType.LUCKY);
        CRIT = player.GetFinalAttr(AttrType.CRIT);
        CRIT_DAMAGE = player.GetFinalAttr(AttrType.CRIT_DAMAGE);
        EXP = player.GetFinalAttr(AttrType.EXP);
        MAX_EXP = player.GetFinalAttr(AttrType.MAX_EXP);
        COIN = dplPlayer.gold;
        SOUL = dplPlayer.soul;
    }

    // read saving
    public byte[] getSavingDisplayDataProto()
    {
        // Packs 16 ints in a fixed order. The index positions must match
        // setSavingDisplayDataProto; CUR_MAP sits at index 13.
        savingUIDisplay proto = new savingUIDisplay();

        proto.Attrs.Add(LEVEL);
        proto.Attrs.Add(HP);
        proto.Attrs.Add(MAX_HP);
        proto.Attrs.Add(ATK);
        proto.Attrs.Add(DEF);
        proto.Attrs.Add(MATK);
        proto.Attrs.Add(MDEF);
        proto.Attrs.Add(NIMBLE);
        proto.Attrs.Add(LUCKY);
        proto.Attrs.Add(CRIT);
        proto.Attrs.Add(CRIT_DAMAGE);
        proto.Attrs.Add(EXP);
        proto.Attrs.Add(MAX_EXP);
        proto.Attrs.Add(CUR_MAP);
        proto.Attrs.Add(COIN);
        proto.Attrs.Add(SOUL);

        // A null style is stored as "Limbo".
        proto.MapStyle = MAP_STYLE == null ? "Limbo" : MAP_STYLE;

        return proto.ToByteArray();
    }

    public void setSavingDisplayDataProto(byte[] data)
    {
        savingUIDisplay ddata = savingUIDisplay.Parser.ParseFrom(data);
        // With fewer than 16 values no field changes, so CUR_MAP keeps its default of 100.
        if(ddata.Attrs.Count < 16)
        {
            return;
        }

        LEVEL = ddata.Attrs[0];
        HP = ddata.Attrs[1];
        MAX_HP = ddata.Attrs[2];
        ATK = ddata.Attrs[3];
        DEF = ddata.Attrs[4];
        MATK = ddata.Attrs[5];
        MDEF = ddata.Attrs[6];
        NIMBLE = ddata.Attrs[7];
        LUCKY = ddata.Attrs[8];
        CRIT = ddata.Attrs[9];
        CRIT_DAMAGE = ddata.Attrs[10];
        EXP = ddata.Attrs[11];
        MAX_EXP = ddata.Attrs[12];
        CUR_MAP = ddata.Attrs[13];
        COIN = ddata.Attrs[14];
        SOUL = ddata.Attrs[15];

        MAP_STYLE = ddata.MapStyle;
    }
}

/// <summary>
/// currently only save active setting
/// can add nessassary data
/// </summary>
public class systemOption
{
    public int curSaveSlotId;   // current chosen save slot
    public List<int> curSetting;

    public void readCurSystemOption()
    {
        // Takes the list from SystemSettingMgr; SerializeProto later copies it into the proto.
        curSetting = Singleton<SystemSettingMgr>.Instance.getCurSettings();
    }
}
