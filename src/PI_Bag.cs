/*
 * Shows the player's props of the current tab type as a scrolling list, in a bag panel that sits
 * inside PlayerInfoUI. The user can move a highlighted row, switch tabs, sort by quality and use
 * an item, and a tips popup follows the selected row. Each refresh runs InitItemList, then
 * SortItem, then FlushItemList, because the sort and the row refresh both read the listItem and
 * maxListCount that InitItemList fills. Row widgets are cloned from one template as needed and are
 * hidden rather than destroyed, so they can be reused. Tick animates the arrows and repeats the
 * selection while an arrow key is held, and DoFade slides the rows by itemPosLerp; input is
 * ignored while hidden or while pUI is fading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PI_Bag : UI.BaseSubUI
{
    public override string PrefabPath => "ui/panel/player_info/pi_bag.prefab";

    /// <summary>
    /// Index of the highlighted row in both listItem and listCache; SelectList clamps it to
    /// 0..maxListCount-1.
    /// </summary>
    private int currItemIndex;
    private int maxListCount;
    public int currTabIndex;

    private PlayerInfoUI pUI;

    private Sprite spTabNormal;
    private Sprite spTabSelect;
    private Sprite spListNormal;
    private Sprite spListSelect;
    private ScrollRectEx scrollRect;
    /// <summary>
    /// Normalized scroll amount for one row step, for example 12 items gives 1/(12-8) = 0.25.
    /// </summary>
    private float oneScrollDelta;
    /// <summary>
    /// Rows scrolled past the top, kept in 0..maxListCount-onePageShowCount.
    /// </summary>
    private int currScrollCount;
    /// <summary>
    /// Drives the row slide in FlushItemListPos; ShowBag runs it from 0 and BagChangeType from
    /// -2.6, and both end at 2.6.
    /// </summary>
    private float itemPosLerp;     //-2.6~0~2.6

    /// <summary>
    /// Phase in (-1, 1]; its absolute value times 10 is the arrow offset.
    /// </summary>
    private float arrowPosDelta;
    private Vector3 arrowPosUp;
    private Vector3 arrowPosDown;
    private Transform transArrowUp;
    private Transform transArrowDown;

    /// <summary>
    /// +1 while Up is held, -1 while Down is held, 0 when neither; HandleRelease steps it back to
    /// 0.
    /// </summary>
    private int putDownUpState;    //按下向上还是向下滚动
    /// <summary>
    /// Countdown to the next auto-repeat step: 0.5s after the press, then 0.1s between steps.
    /// </summary>
    private float putDownUpDelta;

    /// <summary>
    /// Set when an auto-repeat step moved the selection, so the tips refresh once on release and
    /// not on every step.
    /// </summary>
    private bool hasTickChange;

    /// <summary>
    /// Prop type id for each tab; with a single entry the tab bar is hidden and SelectTab accepts
    /// only index 0.
    /// </summary>
    private int[] arrType = new int[] { 5 };
    private List<UICache> listCache = new List<UICache>();
    private List<Prop> listItem = new List<Prop>();
    /// <summary>
    /// Visible rows per page; FlushItemListPos and oneScrollDelta use the same count as a literal
    /// 8.
    /// </summary>
    private int onePageShowCount = 8;
    private Vector3 tipsPos = new Vector3(365f, -45f, 0f);

    /// <summary>
    /// Sort mode from EquipSortUI: 0 puts higher quality first, any other value puts lower quality
    /// first.
    /// </summary>
    private int sortA;

    protected override void OnUIResLoaded()
    {
        pUI = rootScene as PlayerInfoUI;
        // The template row becomes listCache[0], so the first item reuses it and FlushItemList
        // clones it for the rest.
        listCache.Add(uiCache.listGameObject[0].GetComponent<UICache>());
        scrollRect = uiCache.listGameObject[1].GetComponent<ScrollRectEx>();
        spTabNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/type1_normal.png");
        spTabSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/type1_select.png");
        spListNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/equip_normal.png");
        spListSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/equip_select.png");

        transArrowUp = uiCache.listImage[10].transform;
        transArrowDown = uiCache.listImage[11].transform;
        // Base positions are stored so that Tick offsets from fixed points instead of adding up
        // drift.
        arrowPosUp = transArrowUp.localPosition;
        arrowPosDown = transArrowDown.localPosition;

        InitTabList();
        OnReappear();
    }

    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("no_type_prop");
    }

    public int GetCurrItemCD()
    {
        // Guards an empty list or an index past the end; no item means a CD of 0.
        var item = currItemIndex < listItem.Count ? listItem[currItemIndex] : null;
        return item != null ? item.cfg.cd : 0;
    }

    public override void Tick(float delta)
    {
        arrowPosDelta += delta * 2f;
        // Wrapping from past 1 back to -1 makes the absolute value rise 0→1 and then fall 1→0, a
        // one-second bob of up to 10 units.
        arrowPosDelta = arrowPosDelta > 1f ? -1f : arrowPosDelta;
        var copy = arrowPosDelta < 0 ? -arrowPosDelta * 10f : arrowPosDelta * 10f;
        transArrowUp.localPosition = arrowPosUp + Vector3.up * copy;
        transArrowDown.localPosition = arrowPosDown + Vector3.down * copy;

        // The timer counts down only while it is positive.
        putDownUpDelta = putDownUpDelta > 0f ? putDownUpDelta - delta : putDownUpDelta;
        if (putDownUpState != 0 && putDownUpDelta <= 0f)
        {
            putDownUpDelta = 0.1f;
            var old = currItemIndex;
            // A negative state means Down is held, and SelectList(true) moves to the next index.
            SelectList(putDownUpState < 0);
            var now = currItemIndex;
            if (old != now)
            {
                hasTickChange = true;
            }
        }
        // After the key is released, the tips are refreshed once for wherever the repeat stopped.
        if (putDownUpState == 0 && hasTickChange)
        {
            hasTickChange = false;
            FlushTips();
        }
    }

    public override void OnReappear()
    {
        // Clears any attribute-change preview before the panel is shown again.
        Array.Clear(pUI.changeAttrs, 0, pUI.changeAttrs.Length);
        pUI.FlushAttrShow(false, 1f);

        currItemIndex = 0;
        InitItemList();
        SortItem();
        FlushItemList();

        uiCache.listGameObject[2].SetActive(false);
        pUI.FlushKeyTips();

        // Rows cloned at x 0 are reapplied to the current slide, so while itemPosLerp is 0 every
        // row sits at -400, off to the left, until ShowBag slides them in.
        if (itemPosLerp < 1f)
        {
            FlushItemListPos();
        }
    }

    public override void InitFade(UI.FadeState state)
    {
        if (state == UI.FadeState.ShowBag)
        {
            // Starting at 0 places every row fully offset at -400.
            itemPosLerp = 0f;
            FlushItemListPos();
        }
        else if (state == UI.FadeState.BagChangeType)
        {
            // At -2.6 every row sits at x 0, so the list first slides out before it is rebuilt.
            itemPosLerp = -2.6f;
            UI.UIManager.Instance.CloseScene<ItemTipsUI>();
        }
    }

    public override bool DoFade(UI.FadeState state, float delta)
    {
        if (state == UI.FadeState.ShowBag || state == UI.FadeState.BagChangeType)
        {
            var old = itemPosLerp;
            // ShowBag takes about 2.6/7 ≈ 0.37s; a tab change covers -2.6..2.6 at 10/s, about
            // 0.52s.
            itemPosLerp += state == UI.FadeState.ShowBag ? delta * 7f : delta * 10f;
            // Runs once, on the frame that crosses zero, where row 0 has just reached -400 and
            // every shown row is offscreen, so the content swap is hidden.
            if (old < 0f && itemPosLerp >= 0f && state == UI.FadeState.BagChangeType)
            {
                InitItemList();
                SortItem();
                FlushItemList();
                pUI.FlushKeyTips();
            }
            FlushItemListPos();
            // At 2.6, even row 7 gets 1-2.6+1.4 = -0.2, which clamps to 0, so all rows have
            // arrived.
            if (itemPosLerp >= 2.6f)
            {
                FlushTips();
                return true;
            }
            return false;
        }
        // Any other fade state is not handled here and counts as finished.
        return true;
    }

    private void FlushItemListPos()
    {
        // Row x is -400*clamp01(absLerp+0.2*index); during ShowBag row 0 lands when the lerp
        // reaches 1 and row 7 when it reaches 2.4, while on the way out the bottom rows leave
        // first.
        var absLerp = itemPosLerp > 0f ? 1f - itemPosLerp : 1f + itemPosLerp;
        // Only the first eight rows animate; any further rows keep their position.
        for (var index = 0; index < 8; index++)
        {
            if (index >= listCache.Count)
            {
                break;
            }
            var cache = listCache[index];
            var localPosition = cache.listTransform[0].localPosition;
            localPosition.x = -400f * Mathf.Clamp01(absLerp + index * 0.2f);
            cache.listTransform[0].localPosition = localPosition;
        }
    }

    private void InitTabList()
    {
        if (arrType.Length <= 1)
        {
            uiCache.listGameObject[4].SetActive(false);
        }
        else
        {
            for (var index = 0; index < arrType.Length; index++)
            {
                // listImage[0..4] are tab backgrounds and [5..9] are tab icons, with "b" for the
                // selected icon and "a" for normal ones.
                uiCache.listImage[index].sprite = currTabIndex == index ? spTabSelect : spTabNormal;
                var image = uiCache.listImage[index + 5];
                image.sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/bag/item" + arrType[index] + (currTabIndex == index ? "b.png" : "a.png"));
                image.SetNativeSize();
            }
        }
    }

    /// <summary>
    /// Does not rebuild the list itself; setting BagChangeType makes DoFade rebuild it when
    /// itemPosLerp crosses zero. Indexes out of range, such as Q on the first tab, are ignored.
    /// </summary>
    private void SelectTab(int index)
    {
        if (index < 0 || index >= arrType.Length)
        {
            return;
        }
        AudioUtil.PlayPageTurning();
        uiCache.listImage[currTabIndex].sprite = spTabNormal;
        var imageOld = uiCache.listImage[currTabIndex + 5];
        imageOld.sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/bag/item" + arrType[currTabIndex] + "a.png");
        imageOld.SetNativeSize();
        currTabIndex = index;
        uiCache.listImage[currTabIndex].sprite = spTabSelect;
        var imageNew = uiCache.listImage[currTabIndex + 5];
        imageNew.sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/bag/item" + arrType[currTabIndex] + "b.png");
        imageNew.SetNativeSize();
        currItemIndex = 0;
        pUI.fadeState = UI.FadeState.BagChangeType;
    }

    private void SelectTab(bool addIndex)
    {
        var index = currTabIndex + (addIndex ? 1 : -1);
        SelectTab(index);
    }

    private void InitItemList()
    {
        // Filters the player's whole prop list down to the current tab's type.
        var listAll = SingletonDataPool<DplPlayer>.Instance.listProp;
        var num = 0;
        listItem.Clear();
        var t = arrType[currTabIndex];
        for (var index = 0; index < listAll.Count; index++)
        {
            var item = listAll[index];
            if (item.cfg.type == t)
            {
                listItem.Add(item as Prop);
                num++;
            }
        }
        maxListCount = num;
    }

    /// <summary>
    /// Pass false to keep the current scroll, as UseItem does.
    /// </summary>
    private void FlushItemList(bool resetScroll = true)
    {
        for (var index = 0; index < listItem.Count; index++)
        {
            var item = listItem[index];
            if (index >= listCache.Count)
            {
                // Extra rows are cloned under listTransform[0] at position zero; FlushItemListPos
                // moves them only if they fall within the first eight.
                var copy = UnityEngine.Object.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
                copy.listTransform[0].localPosition = Vector3.zero;
                listCache.Add(copy);
            }
            var cache = listCache[index];
            cache.gameObject.SetActive(true);
            cache.listText[0].text = T.t(item.cfg.name);
            cache.listText[1].text = item.count.ToString();
            cache.listImage[0].enabled = false;
            cache.listText[2].text = "";
            cache.listImage[1].sprite = UIUtil.GetIconBg(item.quality);
            cache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(item.cfg.icon);
            cache.listImage[3].sprite = currItemIndex == index ? spListSelect : spListNormal;
            cache.listImage[3].SetNativeSize();
        }
        // Rows left over from a longer list are hidden for reuse.
        for (var index = listItem.Count; index < listCache.Count; index++)
        {
            listCache[index].gameObject.SetActive(false);
        }
        oneScrollDelta = maxListCount > 8 ? 1f / (maxListCount - 8) : 0f;
        if (resetScroll)
        {
            scrollRect.verticalNormalizedPosition = 1f;
            currScrollCount = 0;
        }
        else if (currScrollCount > 0 && currScrollCount > maxListCount - onePageShowCount)
        {
            currScrollCount--;
        }
        uiCache.listImage[10].enabled = currScrollCount > 0;
        uiCache.listImage[11].enabled = currScrollCount < maxListCount - onePageShowCount;
        // listGameObject[3] is shown only when the tab has no items.
        uiCache.listGameObject[3].SetActive(maxListCount == 0);
    }

    private void SelectList(bool addIndex)
    {
        // true moves to the next index, which is downward in the list.
        var index = currItemIndex + (addIndex ? 1 : -1);
        SelectList(index);
    }

    private void SelectList(int index)
    {
        if (maxListCount == 0)
        {
            return;
        }
        var old = currItemIndex;
        currItemIndex = index;
        // At either end the index clamps to the old value, so the method returns with no sound.
        currItemIndex = currItemIndex < 0 ? 0 : (currItemIndex >= maxListCount ? maxListCount - 1 : currItemIndex);
        if (currItemIndex == old)
        {
            return;
        }
        AudioUtil.PlayClick();
        var cacheOld = listCache[old];
        cacheOld.listImage[3].sprite = spListNormal;
        cacheOld.listImage[3].SetNativeSize();
        var cacheNew = listCache[currItemIndex];
        cacheNew.listImage[3].sprite = spListSelect;
        cacheNew.listImage[3].SetNativeSize();

        // Keeps one row of margin around the selection: with 20 items at scroll 0, selecting index
        // 10 gives min clamp(4) and max clamp(9), so the scroll becomes 4.
        var maxScrollCount = maxListCount - onePageShowCount;
        var minScrollCount = Mathf.Clamp(currItemIndex - (onePageShowCount - 2), 0, maxScrollCount);
        var maxScrollCount2 = Mathf.Clamp(currItemIndex - 1, 0, maxScrollCount);
        currScrollCount = Mathf.Clamp(currScrollCount, minScrollCount, maxScrollCount2);
        // A normalized position of 1 is the top of the list.
        scrollRect.verticalNormalizedPosition = 1f - currScrollCount * oneScrollDelta;
        uiCache.listImage[10].enabled = currScrollCount > 0;
        uiCache.listImage[11].enabled = currScrollCount < maxListCount - onePageShowCount;
        pUI.FlushKeyTips();
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (!isShow || pUI.fadeState != UI.FadeState.None)
        {
            return;
        }
        var gameObject = eventData.pointerEnter;
        if (gameObject == null)
        {
            return;
        }
        // Clicking a row selects it and shows its tips at once.
        var indexCache = listCache.FindIndex(x => x.gameObject == gameObject);
        if (indexCache != -1)
        {
            SelectList(indexCache);
            FlushTips();
            return;
        }
        var indexTab = uiCache.listImage.GetRange(0, 5).FindIndex(x => x.gameObject == gameObject);
        // Clicking the tab that is already selected does nothing; bottom button 4 acts like the
        // Tab key.
        if (indexTab != -1 && currTabIndex != indexTab)
        {
            SelectTab(indexTab);
        }
        else if (gameObject == pUI.bottom_btn.listGameObject[4])
        {
            HandleInput(KeyCode.Tab);
        }
    }

    public override void HandleInput(KeyCode code)
    {
        if (!isShow || pUI.fadeState != UI.FadeState.None)
        {
            return;
        }
        if (code == KeyCode.Tab)
        {
            OnBtnSort();
        }
        else if (code == KeyCode.UpArrow || code == KeyCode.DownArrow)
        {
            // Waits 0.5s before Tick starts auto-repeating the step.
            putDownUpDelta = 0.5f;
            putDownUpState = code == KeyCode.UpArrow ? 1 : -1;
            SelectList(code == KeyCode.DownArrow);
            FlushTips();
        }
    }

    public override void HandleRelease(KeyCode code)
    {
        if (!isShow || pUI.fadeState != UI.FadeState.None)
        {
            return;
        }
        switch (code)
        {
            case KeyCode.Escape:
                UI.UIManager.Instance.CloseScene<ItemTipsUI>();
                break;
            case KeyCode.Q:
                SelectTab(false);
                break;
            case KeyCode.E:
                SelectTab(true);
                break;
            case KeyCode.UpArrow:
                // Releasing the key brings the state back to 0, which stops the repeat in Tick.
                if (putDownUpState > 0)
                {
                    putDownUpState--;
                }
                break;
            case KeyCode.DownArrow:
                if (putDownUpState < 0)
                {
                    putDownUpState++;
                }
                break;
            case KeyCode.V:
                // Items can be used only from the first tab; the click sound plays even when
                // nothing is used.
                if (currTabIndex == 0)
                {
                    if (currItemIndex < maxListCount)
                    {
                        UseItem();
                    }
                    AudioUtil.PlayClick();
                }
                break;
        }
    }

    private void OnBtnSort()
    {
        // No sort dialog opens for fewer than two items.
        if (listItem.Count < 2)
        {
            return;
        }
        AudioUtil.PlayClick();
        EquipSortUI.Open(new Action<int, int>((a, b) =>
        {
            // Only the first value is kept; the list is rebuilt only when it changes.
            if (sortA != a)
            {
                sortA = a;
                InitItemList();
                SortItem();
                FlushItemList();
                FlushTips();
            }
        }), sortA, 0, true);
    }

    private void SortItem()
    {
        var chain = SingletonDataPool<DplPlayer>.Instance;
        listItem.Sort((Prop a, Prop b) =>
        {
            // Equal quality puts the higher sid first; otherwise, with sortA 0, quality 3 against
            // 1 gives 1-3 = -2, so the higher quality comes first.
            return a.quality == b.quality ? b.sid - a.sid : sortA == 0 ? b.quality - a.quality : a.quality - b.quality;
        });
    }

    private void UseItem()
    {
        var item = listItem[currItemIndex];
        // Items with a CD or with no effect are not used here.
        if (item.cfg.cd > 0 || item.cfg.effect.Length == 0)
        {
            return;
        }
        // Using the last copy of the final row removes that row, so the selection moves up to stay
        // in range.
        if (item.count == 1 && currItemIndex > 0 && currItemIndex == maxListCount - 1)
        {
            currItemIndex--;
        }
        SingletonDataPool<DplPlayer>.Instance.UseItem(item.id, 1);
        InitItemList();
        SortItem();
        // Keeps the scroll position so the list does not jump back to the top after a use.
        FlushItemList(false);
        pUI.FlushBuffList();
        FlushTips();
    }

    private void FlushTips()
    {
        // An empty list or an out-of-range index closes the popup instead.
        var item = currItemIndex < listItem.Count ? listItem[currItemIndex] : null;
        if (item != null)
        {
            ItemTipsUI.ShowItem(item, tipsPos, false, true);
        }
        else
        {
            UI.UIManager.Instance.CloseScene<ItemTipsUI>();
        }
    }
}
