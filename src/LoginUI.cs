/*
 * Drives the title screen: a main button column (start, save select, settings, credits or exit,
 * exit, plus a language button), a language picker, and account sign-up, real-name and tips panels
 * that overlay it. After the prefab loads, OnUIResLoaded wires the sub-panels, scales the root,
 * and runs OnReappear, which reads the ending progress, rebuilds the buttons and arms the entry
 * timer btnLock. Tick advances that timer and slides the button texts into place; input is ignored
 * until btnLock reaches 1. Clicks and the keyboard share the same gate chain (token, real-name
 * state, minor curfew) before loginSuccess hands off to the Loading state.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Spine.Unity;

class LoginUI : UI.UIScene
{
    public override string PrefabPath
    {
        get { return "ui/panel/login/login_ui.prefab";  }
    }

    public override UI.SceneGroup Group
    {
        get { return UI.SceneGroup.MAIN;  }
    }

    public override bool InterruptEvent
    {
        get { return true;  }
    }

    /// <summary>
    /// Written into listText[5] when resources load.
    /// </summary>
    private string versionStr = "v1.2.0";



    private int healthyCount = 500;

    private int currIndex;

    /// <summary>
    /// Added to the logo image alpha on every Tick call, not scaled by frame time.
    /// </summary>
    private float baseLogoAlpha = 0.05f;

    /// <summary>
    /// Entry timer and input gate: negative values count up by frame time, 0 to 1 runs the button
    /// slide-in, and 1 or more means input is accepted. OnReappear sets it to -3, or -0.2 in the
    /// demo.
    /// </summary>
    private float btnLock = -3f;



    /// <summary>
    /// Read from AchievementCustom; above 0 it adds a fifth button, relabels button 3 as the
    /// credits entry and selects the Ending video number.
    /// </summary>
    private int finalFinished;
    private float curLogoAlpha;
    /// <summary>
    /// Starts at 0, so the shadow image does not fade in until a selection change sets it to 0.05.
    /// </summary>
    private float baseShadowAlpha;
    private float curShadowAlpha;

    private float curBtnTextMoveDelta;

    /// <summary>
    /// Rest position of the button texts, captured once from the first text and shared by all of
    /// them.
    /// </summary>
    private Vector2 btn_txt_base_pos;

    /// <summary>
    /// Flag sprite suffixes, indexed by language index; their count also bounds the arrow-key
    /// language stepping.
    /// </summary>
    private string[] flags = { "zh", "en", "de", "jp" };
    /// <summary>
    /// Maps a language panel button index to a language id; with these values the mapping is one to
    /// one.
    /// </summary>
    private int[] lanDict = { 0, 1, 2, 3 };
    private GameObject titleSke;
    private int lanIdx;

    /// <summary>
    /// Sub-panel listeners are added here once, while the main buttons are rewired by initBtns on
    /// every reappearance.
    /// </summary>
    protected override void OnUIResLoaded()
    {

        registerSignUpPanel();
        registerRealnamePanel();
        registerTipsPanel();
        registerLanguagePanel();



        // The root is scaled by the larger of the two ratios to the 1920x1080 layout so it covers
        // the screen and crops the other axis, e.g. 2560x1080 gives 1.333 and 1.0, so 1.333 is
        // used.
        Vector2 fullSceneSize = UI.UIManager.Instance.fullScreenSize;
        float scaleX = fullSceneSize.x / 1920;
        float scaleY = fullSceneSize.y / 1080;
        uiCache.listTransform[0].localScale = Vector3.one * (scaleX > scaleY ? scaleX : scaleY);


        uiCache.listText[5].text = versionStr;

        // Object 3 holds the title area; its children swap between the demo and full-game visuals.
        UICache cache = uiCache.listGameObject[3].GetComponent<UICache>();
        cache.listGameObject[1].SetActive(Global.IS_DEMO);
        cache.listGameObject[0].SetActive(!Global.IS_DEMO);
        cache.listGameObject[2].SetActive(Global.IS_DEMO);
        if (!Global.IS_DEMO)
        {
            // The full-game title plays its intro once and then loops "active_loop".
            cache.listGameObject[0].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "active", false);
            cache.listGameObject[0].GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "active_loop", true, 0f);
        }

        OnReappear();

        getUserLanguage();

        // The controller icon is registered through a 0.01 second timer rather than within this
        // call.
        TimerUtil.SetTimeOut(0.01f, InitController);
    }

    public void getUserLanguage()
    {

        // Runs only while settings still ask for a first language choice; otherwise the saved
        // language is kept.
        if (!Singleton<SystemSettingMgr>.Instance.needSetLan)
        {
            return;
        }
        // Steam's language code is mapped onto the panel order; both Chinese variants share index
        // 0, and any unlisted code keeps the default 0.
        string lanKey = Steamworks.SteamApps.GetCurrentGameLanguage();
        int lanIdx = 0;
        switch (lanKey)
        {
            case "zh-CN":
                lanIdx = 0;
                break;
            case "zh-TW":
                lanIdx = 0;
                break;
            case "en":
                lanIdx = 1;
                break;
            case "de":
                lanIdx = 2;
                break;
            case "ja":
                lanIdx = 3;
                break;
        }

        // ResetLanguage is called only when setLanguageById reports true.
        if (Singleton<SystemSettingMgr>.Instance.setLanguageById(lanIdx))
        {
            UI.UIManager.Instance.ResetLanguage();
        }
        // Saved as a pick on the panel is, so that the game started next keeps it.
        Singleton<SystemSettingMgr>.Instance.saveSystemSetting();
    }

    /// <summary>
    /// Binds image 15 as the prompt icon for "Sel_lan" under this scene's root name; OnClose
    /// removes every registration for that name.
    /// </summary>
    public void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Sel_lan", uiCache.listImage[15], "kb_r", new string[] { "gp_buttonWest" });
    }
    /// <summary>
    /// Label 3 follows finalFinished so it matches what BtnHandler does for index 3. The title art
    /// is reloaded as well because each language has its own prefab.
    /// </summary>
    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("start_game");
        uiCache.listText[1].text = T.t("select_archive");
        uiCache.listText[2].text = T.t("setting");
        uiCache.listText[3].text = this.finalFinished > 0 ? T.t("producer") : T.t("btn_exit_game");
        uiCache.listText[4].text = T.t("btn_exit_game");

        this.loadTitleSkeleton();
    }
    
    /// <summary>
    /// Loads "login_title_" plus the current language code and parents it under listTransform[1].
    /// Any previous instance is destroyed first, so only one title exists.
    /// </summary>
    public void loadTitleSkeleton()
    {
        if(this.titleSke != null)
        {
            Object.Destroy(this.titleSke);
        }
        String titleKey = Singleton<SystemSettingMgr>.Instance.getLanguage();

        titleKey = "login_title_" + titleKey;
        
        this.titleSke = ResCenter.Instance.LoadUI("ui/panel/login/"+ titleKey +".prefab");
        this.titleSke.transform.parent = uiCache.listTransform[1];
        this.titleSke.transform.localScale = Vector3.one;
        (titleSke.transform as RectTransform).anchoredPosition3D = Vector3.zero;

        // With a sub-panel open, the intro is skipped and the title goes straight to its loop.
        if (!isSubpanelShowed())
        {
            titleSke.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "active", false);
            titleSke.GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "active_loop", true, 0f);
        }
        else
        {
            titleSke.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "active_loop", true);
        }
    }

    /// <summary>
    /// Makes the first 4 buttons (5 with credits unlocked) visible and clickable, hides their
    /// highlight images (i and i+7), makes the texts transparent and pushes each right by 20*(i+1):
    /// 20, 40, 60, 80, 100. Tick later slides them back.
    /// </summary>
    private void initBtns()
    {
        int max = this.finalFinished > 0 ? 5 : 4;
        for(int i = 0; i < max; i ++)
        {
            // Only a default vector triggers the capture, so later calls keep the first stored
            // position.
            if(this.btn_txt_base_pos == default(Vector2))
            {
                this.btn_txt_base_pos = uiCache.listText[i].rectTransform.anchoredPosition;
            }
            // A copy per iteration, so each lambda gets its own index rather than the loop
            // variable.
            int index = i;
            uiCache.listButton[i].gameObject.SetActive(true);
            // Old listeners are cleared because this runs on every OnReappear and would otherwise
            // stack handlers.
            uiCache.listButton[i].onClick.RemoveAllListeners();
            uiCache.listButton[i].onClick.AddListener(() => { BtnHandler(index); });
            uiCache.listImage[i].enabled = false;
            uiCache.listImage[i + 7].enabled = false;
            uiCache.listText[i].color = new Color(1f, 1f, 1f, 0f);
            uiCache.listText[i].rectTransform.anchoredPosition += new Vector2(20 * i + 20, 0);
        }

        // Button 5 is the language button and is wired outside the loop since it is always
        // present.
        uiCache.listButton[5].onClick.RemoveAllListeners();
        uiCache.listButton[5].onClick.AddListener(() => { BtnHandler(5); });
    }
    /// <summary>
    /// Resets the selection to index 0 and rearms the entry timer before rebuilding the buttons, so
    /// Tick replays the slide-in and blocks input until it ends.
    /// </summary>
    protected override void OnReappear()
    {
        finalFinished = Singleton<AchievementCustom>.Instance.getFinalEventFinished();
        currIndex = 0;
        btnLock = Global.IS_DEMO ? -0.2f : -3f;
        initBtns();
        updateLan();
    }

    protected override void OnClose()
    {
        ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
    }
	/// <summary>
	/// The first click on a button only selects it; a click on the button already selected
	/// activates it. The click sound plays even while input is locked.
	/// </summary>
	private void BtnHandler(int index)
	{
        AudioUtil.PlayClick();

        if (btnLock < 1f)
        {
            return;
        }
        // currIndex never becomes 5, because SelectBtn rejects indexes above 4, so the language
        // button always takes the else branch.
        if(currIndex == index)
        {
            switch (currIndex)
            {
                case 0://游戏开始
                    {
                        // With real-name checks on, the user goes in order to sign-up (no stored
                        // token), then to the real-name form, then to the curfew tips for a minor
                        // at weekend night. Only past all three does login run.
                        if (AccountMgr.REAL_NAME_ON)
                        {
                            if(Singleton<AccountMgr>.Instance.lastLoginToken == null || Singleton<AccountMgr>.Instance.lastLoginToken.Length == 0)
                            {
                                this.showSignupPanel();
                                return;
                            }
                            if (!Singleton<AccountMgr>.Instance.curRealnemState)
                            {
                                this.showRealnamePanel();
                                return;
                            }
                            if (Singleton<AccountMgr>.Instance.isMinor && Singleton<AccountMgr>.Instance.IsWeekendNightTime())
                            {
                                // An empty text makes showRealnameTips hide the other panels and
                                // show its fixed message.
                                this.showRealnameTips("");
                                return;
                            }
                            this.loginSuccess();
                            return;

                        } else
                        {
                            if (isSubpanelShowed())
                            {
                                return;
                            }
                            this.loginSuccess();
                        }
                    }
                    break;
                case 1://存档选择
                    {
                        if (isSubpanelShowed())
                        {
                            return;
                        }
                        if (!AccountMgr.REAL_NAME_ON)
                        {
                            UI.UIManager.Instance.FindOrOpenScene<SaveUI>(true);
                            return;
                        }
                        if (Singleton<AccountMgr>.Instance.lastLoginToken == null || Singleton<AccountMgr>.Instance.lastLoginToken.Length == 0)
                        {
                            this.showSignupPanel();
                            return;
                        }
                        if (!Singleton<AccountMgr>.Instance.curRealnemState)
                        {
                            this.showRealnamePanel();
                            return;
                        }
                        if (Singleton<AccountMgr>.Instance.isMinor && Singleton<AccountMgr>.Instance.IsWeekendNightTime())
                        {
                            this.showRealnameTips("");
                            return;
                        }
                        UI.UIManager.Instance.FindOrOpenScene<SaveUI>(true);
                    }
                    break;
                case 2://设置
                    {
                        if (isSubpanelShowed())
                        {
                            return;
                        }
                        UI.UIManager.Instance.FindOrOpenScene<SettingUI>(true);
                    }
                    break;
                case 3://制作人名单
                    {
                        // Index 3 is the credits video once an ending is finished, and exit
                        // otherwise, matching the label set in InitLanguage.
                        if (finalFinished > 0)
                        {
                            this.playProducerListVideo();
                            return;
                        }
                        Application.Quit();
                    }
                    break;
                case 4://退出游戏
                    Application.Quit();
                    break;
                default:
                    SysInfoUI.OpenWith(T.t("no_func"));
                    break;
            }
        } else
        {
            if(index == 5)
            {
                this.showLanguagePanel();
                return;
            }
			// Starts the shadow fade-in on the first selection change.
			baseShadowAlpha = 0.05f;
			this.SelectBtn(index);
		}
    }

    /// <summary>
    /// Valid indexes run from 0 to the last visible button (3, or 4 with credits). Out-of-range
    /// values are dropped, so arrow keys stop at both ends instead of wrapping.
    /// </summary>
    private void SelectBtn(int index)
    {
        int max = this.finalFinished > 0 ? 4 : 3;
        if (index > max || index < 0)
        {
            return;
        }
        // The old selection is reset to white and its two highlight images are hidden before
        // currIndex moves.
        uiCache.listText[currIndex].color = Color.white;
        uiCache.listImage[currIndex].enabled = false;
        uiCache.listImage[currIndex + 7].enabled = false; ;
        currIndex = index;
        uiCache.listText[currIndex].color = new Color(0.9843137f, 0.84313726f, 0.60784316f, 1f);
        uiCache.listImage[currIndex].enabled = true;
        // The bar starts at zero width and the icon at a large rotation; Tick eases both back
        // toward width 1 and angle 0.
        uiCache.listImage[currIndex].transform.RectTransform().localScale = new Vector3(0f, 1f, 1f);
        uiCache.listImage[currIndex + 7].enabled = true;
        uiCache.listImage[currIndex + 7].transform.RectTransform().eulerAngles = new Vector3(0f, 0f, -3600f);
    }

    /// <summary>
    /// Runs once per frame. It eases the highlight of the current button, raises the logo and
    /// shadow alpha, counts the entry timer, and while the timer is between 0 and 1 slides the
    /// texts home.
    /// </summary>
    protected override void Tick(float delta)
    {
        if (uiCache.listImage[currIndex].enabled)
        {
            Vector3 scale = uiCache.listImage[currIndex].transform.RectTransform().localScale;
            // Lerp with delta*10 covers that share of the remaining gap each frame, e.g. about 1/6
            // at 60 fps, so the motion slows as it nears the target.
            scale.x = Mathf.Lerp(scale.x, 1f, delta * 10f);
            uiCache.listImage[currIndex].transform.RectTransform().localScale = scale;
        }
        if (uiCache.listImage[currIndex + 7].enabled)
        {
            Vector3 eulerAngles = uiCache.listImage[currIndex + 7].transform.RectTransform().eulerAngles;
            eulerAngles.z = Mathf.Lerp(eulerAngles.z, 0f, delta * 10f);
            uiCache.listImage[currIndex + 7].transform.RectTransform().eulerAngles = eulerAngles;
        }
        if (curLogoAlpha < 255f)
        {
            curLogoAlpha += baseLogoAlpha;
            Color color = uiCache.listImage[12].color;
            color.a = curLogoAlpha;
            uiCache.listImage[12].color = color;
        }
        if (curShadowAlpha < 255f)
        {
            curShadowAlpha += baseShadowAlpha;
            Color color2 = uiCache.listImage[13].color;
            color2.a = curShadowAlpha;
            uiCache.listImage[13].color = color2;
        }
        // Once the timer reaches 0 it stops counting; from then on the slide-in below, or
        // skipEntryAnime, moves it forward.
        if (btnLock < 0f)
        {
            btnLock += delta;
        }
        if (btnLock >= 0f && btnLock < 1f)
        {
            int max = this.finalFinished > 0 ? 5 : 4;
            for(int i = 0; i < max; i ++)
            {
                // Each text moves 0.75 units left per frame, not per second, and its alpha is the
                // share of its offset already covered. Button 0 (offset 20) takes about 27 frames
                // and button 3 (offset 80) about 107.
                if(uiCache.listText[i].rectTransform.anchoredPosition.x > btn_txt_base_pos.x)
                {
                    // Example: button 1 has offset 40; 10 units from home its alpha is 1 - 10/40 =
                    // 0.75.
                    float process = 1f - (uiCache.listText[i].rectTransform.anchoredPosition.x - btn_txt_base_pos.x) / (20 * i + 20);
                    uiCache.listText[i].color = new Color(1f, 1f, 1f, process);
                    uiCache.listText[i].rectTransform.anchoredPosition -= new Vector2(0.75f, 0);
                } else
                {
                    uiCache.listText[i].color = Color.white;
                    uiCache.listText[i].rectTransform.anchoredPosition = btn_txt_base_pos;
                    // The last button has the largest offset and so arrives last; at that point
                    // input unlocks, the current selection is highlighted, and a pending
                    // first-time language choice opens its panel.
                    if(i == max - 1)
                    {
                        btnLock = 1f;
                        this.SelectBtn(currIndex);
                        if (Singleton<SystemSettingMgr>.Instance.needSetLan)
                        {
                            this.showLanguagePanel();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Jumps both title skeletons to their loops. A timer still below 0 is set to 0.1, so the text
    /// slide-in starts at once rather than being skipped. It does nothing once input is already
    /// unlocked.
    /// </summary>
    private void skipEntryAnime()
    {
        if (btnLock >= 1f)
        {
            return;
        }
        if (!Global.IS_DEMO)
        {
            uiCache.listGameObject[3].GetComponent<UICache>().listGameObject[0].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "active_loop", true);
            if(this.titleSke != null)
            {
                titleSke.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "active_loop", true);
            }
        }
        if (btnLock < 0f)
        {
            btnLock = 0.1f;
        }
    }
    /// <summary>
    /// Keyboard path. Escape closes any sub-panel or skips the intro. Up and Down move the menu
    /// selection, or move by two in the language panel. Left and Right work only in the language
    /// panel, and Space activates the current button like a second click.
    /// </summary>
    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                // Escape closes a sub-panel through showButtons, the same restore the panels' back
                // buttons use.
                if (isSubpanelShowed())
                {
                    this.showButtons();
                    return;
                }
                this.skipEntryAnime();
                break;
            case KeyCode.R:
                if (btnLock < 1f)
                {
                    return;
                }
                AudioUtil.PlayClick();
                this.showLanguagePanel();
                break;
            case KeyCode.UpArrow:
                {
                    if (btnLock < 1f)
                    {
                        return;
                    }
                    AudioUtil.PlayClick();
                    if (uiCache.listGameObject[4].activeSelf)
                    {
                        setLanByIndex(-2);
                        return;
                    }
                    baseShadowAlpha = 0.05f;
                    SelectBtn(currIndex - 1);
                }
                break;
            case KeyCode.DownArrow:
                {
                    if (btnLock < 1f)
                    {
                        return;
                    }
                    AudioUtil.PlayClick();
                    if (uiCache.listGameObject[4].activeSelf)
                    {
                        setLanByIndex(2);
                        return;
                    }
                    baseShadowAlpha = 0.05f;
                    SelectBtn(currIndex + 1);
                }
                break;
            case KeyCode.LeftArrow:
                {
                    if (!uiCache.listGameObject[4].activeSelf)
                    {
                        return;
                    }
                    AudioUtil.PlayClick();
                    setLanByIndex(-1);
                }
                break;
            case KeyCode.RightArrow:
                {
                    if (!uiCache.listGameObject[4].activeSelf)
                    {
                        return;
                    }
                    AudioUtil.PlayClick();
                    setLanByIndex(1);
                }
                break;
            case KeyCode.Space:
                if (btnLock < 1f)
                {
                    return;
                }
                AudioUtil.PlayClick();
                // Space follows the same order of checks as BtnHandler for each index. The
                // language button is not reachable here because currIndex stays within 0 to 4.
                if (currIndex == 0)
                {
                    if(!AccountMgr.REAL_NAME_ON)
                    {
                        if (isSubpanelShowed())
                        {
                            return;
                        }
                        this.loginSuccess();
                        return;
                    }
                    if (Singleton<AccountMgr>.Instance.lastLoginToken == null || Singleton<AccountMgr>.Instance.lastLoginToken.Length == 0)
                    {
                        this.showSignupPanel();
                        return;
                    }
                    if (!Singleton<AccountMgr>.Instance.curRealnemState)
                    {
                        this.showRealnamePanel();
                        return;
                    }
                    if (Singleton<AccountMgr>.Instance.isMinor && Singleton<AccountMgr>.Instance.IsWeekendNightTime())
                    {
                        this.showRealnameTips("");
                        return;
                    }
                    this.loginSuccess();

                }
                else if (currIndex == 2)
                {
                    if (isSubpanelShowed())
                    {
                        return;
                    }
                    UI.UIManager.Instance.FindOrOpenScene<SettingUI>(true);
                }
                else if (currIndex == 4)
                {
                    Application.Quit();
                }
                else if (currIndex == 3)
                {
                    if (finalFinished > 0)
                    {
                        this.playProducerListVideo();
                        return;
                    }
                    Application.Quit();
                }
                else if (currIndex == 1)
                {
                    if (isSubpanelShowed())
                    {
                        return;
                    }
                    if (!AccountMgr.REAL_NAME_ON)
                    {
                        UI.UIManager.Instance.FindOrOpenScene<SaveUI>(true);
                        return;
                    }
                    if (Singleton<AccountMgr>.Instance.lastLoginToken == null || Singleton<AccountMgr>.Instance.lastLoginToken.Length == 0)
                    {
                        this.showSignupPanel();
                        return;
                    }
                    if (!Singleton<AccountMgr>.Instance.curRealnemState)
                    {
                        this.showRealnamePanel();
                        return;
                    }
                    if (Singleton<AccountMgr>.Instance.isMinor && Singleton<AccountMgr>.Instance.IsWeekendNightTime())
                    {
                        this.showRealnameTips("");
                        return;
                    }
                    UI.UIManager.Instance.FindOrOpenScene<SaveUI>(true);
                }
                else
                {
                    SysInfoUI.OpenWith(T.t("no_func"));
                }
                break;
        }
    }
    /// <summary>
    /// Returns to the main menu: hides the sign-up, real-name, tips and language panels and shows
    /// the title area again. It then reactivates the visible main buttons plus button 5, and
    /// refreshes the flag.
    /// </summary>
    public void showButtons()
    {
        uiCache.listGameObject[0].SetActive(false);
        uiCache.listGameObject[1].SetActive(false);
        uiCache.listGameObject[2].SetActive(false);
        uiCache.listGameObject[3].SetActive(true);
        uiCache.listGameObject[4].SetActive(false);
        int max = this.finalFinished > 0 ? 5 : 4;
        for(int i = 0; i < max; i ++)
        {
            uiCache.listButton[i].gameObject.SetActive(true);
        }
        uiCache.listButton[5].gameObject.SetActive(true);
        updateLan();
    }
    public void autoLogin()
    {

    }
    /// <summary>
    /// init runs before the state changes to Loading. The chosen slot is then copied into the
    /// system options and saved, and timerMark is called last.
    /// </summary>
    public void loginSuccess()
    {
        GameSaveMgr.Instance.init();
        Singleton<StateManager>.Instance.Change(StateType.Loading);

        GameSaveMgr.Instance.curSystemOption.curSaveSlotId = GameSaveMgr.Instance.curSlotID;
        GameSaveMgr.Instance.saveSys(null);

        GameSaveMgr.Instance.timerMark();
    }

    //LanguageRegion
    public void registerLanguagePanel()
    {
        UICache uiCache = this.uiCache.listGameObject[4].GetComponent<UICache>();
        uiCache.listButton[0].onClick.AddListener(() =>
        {
            this.languageBtnHandler(0);
        });
        uiCache.listButton[1].onClick.AddListener(() =>
        {
            this.languageBtnHandler(1);
        });
        uiCache.listButton[2].onClick.AddListener(() =>
        {
            this.languageBtnHandler(2);
        });
        uiCache.listButton[3].onClick.AddListener(() =>
        {
            this.languageBtnHandler(3);
        });
        uiCache.listButton[4].onClick.AddListener(() =>
        {
            this.languageBtnHandler(4);
        });
    }

    /// <summary>
    /// Counts the sign-up, real-name and language panels as open sub-panels; the tips panel (object
    /// 2) is not included.
    /// </summary>
    public bool isSubpanelShowed()
    {
        return uiCache.listGameObject[0].activeSelf || uiCache.listGameObject[1].activeSelf || uiCache.listGameObject[4].activeSelf;
    }
    /// <summary>
    /// The ending number picks the file, e.g. finalFinished 2 plays Ending2.mp4. The completion
    /// callback is empty.
    /// </summary>
    public void playProducerListVideo()
    {
        if(finalFinished <= 0)
        {
            return;
        }
        MovieUI.OpenWith(String.Format("/OriginalFile/Video/Ending{0}.mp4", this.finalFinished), () =>
        {
        }, 100);
    }

    /// <summary>
    /// Applies lanIdx through lanDict, records it in PlayerPrefs and saves settings. updateLan then
    /// rereads the index from settings, so the flag shows what the settings hold.
    /// </summary>
    private void setLan()
    {
        if (Singleton<SystemSettingMgr>.Instance.setLanguageById(lanDict[lanIdx]))
        {
            UI.UIManager.Instance.ResetLanguage();
        }
        PlayerPrefs.SetInt("LAN_IDX_LOGIN", lanIdx);
        PlayerPrefs.Save();
        updateLan();
        Singleton<SystemSettingMgr>.Instance.saveSystemSetting();
    }

    /// <summary>
    /// Indexes 0 to 3 pass through lanDict before being applied; 4 is the close button.
    /// </summary>
    private void languageBtnHandler(int index)
    {
        AudioUtil.PlayClick();
        if(index < 4)
        {
            this.lanIdx = this.lanDict[index];
            this.setLan();
        } else if(index == 4)
        {
            showButtons();
        }
    }

    /// <summary>
    /// Steps the language selection by index, ±1 for Left/Right and ±2 for Up/Down. If the target
    /// panel button is inactive, it keeps moving one step in the same direction. Running off either
    /// end leaves the language unchanged, e.g. from 1 with +2 to an inactive 3 it tries 4 and
    /// stops.
    /// </summary>
    public void setLanByIndex(int index)
    {
        if (this.lanIdx >= this.flags.Length || this.lanIdx < 0)
        {
            return;
        }
        int tmpIdx = this.lanIdx + index;
        if (tmpIdx >= this.flags.Length || tmpIdx < 0)
        {
            return;
        }
        UICache uiCache = this.uiCache.listGameObject[4].GetComponent<UICache>();
        while (!uiCache.listButton[tmpIdx].gameObject.activeSelf)
        {
            tmpIdx += index > 0 ? 1 : -1;
            if (tmpIdx >= this.flags.Length || tmpIdx < 0)
            {
                return;
            }
        }
        this.lanIdx = tmpIdx;
        this.setLan();
    }
    public void updateLan()
    {
        // The settings value is used directly as an index into flags, so it must be between 0 and
        // 3.
        this.lanIdx = Singleton<SystemSettingMgr>.Instance.curSettingIdxVal[0];

        uiCache.listImage[14].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/login/flag/icon_" + this.flags[this.lanIdx] + ".png");
        if (uiCache.listGameObject[4].activeSelf)
        {
            UICache uiCache = this.uiCache.listGameObject[4].GetComponent<UICache>();
            // In the open language panel, only the marker whose position matches lanIdx is shown.
            for(int i = 0; i < uiCache.listTransform.Count; i ++)
            {
                uiCache.listTransform[i].gameObject.SetActive(i == this.lanIdx);
            }
        }
    }
    /// <summary>
    /// Does nothing if the language panel is already open. Otherwise it hides the other panels and
    /// every main button, including button 5.
    /// </summary>
    public void showLanguagePanel()
    {
        if (uiCache.listGameObject[4].activeSelf)
        {
            return;
        }
        uiCache.listGameObject[0].SetActive(false);
        uiCache.listGameObject[1].SetActive(false);
        uiCache.listGameObject[2].SetActive(false);
        // The title area (object 3) is hidden only here. showButtons re-enables it.
        uiCache.listGameObject[3].SetActive(false);
        uiCache.listGameObject[4].SetActive(true);
        for (int i = 0; i < this.uiCache.listButton.Count; i++)
        {
            this.uiCache.listButton[i].gameObject.SetActive(false);
        }
        updateLan();
    }
    //LanguageRegion END

    //RealnameRegion
    public void registerRealnamePanel()
    {
        UICache uiCache = this.uiCache.listGameObject[1].GetComponent<UICache>();
        uiCache.listButton[0].onClick.AddListener(() =>
        {
            this.realnameBtnHandler(0);
        });
        uiCache.listButton[1].onClick.AddListener(() =>
        {
            this.realnameBtnHandler(1);
        });


    }

    /// <summary>
    /// Index 0 returns to the menu. Index 1 checks the ID from the second field's InputField; if it
    /// is valid, access is recorded with the minor flag. A minor at weekend night then gets the
    /// curfew tips instead of login, and an invalid ID shows an error over the form.
    /// </summary>
    private void realnameBtnHandler(int index)
    {
        AudioUtil.PlayClick();
        switch (index)
        {
            case 0:
                showButtons();
                break;
            case 1:
                UICache uiCache = this.uiCache.listGameObject[1].GetComponent<UICache>();
                string realname = uiCache.listText[0].text;
                Boolean isMinor;
                if (AccountMgr.ValidateIDAndCheckIfMinor(uiCache.listText[1].transform.parent.GetComponent<InputField>().text, out isMinor))
                {
                    Singleton<AccountMgr>.Instance.realnameAccess(isMinor);
                    if(isMinor && Singleton<AccountMgr>.Instance.IsWeekendNightTime())
                    {
                        this.showRealnameTips();
                        return;
                    }
                    loginSuccess();
                } else
                {
                    showRealnameTips("实名认证错误！");
                }
                break;
        }
    }

    /// <summary>
    /// Unlike the language panel, the title area (object 3) stays visible behind this form.
    /// </summary>
    public void showRealnamePanel()
    {
        uiCache.listGameObject[0].SetActive(false);
        uiCache.listGameObject[1].SetActive(true);
        uiCache.listGameObject[2].SetActive(false);
        for (int i = 0; i < this.uiCache.listButton.Count; i++)
        {
            this.uiCache.listButton[i].gameObject.SetActive(false);
        }
    }
    //RealnameRegion END

    //SignupRegion
    public void registerSignUpPanel()
    {
        UICache uiCache = this.uiCache.listGameObject[0].GetComponent<UICache>();
        uiCache.listButton[0].onClick.AddListener(() =>
        {
            this.signupBtnHandler(0);
        });
        uiCache.listButton[1].onClick.AddListener(() =>
        {
            this.signupBtnHandler(1);
        });


    }
    /// <summary>
    /// Index 0 returns to the menu. Index 1 checks the user name, then the password, then the
    /// confirmation, showing the first failure as a tips message. Only when all pass does it call
    /// userLogin and move on to the real-name form.
    /// </summary>
    private void signupBtnHandler(int index)
    {
        AudioUtil.PlayClick();
        switch (index)
        {
            case 0:
                this.showButtons();
                break;
            case 1:
                UICache uiCache = this.uiCache.listGameObject[0].GetComponent<UICache>();

                string loginname = uiCache.listText[0].text;
                // The passwords are read from the parent InputField components, while the user
                // name is taken from the label text.
                string pwd = uiCache.listText[1].transform.parent.GetComponent<InputField>().text;
                string pwdConfirm = uiCache.listText[2].transform.parent.GetComponent<InputField>().text;

                if (!AccountMgr.ValidateAccount(loginname))
                {
                    this.showRealnameTips("请输入正确的用户名(4 - 20位数字和字母)");
                    return;
                }
                if (!AccountMgr.ValidatePassword(pwd))
                {
                    this.showRealnameTips("请输入正确的密码(6 - 20位数字和字母)");
                    return;
                }
                if (pwd != pwdConfirm)
                {
                    this.showRealnameTips("两次密码不一致");
                    return;
                }
                Singleton<AccountMgr>.Instance.userLogin(loginname, pwd);
                this.showRealnamePanel();
                break;
        }
    }

    public void showSignupPanel()
    {
        uiCache.listGameObject[0].SetActive(true);
        uiCache.listGameObject[1].SetActive(false);
        uiCache.listGameObject[2].SetActive(false);
        for (int i = 0; i < this.uiCache.listButton.Count; i++)
        {
            this.uiCache.listButton[i].gameObject.SetActive(false);
        }
    }
    //SignupRegion END

    //TIPS
    public void registerTipsPanel()
    {
        // Every tips button gets the same action, chosen by the text when the button is clicked. A
        // message closes only the tips so the panel underneath stays; with no message, the whole
        // menu is restored.
        UICache subUiCache = this.uiCache.listGameObject[2].GetComponent<UICache>();
        for (int i = 0; i < subUiCache.listButton.Count; i++)
        {
            subUiCache.listButton[i].onClick.AddListener(() =>
            {
                if (subUiCache.listText[0].text.Length > 0)
                {
                    uiCache.listGameObject[2].SetActive(false);
                } else
                {
                    this.showButtons();
                }
            });
        }
    }
    /// <summary>
    /// With no text, the fixed message is shown and the other panels and main buttons are hidden
    /// first. With text, the tips open over whatever is showing. Label 0 carries the given text and
    /// label 1 appears only when it is empty.
    /// </summary>
    public void showRealnameTips(string text = "")
    {
        if(text.Length == 0)
        {
            uiCache.listGameObject[0].SetActive(false);
            uiCache.listGameObject[1].SetActive(false);
            for (int i = 0; i < this.uiCache.listButton.Count; i++)
            {
                this.uiCache.listButton[i].gameObject.SetActive(false);
            }
        }
        uiCache.listGameObject[2].SetActive(true);
        UICache subUiCache = this.uiCache.listGameObject[2].GetComponent<UICache>();
        subUiCache.listText[0].text = text;
        subUiCache.listText[1].gameObject.SetActive(text.Length <= 0);
        subUiCache.listText[0].gameObject.SetActive(text.Length > 0);
    }
}
