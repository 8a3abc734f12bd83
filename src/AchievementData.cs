/*
 * Holds one achievement's progress as a value type. rise, replace and reward leave the instance
 * they are called on untouched and return an updated copy, so callers must store the returned
 * value.
 */
using System;
using Steamworks;
using ThinkingAnalytics;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 成就数据，可存储，保存
/// </summary>
[Serializable]
public struct AchievementData
{
    // 成就ID
    public int achieveID;
    // 是否是steam成就
    public bool isSteamAchieve;
    // 当前计数
    public int achieveCount;
    // 计数达成上限
    public int  achieveLimit;
    // 是否达成
    public bool hasReached;
    // 是否获取奖励
    public bool hasGot;

    /// <summary>
    /// Once the achievement is reached, its progress is frozen. Example: count 8, limit 10, rise(3)
    /// gives 11, which is marked reached only if checkCompcatedAchievement also accepts the ID.
    /// </summary>
    public AchievementData rise(int riseVal)
    {
        if(hasReached) return this;
        var result = copy();
        result.achieveCount += riseVal;
        result.hasReached = result.achieveCount >= result.achieveLimit 
                            && AchievementCustom.checkCompcatedAchievement(result.achieveID);
        return result;
    }

    /// <summary>
    /// Sets the count to newVal instead of adding to it, for values that are already totals.
    /// </summary>
    public AchievementData replace(int newVal)
    {
        if(hasReached) return this;
        var result = copy();
        result.achieveCount = newVal;
        result.hasReached = result.achieveCount >= result.achieveLimit
                            && AchievementCustom.checkCompcatedAchievement(result.achieveID);
        return result;
    }

    /// <summary>
    /// Marks the reward as taken only for a reached achievement that has not been rewarded yet;
    /// otherwise it returns the same value.
    /// </summary>
    public AchievementData reward()
    {
        if(!hasReached || hasGot) return this;
        var result = copy();
        result.hasGot = true;
        return result;
    }

    public AchievementData copy()
    {
        return new AchievementData
        {
            achieveID = this.achieveID,
            isSteamAchieve = this.isSteamAchieve,
            achieveCount = this.achieveCount,
            achieveLimit = this.achieveLimit,
            hasReached = this.hasReached,
            hasGot = this.hasGot
        };
    }
}
