/*
 * Drives the left-hand tab column of the settings scene. It decides which tabs are visible, moves
 * a highlight between them by click or arrow keys, and tells the owning SettingUI which page to
 * show. The highlighted tab (currIndex) and the current function (curFunIdx) are tracked
 * separately, because leaving the base-settings page can delay the switch through a callback. Tabs
 * above 3 are actions rather than pages, and each opens a yes/no dialog. Navigation input is
 * ignored while SettingUI.isSetMode is true, which is when a page rather than this column has
 * focus.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class SettingNaviUI : BaseSubUI
{
    /// <summary>
    /// Tab that carries the highlight. -1 means none yet, so the first ShowTab plays no click sound
    /// and deselects nothing.
    /// </summary>
    public int currIndex = -1;
    /// <summary>
    /// Function whose page or action is current. It can lag currIndex while subBaseUI.leavePanel
    /// has not yet run its callback.
    /// </summary>
    public int curFunIdx = -1;

    private float fadeDelta;

    private SettingUI sUI;
    private VerticalLayoutGroup vlg;

    /// <summary>
    /// Highest visible tab index, taken from the last entry of the active list, so ShowTab relies
    /// on that list being in ascending order.
    /// </summary>
    private int maxIndex;
    /// <summary>
    /// Rest position of the selection marker (image 0 of a tab). A selected tab's marker sits 25
    /// units to the right of it.
    /// </summary>
    private Vector2 baseSelPos = Vector2.zero;

    private Vector2 baseSelPosIcon = Vector2.zero;

    private List<int> openList = new List<int> { 0, 1, 2, 4, 5, 6 };

    /*
        0 : 帮助
        1 : 基础设定
        2 : 热键设定
        3 : 装备设定
        ---------
        以下为功能函数
        ---------
        4 : 退出肉鸽
        5 : 回归主界面
        6 : 退出游戏
        7 : 退出登陆
    */
    public override string PrefabPath => "ui/panel/setting/setting_navi.prefab";

    /// <summary>
    /// Visible tabs keyed by index. setTabAvaliable rebuilds it and Tick reads it every frame to
    /// place the highlight.
    /// </summary>
    private Dictionary<int, GameObject> avaliableItems = new Dictionary<int, GameObject>();

    protected override void OnUIResLoaded()
    {
        sUI = rootScene as SettingUI;
        vlg = uiCache.listTransform[0].GetComponent<VerticalLayoutGroup>();
        // Every tab gets its icons and starts deselected. The two base positions are read from the
        // first tab whose images are not at the origin.
        for (int i = 0; i < uiCache.listGameObject.Count; i++)
        {
            var tabCache = uiCache.listGameObject[i].GetComponent<UICache>();
            InitIcon(tabCache, i);
            if (baseSelPos == Vector2.zero)
            {
                baseSelPos = tabCache.listImage[0].rectTransform.anchoredPosition;
            }
            if (baseSelPosIcon == Vector2.zero)
            {
                baseSelPosIcon = tabCache.listImage[2].rectTransform.anchoredPosition;
            }
            SelectTab(false, i);
        }
        OnReappear();
    }

    public override void OnReappear()
    {
        if (!isShow) return;
        // Rebuilds the visible tab set from the current game state before choosing its first
        // entry; for example, the list {1,2} outside the world state selects tab 1.
        setTabAvaliable(null);
        curFunIdx = openList[0];
        // If tab openList[0] already holds the highlight, ShowTab returns false and leaves it as
        // it is, but the page is still set below.
        ShowTab(openList[0]);
        sUI.setSubPanel(openList[0]);
    }

    public override void Tick(float delta)
    {
        foreach (var item in avaliableItems)
        {
            // Overrides SelectTab's marker visibility each frame: only the current tab shows it,
            // and no tab does while a page has focus.
            item.Value.GetComponent<UICache>().listImage[0].gameObject.SetActive(!sUI.isSetMode && item.Key == currIndex);
        }
    }

    public override void InitLanguage()
    {
        for (int i = 0; i < uiCache.listGameObject.Count; i++)
        {
            // Tab captions come from keys setting_nave_0, setting_nave_1 and so on, matched to tab
            // position.
            SetTabName(uiCache.listGameObject[i].GetComponent<UICache>(), T.t(string.Format("setting_nave_{0}", i)));
        }
    }

    public void setTabAvaliable(List<int> selTabs)
    {
        // In the world state the list is {0,1,2,3,5,6} for any map type; in any other state only
        // tabs 1 and 2 exist.
        if (Singleton<StateManager>.Instance.currStateType == StateType.World)
        {
            switch (Cfgmap.Get(Singleton<MapMgr>.Instance.curMapCfg.mapId).type)
            {
                case > 1:
                    openList = new List<int> { 0, 1, 2, 3, 5, 6 };
                    break;
                default:
                    openList = new List<int> { 0, 1, 2, 3, 5, 6 };
                    break;
            }
        }
        else
        {
            openList = new List<int> { 1, 2 };
        }
        // A null or empty request falls back to openList, and openList itself is replaced either
        // way.
        if (selTabs == null || selTabs.Count == 0)
        {
            selTabs = openList;
        }
        // With {1,2} this gives maxIndex 2, and tab 0 and tabs 3 onward are deactivated.
        maxIndex = selTabs[selTabs.Count - 1];
        avaliableItems.Clear();
        for (int i = 0; i < uiCache.listGameObject.Count; i++)
        {
            uiCache.listGameObject[i].SetActive(selTabs.Contains(i));
            if (selTabs.Contains(i))
            {
                avaliableItems.Add(i, uiCache.listGameObject[i]);
            }
        }
    }

    private void SetTabName(UICache cache, string name)
    {
        // Both text components of the tab receive the same caption.
        cache.listText[0].text = cache.listText[1].text = name;
    }

    private void InitIcon(UICache cache, int index)
    {
        // Sprite names are 1-based, so tab 0 loads navi_1_1 and navi_1_2.
        cache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(string.Format("ui/atlas/setting/navi_{0}_1.png", index + 1));
        cache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(string.Format("ui/atlas/setting/navi_{0}_2.png", index + 1));
    }

    private void SelectTab(bool select, int index = -1)
    {
        // -1 stands for the currently highlighted tab.
        if (index == -1) index = currIndex;
        var cache = uiCache.listGameObject[index].GetComponent<UICache>();
        cache.listImage[0].gameObject.SetActive(select);
        cache.listImage[0].rectTransform.anchoredPosition = baseSelPos + (select ? new Vector2(25, 0) : Vector2.zero);
    }

    private bool ShowTab(int index)
    {
        // Rejects a repeat of the current tab and any index outside 0..maxIndex before any sound
        // is played.
        if (currIndex == index || index < 0 || index > maxIndex)
        {
            return false;
        }
        if (currIndex != -1)
        {
            AudioUtil.PlayClick();
        }
        // Hidden tabs are skipped by stepping further in the direction of travel. In the world
        // list, moving down from 3 lands on inactive tab 4, so the loop moves on to 5; moving up
        // from 5 goes to 4 and then 3. Leaving the range ends the move with no change.
        while (!uiCache.listGameObject[index].activeSelf)
        {
            if (currIndex > index)
            {
                index--;
            }
            else if (currIndex < index)
            {
                index++;
            }
            if (index < 0 || index > maxIndex)
            {
                return false;
            }
        }
        // The old tab is deselected before currIndex changes, because SelectTab with -1 resolves
        // to currIndex.
        if (currIndex >= 0)
        {
            SelectTab(false, -1);
        }
        currIndex = index;
        SelectTab(true);
        return true;
    }

    private void CallFunc(int index)
    {
        AudioUtil.PlayClick();
        // Moving to a different function drops page focus.
        if (index != curFunIdx)
        {
            sUI.isSetMode = false;
        }
        // Leaving the base-settings page goes through its leavePanel callback, and curFunIdx stays
        // 1 until that callback runs.
        if (curFunIdx == 1)
        {
            sUI.subBaseUI.leavePanel(() =>
            {
                curFunIdx = index;
                sUI.setSubPanel(index);
            });
            return;
        }
        curFunIdx = index;
        sUI.setSubPanel(index);
    }

    private void ExecutionFunc()
    {
        // For action tabs the navigation handlers are installed first, so SettingUI's buttons act
        // on this column again. After a "no" in the dialog, the back button closes the settings
        // scene.
        if (curFunIdx > 3)
        {
            registerSettingUIFunc();
        }
        switch (curFunIdx)
        {
            case 4:
                ExitRogue();
                break;
            case 5:
                // Index 5 and index 7 both lead back to the login state.
                ExitToLogin();
                break;
            case 6:
                Quit();
                break;
            case 7:
                ExitToLogin();
                break;
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        var eGO = eventData.pointerEnter;

        // The pointer target's parent is looked up among the tabs, so only a direct child of a tab
        // root resolves. Anything else gives -1 and is ignored, and so is the last tab in the
        // list.
        var eIndex = uiCache.listGameObject.IndexOf(eGO.transform.parent.gameObject);

        if (eIndex < 0 || eIndex >= uiCache.listGameObject.Count - 1)
        {
            return;
        }
        if (ShowTab(eIndex)) CallFunc(currIndex);
        // Action tabs run as soon as they are clicked.
        if (currIndex > 3)
        {
            ExecutionFunc();
        }
        else
        {
            // 回归 进入二级 + 左侧栏点击 = 确认退出二级
            if (sUI.isSetMode)
            {
                // 退出二级
                sUI.registerSubPanelFunc();
                // By now the current page's handlers are registered, so this invokes that page's
                // back handler. Clicking a different tab has already cleared isSetMode in
                // CallFunc, so this branch mainly runs when the current tab is clicked again.
                sUI.backFunc();
            }
        }
    }

    public override void HandleInput(KeyCode code)
    {
        // While a page has focus, this column ignores every key.
        if (sUI.isSetMode)
        {
            return;
        }
        switch (code)
        {
            case KeyCode.UpArrow:
                // Up and down move to the nearest visible tab and open it only if the move
                // succeeded.
                if (ShowTab(currIndex - 1)) CallFunc(currIndex);
                break;
            case KeyCode.DownArrow:
                if (ShowTab(currIndex + 1)) CallFunc(currIndex);
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                // Space on an action tab runs it. On a page tab it only sets isSetMode, without
                // going through changeViewToSubUIFunc, so the page's resetPage is not called on
                // this path.
                if (curFunIdx > 3)
                {
                    ExecutionFunc();
                    break;
                }
                sUI.isSetMode = true;
                break;
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                // Escape closes the whole settings scene, not just the current page.
                sUI.Close();
                break;
        }
    }

    public void registerSettingUIFunc()
    {
        // 这个函数是在isSetMode=false下调用的
        sUI.confirmFunc = () =>
        {
            // At navigation level, confirm runs an action tab or enters the current page.
            // changeViewToSubUIFunc sets isSetMode only if that page is showing.
            if (curFunIdx > 3)
            {
                ExecutionFunc();
                return;
            }
            //二级选择模式 左侧栏点击 = 进入二级
            sUI.isSetMode = true;
            sUI.changeViewToSubUIFunc(curFunIdx);
        };
        // 二级执行模式
        sUI.executionFunc = null;
        // At this level the back button closes the settings scene.
        sUI.backFunc = () =>
        {
            sUI.Close();
        };
    }

    private void ExitToLogin()
    {
        // The dialog callback receives 1 for "yes"; any other value does nothing.
        YesNoUI.OpenWith(T.t("req_back_login"), T.t("yes"), T.t("no"), string.Empty, delegate (int type)
        {
            if (type == 1)
            {
                // The game is saved and camera actions are stopped before the state changes to
                // login.
                UIManager.Instance.CloseScene<PlayerInfoUI>();
                GameMain.SaveGame(false);
                Singleton<CameraMgr>.Instance.stopCameraActions();
                Singleton<StateManager>.Instance.Change(StateType.Login);
            }
        });
    }

    private void Quit()
    {
        YesNoUI.OpenWith(T.t("exit_game"), T.t("yes"), T.t("no"), string.Empty, delegate (int type)
        {
            if (type == 1)
            {
                // Application.Quit has no effect inside the Unity editor.
                Application.Quit();
            }
        });
    }

    private void saveBaseSetting()
    {
    }

    private void ExitRogue()
    {
        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        // Returns without a dialog on the home map or on map 1000.
        if (dpl.isHomeMap || dpl.mapId == 1000)
        {
            return;
        }
        YesNoUI.OpenWith(T.t("exit_map_group"), T.t("yes"), T.t("no"), string.Empty, delegate (int type)
        {
            if (type == 1)
            {
                // Settings close first. The exit itself is a SUICIDE input for the player's own
                // element, queued on the logic scene's new frame rather than carried out here.
                sUI.Close();
                if (Singleton<StateManager>.Instance.currStateType == StateType.World)
                {
                    UIManager.Instance.CloseScene<PlayerInfoUI>();
                }
                var role = Scene.LogicInput.Create();
                role.elementId = Singleton<Scene.LogicScene>.Instance.self.id;
                role.type = Scene.InputType.SUICIDE;
                Singleton<Scene.LogicScene>.Instance.newFrame.AddInput(role, false);
            }
        });
    }
}
