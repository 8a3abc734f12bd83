/*
 * Plays a scripted cutscene as a chain of config steps, each fetched by id and linked to the next
 * through its next field. OpenWith opens the panel and Init loads the first step. Each frame Tick
 * runs one stage in a fixed order: the closing animation, the curtain bars sliding in, panel
 * fade-ins, letter-by-letter text, and then the step timer that calls StartCinema for the current
 * step and each following one. StartCinema carries out the step's behavior, such as a speech
 * bubble, door, animation, camera move, movie or decoration toggle, and sets how long to wait.
 * Space or a tap hurries a step through Fast, Escape or the back button skips escapable steps
 * through Jump, and OnClose undoes the cinema state, fires the end event and calls the caller's
 * callback.
 */
using Scene;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

class CinemaUI : UIScene
{
    /// <summary>
    /// Invoked from OnClose with actionParam1 and otherEleId; when it is null, each started step id
    /// is written to currCinema instead.
    /// </summary>
    Action<int, int> callBack;
    int actionParam1;
    Cfgcinema cfgcinema;
    /// <summary>
    /// End event fired in OnClose; any later step with a nonzero end_event replaces it, so the last
    /// nonzero one in the chain wins.
    /// </summary>
    int cinemaEndEvent;
    Vector3 upShowPos;
    Vector3 upHidePos;
    Vector3 downShowPos;
    Vector3 downHidePos;
    /// <summary>
    /// Curtain progress, rising from 0 to 1 at 2 per second, so the bars take 0.5 s to slide in.
    /// </summary>
    float curtainDelta;
    /// <summary>
    /// Seconds left in the current step; int.MaxValue marks that the first step has not been
    /// started yet.
    /// </summary>
    float duration;
    /// <summary>
    /// Counts down from 2 with the movie effect or 0.5 without it once closing begins; any positive
    /// value takes over Tick.
    /// </summary>
    float closeDelta;
    float blackTxtDelta;
    float headTxtDelta;
    LgcPlayer self;
    int otherEleId;
    bool useMovieEffect;
    bool hasResetCamera;
    bool showChat;
    bool showMovie;
    string blackTxt;
    string headTxt;
    /// <summary>
    /// Number of characters shown of the typed text; -1 means no typing is in progress.
    /// </summary>
    int blackTxtIndex;
    int headTxtIndex;
    /// <summary>
    /// cg1 fades the speech bubble at transform 2, cg2 the header panel at transform 3.
    /// </summary>
    CanvasGroup cg1;
    CanvasGroup cg2;
    RectTransform rtCG2;
    float cg1Alpha;
    float cg2Alpha;
    /// <summary>
    /// Portrait instance for the header panel; it is unloaded before a new one loads and again in
    /// OnClose.
    /// </summary>
    GameObject goHead;
    /// <summary>
    /// Set by the END_BACK_2_HOME step when the ending movie was already seen, so OnClose sends the
    /// player home.
    /// </summary>
    bool needCloseBack2Home;

    /// <summary>
    /// Returns false without opening when the id is 0 or a CinemaUI is already open, so a running
    /// cinema is never replaced.
    /// </summary>
    public static bool OpenWith(int cinemaSid, Action<int, int> callBack = null, int actionParam1 = 0, int otherEleId = 0)
    {
        if (cinemaSid == 0)
        {
            return false;
        }

        UIManager.Instance.FindScene<MobileLeftUI>()?.ReturnCenter();

        if (UIManager.Instance.FindScene<CinemaUI>() != null)
        {
            return false;
        }

        var ui = (CinemaUI)UIManager.Instance.FindOrOpenScene<CinemaUI>();
        // Init must follow opening because it resets all per-run state on the instance.
        ui.Init(cinemaSid, callBack, actionParam1, otherEleId);
        return true;
    }

