/*
 * Holds one setting's display name, its current index and a list of option entries, each pairing a
 * name with a value and its position. setSettingAttr fills them, and isMinMax asks
 * SystemSettingMgr whether the value is at either end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingBaseItem : MonoBehaviour
{
    public string displayName;
    public int curAttrIdx;
    public List<settingItemData> baseSettingAttr = new List<settingItemData>();

    public void setSettingAttr(string name, string[] settingAttrName, object[] settingAttr, int curidx)
    {
        // Rejects null, empty or length-mismatched arrays and leaves the earlier state unchanged.
        // Otherwise the list is rebuilt from scratch.
        if (settingAttrName == null || settingAttr == null || settingAttr.Length * settingAttrName.Length == 0 || settingAttrName.Length != settingAttr.Length)
        {
            return;
        }

        displayName = name;
        curAttrIdx = curidx;
        baseSettingAttr.Clear();
        for (int i = 0; i < settingAttr.Length; i++)
        {
            settingItemData data = new settingItemData();
            data.idx = i;
            data.name = settingAttrName[i];
            data.data = settingAttr[i];
            baseSettingAttr.Add(data);
        }
    }

    public int getCurIdx()
    {
        return curAttrIdx;
    }

    /// <summary>
    /// Passes curAttrIdx as the ID. It returns true when the value index is 0, and sets isMax when
    /// the index is the last entry.
    /// </summary>
    public bool isMinMax(out bool isMax)
    {
        isMax = Singleton<SystemSettingMgr>.Instance.getSettingValIdxByID(curAttrIdx) == baseSettingAttr.Count - 1;
        return Singleton<SystemSettingMgr>.Instance.getSettingValIdxByID(curAttrIdx) == 0;
    }
}
