/*
 * Drives the roguelike ability pick screen as a per-frame state machine. One of three static entry
 * points opens or reuses the scene, sets uiState and calls Init. Init resets layout and alpha,
 * fills the cards from the player's current pool or with one random ability, and highlights a
 * card. Arrow keys, pointer releases and the confirm button all feed ShowItem: a new index moves
 * the highlight, and the highlighted index again confirms it. Confirming records the choice,
 * queues a FLUSH_ROGUELIKE_BUFF input on the logic frame and starts Tick's sequence of card move,
 * optional enemy card move, card hide, icon move and close.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UI;
using Scene;

/// <summary>
/// Rogue Ability Selection
/// </summary>
internal class ChooseRoguelikeUI : UIScene
{
    public override string PrefabPath => "ui/panel/roguelike/choose_roguelike_ui.prefab";
    public override SceneGroup Group => SceneGroup.FIRST;
    public override bool isFullScreen => false;
    public override bool DestroyWhenClose => true;
    public override bool PauseGame => true;
    public override bool InterruptEvent => true;

    /// <summary>
    /// Current index
    /// </summary>
    private int currIndex;
    /// <summary>
    /// Overall UI alpha
    /// </summary>
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Set by a static entry point before Init is called; it chooses which layout, fill, hide and
    /// icon-move branch Init and Tick take.
    /// </summary>
    private State uiState;
    /// <summary>
    /// Select rogue ability
    /// </summary>
    private int selectId;
    /// <summary>
    /// Set true once a choice is confirmed, or at once in GetAbility mode. It blocks arrow and
    /// space handling in HandlePress and makes the confirm methods return early, so a choice is
    /// applied only once until Init runs again.
    /// </summary>
    private bool select;
    /// <summary>
    /// Current step of Tick's animation sequence. None means waiting, either for input or for a
    /// TimerUtil timeout to set the next step.
    /// </summary>
    private RogueAnimState state = RogueAnimState.OpenAnima;
    /// <summary>
    /// Rogue ability UI state

    /// </summary>
    private enum State
    {
        /// <summary>
        /// Player & Enemy select ability
        /// </summary>
        SelectPlayerAndEnemyAbility,
        /// <summary>
        /// Earn ability
        /// </summary>
        GetAbility,
        /// <summary>
        /// Player select ability
        /// </summary>
        SelectPlayerAbility
    }

    /// <summary>
    /// Caches the root CanvasGroup that Init zeroes and OpenAnima fades in. Button 0 confirms the
    /// highlighted card, because ShowItem with the current index takes the confirm path.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        canvasGroup = rootGameObject.GetComponent<CanvasGroup>();
        uiCache.listButton[0].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            //Equal to space
            ShowItem(currIndex);
        });
    }

    /// <summary>
    /// Maps pointer releases to choices: listGameObject 7, 8 and 9 stand for cards 0, 1 and 2. The
    /// first release on a card highlights it and a second release on the same card confirms it.
    /// Releasing on listImage 4, the prompt registered as Space in InitController, confirms the
    /// highlighted card.
    /// </summary>
    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (eventData.pointerEnter == uiCache.listGameObject[7].gameObject)
        {
            AudioUtil.PlayClick();
            ShowItem(0);
        }
        else if (eventData.pointerEnter == uiCache.listGameObject[8].gameObject)
        {
            AudioUtil.PlayClick();
            ShowItem(1);
        }
        else if (eventData.pointerEnter == uiCache.listGameObject[9].gameObject)
        {
            AudioUtil.PlayClick();
            ShowItem(2);
        }
        else if (eventData.pointerEnter == uiCache.listImage[4].gameObject)
        {
            AudioUtil.PlayClick();
            ShowItem(currIndex);
        }
    }

    /// <summary>
    /// Get ability view   
    /// </summary>
    public static void GetAbility()
    {
        // Reuses an open instance or opens one, then sets uiState before Init, because Init
        // branches on it.
        var ui = UIManager.Instance.FindOrOpenScene<ChooseRoguelikeUI>(true, false);
        ui.uiState = State.GetAbility;
        ui.Init();
    }
    /// <summary>
    /// Player select and Enemy select ability    
    /// </summary>
    public static void SelectPlayerAndEnemyAbility()
    {
        // Same sequence as GetAbility, with the three-card player-and-enemy mode.
        var ui = UIManager.Instance.FindOrOpenScene<ChooseRoguelikeUI>(true, false);
        ui.uiState = State.SelectPlayerAndEnemyAbility;
        ui.Init();
    }
    /// <summary>
    /// Player select ability   
    /// </summary>
    public static void SelectPlayerAbility()
    {
        // Same sequence, with the three-card player-only mode.
        var ui = UIManager.Instance.FindOrOpenScene<ChooseRoguelikeUI>(true, false);
        ui.uiState = State.SelectPlayerAbility;
        ui.Init();
    }

    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("space");
        uiCache.listText[1].text = T.t("yes");
        uiCache.listText[2].text = T.t("l_r");
        uiCache.listText[3].text = T.t("choose");
    }

    private void Init()
    {
        // Closes the other scenes of group FIRST and recentres the mobile left control, if that
        // scene exists, before the cards are laid out.
        UIManager.Instance.CloseAllExcept<ChooseRoguelikeUI>(SceneGroup.FIRST);
        UIManager.Instance.FindScene<MobileLeftUI>()?.ReturnCenter();

        // Restarting at OpenAnima is what allows ConfirmSelect and ConfirmPlayerSelect to act.
        // InitAnimationState must run after uiState is set because it branches on it.
        state = RogueAnimState.OpenAnima;
        InitAnimationState();

        //Player select
        select = false;
        // Panel alpha 0 lets OpenAnima fade the whole panel in over about one second. currIndex -1
        // makes the next ShowItem a highlight change that plays no extra click.
        canvasGroup.alpha = 0;
        currIndex = -1;
        switch (uiState)
        {
            case State.SelectPlayerAndEnemyAbility:
            case State.SelectPlayerAbility:
                //3 Sets of Rogue Ability
                var pool = SingletonDataPool<DplPlayer>.Instance.arrCurrPlayerPool;
                for (int i = 0; i < 3; i++)
                {
                    var card = uiCache.listGameObject[i].GetComponent<UICache>();
                    SetCardData(card, pool[i]);
                }
                // Because currIndex is -1, this takes ShowItem's highlight branch: card 0 becomes
                // current and plays its active animation, and the others go idle.
                ShowItem(0);
                break;
            case State.GetAbility:
                // Only the middle card is used in this mode; InitGetAbilityCardAlpha has already
                // hidden cards 0 and 2.
                var card1 = uiCache.listGameObject[1].GetComponent<UICache>();
                int id = SingletonDataPool<DplPlayer>.Instance.RandomRogueAbility();
                SetCardData(card1, id);
                // currIndex 1 makes later ShowItem calls treat the middle card as current.
                // ConfirmGetAbility then confirms without input, setting select and jumping
                // straight to HideCard.
                currIndex = 1;
                ConfirmGetAbility(id);
                break;
        }

        // Registers the controller prompts each time Init runs, keyed by the root object name.
        InitController();
    }

    private void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Space", uiCache.listImage[4], "space", "gp_buttonSouth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[5], "l_r", "gp_dpad_left", "gp_dpad_right");
    }

    /// <summary>
    /// Initialize positions and alpha for the current UI state
    /// </summary>
    private void InitAnimationState()
    {
        // Sets icon positions and card alpha for each mode. InitCardPosition then returns the
        // cards and the enemy card to their start slots; the enemy card (listGameObject 6) starts
        // at x 1532, right of the card slots at -600, 0 and 600.
        switch (uiState)
        {
            case State.SelectPlayerAndEnemyAbility:
                InitSelectAbilityIconPosition();
                InitCardAlpha();
                break;
            case State.GetAbility:
                InitGetAbilityIconPosition();
                InitGetAbilityCardAlpha();
                break;
            case State.SelectPlayerAbility:
                InitSelectPlayerPosition();
                InitCardAlpha();
                break;
        }
        InitCardPosition();
    }

    /// <summary>
    /// Rogue Ability   
    /// </summary>
    private void InitGetAbilityIconPosition()
    {
        (uiCache.listTransform[3] as RectTransform).anchoredPosition = new Vector2(0, -340);
    }

    /// <summary>
    /// Select Ability     
    /// </summary>
    private void InitSelectAbilityIconPosition()
    {
        (uiCache.listTransform[3] as RectTransform).anchoredPosition = new Vector2(-300, -340);
        (uiCache.listTransform[2] as RectTransform).anchoredPosition = new Vector2(300, -340);
    }

    /// <summary>
    /// Set card data
    /// </summary>
    /// <param name="card"></param>
    /// <param name="id"></param>
    private void SetCardData(UICache card, int id)
    {
        // cfg is used without a null check, so id must be a key that Cfgroguelike_pool.Get
        // resolves.
        var cfg = Cfgroguelike_pool.Get(id);
        card.listText[0].text = T.t(cfg.name);
        card.listText[1].text = T.t(cfg.desc);

        // If the icon fails to load, the card keeps whatever sprite it showed before.
        Sprite sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
        if (null != sprite)
        {
            card.listImage[0].sprite = sprite;
        }

        // No index is passed, so the animation is forced to the idle state for the card's quality
        // whatever the highlight. ShowItem or a confirm method sets the highlight afterwards.
        ChangePlayerBuffCardAnim(card.GetComponent<SpineGroupControl>(), cfg.quality);
        card.listImage[1].sprite = UIUtil.GetCurrRogueLikeUIIconFG(cfg.quality);
    }

    protected override void Tick(float delta)
    {
        // A dead player closes the scene, but the switch below still runs for this frame.
        if (Singleton<LogicScene>.Instance.self.currBehavior is BhvDead)
        {
            Close();
        }
        // Each step advances its own animation and sets the next state when it finishes. OpenAnima
        // lasts until a confirm moves to PlayerCardMove. PlayerCardMove leads to EnemyCardMove, or
        // to HideCard for SelectPlayerAbility; HideCard leads to MoveAbilityIcon and then Close.
        // GetAbility enters directly at HideCard.
        switch (state)
        {
            case RogueAnimState.OpenAnima:
                OpenAnima(delta);
                break;
            case RogueAnimState.PlayerCardMove:
                CardMove(delta);
                break;
            case RogueAnimState.EnemyCardMove:
                EnemyCardMove(delta);
                break;
            case RogueAnimState.HideCard:
                // The hide step differs per mode: both icons fade in for player-and-enemy
                // selection, and only icon 5 for the other two modes.
                switch (uiState)
                {
                    case State.SelectPlayerAndEnemyAbility:
                        HideCard(delta);
                        break;
                    case State.GetAbility:
                        HideGetAbilityCard(delta);
                        break;
                    case State.SelectPlayerAbility:
                        HideSelectPlayerAbilityCard(delta);
                        break;
                }
                break;
            case RogueAnimState.MoveAbilityIcon:
                // Player-and-enemy selection moves icons 4 and 5; the other modes move only icon
                // 5, through index 1.
                switch (uiState)
                {
                    case State.SelectPlayerAndEnemyAbility:
                        IconMove(delta);
                        break;
                    case State.GetAbility:
                    case State.SelectPlayerAbility:
                        IconMove(delta, 1);
                        break;
                }
                break;
            case RogueAnimState.Close:
                Close();
                break;
            case RogueAnimState.None:
                break;
        }
    }

    /// <summary>
    /// Clears selectId and routes through ShowItem(0), so currIndex ends at 0. The confirm path
    /// inside ShowItem acts only while state is OpenAnima and select is false. GroupInfoUI, if
    /// open, then refreshes its ability list.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();

        selectId = 0;
        ShowItem(0);

        var ui = UIManager.Instance.FindScene<GroupInfoUI>();
        ui?.FlushAllRogueAbility();
    }

    protected override void HandlePress(KeyCode code)
    {
        // After a choice is confirmed, keys are ignored so the highlight cannot move while the
        // animations run.
        if (select)
        {
            return;
        }
        switch (code)
        {
            case KeyCode.RightArrow:
                AudioUtil.PlayClick();
                InputManager.Instance.GamepadVibrate(0.1f, 0.2f, 0.5f);
                // Moving past either end asks ShowItem for -1 or 3, which it rejects, so the
                // highlight stops at card 0 or 2 instead of wrapping.
                ShowItem(currIndex + 1);
                break;
            case KeyCode.LeftArrow:
                AudioUtil.PlayClick();
                InputManager.Instance.GamepadVibrate(0.1f, 0.2f, 0.5f);
                ShowItem(currIndex - 1);
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                ShowItem(currIndex);
                break;
            default:
                break;
        }
    }

    private void ShowItem(int index)
    {
        // Selecting the current index again is a confirm: SelectPlayerAbility goes to
        // ConfirmPlayerSelect and both other modes go to ConfirmSelect. Example: with the
        // highlight on 1, the Right arrow gives ShowItem(2), a highlight change; Space then gives
        // ShowItem(2) again, which confirms.
        if (currIndex == index)
        {
            if (uiState == State.SelectPlayerAbility)
            {
                ConfirmPlayerSelect(index);
                return;
            }
            ConfirmSelect(index);
        }
        else
        {
            // Out-of-range indexes are rejected only on the highlight path; an index equal to
            // currIndex never reaches this check.
            if (index < 0 || index > 2)
            {
                return;
            }
            
            // No sound for the first highlight set by Init, while currIndex is still -1.
            if (currIndex != -1)
            {
                AudioUtil.PlayClick();
            }

            currIndex = index;
            // Every card is refreshed, so the new current card plays active and the previous one
            // returns to idle. Cards whose pool id has no config keep their animation.
            for (int i = 0; i < 3; i++)
            {
                var cfg = Cfgroguelike_pool.Get(SingletonDataPool<DplPlayer>.Instance.arrCurrPlayerPool[i]);
                if (null != cfg)
                {
                    ChangePlayerBuffCardAnim(uiCache.listGameObject[i].GetComponent<SpineGroupControl>(), cfg.quality, i);
                }
            }
        }
    }

    /// <summary>
    /// Change card display state
    /// </summary>
    private void ChangePlayerBuffCardAnim(SpineGroupControl sgc, int quality, int index = -1)
    {
        // Quality 1, 2 and 3 pick the matching idle, active and active-loop states; any other
        // quality leaves the animation unchanged. Index -1 forces idle through EnforcementChange.
        // Otherwise the card plays active and then its loop when index equals currIndex, and
        // changes to idle when it does not.
        switch (quality)
        {
            case 1:
                if (index == -1)
                {
                    sgc.EnforcementChange(SpineGroupState.IDLE);
                    break;
                }
                if (currIndex == index)
                {
                    sgc.Sequence(SpineGroupState.ACTIVE, SpineGroupState.ACTIVE_LOOP);
                }
                else
                {
                    sgc.Change(SpineGroupState.IDLE);
                }
                break;
            case 2:
                if (index == -1)
                {
                    sgc.EnforcementChange(SpineGroupState.IDLE2);
                    break;
                }
                if (currIndex == index)
                {
                    sgc.Sequence(SpineGroupState.ACTIVE2, SpineGroupState.ACTIVE_LOOP2);
                }
                else
                {
                    sgc.Change(SpineGroupState.IDLE2);
                }
                break;
            case 3:
                if (index == -1)
                {
                    sgc.EnforcementChange(SpineGroupState.IDLE3);
                    break;
                }
                if (currIndex == index)
                {
                    sgc.Sequence(SpineGroupState.ACTIVE3, SpineGroupState.ACTIVE_LOOP3);
                }
                else
                {
                    sgc.Change(SpineGroupState.IDLE3);
                }
                break;
        }
    }

    private void OpenAnima(float delta)
    {
        // Adds delta each frame, so starting from 0 the panel is opaque after about one second. A
        // confirm sets alpha to 1 directly.
        if (canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += delta;
        }
    }

    private void InitSelectPlayerPosition()
    {
        // Same card slots as InitCardPosition, plus a centred position at (0, -340) for
        // listGameObject 5, the only icon shown in this mode.
        uiCache.listGameObject[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-600, -100);
        uiCache.listGameObject[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
        uiCache.listGameObject[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(600, -100);
        uiCache.listGameObject[5].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -340);
        uiCache.listGameObject[6].GetComponent<RectTransform>().anchoredPosition = new Vector2(1532, -100);
    }

    private void InitCardPosition()
    {
        uiCache.listGameObject[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-600, -100);
        uiCache.listGameObject[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
        uiCache.listGameObject[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(600, -100);
        uiCache.listGameObject[6].GetComponent<RectTransform>().anchoredPosition = new Vector2(1532, -100);
    }

    /// <summary>
    /// Player card moves left
    /// </summary>
    private void CardMove(float delta)
    {
        // Eases the chosen card 10% of the remaining distance per frame toward x -300, beside the
        // incoming enemy card, or toward x 0 for SelectPlayerAbility. Example: moving from x 600
        // to -300, the gap shrinks from 900 to 810 to 729, and so on until it is under 1.
        var rect = uiCache.listGameObject[currIndex].GetComponent<RectTransform>();
        Vector2 targetPos = new Vector2(-300, -100);
        if (uiState == State.SelectPlayerAbility)
        {
            targetPos = new Vector2(0, -100);
        }
        if (Mathf.Abs(rect.anchoredPosition.x - targetPos.x) >= 1)
        {
            rect.anchoredPosition = Vector3.Lerp(rect.anchoredPosition, targetPos, 0.1f);
        }
        else
        {
            // None pauses Tick while the 0.5 second timer runs, so this arrival branch fires once;
            // the timer callback then picks the next step.
            state = RogueAnimState.None;
            TimerUtil.SetTimeOut(0.5f, () =>
            {
                var roguelikeCfg = Cfgroguelike_pool.Get(selectId);
                if (uiState == State.SelectPlayerAbility)
                {
                    state = RogueAnimState.HideCard;
                }
                else
                {
                    // The enemy card starts its loop animation before it slides in.
                    uiCache.listGameObject[6].GetComponent<SpineGroupControl>().Change(SpineGroupState.ACTIVE_LOOP);
                    state = RogueAnimState.EnemyCardMove;
                }
            });
        }
    }

    /// <summary>
    /// Enemy Card Move
    /// </summary>
    private void EnemyCardMove(float delta)
    {
        // This local CanvasGroup belongs to the enemy card and shadows the panel field of the same
        // name. Alpha rises by 4 × delta per frame, reaching full in about a quarter second, while
        // the card eases 5% per frame from x 1532 toward x 300. Both must finish before the
        // one-second wait that leads to HideCard.
        var canvasGroup = uiCache.listGameObject[6].GetComponent<CanvasGroup>();
        Vector2 targetPos = new Vector2(300, -100);
        var rect = uiCache.listGameObject[6].GetComponent<RectTransform>();
        if (canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += delta * 4;
        }
        if (Mathf.Abs(rect.anchoredPosition.x - targetPos.x) > 0.02f)
        {
            rect.anchoredPosition = Vector3.Lerp(rect.anchoredPosition, targetPos, 0.05f);
        }

        if (canvasGroup.alpha >= 1 && Mathf.Abs(rect.anchoredPosition.x - targetPos.x) < 0.02f)
        {
            state = RogueAnimState.None;
            TimerUtil.SetTimeOut(1, () =>
            {
                state = RogueAnimState.HideCard;
            });
        }
    }

    /// <summary>
    /// Initialize Get Ability Card alpha
    /// </summary>
    private void InitGetAbilityCardAlpha()
    {
        // Hides all three cards and then shows only the middle one, the card GetAbility uses.
        // Icons 4 and 5 start hidden and item 3 visible, so HideGetAbilityCard can cross-fade
        // them.
        for (int i = 0; i < 3; i++)
        {
            uiCache.listGameObject[i].GetComponent<CanvasGroup>().alpha = 0;
        }
        uiCache.listGameObject[1].GetComponent<CanvasGroup>().alpha = 1;
        for (int i = 4; i < 6; i++)
        {
            uiCache.listGameObject[i].GetComponent<CanvasGroup>().alpha = 0;
        }
        uiCache.listGameObject[3].GetComponent<CanvasGroup>().alpha = 1;
    }

    private void InitCardAlpha()
    {
        // All three cards and item 3 start visible; icons 4 and 5 stay hidden until a hide step
        // fades them in.
        for (int i = 0; i < 3; i++)
        {
            uiCache.listGameObject[i].GetComponent<CanvasGroup>().alpha = 1;
        }
        for (int i = 4; i < 6; i++)
        {
            uiCache.listGameObject[i].GetComponent<CanvasGroup>().alpha = 0;
        }
        uiCache.listGameObject[3].GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Raises alpha toward 1, fading in the object at the given index; the hiding is done by
    /// lowering item 3's alpha.
    /// </summary>
    private void FadeInCardBy(float delta, int index)
    {
        if (uiCache.listGameObject[index].GetComponent<CanvasGroup>().alpha < 1)
        {
            uiCache.listGameObject[index].GetComponent<CanvasGroup>().alpha += delta;
        }
    }

    private void HideSelectPlayerAbilityCard(float delta)
    {
        FadeInCardBy(delta, 5);
        // Item 4 is zeroed every frame here, so only icon 5 shows in this mode.
        uiCache.listGameObject[4].GetComponent<CanvasGroup>().alpha = 0;
        // Item 3 loses delta alpha per frame. Once it is at or below 0, the sound plays and the
        // state moves on, one frame after the fade completes.
        if (uiCache.listGameObject[3].GetComponent<CanvasGroup>().alpha > 0)
        {
            uiCache.listGameObject[3].GetComponent<CanvasGroup>().alpha -= delta;
        }
        else
        {
            Singleton<AudioUtil>.Instance.Play2dEffect("Sound/Get_Buff.mp3", 0);
            state = RogueAnimState.MoveAbilityIcon;
        }
    }

    private void HideGetAbilityCard(float delta)
    {
        FadeInCardBy(delta, 5);
        // Same fade as the player-select variant, but without zeroing item 4, which
        // InitGetAbilityCardAlpha already hid.
        if (uiCache.listGameObject[3].GetComponent<CanvasGroup>().alpha > 0)
        {
            uiCache.listGameObject[3].GetComponent<CanvasGroup>().alpha -= delta;
        }
        else
        {
            Singleton<AudioUtil>.Instance.Play2dEffect("Sound/Get_Buff.mp3", 0);
            state = RogueAnimState.MoveAbilityIcon;
        }
    }

    private void HideCard(float delta)
    {
        // Both icons fade in while item 3 fades out, for the player-and-enemy mode.
        for (int i = 4; i < 6; i++)
        {
            FadeInCardBy(delta, i);
        }
        if (uiCache.listGameObject[3].GetComponent<CanvasGroup>().alpha > 0)
        {
            uiCache.listGameObject[3].GetComponent<CanvasGroup>().alpha -= delta;
        }
        else
        {
            Singleton<AudioUtil>.Instance.Play2dEffect("Sound/Get_Buff.mp3", 0);
            state = RogueAnimState.MoveAbilityIcon;
        }
    }

    private void IconMove(float delta, int index)
    {
        // Icon index + 4 eases 10% per frame toward the anchored position of listTransform[index]
        // and loses 4 × delta alpha per frame. Only y is compared; once it is within 1 unit the
        // state becomes Close, which Tick handles on the next frame.
        Vector2 targetPos = (uiCache.listTransform[index] as RectTransform).anchoredPosition;
        Vector2 currPos = uiCache.listGameObject[index + 4].GetComponent<RectTransform>().anchoredPosition;
        if (Mathf.Abs(currPos.y - targetPos.y) > 1)
        {
            uiCache.listGameObject[index + 4].GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(currPos, targetPos, 0.1f);
            uiCache.listGameObject[index + 4].GetComponent<CanvasGroup>().alpha -= delta * 4;
        }
        else
        {
            state = RogueAnimState.Close;
        }
    }

    private void IconMove(float delta)
    {
        // Moves icon 4 toward listTransform 0 and icon 5 toward listTransform 1 in the same frame;
        // whichever reaches its target first sets Close.
        for (int i = 4; i < 6; i++)
        {
            IconMove(delta, i - 4);
        }
    }

    private enum RogueAnimState
    {
        None,
        /// <summary>
        /// Open animation
        /// </summary>
        OpenAnima,
        /// <summary>
        /// Player Card Move
        /// </summary>
        PlayerCardMove,
        /// <summary>
        /// Enemy Card Move
        /// </summary>
        EnemyCardMove,
        /// <summary>
        /// The other cards disappear
        /// </summary>
        HideCard,
        /// <summary>
        /// Rogue Ability Icon moves to the top
        /// </summary>
        MoveAbilityIcon,
        /// <summary>
        /// Close interface
        /// </summary>
        Close,
    }

    /// <summary>
    /// Player certain Get Ability Action
    /// </summary>
    /// <param name="id"></param>
    private void ConfirmGetAbility(int id)
    {
        // Confirms without input: the panel is shown at full alpha, select blocks keys, and Tick
        // skips the card moves by starting at HideCard.
        canvasGroup.alpha = 1;
        select = true;

        // Queues a FLUSH_ROGUELIKE_BUFF input on the logic scene's new frame, as the other two
        // confirm paths also do.
        var input = LogicInput.Create();
        input.type = InputType.FLUSH_ROGUELIKE_BUFF;
        Singleton<LogicScene>.Instance.newFrame.AddInput(input, false);

        // The icon images take the ability's icon and quality frame. Card 1 is filled again and
        // set to its highlighted animation.
        SetIcon(uiCache.listImage[2], uiCache.listImage[3], Cfgroguelike_pool.Get(id));
        SetCardData(uiCache.listGameObject[1].GetComponent<UICache>(), id);

        var cfg = Cfgroguelike_pool.Get(id);
        ChangePlayerBuffCardAnim(uiCache.listGameObject[1].GetComponent<SpineGroupControl>(), cfg.quality, 1);
        state = RogueAnimState.HideCard;
    }

    /// <summary>
    /// Determine the player's Rogue Ability
    /// </summary>
    /// <param name="index"></param>
    private void ConfirmPlayerSelect(int index)
    {
        // Together these guards make the confirm act only once, and only while no animation past
        // OpenAnima is running.
        if (state != RogueAnimState.OpenAnima) return;
        if (select)
        {
            return;
        }
        canvasGroup.alpha = 1;
        select = true;
        // selectId comes from the pool slot of the highlighted card. On this path index equals
        // currIndex, because ShowItem calls this method only when they match.
        selectId = SingletonDataPool<DplPlayer>.Instance.arrCurrPlayerPool[currIndex];
        // from 0 to 2
        SingletonDataPool<DplPlayer>.Instance.SelectRogueAbility(index, false);

        var input = LogicInput.Create();
        input.type = InputType.FLUSH_ROGUELIKE_BUFF;
        Singleton<LogicScene>.Instance.newFrame.AddInput(input, false);
        //Only the selected card stays visible
        for (int i = 0; i < 3; i++)
        {
            // The other cards vanish at once; only the chosen card moves in CardMove.
            if (i != currIndex)
            {
                uiCache.listGameObject[i].GetComponent<CanvasGroup>().alpha = 0;
            }
        }

        SetIcon(uiCache.listImage[2], uiCache.listImage[3], Cfgroguelike_pool.Get(selectId));
        ChangePlayerBuffCardAnim(uiCache.listGameObject[currIndex].GetComponent<SpineGroupControl>(), Cfgroguelike_pool.Get(selectId).quality, currIndex);
        state = RogueAnimState.PlayerCardMove;
    }

    /// <summary>
    /// Determine Rogue Ability
    /// </summary>
    /// <param name="index"></param>
    private void ConfirmSelect(int index)
    {
        if (state != RogueAnimState.OpenAnima) return;
        if (select)
        {
            return;
        }
        canvasGroup.alpha = 1;
        select = true;
        selectId = SingletonDataPool<DplPlayer>.Instance.arrCurrPlayerPool[currIndex];
        SingletonDataPool<DplPlayer>.Instance.SelectRogueAbility(index, true);

        // ************************
        // Inform the newframe
        // ************************
        var input = LogicInput.Create();
        input.type = InputType.FLUSH_ROGUELIKE_BUFF;
        Singleton<LogicScene>.Instance.newFrame.AddInput(input, false);
        // The enemy card is activated at alpha 0 so EnemyCardMove can fade it in after the player
        // card has moved.
        var tmp = uiCache.listGameObject[6];
        tmp.SetActive(true);
        tmp.GetComponent<CanvasGroup>().alpha = 0;
        for (int i = 0; i < 3; i++)
        {
            if (i != currIndex)
            {
                uiCache.listGameObject[i].GetComponent<CanvasGroup>().alpha = 0;
            }
        }

        SetIcon(uiCache.listImage[2], uiCache.listImage[3], Cfgroguelike_pool.Get(selectId));
        // Rewriting the card data forces idle, so the call below restores the highlighted
        // animation.
        SetCardData(uiCache.listGameObject[currIndex].GetComponent<UICache>(), selectId);

        // GroupInfoUI, if open, refreshes its ability list now, and OnClose refreshes it again.
        var ui = UIManager.Instance.FindScene<GroupInfoUI>();
        ui?.FlushAllRogueAbility();

        var cfg = Cfgroguelike_pool.Get(selectId);
        ChangePlayerBuffCardAnim(uiCache.listGameObject[currIndex].GetComponent<SpineGroupControl>(), cfg.quality, currIndex);
        state = RogueAnimState.PlayerCardMove;
    }

    /// <summary>
    /// Set icon
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="icon_bg"></param>
    /// <param name="cfg"></param>
    private void SetIcon(Image icon, Image icon_bg, Cfgroguelike_pool cfg)
    {
        // Either image keeps its previous sprite when its load returns null.
        Sprite sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
        if (null != sprite)
        {
            icon.sprite = sprite;
        }

        var bg = UIUtil.GetCurrRogueLikeUIIconFG(cfg.quality);
        if (null != bg)
        {
            icon_bg.sprite = bg;
        }
    }
}