    public override string PrefabPath { get { return "ui/panel/other/cinema_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.POP; } }
    public override bool isFullScreen { get { return false; } }
    public override bool InterruptEvent { get { return true; } }
    public override bool PauseGame { get { return false; } }
    public override bool DestroyWhenClose { get { return false; } }


    protected override void OnUIResLoaded()
    {
        // The prefab positions of the two bars are their shown positions; moving them 150 units
        // further out gives their off-screen rest positions.
        upShowPos = uiCache.listTransform[0].localPosition;
        downShowPos = uiCache.listTransform[1].localPosition;
        upHidePos = upShowPos + Vector3.up * 150;
        downHidePos = downShowPos + Vector3.down * 150;
        uiCache.listGameObject[3].SetActive(false);
        uiCache.listGameObject[4].SetActive(false);
        cg1 = uiCache.listTransform[2].GetComponent<CanvasGroup>();
        cg2 = uiCache.listTransform[3].GetComponent<CanvasGroup>();
        rtCG2 = cg2.transform as RectTransform;
        // Runs the shared opening setup right after the resources have loaded.
        OnReappear();
    }
    
    public override void InitLanguage()
    {
        uiCache.listText[6].text = T.t("space");
        uiCache.listText[7].text = T.t("speed_up");
        uiCache.listText[8].text = T.t("esc");
        uiCache.listText[9].text = T.t("skip");
    }


    protected override void OnReappear()
    {
        // Tells the logic scene the player is in a cinema (param 1; OnClose sends 0), then pauses
        // AI and hides the HUD and main groups.
        var input = LogicInput.Create();
        input.elementId = Singleton<LogicScene>.Instance.self.id;
        input.type = InputType.SET_CINEMA_STATE;
        input.param = 1;
        Singleton<LogicScene>.Instance.newFrame.AddInput(input, false);
        Singleton<Brain>.Instance.puaseAiBehavior = true;
        Singleton<LogicScene>.Instance.newFrame.AddOpenUIInput();
        UIManager.Instance.HideGroup(UI.SceneGroup.HUD);
        UIManager.Instance.HideGroup(UI.SceneGroup.MAIN);
        showChat = false;
        needCloseBack2Home = false;
        // Parking the bubble at y 9999 hides it without deactivating it.
        uiCache.listTransform[2].localPosition = Vector3.up * 9999;
        self = Singleton<LogicScene>.Instance.self;
        uiCache.listTransform[0].localPosition = upHidePos;
        uiCache.listTransform[1].localPosition = downHidePos;
        TimerUtil.SetTimeOut(0.01f, InitController); 
        return;
    }

    void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", uiCache.listImage[0], "space", new string[] { "gp_buttonSouth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[1], "kb_esc", new string[] { "gp_buttonEast" });
    }   

    void Init(int cinemaSid, Action<int, int> callBack, int actionParam1, int otherEleId)
    {
        this.otherEleId = otherEleId;
        this.callBack = callBack;
        this.actionParam1 = actionParam1;
        if(callBack == null)
        {
            // Only cinemas opened without a callback are recorded as the current cinema.
            DplPlayer.Instance.currCinema = cinemaSid;
        }
        cfgcinema = Cfgcinema.Get(cinemaSid);
        if (cfgcinema.start_event != 0)
        {
            DplPlayer.Instance.AddEvent(cfgcinema.start_event);
        }
        cinemaEndEvent = cfgcinema.end_event == 0 ? 0 : cfgcinema.end_event;
        useMovieEffect = cfgcinema.movie_effect == 1;
        closeDelta = 0;
        // With the movie effect the bars start hidden and slide in; without it the curtain stage
        // is skipped entirely.
        curtainDelta = useMovieEffect ? 0 : 1;
        hasResetCamera = false;
        cg1Alpha = cg2Alpha = 1;
        blackTxtIndex = headTxtIndex = -1;
        // Sentinel: the first Tick after the curtain sees int.MaxValue and starts this same step
        // through StartCinema.
        duration = int.MaxValue;
    }
    
