/*
 * Shows paged help for a theme only the first time that theme is requested, pausing the game while
 * open. OpenWith records the theme on the player data, loads its pages through Init, and ShowPage
 * moves one page at a time by buttons or arrow keys, refreshing text, image, page counter and
 * button states.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HelpUI : UIScene
{
    List<Cfghelp> listCfg = new List<Cfghelp>();

    int currPage;

    int totalPage;

    public static void OpenWith(int theme)
    {
        // A theme already in the list never opens again; it is recorded before any page is shown.
        if (SingletonDataPool<DplPlayer>.Instance.listHelpTheme.Contains(theme)) return;
        SingletonDataPool<DplPlayer>.Instance.listHelpTheme.Add(theme);
        UIManager.Instance.FindOrOpenScene<HelpUI>(true).Init(theme);
    }
    public override string PrefabPath
    {
        get
        {
            return "ui/panel/other/help_ui.prefab";
        }
    }

    public override SceneGroup Group
    {
        get
        {
            return SceneGroup.FLOAT;
        }
    }

    public override bool InterruptEvent
    {
        get
        {
            return true;
        }
    }

    public override bool isFullScreen
    {
        get
        {
            return false;
        }
    }
    public override bool DestroyWhenClose
    {
        get
        {
            return false;
        }
    }

    public override bool PauseGame
    {
        get
        {
            return true;
        }
    }

    protected override void OnUIResLoaded()
    {
        uiCache.listButton[1].onClick.AddListener(Close);
        uiCache.listButton[2].onClick.AddListener(() => { ShowPage(false); });
        uiCache.listButton[3].onClick.AddListener(() => { ShowPage(true); });
        OnReappear();
    }

    protected override void OnReappear()
    {
        // Controller icons are registered after a 0.01 s delay each time the panel reappears;
        // OnUIResLoaded calls this so the first opening registers them too.
        TimerUtil.SetTimeOut(0.01f, InitController);
    }

    public override void InitLanguage()
    {
        uiCache.listText[3].text = T.t("turn_page");
        uiCache.listText[4].text = T.t("back");
    }

    void InitController()
    {
        ControllerIconManager.Instance.RegisButton(this.rootGameObject.name, "Select", this.uiCache.listImage[1], "l_r", new string[] { "gp_dpad_left", "gp_dpad_right" });
        ControllerIconManager.Instance.RegisButton(this.rootGameObject.name, "Close", this.uiCache.listImage[2], "kb_esc", new string[] { "gp_buttonEast" });
    }

    void Init(int theme)
    {
        this.listCfg = Cfghelp.GetByTheme(theme);
        this.totalPage = this.listCfg.Count;
        // currPage is 1-based and 0 means nothing shown yet, so ShowPage(true) here shows page 1.
        // A theme with no pages leaves totalPage 0, and ShowPage then shows nothing.
        this.currPage = 0;
        ShowPage(true);
    }

    void ShowPage(bool addPage)
    {
        
        int _currPage = this.currPage + (addPage?1:-1);
        // Steps outside 1..totalPage are ignored, e.g. Left on page 1 asks for 0 and returns. The
        // page-turn sound is skipped for the first page shown by Init, while currPage is still 0.
        if (_currPage <= 0 || _currPage > this.totalPage) return;
        if (this.currPage > 0)
        {
            AudioUtil.PlayPageTurning();
        }
        this.currPage = _currPage;
        Cfghelp cfg = this.listCfg[this.currPage - 1];
        this.uiCache.listText[0].text = T.t(cfg.title);
        this.uiCache.listText[1].text = T.t(cfg.desc);
        this.uiCache.listText[2].text = this.currPage.ToString() + "/" +this.totalPage.ToString();
        // The image path is a format string filled with the current language, so each language can
        // have its own image.
        this.uiCache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(string.Format(cfg.img, T.currLanguage));
        this.uiCache.listButton[2].interactable = this.currPage > 1;
        this.uiCache.listButton[3].interactable = this.currPage < this.totalPage;
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if(eventData.pointerEnter == this.uiCache.listImage[1].gameObject)
        {
            AudioUtil.PlayClick();
            Close();
        }
    }

    protected override void OnClose()
    {
        // The instance is kept after close, so the page list is emptied here and reloaded by the
        // next Init.
        listCfg.Clear();
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                Close();
                AudioUtil.PlayClick();
                break;
            case KeyCode.RightArrow:
                ShowPage(true);
                break;
            case KeyCode.LeftArrow:
                ShowPage(false);
                break;
        }
    }
}
