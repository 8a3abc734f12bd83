/*
 * Runs the equipment handling sub-panel: each row in uiCache.listTransform shows and edits one
 * entry of deelall, the DEEL_EQUIP values fetched from DplPlayer's data pool. Row 0 maps to
 * quality index 0, and any row i above 0 maps to EQUIP_QUALITY.ALL minus i, so rows after the
 * first list quality indexes in falling order; FlushEquipSetting, quickSetValue and HandleInput
 * each repeat this mapping. Edits go through changeDeelByQuality into deelall only.
 * SaveEquipSetting's prompt then either writes deelall back with setDeelALL or fetches it again.
 * Selection, the fade animation and the change flags work as in SettingBaseUI.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class SettingEquipUI : BaseSubUI
{
    public override string PrefabPath => "ui/panel/setting/setting_equip.prefab";

    private SettingUI sUI = null;

    /// <summary>
    /// -1 means no row is selected; otherwise it is a row index, not a quality index.
    /// </summary>
    public int currIndex = -1;  // 正在操作的条目

    private Color pointColorLock = Color.black;      // 禁止增减时颜色
    private Color pointColorLive = Color.black;      // 可增减时颜色

    /// <summary>
    /// Text colours indexed by quality index, not by row; FlushEquipSetting parses them with
    /// ColorUtility.TryParseHtmlString.
    /// </summary>
    private string[] equipColors = new string[] { "#FFFFFF", "#CECDCD", "#0FBE07", "#2EA2FA", "#EDED5F", "#FAD161", "#D1A56F"};

    private bool selectFadeOut = false;
    private bool selectFadeIn = false;
    private float selectFadeDelta = 0.05f;
    private float selectFadeTarget = 1.5f;

    private bool isSaved = false;
    private bool isChanged = false;

    /// <summary>
    /// Handling values being edited, indexed by quality index. It is fetched from the pool again on
    /// OnReappear, resetPage, restoring defaults and discarding.
    /// </summary>
    private List<DEEL_EQUIP> deelall = null;

    protected override void OnUIResLoaded()
    {
        sUI = rootScene as SettingUI;

        Singleton<SystemSettingMgr>.Instance.initSettingParams();
        // deelall is fetched here before the first FlushEquipSetting, which OnReappear runs after
        // fetching it again.
        deelall = SingletonDataPool<DplPlayer>.Instance.getDeelALLData();

        // Here every transform is a row, and each one is expected to carry a UICache with two
        // arrow buttons and a Button.
        for (int i = 0; i < uiCache.listTransform.Count; i++)
        {
            UICache uicItem = uiCache.listTransform[i].GetComponent<UICache>();

            if (pointColorLock == Color.black)
            {
                pointColorLock = uicItem.listImage[0].color;
            }
            if (pointColorLive == Color.black)
            {
                pointColorLive = uicItem.listImage[1].color;
            }

            Button btn = uiCache.listTransform[i].GetComponent<Button>();
            // Each closure gets its own copy of the row index; if the loop variable were captured
            // directly, every listener would see its final value.
            int itemidx = i;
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

        OnReappear();
    }

    public override void InitLanguage()
    {
    }

    // 重置界面
    public void resetPage()
    {
        // Selects row 0 and starts its fade-in, drops unsaved edits by fetching deelall again, and
        // clears the change flags. Unlike SettingBaseUI's version, it does not call
        // SystemSettingMgr.
        currIndex = 0;
        selectFadeOut = false;
        selectFadeIn = true;

        isSaved = false;
        isChanged = false;

        deelall = SingletonDataPool<DplPlayer>.Instance.getDeelALLData();

        FlushEquipSetting(true);
        registerSettingUIFun();
    }

    /// <summary>
    /// Same as resetPage, but with no row selected.
    /// </summary>
    public override void OnReappear()
    {
        currIndex = -1;
        selectFadeOut = false;
        selectFadeIn = true;

        isSaved = false;
        isChanged = false;

        deelall = SingletonDataPool<DplPlayer>.Instance.getDeelALLData();

        FlushEquipSetting(true);
        registerSettingUIFun();
    }

    public void registerSettingUIFun()
    {
        // 确认
        sUI.confirmFunc = () =>
        {
            // The first confirm selects row 0 with a fade-in; any later confirm opens the save
            // prompt.
            if (currIndex < 0)
            {
                currIndex = 0;
                selectFadeIn = true;

                FlushEquipSetting(true);
                sUI.selfUICache.listImage[4].gameObject.SetActive(true);
            }
            else
            {
                SaveEquipSetting();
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

    /// <summary>
    /// The early return keeps a pending fade-out, so loseAccurate with no row selected still
    /// reaches the branch below. That branch turns set mode off at once, without animating.
    /// </summary>
    public override void Tick(float delta)
    {
        sUI.selfUICache.listImage[4].gameObject.SetActive(sUI.isSetMode);

        if (currIndex < 0 && !selectFadeOut)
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
                sUI.isSetMode = false;
                sUI.registerUnselectModeFunc();
                return;
            }

            UICache uicItem = uiCache.listTransform[currIndex].GetComponent<UICache>();
            RectTransform rtTransform = uicItem.listTransform[0] as RectTransform;
            rtTransform.localScale += Vector3.one * selectFadeDelta;
            rtTransform.GetComponent<Image>().color = new Color(1, 1, 1, rtTransform.GetComponent<Image>().color.a - selectFadeDelta);
            uiCache.listTransform[currIndex].GetComponent<UICache>().listTransform[0] = rtTransform;

            // The highlight grows by 0.05 per Tick from 1 and stops at 1.5, about ten Ticks; the
            // row is then reset and set mode ends.
            if (rtTransform.localScale.x >= selectFadeTarget)   // 1.5
            {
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
            // The fade-in ends at scale 1 or below: scale and alpha snap to 1, set mode turns on
            // and this panel's delegates are registered again.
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

    /// <summary>
    /// Same walk as in SettingBaseUI, bounded by uiCache.listTransform.Count: inactive rows are
    /// skipped, and reaching either end leaves the selection unchanged.
    /// </summary>
    private void selectItem(int dir)
    {
        if ((Mathf.Abs(dir) != 1) || currIndex < 0)
        {
            return;
        }

        int nextIdx = currIndex + dir;

        if (nextIdx < 0 || nextIdx >= uiCache.listTransform.Count)
        {
            return;
        }

        while (true)
        {
            if (!uiCache.listTransform[nextIdx].gameObject.activeSelf)
            {
                nextIdx += dir;
                if (nextIdx < 0 || nextIdx >= uiCache.listTransform.Count)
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

        FlushEquipSetting();
    }

    /// <summary>
    /// Returns false without changing anything when the quality is out of range or the step would
    /// leave the allowed range. White uses its own range from SHOW_TIPS to QUICKLY_PICK_UP; every
    /// other quality uses SHOW_TIPS to QUICKLY_DESTROY.
    /// </summary>
    private bool changeDeelByQuality(int equipQua, int val)
    {
        // A rejected step leaves deelall untouched and returns false, so callers keep isChanged as
        // it was. The equipQua of -1 that comes from currIndex -1 is rejected here.
        if (equipQua < 0 || equipQua >= (int)EQUIP_QUALITY.ALL)
            return false;

        // Example: a value one above SHOW_TIPS with val -1 gives SHOW_TIPS and is accepted; a
        // second -1 falls below it and returns false.
        DEEL_EQUIP newVal = deelall[equipQua] + val;
        if (equipQua == (int)EQUIP_QUALITY.white)
        {
            if (newVal < DEEL_EQUIP.SHOW_TIPS || newVal > DEEL_EQUIP.QUICKLY_PICK_UP)
                return false;
        }
        else
        {
            if (newVal < DEEL_EQUIP.SHOW_TIPS || newVal > DEEL_EQUIP.QUICKLY_DESTROY)
                return false;
        }

        deelall[equipQua] = newVal;
        return true;
    }

    /// <summary>
    /// Set mode is turned on before the branch, so any click enters it. A row click, or an arrow on
    /// another row, selects that row; an arrow on the selected row steps its value. The redraw
    /// follows in both cases, and no sUI.InitController call follows a change.
    /// </summary>
    private void quickSetValue(int itemidx, int val, bool isSel = true)
    {
        if (itemidx < 0 || itemidx >= uiCache.listTransform.Count)
            return;

        sUI.isSetMode = true;

        if ((currIndex != itemidx) || isSel || val == 0)
        {
            currIndex = itemidx;

            UICache uicItem = uiCache.listTransform[currIndex].GetComponent<UICache>();
            uicItem.listTransform[0].gameObject.SetActive(true);
            uicItem.listImage[0].gameObject.SetActive(true);
            uicItem.listImage[1].gameObject.SetActive(true);
        }
        else
        {
            // Row 0 is quality 0, row 1 is ALL - 1, row 2 is ALL - 2, and so on.
            int equipQua = currIndex > 0 ? (int)EQUIP_QUALITY.ALL - currIndex : currIndex;
            if(changeDeelByQuality(equipQua, val))
            {
                isSaved = false;
                isChanged = true;
            }
        }
        FlushEquipSetting();
    }

    //更新设置项列表
    //设置每项指针效果
    public void FlushEquipSetting(bool isfirst = false)
    {
        for (int i = 0; i < uiCache.listTransform.Count; i++)
        {
            // Row 0 uses the tips_pos_set keys and the other rows use the equip_quality and
            // equip_deel keys, each with the quality or the handling value as suffix. Example: row
            // 0 holding value 2 reads tips_pos_set_2 and tips_pos_set_desc_2.
            int equipQua = i > 0 ? (int)EQUIP_QUALITY.ALL - i : i;
            UICache uicItem = uiCache.listTransform[i].GetComponent<UICache>();
            uicItem.listText[0].text = i == 0 ? T.t("tips_pos_set") : T.t($"equip_quality_{equipQua}");
            Color tempColor;
            ColorUtility.TryParseHtmlString(equipColors[equipQua], out tempColor);
            uicItem.listText[0].color = tempColor;

            int deelVal = (int)deelall[equipQua];
            uicItem.listText[1].text = i == 0 ? T.t($"tips_pos_set_{deelVal}") : T.t($"equip_deel_{deelVal}");
            uicItem.listText[2].text = i == 0 ? T.t($"tips_pos_set_desc_{deelVal}") : T.t($"equip_deel_desc_{deelVal}");

            // Only the selected row shows its highlight and arrows. With isfirst true the
            // highlight is drawn at alpha 0 and scale 1.5 for Tick's fade-in.
            bool isactive = (currIndex >= 0) && (i == currIndex);

            uicItem.listTransform[0].gameObject.SetActive(isactive);
            uicItem.listTransform[0].GetComponent<Image>().color = isfirst ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
            uicItem.listTransform[0].GetComponent<RectTransform>().localScale = Vector3.one * (isfirst ? selectFadeTarget : 1.0f);

            uicItem.listImage[0].gameObject.SetActive(isactive);
            uicItem.listImage[1].gameObject.SetActive(isactive);

            if (isactive)
            {
                // At row 0 the min end is QUICKLY_PICK_UP instead of QUICKLY_DESTROY; the max end is
                // SHOW_TIPS for every row.
                bool isMax = deelVal == (int)DEEL_EQUIP.SHOW_TIPS;
                bool isMin = deelVal == (int)DEEL_EQUIP.QUICKLY_DESTROY;
                if (i == 0)
                {
                    isMin = deelVal == (int)DEEL_EQUIP.QUICKLY_PICK_UP;
                }

                uicItem.listImage[0].color = isMin ? pointColorLock : pointColorLive;
                uicItem.listImage[1].color = isMax ? pointColorLock : pointColorLive;
            }
        }
    }

    /// <summary>
    /// If there are unsaved edits, the save prompt comes first, and the fade-out starts only after
    /// it is answered.
    /// </summary>
    public void loseAccurate()
    {
        leavePanel(() =>
        {
            selectFadeOut = true;
            sUI.selfUICache.listImage[4].gameObject.SetActive(false);
        });
    }

    public override bool DoFade(FadeState state, float delta)
    {
        return false;
    }

    /// <summary>
    /// Left and Right step the selected row by one through changeDeelByQuality and always redraw,
    /// even when the step is rejected; the other keys work as in SettingBaseUI.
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
                    int equipQua = currIndex > 0 ? (int)EQUIP_QUALITY.ALL - currIndex : currIndex;
                    if(changeDeelByQuality(equipQua, -1))
                    {
                        isSaved = false;
                        isChanged = true;
                    }
                    FlushEquipSetting();
                }
                break;
            case KeyCode.RightArrow:
                {
                    AudioUtil.PlayClick();
                    int equipQua = currIndex > 0 ? (int)EQUIP_QUALITY.ALL - currIndex : currIndex;
                    if (changeDeelByQuality(equipQua, 1))
                    {
                        isSaved = false;
                        isChanged = true;
                    }
                    FlushEquipSetting();
                }
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                if (currIndex < 0)
                {
                    currIndex = 0;
                    selectFadeIn = true;
                    FlushEquipSetting(true);
                    sUI.selfUICache.listImage[4].gameObject.SetActive(true);
                }
                else
                {
                    SaveEquipSetting();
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

    //  恢复默认值
    private void OnBtnDefault()
    {
        // resetDeelEquip works on the pool, and deelall is then fetched again. isChanged and
        // isSaved stay as they were, so leaving prompts only if an earlier edit is still unsaved.
        YesNoUI.OpenWith(T.t("setting_dsc_8"), T.t("yes"), T.t("no"), string.Empty, delegate (int b)
        {
            if (b == 1)
            {
                SingletonDataPool<DplPlayer>.Instance.resetDeelEquip();
                deelall = SingletonDataPool<DplPlayer>.Instance.getDeelALLData();
                FlushEquipSetting();

                sUI.InitController();
            }

        }, 0f, 1);
    }

    /// <summary>
    /// Answer 1 writes deelall back with setDeelALL; answer 2 or 0 fetches it again from the pool
    /// and redraws. Both clear isChanged and set isSaved. callback runs after any answer.
    /// </summary>
    private void SaveEquipSetting(VoidCallback callback = null)
    {
        YesNoUI.OpenWith(T.t("setting_save_dsc"), T.t("yes"), T.t("no"), string.Empty, delegate (int b)
        {
            if (b == 1)
            {
                isChanged = false;
                isSaved = true;
                SingletonDataPool<DplPlayer>.Instance.setDeelALL(deelall);
            }

            if (b == 2 || b == 0)
            {
                isChanged = false;
                isSaved = true;
                deelall = SingletonDataPool<DplPlayer>.Instance.getDeelALLData();
                FlushEquipSetting();
            }

            if (callback != null)
            {
                callback();
            }
        }, 0f, 1);
    }

    /// <summary>
    /// Runs callback at once when nothing needs saving; otherwise SaveEquipSetting's prompt runs it
    /// after the player answers.
    /// </summary>
    public void leavePanel(VoidCallback callback = null)
    {
        if (isChanged && !isSaved)
        {
            SaveEquipSetting(callback);
            return;
        }

        if (callback != null)
        {
            callback();
        }
    }
}
