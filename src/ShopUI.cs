/*
 * Runs a full-screen, game-pausing shop popup for one shop group. OpenWith finds or opens the
 * scene and calls Init, which rebuilds the item rows, shows the tooltip for the selection and
 * registers controller prompts. Rows are pooled UICache copies of a template and are refilled from
 * DplPlayer.GetShopItem on every Flush. The selection lives in currIndex and is moved by arrow
 * keys or pointer clicks through SelectList, which scrolls so the selection stays inside the 8-row
 * window and refreshes the ItemTipsUI tooltip. Buying and refreshing both take DplPlayer gold and
 * report the cost to AccountAnalysis.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UI;
using Scene;

class ShopUI : UIScene
{
    /// <summary>
    /// Pool of row views. Entry 0 is the template object from the prefab; Flush instantiates more
    /// rows when the shop holds more items than rows, and hidden rows stay in the pool for reuse.
    /// </summary>
    private List<UICache> listCache = new List<UICache>();

    private int currGroup;
    /// <summary>
    /// Index of the highlighted row, shared by listItem and listCache; SelectList leaves it at -1
    /// when it runs with no items.
    /// </summary>
    private int currIndex;

    /// <summary>
    /// Number of rows the scroll view shows at once; the scroll step and the arrow visibility are
    /// derived from it.
    /// </summary>
    int onePageShowCount = 8;
    int totalCount;

    List<AbsItem> listItem;
    ScrollRectEx scrollRect;
    /// <summary>
    /// Normalized scroll change for one row, 1/(totalCount-8): with 12 items it is 0.25, and it is
    /// 0 when everything fits.
    /// </summary>
    float oneScrollDelta;
    /// <summary>
    /// Rows scrolled past the top, kept between 0 and totalCount-8.
    /// </summary>
    int currScrollCount;

    /// <summary>
    /// Phase of the arrow bob animation, cycling from -1 to 1 in Tick.
    /// </summary>
    float arrowPosDelta;
    Vector3 arrowPosUp, arrowPosDown;
    Transform transArrowUp, transArrowDown;

	static public void OpenWith(int group)
    {
        UIManager.Instance.FindOrOpenScene<ShopUI>().Init(group);
    }

    public override string PrefabPath { get { return "ui/panel/other/shop_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.POP; } }
    public override bool isFullScreen { get { return true; } }
	public override bool InterruptEvent { get { return true; } }
    public override bool PauseGame { get { return true; } }
    public override bool DestroyWhenClose { get { return false; } }

    protected override void OnUIResLoaded()
    {
        // Button order in the prefab is 0 buy, 1 close, 2 refresh.
        uiCache.listButton[0].onClick.AddListener(OnBtnBuy);
        uiCache.listButton[1].onClick.AddListener(OnBtnClose);
        uiCache.listButton[2].onClick.AddListener(OnBtnFlush);

        listCache.Add(uiCache.listGameObject[0].GetComponent<UICache>());

        scrollRect = uiCache.listGameObject[1].GetComponent<ScrollRectEx>();

        transArrowUp = uiCache.listImage[0].transform;
        transArrowDown = uiCache.listImage[1].transform;
        // Rest positions are stored so Tick offsets from them each frame instead of accumulating
        // drift.
        arrowPosUp = transArrowUp.localPosition;
        arrowPosDown = transArrowDown.localPosition;

        OnReappear();
    }

    protected override void OnReappear()
    {
        HelpUI.OpenWith(7);
    }

    public override void InitLanguage()
    {
        uiCache.listText[1].text = T.t("shop_ui_title");
        uiCache.listText[2].text = T.t("space");
        uiCache.listText[3].text = T.t("buy");
        uiCache.listText[4].text = T.t("esc");
        uiCache.listText[5].text = T.t("back");
        uiCache.listText[7].text = T.t("flush");
        uiCache.listText[9].text = T.t("choose");
    }

    void OnBtnBuy()
    {
        // Nothing to buy on an empty list; this also keeps a -1 or stale currIndex from being
        // used.
        if (listItem.Count == 0)
        {
            return;
        }
        AbsItem item = listItem[currIndex];
        // The cost covers the whole stack: BuyPrice 30 with count 4 costs 120.
        int price = item.BuyPrice * item.count;
        if (price > DplPlayer.Instance.gold)
        {
            //不够钱
            SysInfoUI.OpenWith(T.t("coin_not_enough"));
            return;
        }
        // The localized name is taken before the purchase so the success message can show it.
        string name = T.t(item.cfg.name); 
        DplPlayer.Instance.AddItem(item);
        // The row is removed before Flush(false) rebuilds the rows; passing false keeps the scroll
        // position so the view does not jump to the top.
        listItem.RemoveAt(currIndex);
        DplPlayer.Instance.gold -= price;
        AccountAnalysis.Instance.onCostCoin(price);
        //显示购物成功
        Flush(false);
        // The selection fix-up runs on a short timer after the rebuild and pulls currIndex back
        // when it now points past the last row, as after buying the last item.
        TimerUtil.SetTimeOut(0.01f, FlushSelect);
        SysInfoUI.OpenWith(string.Format(T.t("buy_ok_tips"), name,  price));
        // Items of config type 3 also open GetSacredUI with the item's sid.
        if (item.cfg.type == 3)
        {
            GetSacredUI.OpenWith(item.sid);
        }
    }

    void OnBtnClose()
    {
        AudioUtil.PlayClick();
        Close();
    }

    void OnBtnFlush()
    {
        // The refresh price comes from the global config value FLUSH_SHOP_COST; gold is checked
        // here and taken in FlushShop.
        if (DplPlayer.Instance.gold < Cfgglobal.GetInt("FLUSH_SHOP_COST"))
        {
			SysInfoUI.OpenWith(T.t("coin_not_enough"));
            return;
        }
        if (showFlushTips)
        {
            YesNoUI.OpenWith(T.t("confirm_flush_shop"), T.t("yes"), T.t("flush_shop_op2"), string.Empty,
            (b) =>
            {
                // Result 2 also turns off the confirmation until the next Init; any nonzero result
                // refreshes, and 0 leaves the shop unchanged.
                if (b == 2)
                {
                    showFlushTips = false;
                }
                if (b != 0)
                {
                    FlushShop();
                }
            });
        }
        else
        {
            FlushShop();
        }
    }

    /// <summary>
    /// Whether a refresh asks for confirmation first; Init sets it back to true.
    /// </summary>
    bool showFlushTips = true;
    /// <summary>
    /// Runs on every OpenWith, so reopening the shop starts again at the first row with
    /// confirmation turned back on.
    /// </summary>
    void Init(int type)
    {
        showFlushTips = true;
        currIndex = 0;
        currGroup = type;
        Flush();
        FlushTips();
        InitController();
    }

    void InitController()
    {
        // Prompts are keyed by the root object's name, and each pairs a keyboard icon with a
        // gamepad icon for the same action.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[3], "kb_esc", "gp_buttonEast");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Refresh", uiCache.listImage[4], "kb_f", "gp_buttonNorth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Buy", uiCache.listImage[2], "space", "gp_buttonSouth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Dir", uiCache.listImage[5], "u_d", "gp_dpad_up", "gp_dpad_down");
    }

    /// <summary>
    /// Screen position where the item tooltip is shown.
    /// </summary>
    Vector3 tipsPos = new Vector3(46, 400, 0);

    protected override void Tick(float delta)
    {
        // The phase climbs at 2 per second and wraps from above 1 to -1; its absolute value times
        // 10 gives a triangle wave of 0 to 10 units, so both arrows drift away from their rest
        // positions and back about once a second.
        arrowPosDelta += delta * 2;
        arrowPosDelta = arrowPosDelta > 1 ? -1 : arrowPosDelta;
        float posDelta = arrowPosDelta < 0 ? -arrowPosDelta * 10 : arrowPosDelta * 10;
        transArrowUp.localPosition = arrowPosUp + Vector3.up * posDelta;
        transArrowDown.localPosition = arrowPosDown + Vector3.down * posDelta;
    }

    protected override void OnClose()
    {
		// The tooltip is a separate scene, so it has to be closed along with the shop.
		UIManager.Instance.CloseScene<ItemTipsUI>();
	}

    /// <summary>
    /// With resetScroll false, currScrollCount is kept and only the arrow visibility and scroll
    /// step are derived again.
    /// </summary>
    void Flush(bool resetScroll = true)
    {
		DplPlayer player = DplPlayer.Instance;
		uiCache.listText[0].text = player.gold.ToString();
		int index = 0;
		// The list is fetched again from the player on every call, so listItem matches GetShopItem
		// for currGroup after each Flush.
		listItem = player.GetShopItem(currGroup);
		int coin = player.gold;
		for (int i = 0; i < listItem.Count; i++)
		{
            AbsItem item = listItem[i];
			// The pool grows on demand: a new copy of the template is parented under the list
			// container.
			if (index >= listCache.Count)
			{
				UICache cache = Object.Instantiate<GameObject>(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
				listCache.Add(cache);
			}
			UICache ui = listCache[index];
            ui.listTransform[0].localPosition = Vector3.zero;
			ui.gameObject.SetActive(true);
			ui.listText[0].text = T.t(item.cfg.name);
			ui.listText[0].color = UIUtil.arrQualityColor[item.quality];
			ui.listText[1].text = item.count > 1 ? item.count.ToString() : "";
			int price = item.BuyPrice * item.count;
			ui.listText[2].text = price.ToString();
			// Prices above the current gold show in red.
			ui.listText[2].color = price > coin ? Color.red : Color.white;
			ui.listImage[0].sprite = UIUtil.GetIconBg(item.quality);
			ui.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(item.cfg.icon);
			// Only the row at currIndex gets the highlighted background.
			ui.listImage[2].sprite = UIUtil.GetShopListItemBg(currIndex == index);
			index++;
		}
        totalCount = index;
        // Rows past the item count are hidden, not destroyed.
        for (int i = index; i < listCache.Count; i++)
		{
			listCache[i].gameObject.SetActive(false);
		}
        if (resetScroll)
        {
            currScrollCount = 0;
            scrollRect.verticalNormalizedPosition = 1;
        }
        uiCache.listImage[0].enabled = currScrollCount > 0;
        // The down arrow shows while rows remain below the window; with 12 items and no scroll, 0
        // < 4 keeps it on.
        uiCache.listImage[1].enabled = currScrollCount < totalCount - onePageShowCount;
        oneScrollDelta = totalCount > onePageShowCount ? 1.0f / (totalCount - onePageShowCount) : 0;
    }

    void SelectList(bool addIndex)
    {
        // Steps one row down (true) or up (false); the int overload clamps the result.
        SelectList(currIndex + (addIndex ? 1 : -1));
    }

    void SelectList(int index)
    {
        int old = currIndex;
        currIndex = index;
        // Clamps into 0..totalCount-1. With an empty list this yields -1, and the check below
        // returns early.
        currIndex = currIndex < 0 ? 0 : (currIndex >= totalCount ? totalCount - 1 : currIndex);
        if ((currIndex == old) || (currIndex < 0) || (currIndex >= totalCount))
        {
            return;
        }
        AudioUtil.PlayClick();
        // The old index can be out of range after a purchase shrank the list, so its row loses the
        // highlight only if it still exists.
        if ((old >= 0) && (old  < totalCount))
        {
            listCache[old].listImage[2].sprite = UIUtil.GetShopListItemBg(false);
        }
        listCache[currIndex].listImage[2].sprite = UIUtil.GetShopListItemBg(true);

        // Scrolls only as far as needed to keep the selection between the second and seventh
        // visible rows. With 12 items, scroll 0 and selecting 9: limit1 is 4, limit2 is
        // clamp(3,0,4)=3 and limit3 is clamp(8,0,4)=4. The scroll becomes 3 and the normalized
        // position 1-3*0.25=0.25.
        int limit1 = totalCount - onePageShowCount;
        int limit2 = Mathf.Clamp(currIndex - (onePageShowCount - 2), 0, limit1);
		int limit3 = Mathf.Clamp(currIndex - 1, 0, limit1);
        currScrollCount = Mathf.Clamp(currScrollCount, limit2, limit3);
        // With fewer than 8 items limit1 is negative and Mathf.Clamp can return a negative count;
        // this forces it back to 0, where oneScrollDelta is also 0.
        currScrollCount = currScrollCount < 0 ? 0 : currScrollCount;
        scrollRect.verticalNormalizedPosition = 1 - currScrollCount * oneScrollDelta;
        
        uiCache.listImage[0].enabled = currScrollCount > 0;
        uiCache.listImage[1].enabled = currScrollCount < totalCount - onePageShowCount;
        
        FlushTips();
    }

    //小键盘键盘
    protected override void HandlePress(KeyCode code)
    {
        // Escape closes, F refreshes, the up and down arrows move the selection, and Space buys.
        switch (code)
        {
            case KeyCode.Escape:
                OnBtnClose();
                break;
            case KeyCode.F:
                OnBtnFlush();
                break;
            case KeyCode.UpArrow:
                SelectList(false);
                break;
            case KeyCode.DownArrow:
                SelectList(true);
                break;
            case KeyCode.Space:
                OnBtnBuy();
                break;
        }
    }

    void FlushShop()
    {
        int cost = Cfgglobal.GetInt("FLUSH_SHOP_COST");
        // Charges the refresh cost, has the player reroll the group's stock, then rebuilds from
        // the first row with the scroll reset.
        DplPlayer.Instance.gold -= cost;
        AccountAnalysis.Instance.onCostCoin(cost);
        DplPlayer.Instance.FlushShop(currGroup);
        currIndex = 0;
        Flush();
        FlushTips();
    }

    void FlushSelect()
    {
        // Only corrects a selection that fell off the end; currIndex 0 on an empty list is left
        // for FlushTips.
        if(currIndex > 0 && currIndex >= totalCount)
        {
            SelectList(false);
        }
        FlushTips();
    }

    void FlushTips()
    {
        // With no valid selection the tooltip scene is closed instead of shown.
        AbsItem item = currIndex >= 0 && currIndex < listItem.Count ? listItem[currIndex] : null;
        if (item != null)
        {
			// The third argument is true for config type 1 items.
			ItemTipsUI.ShowItem(item, tipsPos, item.cfg.type == 1, false);
		}
        else
        {
            UIManager.Instance.CloseScene<ItemTipsUI>();
        }
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // Finds the row whose root object is under the pointer; any other object gives -1 and is
        // ignored.
        int index = listCache.FindIndex(x => x.gameObject == eventData.pointerEnter);
        if (index != -1)
        {
            SelectList(index);
        }
    }
}
