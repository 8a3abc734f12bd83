/*
 * Top-level settings scene that hosts the navigation column and the content pages, and owns the
 * three bottom buttons. Each button click first calls registerSubPanelFunc, which has either the
 * navigation column or the current page install confirmFunc, executionFunc and backFunc. The click
 * then invokes the matching delegate, so the buttons act for whichever level isSetMode names.
 * Pages are created on first use in setSubPanel under one shared parent transform, and only one is
 * shown at a time. The scene also pulses a tip text and, on close, restores the world HUD and
 * drops its controller icon registrations.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.InputSystem;

public class SettingUI : UIScene
{
    /// <summary>
    /// Alpha step per tick for the tip. Tick flips its sign at 0 and at 1, so this starting value
    /// only matters if the alpha starts strictly between them.
    /// </summary>
    private float fadeDelta = 0.001f;
    private List<UICache> listItemCache = new List<UICache>();
    /// <summary>
    /// False while the navigation column has focus and true while a page does. While it is true,
    /// SettingNaviUI ignores keys and hides its highlight.
    /// </summary>
    public bool isSetMode;
    public bool isFadeTip;

    public SettingNaviUI subNaviUI;
    public SettingBaseUI subBaseUI;
    public SettingHelpUI subHelpUI;
    public SettingHotkeyUI subHotkeyUI;
    public SettingEquipUI subEquipUI;

    /// <summary>
    /// Button delegates, replaced before every click by registerSubPanelFunc. A null delegate makes
    /// its button do nothing beyond the click sound.
    /// </summary>
    public VoidCallback confirmFunc;
    public VoidCallback executionFunc;
    public VoidCallback backFunc;

    public UICache selfUICache;
    public override string PrefabPath => "ui/panel/setting/setting_ui.prefab";

    public override SceneGroup Group => SceneGroup.FIRST;

    public override bool DestroyWhenClose => false;

    protected override void OnUIResLoaded()
    {
        selfUICache = uiCache;
        // System options are read before any sub-UI is created.
        GameSaveMgr.Instance.getSystemOption();

        subNaviUI = new SettingNaviUI();
        AddSubUI(subNaviUI, uiCache.listTransform[0]);
        // SettingNaviUI.OnReappear does nothing unless isShow is true.
        subNaviUI.isShow = true;

        // Controller icons are registered after a 0.01 s delay rather than inline.
        TimerUtil.SetTimeOut(0.01f, InitController);
        uiCache.listButton[0].onClick.AddListener(delegate
       {
           AudioUtil.PlayClick();
           // Registering right before invoking means the delegate matches the current isSetMode
           // and curFunIdx, whatever was installed earlier.
           registerSubPanelFunc();
           if (confirmFunc != null)
           {
               confirmFunc();
           }
       });
        uiCache.listButton[1].onClick.AddListener(delegate
       {
           AudioUtil.PlayClick();
           registerSubPanelFunc();
           if (executionFunc != null)
           {
               executionFunc();
           }
       });
        uiCache.listButton[2].onClick.AddListener(delegate
       {
           AudioUtil.PlayClick();
           registerSubPanelFunc();
           if (backFunc != null)
           {
               backFunc();
           }
       });
    }

    public void unregisetFunc()
    {
        confirmFunc = null;
        executionFunc = null;
        backFunc = null;
    }

    public void registerSubPanelFunc()
    {
        // Outside set mode the navigation handlers are installed.
        if (!isSetMode)
        {
            subNaviUI.registerSettingUIFunc();
            return;
        }
        // In set mode, a page installs its handlers only if it is showing. Indices above 3 install
        // nothing, so the previous delegates stay in place.
        switch (subNaviUI.curFunIdx)
        {
            case 0:
                if (subHelpUI.isShow)
                {
                    subHelpUI.registerSettingUIFun();
                }
                break;
            case 1:
                if (subBaseUI.isShow)
                {
                    subBaseUI.registerSettingUIFun();
                }
                break;
            case 2:
                if (subHotkeyUI.isShow)
                {
                    subHotkeyUI.registerSettingUIFun();
                }
                break;
            case 3:
                if (subEquipUI.isShow)
                {
                    subEquipUI.registerSettingUIFun();
                }
                break;
        }
    }

    public void registerUnselectModeFunc()
    {
        // Afterwards executionFunc is null, and confirm and back are set by the navigation column.
        unregisetFunc();
        subNaviUI.registerSettingUIFunc();
    }

    public void InitController()
    {
        // Each icon is keyed by the root object's name, the same key OnClose passes to UnRegisAll.
        // Image 4 is the "Default" hint that setSubPanel hides.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[0], "u_d", "gp_dpad_up", "gp_dpad_down");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "ChangeType", uiCache.listImage[1], "l_r", "gp_leftShoulder", "gp_rightShoulder");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enhance", uiCache.listImage[2], "space", "gp_buttonSouth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[3], "kb_esc", "gp_buttonEast");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Default", uiCache.listImage[4], "kb_r", "gp_buttonWest");
    }

    public override void InitLanguage()
    {
        // listText[0] is left out here because it holds the tip and the page description text.
        uiCache.listText[1].text = T.t("setting_btn_0");
        uiCache.listText[2].text = T.t("setting_btn_1");
        uiCache.listText[3].text = T.t("setting_btn_2");
        uiCache.listText[4].text = T.t("setting_btn_4");
        uiCache.listText[5].text = T.t("setting_btn_5");
    }

    protected override void OnClose()
    {
        // Player info and the shortcut bar are only restored in the world state.
        if (Singleton<StateManager>.Instance.currState is SttWorld)
        {
            UIManager.Instance.FindOrOpenScene<PlayerInfoUI>(true, false);
            var shortcutUI = UIManager.Instance.FindScene<ShortcutUI>();
            if (shortcutUI != null)
            {
                // The shortcut UI gets true when no gamepad is connected or when IsGamePadChanged
                // is false for it.
                shortcutUI.OnInputDeviceChange(Gamepad.current == null || !ControllerIconManager.Instance.IsGamePadChanged(Gamepad.current));
            }
        }
        var loginUI = UIManager.Instance.FindScene<LoginUI>();
        if (loginUI != null)
        {
            loginUI.updateLan();
        }
        // Removes the registrations made by InitController, which OnReappear makes again.
        ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
    }

    public void setTipFadeShow(string txt)
    {
        (uiCache.listTransform[2] as RectTransform).anchoredPosition = new Vector2(0, 440);
        uiCache.listTransform[1].gameObject.SetActive(true);
        uiCache.listTransform[2].gameObject.SetActive(true);
        uiCache.listText[0].text = txt;

        isFadeTip = true;
    }

    public void cancelFadeShow()
    {
        (uiCache.listTransform[2] as RectTransform).anchoredPosition = Vector2.zero;
        uiCache.listTransform[1].gameObject.SetActive(true);
        uiCache.listTransform[2].gameObject.SetActive(false);
        Color color = uiCache.listText[0].color;
        color.a = 1f;
        uiCache.listText[0].color = color;

        isFadeTip = false;
    }

    public void changeViewToSubUIFunc(int panelIdx)
    {
        switch (panelIdx)
        {
            case 0:
                if (subHelpUI.isShow)
                {
                    // isSetMode only becomes true when the requested page is already showing.
                    // Otherwise, and for indices above 3, nothing changes.
                    isSetMode = true;
                    subHelpUI.resetPage();
                }
                break;
            case 1:
                if (subBaseUI.isShow)
                {
                    isSetMode = true;
                    subBaseUI.resetPage();
                }
                break;
            case 2:
                if (subHotkeyUI.isShow)
                {
                    isSetMode = true;
                    subHotkeyUI.resetPage();
                }
                break;
            case 3:
                if (subEquipUI.isShow)
                {
                    isSetMode = true;
                    subEquipUI.resetPage();
                }
                break;
        }
    }

    public void setSubPanel(int panelIdx)
    {
        // Help, base and hotkey pages are created on the first call. The equip page is created
        // only when called in the world state, so outside it subEquipUI can stay null.
        if (subHelpUI == null)
        {
            subHelpUI = new SettingHelpUI();
            AddSubUI(subHelpUI, uiCache.listTransform[0]);
        }
        if (subBaseUI == null)
        {
            subBaseUI = new SettingBaseUI();
            AddSubUI(subBaseUI, uiCache.listTransform[0]);
        }
        if (subHotkeyUI == null)
        {
            subHotkeyUI = new SettingHotkeyUI();
            AddSubUI(subHotkeyUI, uiCache.listTransform[0]);
        }
        if (subEquipUI == null && Singleton<StateManager>.Instance.currStateType == StateType.World)
        {
            subEquipUI = new SettingEquipUI();
            AddSubUI(subEquipUI, uiCache.listTransform[0]);
        }
        uiCache.listTransform[1].gameObject.SetActive(true);
        // Indices 3 and above hide every page. The equip page is only hidden when it exists.
        if (panelIdx >= 3)
        {
            subHelpUI.isShow = false;
            subBaseUI.isShow = false;
            subHotkeyUI.isShow = false;
            if (subEquipUI != null) subEquipUI.isShow = false;
            uiCache.listTransform[2].gameObject.SetActive(true);
        }
        else
        {
            uiCache.listTransform[2].gameObject.SetActive(false);
        }
        // Hides the "Default" controller hint registered as image 4 in InitController.
        uiCache.listImage[4].gameObject.SetActive(false);
        switch (panelIdx)
        {
            case 0:
                // A page that is already showing is left alone, so OnReappear runs only on an
                // actual switch.
                if (!subHelpUI.isShow)
                {
                    subHelpUI.isShow = true;
                    subBaseUI.isShow = false;
                    subHotkeyUI.isShow = false;
                    // The equip page is only touched in the world state, where this method creates
                    // it.
                    if (Singleton<StateManager>.Instance.currStateType == StateType.World) subEquipUI.isShow = false;
                    subHelpUI.OnReappear();
                }
                return;
            case 1:
                if (!subBaseUI.isShow)
                {
                    subBaseUI.isShow = true;
                    subHelpUI.isShow = false;
                    subHotkeyUI.isShow = false;
                    if (Singleton<StateManager>.Instance.currStateType == StateType.World) subEquipUI.isShow = false;
                    subBaseUI.OnReappear();
                }
                return;
            case 2:
                if (!subHotkeyUI.isShow)
                {
                    subHotkeyUI.isShow = true;
                    subHelpUI.isShow = false;
                    subBaseUI.isShow = false;
                    if (Singleton<StateManager>.Instance.currStateType == StateType.World) subEquipUI.isShow = false;
                    subHotkeyUI.OnReappear();
                }
                return;
            case 3:
                // Index 3 first passes through the branch above, which hides every page, and then
                // shows the equip page if it exists. If subEquipUI is null, no page is shown.
                if (subEquipUI != null && !subEquipUI.isShow)
                {
                    subEquipUI.isShow = true;
                    subHelpUI.isShow = false;
                    subBaseUI.isShow = false;
                    subHotkeyUI.isShow = false;
                    subEquipUI.OnReappear();
                }
                return;

            default:
                // Indices 4 and above show a description instead of a page; for example, 5 reads
                // key setting_dsc_5 into listText[0], the same text the tip uses.
                uiCache.listText[0].text = T.t("setting_dsc_" + panelIdx);
                return;
        }
    }

    protected override void OnReappear()
    {
        // Reopening starts back at navigation level and registers the controller icons again,
        // since OnClose removed them.
        isSetMode = false;
        subNaviUI.isShow = true;
        InitController();
    }

    protected override void Tick(float delta)
    {
        if (isFadeTip)
        {
            Color color = uiCache.listText[0].color;
            // Ping-pong fade: from alpha 1 the step becomes -0.01, and after about 100 ticks the
            // alpha reaches 0. There the step turns to +0.01 and the alpha climbs back. Steps are
            // applied per tick and do not use delta.
            fadeDelta = ((color.a <= 0f) ? 0.01f : ((color.a >= 1f) ? (-0.01f) : fadeDelta));
            color.a += fadeDelta;
            uiCache.listText[0].color = color;
        }
    }
}
