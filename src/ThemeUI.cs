/*
 * Theme selection screen that shows the displayable themes four per page, each with how many of
 * its placed events the player has unlocked and up to three event groups with a box icon, and
 * opens a theme's detail screen on confirm. OnUIResLoaded wires the buttons, builds the filtered
 * theme list and then calls OnReappear, which redraws the page and the highlight and recomputes
 * the overall progress bar. currIndex is the slot on the page and startIndex the first theme of
 * the page, changed only in steps of 4. Keyboard keys and the on-screen buttons share the paging
 * rules in HandlePress, and Tick fades the four theme images in after each redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using LdtkMap;

public class ThemeUI : UIScene
{
    /// <summary>
    /// Text colour of an event group once all its events are collected.
    /// </summary>
    private Color colBoxOpen = new Color32(74, 53, 32, 255);
    /// <summary>
    /// Shared tint for the four theme images; only its alpha changes, reset to 0 on each redraw and
    /// raised back to 1 in Tick.
    /// </summary>
    private Color colImage = Color.white;
    private Color colNameNormal = new Color32(199, 161, 124, 255);
    private Color colNameSelect = new Color32(75, 53, 32, 255);
    public override string PrefabPath { get { return "ui/panel/theme/theme_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.FIRST; } }
    public override bool DestroyWhenClose { get { return false; } }

    /// <summary>
    /// Highlighted slot on the current page, 0 to 3; the highlighted theme is listTheme[startIndex
    /// + currIndex].
    /// </summary>
    private int currIndex;
    /// <summary>
    /// Index in listTheme of the first slot on the page; stays a multiple of 4.
    /// </summary>
    private int startIndex;
    /// <summary>
    /// Themes with display_or_not == 1, in config order, filled in OnUIResLoaded.
    /// </summary>
    private List<Cfgtheme> listTheme = new List<Cfgtheme>();
    protected override void OnUIResLoaded()
    {
        // button
        uiCache.listButton[0].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            // The first four buttons are the page slots: clicking the slot that is already
            // highlighted confirms it like Space, any other slot only moves the highlight.
            if (currIndex == 0)
            {
                HandlePress(KeyCode.Space);
                return;
            }
            currIndex = 0;
            FlushSelect(false);
        });
        uiCache.listButton[1].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            if (currIndex == 1)
            {
                HandlePress(KeyCode.Space);
                return;
            }
            currIndex = 1;
            FlushSelect(false);
        });
        uiCache.listButton[2].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            if (currIndex == 2)
            {
                HandlePress(KeyCode.Space);
                return;
            }
            currIndex = 2;
            FlushSelect(false);
        });
        uiCache.listButton[3].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            if (currIndex == 3)
            {
                HandlePress(KeyCode.Space);
                return;
            }
            currIndex = 3;
            FlushSelect(false);
        });
        // Buttons 4 and 5 are the on-screen back and confirm, routed through HandlePress as Escape
        // and Space.
        uiCache.listButton[4].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            HandlePress(KeyCode.Escape);
        });
        uiCache.listButton[5].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            HandlePress(KeyCode.Space);
        });
        // init device
        this.InitController();
        // Hidden themes are dropped here, so they never get a slot.
        Cfgtheme[] arrayTheme = Cfgtheme.GetAll();
        for (int i = 0; i < arrayTheme.Length; i++)
        {
            if (arrayTheme[i].display_or_not == 1)
            {
                listTheme.Add(arrayTheme[i]);
            }
        }
        // The first draw uses the same path as returning to this screen.
        OnReappear();
    }

    protected override void OnReappear()
    {
        FlushPage();
        FlushSelect();
        colImage.a = 0;
        HelpUI.OpenWith(6);
        // FLUSH BOTTOM PROGRESS
        Cfgevent[] arrayEvent = Cfgevent.GetAll();
        List<int> listEvent = SingletonDataPool<DplPlayer>.Instance.listEvent;
        int totalCount = 0;
        int totalOpen = 0;
        // Counts, over all themes, the events that have a position and belong to an existing
        // displayed theme, and how many of those the player has unlocked. E.g. 40 such events with
        // 12 in listEvent shows 12/40 and fills the bar to 0.3.
        for (int i = 0; i < arrayEvent.Length; i++)
        {
            Cfgevent evt = arrayEvent[i];
            // 事件有位置并且在有效主题，代表博物馆中有 
            if (evt.pos == 0)
            {
                continue;
            }
            Cfgtheme cfgth = Cfgtheme.Get(evt.theme);
            if (cfgth == null || cfgth.display_or_not == 0)
            {
                continue;
            }
            totalCount++;
            // 已经开启
            if (listEvent.Contains(evt.id))
            {
                totalOpen++;
            }
        }
        uiCache.listText[23].text = string.Format(T.t("theme_progress"), totalOpen, totalCount);
        // Multiplying by 1f forces float division; integer division would give 0 until every event
        // is unlocked.
        uiCache.listImage[51].fillAmount = totalOpen * 1f / totalCount;
    }

    public override void InitLanguage()
    {
        uiCache.listText[4].text = T.t("yes");
        uiCache.listText[5].text = T.t("choose");
        uiCache.listText[6].text = T.t("back");
    }

    private void InitController()
    {
        // Binds the confirm, select and back hint images to keyboard and gamepad icons, keyed by
        // this screen's root object name.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", uiCache.listImage[8], "space", new string[] { "gp_buttonSouth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[9], "u_r", new string[] { "gp_dpad_up", "gp_dpad_right" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[10], "kb_esc", new string[] { "gp_buttonEast" });
    }

    protected override void Tick(float delta)
    {
        // 渐变
        if (colImage.a < 1)
        {
            // Alpha rises by 2 per second, so a fade-in takes half a second; the clamp makes the
            // branch stop once it reaches 1.
            colImage.a += delta * 2;
            colImage.a = colImage.a > 1 ? 1 : colImage.a;
            for (int i = 0; i < 4; i++)
            {
                uiCache.listImage[i].color = colImage;
            }
        }
    }

    /// <summary>
    /// Fills the four slots from startIndex and hides slots that fall past the end of listTheme.
    /// </summary>
    private void FlushPage()
    {
        Cfgevent[] arrayEvent = Cfgevent.GetAll();
        List<int> listEvent = SingletonDataPool<DplPlayer>.Instance.listEvent;
        // Starts the new images invisible so Tick fades them in.
        colImage.a = 0;
        for (int i = 0; i < 4; i++)
        {
            int realIdx = startIndex + i;
            if (realIdx >= listTheme.Count)
            {
                uiCache.listGameObject[i].SetActive(false);
                continue;
            }
            Cfgtheme cfgth = listTheme[realIdx];
            uiCache.listGameObject[i].SetActive(true);
            uiCache.listImage[i].sprite = ResCenter.Instance.Load<Sprite>(cfgth.img);
            uiCache.listImage[i].color = colImage;
            uiCache.listText[i].text = T.t(cfgth.name);
            // count num
            int count = 0;
            int open = 0;
            for (int m = 0; m < arrayEvent.Length; m++)
            {
                // 事件有位置并且在有效主题，代表博物馆中有
                if (arrayEvent[m].theme != cfgth.id || arrayEvent[m].pos == 0)
                {
                    continue;
                }
                count++;
                // 已经开启
                if (listEvent.Contains(arrayEvent[m].id))
                {
                    open++;
                }
            }
            uiCache.listText[19 + i].text = open.ToString() + "/" + count.ToString();
            // 三个 事件
            List<Cfgevent_group> listEventCfg = Cfgevent_group.GetByTheme(cfgth.id);
            // Each slot owns three rows: row m of slot i uses text 7 + i*3 + m and images 11, 23
            // and 35 at the same offset. E.g. slot 2, row 1 uses text 14 and images 18, 30 and 42;
            // rows with no group are blanked and their images hidden.
            for (int m = 0; m < 3; m++)
            {
                if (m >= listEventCfg.Count)
                {
                    uiCache.listText[7 + i * 3 + m].text = "";
                    uiCache.listImage[11 + i * 3 + m].enabled = false;
                    uiCache.listImage[23 + i * 3 + m].enabled = false;
                    uiCache.listImage[35 + i * 3 + m].enabled = false;
                    continue;
                }
                Cfgevent_group evtGroup = listEventCfg[m];
                int evtGet = SingletonDataPool<DplPlayer>.Instance.GetEventGetCount(evtGroup);
                // A group counts as complete when the collected count reaches its event count;
                // that sets both the text colour and the box sprite.
                bool evtAllGet = evtGet >= evtGroup.events.Length;
                uiCache.listText[7 + i * 3 + m].text = T.t(evtGroup.desc) + " " + evtGet.ToString() + "/" + evtGroup.events.Length.ToString();
                uiCache.listText[7 + i * 3 + m].color = evtAllGet ? colBoxOpen : Color.gray;
                uiCache.listImage[11 + i * 3 + m].enabled = true;
                uiCache.listImage[23 + i * 3 + m].enabled = false;
                Image imgBox = uiCache.listImage[35 + i * 3 + m];
                imgBox.sprite = UIUtil.GetEventBox(evtAllGet);
                // The chosen box sprite is shown at its own size.
                imgBox.SetNativeSize();
                imgBox.enabled = true;
            }
        }
    }
    /// <summary>
    /// Recolours the four names and toggles the two selection images of each slot so that only slot
    /// currIndex is highlighted.
    /// </summary>
    private void FlushSelect(bool checkIndex = false)
    {
        if (checkIndex)
        {
            int totalNum = listTheme.Count;
            if (startIndex + currIndex >= totalNum)
            {
                currIndex = totalNum - startIndex;
            }
        }
        for (int i = 0; i < 4; i++)
        {
            uiCache.listText[i].color = currIndex == i ? colNameSelect : colNameNormal;
            uiCache.listImage[4 + i].enabled = currIndex == i;
            uiCache.listImage[47 + i].enabled = currIndex == i;
        }
    }

    /// <summary>
    /// Up and Down move one slot, Left and Right two. Going past either end of the page turns it by
    /// 4 and wraps the slot when a page exists in that direction; otherwise the slot is restored
    /// and the method returns without redrawing.
    /// </summary>
    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                this.Close();
                break;
            case KeyCode.UpArrow:
                AudioUtil.PlayClick();
                currIndex--;
                if (currIndex < 0)
                {
                    if (startIndex > 0)
                    {
                        // Moving up from slot 0 lands on slot 3 of the previous page.
                        currIndex = 3;
                        startIndex -= 4;
                        FlushPage();
                    }
                    else
                    {
                        currIndex = 0;
                        return;
                    }
                }
                FlushSelect(false);
                break;
            case KeyCode.DownArrow:
                AudioUtil.PlayClick();
                currIndex++;
                if (currIndex > 3)
                {
                    // A next page exists only while startIndex < Count - 4. E.g. 10 themes: from
                    // startIndex 4 the test 4 < 6 passes and the page moves to 8; from 8 it fails.
                    if (startIndex < listTheme.Count - 4)
                    {
                        currIndex = 0;
                        startIndex += 4;
                        FlushPage();
                    }
                    else
                    {
                        currIndex = 3;
                        return;
                    }
                }
                // On a partly filled last page the slot is pulled back to the last theme. E.g. 10
                // themes, startIndex 8, currIndex 2 becomes 10 - 1 - 8 = 1.
                if (currIndex + startIndex >= listTheme.Count)
                {
                    currIndex = listTheme.Count - 1 - startIndex;
                }
                FlushSelect(false);
                break;
            case KeyCode.LeftArrow:
                AudioUtil.PlayClick();
                currIndex -= 2;
                if (currIndex < 0)
                {
                    if (startIndex > 0)
                    {
                        // Adding 4 keeps the same position in the pair: slot 1 minus 2 is -1,
                        // which becomes slot 3 of the previous page.
                        currIndex += 4;
                        startIndex -= 4;
                        FlushPage();
                    }
                    else
                    {
                        currIndex += 2;
                        return;
                    }
                }
                FlushSelect(false);
                break;
            case KeyCode.RightArrow:
                AudioUtil.PlayClick();
                // Moving right from slot 2 or 3 goes to slot 0 or 1 of the next page, then gets
                // the same last-page clamp as Down.
                currIndex += 2;
                if (currIndex > 3)
                {
                    if (startIndex < listTheme.Count - 4)
                    {
                        currIndex -= 4;
                        startIndex += 4;
                        FlushPage();
                    }
                    else
                    {
                        currIndex -= 2;
                        return;
                    }
                }
                if (currIndex + startIndex >= listTheme.Count)
                {
                    currIndex = listTheme.Count - 1 - startIndex;
                }
                FlushSelect(false);
                break;
            // 空格界面
            case KeyCode.Space:
                AudioUtil.PlayClick();
                // The theme is found from the page start plus the slot on the page.
                ThemeEventUI.OpenWith(listTheme[currIndex + startIndex].id);
                break;
        }
    }
}