    protected override void OnClose()
    {
        DplPlayer.Instance.currCinema = 0;
        var input = LogicInput.Create();
        input.elementId = Singleton<LogicScene>.Instance.self.id;
        input.type = InputType.SET_CINEMA_STATE;
        input.param = 0;
        Singleton<LogicScene>.Instance.newFrame.AddInput(input, false);
        // The HUD and main groups stay hidden while a movie is still open on top.
        if(UIManager.Instance.FindScene<MovieUI>() == null)
        {
            UIManager.Instance.ShowGroup(UI.SceneGroup.HUD);
            UIManager.Instance.ShowGroup(UI.SceneGroup.MAIN);
        }
        if (callBack != null)
        {
            callBack(actionParam1, otherEleId);
        }
        callBack = null;
        self = null;
        if(goHead != null)
        {
            ResCenter.Instance.UnLoad(goHead);
        }
        goHead = null;
        Singleton<Brain>.Instance.puaseAiBehavior = false;
        DplPlayer.Instance.needCheckTaskAutoTalk = true;
        // A CAMERA_SWITCH step moved the camera, so it is pointed back at the player with the
        // map's default offset.
        if (hasResetCamera)
        {
            Singleton<CameraMgr>.Instance.cleanTargets();
            Singleton<CameraMgr>.Instance.proCmr2dCore.AddCameraTarget(Singleton<RenderScene>.Instance.self.root, 1f, 1f, 0f, Singleton<MapMgr>.Instance.curMapCfg.defaultOffset);
        }
        if(cinemaEndEvent != 0)
        {
            DplPlayer.Instance.AddEvent(cinemaEndEvent);
        }

        // isPlayingCinema stays true for two more seconds after the panel closes.
        TimerUtil.SetTimeOut(2f, () =>
        {
            Singleton<CameraMgr>.Instance.isPlayingCinema = false;
        });

        // Set when the ending step ran after the ending movie had already been seen once.
        if (needCloseBack2Home)
        {
            DplPlayer.Instance.mapId = 0;
            DplPlayer.Instance.EnterHome(true);
        }
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // A release on the back button image escapes, or hurries when the step cannot be escaped;
        // a release anywhere else hurries.
        if (eventData.pointerEnter == uiCache.listImage[1].gameObject)
        {
            if (cfgcinema != null && cfgcinema.can_esc == 0)
            {
                Fast();
            }
            else
            {
                Jump();
            }
        }
        else
        {
            Fast();
        }
    }

    /// <summary>
    /// Screen position at the last bubble move, the bound element's root, and the bubble's height
    /// offset above it.
    /// </summary>
    Vector3 lastScreenPos;
    Transform transBind;
    Vector3 offset;
    
