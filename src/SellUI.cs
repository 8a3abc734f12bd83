/*
 * A pop-up, game-pausing sell screen that lists the player's sellable sundries or unequipped
 * equipment. The user picks a quantity for one row, or builds a multi-selection, and sold items
 * are turned into a coin prop. Init, or a tab change, rebuilds listItem from the player data,
 * sorts it, clears the parallel listChooseNum, then redraws the eight pooled rows and the price
 * texts. Keys, held arrows repeated in Tick, and pointer clicks all move currIndex through
 * SelectList, which scrolls startIndex so the selection stays visible. After a sale the list is
 * rebuilt and FlushSelect runs on a short timer to repair the selection.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

class SellUI : UIScene
{
    public override string PrefabPath => "ui/panel/other/sell_ui.prefab";
    public override SceneGroup Group => SceneGroup.POP;
    public override bool isFullScreen => true;
    public override bool InterruptEvent => true;
    public override bool PauseGame => true;
    public override bool DestroyWhenClose => false;

    /// <summary>
    /// One row view per visible slot; slot i displays listItem[startIndex + i].
    /// </summary>
    private List<UICache> listCache = new List<UICache>();
    private List<AbsItem> listItem = new List<AbsItem>();
    /// <summary>
    /// Parallel to listItem by index: a positive entry is the quantity chosen for multi-sell, and
    /// zero means not chosen. SortItem reorders listItem without moving these entries, so the two
    /// lists are always rebuilt or cleared together.
    /// </summary>
    private List<int> listChooseNum = new List<int>();
    int currType;           // 0雑货 1装备
    /// <summary>
    /// Rows visible at once, and also the number of pooled row views built in OnUIResLoaded.
    /// </summary>
    int onePageShowCount = 8;
    int startIndex;
    int currIndex;
    int totalCount;
    /// <summary>
    /// Quantity to sell for the selected row, kept within 0 and that item's count by
    /// FlushSingleSellPrice.
    /// </summary>
    int currNum;
    /// <summary>
    /// Snapshot of totalCount taken just before a sale, compared afterwards in FlushSelect.
    /// </summary>
    int lastTotal;
    /// <summary>
    /// Oscillates within [-1, 1] and drives the bobbing of the scroll arrows in Tick.
    /// </summary>
    float arrowPosDelta;
    Vector3 arrowPosUp;
    Vector3 arrowPosDown;
    Vector3 tipsPos = new Vector3(46, 400, 0);
    Transform transArrowUp;
    Transform transArrowDown;
    /// <summary>
    /// Sum of SellPrice times chosen quantity over all multi-selected rows; recomputed by
    /// FlushTotalSellPrice and credited by SellMulti.
    /// </summary>
    int multiTotalPrice = 0;
    /// <summary>
    /// Held-arrow direction: positive after an Up press, negative after a Down press, zero once
    /// released. Tick auto-repeats the selection while it is nonzero.
    /// </summary>
    int putDownUpState;
    /// <summary>
    /// Countdown in seconds until the next auto-repeat step.
    /// </summary>
    float putDownUpDelta;
    /// <summary>
    /// True while R is held, so rows reached during auto-repeat are toggled into the
    /// multi-selection.
    /// </summary>
    bool isJDown;
    /// <summary>
    /// Set when auto-repeat moved the selection; Tick defers the tips and price refresh until the
    /// arrow is released.
    /// </summary>
    bool hasTickChange;

    #region tab
    /// <summary>
    /// Highest equipment tab index; tab selection wraps between 0 and this value.
    /// </summary>
    int maxTabIndex;
    int currTabIndex;        // 武器当前tab
    /// <summary>
    /// SelectTab clamps this to maxTabIndex - 4, so each of the five visible tab buttons maps to a
    /// real tab.
    /// </summary>
    int tabStartShowIndex;  //  [0,3]

    #region 过滤方式
    int sortA; // 品质排序 0从优到差  !0相反
    int sortB; // 装备级排序 0从高到低 !0相反，武器强化排序 0从高到低 !0相反
    #endregion

    #endregion
    /// <summary>
    /// Reuses or opens the scene and initializes it; type 1 lists equipment with tabs, and any
    /// other value lists props.
    /// </summary>
    public static void OpenWith(int type)
    {
        UIManager.Instance.FindOrOpenScene<SellUI>().Init(type);
    }

    protected override void OnUIResLoaded()
    {
        // Handlers are bound by button position in the prefab; index 4 gets no listener here.
        uiCache.listButton[0].onClick.AddListener(OnBtnSell);
        uiCache.listButton[1].onClick.AddListener(OnBtnClose);
        uiCache.listButton[2].onClick.AddListener(OnBtnSub);
        uiCache.listButton[3].onClick.AddListener(OnBtnAdd);
        uiCache.listButton[5].onClick.AddListener(OnBtnChoose);
        uiCache.listButton[6].onClick.AddListener(() => OnBtnTab(0));
        uiCache.listButton[7].onClick.AddListener(() => OnBtnTab(1));
        uiCache.listButton[8].onClick.AddListener(() => OnBtnTab(2));
        uiCache.listButton[9].onClick.AddListener(() => OnBtnTab(3));
        uiCache.listButton[10].onClick.AddListener(() => OnBtnTab(4));
        uiCache.listButton[11].onClick.AddListener(OnBtnSwitchType);
        uiCache.listButton[12].onClick.AddListener(OnBtnSellAll);
        uiCache.listButton[13].onClick.AddListener(OnBtnMark);
        uiCache.listButton[14].onClick.AddListener(OnBtnSort);

        // Rest positions of the scroll arrows are captured once, so Tick can offset from them
        // every frame.
        transArrowUp = uiCache.listImage[0].transform;
        transArrowDown = uiCache.listImage[1].transform;
        arrowPosUp = transArrowUp.localPosition;
        arrowPosDown = transArrowDown.localPosition;

        // The template row serves as row 0 and is cloned under listTransform[0] for the rest,
        // giving exactly onePageShowCount rows.
        listCache.Add(uiCache.listGameObject[0].GetComponent<UICache>());
        for(int i = 1; i< onePageShowCount; i++)
        {
            UICache cache = GameObject.Instantiate<GameObject>(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
            listCache.Add(cache);
        }
        InitController();

        OnReappear();
    }

    protected override void OnReappear()
    {
        // Clears held-key state so that a key released while another scene was on top does not
        // leave auto-repeat or R-choosing active.
        isJDown = false;
        putDownUpState = 0;
        HelpUI.OpenWith(7);
    }
    public override void InitLanguage()
    {
        uiCache.listText[3].text = T.t("space");
        uiCache.listText[4].text = T.t("sell");
        uiCache.listText[5].text = T.t("esc");
        uiCache.listText[6].text = T.t("back");
        uiCache.listText[8].text = T.t("choose");
        uiCache.listText[10].text = T.t("multi_choose");
        uiCache.listText[11].text = T.t("total_sell_price");
        uiCache.listText[14].text = T.t("switch_type");
        uiCache.listText[16].text = T.t("one_key_sell");
        uiCache.listText[18].text = T.t("mark");
        uiCache.listText[20].text = T.t("sort");
    }

    /// <summary>
    /// True when any row has a positive chosen quantity; OnBtnSell uses it to decide between
    /// selling the multi-selection and selling only the current row.
    /// </summary>
    private bool HasChooseMulti()
    {
        for(int i = 0; i < listChooseNum.Count; i++)
        {
            if (listChooseNum[i] > 0)
                return true;
        }
        return false;
    }

    void OnBtnSell()
    {
        if (listItem.Count == 0)
            return;

        putDownUpState = 0;
        // Remembered so FlushSelect can tell whether the sale removed a row.
        lastTotal = totalCount;

        if (HasChooseMulti())
            SellMulti();
        else
            SellSingle();

    }

    private void SellSingle()
    {
        // Sells currNum of the selected item after confirmation; for example, a price of 15 and
        // currNum 3 give a coin of 45, credited as a Prop created with 1 and that amount.
        string name = T.t(listItem[currIndex].cfg.name);
        int coin = listItem[currIndex].SellPrice * currNum;
        YesNoUI.OpenWith(string.Format(T.t("confirm_sell"), name, currNum, coin), T.t("yes"), T.t("no"), string.Empty,
            (int S_Select) =>
            {
                // Only choice 1 proceeds; any other answer cancels without changes.
                if (S_Select != 1) return;
                SingletonDataPool<DplPlayer>.Instance.ReduceSackItem(listItem[currIndex].id, currNum);
                SingletonDataPool<DplPlayer>.Instance.AddItem(AbsItem.Create<Prop>(1, coin));
                // Rebuild, sort and redraw run immediately, while FlushSelect is deferred by a
                // 0.01 second timer instead of being called directly.
                InitItemList();
                SortItem();
                FlushItemList();
                FlushSingleSellPrice();
                TimerUtil.SetTimeOut(0.01f, FlushSelect);
            }
        );
    }

    void SellMulti()
    {
        // Counts the rows with a nonzero choice; this count only feeds the confirmation text,
        // while the coin amount is the precomputed multiTotalPrice.
        int choosemulti = 0;
        for(int i = 0; i < listChooseNum.Count; i++)
        {
            if (listChooseNum[i] != 0) choosemulti++;
        }
        if (choosemulti == 0)
        {
            SysInfoUI.OpenWith(T.t("multi_sell_null"));
            return;
        }

        YesNoUI.OpenWith(string.Format(T.t("confirm_sell_multi"), choosemulti, multiTotalPrice), T.t("yes"), T.t("no"),
              string.Empty,
              (int S_Select) =>
              {
                  if (S_Select != 1)
                      return;


                  DplPlayer player = SingletonDataPool<DplPlayer>.Instance;
                  // Reduces each chosen row by its chosen quantity, then credits multiTotalPrice
                  // once. This depends on listItem and listChooseNum still being index-aligned
                  // when the confirmation arrives.
                  for (int i = 0; i < listChooseNum.Count; i++)
                  {
                      if (listChooseNum[i] != 0)
                          player.ReduceSackItem(listItem[i].id, listChooseNum[i]);
                  }
                  player.AddItem(AbsItem.Create<Prop>(1, multiTotalPrice));

                  InitItemList();
                  SortItem();
                  FlushItemList();
                  FlushSingleSellPrice();
                  TimerUtil.SetTimeOut(0.01f, FlushSelect);
              }
           );
    }

    /// <summary>
    /// Sells every unmarked item whose quality passes the player's screen setting, queried with 7
    /// minus the quality, where nonzero allows the sale. Whole stacks go; for example, a stack of 4
    /// priced 10 adds 40.
    /// </summary>
    void SellOneKey()
    {
        DplPlayer player = SingletonDataPool<DplPlayer>.Instance;

        int sellCoin = 0;
        int num = 0;
        for(int i = 0; i < listItem.Count; i++)
        {
            AbsItem item = listItem[i];
            if (!item.mark && player.GetSellScreeAuthority(7 - item.quality) != 0)
            {
                player.ReduceSackItem(item.id, item.count);
                sellCoin += item.SellPrice * item.count;
                num++;
            } 
        }

        if (num == 0)                        // 无可卖
        {
            SysInfoUI.OpenWith(T.t("nothing_one_key_sell"));
            return;
        }
        
        // A coin prop is added only when something worth coins was sold.
        if(sellCoin > 0)
            player.AddItem(AbsItem.Create<Prop>(1, sellCoin));

        InitItemList();
        SortItem();
        FlushItemList();
        FlushSingleSellPrice();
        TimerUtil.SetTimeOut(0.01f, FlushSelect);
    }

    void OnBtnClose()
    {
        AudioUtil.PlayClick();
        Close();
    }

    void OnBtnAdd()
    {
        // Raises currNum by one unless it would exceed the stack count. If the row is in the
        // multi-selection, its chosen quantity follows currNum.
        FlushSingleSellPrice(1);
        if (listItem.Count > 0)
        {
            if (listChooseNum[currIndex] > 0) // 是多选列表
            {
                listChooseNum[currIndex] = currNum;
                FlushItemList();
            }
            FlushTotalSellPrice();
        }
    }

    void OnBtnSub()
    {
        // Lowers currNum by one, never below 0. A multi-selected row whose quantity falls to 0
        // drops out of the selection, because its entry becomes 0.
        FlushSingleSellPrice(-1);
        if (listItem.Count > 0)
        {
            if (listChooseNum[currIndex] > 0) // 是多选列表
            {
                listChooseNum[currIndex] = currNum;
                FlushItemList();
            }
            FlushTotalSellPrice();
        }
    }

    void OnBtnChoose()
    {
        if (listItem.Count == 0)
            return;

        // Toggles the row. A chosen row is cleared; otherwise it takes currNum, so with currNum 0
        // the row stays unchosen.
        if (listChooseNum[currIndex] > 0)
            listChooseNum[currIndex] = 0;
        else
            listChooseNum[currIndex] = currNum;
        
        FlushItemList();
        FlushTotalSellPrice();
        FlushSingleSellPrice();
    }

    /// <summary>
    /// Orders listItem by mode, and afterwards always clears every multi-selection.
    /// </summary>
    void SortItem()
    {
        if (currType == 1) // 装备排序 优先品质，其次装备等级，再其次强化等级 若被标记于列表最上方
        {
            listItem.Sort((AbsItem a, AbsItem b) =>
            {
                if (a.mark != b.mark) // 如果被标记的话
                {
                    if (!a.mark) return 1; else return -1; // 哪个被标记了 哪个优先放前面
                }

                if (a.quality != b.quality) // 品质不同比较品质
                {
                    if (sortA == 0) // 品质有两种排序方式 0 从好到坏 1 从坏到好
                        return b.quality - a.quality;
                    else
                        return a.quality - b.quality;
                }

                // Type 1 lists come from listEquipment, so both sides are read as Equipment for
                // the level and enhancement comparisons.
                Equipment a1 = a as Equipment;
                Equipment b1 = b as Equipment;

                if (a1.level != b1.level) // equip等级排序方式 0 从高到低 1 从低到高
                {
                    if (sortB == 0)
                        return b1.level - a1.level;
                    else
                        return a1.level - b1.level;
                }
                else
                {
                    if (sortB == 0) // 武器强化排序方式 0 从高到低 1 从低到高
                        return b1.enhancementLevel - a1.enhancementLevel;
                    else
                        return a1.enhancementLevel - b1.enhancementLevel;
                }
            });
        }
        else // 杂货排序 优先做标记>物品品质>sid
        {
            listItem.Sort((AbsItem a, AbsItem b) =>
            {
                if (a.mark != b.mark) // 如果被标记的话
                    return a.mark ? -1 : 1; // 哪个被标记了 哪个优先放前面

                if (a.quality != b.quality) // 品质不同比较品质
                    return sortA == 0 ? b.quality - a.quality : a.quality - b.quality;

                return b.sid - a.sid; // 同品质 同标记 按sid从大到小 
            });
        }
        // Choices are wiped because sorting moves items but not their listChooseNum entries, which
        // would otherwise point at different items.
        for (int i = 0; i < listChooseNum.Count; i++) // 多选信息清空
            listChooseNum[i] = 0;
    }

    // QE切换装备种类
    void OnBtnSwitchType()
    {
        // Tabs exist only in equipment mode; this steps to the next tab and wraps after
        // maxTabIndex, for example from 7 to 0.
        if (currType != 1)
            return;
        AudioUtil.PlayPageTurning();
        int index = currTabIndex + 1;
        index = index > maxTabIndex ? 0 : index;
        SelectTab(index);
    }

    // 一键出售
    void OnBtnSellAll()
    {
        AudioUtil.PlayClick();
        if (listItem.Count <= 0)
        {
            SysInfoUI.OpenWith(T.t("no_item"));
            return;
        }
       
        // The setting chosen in EquipScreeUI is stored on the player before the yes/no prompt, so
        // it persists even when the sale is declined. SellOneKey then reads it through
        // GetSellScreeAuthority.
        EquipScreeUI.Open((int set) =>
        {
            SingletonDataPool<DplPlayer>.Instance.sellScreeAuthority = set;
            YesNoUI.OpenWith(T.t("one_key_sell_tips"), T.t("yes"), T.t("no"), null,
                (int x) =>
                {
                    if (x == 1)
                        SellOneKey();
                }
            );
        }, 2, SingletonDataPool<DplPlayer>.Instance.sellScreeAuthority);
    }
    
    // 标记
    void OnBtnMark()
    {
        AudioUtil.PlayClick();
        if (listItem.Count == 0)
            return;
       
        AbsItem item = listItem[currIndex];
        // Marked items sort to the top, so the list is resorted, which also clears the
        // multi-selection. currIndex stays numerically the same, so the selection now rests on
        // whichever item lands at that index.
        item.mark = !item.mark;
        SortItem();
        FlushItemList();
        FlushTips();

        // Chosen quantity if the row is multi-selected, otherwise the full stack; 0 when the list
        // is empty.
        currNum = listItem.Count == 0 ? 0 : listChooseNum[currIndex] > 0 ? listChooseNum[currIndex] : listItem[currIndex].count;
        FlushSingleSellPrice();
        FlushTotalSellPrice();
    }

    void OnBtnSort()
    {
        if (listItem.Count < 2)
            return;
        AudioUtil.PlayClick();
        // The callback receives the new sortA and sortB and does nothing if both are unchanged.
        // The last argument is true only when currType is 2.
        EquipSortUI.Open((int x, int y) =>
        {
            if (sortA == x && sortB == y) return;
            sortA = x;
            sortB = y;
            SortItem();
            FlushItemList();
            FlushTips();

            currNum = listItem.Count == 0 ? 0 : listChooseNum[currIndex] > 0 ? listChooseNum[currIndex] : listItem[currIndex].count;
            FlushSingleSellPrice();
            FlushTotalSellPrice();
        }, sortA, sortB, currType == 2);
    }

    
    /// <summary>
    /// Example: rows priced 10 and 25 chosen at 2 and 1 give 45. When nothing is chosen, the same
    /// text instead shows the current row's price times currNum, or empty text for an empty list.
    /// </summary>
    void FlushTotalSellPrice()
    {
        multiTotalPrice = 0;
        for (int i = 0; i < listChooseNum.Count; i++)
        {
            if(listChooseNum[i] != 0)
            {
                multiTotalPrice += listItem[i].SellPrice * listChooseNum[i];
            }
        }
        uiCache.listText[12].text = multiTotalPrice.ToString();

        if(multiTotalPrice == 0)
            uiCache.listText[12].text = listItem.Count == 0 ? "" : (listItem[currIndex].SellPrice * currNum).ToString();
    }

    void Init(int type)
    {
        currIndex = 0;
        startIndex = 0;
        currType = type;
        if(currType == 1)
        {
            uiCache.listButton[11].gameObject.SetActive(true);
            maxTabIndex = 7;
            // Setting -1 keeps SelectTab(0) from being skipped by its same-index check; SelectTab
            // then rebuilds the list.
            currTabIndex = -1;
            SelectTab(0);
        }
        else
        {
            uiCache.listButton[11].gameObject.SetActive(false);
            InitItemList();
        }
        
        // With nothing sellable the scene closes and a message appears, while the rest of Init
        // still runs on the empty list.
        if (totalCount == 0)
        {
            Close();
            SysInfoUI.OpenWith(T.t("no_item_can_sell"));
        }

        uiCache.listGameObject[3].SetActive(currType == 1); // sort按钮
        SortItem();
        FlushItemList();
        FlushTips();

        currNum = listItem.Count == 0 ? 0 : listChooseNum[currIndex] > 0 ? listChooseNum[currIndex] : listItem[currIndex].count;
        FlushSingleSellPrice();
        FlushTotalSellPrice();
    }

    void InitController()
    {
        // Registers keyboard and gamepad prompt icons for each action under this scene's root
        // object name.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Sell", uiCache.listImage[2], "space", "gp_buttonSouth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[3], "kb_esc", "gp_buttonEast");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Add", uiCache.listImage[4], "kb_leftMeta", new Vector2(56, 38), "gp_dpad_left");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Sub", uiCache.listImage[5], "kb_rightMeta", new Vector2(56, 38), "gp_dpad_right");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Choose", uiCache.listImage[6], "u_d", "gp_dpad_up", "gp_dpad_down");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Multi_Choose", uiCache.listImage[7], "kb_r", "gp_buttonWest");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "switch_type", uiCache.listImage[18], T.t("kb_q") + "/" + T.t("kb_e"), "gp_leftShoulder", "gp_rightShoulder");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "one_key_sell", uiCache.listImage[19], "kb_f", "gp_buttonNorth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "mark", uiCache.listImage[20], "kb_c", "gp_rightTrigger");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "sort", uiCache.listImage[21], "kb_tab", "gp_select");
    }

    #region Controller
    protected override void Tick(float delta)
    {
        //下键按示
        arrowPosDelta += 2 * delta;
        // The delta rises 2 per second and wraps from above 1 to -1, and tmp is its absolute value
        // times 10. The arrows therefore glide 0 to 10 units outward and back in about one second.
        arrowPosDelta = arrowPosDelta > 1 ? -1 : arrowPosDelta;
        float tmp = arrowPosDelta < 0 ? -arrowPosDelta * 10 : arrowPosDelta * 10;
        transArrowUp.localPosition = arrowPosUp + Vector3.up * tmp;
        transArrowDown.localPosition = arrowPosDown + Vector3.down * tmp;

        putDownUpDelta = putDownUpDelta > 0 ? putDownUpDelta - delta : putDownUpDelta;
        // The first repeat waits the 0.5 seconds set in HandlePress, then repeats every 0.1
        // seconds. A negative state (Down) passes true, which moves the index up by one.
        if (putDownUpState != 0 && putDownUpDelta <= 0)
        {
            putDownUpDelta = 0.1f;
            int tmpIndex = currIndex;
            SelectList(putDownUpState < 0);
            if (tmpIndex != currIndex)
            {
                hasTickChange = true;
                // While R is held, each newly reached row gets currNum set and is toggled through
                // OnBtnChoose.
                if (isJDown)
                {
                    currNum = listChooseNum[currIndex] > 0 ? listChooseNum[currIndex] : listItem[currIndex].count;
                    OnBtnChoose();
                }
            }
        }

        // Tips and prices refresh once after the arrow is released, not on every repeat step.
        if( putDownUpState == 0 && hasTickChange)
        {
            hasTickChange = false;
            FlushTips();
            currNum = listChooseNum[currIndex] > 0 ? listChooseNum[currIndex] : listItem[currIndex].count;
            FlushSingleSellPrice();
            FlushTotalSellPrice();
        }
    }
    protected override void OnClose()
    {
        // Item tips are a separate scene, so they are closed along with this one.
        UIManager.Instance.CloseScene<ItemTipsUI>();
    }
    /// <summary>
    /// Keeps only items with a positive SellPrice. In equipment mode it also skips equipped items
    /// and filters by tab: tab 0 shows every sub_type, while tab 7 shows only sub_type 0 and other
    /// tabs match their own number.
    /// </summary>
    void InitItemList()
    {
        DplPlayer player = SingletonDataPool<DplPlayer>.Instance;
        listItem.Clear();
        listChooseNum.Clear();

        List<AbsItem> tmpList = currType == 1 ? player.listEquipment : player.listProp;
        for (int i = 0; i < tmpList.Count; i++)
        {
            AbsItem item = tmpList[i];
            if (item.SellPrice > 0)
            {
                if (currType == 1) // 过滤掉装备
                {
                    if (player.IsEquiped(item.id)) continue;
                    int tmpTabIndex = currTabIndex == 7 ? 0 : currTabIndex;
                    if(currTabIndex != 0)
                    {
                        Equipment euip = item as Equipment;
                        if (euip.cfgequip.sub_type != tmpTabIndex) continue;
                    }
                }
                listItem.Add(item);
                listChooseNum.Add(0);
            }
        }

        totalCount = listItem.Count;
        // Clamps currIndex into [0, totalCount - 1], falling to 0 for an empty list.
        currIndex = currIndex >= totalCount ? totalCount - 1 : currIndex;
        currIndex = currIndex < 0 ? 0 : currIndex;
        CpuStartIndex();
    }
    void FlushItemList()
    {
        // Rows past the end are hidden. A chosen row's name gets an x-count suffix, and only the
        // row at currIndex gets the selected background.
        for (int i = 0; i < onePageShowCount; i++)
        {
            int tmpIndex = startIndex + i;
            if (tmpIndex >= listItem.Count)
            {
                listCache[i].gameObject.SetActive(false);
                continue;
            }

            AbsItem item = listItem[tmpIndex];
            UICache cache = listCache[i];
            cache.gameObject.SetActive(true);
            int chooseNum = listChooseNum[tmpIndex];
            cache.listText[0].text = chooseNum > 0 ? T.t(item.cfg.name) + "x" + chooseNum.ToString() : T.t(item.cfg.name);
            cache.listText[0].color = UIUtil.arrQualityColor[item.quality];
            cache.listText[1].text = item.count > 1 ? item.count.ToString() : "";
            cache.listText[2].text = item.SellPrice.ToString();
            cache.listImage[0].sprite = UIUtil.GetIconBg(item.quality);
            cache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(item.cfg.icon);
            cache.listImage[2].sprite = UIUtil.GetShopListItemBg(currIndex == tmpIndex);
            cache.listImage[3].enabled = item.mark;       // 商品标记
            cache.listGameObject[0].SetActive(chooseNum > 0); // 是否被多选选择
        }
    }

    /// <summary>
    /// Scrolls so the selection stays clear of the page edges. With 20 items and startIndex 0,
    /// currIndex 7 gives 7 - 8 + 2 = 1, and currIndex 3 at startIndex 5 gives 2. The result is then
    /// clamped to [0, totalCount - 8], and each arrow shows only when more rows exist beyond that
    /// edge.
    /// </summary>
    void CpuStartIndex()
    {
        startIndex = currIndex <= startIndex ? currIndex - 1 : (currIndex >= startIndex + onePageShowCount - 2 ? currIndex - onePageShowCount + 2 : startIndex);
        startIndex = startIndex > totalCount - onePageShowCount ? totalCount - onePageShowCount : startIndex;
        startIndex = startIndex < 0 ? 0 : startIndex;

        uiCache.listImage[0].enabled = startIndex > 0;
        uiCache.listImage[1].enabled = startIndex < totalCount - onePageShowCount;
    }

    void OnBtnTab(int index)
    {
        // Visible button positions are offsets from the first tab shown.
        SelectTab(tabStartShowIndex + index);
    }
    void SelectTab(bool addIndex)
    {
        SelectTab(currTabIndex + (addIndex ? 1 : -1));
    }
    void SelectTab(int index)
    {
        if (currType != 1) return;
        if (currTabIndex == index) return;
        // Out-of-range indices wrap, for example 8 to 0 and -1 to 7. The window then starts two
        // tabs before the current one, clamped to [0, maxTabIndex - 4], so tab 5 gives 3 and tab 1
        // gives 0.
        index = index > maxTabIndex ? 0 : index;
        index = index < 0 ? maxTabIndex : index;
        currTabIndex = index;
        tabStartShowIndex = currTabIndex - 2;
        tabStartShowIndex = tabStartShowIndex < 0 ? 0 : tabStartShowIndex;
        tabStartShowIndex = tabStartShowIndex > maxTabIndex - 4 ? maxTabIndex - 4 : tabStartShowIndex;

        for (int i = 0; i < 5; i++)
        {
            Image image = uiCache.listImage[i + 8];
            int tmp = i + tabStartShowIndex;
            image.sprite = UIUtil.GetPageTabBg(tmp == currTabIndex);
            Image icon = uiCache.listImage[i + 13];
            // The tab icon path is built from the tab number, with a different suffix for the
            // selected tab.
            icon.sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/weapon" + tmp + (tmp == currTabIndex ? "b.png" : "a.png"));
            icon.SetNativeSize();
        }

        InitItemList();
        SortItem();
        FlushItemList();
        FlushTips();
        currNum = listItem.Count == 0 ? 0 : listChooseNum[currIndex] > 0 ? listChooseNum[currIndex] : listItem[currIndex].count;
        FlushSingleSellPrice();
        FlushTotalSellPrice();
    }

    void SelectList(bool addIndex)
    {
        SelectList(currIndex + (addIndex ? 1 : -1));
    }
    void SelectList(int index)
    {
        int tmp = currIndex;
        currIndex = index;
        // After clamping, an empty list leaves currIndex at -1 and an unchanged index triggers the
        // early return, so neither plays a sound or redraws.
        currIndex = currIndex < 0 ? 0 : (currIndex >= totalCount ? totalCount - 1 : currIndex);
        if (currIndex == tmp || currIndex < 0 || currIndex >= totalCount) return;

        AudioUtil.PlayClick();
        int tmpstartIndex = startIndex;
        CpuStartIndex();
        // If the page did not scroll, only the old and new row backgrounds are swapped; otherwise
        // the whole page is redrawn.
        if(tmpstartIndex == startIndex)
        {
            if (tmp >= 0 && tmp < totalCount)
                listCache[tmp - tmpstartIndex].listImage[2].sprite = UIUtil.GetShopListItemBg(false);
            listCache[currIndex - startIndex].listImage[2].sprite = UIUtil.GetShopListItemBg(true);
        }
        else
            FlushItemList();
    }

    void FlushSingleSellPrice(int addNum = 0)
    {
        if(listItem.Count == 0)
        {
            uiCache.listText[0].text = uiCache.listText[1].text = uiCache.listText[2].text = uiCache.listText[12].text = "";
            return;
        }
        int tmpNum = currNum + addNum;
        // A change that would leave [0, count] is rejected and the texts stay as they were. For
        // example, with a count of 5 and currNum 5, +1 is ignored.
        if (tmpNum < 0 || tmpNum > listItem[currIndex].count)
            return;
        currNum = tmpNum;
        uiCache.listText[0].text = listItem[currIndex].SellPrice.ToString() + " x";
        uiCache.listText[1].text = currNum.ToString();
        uiCache.listText[2].text = "= " + (listItem[currIndex].SellPrice * currNum).ToString();
    }
    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                OnBtnClose();
                break;
            case KeyCode.LeftArrow:
                OnBtnSub();
                break;
            case KeyCode.RightArrow:
                OnBtnAdd();
                break;
            case KeyCode.UpArrow:
            case KeyCode.DownArrow:
                // Up passes false (index -1) and Down passes true (index +1). The 0.5 second delay
                // comes before auto-repeat starts in Tick.
                putDownUpDelta = 0.5f;
                putDownUpState = code == KeyCode.UpArrow ? 1 : -1;
                int tmp = currIndex;
                if (listItem.Count > 0)
                {
                    SelectList(code == KeyCode.UpArrow ? false : true);
                    if(tmp != currIndex)
                    {
                        FlushTips();
                        currNum = listChooseNum[currIndex] > 0 ? listChooseNum[currIndex] : listItem[currIndex].count;
                        FlushSingleSellPrice();
                        FlushTotalSellPrice();
                    }
                }
                break;
            case KeyCode.Space:
                OnBtnSell();
                break;
            case KeyCode.R:
                // Set before toggling the current row, so that Tick keeps toggling rows reached
                // while R stays held.
                isJDown = true;
                OnBtnChoose();
                break;
            case KeyCode.Q:
                AudioUtil.PlayPageTurning();
                SelectTab(false);
                break;
            case KeyCode.E:
                AudioUtil.PlayPageTurning();
                SelectTab(true);
                break;
            case KeyCode.F:
                OnBtnSellAll();
                break;
            case KeyCode.Tab:
                OnBtnSort();
                break;
            case KeyCode.C:
                OnBtnMark();
                break;
        }
    }
    protected override void HandleRelease(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                // Each release only moves the state toward zero when it matches that key's
                // direction, so releasing Up does not stop a held Down.
                putDownUpState = putDownUpState > 0 ? putDownUpState - 1 : putDownUpState;
                break;
            case KeyCode.DownArrow:
                putDownUpState = putDownUpState < 0 ? putDownUpState + 1 : putDownUpState;
                break;
            case KeyCode.R:
                isJDown = false;
                break;
        }
    }
    void FlushSelect()
    {
        // Steps back when currIndex lies past the end. Otherwise, if the row count changed, it
        // decrements and reselects, because SelectList ignores a selection equal to currIndex.
        // From 3, it goes to 2 and then back to 3, which redraws the highlight.
        if(currIndex > 0 && currIndex >= totalCount)
            SelectList(false);
        else if (lastTotal != totalCount)
        {
            currIndex--;
            SelectList(true);
        }

        currNum = listItem.Count == 0 ? 0 : listChooseNum[currIndex] > 0 ? listChooseNum[currIndex] : listItem[currIndex].count;
        FlushSingleSellPrice();
        FlushTips();
        FlushTotalSellPrice();
    }

    void FlushTips()
    {
        // Tips appear at the fixed tipsPos for a valid selection and are closed otherwise; the
        // mark button label switches with the selected item's mark.
        AbsItem item = currIndex >= 0 && currIndex < listItem.Count ? listItem[currIndex] : null;
        if (item != null)
        {
            ItemTipsUI.ShowItem(item, tipsPos);
        }
        else
        {
            UIManager.Instance.CloseScene<ItemTipsUI>();
        }
        uiCache.listText[18].text = T.t(item != null && item.mark ? "un_mark" : "mark");
    }

    protected override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        // Finds which pooled row the pointer was over when released; row i maps to
        // listItem[startIndex + i].
        int index = listCache.FindIndex((UICache x) => { return x.gameObject == eventData.pointerEnter; });
        if (index != -1)
        {
            SelectList(index + startIndex);
            FlushTips();
            currNum = listChooseNum[currIndex] > 0 ? listChooseNum[currIndex] : listItem[currIndex].count;
            FlushSingleSellPrice();
            FlushTotalSellPrice();
        }
    }
    #endregion
}
