using System;
using System.IO;
using UnityEngine;
using Google.Protobuf;

/// <summary>
/// 账号成就存档: keeps AchievementCustom's progress in a file of the Steam user's folder, beside
/// the analysis file, so achievements carry over between save slots.
/// </summary>
public class AccountAchievement : Singleton<AccountAchievement>
{
    public string fileName = "achievement.gd";//存档文件名
    private bool writeFileLock = false;

    public string getPath()
    {
        // The store user's folder that AccountAnalysis keeps its file in.
        return Path.Combine(Path.GetDirectoryName(Singleton<AccountAnalysis>.Instance.getPath()), fileName);
    }

    /// <summary>
    /// Builds the type index, loads the saved progress and then refreshes every open achievement
    /// from config, so saved counts survive and new config rows appear. A damaged file is deleted
    /// and the progress starts empty.
    /// </summary>
    public void init()
    {
        AchievementCustom ach = Singleton<AchievementCustom>.Instance;
        ach.resetAchievement();
        ach.initTypeIndex();
        string path = getPath();
        if (File.Exists(path))
        {
            byte[] bytes = File.ReadAllBytes(path);
            if (bytes.Length != 0)
            {
                try
                {
                    ach.DeserializeAchieveProto(playerAchieve.Parser.ParseFrom(bytes));
                }
                catch (Exception ex)
                {
                    Debug.LogError($"成就存档损坏：{ex.Message}");
                    File.Delete(path);
                    ach.playerAchievement.Clear();
                }
            }
        }
        ach.initAchievementHashMap();
    }

    /// <summary>
    /// Writes the whole progress; a save already running makes this call return false.
    /// </summary>
    public bool save(BoolCallback onComplete)
    {
        if (writeFileLock) { return false; }
        writeFileLock = true;

        string path = getPath();
        File.WriteAllBytes(path, Singleton<AchievementCustom>.Instance.SerializeAchieveProto().ToByteArray());

        if (onComplete != null) onComplete.Invoke(File.Exists(path));

        writeFileLock = false;
        return true;
    }
}
