/*
 * Builds a help browser in which help entries are grouped by their order value into topics, with
 * one list item per topic. Each topic's entries are shown one at a time as pages with a title,
 * text, an image and an "n/total" counter. Topics are chosen by item clicks, the up and down keys,
 * and the SettingUI confirm and back callbacks that registerSettingUIFun installs. Left, right and
 * the two page buttons step through the pages of the chosen topic. currIndex holds the selected
 * topic's order value rather than a list position, and itemTypes.IndexOf maps it to the matching
 * item. Tick animates selection through the selectFadeIn and selectFadeOut flags, and finishing
 * the fade-out hands control back to SettingUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UI;
using LDtkUnity;
using System.Linq;

public class SettingHelpUI : BaseSubUI
{
    public override string PrefabPath => "ui/panel/setting/setting_help.prefab";

    private SettingUI sUI;
    /// <summary>
    /// Per-tick change applied to both the scale and the alpha of the highlight image; going from
    /// scale 1 to the 2.5 target takes 19 ticks (1.5 / 0.08 = 18.75, rounded up).
    /// </summary>
    private float selectFadeDelta = 0.08f;
    private float selectFadeTarget = 2.5f;
    private bool selectFadeOut = false;//按选择项渐变
    private bool selectFadeIn = false;//按选择项渐变

    /// <summary>
    /// curPage is the zero-based entry index inside the current topic, totalPage is that topic's
    /// entry count, and currIndex is a topic key (an order value) that starts at 1.
    /// </summary>
    public int curPage = 0;
    public int totalPage = 0;
    public int currIndex = 1;
    /// <summary>
    /// Maps each order value to the ids of its entries; itemTypes holds the same keys sorted, and
    /// positions in itemTypes, items and itemsIdx line up because items are created by walking
    /// itemTypes in order.
    /// </summary>
    private Dictionary<int, List<int>> helpDic = new();
    private List<int> itemTypes = new();
    private List<UICache> items = new();
    /// <summary>
    /// First (lowest) entry id of each topic item, used by setItem to relabel the items.
    /// </summary>
    private List<int> itemsIdx = new();
    private ScrollRectEx scrollRect;

    /// <summary>
    /// Groups entries by order, so entries with ids 5 and 2 at order 1 and id 3 at order 2 give
    /// {1:[2,5], 2:[3]} and itemTypes [1,2]. Items are created only while none exist, so they are
    /// built once.
    /// </summary>
    public void setHelpDic()
    {
        var all = Cfghelp.GetAll();
        for (int i = 0; i < all.Length; i++)
        {
            if (!helpDic.TryGetValue(all[i].order, out var theme))
            {
                helpDic.Add(all[i].order, new List<int>());
                itemTypes.Add(all[i].order);
            }
            helpDic[all[i].order].Add(all[i].id);
        }
        itemTypes.Sort();

        foreach (var kvp in helpDic)
        {
            kvp.Value.Sort(); // 对每一个主题的帮助说明按ID排序
        }

        // 如果没有item，那么就创建主题item
        if (items.Count == 0)
        {
            for (int i = 0; i < itemTypes.Count; i++)
            {
                if (helpDic[itemTypes[i]].Count > 0)
                {
                    var id = helpDic[itemTypes[i]][0];
                    addThemeItem(id);
                }
            }
        }
    }

    protected override void OnUIResLoaded()
    {
        // rootScene is cast to SettingUI; the two buttons below put SettingUI into set mode and
        // step one page back or forward.
        sUI = rootScene as SettingUI;
        scrollRect = uiCache.listGameObject[0].GetComponent<ScrollRectEx>();
        uiCache.listButton[0].onClick.AddListener(() =>
        {
            sUI.isSetMode = true;
            ShowPage(false);
        });

        uiCache.listButton[1].onClick.AddListener(() =>
        {
            sUI.isSetMode = true;
            ShowPage(true);
        });
        // The reset relies on sUI and scrollRect, which are assigned above.
        OnReappear();
    }

    public override void InitLanguage()
    {

    }

    #region 外部用刷新页面的接口
    /// <summary>
    /// Same reset as OnReappear except that selectFadeIn is set, so Tick grows the highlight of
    /// topic 1 back in from the enlarged, transparent state that setItem(true) leaves. Both methods
    /// rely on a topic with order 1 existing in helpDic.
    /// </summary>
    public void resetPage()
    {
        if (helpDic.Count == 0)
            setHelpDic();
        selectFadeOut = false;
        selectFadeIn = true;
        currIndex = 1;
        curPage = totalPage = 0;
        setItem(true);
        // totalPage stays 0 here, so ShowPage refuses to turn pages until selectTheme or OnSetBtn
        // sets it, although the counter already shows the real count.
        setPage(0, helpDic[currIndex].Count);
        scrollRect.MoveToItem(items[0].transform, 0, 0);

        registerSettingUIFun(); // 注册sUI的函数
    }

    /// <summary>
    /// Runs on load and on every reappearance; setItem(true) leaves the first highlight hidden, and
    /// with no fade-in running it stays hidden until a topic is selected.
    /// </summary>
    public override void OnReappear()
    {
        if (helpDic.Count == 0)
            setHelpDic();
        selectFadeOut = false;
        selectFadeIn = false;
        currIndex = 1;
        curPage = totalPage = 0;
        setItem(true);
        setPage(0, helpDic[currIndex].Count);
        scrollRect.MoveToItem(items[0].transform, 0, 0);

        registerSettingUIFun(); // 注册sUI的函数
    }

    /// <summary>
    /// Overwrites SettingUI's shared callbacks, so confirm starts selection and back starts the
    /// exit fade, while the execution callback does nothing on this page.
    /// </summary>
    public void registerSettingUIFun()
    {
        sUI.confirmFunc = () => { OnSetBtn(); };
        sUI.executionFunc = () => { };
        sUI.backFunc = () => { loseAccurate(); };
    }
    #endregion

    #region 按钮选中阶段
    /// <summary>
    /// Runs the highlight animation. It is skipped while the current topic is missing from
    /// itemTypes.
    /// </summary>
    public override void Tick(float delta)
    {
        // The animation targets the item at the position of currIndex in itemTypes.
        if (itemTypes.IndexOf(currIndex) < 0 || itemTypes.IndexOf(currIndex) >= itemTypes.Count)
            return;
        if (selectFadeOut)
        {
            // 选中的物体先变大然后消失
            var c = items[itemTypes.IndexOf(currIndex)];
            var rt = c.listImage[0].GetComponent<RectTransform>();
            rt.localScale += Vector3.one * selectFadeDelta;
            c.listImage[0].GetComponent<Image>().color = new Color(1, 1, 1, c.listImage[0].GetComponent<Image>().color.a - selectFadeDelta);

            // Once the scale passes the target, the image is reset and hidden, the topic goes back
            // to 1, and SettingUI leaves set mode and re-registers its own callbacks.
            if (rt.localScale.x >= selectFadeTarget)
            {
                rt.localScale = Vector3.one;
                c.listImage[0].GetComponent<Image>().color = new Color(1, 1, 1, 0);
                c.listImage[0].gameObject.SetActive(false);
                currIndex = 1;
                selectFadeOut = false;
                sUI.isSetMode = false;
                sUI.registerUnselectModeFunc();
            }
            return;
        }
        if (selectFadeIn)
        {
            var c = items[itemTypes.IndexOf(currIndex)];
            var rt = c.listImage[0].GetComponent<RectTransform>();
            rt.localScale -= Vector3.one * selectFadeDelta;
            c.listImage[0].GetComponent<Image>().color = new Color(1, 1, 1, c.listImage[0].GetComponent<Image>().color.a + selectFadeDelta);

            // The fade-in starts from the 2.5 scale and zero alpha that setItem(true) leaves, and
            // ends at scale 1 with full alpha and the image visible.
            if (rt.localScale.x <= 1)
            {
                rt.localScale = Vector3.one;
                c.listImage[0].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                c.listImage[0].gameObject.SetActive(true);
                selectFadeIn = false;
            }
            return;
        }
    }
    #endregion

    #region 上下左右按钮
    /// <summary>
    /// Moves by position in the sorted itemTypes rather than by key value, so gaps between order
    /// values are skipped; stepping past either end does nothing.
    /// </summary>
    void AddIndex(int add)
    {
        int idx = itemTypes.IndexOf(currIndex) + add;
        if (idx < 0 || idx >= itemTypes.Count)
            return;
        int theme = itemTypes[idx];

        selectTheme(theme);
    }

    /// <summary>
    /// Reselecting the current topic keeps its page, while a new topic starts at page 0; totalPage
    /// becomes the topic's entry count, which sets the bounds for ShowPage.
    /// </summary>
    public void selectTheme(int theme)
    {
        var preTheme = currIndex;
        currIndex = theme;
        curPage = (preTheme == currIndex) ? curPage : 0; // 如果不是之前的主题，则初始化帮助说明的第一条帮助
        totalPage = helpDic[theme].Count;
        setItem();
        setPage(curPage, totalPage);
    }
    #endregion

    #region 立刻刷新显示
    private void addThemeItem(int helpId)
    {
        var cfg = Cfghelp.Get(helpId);
        // The template object from the prefab becomes the first item, and later items are clones
        // placed under uiCache.listTransform[0].
        GameObject copy = items.Count == 0 ? uiCache.listGameObject[1] : GameObject.Instantiate(uiCache.listGameObject[1], uiCache.listTransform[0]);
        var cache = copy.GetComponent<UICache>();
        cache.listText[0].text = T.t(cfg.name);
        cache.listText[1].text = T.t(cfg.name);
        cache.listImage[0].gameObject.SetActive(false);
        items.Add(cache);
        itemsIdx.Add(helpId);
        // btnidx is captured so the click maps back to the topic key at the same position in
        // itemTypes.
        int btnidx = items.IndexOf(cache);
        if (copy.TryGetComponent(out Button btn))
        {
            btn.onClick.AddListener(() =>
            {
                sUI.isSetMode = true;
                var theme = itemTypes[btnidx];
                selectTheme(theme);
            });
        }
    }

    /// <summary>
    /// Clears every highlight and relabels the items. It then either prepares items[0] for a
    /// fade-in (hidden, transparent, enlarged) or shows the current topic's highlight at full size,
    /// and finally scrolls to that item.
    /// </summary>
    private void setItem(bool isfirst = false)
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].listImage[0].color = Color.white;
            items[i].listImage[0].GetComponent<RectTransform>().localScale = Vector3.one;
            items[i].listImage[0].gameObject.SetActive(false);
            var cfg = Cfghelp.Get(itemsIdx[i]);
            items[i].listText[0].text = T.t(cfg.name);
            items[i].listText[1].text = T.t(cfg.name);
        }

        int idx = 0;
        if (isfirst)
        {
            items[idx].listImage[0].gameObject.SetActive(false);
            items[idx].listImage[0].color = new Color(1, 1, 1, 0);
            items[idx].listImage[0].GetComponent<RectTransform>().localScale = Vector3.one * selectFadeTarget;
        }
        else
        {
            // currIndex must be a key in itemTypes here, since IndexOf gives -1 for any other
            // value.
            idx = itemTypes.IndexOf(currIndex);
            items[idx].listImage[0].gameObject.SetActive(true);
            items[idx].listImage[0].color = Color.white;
            items[idx].listImage[0].GetComponent<RectTransform>().localScale = Vector3.one;
        }
        scrollRect.MoveToItem(items[idx].transform, 0, 0);
    }

    void ShowPage(bool addPage)
    {
        // For example, with 3 entries and page index 2 (the last), moving forward gives 3, which
        // is not below totalPage, so nothing changes.
        int nextIdx = curPage + (addPage ? 1 : -1);
        if (nextIdx < 0 || nextIdx >= totalPage) return;


        curPage = nextIdx;
        setPage(curPage, totalPage);
    }

    private void setPage(int pageidx, int totalpage)
    {
        // A topic below 1 is read as topic 1; the image path is cfg.img with T.currLanguage
        // substituted for its first placeholder by string.Format.
        int theme = currIndex < 1 ? 1 : currIndex;
        var cfg = Cfghelp.Get(helpDic[theme][pageidx]);
        uiCache.listText[0].text = T.t(cfg.title);
        uiCache.listText[2].text = T.t(cfg.desc);
        // The counter is one-based, so page index 0 of 4 shows "1/4".
        uiCache.listText[1].text = (pageidx + 1).ToString() + "/" + totalpage.ToString();
        uiCache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(string.Format(cfg.img, T.currLanguage));
    }
    #endregion

    #region 左右锁定说明键的加载
    // 退出设置模式 or 变回按键状态
    public void loseAccurate()
    {
        // Only starts the fade-out. Tick finishes the exit.
        selectFadeOut = true;
    }

    // 进入设置模式 or 变成设置状态
    private void OnSetBtn()
    {
        // An out-of-range or last topic falls back to topic 1.
        if (itemTypes.IndexOf(currIndex) < 0 || itemTypes.IndexOf(currIndex) >= itemTypes.Count - 1)
        {
            currIndex = 1;
        }
        sUI.isSetMode = true;
        selectFadeOut = false;
        // Unlike resetPage and OnReappear, this sets totalPage, so paging works right after
        // confirming.
        selectFadeIn = true;
        curPage = 0;
        totalPage = helpDic[currIndex].Count;
        setItem(true);
        setPage(curPage, totalPage);
    }
    #endregion

    /// <summary>
    /// Keys act only while SettingUI is in set mode.
    /// </summary>
    public override void HandleInput(KeyCode code)
    {
        if (!sUI.isSetMode)
            return;
        switch (code)
        {
            case KeyCode.UpArrow:
                AudioUtil.PlayClick();
                AddIndex(-1);
                break;
            case KeyCode.DownArrow:
                AudioUtil.PlayClick();
                AddIndex(1);
                break;
            case KeyCode.LeftArrow:
                AudioUtil.PlayClick();
                ShowPage(false);
                break;
            case KeyCode.RightArrow:
                AudioUtil.PlayClick();
                ShowPage(true);
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                OnSetBtn();
                break;
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                loseAccurate();
                break;
        }
    }
}