    /// <summary>
    /// Only one stage advances per frame, and the early returns stop later stages, so the step
    /// timer does not count down while text is still typing.
    /// </summary>
    protected override void Tick(float delta)
    {
        if (closeDelta > 0)
        {
            // Example with the movie effect: closeDelta starts at 2, reaches 1 after 0.5 s, then
            // the bars slide out over the next 0.5 s and the panel closes; without it, 0.5 lasts
            // 0.25 s.
            closeDelta -= delta * 2;
            if (closeDelta <= 0)
            {
                Close();
            }
            else if (useMovieEffect && closeDelta < 1f)
            {
                uiCache.listTransform[0].localPosition = Vector3.Lerp(upHidePos, upShowPos, closeDelta);
                uiCache.listTransform[1].localPosition = Vector3.Lerp(downHidePos, downShowPos, closeDelta);
            }
            else
            {
                uiCache.listTransform[2].localPosition = Vector3.up * 9999;
            }
            return;
        }

        // Lerp clamps its factor, so overshooting 1 on the last frame leaves the bars exactly at
        // the shown position.
        if (curtainDelta < 1f)
        {
            curtainDelta += delta * 2;
            uiCache.listTransform[0].localPosition = Vector3.Lerp(upHidePos, upShowPos, curtainDelta);
            uiCache.listTransform[1].localPosition = Vector3.Lerp(downHidePos, downShowPos, curtainDelta);
            return;
        }
        if(cg1Alpha < 1)
        {
            // Fades and scales the bubble in at 6 per second, about 0.17 s; the header panel below
            // does the same.
            cg1Alpha += delta * 6;
            cg1Alpha = cg1Alpha > 1 ? 1 : cg1Alpha;
            cg1.alpha = cg1Alpha;
            uiCache.listTransform[2].localScale = Vector3.one * cg1Alpha;
        }
        if(cg2Alpha < 1)
        {
            cg2Alpha += delta * 6;
            cg2Alpha = cg2Alpha > 1 ? 1 : cg2Alpha;
            cg2.alpha = cg2Alpha;
            uiCache.listTransform[3].localScale = Vector3.one * cg2Alpha;
        }
        
        // Reveals one more character every 0.07 s, so a 20 character text takes about 1.4 s.
        if(blackTxtIndex >= 0)
        {
            blackTxtDelta -= delta;
            if(blackTxtDelta > 0)
            {
                return;
            }
            blackTxtDelta = 0.07f;
            blackTxtIndex = GetNextShowWordNum(blackTxt, blackTxtIndex);
            uiCache.listText[13].text = blackTxt.Substring(0, blackTxtIndex);
            if(blackTxtIndex >= blackTxt.Length)
            {
                blackTxtIndex = -1;
            }
            return;
        }
        else if (headTxtIndex >= 0 && cg2Alpha >= 1)
        {
            headTxtDelta -= delta;
            if (headTxtDelta > 0)
            {
                return;
            }
            headTxtDelta = 0.07f;
            headTxtIndex = GetNextShowWordNum(headTxt, headTxtIndex);
            uiCache.listText[14].text = headTxt.Substring(0, headTxtIndex);
            if (headTxtIndex >= headTxt.Length)
            {
                headTxtIndex = -1;
            }
            return;
        }
        else
        {
            if(duration == int.MaxValue)
            {
                StartCinema(cfgcinema.id);
            }
            else
            {
                duration -= delta;
                // When the step time runs out the next step starts; if StartCinema returns false,
                // for a missing next step or the ending step, closing begins.
                if (duration <= 0 && !StartCinema(cfgcinema.next))
                {
                    closeDelta = useMovieEffect ? 2f : 0.5f;
                }
            }
        }
        if (transBind == null)
        {
            return;
        }

        if (!showChat)
        {
            return;
        }
        // The bubble follows the bound element on screen and moves only when it has shifted by
        // more than one pixel.
        var newPos = Camera.main.WorldToScreenPoint(transBind.position);
        if((lastScreenPos - newPos).sqrMagnitude > 1.0f)
        {
            lastScreenPos = newPos;
            newPos = UIManager.Instance.ScreenToUIPoint(newPos);
            uiCache.listTransform[2].localPosition = newPos + offset;
        }
    }

    /// <summary>
    /// Returns how many characters to show after one more step, clamped to the text length. If the
    /// newly revealed character is '&lt;', it jumps past the second '&gt;' so a tagged run appears
    /// whole: for "a&lt;b&gt;c&lt;/b&gt;d" with 1 shown, it returns 9. With no second '&gt;', the
    /// whole rest is shown.
    /// </summary>
    int GetNextShowWordNum(string currText, int showWordNum)
    {
        var len = currText.Length;
        var newNum = showWordNum + 1;
        newNum = newNum > len ? len : newNum;
        // newNum is below 1 only for an empty text.
        if(newNum < 1 || currText[newNum - 1] != '<')
        {
            return newNum;
        }
        var checkStart = false;
        for (; newNum < len; newNum++)
        {
            if(currText[newNum] == '>')
            {
                if (checkStart)
                {
                    newNum++;
                    break;
                }
                else
                {
                    checkStart = true;
                }
            }
        }
        return newNum;
    }

