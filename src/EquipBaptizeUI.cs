/*
 * Lists the player's equipment for baptizing, filtered by one of eight wrapping type tabs, sorted,
 * and shown eight rows at a time in a scrolling list. Changing tab runs a fixed chain:
 * InitEquipListLeft builds listEquip, SortItem orders it, CpuStartLeftShowIndex picks the visible
 * window, FlushEquipList fills the rows off screen, and the two Flush*Tips methods fill the
 * panels; the open fade then slides the rows in one after another. The left panel shows the
 * selected item's stats and its baptize cost and sets the cost flags. The right panel shows the
 * same header with its attributes hidden. Confirming checks both cost flags and asks yes/no, then
 * calls Baptize and opens EquipBaptizeOkUI with a copy of the item taken before the call.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipBaptizeUI : UIScene {

    public override string PrefabPath { get { return "ui/panel/equip_fuse/equip_baptize_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.FIRST; } }
    public override bool InterruptEvent { get { return true; } }
    public override bool isFullScreen { get { return true; } }
    public override bool DestroyWhenClose { get { return false; } }
    public override bool PauseGame { get { return true; } }

    /// <summary>
    /// Eight row views: the prefab row plus seven clones made in OnUIResLoaded. Row i shows
    /// listEquip[startShowIndex + i].
    /// </summary>
    private List<UICache> listEquCache = new List<UICache>();
    public List<Equipment> listEquip = new List<Equipment>();

    /// <summary>
    /// Tab 0 shows every type, tab 7 shows sub_type 0, and any other tab shows the sub_type equal
    /// to its index.
    /// </summary>
    private int currTabIndex;
    /// <summary>
    /// Index into listEquip of the selected item. It stays 0 when the list is empty, and SelectList
    /// keeps it within [0, totalItemCount - 1].
    /// </summary>
    private int currLeftIndex;
    private int maxTabCount;
    private int totalItemCount;
    private int onePageShowCount = 8;
    /// <summary>
    /// Index of the first listed item shown in row 0.
    /// </summary>
    private int startShowIndex;
    /// <summary>
    /// Slide-in progress for the rows. It starts at 1 and DoFade lowers it by 7 per second.
    /// </summary>
    private float itemPosLerp;
    /// <summary>
    /// Arrow bob phase: moves from -1 to 1, then wraps back to -1.
    /// </summary>
    private float arrowPosDelta;

    private Transform transArrowUp;
    private Transform transArrowDown;
    private Transform transNoWeapon;
    private Transform transNoWeaponTxt;

    private Vector3 arrowPosUp;
    private Vector3 arrowPosDown;
    private Vector3 equipListLeftPos;
    private Vector3 noWeaponLeftPos;
    private Canvas canvasArrow;

    protected override void OnUIResLoaded() {
        uiCache.listButton[0].onClick.AddListener(OnBtnChoose);
        // Buttons 1 to 4 go through HandlePress, so clicks and keys share one path. Buttons 5 to 8
        // shift the tab by -2, -1, +1 and +2.
        uiCache.listButton[1].onClick.AddListener(() => { HandlePress(KeyCode.Space); });
        uiCache.listButton[2].onClick.AddListener(() => { HandlePress(KeyCode.Tab); });
        uiCache.listButton[3].onClick.AddListener(() => { HandlePress(KeyCode.E); });
        uiCache.listButton[4].onClick.AddListener(() => { HandlePress(KeyCode.Escape); });
        uiCache.listButton[5].onClick.AddListener(() => { SelectTab(-2); });
        uiCache.listButton[6].onClick.AddListener(() => { SelectTab(-1); });
        uiCache.listButton[7].onClick.AddListener(() => { SelectTab(1); });
        uiCache.listButton[8].onClick.AddListener(() => { SelectTab(2); });

        transArrowUp = uiCache.listImage[17].transform;
        transArrowDown = uiCache.listImage[18].transform;
        // Resting arrow positions, saved because Tick offsets the arrows from them every frame.
        arrowPosUp = transArrowUp.localPosition;
        arrowPosDown = transArrowDown.localPosition;
        canvasArrow = uiCache.listGameObject[15].GetComponent<Canvas>();
        equipListLeftPos = uiCache.listTransform[0].localPosition;
        transNoWeapon = uiCache.listGameObject[1].transform;
        noWeaponLeftPos = transNoWeapon.localPosition;
        transNoWeaponTxt = uiCache.listText[1].transform;

        // The prefab row is reused as row 0, and the loop adds onePageShowCount - 1 clones under
        // the same parent.
        listEquCache.Add(uiCache.listGameObject[0].GetComponent<UICache>());
        for (int i = 1; i < onePageShowCount; ++i) {
            UICache cache = GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
            listEquCache.Add(cache);
        }

        maxTabCount = 8;
        OnReappear();
    }

    protected override void OnReappear() {
        TimerUtil.SetTimeOut(0.01f, InitController);

        // Clears any held up/down key repeat left over from the last time the scene was shown.
        putDownUpState = 0;
        uiCache.listTransform[0].localPosition = equipListLeftPos;
        transNoWeapon.localPosition = noWeaponLeftPos;
        transNoWeapon.localScale = Vector3.one;
        transNoWeaponTxt.localScale = Vector3.one;
        uiCache.listButton[2].gameObject.SetActive(true);
        uiCache.listButton[3].gameObject.SetActive(true);
        // The arrow object stays hidden until DoFade finishes sliding the rows in.
        uiCache.listGameObject[15].SetActive(false);
        itemPosLerp = 1;
        fadeState = FadeState.Open;

        currTabIndex = 0;
        // SelectTab(0) keeps the tab at 0 and rebuilds the whole list, panels and fade.
        SelectTab(0);
    }

    protected override void OnSortingOrderChange() {
        // The arrow canvas sorts one above the scene canvas, so the arrows draw over the list.
        canvasArrow.sortingOrder = canvas.sortingOrder + 1;
    }

    protected override void InitFade(FadeState state) {
        if (state == FadeState.Open) {
            DoFade(state, 0);
        }
    }

    /// <summary>
    /// Row i sits at x = -600 * clamp01(itemPosLerp + 0.2i), so higher rows stay out longer and
    /// arrive later. The fade ends once itemPosLerp reaches 1 - min(8, totalItemCount): with 3
    /// items it ends at -2, about 3/7 s after the start. With 0 items the limit is 1, so the call
    /// from InitFade already finishes the fade.
    /// </summary>
    protected override bool DoFade(FadeState state, float delta) {
        if (state == FadeState.Open) {
            itemPosLerp -= delta * 7;
            for (int i = 0; i < onePageShowCount; ++i) {
                UICache cache = listEquCache[i];
                Vector3 pos = cache.listTransform[0].localPosition;
                pos.x = -600 * Mathf.Clamp01(itemPosLerp + i * 0.2f);
                cache.listTransform[0].localPosition = pos;
            }
            if (itemPosLerp <= 1 - Mathf.Min(onePageShowCount, totalItemCount)) {
                uiCache.listGameObject[15].SetActive(true);
                return true;
            }
            return false;
        } else {
            // Every state other than Open finishes at once.
            return true;
        }
    }

    public override void InitLanguage() {
        uiCache.listText[3].text = T.t("base_att");
        uiCache.listText[18].text = T.t("base_att");
        uiCache.listText[29].text = T.t("other_att");
        uiCache.listText[31].text = T.t("other_att");
        uiCache.listText[32].text = T.t("choose");
        uiCache.listText[33].text = T.t("baptize");
        uiCache.listText[34].text = T.t("sort");
        uiCache.listText[35].text = T.t("switch_type");
        uiCache.listText[36].text = T.t("back_close");
		uiCache.listText[49].text = T.t("baptize_tips");

        uiCache.listText[37].text = T.t("no_type_weapon");

        uiCache.listText[39].text = T.t("fuse_expend");
    }

    private void InitController() {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "choose", uiCache.listImage[12], "u_d", new string[] { "gp_dpad_up", "gp_dpad_down" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "confirm_choose", uiCache.listImage[13], "space", new string[] { "gp_buttonSouth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "sort", uiCache.listImage[14], "kb_tab", new string[] { "gp_select" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "switch_type", uiCache.listImage[15], T.t("kb_q") + "/" + T.t("kb_e"), new string[] { "gp_leftShoulder", "gp_rightShoulder" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "close", uiCache.listImage[16], "kb_esc", new string[] { "gp_buttonEast" });
    }

    protected override void Tick(float delta) {
        //Tip箭头动画
        arrowPosDelta += delta * 2;
        // |arrowPosDelta| * 10 bobs the arrows 0 to 10 units away from their resting spots, with a
        // one-second period.
        arrowPosDelta = arrowPosDelta > 1 ? -1 : arrowPosDelta;
        float pos = arrowPosDelta < 0 ? -arrowPosDelta * 10 : arrowPosDelta * 10;
        transArrowUp.localPosition = arrowPosUp + Vector3.up * pos;
        transArrowDown.localPosition = arrowPosDown + Vector3.down * pos;

        // Holding up or down moves again after the 0.5 s delay set in HandlePress, and then every
        // 0.1 s.
        if (putDownUpState != 0) {
            putDownUpDelta -= delta;
            if (putDownUpDelta <= 0) {
                putDownUpDelta = 0.1f;
                SelectList(putDownUpState);
            }
        }
    }

    protected override void OnClose() { }

    private void OnBtnChoose() {
        if (totalItemCount == 0) { return; }
        // Past the last item, the index is set to -1 so the step of +1 wraps the selection to the
        // first item.
        if (currLeftIndex >= totalItemCount - 1) {
            currLeftIndex = -1;
        }
        SelectList(1);
    }

    protected override void HandlePress(KeyCode code) {
        switch (code) {
            case KeyCode.Space: OnBtnConfirm(); break;
            case KeyCode.Escape: AudioUtil.PlayClick(); Close(); break;
            case KeyCode.UpArrow: case KeyCode.DownArrow:
                putDownUpDelta = 0.5f;
                putDownUpState = code == KeyCode.UpArrow ? -1 : 1;
                SelectList(putDownUpState);
                break;
            case KeyCode.Q: SelectTab(-1); break;
            case KeyCode.E: SelectTab(1); break;
            case KeyCode.Tab: OnBtnSort(); break;
        }
    }

    protected override void HandleRelease(KeyCode code) {
        switch (code) {
            // A release clears the repeat only if it matches the held direction, so letting go of
            // the other arrow key does nothing.
            case KeyCode.UpArrow: putDownUpState = putDownUpState < 0 ? 0 : putDownUpState; break;
            case KeyCode.DownArrow: putDownUpState = putDownUpState > 0 ? 0 : putDownUpState; break;
        }
    }

    protected override void OnPointerDown(PointerEventData eventData) {
        GameObject pointerObj = eventData.pointerEnter;
        for (int i = 0; i < listEquCache.Count; ++i) {
            if (pointerObj == listEquCache[i].gameObject) {
                // Slot of the selected row on screen. Stepping by the difference selects the item
                // in the clicked row: e.g. currLeftIndex 5 and startShowIndex 2 put the selection
                // in slot 3, so clicking row 6 steps by 3, to item 8.
                int selectedIndex = currLeftIndex - startShowIndex;
                SelectList(i - selectedIndex);
                break;
            }
        }
    }

    private void OnBtnSort() {
        if (fadeState != FadeState.None) { return; }
        AudioUtil.PlayClick();
        // The callback below sorts this same list in place. currLeftIndex and startShowIndex stay
        // unchanged, so the selection stays at the same position, which may now hold a different
        // item.
        List<Equipment> listItem = listEquip;
        if (listItem.Count < 2) { return; }
        AudioUtil.PlayClick();
        EquipSortUI.Open((a, b) => {
            // Picking the current sort choice again skips the resort and refresh.
            if (sortA == a && sortB == b) { return; }
            sortA = a;
            sortB = b;
            SortItem(listItem);
            FlushEquipList();
            FlushLeftTips();
            FlushRightTips();
        }, sortA, sortB);
    }

    private void SortItem(List<Equipment> listItem) {
        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        // Order: equipped items first, then marked items, then quality (descending when sortA is
        // 0), then level (descending when sortB is 0), then enhancement level, whose direction
        // also follows sortB.
        listItem.Sort((a, b) => {
            bool ea = dpl.IsEquiped(a.id);
            bool eb = dpl.IsEquiped(b.id);
            if (ea != eb) { return ea ? -1 : 1; }
            if (a.mark != b.mark) { return a.mark ? -1 : 1; }
            if (a.quality != b.quality) { return sortA == 0 ? (b.quality - a.quality) : (a.quality - b.quality); }
            if (a.level != b.level) { return sortB == 0 ? (b.level - a.level) : (a.level - b.level); }
            return sortB == 0 ? b.enhancementLevel - a.enhancementLevel : a.enhancementLevel - b.enhancementLevel;
        });
    }

    private int sortA = 0, sortB = 0;
    private int putDownUpState;
    private float putDownUpDelta;
    private void OnBtnConfirm() {
        if (listEquip.Count == 0) { return; }
        if (fadeState != FadeState.None) { return; }
        AudioUtil.PlayClick();
        // haveCost1 and haveCost2 come from the last FlushLeftTips call for the selected item.
        if (!haveCost1) {
            SysInfoUI.OpenWith(T.t("lack_of_soul2"));
            return;
        } 
        if (!haveCost2) {
            SysInfoUI.OpenWith(T.t("lack_of_stone"));
            return;
        }
        // Stops held-key repeat so the selection can't move while the dialog is open.
        putDownUpState = 0;
		YesNoUI.OpenWith(T.t("do_baptize_tips"), T.t("yes"), T.t("no"), string.Empty, (b) => {
            if (b == 1) {
				var equ = listEquip[currLeftIndex];
				// The copy keeps the item's state from before Baptize changes it, so the result
				// screen can show old beside new.
				var oldEqu = equ.Copy();
                SingletonDataPool<DplPlayer>.Instance.Baptize(equ);
                FlushLeftTips();
                FlushRightTips();
                EquipBaptizeOkUI.OpenWith(oldEqu, equ);
                AbsItem.listCache.Add(oldEqu);
            }
        });
    }

    #region 左侧列表

    private void InitEquipListLeft() {
        List<AbsItem> listItem = SingletonDataPool<DplPlayer>.Instance.listEquipment;
        listEquip.Clear();
        // Maps the tab to a sub_type filter: tab 0 gives -1 (no filter), tab 7 gives 0, and tabs 1
        // to 6 give their own index.
        int type = currTabIndex == 0 ? -1 : currTabIndex == 7 ? 0 : currTabIndex;
        for (int i = 0; i < listItem.Count; ++i) {
            if (listItem[i] is Equipment) {
                Equipment equ = listItem[i] as Equipment;
                if (type == -1 || equ.cfgequip.sub_type == type) {
                    listEquip.Add(equ);
                }
            }
        }
        totalItemCount = listEquip.Count;
        // A new list always starts with the first item selected, at the top.
        currLeftIndex = 0;
        startShowIndex = 0;
    }

    /// <summary>
    /// Scrolls so the selection keeps one row above it and one row below it. Selecting at or above
    /// the top row moves the window to start one item earlier. Reaching row 6 moves the window so
    /// the selection sits in row 6. The start is then clamped to [0, totalItemCount - 8], and each
    /// arrow shows only when more items lie beyond it. E.g. 20 items, start 0, selecting 7 gives
    /// start 1.
    /// </summary>
    private void CpuStartLeftShowIndex() {
        startShowIndex = (currLeftIndex <= startShowIndex) ? currLeftIndex - 1
          : (currLeftIndex >= (startShowIndex + onePageShowCount - 2)) ? (currLeftIndex + 2 - onePageShowCount) : startShowIndex;
        startShowIndex = startShowIndex > (totalItemCount - onePageShowCount) ? (totalItemCount - onePageShowCount) : startShowIndex;
        startShowIndex = startShowIndex < 0 ? 0 : startShowIndex;
        uiCache.listImage[17].enabled = startShowIndex > 0;
        uiCache.listImage[18].enabled = startShowIndex < totalItemCount - onePageShowCount;
    }

    private void FlushEquipList(bool hide = false) {
        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        // With hide set, filled rows are placed at x = -1000 so the open fade can slide them in;
        // DoFade then sets their x.
        Vector3 pos = hide ? Vector3.left * 1000 : Vector3.zero;
        for (int i = 0; i < onePageShowCount; ++i) {
            int index = startShowIndex + i;
            // Rows past the end of the list are hidden, so a short list leaves the trailing rows
            // empty.
            if (index >= totalItemCount) {
                listEquCache[i].gameObject.SetActive(false);
                continue;
            }
            UICache cache = listEquCache[i];
            Equipment equip = listEquip[index];
            cache.gameObject.SetActive(true);
            cache.listTransform[0].localPosition = pos;
            cache.listText[0].text = equip.GetShowName();
            cache.listText[0].color = UIUtil.arrQualityColor[equip.quality];
            cache.listImage[0].sprite = UIUtil.GetIconBg(equip.quality);
            cache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
            cache.listImage[2].sprite = UIUtil.GetListItemBg(currLeftIndex == index);
            cache.listImage[2].SetNativeSize();
            cache.listImage[3].gameObject.SetActive(equip.enhancementLevel > 0);
            cache.listImage[3].sprite = UIUtil.GetEquipEnhanceLevelBg(currLeftIndex == index ? 1 : 0);
            cache.listImage[4].enabled = dpl.IsEquiped(equip.id);
            cache.listImage[5].enabled = equip.mark;
            cache.listText[1].text = string.Format("+{0}", equip.enhancementLevel);
        }
        // The "no weapon" notice shows only for an empty list.
        uiCache.listGameObject[1].SetActive(totalItemCount == 0);
    }

    private void SelectList(int addIndex) {
        int lastIndex = currLeftIndex;
        currLeftIndex += addIndex;
        // Clamps to the last index and then to 0. With an empty list both give 0, so the early
        // return skips the refresh.
        currLeftIndex = currLeftIndex >= totalItemCount ? totalItemCount - 1 : currLeftIndex;
        currLeftIndex = currLeftIndex < 0 ? 0 : currLeftIndex;
        if (lastIndex == currLeftIndex) { return; }

        AudioUtil.PlayClick();
        CpuStartLeftShowIndex();
        FlushEquipList();
        FlushLeftTips();
        FlushRightTips();
    }

    #endregion

    private void SelectTab(int addIndex) {
        AudioUtil.PlayPageTurning();
        currTabIndex += addIndex;
        // Wraps the tab by one lap of maxTabCount, which covers the ±2 steps; e.g. 7 + 1 gives 0
        // and 1 - 2 gives 7.
        currTabIndex = currTabIndex >= maxTabCount ? currTabIndex - maxTabCount : currTabIndex;
        currTabIndex = currTabIndex < 0 ? currTabIndex + maxTabCount : currTabIndex;
        // The five tab icons show tabs currTabIndex-2 to currTabIndex+2, wrapped, and the middle
        // icon (i == 2) uses the b variant.
        for (int i = 0; i < 5; ++i) {
            int tabIndex = currTabIndex - 2 + i;
            tabIndex = tabIndex >= maxTabCount ? tabIndex - maxTabCount : tabIndex;
            tabIndex = tabIndex < 0 ? tabIndex + maxTabCount : tabIndex;
            Image img = uiCache.listImage[i];
            img.sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/weapon" + tabIndex + (i == 2 ? "b.png" : "a.png"));
            img.SetNativeSize();
        }

        // This order matters: the list has to be rebuilt and sorted before the window and the rows
        // are computed from it.
        InitEquipListLeft();
        SortItem(listEquip);
        CpuStartLeftShowIndex();
        FlushEquipList(true);
        FlushLeftTips();
        FlushRightTips();
        itemPosLerp = 1;
        fadeState = FadeState.Open;
    }

    private bool haveCost1, haveCost2;
    private void FlushLeftTips() {
        Equipment equip = listEquip.Count == 0 ? null : listEquip[currLeftIndex];
        if (equip != null) {
            uiCache.listImage[5].sprite = UIUtil.GetTipsHeadBg(equip.quality);
            uiCache.listImage[21].sprite = UIUtil.GetTipsHeadBg2(equip.quality);
            uiCache.listImage[6].sprite = UIUtil.GetIconBg(equip.quality);
            uiCache.listImage[7].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
            uiCache.listImage[6].enabled = true;
            uiCache.listImage[7].enabled = true;
            uiCache.listText[0].text = equip.GetShowName(true);
            uiCache.listText[1].text = T.t("equip_type" + equip.cfgequip.sub_type);
            uiCache.listText[2].text = string.Format(T.t("equip_level"), equip.level);
            // Attributes 23 and 24 are a damage range. If either is set, it is shown; otherwise a
            // sub_type 4 item shows its shield ratios; otherwise the fields show dashes.
            int hurtLow = equip.attrs[23];
            int hurtHigh = equip.attrs[24];
            if (hurtLow != 0 || hurtHigh != 0) {
                uiCache.listText[41].text = T.t("hurt");
                uiCache.listText[42].text = "---";
                uiCache.listText[43].text = hurtLow + "-" + hurtHigh;
                uiCache.listText[44].text = "";
            } else if (equip.cfgequip.sub_type == 4) {
                uiCache.listText[41].text = T.t("fight_back_ratio");
                uiCache.listText[42].text = T.t("damage_ratio");
                Cfgshield_skill ss = Cfgshield_skill.Get(equip.skill);
                Scene.LogicScene scene = Singleton<Scene.LogicScene>.Instance;
                int type = scene.self.cfg.type;
                // Each ratio table is indexed by the player's skill ability level for the current
                // scene character's type.
                uiCache.listText[43].text = ss.fight_back_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(type, RogueSkillAbility.SHIELD_FIGHT_BACK_RATIO)] + "%";
                uiCache.listText[44].text = ss.damage_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(type, RogueSkillAbility.SHIELD_DAMAGE_RATIO)] + "%";
            } else {
                uiCache.listText[41].text = "---";
                uiCache.listText[42].text = "---";
                uiCache.listText[43].text = "";
                uiCache.listText[44].text = "";
            }
            int count = 0;
            // Shows the first five nonzero base attributes among indices 2 to 20, in rows
            // listGameObject[2..6], with names in listText[4..8] and values in listText[9..13].
            // The loop below hides the rows that are left.
            for (int i = 2; i <= 20; ++i) {
                if (equip.baseAttrs[i] != 0) {
                    uiCache.listGameObject[count + 2].SetActive(true);
                    uiCache.listText[count + 4].text = T.t("att_" + i);
                    uiCache.listText[count + 9].text = equip.baseAttrs[i].ToString();
                    ++count;
                    if (count >= 5) { break; }
                }
            }
            for (int i = count; i < 5; ++i) {
                uiCache.listGameObject[i + 2].SetActive(false);
            }
            if (equip.equipSkillCount > 0) {
                Cfgequip_skill cfg = Cfgequip_skill.Get(equip.arrEquipSkill[0]);
                // The skill damage is stored with 1000 as the neutral point, so the value shown is
                // the distance from 1000 divided by 10: 1150 and 850 both show 15.0.
                float value = Mathf.Abs(equip.arrEquipSkillDamage[0] - 1000) * 0.1f;
                uiCache.listText[14].text = string.Format(T.t(cfg.desc), value.ToString("f1"));
            } else {
                uiCache.listText[14].text = "";
            }
            int baptizeCount = equip.baptizeCount;
            // BAPTIZE_COST holds pairs of costs, a soul cost then a prop cost, one pair per
            // baptize count. Counts past the table use the last pair. E.g. length 6 gives 3 pairs,
            // and count 5 is clamped to 2, so the costs are read from indices 4 and 5.
            int maxBapizeCount = Cfgglobal.BAPTIZE_COST.Length / 2;
            baptizeCount = baptizeCount >= maxBapizeCount ? maxBapizeCount - 1 : baptizeCount;
            baptizeCount *= 2;
            int needCount = Cfgglobal.BAPTIZE_COST[baptizeCount];
            int haveCount = SingletonDataPool<DplPlayer>.Instance.soul;
            haveCost1 = haveCount >= needCount;
            // Shows need/have, with "have" in green when it is enough and red otherwise.
            uiCache.listText[40].text = needCount + "/" + (haveCost1 ? "<color=#00ff00>" : "<color=#ff0000>") + haveCount + "</color>";
            needCount = Cfgglobal.BAPTIZE_COST[baptizeCount + 1];
            haveCount = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50003);
            haveCost2 = haveCount >= needCount;
            uiCache.listText[38].text = needCount + "/" + (haveCost2 ? "<color=#00ff00>" : "<color=#ff0000>") + haveCount + "</color>";
        } else {
            uiCache.listImage[5].sprite = UIUtil.GetTipsHeadBg(1);
            uiCache.listImage[21].sprite = UIUtil.GetTipsHeadBg2(1);
            uiCache.listImage[6].enabled = false;
            uiCache.listImage[7].enabled = false;
            uiCache.listText[0].text = "";
            uiCache.listText[1].text = "";
            uiCache.listText[2].text = "";
            uiCache.listText[41].text = "---";
            uiCache.listText[42].text = "---";
            uiCache.listText[43].text = "";
            uiCache.listText[44].text = "";
            for (int i = 0; i < 5; ++i) {
                uiCache.listGameObject[i + 2].SetActive(false);
            }
            uiCache.listText[14].text = "";
            // With no item, only the amounts held are shown.
            uiCache.listText[38].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50003).ToString();
            uiCache.listText[40].text = SingletonDataPool<DplPlayer>.Instance.soul.ToString();
        }
    }

    private void FlushRightTips() {
        Equipment equip = listEquip.Count == 0 ? null : listEquip[currLeftIndex];
        if (equip != null) {
            uiCache.listImage[9].sprite = UIUtil.GetTipsHeadBg(equip.quality);
            uiCache.listImage[22].sprite = UIUtil.GetTipsHeadBg2(equip.quality);
            uiCache.listImage[10].sprite = UIUtil.GetIconBg(equip.quality);
            uiCache.listImage[11].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
            uiCache.listImage[10].enabled = true;
            uiCache.listImage[11].enabled = true;
            uiCache.listText[15].text = equip.GetShowName(true);
            uiCache.listText[16].text = T.t("equip_type" + equip.cfgequip.sub_type);
            uiCache.listText[17].text = string.Format(T.t("equip_level"), equip.level);
            int hurtLow = equip.attrs[23];
            int hurtHigh = equip.attrs[24];
            if (hurtLow != 0 || hurtHigh != 0) {
                uiCache.listText[45].text = T.t("hurt");
                uiCache.listText[46].text = "---";
                uiCache.listText[47].text = hurtLow + "-" + hurtHigh;
                uiCache.listText[48].text = "";
            } else if (equip.cfgequip.sub_type == 4) {
                uiCache.listText[45].text = T.t("fight_back_ratio");
                uiCache.listText[46].text = T.t("damage_ratio");
                Cfgshield_skill ss = Cfgshield_skill.Get(equip.skill);
                Scene.LogicScene scene = Singleton<Scene.LogicScene>.Instance;
                int type = scene.self.cfg.type;
                uiCache.listText[47].text = ss.fight_back_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(type, RogueSkillAbility.SHIELD_FIGHT_BACK_RATIO)] + "%";
                uiCache.listText[48].text = ss.damage_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(type, RogueSkillAbility.SHIELD_DAMAGE_RATIO)] + "%";
            } else {
                uiCache.listText[45].text = "---";
                uiCache.listText[46].text = "---";
                uiCache.listText[47].text = "";
                uiCache.listText[48].text = "";
            }
            // The right panel always shows five attribute rows whose names and values are "????",
            // in listGameObject[9..13] and listText[19..28].
            for (int i = 0; i < 5; ++i) {
                uiCache.listGameObject[i + 9].SetActive(true);
                uiCache.listText[i + 19].text = "????";
                uiCache.listText[i + 24].text = "????";
            }
            if (equip.equipSkillCount > 0) {
                Cfgequip_skill cfg = Cfgequip_skill.Get(equip.arrEquipSkill[0]);
                float value = Mathf.Abs(equip.arrEquipSkillDamage[0] - 1000) * 0.1f;
                uiCache.listText[30].text = string.Format(T.t(cfg.desc), value.ToString("f1"));
            } else {
                uiCache.listText[30].text = "";
            }
        } else {
            uiCache.listImage[9].sprite = UIUtil.GetTipsHeadBg(1);
            uiCache.listImage[22].sprite = UIUtil.GetTipsHeadBg2(1);
            uiCache.listImage[10].enabled = false;
            uiCache.listImage[11].enabled = false;
            uiCache.listText[15].text = "";
            uiCache.listText[16].text = "";
            uiCache.listText[17].text = "";
            uiCache.listText[45].text = "---";
            uiCache.listText[46].text = "---";
            uiCache.listText[47].text = "";
            uiCache.listText[48].text = "";
            for (int i = 0; i < 5; ++i) {
                uiCache.listGameObject[i + 9].SetActive(false);
            }
            uiCache.listText[30].text = "";
        }
    }
}
