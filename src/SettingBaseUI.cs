/*
 * Runs the base settings sub-panel, where each row in uiCache.listTransform that has a
 * SettingBaseItem shows one SystemSettingMgr setting. The player picks a row and steps its value
 * left or right. Keys (HandleInput), clicks on rows and arrow buttons (quickSetValue), and the
 * SettingUI confirm, execution and back delegates all lead to the same chain: onSettingChange or
 * setDefaultSetting, then reinitial and FlushSetting, which redraws every row from the manager.
 * currIndex holds the shared selection, and Tick animates that row's highlight in or out. Changes
 * are saved or discarded at SaveBaseSetting's prompt, and isChanged and isSaved decide whether
 * leaving must prompt first.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class SettingBaseUI : BaseSubUI
{
    public override string PrefabPath => "ui/panel/setting/setting_base.prefab";

    private SettingUI sUI = null;

    /// <summary>
    /// -1 means no row is selected; otherwise it indexes both items and uiCache.listTransform, and
    /// Tick, HandleInput and the confirm delegate all branch on it.
    /// </summary>
    public int currIndex = -1;  // 正在操作的条目

    private List<SettingBaseItem> items = null;         // 设置项列表
    /// <summary>
    /// Color.black means "not captured yet": OnUIResLoaded copies the prefab's own arrow colours
    /// from the first row into these two fields, and FlushSetting switches each arrow between them.
    /// </summary>
    private Color pointColorLock = Color.black;      // 禁止增减时颜色
    private Color pointColorLive = Color.black;      // 可增减时颜色

    protected override void OnUIResLoaded()
    {
        // sUI must be set first, because OnReappear and registerSettingUIFun write its delegates
        // and each Tick reads it.
        sUI = rootScene as SettingUI;

        Singleton<SystemSettingMgr>.Instance.initSettingParams();

        for (int i = 0; i < uiCache.listTransform.Count; i++)
        {
            SettingBaseItem item;

            // Transforms without a SettingBaseItem are skipped and get no listeners. FlushSetting
            // and selectItem use the same number to index items and uiCache.listTransform, so the
            // two line up only while every listed transform has the component.
            if (uiCache.listTransform[i].TryGetComponent<SettingBaseItem>(out item))
            {

                item.setSettingAttr(Singleton<SystemSettingMgr>.Instance.attrTitle[i],
                    Singleton<SystemSettingMgr>.Instance.attrNames[i], Singleton<SystemSettingMgr>.Instance.attrParams[i], i);

                UICache uicItem = uiCache.listTransform[i].GetComponent<UICache>();
                uicItem.listText[0].text = item.displayName;
                int index = Singleton<SystemSettingMgr>.Instance.curSettingIdxVal[i];
                // curSettingIdxVal[i] is the position of the chosen option in the item's
                // baseSettingAttr, so the second text shows that option's name.
                uicItem.listText[1].text = item.baseSettingAttr[index].name;

                uicItem.listTransform[0].gameObject.SetActive(false);
                uicItem.listTransform[0].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                if (pointColorLock == Color.black)
                {
                    pointColorLock = uicItem.listImage[0].color;
                }
                if (pointColorLive == Color.black)
                {
                    pointColorLive = uicItem.listImage[1].color;
                }
                // Every row starts unselected, with the highlight and both arrows hidden until
                // that row becomes currIndex.
                uicItem.listImage[0].gameObject.SetActive(false);
                uicItem.listImage[1].gameObject.SetActive(false);

                if (items == null)
                {
                    items = new List<SettingBaseItem>();
                }
                items.Add(item);

                Button btn = uiCache.listTransform[i].GetComponent<Button>();
                // Copying i gives each lambda its own index; if the loop variable were captured
                // directly, every listener would see its final value.
                int itemidx = i;
                // A click on the row only selects it. The two arrow buttons pass isSel false, so
                // they step the value when their row is already selected.
                btn.onClick.AddListener(() =>
                {
                    quickSetValue(itemidx, 0);
                });
                uicItem.listButton[0].onClick.AddListener(() =>
                {
                    quickSetValue(itemidx, -1, false);
                });
                uicItem.listButton[1].onClick.AddListener(() =>
                {
                    quickSetValue(itemidx, 1, false);
                });
            }
        }

        // Loads the stored settings and draws the first, unselected state.
        OnReappear();
    }

    public override void InitLanguage()
    {
        
    }

    // 重置界面
    public void resetPage()
    {
        // Rereads settings like OnReappear, but then selects row 0 and starts its fade-in instead
        // of leaving no row selected. The change flags are cleared, so no save prompt follows.
        Singleton<SystemSettingMgr>.Instance.initSettingParams();
        Singleton<SystemSettingMgr>.Instance.readSettings();
        Singleton<SystemSettingMgr>.Instance.readLanguage();
        Singleton<SystemSettingMgr>.Instance.reinitial();

        currIndex = 0;
        selectFadeOut = false;
        selectFadeIn = true;

        isSaved = false;
        isChanged = false;

        FlushSetting(true);
        registerSettingUIFun();
    }

    /// <summary>
    /// Reloads settings and language through SystemSettingMgr, clears the selection and the change
    /// flags, and redraws with isfirst true, so every highlight starts faded out at scale 1.5.
    /// </summary>
    public override void OnReappear()
    {
        Singleton<SystemSettingMgr>.Instance.initSettingParams();
        Singleton<SystemSettingMgr>.Instance.readSettings();
        Singleton<SystemSettingMgr>.Instance.readLanguage();
        Singleton<SystemSettingMgr>.Instance.reinitial();

        currIndex = -1;
        selectFadeOut = false;
        selectFadeIn = true;

        isSaved = false;
        isChanged = false;

        FlushSetting(true);
        registerSettingUIFun();
    }

    /// <summary>
    /// Points the parent SettingUI's confirm, execution and back delegates at this panel. Tick
    /// calls this again each time a fade-in completes; the fade-out path calls
    /// sUI.registerUnselectModeFunc instead.
    /// </summary>
    public void registerSettingUIFun()
    {
        // 确认
        sUI.confirmFunc = () =>
        {
            // The first confirm with no row selected enters set mode: row 0 is drawn at scale 1.5
            // and alpha 0, and Tick fades it in. Any later confirm opens the save prompt.
            if (currIndex < 0)
            {
                currIndex = 0;
                selectFadeIn = true;

                FlushSetting(true);
                sUI.selfUICache.listImage[4].gameObject.SetActive(true);
            }
            else
            {
                SaveBaseSetting();
            }
        };
        // 执行
        sUI.executionFunc = () =>
        {
            OnBtnDefault();
        };
        // 退出
        sUI.backFunc = () =>
        {
            loseAccurate();
        };
    }

    private bool selectFadeOut = false;
    private bool selectFadeIn = false;
    /// <summary>
    /// Step per Tick for both scale and alpha. A fade-in takes the scale from 1.5 down to 1 in
    /// about ten Ticks, while alpha climbs from 0 to about 0.5 and is then snapped to 1.
    /// </summary>
    private float selectFadeDelta = 0.05f;
    private float selectFadeTarget = 1.5f;

    /// <summary>
    /// Every edit sets isChanged and clears isSaved, and either answer of the save prompt does the
    /// reverse; leavePanel prompts only when isChanged is true and isSaved is false.
    /// </summary>
    private bool isSaved = false;
    private bool isChanged = false;

    /// <summary>
    /// Runs at most one fade step per call, and delta is not used, so the speed follows how often
    /// Tick is called. With no row selected, both fade flags are cleared here, so a fade-out
    /// requested at that point does not run.
    /// </summary>
    public override void Tick(float delta)
    {
        sUI.selfUICache.listImage[4].gameObject.SetActive(sUI.isSetMode);

        if (currIndex < 0)
        {
            selectFadeOut = false;
            selectFadeIn = false;
            return;
        }

        if (selectFadeOut)
        {
            if (currIndex < 0)
            {
                selectFadeOut = false;
                sUI.selfUICache.listImage[4].gameObject.SetActive(false);

                sUI.isSetMode = false;
                sUI.registerUnselectModeFunc();
                return;
            }

            // Fade-out: each Tick grows the highlight by 0.05 and lowers its alpha by 0.05, so
            // starting from scale 1 it reaches 1.5 in about ten Ticks.
            UICache uicItem = uiCache.listTransform[currIndex].GetComponent<UICache>();
            RectTransform rtTransform = uicItem.listTransform[0] as RectTransform;
            rtTransform.localScale += Vector3.one * selectFadeDelta;
            rtTransform.GetComponent<Image>().color = new Color(1, 1, 1, rtTransform.GetComponent<Image>().color.a - selectFadeDelta);
            uiCache.listTransform[currIndex].GetComponent<UICache>().listTransform[0] = rtTransform;

            if (rtTransform.localScale.x >= selectFadeTarget)   // 1.5
            {
                // Puts the highlight back to scale 1 and alpha 0 and hides it, clears the
                // selection and the arrows, leaves set mode and calls
                // sUI.registerUnselectModeFunc.
                rtTransform.localScale = Vector3.one;
                rtTransform.GetComponent<Image>().color = new Color(1, 1, 1, 0);
                uiCache.listTransform[currIndex].GetComponent<UICache>().listTransform[0] = rtTransform;

                currIndex = -1;
                selectFadeOut = false;

                uicItem.listTransform[0].gameObject.SetActive(false);
                uicItem.listImage[0].gameObject.SetActive(false);
                uicItem.listImage[1].gameObject.SetActive(false);
                sUI.selfUICache.listImage[4].gameObject.SetActive(false);

                sUI.isSetMode = false;
                sUI.registerUnselectModeFunc();
            }
        }

        if (selectFadeIn)
        {
            if (currIndex < 0)
            {
                selectFadeIn = false;
                return;
            }

            RectTransform rtTransform = uiCache.listTransform[currIndex].GetComponent<UICache>().listTransform[0] as RectTransform;
            rtTransform.localScale -= Vector3.one * selectFadeDelta;
            rtTransform.GetComponent<Image>().color = new Color(1, 1, 1, rtTransform.GetComponent<Image>().color.a + selectFadeDelta);
            // The fade-in ends once the scale is at or below 1: scale and alpha snap to 1, set
            // mode turns on and this panel's delegates are registered again.
            if (rtTransform.localScale.x <= 1)
            {
                rtTransform.localScale = Vector3.one;
                rtTransform.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                selectFadeIn = false;

                sUI.isSetMode = true;
                registerSettingUIFun();

                sUI.selfUICache.listImage[4].gameObject.SetActive(sUI.isSetMode);
            }

            uiCache.listTransform[currIndex].GetComponent<UICache>().listTransform[0] = rtTransform;
        }
    }

    public override bool DoFade(FadeState state, float delta)
    {
        return false;
    }

    /// <summary>
    /// Keys work only in set mode. Left and Right step the current row through the same chain as an
    /// arrow-button click; Space and Escape do what the confirm and back delegates do.
    /// </summary>
    public override void HandleInput(KeyCode code)
    {
        if (!sUI.isSetMode)
        {
            return;
        }

        switch (code)
        {
            case KeyCode.UpArrow:
                AudioUtil.PlayClick();
                selectItem(-1);
                break;
            case KeyCode.DownArrow:
                AudioUtil.PlayClick();
                selectItem(1);
                break;
            case KeyCode.LeftArrow:
                {
                    AudioUtil.PlayClick();
                    isSaved = false;
                    isChanged = true;
                    Singleton<SystemSettingMgr>.Instance.onSettingChange(currIndex, -1);
                    Singleton<SystemSettingMgr>.Instance.reinitial();
                    FlushSetting();

                    sUI.InitController();
                }
                break;
            case KeyCode.RightArrow:
                {
                    AudioUtil.PlayClick();
                    isSaved = false;
                    isChanged = true;
                    Singleton<SystemSettingMgr>.Instance.onSettingChange(currIndex, 1);
                    Singleton<SystemSettingMgr>.Instance.reinitial();
                    FlushSetting();

                    sUI.InitController();
                }
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                if (currIndex < 0)
                {
                    currIndex = 0;
                    selectFadeIn = true;
                    FlushSetting(true);
                    sUI.selfUICache.listImage[4].gameObject.SetActive(true);
                }
                else
                {
                    SaveBaseSetting();
                }
                break;
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                loseAccurate();
                break;
            case KeyCode.R:     // 恢复默认值
                AudioUtil.PlayClick();
                OnBtnDefault();
                break;
        }
    }

    /// <summary>
    /// Moves the selection one row in the direction of dir, skipping rows whose GameObject is
    /// inactive; if it runs past either end, the selection stays where it was. Example: currIndex
    /// 2, dir 1, row 3 inactive and row 4 active gives currIndex 4. The new row's highlight shows
    /// at full scale without a fade, and FlushSetting hides the old one.
    /// </summary>
    private void selectItem(int dir)
    {
        if ((Mathf.Abs(dir) != 1) || currIndex < 0)
        {
            return;
        }

        int nextIdx = currIndex + dir;
        
        if (nextIdx < 0 || nextIdx >= items.Count)
        {
            return;
        }

        while (true)
        {
            if (!uiCache.listTransform[nextIdx].gameObject.activeSelf)
            {
                nextIdx += dir;
                if (nextIdx < 0 || nextIdx >= items.Count)
                {
                    return;
                }
            }
            else
            {
                break;
            }
        }

        currIndex = nextIdx;
        
        UICache uicItem = uiCache.listTransform[currIndex].GetComponent<UICache>();
        uicItem.listTransform[0].gameObject.SetActive(true);
        uicItem.listImage[0].gameObject.SetActive(true);
        uicItem.listImage[1].gameObject.SetActive(true);

        FlushSetting();
    }

    /// <summary>
    /// Handles mouse clicks. A row click (val 0), or an arrow on a row other than currIndex,
    /// selects that row and turns set mode on. An arrow on the row already selected steps its
    /// value. Example: with row 3 selected, row 3's right arrow calls onSettingChange(3, 1), while
    /// row 5's right arrow only moves the selection to row 5.
    /// </summary>
    private void quickSetValue(int itemidx, int val, bool isSel = true)
    {
        if (itemidx < 0 || itemidx >= items.Count)
            return;

        if ((currIndex != itemidx) || isSel || val == 0)
        {
            sUI.isSetMode = true;

            currIndex = itemidx;

            UICache uicItem = uiCache.listTransform[currIndex].GetComponent<UICache>();
            uicItem.listTransform[0].gameObject.SetActive(true);
            uicItem.listImage[0].gameObject.SetActive(true);
            uicItem.listImage[1].gameObject.SetActive(true);

            FlushSetting();
        }
        else
        {
            isSaved = false;
            isChanged = true;

            Singleton<SystemSettingMgr>.Instance.onSettingChange(currIndex, val);
            Singleton<SystemSettingMgr>.Instance.reinitial();
            FlushSetting();

            sUI.InitController();
        }
    }

    //更新设置项列表
    //设置每项指针效果
    public void FlushSetting(bool isfirst = false)
    {
        // Rebuilds every row from SystemSettingMgr, so it must run after any change there. With
        // isfirst true the selected row's highlight gets alpha 0 and scale 1.5, the start of
        // Tick's fade-in; with false it gets alpha 1 and scale 1.
        for (int i = 0; i < items.Count; i++)
        {
            items[i].setSettingAttr(Singleton<SystemSettingMgr>.Instance.attrTitle[i],
                    Singleton<SystemSettingMgr>.Instance.attrNames[i], Singleton<SystemSettingMgr>.Instance.attrParams[i], i);

            UICache uicItem = items[i].GetComponent<UICache>();
            int index = Singleton<SystemSettingMgr>.Instance.curSettingIdxVal[i];
            uicItem.listText[0].text = items[i].displayName;
            uicItem.listText[1].text = items[i].baseSettingAttr[index].name;

            bool isactive = (currIndex >= 0) && (i == currIndex);

            uicItem.listTransform[0].gameObject.SetActive(isactive);
            uicItem.listTransform[0].GetComponent<Image>().color = isfirst ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
            uicItem.listTransform[0].GetComponent<RectTransform>().localScale = Vector3.one * (isfirst ? selectFadeTarget : 1.0f);

            uicItem.listImage[0].gameObject.SetActive(isactive);
            uicItem.listImage[1].gameObject.SetActive(isactive);

            if (isactive)
            {
                bool isMax, isMin;
                // isMinMax returns the max flag and gives the min flag through its out parameter;
                // an arrow at its end of the range takes pointColorLock.
                isMax = items[i].isMinMax(out isMin);
                uicItem.listImage[0].color = isMin ? pointColorLock : pointColorLive;
                uicItem.listImage[1].color = isMax ? pointColorLock : pointColorLive;
            }
        }
    }

    /// <summary>
    /// Starts leaving set mode. If there are unsaved changes, the save prompt comes first and the
    /// fade-out starts only after it is answered.
    /// </summary>
    public void loseAccurate()
    {
        leavePanel(() =>
        {
            selectFadeOut = true;
            sUI.selfUICache.listImage[4].gameObject.SetActive(false);
        });
    }

    //  恢复默认值
    private void OnBtnDefault()
    {
        YesNoUI.OpenWith(T.t("setting_dsc_8"), T.t("yes"), T.t("no"), string.Empty, delegate (int b)
        {
            // Result 1 is the yes button. Defaults are applied to the working values and count as
            // an unsaved change, so leaving the panel asks whether to save them.
            if (b == 1)
            {
                isSaved = false;
                isChanged = true;
                Singleton<SystemSettingMgr>.Instance.setDefaultSetting();
                Singleton<SystemSettingMgr>.Instance.reinitial();
                FlushSetting();

                sUI.InitController();
            }

        }, 0f, 1);
    }

    /// <summary>
    /// Answer 1 saves through saveSystemSetting. Answer 2 or 0 discards through
    /// giveupSystemSettingChanging and redraws. Both clear isChanged and set isSaved; any other
    /// answer leaves values and flags as they are. callback runs after every answer, so leaving
    /// goes ahead even when changes are discarded.
    /// </summary>
    private void SaveBaseSetting(VoidCallback callback = null)
    {
        YesNoUI.OpenWith(T.t("setting_save_dsc"), T.t("yes"), T.t("no"), string.Empty, delegate (int b)
        {
            if (b == 1)
            {
                isChanged = false;
                isSaved = true;
                Singleton<SystemSettingMgr>.Instance.saveSystemSetting();
            }

            if (b == 2 || b == 0)
            {
                isChanged = false;
                isSaved = true;
                Singleton<SystemSettingMgr>.Instance.giveupSystemSettingChanging();
                Singleton<SystemSettingMgr>.Instance.reinitial();
                FlushSetting();
            }

            if (callback != null)
            {
                callback();
            }
        }, 0f, 1);
    }

    /// <summary>
    /// Runs callback at once when nothing needs saving; otherwise the save prompt runs it later, so
    /// callers cannot assume it has run when this returns.
    /// </summary>
    public void leavePanel(VoidCallback callback = null)
    {
        if (isChanged && !isSaved)
        {
            SaveBaseSetting(callback);
            return;
        }

        if (callback != null)
        {
            callback();
        }
    }
}