    /// <summary>
    /// Loads and performs one step and returns true while the cinema should keep running; false,
    /// from a missing config or the ending step, tells Tick to close. Shared panel state is reset
    /// first so nothing from the previous step stays visible.
    /// </summary>
    bool StartCinema(int cinemaSid)
    {
        uiCache.listGameObject[3].SetActive(false);
        uiCache.listGameObject[4].SetActive(false);
        cg1Alpha = cg2Alpha = 1;
        headTxtIndex = blackTxtIndex = -1;
        cfgcinema = Cfgcinema.Get(cinemaSid);
        if (cfgcinema == null)
        {
            return false;
        }
        if(callBack == null)
        {
            DplPlayer.Instance.currCinema = cinemaSid;
        }

        if (cfgcinema.event_ != 0)
        {
            DplPlayer.Instance.AddEvent(cfgcinema.event_);
        }
        cinemaEndEvent = cfgcinema.end_event == 0 ? cinemaEndEvent : cfgcinema.end_event;
        // Config durations are in milliseconds: 2500 becomes 2.5 s.
        duration = cfgcinema.duration * 0.001f;

        BaseLgcElement element;
        var target = cfgcinema.target;
        // Target -1 means the element passed to OpenWith, 0 the player, and any other value a map
        // element id.
        if(target == -1)
        {
            element = Singleton<LogicScene>.Instance.GetElement(otherEleId);
        }
        else if (target == 0)
        {
            element = self;
        }
        else
        {
            element = Singleton<LogicScene>.Instance.GetByMapElementId(cfgcinema.target);
        }
        showChat = false;
        showMovie = false;
        uiCache.listTransform[2].localPosition = Vector3.up * 9999;
        switch (cfgcinema.behavior)
        {
            // Binds a speech bubble to the element; if the element or its render root is missing,
            // the step ends on the next frame.
            case (int)CinemaType.SHOW_BLACK_BG_TXT:
                if (element == null)
                {
                    duration = 0;
                }
                else
                {
                    var re = Singleton<RenderScene>.Instance.GetElement(element.id);
                    transBind = re == null ? null : re.root;
                    if(transBind == null)
                    {
                        duration = 0;
                    }
                    else
                    {
                        cg1Alpha = 0;
                        cg1.alpha = 0;
                        uiCache.listTransform[2].localScale = Vector3.zero;
                        showChat = true;
                        lastScreenPos = Vector3.zero;
                        var actor = element as Scene.BaseLgcActor;
                        // talk_bg 1 to 3 picks one of three bubble styles; the name goes to text
                        // talk_bg - 1 and the body to texts talk_bg + 2 and talk_bg + 9, so style
                        // 2 uses texts 1, 4 and 11.
                        uiCache.listGameObject[0].SetActive(cfgcinema.talk_bg == 1);
                        uiCache.listGameObject[1].gameObject.SetActive(cfgcinema.talk_bg == 2);
                        uiCache.listGameObject[2].gameObject.SetActive(cfgcinema.talk_bg == 3);
                        // Raises the bubble above the element by its collision height divided by
                        // 15.
                        offset = Vector3.up * (float)element.collideRect.y / 15;
                        uiCache.listText[cfgcinema.talk_bg - 1].text = T.t(actor.cfg.name);
                        uiCache.listText[cfgcinema.talk_bg +2].text = T.t(cfgcinema.text);
                        uiCache.listText[cfgcinema.talk_bg + 9].text = T.t(cfgcinema.text);
                        Singleton<AudioUtil>.Instance.Play2dEffect("Sound/ui_talk.mp3", 0);
                    }
                }
                break;
            case (int)CinemaType.OPEN_DOOR:
            case (int)CinemaType.CLOSE_DOOR:
                if (element != null)
                {
                    var door = element as LgcDoor;
                    if (door != null)
                    {
                        if (cfgcinema.behavior == (int)CinemaType.OPEN_DOOR)
                        {
                            door.Open();
                        }
                        else
                        {
                            door.Close();
                        }
                    }
                }
                break;
            case (int)CinemaType.PLAY_ANIM:
                if (element != null)
                {
                    var input = LogicInput.Create();
                    input.elementId = element.id;
                    input.type = InputType.PLAY_ANIM;
                    input.arrSize = cfgcinema.action.Length;
                    // At most 21 action values are copied into the input.
                    input.arrSize = input.arrSize > 21 ? 21 : input.arrSize;
                    Array.Copy(cfgcinema.action, input.arr, input.arrSize);
                    Singleton<LogicScene>.Instance.newFrame.AddInput(input, false);
                }
                break;
            case (int)CinemaType.CAMERA_SWITCH:
                if (element != null)
                {
                    // Marks the camera to be put back on the player in OnClose.
                    hasResetCamera = true;
                        var re = Singleton<RenderScene>.Instance.GetElement(element.id);
                    Singleton<CameraMgr>.Instance.play(re.root, cfgcinema.camera, null);
                }
                break;
            case (int)CinemaType.ELEMENT_MOVE:
                if (element != null)
                {
                    var input = LogicInput.Create();
                    input.elementId = element.id;
                    input.type = InputType.M_MOVE_START;
                    // Moves to the configured x while keeping the current y, truncated to an
                    // integer and scaled by 1000: y 3.7 gives 3000.
                    input.vec2 = new VInt2(cfgcinema.pos_x, ((int)element.pos.y) * 1000);
                    Singleton<LogicScene>.Instance.newFrame.AddInput(input, false);
                }
                break;
            case (int)CinemaType.PLAY_SOUND:
                Singleton<AudioUtil>.Instance.Play2dEffect(cfgcinema.audio, 0);
                break;
            case (int)CinemaType.CHARACTER_WAIT:
                {
                    var character = Singleton<LogicScene>.Instance.GetBySid(cfgcinema.role_id);
                    var input = LogicInput.Create();
                    input.elementId = character.id;
                    input.type = InputType.TO_MONSTER_STATE;
                    Singleton<LogicScene>.Instance.newFrame.AddInput(input, true);
                }
                break;
            case (int)CinemaType.CHARACTER_WAKE_UP:
                {
                    var character = Singleton<LogicScene>.Instance.GetBySid(cfgcinema.role_id);
                    var input = LogicInput.Create();
                    input.elementId = character.id;
                    input.type = InputType.AWAKE;
                    Singleton<LogicScene>.Instance.newFrame.AddInput(input, true);
                }
                break;
            case (int)CinemaType.PLAY_MOVIE:
                // When the next step shows or hides a decoration, this step lasts at most 1.5 s (4
                // s gives min(1.5, 3.5) = 1.5), so the toggle happens while the movie plays;
                // otherwise the next step starts at once.
                if(cfgcinema.next != 0)
                {
                    var movieCfg = Cfgcinema.Get(cfgcinema.next);
                    if(movieCfg != null && (movieCfg.behavior == (int)CinemaType.SHOW_HIDE_DEC || movieCfg.behavior == (int)CinemaType.DISPLAY))
                    {
                        duration = Mathf.Min(1.5f, duration - 0.5f);
                    }
                    else
                    {
                        duration = 0;
                    }
                }
                else
                {
                    duration = 0;
                }
                var moiveIds = DplPlayer.Instance.listHasPlayedMovie;
                // The movie is skipped only when the ignore-movie setting is on, the step allows
                // ignoring, and the movie was already played.
                if (!Singleton<SystemSettingMgr>.Instance.ignoreMovie || cfgcinema.ignore_movie != 1 || !moiveIds.Contains(cfgcinema.id))
                {
                    showMovie = true;
                    if (!moiveIds.Contains(cfgcinema.id))
                    {
                        moiveIds.Add(cfgcinema.id);
                    }
                    MovieUI.OpenWith(cfgcinema.movie, () =>
                    {
                        // The callback ends the step only if no later step has reset showMovie in
                        // the meantime.
                        duration = showMovie ? 0 : duration;
                    }, cfgcinema.duration * 0.001f, true, 0, duration > 0 ? duration + 0.1f : 0);
                }
                break;
            case (int)CinemaType.SWITCH_HIDE:
                if (element != null && element.EType == ElementType.Item)
                {
                    (element as LgcItem).SwitchHide();
                }
                break;
            case (int)CinemaType.SHOW_BLACK_BG_TXT_1:
                {
                    uiCache.listGameObject[3].SetActive(true);
                    uiCache.listText[13].text = "";
                    blackTxt = T.t(cfgcinema.text);
                    // Starts typing on the black panel; Tick reveals the text one character at a
                    // time.
                    blackTxtIndex = 0;
                }break;
            case (int)CinemaType.SHOW_HEADER_TXT:
                if (element != null && element is BaseLgcActor)
                {
                    uiCache.listGameObject[4].SetActive(true);
                    cg2Alpha = 0;
                    cg2.alpha = 0;
                    uiCache.listTransform[3].localScale = Vector3.zero;
                    uiCache.listText[14].text = "";
                    headTxt = T.t(cfgcinema.text);
                    headTxtIndex = 0;
                    var actor = (element as BaseLgcActor);
                    // The player's portrait sits on the left facing right; any other actor's sits
                    // on the right, mirrored, with the panel turned 180 degrees.
                    if (cfgcinema.target == 0)
                    {
                        uiCache.listTransform[4].gameObject.SetActive(true);
                        uiCache.listTransform[5].gameObject.SetActive(false);
                        if(goHead != null)
                        {
                            ResCenter.Instance.UnLoad(goHead);
                        }
                        goHead = ResCenter.Instance.Load<GameObject>(actor.cfg.head);
                        goHead.transform.SetParent(uiCache.listTransform[4]);
                        goHead.transform.localPosition = Vector3.zero;
                        goHead.transform.localScale = Vector3.one;
                        rtCG2.eulerAngles = Vector3.zero;
                        rtCG2.anchoredPosition = new Vector2(-532, 240);
                    }
                    else
                    {
                        uiCache.listTransform[5].gameObject.SetActive(true);
                        uiCache.listTransform[4].gameObject.SetActive(false);
                        if (goHead != null)
                        {
                            ResCenter.Instance.UnLoad(goHead);
                        }
                        goHead = ResCenter.Instance.Load<GameObject>(actor.cfg.head);
                        goHead.transform.SetParent(uiCache.listTransform[5]);
                        goHead.transform.localPosition = Vector3.zero;
                        goHead.transform.localScale = BaseRdrElement.faceLeftScale;
                        rtCG2.eulerAngles = Vector3.up * 180;
                        rtCG2.anchoredPosition = new Vector2(532, 240);
                    }
                    uiCache.listImage[2].enabled = cfgcinema.talk_bg == 1;
                    uiCache.listImage[3].enabled = cfgcinema.talk_bg == 2;
                    uiCache.listImage[4].enabled = cfgcinema.talk_bg == 3;
                    Singleton<AudioUtil>.Instance.Play2dEffect("Sound/ui_talk.mp3", 0);
                }
                break;
            case (int)CinemaType.SHOW_HIDE_DEC:
            case (int)CinemaType.DISPLAY:
                var go = Singleton<RenderScene>.Instance.GetDecorate(cfgcinema.target);
                if (go != null)
                {
                    var isShow = cfgcinema.behavior == (int)CinemaType.DISPLAY;
                    go.SetActive(isShow);
                    // The hidden-decoration list is kept in step with the decoration and free of
                    // duplicates.
                    var hideSids = Singleton<LogicScene>.Instance.listHideDecorate;
                    if (isShow && hideSids.Contains(cfgcinema.target))
                    {
                        hideSids.Remove(cfgcinema.target);
                    }
                    else if (!isShow && !hideSids.Contains(cfgcinema.target))
                    {
                        hideSids.Add(cfgcinema.target);
                    }
                }
                break;
            // Sends the map home; when the ending movie may be skipped it goes straight to login.
            // Otherwise the first run plays the ending movie, which leads to login, later runs set
            // needCloseBack2Home, and returning false makes Tick begin closing.
            case (int)CinemaType.END_BACK_2_HOME:
                duration = 0;
                DplPlayer.Instance.SetMapToHome();
                var endingMovieIds = DplPlayer.Instance.listHasPlayedMovie;
                if (Singleton<SystemSettingMgr>.Instance.ignoreMovie && cfgcinema.ignore_movie == 1 && endingMovieIds.Contains(cfgcinema.id))
                {
                    BackToLogin();
                }
                else
                {
                    if (!endingMovieIds.Contains(cfgcinema.id))
                    {
                        endingMovieIds.Add(cfgcinema.id);
                    }
                    if (DplPlayer.Instance.hasPlayEndingMovie)
                    {
                        needCloseBack2Home = true;
                    }
                    else
                    {
                        DplPlayer.Instance.hasPlayEndingMovie = true;
                        var time = cfgcinema.duration * 0.001f;
                        MovieUI.OpenWith(cfgcinema.movie, BackToLogin, time, true, 0, time, true);
                    }
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Saves the game and switches to the login state.
    /// </summary>
    void BackToLogin()
    {
        GameMain.SaveGame(false);
        Singleton<StateManager>.Instance.Change(StateType.Login);
    }
    /// <summary>
    /// Ignored while the curtain is moving. If text is typing, setting the index to the last
    /// character and the timer to 0 lets the next Tick finish it; an empty text gives -1 and simply
    /// ends typing. Otherwise the current step's time is ended.
    /// </summary>
    void Fast()
    {
        if(curtainDelta < 1)
        {
            return;
        }
        if (blackTxtIndex >= 0)
        {
            blackTxtIndex = blackTxt.Length - 1;
            blackTxtDelta = 0;
        }
        else if (headTxtIndex >= 0)
        {
            headTxtIndex = headTxt.Length - 1;
            headTxtDelta = 0;
        }
        else
        {
            duration = 0;
        }
    }

    /// <summary>
    /// Skips every consecutive step with can_esc 1 while still firing its start, step and end
    /// events, then starts the first step that cannot be escaped, or closes when the chain runs
    /// out.
    /// </summary>
    void Jump()
    {
        if (cfgcinema == null)
        {
            return;
        }
        while (cfgcinema != null && cfgcinema.can_esc == 1)
        {
            if (cfgcinema.start_event != 0)
            {
                DplPlayer.Instance.AddEvent(cfgcinema.start_event);
            }
            if (cfgcinema.event_ != 0)
            {
                DplPlayer.Instance.AddEvent(cfgcinema.event_);
            }
            if (cfgcinema.end_event != 0)
            {
                DplPlayer.Instance.AddEvent(cfgcinema.end_event);
            }
            cfgcinema = Cfgcinema.Get(cfgcinema.next);
        }
        if (cfgcinema != null)
        {
            StartCinema(cfgcinema.id);
        }
        else
        {
            uiCache.listGameObject[3].SetActive(false);
            uiCache.listGameObject[4].SetActive(false);
            closeDelta = useMovieEffect ? 2f : 0.5f;
        }
    }

    /// <summary>
    /// Escape acts like the back button and Space like a tap.
    /// </summary>
    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                if (cfgcinema != null && cfgcinema.can_esc == 0)
                {
                    Fast();
                }
                else
                {
                    Jump();
                }
                break;
            case KeyCode.Space:
                Fast();
                break;
        }
    }
}
