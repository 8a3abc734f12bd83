/*
 * Shows seven save-slot rows centred on the current slot, plus a stats panel for that slot. The
 * player steps through slots with the arrow keys or a vertical drag, and can load or rewrite the
 * selected slot. A step changes GameSaveMgr's current slot, and Tick slides every row one item
 * height over rollDelta seconds. FlushUIFrozen then snaps the rows back to their rest positions
 * and rebinds their text. The rows never stay moved; only their content changes. While rollDelta
 * is positive, further steps and drag events are ignored.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SaveUI : UIScene
{
    /// <summary>
    /// Seven row caches. Index 0 is the template from the prefab, and index 3 is the centre row
    /// that shows the current slot.
    /// </summary>
    private List<UICache> listItemCache = new List<UICache>();
    /// <summary>
    /// Rest position of each row, stacked one item height apart. FlushUIFrozen restores this
    /// layout.
    /// </summary>
    private Vector2[] initListPos = new Vector2[7];
    private Vector2 baseItemSize;
    private Vector3 baseBgPos;

    private Vector2 touchStartPos = Vector2.zero;
    private Vector2 touchMoveTemp = Vector2.zero;
    private Vector2 touchEndPos = Vector2.zero;

    /// <summary>
    /// Seconds of roll animation left. A positive value marks a step in progress and blocks new
    /// steps and drag handling.
    /// </summary>
    private float rollDelta;
    /// <summary>
    /// Full shift for one step: one item height down when stepping to the previous slot, and up for
    /// the next.
    /// </summary>
    private Vector2 rollDirVec;
    /// <summary>
    /// Horizontal offset per row, peaking at centre row 3 so the rows form an arc. posxBySlotIdx
    /// indexes it directly, so only indices 0 to 6 are valid.
    /// </summary>
    private int[] posOffsetX = new int[] { -90, 0, 90, 140, 90, 0, -90 };
    /// <summary>
    /// True when the last step went to the previous slot. getItemBgOffsetX reads it to pick the
    /// neighbouring row.
    /// </summary>
    private bool isDown = false;
    public override string PrefabPath
    {
        get
        {
            return "ui/panel/save/save_ui.prefab";
        }
    }

    public override SceneGroup Group
    {
        get
        {
            return SceneGroup.FIRST;
        }
    }

    public override bool DestroyWhenClose
    {
        get
        {
            return false;
        }
    }

    protected override void OnUIResLoaded()
    {
        // Row 0 is the template itself, so its highlight images are hidden here and it is never
        // highlighted.
        listItemCache.Add(uiCache.listGameObject[0].GetComponent<UICache>());
        uiCache.listGameObject[0].GetComponent<UICache>().listImage[0].gameObject.SetActive(false);
        uiCache.listGameObject[0].GetComponent<UICache>().listImage[1].gameObject.SetActive(false);
        initListPos[0] = uiCache.listGameObject[0].GetComponent<RectTransform>().anchoredPosition;
        baseItemSize = uiCache.listGameObject[0].GetComponent<RectTransform>().sizeDelta;
        baseBgPos = uiCache.listGameObject[0].GetComponent<UICache>().listTransform[0].localPosition;
        // Clones 1 to 6 go under listTransform[0], each one item height lower than the one before.
        // Only clone 3 keeps its highlight, because it is the centre row.
        for (int i = 1; i < 7; i++)
        {
            GameObject go = GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]);
            listItemCache.Add(go.GetComponent<UICache>());
            (go.transform as RectTransform).anchoredPosition = new Vector2(initListPos[0].x, initListPos[0].y - baseItemSize.y * i);
            initListPos[i] = (go.transform as RectTransform).anchoredPosition;

            go.GetComponent<UICache>().listImage[0].gameObject.SetActive(i==3);
            go.GetComponent<UICache>().listImage[1].gameObject.SetActive(i==3);
            
        }
        Vector3 screenScale3 = UIManager.Instance.fullScreenSize;
        // The larger ratio is used so listTransform[1] covers the screen on both axes. For
        // example, a 2560 x 1080 screen gives ratios 1.333 and 1, so the scale is 1.333.
        float screenScaleX = screenScale3.x / 1920f;
        float screenScaleY = screenScale3.y / 1080f;
        uiCache.listTransform[1].localScale = Vector3.one * (screenScaleX > screenScaleY ? screenScaleX : screenScaleY);
        // Unscaled time keeps the Spine animation playing at real speed whatever the game time
        // scale is. The demo build loops a different track.
        uiCache.listTransform[2].GetComponent<Spine.Unity.SkeletonGraphic>().unscaledTime = true;
        uiCache.listTransform[2].GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, Global.IS_DEMO ? "denglu" : "idle", true);
        // Filling the rows here goes through the same path as every later reappearance.
        OnReappear();
    }

    public override void InitLanguage()
    {
        // Labels 14 to 21 name the eight stats that FlushInfo writes into texts 4 to 11. Labels 22
        // to 27 pair each key hint with its action.
        uiCache.listText[14].text = T.t("att_atk");
        uiCache.listText[15].text = T.t("att_def");
        uiCache.listText[16].text = T.t("att_matk");
        uiCache.listText[17].text = T.t("att_mdef");
        uiCache.listText[18].text = T.t("att_nimble");
        uiCache.listText[19].text = T.t("att_lucky");
        uiCache.listText[20].text = T.t("att_crit");
        uiCache.listText[21].text = T.t("att_crit_damage");
        uiCache.listText[22].text = T.t("space");
        uiCache.listText[23].text = T.t("yes");
        uiCache.listText[24].text = T.t("del_key");
        uiCache.listText[25].text = T.t("delete");
        uiCache.listText[26].text = T.t("esc");
        uiCache.listText[27].text = T.t("close");
    }

    protected override void OnReappear()
    {
        FlushSaveUI();
        // Controller prompts are registered under the root object's name after a 0.01 second
        // timeout, not during this call.
        TimerUtil.SetTimeOut(0.01f, InitController);
    }

    private void InitController()
    {
        // Binds prompts to icons 3 to 5, each with a keyboard and a gamepad key. They match the
        // Space, F and Escape cases in HandlePress.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", uiCache.listImage[3], "space", "gp_buttonSouth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Delete", uiCache.listImage[4], "kb_f", "gp_buttonNorth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[5], "kb_esc", "gp_buttonEast");
    }

    private void FlushSaveUI()
    {
        FlushSlots();
        FlushInfo();
    }

    /// <summary>
    /// Steps to the previous slot when isDown is true and to the next slot otherwise, wrapping at
    /// both ends. For example, with SLOT_LIMIT 10, stepping back from slot 0 selects slot 9. The
    /// row slide lasts 0.125 seconds.
    /// </summary>
    private void selectSaveData(bool isDown)
    {
        // Steps requested during a roll are dropped, not queued.
        if (rollDelta > 0)
        {
            return;
        }
        this.isDown = isDown;
        int curIdx = GameSaveMgr.Instance.curSlotID + (isDown ? -1 : 1);
        if (curIdx < 0)
        {
            curIdx = GameSaveMgr.SLOT_LIMIT - 1;
        }
        else if (curIdx >= GameSaveMgr.SLOT_LIMIT)
        {
            curIdx = 0;
        }
        GameSaveMgr.Instance.choseGameData(curIdx);
        rollDelta = 0.125f;
        rollDirVec = new Vector3(0, isDown ? -baseItemSize.y : baseItemSize.y); ;
    }

    /// <summary>
    /// Returns the seven slot indices shown from top to bottom, centred on the current slot and
    /// wrapped once into the range 0 to SLOT_LIMIT-1. For example, current slot 0 with SLOT_LIMIT
    /// 10 gives 7, 8, 9, 0, 1, 2, 3.
    /// </summary>
    private int[] countRealIdx()
    {
        int[] tempIdx = new int[7] {
            GameSaveMgr.Instance.curSlotID - 3, GameSaveMgr.Instance.curSlotID - 2,
            GameSaveMgr.Instance.curSlotID - 1, GameSaveMgr.Instance.curSlotID,
            GameSaveMgr.Instance.curSlotID + 1, GameSaveMgr.Instance.curSlotID + 2,
            GameSaveMgr.Instance.curSlotID + 3,
        };
        for (int i = 0; i < tempIdx.Length; i++)
        {
            if (tempIdx[i] < 0)
            {
                tempIdx[i] = GameSaveMgr.SLOT_LIMIT + tempIdx[i];
            }
            else if (tempIdx[i] >= GameSaveMgr.SLOT_LIMIT)
            {
                tempIdx[i] = tempIdx[i] - GameSaveMgr.SLOT_LIMIT;
            }
        }
        return tempIdx;
    }

    /// <summary>
    /// Returns the arc-offset difference from row idx to its neighbour in the last step's
    /// direction. For example, idx 3 after a previous-slot step compares with row 4, giving 90 -
    /// 140 = -50. At the ends it returns row idx's own offset instead of a difference.
    /// </summary>
    public Vector3 getItemBgOffsetX(int idx)
    {
        Vector3 curPos = posxBySlotIdx(idx);
        int offsetIdx = idx + (isDown ? 1 : -1);
        Vector3 other;
        if (offsetIdx < 0 || offsetIdx >= listItemCache.Count)
        {
            other = curPos;
        }
        else
        {
            other = posxBySlotIdx(offsetIdx) - curPos;
        }
        return other;
    }

    protected override void Tick(float delta)
    {
        if (rollDelta > 0)
        {
            rollDelta -= delta;
            for (int i = 0; i < listItemCache.Count; i++)
            {
                // Lerp from zero with t = delta*8 (clamped at 1) equals rollDirVec*delta*8. Over
                // 0.125 seconds the frames add up to roughly one item height, and FlushUIFrozen's
                // snap removes any excess.
                listItemCache[i].gameObject.GetComponent<RectTransform>().anchoredPosition += Vector2.Lerp(Vector2.zero, rollDirVec, delta * 8f);
            }
            if (rollDelta <= 0)
            {
                FlushUIFrozen();
            }
        }
        else
        {
            // A drag longer than one item height counts as a step, and dragging down selects the
            // previous slot. Rebasing touchStartPos lets one long drag step several times, one
            // step per roll.
            if (Mathf.Abs(touchMoveTemp.y - touchStartPos.y) > baseItemSize.y)
            {
                selectSaveData(touchMoveTemp.y - touchStartPos.y < 0);
                touchStartPos = touchMoveTemp;
            }
        }
        // Grows each row's listImage[0] back to full width after FlushUIFrozen set it to zero. Row
        // 0 is skipped.
        for (int i = 1; i < listItemCache.Count; i++)
        {
            Vector3 tempScale = (listItemCache[i].listImage[0].transform as RectTransform).localScale;
            tempScale.x = Mathf.Lerp(tempScale.x, 1, delta * 10f);
            (listItemCache[i].listImage[0].transform as RectTransform).localScale = tempScale;
        }
        
    }

    /// <summary>
    /// Snaps every row to its rest position, highlights only row 3 and collapses the listImage[0]
    /// widths so Tick can grow them back. It then rebinds the text and info for the current slot.
    /// </summary>
    public void FlushUIFrozen()
    {
        listItemCache[0].listImage[0].gameObject.SetActive(false);
        listItemCache[0].listImage[1].gameObject.SetActive(false);
        listItemCache[0].GetComponent<RectTransform>().anchoredPosition = initListPos[0];
        for (int i = 1; i < listItemCache.Count; i++)
        {
            (listItemCache[i].transform as RectTransform).anchoredPosition = new Vector2(initListPos[0].x, initListPos[0].y - baseItemSize.y * i);
            listItemCache[i].listImage[0].gameObject.SetActive(i == 3);
            listItemCache[i].listImage[1].gameObject.SetActive(i == 3);
            (listItemCache[i].listImage[0].transform as RectTransform).localScale = new Vector3(0, 1, 1);
        }
        FlushSaveUI();
    }

    protected override void OnClose()
    {
    }

    protected override void OnBeginDrag(PointerEventData eventData)
    {
        // Drag events are ignored during a roll. This one records the start point that Tick
        // measures drag distance against.
        if (rollDelta > 0)
        {
            return;
        }
        base.OnBeginDrag(eventData);
        touchStartPos = eventData.position;
    }

    protected override void OnDrag(PointerEventData eventData)
    {
        if (rollDelta > 0)
        {
            return;
        }
        base.OnDrag(eventData);
        touchMoveTemp = eventData.position;
    }

    protected override void OnEndDrag(PointerEventData eventData)
    {
        if (rollDelta > 0)
        {
            return;
        }
        base.OnEndDrag(eventData);
        touchEndPos = eventData.position;
        // Ending a drag snaps the rows back to rest, even if no step fired.
        FlushUIFrozen();
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        // Releases over nothing are ignored. Otherwise the object under the pointer picks the
        // action: listGameObject 3 loads, 4 rewrites and 5 closes.
        if (eventData.pointerEnter == null)
        {
            return;
        }
        base.OnPointerUp(eventData);
        if (eventData.pointerEnter.gameObject == uiCache.listGameObject[3])
        {
            AudioUtil.PlayClick();
            Close();
            Singleton<StateManager>.Instance.Change(StateType.Loading);
            // The chosen slot is stored in the system options before saveSys persists them.
            GameSaveMgr.Instance.curSystemOption.curSaveSlotId = GameSaveMgr.Instance.curSlotID;
            GameSaveMgr.Instance.saveSys(null);
            GameSaveMgr.Instance.timerMark();
        }
        else if (eventData.pointerEnter.gameObject == uiCache.listGameObject[4])
        {
            AudioUtil.PlayClick();
            // After the current slot is rewritten, the row and info panel are refreshed.
            GameSaveMgr.Instance.rewriteSaveFile(GameSaveMgr.Instance.curSlotID);
            FlushSaveUI();
        }
        else if (eventData.pointerEnter.gameObject == uiCache.listGameObject[5])
        {
            AudioUtil.PlayClick();
            Close();
        }
    }

    /// <summary>
    /// DownArrow selects the next slot and UpArrow the previous one. Space mirrors the load button.
    /// F rewrites the current slot, refreshes and also calls saveSys.
    /// </summary>
    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                Close();
                break;
            case KeyCode.DownArrow:
                AudioUtil.PlayClick();
                selectSaveData(false);
                break;
            case KeyCode.UpArrow:
                AudioUtil.PlayClick();
                selectSaveData(true);
                break;
            case KeyCode.F:
                AudioUtil.PlayClick();
                GameSaveMgr.Instance.rewriteSaveFile(GameSaveMgr.Instance.curSlotID);
                FlushSaveUI();
                GameSaveMgr.Instance.saveSys(null);
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                Close();
                Singleton<StateManager>.Instance.Change(StateType.Loading);
                GameSaveMgr.Instance.curSystemOption.curSaveSlotId = GameSaveMgr.Instance.curSlotID;
                GameSaveMgr.Instance.saveSys(null);
                GameSaveMgr.Instance.timerMark();
                break;
        }
    }

    private void FlushInfo()
    {
        bool beginGame = false;
        bool hasDisplayData = false;
        // The panel shows only when the slot has binary data, display data loads into
        // curDisplayData, and LEVEL is above 0.
        beginGame = GameSaveMgr.Instance.tryGetBinaryDataByIdx(GameSaveMgr.Instance.curSlotID, out BaseBinarySave binary);
        if (beginGame)
        {
            hasDisplayData = GameSaveMgr.Instance.tryGetSavedDisplayData(out GameSaveMgr.Instance.curDisplayData);
        }
        uiCache.listGameObject[1].SetActive(beginGame && hasDisplayData && GameSaveMgr.Instance.curDisplayData.LEVEL > 0);
        // Without display data, the texts keep whatever the previous slot left in them.
        if (!hasDisplayData)
        {
            return;
        }
        uiCache.listText[4].text = GameSaveMgr.Instance.curDisplayData.ATK.ToString();
        uiCache.listText[5].text = GameSaveMgr.Instance.curDisplayData.DEF.ToString();
        uiCache.listText[6].text = GameSaveMgr.Instance.curDisplayData.MATK.ToString();
        uiCache.listText[7].text = GameSaveMgr.Instance.curDisplayData.MDEF.ToString();
        uiCache.listText[8].text = GameSaveMgr.Instance.curDisplayData.NIMBLE.ToString();
        uiCache.listText[9].text = GameSaveMgr.Instance.curDisplayData.LUCKY.ToString();
        uiCache.listText[10].text = GameSaveMgr.Instance.curDisplayData.CRIT.ToString();
        uiCache.listText[11].text = GameSaveMgr.Instance.curDisplayData.CRIT_DAMAGE.ToString();
        uiCache.listText[12].text = GameSaveMgr.Instance.curDisplayData.COIN.ToString();
        uiCache.listText[13].text = GameSaveMgr.Instance.curDisplayData.SOUL.ToString();
        Cfgplayer_level cfgLevel = null;
        int level = GameSaveMgr.Instance.curDisplayData.LEVEL;
        // Looks up the config for level+1 and falls back to the current level when none exists.
        if ((cfgLevel = Cfgplayer_level.GetByTypeAndLevel(1, level + 1)) == null)
        {
            cfgLevel = Cfgplayer_level.GetByTypeAndLevel(1, level);
        }
        uiCache.listText[1].text = string.Format(T.t("player_level"), level);
        uiCache.listText[2].text = GameSaveMgr.Instance.curDisplayData.HP + "/" + GameSaveMgr.Instance.curDisplayData.MAX_HP;
        uiCache.listText[3].text = GameSaveMgr.Instance.curDisplayData.EXP + "/" + GameSaveMgr.Instance.curDisplayData.MAX_EXP;

        // The float cast keeps the fill fractional; for example, HP 30 of MAX_HP 120 gives 0.25.
        uiCache.listImage[1].fillAmount = (float)GameSaveMgr.Instance.curDisplayData.HP / GameSaveMgr.Instance.curDisplayData.MAX_HP;
        uiCache.listImage[2].fillAmount = (float)GameSaveMgr.Instance.curDisplayData.EXP / GameSaveMgr.Instance.curDisplayData.MAX_EXP;
    }

    /// <summary>
    /// Labels a row with its 1-based slot number. Play time appears only when the save holds more
    /// than one data entry, shown in hours rounded to two places; for example, playsec 5400 shows
    /// as 1.5.
    /// </summary>
    private void setItemDisplay(int realIdx, UICache slotItemCache)
    {
        bool hasData = GameSaveMgr.Instance.tryGetBinaryDataByIdx(realIdx, out BaseBinarySave binary);
        slotItemCache.listText[0].text = T.t("save_slot") + (realIdx + 1).ToString();
        if (hasData && binary != null && binary.saveData.data.Count > 1)
        {
            slotItemCache.listText[1].text = string.Format("{0}{1}{2}",T.t("play_time"), Math.Round(binary.saveData.playsec / 3600f, 2),T.t("hours"));
            slotItemCache.listText[2].text = binary.saveData.markTime.ToString();
        }
        else
        {
            slotItemCache.listText[1].text = T.t("empty_slot");
            slotItemCache.listText[2].text = "";
        }
    }

    private void FlushSlots()
    {
        // Row i shows slot countRealIdx()[i], so row 3 always shows the current slot.
        int[] tempIdx = countRealIdx();
        for (int i = 0; i < tempIdx.Length; i++)
        {
            setItemDisplay(tempIdx[i], listItemCache[i]);
        }
    }

    /// <summary>
    /// slotIdx here is a row index from 0 to 6, not a save slot; only x is set.
    /// </summary>
    private Vector3 posxBySlotIdx(int slotIdx)
    {
        return new Vector3(posOffsetX[slotIdx], 0, 0);
    }
}
