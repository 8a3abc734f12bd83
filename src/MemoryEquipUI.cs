/*
 * Shows the soul-tree equipment screen: a scrolling list of the equipment offered for the selected
 * class, which is bought with soul, and a second view that records bag items into the player's
 * memory slots or removes them. Keyboard input goes through HandlePress and clicks go through
 * OnPointerUp. Both change selection fields and then call a Flush method, which redraws pooled
 * rows from DplPlayer data and may set tempEquip, the item that Buy, Sign and RemoveSign act on.
 * Each Flush method also sets upArrow and downArrow from the scroll position, and Tick bobs the
 * arrow pair whose resting positions SetArrowPos last stored.
 */
using System;
using Spine.Unity;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class MemoryEquipUI : UIScene
{
    /// <summary>
    /// Pooled rows for the main list. Row index equals the index into GetSoulEquipWith's array, and
    /// rows are hidden rather than destroyed when the list shrinks.
    /// </summary>
    private UICache[] listCache = new UICache[0];
    /// <summary>
    /// Selected row in the main list, kept between 0 and maxSoulEquipsLength by HandlePress.
    /// </summary>
    private int selectEquip;
    /// <summary>
    /// Item that Buy, Sign and RemoveSign act on. FlushEquips and FLushBagEquips set it from the
    /// highlighted row, and CloseSign clears it.
    /// </summary>
    private Equipment tempEquip;
    /// <summary>
    /// Current class, kept within 0..maxClass by the arrow keys, so there are 13 selectable
    /// classes.
    /// </summary>
    private int classID;
    private ScrollRectEx scroll;
    /// <summary>
    /// Pooled rows for the bag list in the record view; row i shows listEquipment[i].
    /// </summary>
    private UICache[] listEquips = new UICache[0];
    /// <summary>
    /// Pooled rows for the memory list. Rows are packed, so empty memory slots get no row.
    /// </summary>
    private UICache[] listSoulEquips = new UICache[0];
    private int selectSoulEquip;
    private int selectSignEquip;
    /// <summary>
    /// Which record-view list has focus: 0 is the bag and 1 is the memory slots.
    /// </summary>
    private int signFocus;
    private RectTransform fgTrans;
    private RectTransform bgTrans;
    private RectTransform progressTrans;
    private bool upArrow;
    private bool downArrow;
    /// <summary>
    /// Resting positions of the arrow pair that Tick currently animates. SetArrowPos replaces them
    /// when the view or the focus changes.
    /// </summary>
    private Vector3 upArrowPos;
    private Vector3 downArrowPos;
    /// <summary>
    /// Phase for the arrow bob; it grows by 2 per second.
    /// </summary>
    private float arrowOffset;
    private UICache[] listClassCache = new UICache[0];
    /// <summary>
    /// Highest class index. With visibleMaxClass at 5, the class strip shows five of the classes
    /// 0..12.
    /// </summary>
    private int maxClass = 12;
    private int visibleMaxClass = 5;
    /// <summary>
    /// One-shot flag read by the next Flush method, which scrolls its list to normalized position 1
    /// and clears the flag.
    /// </summary>
    private bool resetScroll;
    private bool sign_open;
    private float fadeDelta;
    private SkeletonGraphic progressBg;
    /// <summary>
    /// FlushEquips sets this to the index of the last non-null entry, or to the array length when
    /// every entry is null. It caps selectEquip when Down is pressed.
    /// </summary>
    private int maxSoulEquipsLength;

    public override string PrefabPath => "ui/panel/soul_tree/memory_equip_ui.prefab";

    public override SceneGroup Group => UI.SceneGroup.FIRST;

    public override bool isFullScreen => true;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        scroll = uiCache.listGameObject[1].GetComponent<ScrollRectEx>();
        // Templates [0], [2], [4] and [12] are cloned for rows and stay hidden. The record panel
        // [6] starts hidden and the main panel [7] starts shown.
        uiCache.listGameObject[0].SetActive(false);
        uiCache.listGameObject[2].SetActive(false);
        uiCache.listGameObject[4].SetActive(false);
        uiCache.listGameObject[6].SetActive(false);
        uiCache.listGameObject[7].SetActive(true);
        uiCache.listGameObject[12].SetActive(false);
        fgTrans = uiCache.listTransform[4] as RectTransform;
        bgTrans = uiCache.listTransform[3] as RectTransform;
        progressTrans = uiCache.listTransform[6] as RectTransform;
        // The main-view arrows [7] and [8] are animated first, so their resting positions are
        // stored here.
        upArrowPos = uiCache.listTransform[7].localPosition;
        downArrowPos = uiCache.listTransform[8].localPosition;
        // Shows a full bar until FlushEquips sets the real memory percentage.
        SetProgress(1f);
        progressBg = uiCache.listGameObject[20].GetComponent<SkeletonGraphic>();
    }

    public override void InitLanguage()
    {
        uiCache.listText[2].text = T.t("mem_record_key");
        uiCache.listText[3].text = T.t("record");
        uiCache.listText[4].text = T.t("space");
        uiCache.listText[5].text = T.t("buy");
        uiCache.listText[6].text = T.t("mem_remove_key");
        uiCache.listText[7].text = T.t("remove");
        uiCache.listText[8].text = T.t("esc");
        uiCache.listText[9].text = T.t("close");
    }

    protected override void OnReappear()
    {
        // Restarts the bar animation from idle when the scene comes back, dropping the tracks that
        // DoFade started.
        progressBg.AnimationState.ClearTracks();
        progressBg.AnimationState.SetAnimation(0, "idle", loop: true);
    }

    private void OpenEquipTips()
    {
        if (tempEquip != null)
        {
            // Tips open at a fixed position, and only when a main-list item is selected.
            ItemTipsUI.ShowItem(tempEquip, new Vector3(-540f, 530f, 0f));
        }
    }

    private void CloseEquipTips()
    {
        UIManager.Instance.CloseScene<ItemTipsUI>();
    }

    /// <summary>
    /// First class index of the window FlushClass draws, which click slots are counted from.
    /// </summary>
    private int GetClassWindowStart()
    {
        // The window starts two before the selected class so that the selection sits in the middle
        // slot. For example, classID 5 gives 3 and slots 3..7. Near the start, classID 1 gives -1,
        // which is clamped to 0.
        int value = classID - 2;
        if (value < 0)
        {
            value = 0;
        }
        if (value + visibleMaxClass > maxClass)
        {
            // Near the end, the window is pinned so its last slot is maxClass. For example,
            // classID 11 gives 9, and 9 + 5 > 12, so the start becomes 8 and the slots are 8..12.
            value = maxClass - 4;
        }
        return value;
    }

    private void FlushClass()
    {
        int num = 0;
        int value = GetClassWindowStart();
        // Draws visibleMaxClass slots; slot num shows class i, so slot 0 is the window start.
        for (int i = value; i < value + visibleMaxClass; i++)
        {
            if (num >= listClassCache.Length)
            {
                // Each slot is created from template [12] the first time it is needed and reused
                // after that.
                GameObject gameObject = UnityEngine.Object.Instantiate(uiCache.listGameObject[12], uiCache.listTransform[5]);
                gameObject.SetActive(value: true);
                ArrayUtil.Add(ref listClassCache, gameObject.GetComponent<UICache>());
            }
            // The selected class gets the select background and the b icon; the others get normal
            // and a.
            listClassCache[num].listImage[0].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/type1_" + ((classID == i) ? "select" : "normal") + ".png");
            listClassCache[num].listImage[1].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/equip/weapon{i}{((classID == i) ? "b" : "a")}.png");
            num++;
        }
        // Closes the tips here. HandlePress and OnPointerUp run FlushEquips after FlushClass, so
        // the tips reopen, while Init runs FlushEquips before it, so Init ends with the tips
        // closed.
        CloseEquipTips();
    }

    private void SetProgress(float percent)
    {
        // Foreground height is the background height times percent. For example, 0.25 on a
        // background 400 high gives 100, and the label reads 25%.
        fgTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, bgTrans.rect.height * percent);
        uiCache.listText[1].text = $"{percent * 100f}%";
    }

    public static void Open()
    {
        MemoryEquipUI memoryEquipUI = UIManager.Instance.FindOrOpenScene<MemoryEquipUI>();
        // Set before Init so that the first FlushEquips scrolls the list to position 1.
        memoryEquipUI.resetScroll = true;
        memoryEquipUI.Init();
        memoryEquipUI.fadeState = FadeState.Open;
    }

    private void Init()
    {
        FlushEquips();
        FlushClass();
    }

    private void FlushEquips()
    {
        // Entries may be null; a null entry keeps its row index but leaves that row hidden.
        Equipment[] soulEquipWith = SingletonDataPool<DplPlayer>.Instance.GetSoulEquipWith(classID);
        maxSoulEquipsLength = soulEquipWith.Length;
        upArrow = false;
        downArrow = false;
        int num = 0;
        tempEquip = null;
        // Object [13] is shown only when the class has no entries at all.
        uiCache.listGameObject[13].SetActive(soulEquipWith.Length == 0);
        // Every pooled row is hidden first, and then the rows for non-null entries are shown
        // again.
        for (int i = 0; i < listCache.Length; i++)
        {
            listCache[i].gameObject.SetActive(value: false);
        }
        for (int j = 0; j < soulEquipWith.Length; j++)
        {
            Equipment equipment = soulEquipWith[j];
            // A row is created for every index, null or not, so listCache[num] lines up with
            // soulEquipWith[num].
            if (num >= listCache.Length)
            {
                UICache componentGet = UnityEngine.Object.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
                ArrayUtil.Add(ref listCache, componentGet);
            }
            if (equipment != null)
            {
                listCache[num].gameObject.SetActive(value: true);
                SetItem(equipment, listCache[num], num);
                // tempEquip becomes the selected entry. If that entry is null, tempEquip stays
                // null from the reset above.
                if (selectEquip == num)
                {
                    tempEquip = equipment;
                }
                maxSoulEquipsLength = num;
            }
            num++;
        }
        // Scrolls so the selected row is visible. If resetScroll is set, the next step overrides
        // this with position 1.
        if (selectEquip < maxSoulEquipsLength)
        {
            scroll.MoveToItem(listCache[selectEquip].transform);
        }
        if (resetScroll)
        {
            resetScroll = false;
            scroll.verticalNormalizedPosition = 1f;
        }
        if (listCache.Length != 0)
        {
            // The position is rounded to two places, so 0.996 counts as 1 (down arrow only) and
            // 0.004 counts as 0 (up arrow only); anything between shows both arrows. With no rows,
            // both flags stay false.
            double num2 = Math.Round(scroll.verticalNormalizedPosition, 2);
            if (num2 == 1.0)
            {
                upArrow = false;
                downArrow = true;
            }
            else if (num2 > 0.0 && num2 < 1.0)
            {
                upArrow = true;
                downArrow = true;
            }
            else if (num2 <= 0.0)
            {
                upArrow = true;
                downArrow = false;
            }
        }
        // Reopens the tips for the new tempEquip; nothing opens when it is null.
        OpenEquipTips();
        SetProgress(SingletonDataPool<DplPlayer>.Instance.GetMemoryPercent());
        // The count label reads recorded slots over the slot limit, for example 3/5.
        uiCache.listText[0].text = $"{SingletonDataPool<DplPlayer>.Instance.epuipMemoryCount}/{SingletonDataPool<DplPlayer>.Instance.equipMemoryMax}";
    }

    protected override void InitFade(FadeState state)
    {
        // Before the slide-in, the panel is shifted along x by its own width.
        progressTrans.anchoredPosition = new Vector2(progressTrans.sizeDelta.x, progressTrans.anchoredPosition.y);
    }

    protected override bool DoFade(FadeState state, float delta)
    {
        // At speed 6 the slide finishes after about 1/6 second of deltas, and the value is clamped
        // to 1.
        fadeDelta += delta * 6f;
        fadeDelta = ((fadeDelta > 1f) ? 1f : fadeDelta);
        // Lerps x from the panel width down to 0 and leaves y as it is. For example, width 300 at
        // fadeDelta 0.5 gives x 150.
        progressTrans.anchoredPosition = Vector3.Lerp(new Vector3(progressTrans.sizeDelta.x, progressTrans.anchoredPosition.y), new Vector3(0f, progressTrans.anchoredPosition.y), fadeDelta);
        if (fadeDelta >= 1f)
        {
            // At the end, active plays once on track 0 and active_loop is queued on track 1 after
            // 0.833 seconds.
            progressBg.AnimationState.SetAnimation(0, "active", loop: false);
            progressBg.AnimationState.AddAnimation(1, "active_loop", loop: true, 0.833f);
        }
        return fadeDelta >= 1f;
    }

    private void SetItem(Equipment equipment, UICache itemCache, int count)
    {
        itemCache.listImage[0].sprite = UIUtil.GetIconBg(equipment.quality);
        itemCache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(equipment.cfg.icon);
        // Uses the highlight background when this row index is selectEquip.
        itemCache.listImage[2].sprite = UIUtil.GetListItemBg(selectEquip == count);
        itemCache.listText[0].text = T.t(equipment.cfg.name);
        itemCache.listText[1].text = "";
        // The price label is refilled with the item's buy price on every draw, so a pooled row
        // always shows the current item's price.
        itemCache.listText[2].text = equipment.BuySoulPrice.ToString();
        // The price text is parsed back to an int and shown white only when it is strictly below
        // the player's soul. For example, a price of 99 with 100 soul is white, and a price of 100
        // is red.
        itemCache.listText[2].color = ((Convert.ToInt32(itemCache.listText[2].text) < SingletonDataPool<DplPlayer>.Instance.soul) ? Color.white : Color.red);
    }

    private void OpenSign()
    {
        // Hides [21] while the record view is open; CloseSign shows it again.
        uiCache.listGameObject[21].SetActive(false);
        // Runs while sign_open is still false, so SetArrowPos takes its main-view branch: it
        // restores the main arrows and loads the bag arrows' resting positions.
        SetArrowPos(open: true);
        sign_open = true;
        UIManager.Instance.CloseScene<ItemTipsUI>();
        uiCache.listGameObject[6].SetActive(true);
        uiCache.listGameObject[7].SetActive(false);
        // Each Flush method consumes resetScroll, so the flag is set again before each list to
        // start both lists at position 1.
        resetScroll = true;
        FLushBagEquips();
        resetScroll = true;
        FlushSoulEquips();
    }

    private void FLushBagEquips()
    {
        // Row i is drawn from listEquipment[i], and rows are added when the bag has more items
        // than rows.
        var list = SingletonDataPool<DplPlayer>.Instance.listEquipment;
        upArrow = false;
        downArrow = false;
        for (int i = 0; i < list.Count; i++)
        {
            var absItem = list[i];
            // A row is highlighted only when the bag has focus and the row is the selected index.
            bool flag = signFocus == 0 && selectSignEquip == i;
            if (i >= listEquips.Length)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(uiCache.listGameObject[2], uiCache.listTransform[1]);
                gameObject.SetActive(value: true);
                UICache componentGet = gameObject.GetComponent<UICache>();
                ArrayUtil.Add(ref listEquips, componentGet);
            }
            var itemCache = listEquips[i];
            if (itemCache != null)
            {
                itemCache.listText[0].text = T.t(absItem.cfg.name);
                itemCache.listImage[0].sprite = UIUtil.GetIconBg(absItem.quality);
                itemCache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(absItem.cfg.icon);
                itemCache.listImage[2].sprite = UIUtil.GetListItemBg(flag);
            }
            if (flag)
            {
                // tempEquip takes the highlighted item, or null when that item is not an
                // Equipment. When no row is highlighted, it keeps its earlier value.
                tempEquip = (absItem as Equipment);
            }
        }
        // The bag list scrolls through the ScrollRectEx on [3], and the arrow flags then follow
        // the same rounding as in FlushEquips.
        if (selectSignEquip < listEquips.Length)
        {
            uiCache.listGameObject[3].GetComponent<ScrollRectEx>().MoveToItem(listEquips[selectSignEquip].transform);
        }
        if (resetScroll)
        {
            resetScroll = false;
            uiCache.listGameObject[3].GetComponent<ScrollRectEx>().verticalNormalizedPosition = 1f;
        }
        if (listEquips.Length == 0)
        {
            return;
        }
        double num = Math.Round(uiCache.listGameObject[3].GetComponent<ScrollRectEx>().verticalNormalizedPosition, 2);
        if (num == 1.0)
        {
            upArrow = false;
            downArrow = true;
        }
        else if (num > 0.0 && num < 1.0)
        {
            upArrow = true;
            downArrow = true;
        }
        else if (num <= 0.0)
        {
            upArrow = true;
            downArrow = false;
        }
    }

    private void FlushSoulEquips()
    {
        // Empty memory slots are skipped without using a row, so num counts only filled slots.
        Equipment[] soulEquip = SingletonDataPool<DplPlayer>.Instance.soulEquip;
        int num = 0;
        upArrow = false;
        downArrow = false;
        for (int i = 0; i < listSoulEquips.Length; i++)
        {
            listSoulEquips[i].gameObject.SetActive(value: false);
        }
        for (int j = 0; j < soulEquip.Length; j++)
        {
            // The highlight compares selectSoulEquip with the slot index j, while the row used is
            // num. The two match only when no empty slot comes earlier.
            bool flag = signFocus == 1 && selectSoulEquip == j;
            Equipment equipment = soulEquip[j];
            if (equipment == null)
            {
                continue;
            }
            if (num >= listSoulEquips.Length)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(uiCache.listGameObject[4], uiCache.listTransform[2]);
                gameObject.SetActive(value: true);
                UICache componentGet = gameObject.GetComponent<UICache>();
                ArrayUtil.Add(ref listSoulEquips, componentGet);
            }
            var itemCache = listSoulEquips[num];
            if (itemCache != null)
            {
                itemCache.gameObject.SetActive(value: true);
                itemCache.listText[0].text = equipment.cfg.name;
                itemCache.listImage[0].sprite = UIUtil.GetIconBg(equipment.quality);
                itemCache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(equipment.cfg.icon);
                itemCache.listImage[2].sprite = UIUtil.GetListItemBg(flag);
            }
            num++;
        }
        _ = (float)selectSoulEquip / (float)soulEquip.Length;
        // The memory list scrolls through the ScrollRectEx on [5].
        if (selectSoulEquip < listSoulEquips.Length)
        {
            uiCache.listGameObject[5].GetComponent<ScrollRectEx>().MoveToItem(listSoulEquips[selectSoulEquip].transform);
        }
        if (resetScroll)
        {
            resetScroll = false;
            uiCache.listGameObject[5].GetComponent<ScrollRectEx>().verticalNormalizedPosition = 1f;
        }
        if (listEquips.Length == 0)
        {
            return;
        }
        double num2 = Math.Round(uiCache.listGameObject[5].GetComponent<ScrollRectEx>().verticalNormalizedPosition, 2);
        if (num2 == 1.0)
        {
            upArrow = false;
            downArrow = true;
        }
        else if (num2 > 0.0 && num2 < 1.0)
        {
            upArrow = true;
            downArrow = true;
        }
        else if (num2 <= 0.0)
        {
            upArrow = true;
            downArrow = false;
        }
    }

    private void RemoveSign(int index)
    {
        // Removes only when the memory side has focus and tempEquip is set. tempEquip comes from
        // the last bag or main-list redraw, because FlushSoulEquips does not set it.
        if (signFocus == 1 && tempEquip != null)
        {
            SingletonDataPool<DplPlayer>.Instance.RemoveSoulEquipMemory(index);
            FlushSoulEquips();
        }
    }

    /// <summary>
    /// With focus on the bag, the selection is recorded while the recorded slot count is under
    /// equipMemoryMax. Otherwise focus moves to the memory side. With focus on the memory side,
    /// tempEquip is recorded if set and a slot is free, and focus returns to the bag.
    /// </summary>
    private void Sign()
    {
        if (signFocus == 0)
        {
            if (tempEquip != null)
            {
                if (SingletonDataPool<DplPlayer>.Instance.epuipMemoryCount < SingletonDataPool<DplPlayer>.Instance.equipMemoryMax)
                {
                    // The current count is passed as the slot index. For example, with 3 of 5
                    // slots recorded, the item goes to slot 3.
                    SingletonDataPool<DplPlayer>.Instance.SetSoulEquipMemory(tempEquip, SingletonDataPool<DplPlayer>.Instance.epuipMemoryCount);
                    FlushSoulEquips();
                    return;
                }
                // When every slot is used, focus jumps to the memory list, and both lists redraw
                // so the highlight moves there.
                signFocus = 1;
                FLushBagEquips();
                FlushSoulEquips();
            }
            return;
        }
        if (tempEquip != null && SingletonDataPool<DplPlayer>.Instance.epuipMemoryCount < SingletonDataPool<DplPlayer>.Instance.equipMemoryMax)
        {
            SingletonDataPool<DplPlayer>.Instance.SetSoulEquipMemory(tempEquip, SingletonDataPool<DplPlayer>.Instance.epuipMemoryCount);
        }
        signFocus = 0;
        FLushBagEquips();
        FlushSoulEquips();
    }

    private void CloseSign()
    {
        uiCache.listGameObject[6].SetActive(false);
        uiCache.listGameObject[7].SetActive(true);
        sign_open = false;
        // tempEquip is cleared so that FlushEquips picks it again from selectEquip instead of
        // keeping a bag item.
        tempEquip = null;
        // With false, SetArrowPos only reloads the main arrows' resting positions, ready for Tick
        // in the main view.
        SetArrowPos(open: false);
        FlushEquips();
        uiCache.listGameObject[21].SetActive(true);
    }

    private void Buy()
    {
        if (tempEquip != null && SingletonDataPool<DplPlayer>.Instance.soul >= tempEquip.BuySoulPrice)
        {
            // Soul is deducted and one copy is added to the inventory on every affordable press; the reward
            // popup shows sid with a count of 1.
            SingletonDataPool<DplPlayer>.Instance.CostSoul(tempEquip.BuySoulPrice);
            AbsItem absItem = tempEquip.Copy();
            SingletonDataPool<DplPlayer>.Instance.AddItem(absItem);
            GetRewardUI.OpenWith(new int[2]
            {
                absItem.sid,
                1
            });
        }
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                if (sign_open)
                {
                    switch (signFocus)
                    {
                        case 0:
                            selectSignEquip--;
                            if (selectSignEquip < 0)
                            {
                                selectSignEquip = 0;
                            }
                            FLushBagEquips();
                            break;
                        case 1:
                            selectSoulEquip--;
                            if (selectSoulEquip < 0)
                            {
                                selectSoulEquip = 0;
                            }
                            FlushSoulEquips();
                            break;
                    }
                }
                else
                {
                    selectEquip--;
                    if (selectEquip < 0)
                    {
                        selectEquip = 0;
                    }
                    FlushEquips();
                }
                break;
            case KeyCode.DownArrow:
                if (sign_open)
                {
                    switch (signFocus)
                    {
                        case 0:
                            selectSignEquip++;
                            // Bag selection is capped at the last pooled bag row. With no rows the
                            // cap gives -1, which the next check lifts to 0.
                            if (selectSignEquip >= listEquips.Length)
                            {
                                selectSignEquip = listEquips.Length - 1;
                            }
                            if (selectSignEquip < 0)
                            {
                                selectSignEquip = 0;
                            }
                            FLushBagEquips();
                            break;
                        case 1:
                            selectSoulEquip++;
                            // Memory selection is capped at the recorded count minus one.
                            if (selectSoulEquip >= SingletonDataPool<DplPlayer>.Instance.epuipMemoryCount)
                            {
                                selectSoulEquip = SingletonDataPool<DplPlayer>.Instance.epuipMemoryCount - 1;
                            }
                            if (selectSoulEquip < 0)
                            {
                                selectSoulEquip = 0;
                            }
                            FlushSoulEquips();
                            break;
                    }
                }
                else
                {
                    selectEquip++;
                    // Main selection is capped at the maxSoulEquipsLength left by the last
                    // FlushEquips.
                    if (selectEquip > maxSoulEquipsLength)
                    {
                        selectEquip = maxSoulEquipsLength;
                    }
                    FlushEquips();
                }
                break;
            case KeyCode.LeftArrow:
                if (sign_open)
                {
                    // In the record view, Left and Right move focus between the bag (0) and memory
                    // (1) and move the animated arrow pair.
                    signFocus--;
                    if (signFocus < 0)
                    {
                        signFocus = 0;
                    }
                    SetArrowPos(open: true);
                    break;
                }
                // Outside the record view, Left and Right change the class within 0..maxClass.
                // FlushClass runs first because it closes the tips, and FlushEquips then reopens
                // them for the new list.
                classID--;
                if (classID < 0)
                {
                    classID = 0;
                }
                FlushClass();
                FlushEquips();
                break;
            case KeyCode.RightArrow:
                if (sign_open)
                {
                    signFocus++;
                    if (signFocus > 1)
                    {
                        signFocus = 1;
                    }
                    SetArrowPos(open: true);
                    break;
                }
                classID++;
                if (classID > maxClass)
                {
                    classID = maxClass;
                }
                FlushClass();
                FlushEquips();
                break;
            case KeyCode.Space:
                if (sign_open)
                {
                    // signFocus is checked before each call and RemoveSign leaves it unchanged, so
                    // only one of the two runs per press.
                    if (signFocus == 1)
                    {
                        RemoveSign(selectSoulEquip);
                    }
                    if (signFocus == 0)
                    {
                        Sign();
                    }
                    // The memory list is redrawn after either action so that recorded or removed
                    // slots show at once.
                    FlushSoulEquips();
                }
                else
                {
                    Buy();
                }
                break;
            case KeyCode.Escape:
                if (sign_open)
                {
                    CloseSign();
                }
                else
                {
                    Close();
                }
                // The tips are closed whichever view was left.
                UIManager.Instance.CloseScene<ItemTipsUI>();
                break;
            case KeyCode.V:
                OpenSign();
                break;
        }
    }

    private void SetArrowPos(bool open)
    {
        // Tick writes bobbing offsets into the arrow transforms. So before a switch, the pair that
        // was animating is put back at its stored resting position, and the new pair's current
        // position is then read as its rest.
        if (open)
        {
            if (sign_open)
            {
                switch (signFocus)
                {
                    case 0:
                        uiCache.listTransform[11].localPosition = upArrowPos;
                        uiCache.listTransform[12].localPosition = downArrowPos;
                        // Focus 0 restores the memory arrows [11]/[12] and loads the bag arrows
                        // [9]/[10]; focus 1 does the reverse.
                        upArrowPos = uiCache.listTransform[9].localPosition;
                        downArrowPos = uiCache.listTransform[10].localPosition;
                        break;
                    case 1:
                        uiCache.listTransform[9].localPosition = upArrowPos;
                        uiCache.listTransform[10].localPosition = downArrowPos;
                        upArrowPos = uiCache.listTransform[11].localPosition;
                        downArrowPos = uiCache.listTransform[12].localPosition;
                        break;
                }
            }
            else
            {
                // Leaving the main view restores arrows [7]/[8] and loads the bag arrows.
                uiCache.listTransform[7].localPosition = upArrowPos;
                uiCache.listTransform[8].localPosition = downArrowPos;
                upArrowPos = uiCache.listTransform[9].localPosition;
                downArrowPos = uiCache.listTransform[10].localPosition;
            }
        }
        else
        {
            // Returning to the main view reads [7]/[8] again; they were restored when the record
            // view opened.
            upArrowPos = uiCache.listTransform[7].localPosition;
            downArrowPos = uiCache.listTransform[8].localPosition;
        }
    }

    protected override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Ignores releases that end a drag, so scrolling a list does not select a row.
        if (eventData.dragging)
        {
            return;
        }
        // The object under the pointer is matched by reference against row roots and buttons.
        var gameObject = eventData.pointerEnter;
        if (sign_open)
        {
            int num = Array.FindIndex(listEquips, (UICache x) => x.gameObject == gameObject);
            if (num != -1)
            {
                // Clicking a row also moves focus to that row's list.
                selectSignEquip = num;
                signFocus = 0;
                FLushBagEquips();
            }
            int num2 = Array.FindIndex(listSoulEquips, (UICache x) => x.gameObject == gameObject);
            if (num2 != -1)
            {
                selectSoulEquip = num2;
                signFocus = 1;
                FlushSoulEquips();
            }
        }
        else
        {
            int num3 = Array.FindIndex(listCache, (UICache x) => x.gameObject == gameObject);
            if (num3 != -1)
            {
                selectEquip = num3;
                FlushEquips();
                return;
            }
            int num4 = Array.FindIndex(listClassCache, (UICache x) => x.gameObject == gameObject);
            if (num4 != -1)
            {
                // The index is the clicked slot in the visible window, so the window start is
                // added to get the absolute class number.
                classID = GetClassWindowStart() + num4;
                FlushClass();
                FlushEquips();
            }
        }
        if (gameObject == uiCache.listGameObject[8])
        {
            OpenSign();
            return;
        }
        if (gameObject == uiCache.listGameObject[9])
        {
            if (sign_open)
            {
                Sign();
                FlushSoulEquips();
                return;
            }
            Buy();
            return;
        }
        if (gameObject == uiCache.listGameObject[10])
        {
            RemoveSign(selectSoulEquip);
            return;
        }

        if (gameObject == uiCache.listGameObject[11])
        {
            if (sign_open)
            {
                CloseSign();
            }
            else
            {
                Close();
            }
            UIManager.Instance.CloseScene<ItemTipsUI>();
        }
    }

    protected override void Tick(float delta)
    {
        base.Tick(delta);
        // The bob phase advances 2 per second and the amplitude is 10, so one cycle takes about
        // 3.14 seconds. For example, at phase pi/2 the up arrow sits 10 above rest and the down
        // arrow 10 below.
        arrowOffset += delta * 2f;
        if (sign_open)
        {
            if (signFocus == 0)
            {
                // With bag focus, arrows [16]/[17] are toggled from the flags and moved around the
                // stored resting positions.
                uiCache.listGameObject[16].SetActive(upArrow);
                uiCache.listGameObject[17].SetActive(downArrow);
                if (upArrow)
                {
                    uiCache.listTransform[9].localPosition = upArrowPos + Vector3.up * Mathf.Sin(arrowOffset) * 10f;
                }
                if (downArrow)
                {
                    uiCache.listTransform[10].localPosition = downArrowPos + Vector3.down * Mathf.Sin(arrowOffset) * 10f;
                }
            }
            else
            {
                // Any focus other than 0 or 1 leaves the arrows untouched.
                if (signFocus != 1)
                {
                    return;
                }
                uiCache.listGameObject[18].SetActive(upArrow);
                uiCache.listGameObject[19].SetActive(downArrow);
                if (upArrow)
                {
                    uiCache.listTransform[11].localPosition = upArrowPos + Vector3.up * Mathf.Sin(arrowOffset) * 10f;
                }
                if (downArrow)
                {
                    uiCache.listTransform[12].localPosition = downArrowPos + Vector3.down * Mathf.Sin(arrowOffset) * 10f;
                }
            }
            return;
        }
        // The main view uses [14]/[15] for visibility and transforms [7]/[8] for movement.
        uiCache.listGameObject[14].SetActive(upArrow);
        uiCache.listGameObject[15].SetActive(downArrow);
        if (upArrow)
        {
            uiCache.listTransform[7].localPosition = upArrowPos + Vector3.up * Mathf.Sin(arrowOffset) * 10f;
        }
        if (downArrow)
        {
            uiCache.listTransform[8].localPosition = downArrowPos + Vector3.down * Mathf.Sin(arrowOffset) * 10f;
        }
    }
}
