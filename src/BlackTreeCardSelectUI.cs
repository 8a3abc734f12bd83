/*
 * Runs a full-screen scene where the player picks one of up to two randomly drawn theme cards or a
 * third custom-card slot, and, on the home map, a difficulty from a row of eight levels. The
 * static Open, Resume and ResumeCraft entry points find or open the scene, optionally refill the
 * cards array and level row through InitCard and InitLevels, then call OnReappear. OnReappear sets
 * fadeState to Open, which InitFade and DoFade handle: the slots are stacked face-down above the
 * screen, dropped to cardY, then flipped. Input during the fade either skips the animation or is
 * ignored. Clicks on bottom buttons are turned into HandlePress calls, so keys and pointer share
 * one path for moving the selector, changing level, and opening the details sub-UI or the craft
 * UI. Picking the top level swaps the draw for one fixed card, and leaving it draws random cards
 * again.
 */
using Google.Protobuf;
using UI;
using Scene;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PlayerPrefs = UnityEngine.PlayerPrefs;
using Random = UnityEngine.Random;
using System.Linq;
using Object = UnityEngine.Object;


public class BlackTreeCardSelectUI : UIScene
{
    public override string PrefabPath
    {
        get { return "ui/panel/soul_tree/black_tree_card_select_ui.prefab"; }
    }

    public override SceneGroup Group
    {
        get { return SceneGroup.FIRST; }
    }

    public override bool isFullScreen
    {
        get { return true; }
    }

    /// <summary>
    /// Progress of the current fade phase, clamped to 0..1; HandlePress and OnPointerUp treat
    /// values under 0.5 as "animation still playing" and skip it instead of acting.
    /// </summary>
    private float fadeDelta;
    /// <summary>
    /// Container of the card slots; its listTransform holds card1, card2 and card3 in that order.
    /// </summary>
    private UICache cards1;
    /// <summary>
    /// Seconds since the selector last moved, driving the pulse in Tick; SetSelector resets it so
    /// the pulse restarts at full alpha.
    /// </summary>
    private float animDelta;
    private RectTransform selector;
    /// <summary>
    /// Phase of the open animation: 0 drops the cards into place, 1 flips them face-up.
    /// </summary>
    private int openAnimState = 0;
    private RectTransform card1;
    private RectTransform card2;
    private RectTransform card3;
    /// <summary>
    /// Resting y of the card container, read once on load; cards fall toward this value before
    /// being reparented into the container.
    /// </summary>
    private float cardY;
    private BlackTreeCardSelectDeltailsUI cardDeltails;
    private UICache bottom_btn;
    private bool open_custom_card = false;
    /// <summary>
    /// The two drawn card ids; -1 marks an empty entry, which InitCard skips when filling slots.
    /// </summary>
    int[] cards = new int[2];
    /// <summary>
    /// Number of non-empty entries in cards, used to clamp the selector and choose the one- or
    /// two-card layout.
    /// </summary>
    private int cardCount;
    /// <summary>
    /// Set when the player holds in-game cards, so Tick animates the badge on the custom slot.
    /// </summary>
    private bool isNewCard;
    /// <summary>
    /// Phase offset that makes the selector pulse start at its peak: sin(x + PI/2) is 1 at x = 0.
    /// </summary>
    private float halfPI = Mathf.PI / 2;
    private float selectAniSpeed = 0.5f;
    /// <summary>
    /// Selected slot; 0 and 1 are drawn cards, while cards.Length (2) means the third, custom slot,
    /// as FlushTips and the Space handler check.
    /// </summary>
    private int cardIndex;
    private UICache[] levels;
    private int selectLevel = 0;
    /// <summary>
    /// Number of difficulty levels; index maxLevel - 1 (7) is the top level, which replaces the
    /// draw with a fixed card.
    /// </summary>
    private int maxLevel = 8;
    /// <summary>
    /// Marker placed above the selected level; Tick spins it around its Y axis.
    /// </summary>
    private RectTransform pointer;

    /// <summary>
    /// Caches references from the loaded prefab; cardY is taken from the container's anchored
    /// position before any animation moves the slots.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        cards1 = uiCache.listTransform[0].GetComponent<UICache>();
        selector = uiCache.listImage[0].rectTransform;
        card1 = cards1.listTransform[0] as RectTransform;
        card2 = cards1.listTransform[1] as RectTransform;
        card3 = cards1.listTransform[2] as RectTransform;
        cardY = ((RectTransform) cards1.transform).anchoredPosition.y;
        bottom_btn = uiCache.listGameObject[0].GetComponent<UICache>();
        HelpUI.OpenWith(9);
        open_custom_card = false;
    }

    /// <summary>
    /// Bottom button labels, in the same index order as the controller icons registered in
    /// InitController.
    /// </summary>
    public override void InitLanguage()
    {
        bottom_btn.listText[0].text = T.t("choose");
        bottom_btn.listText[1].text = T.t("btn_switch");
        bottom_btn.listText[2].text = T.t("black_tree_select_card_difficulty_select");
        bottom_btn.listText[3].text = T.t("black_tree_select_card_custom_card_button");
        bottom_btn.listText[4].text = T.t("back_close");
        bottom_btn.listText[5].text = T.t("black_tree_craft_btn");
    }

    /// <summary>
    /// Releases every controller icon registered under this scene's root object name in
    /// InitController.
    /// </summary>
    protected override void OnClose()
    {
        ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
    }

    /// <summary>
    /// Shows the level and custom-card buttons only on the home map (custom also needs a non-demo
    /// build and open_custom_card), hides the craft button, and binds keyboard and gamepad glyphs
    /// to each bottom button.
    /// </summary>
    private void InitController()
    {
        bottom_btn.listGameObject[2].SetActive(SingletonDataPool<DplPlayer>.Instance.isHomeMap);
        bottom_btn.listGameObject[3].SetActive(SingletonDataPool<DplPlayer>.Instance.isHomeMap && !Global.IS_DEMO && open_custom_card);
        bottom_btn.listGameObject[5].SetActive(false);
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", bottom_btn.listImage[0], "space", new [] { "gp_buttonSouth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", bottom_btn.listImage[1], "l_r", new[] { "gp_dpad_left" , "gp_dpad_right" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "ChangeLevel", bottom_btn.listImage[2], T.t("kb_q")+"/"+T.t("kb_e"), new[] { "gp_leftShoulder", "gp_rightShoulder" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "CustomCard", bottom_btn.listImage[3], "kb_k", new[] { "gp_buttonNorth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Close", bottom_btn.listImage[4], "kb_esc", new[] { "gp_buttonEast" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Craft", bottom_btn.listImage[5], "kb_j", new[] { "gp_buttonWest" });
    }

    /// <summary>
    /// Refuses to open while the player is entering a portal or has not completed every event of
    /// the current map, in which case a notice is shown instead. Otherwise it draws fresh cards,
    /// rebuilds the level row and replays the open animation.
    /// </summary>
    public static void Open()
    {
        if (LogicScene.Instance.self.currBehavior is BhvEnterPortal)
        {
            return;
        }
        var mapData = Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId);
        if (!SingletonDataPool<DplPlayer>.Instance.HaveAllEvent(mapData.events))
        {
            SysInfoUI.OpenWith(T.t("need_more_event"));
            return;
        }

        var ui = UIManager.Instance.FindOrOpenScene<BlackTreeCardSelectUI>();
        ui.Init();
        ui.OnReappear();
    }

    /// <summary>
    /// Brings the scene back with its current cards and level, only replaying the open animation.
    /// </summary>
    public static void Resume()
    {
        var ui = UIManager.Instance.FindOrOpenScene<BlackTreeCardSelectUI>();
        ui.OnReappear();
    }

    /// <summary>
    /// Returns from crafting; a non-zero id replaces the draw with that single card, selects it and
    /// rebuilds slots and levels before reopening the scene and the custom-card list.
    /// </summary>
    public static void ResumeCraft(int id = 0)
    {
        var ui = UIManager.Instance.FindOrOpenScene<BlackTreeCardSelectUI>();
        if (id != 0)
        {
            ui.cards[0] = id;
            ui.cards[1] = -1;
            ui.cardIndex = 0;
            ui.InitCard();
            ui.InitLevels();
        }
        ui.OnReappear();
        BlackTreeCardCraftUI.IntoCustomCards();
    }

    void Init()
    {
        InitCardData();
        // 初始化卡牌图片
        InitCard();

        InitLevels();
    }

    /// <summary>
    /// Packs the non-empty card ids into the first slots: for cards {-1, 42}, slot 0 shows 42 and
    /// cardCount becomes 1. The selector then goes to the index of the first non-empty entry, and
    /// the third slot is set up as the custom card.
    /// </summary>
    void InitCard()
    {
        cardCount = 0;
        for (int i = 0; i < cards.Length; i++)
        {
            var card = cards1.listTransform[cardCount].GetComponent<UICache>();
            if (cards[i] != -1)
            {
                BT_CardControl.NormalCard(card, cards[i]);

                cardCount++;
            }
        }

        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i] != -1)
            {
                SetSelector(i);
                break;
            }
        }

        var card3ui = card3.GetComponent<UICache>();
        BT_CardControl.CustomCard(card3ui);
        // The count of in-game cards is shown as a badge on the custom slot; zero hides the badge
        // and stops its animation.
        var newCount = SingletonDataPool<DplPlayer>.Instance.GetInGameCards().Count;
        isNewCard = newCount > 0;
        if (isNewCard)
        {
            BT_CardControl.NewGet(card3ui, newCount);
        }
        // The custom slot stays hidden away from the home map only while the top level (7) is
        // selected.
        card3.gameObject.SetActive(SingletonDataPool<DplPlayer>.Instance.isHomeMap || selectLevel < 7);
    }

    /// <summary>
    /// Array.Copy throws if RandomThemeCard returns fewer than cards.Length entries; extra entries
    /// are ignored.
    /// </summary>
    private void InitCardData()
    {
        Array.Copy(SingletonDataPool<DplPlayer>.Instance.RandomThemeCard(), cards, cards.Length);
    }

    /// <summary>
    /// Restores the normal title and buttons, then starts the open fade. Controller icons are
    /// registered after a short delay rather than at once.
    /// </summary>
    protected override void OnReappear()
    {
        fadeState = FadeState.Open;
        uiCache.listText[0].text = T.t("black_tree_select_card_title");
        ChangeOnCraft(true);
        ChangeOnDetails(true);
        SetLevelsState();
        TimerUtil.SetTimeOut(0.01f, InitController);

        HelpUI.OpenWith(9);
    }

    /// <summary>
    /// Reads the fadeState field rather than the state argument. Both Open and ShowBag reset the
    /// animation and place every slot face-down at y 1000, above its resting spot.
    /// </summary>
    protected override void InitFade(FadeState state)
    {
        switch (fadeState)
        {
            case FadeState.Open:
            case FadeState.ShowBag:
                fadeDelta = 0;
                openAnimState = 0;
                // The custom slot is laid out only when a level below the top one is selected.
                var isShowSelctLevel = selectLevel < maxLevel - 1;
                selector.gameObject.SetActive(false);
                // One-card layout: centred alone, or at -230 with the custom slot at +230 on the
                // home map when that slot is shown.
                if (cardCount < 2)
                {
                    card1.anchoredPosition = new Vector2(0, 1000);
                    card1.gameObject.SetActive(true);
                    card2.gameObject.SetActive(false);
                    card3.gameObject.SetActive(isShowSelctLevel);
                    if (SingletonDataPool<DplPlayer>.Instance.isHomeMap)
                    {
                        if (isShowSelctLevel)
                        {
                            card1.anchoredPosition = new Vector2(-230, 1000);
                            card3.anchoredPosition = new Vector2(230, 1000);
                        }
                        else
                        {
                            card1.anchoredPosition = new Vector2(0, 1000);
                        }
                    }
                    else
                    {
                        card3.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Two-card layout: three across at -500/0/500 on the home map, otherwise two
                    // at -230/+230 with no custom slot.
                    card1.gameObject.SetActive(true);
                    card2.gameObject.SetActive(true);
                    if (SingletonDataPool<DplPlayer>.Instance.isHomeMap)
                    {
                        card3.gameObject.SetActive(isShowSelctLevel);
                        card1.anchoredPosition = new Vector2(-500, 1000);
                        card2.anchoredPosition = new Vector2(0, 1000);
                        card3.anchoredPosition = new Vector2(500, 1000);
                    }
                    else
                    {
                        card3.gameObject.SetActive(false);
                        card1.anchoredPosition = new Vector2(-230, 1000);
                        card2.anchoredPosition = new Vector2(230, 1000);
                    }

                }

                // Only the two drawn cards start turned away (180 degrees) to be flipped later;
                // the custom slot is never rotated.
                card1.localEulerAngles = new Vector3(0, 180, 0);
                card2.localEulerAngles = new Vector3(0, 180, 0);
                // Reparented to the root so they can be moved above the container while falling;
                // DoFade moves them back when they land.
                card1.SetParent(_rootTransform);
                card2.SetParent(_rootTransform);
                card3.SetParent(_rootTransform);
                // Each slot hides its face content and shows its back until DoFade reveals the
                // face.
                for (int i = 0; i < cards1.listTransform.Count; i++)
                {
                    var ui = cards1.listTransform[i].GetComponent<UICache>();
                    ui.listGameObject[0].SetActive(false);
                    ui.listImage[0].gameObject.SetActive(false);
                    ui.listGameObject[1].gameObject.SetActive(true);
                }

                uiCache.listText[1].text = T.t("black_tree_select_card_tips_0");

                AudioUtil.Instance.Play2dEffect("Sound/Item_Card_01.mp3", 0.0f);
                break;
        }
    }


    /// <summary>
    /// Returns true when the fade is over. For Open this takes two passes of fadeDelta from 0 to 1:
    /// phase 0 resets fadeDelta on finishing, so only the end of phase 1 completes the fade. Other
    /// states just wait for fadeDelta to reach 1.
    /// </summary>
    protected override bool DoFade(FadeState state, float delta)
    {
        fadeDelta += delta;
        fadeDelta = fadeDelta > 1f ? 1f : fadeDelta;
        if (state == FadeState.Open)
        {
            // Each frame lerps from the current position, not the start, so movement eases out.
            // With fadeDelta 0.5 a card at y 1000 heading for 0 moves to 500 that frame. card2 and
            // the custom slot use smaller factors (0.6 and 0.2), so they trail card1.
            switch (openAnimState)
            {
                case 0:
                    if (cardCount < 2)
                    {
                        if (fadeDelta <= 1)
                        {
                            var p = card1.anchoredPosition;
                            card1.anchoredPosition = Vector2.Lerp(p, new Vector2(p.x, cardY), fadeDelta);
                        }
                    }
                    else
                    {
                        if (fadeDelta <= 1)
                            card1.anchoredPosition = Vector2.Lerp(card1.anchoredPosition, new Vector2(card1.anchoredPosition.x, cardY), fadeDelta);
                        if (fadeDelta * 0.6 <= 1)
                            card2.anchoredPosition = Vector2.Lerp(card2.anchoredPosition, new Vector2(card2.anchoredPosition.x, cardY), fadeDelta * 0.6f);
                    }

                    if (fadeDelta * 0.2 <= 1)
                        card3.anchoredPosition = Vector2.Lerp(card3.anchoredPosition, new Vector2(card3.anchoredPosition.x, cardY), fadeDelta * 0.2f);

                    // Grows the level progress bar in step with the drop.
                    SetLevelProgress();

                    // Landed: the cards go back into the container and snap to its line (y 0), and
                    // the next phase starts from fadeDelta 0.
                    if (fadeDelta >= 1)
                    {
                        card1.SetParent(uiCache.listTransform[0]);
                        card2.SetParent(uiCache.listTransform[0]);
                        card3.SetParent(uiCache.listTransform[0]);
                        card1.anchoredPosition = new Vector2(card1.anchoredPosition.x, 0);
                        card2.anchoredPosition = new Vector2(card2.anchoredPosition.x, 0);
                        card3.anchoredPosition = new Vector2(card3.anchoredPosition.x, 0);
                        openAnimState = 1;
                        fadeDelta = 0;
                        FlushTips();
                    }

                    break;
                case 1:
                    // The tip text unrolls vertically as the flip runs.
                    uiCache.listText[1].rectTransform.localScale = new Vector3(1, fadeDelta, 1);
                    if (fadeDelta * 0.8f <= 1)
                    {
                        var a = card1.localEulerAngles;
                        a = Vector3.Lerp(a, Vector3.zero, fadeDelta * 0.8f);
                        card1.localEulerAngles = a;
                        var ui = card1.GetComponent<UICache>();
                        // The face is swapped in once the card turns past edge-on (90 degrees), so
                        // the back shows for the first half of the turn.
                        if (a.y < 90)
                        {
                            BT_CardControl.ShowCard(ui);
                        }
                        else
                        {
                            BT_CardControl.HideCard(ui);
                        }
                    }

                    if (fadeDelta * 0.5f <= 1)
                    {
                        var a = card2.localEulerAngles;
                        a = Vector3.Lerp(a, Vector3.zero, fadeDelta * 0.5f);
                        card2.localEulerAngles = a;
                        var ui = card2.GetComponent<UICache>();
                        if (a.y < 90)
                        {
                            BT_CardControl.ShowCard(ui);
                        }
                        else
                        {
                            BT_CardControl.HideCard(ui);
                        }
                    }

                    // Forces both cards fully face-up at the end, since the lerps only approach
                    // zero.
                    if (fadeDelta >= 1)
                    {
                        card1.localEulerAngles = Vector3.zero;
                        BT_CardControl.ShowCard(card1.GetComponent<UICache>());
                        card2.localEulerAngles = Vector3.zero;
                        BT_CardControl.ShowCard(card2.GetComponent<UICache>());
                    }
                    break;
            }

            // The selector appears only when phase 1 ends, because the end of phase 0 resets
            // fadeDelta to 0.
            if (fadeDelta >= 1)
            {
                selector.gameObject.SetActive(true);
                SetLevelProgress();
            }
        }

        return fadeDelta >= 1;
    }

    /// <summary>
    /// Tip for the selected slot: the custom slot has its own text. A card whose explore
    /// requirement exceeds the player's story explore count shows a locked tip. Otherwise the tip
    /// names the first map listed for that card, or says there is no map if that lookup returns
    /// null.
    /// </summary>
    private void FlushTips()
    {
        if (cardIndex == cards.Length)
        {
            uiCache.listText[1].text = T.t("black_tree_select_card_tips_2");
            return;
        }

        if (SingletonDataPool<DplPlayer>.Instance.GetStoryExploreCount() < Cfgblack_tree_card.Get(cards[cardIndex]).explore)
        { 
            uiCache.listText[1].text = T.t("black_tree_select_card_tips_6");
            return;
        }
        var map = Cfgmap.Get(Cfgblack_tree_card.Get(cards[cardIndex]).map[0]);
        if (map == null)
        {
            uiCache.listText[1].text = T.t("map_none_tip");
            return;
        }
        uiCache.listText[1].text = string.Format(T.t("black_tree_select_card_tips_1"), T.t(map.name));
    }

    /// <summary>
    /// Takes the player home and closes this scene.
    /// </summary>
    private void GoHome()
    {
        SingletonDataPool<DplPlayer>.Instance.EnterHome(true);
        Close();
    }

    protected override void HandlePress(KeyCode code)
    {
        // Any key while the animation is in its first half jumps it to the end and is consumed.
        if (fadeDelta < 0.5f)
        {
            JumpAnim();
            return;
        }
        if (fadeState != FadeState.None)
            return;
        // While the details panel is open it receives input instead, via OnPointerUp.
        if (cardDeltails?.isShow == true)
        {
            return;
        }
        base.HandlePress(code);

        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                Close();
                break;
            case KeyCode.RightArrow:
                AudioUtil.PlayClick();
                SetSelector(cardIndex + 1);
                break;
            case KeyCode.LeftArrow:
                AudioUtil.PlayClick();
                SetSelector(cardIndex - 1);
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                var _data = SingletonDataPool<DplPlayer>.Instance;
                // Custom slot: opens the card list on the last chosen theme, or theme 1 if none
                // was stored.
                if (cardIndex == cards.Length)
                {
                    BlackTreeCardsUI.OpenSelect(_data.bt_last_select_theme != 0 ? _data.bt_last_select_theme : 1);
                    return;
                }
                var cardID = cards[cardIndex];
                if (SingletonDataPool<DplPlayer>.Instance.IsEndCard(cardID))
                {
                    GoHome();
                    return;
                }

                // Locked cards ignore Space; FlushTips has already shown why.
                if (SingletonDataPool<DplPlayer>.Instance.GetStoryExploreCount() < Cfgblack_tree_card.Get(cardID).explore)
                {
                    return;
                }

                // The details panel is created on first use and then reused; sibling index 6 sets
                // its draw order among the root's children.
                if (cardDeltails == null)
                {
                    cardDeltails = new BlackTreeCardSelectDeltailsUI();
                    AddSubUI(cardDeltails, _rootTransform);
                    cardDeltails.rootTransform.SetSiblingIndex(6);
                }

                cardDeltails.ShowEvents(false);
                if (!cardDeltails.isShow)
                {
                    ChangeOnDetails(false);
                    cardDeltails.SetCardID(cards[cardIndex]);
                    cardDeltails.isCustom = false;
                    
                    cardDeltails.isShow = true;
                }
                break;
            // Craft mode needs a non-demo build, custom cards enabled and the home map. It
            // switches fadeState to ShowBag and shows the craft button in place of the level and
            // custom buttons.
            case KeyCode.K:
                if (Global.IS_DEMO)
                {
                    return;
                }
                if (!open_custom_card)
                {
                    return;
                }
                if (!SingletonDataPool<DplPlayer>.Instance.isHomeMap)
                {
                    return;
                }
                AudioUtil.PlayClick();
                fadeState = FadeState.ShowBag;
                uiCache.listText[0].text = T.t("black_tree_custom_card_title");
                ChangeOnCraft(false);
                BlackTreeCardCraftUI.Open();
                break;
            case KeyCode.E:
                AudioUtil.PlayClick();
                SelectLevel(selectLevel + 1);
                break;
            case KeyCode.Q:
                AudioUtil.PlayClick();
                SelectLevel(selectLevel - 1);
                break;
        }
    }

    /// <summary>
    /// True when the player owns no cards for the given theme.
    /// </summary>
    private bool CheckThemeCardEmpty(int theme) => SingletonDataPool<DplPlayer>.Instance.GetBTCardsByTheme(theme).Count <= 0;

    /// <summary>
    /// flag true is normal selection; false is craft mode, where only the craft button of these is
    /// shown.
    /// </summary>
    void ChangeOnCraft(bool flag)
    {
        bottom_btn.listGameObject[2].SetActive(flag);
        bottom_btn.listGameObject[3].SetActive(flag);
        bottom_btn.listGameObject[5].SetActive(!flag);
        uiCache.listGameObject[1].SetActive(flag);
        uiCache.listGameObject[2].SetActive(flag);
    }

    /// <summary>
    /// Hides the select, level and custom buttons while the details panel is open (flag false).
    /// </summary>
    void ChangeOnDetails(bool flag)
    {
        bottom_btn.listGameObject[1].SetActive(flag);
        bottom_btn.listGameObject[2].SetActive(flag);
        bottom_btn.listGameObject[3].SetActive(flag);
    }

    /// <summary>
    /// Ends the current phase on the next DoFade. During phase 0 this makes the cards land, and
    /// phase 1 then starts from 0.
    /// </summary>
    private void JumpAnim()
    {
        fadeDelta = 1;
    }

    /// <summary>
    /// Turns clicks into the same key handling as HandlePress. Bottom buttons 0, 3 and 4 map to
    /// Space, K and Escape, with Escape and Space also passed to an open details panel. Clicks on a
    /// level entry, a card slot or the selector itself select that level or slot, or confirm.
    /// </summary>
    protected override void OnPointerUp(PointerEventData eventData)
    {
        if (fadeDelta < 0.5f)
        {
            JumpAnim();
            return;
        }
        if (fadeState != FadeState.None)
            return;

        base.OnPointerUp(eventData);
        var enter = eventData.pointerEnter;
        int i = bottom_btn.listGameObject.IndexOf(enter);
        switch (i)
        {
            case 0:
                HandlePress(KeyCode.Space);
                if (cardDeltails?.isShow == true)
                {
                    cardDeltails.HandleInput(KeyCode.Space);
                }
                break;
            case 3:
                HandlePress(KeyCode.K);
                break;
            case 4:
                if (cardDeltails?.isShow ?? false)
                {
                    cardDeltails.HandleInput(KeyCode.Escape);
                    return;
                }
                HandlePress(KeyCode.Escape);
                return;
        }

        // Level entries are matched by the clicked object's parent, and the level index is its
        // position in the row.
        var enterLevel = enter.transform.parent;
        if (levels.Any(x => x.gameObject == enterLevel.gameObject))
        {
            SelectLevel(enterLevel.GetSiblingIndex());
        }
        if (cards1.listTransform.Any(x => x.gameObject == enter))
        {
            SetSelector(enter.transform.GetSiblingIndex());
        }
        if (enter == selector.gameObject)
        {
            HandlePress(KeyCode.Space);
        }
    }

    /// <summary>
    /// Pulses the selector while nothing else is active: a = |cos(PI * animDelta / 2)| at speed
    /// 0.5, so alpha is 1 at 0 s, 0 at 1 s and back to 1 at 2 s. The pointer turns by a degrees per
    /// frame, so it spins fastest when the selector is brightest.
    /// </summary>
    protected override void Tick(float delta)
    {
        base.Tick(delta);
        if (fadeState != FadeState.None)
            return;
        if (cardDeltails?.isShow == true)
        {
            return;
        }

        animDelta += delta;
        float a = Math.Abs(Mathf.Sin(animDelta * Mathf.PI * selectAniSpeed + halfPI));
        uiCache.listImage[0].color = new Color(1, 1, 1, a);
        pointer.Rotate(new Vector3(0,1,0), a);

        if (isNewCard)
        {
            BT_CardControl.NewGetAnim(card3.GetComponent<UICache>(), a);
        }
    }

    /// <summary>
    /// Clamps the requested slot, then moves the selector onto it. On the home map, moving right
    /// past the last drawn card jumps to the last slot (the custom one), and moving left from there
    /// returns to the last drawn card. With cardCount 1: from 0, index 1 becomes 2; from 2, index 1
    /// becomes 0. At the top level the custom slot cannot be reached. Elsewhere the index stops at
    /// the last drawn card.
    /// </summary>
    private void SetSelector(int index)
    {
        if (index < 0)
        {
            index = 0;
        }

        if (SingletonDataPool<DplPlayer>.Instance.isHomeMap)
        {
            if (index >= cardCount)
            {
                if (cardIndex > index)
                {
                    index = cardCount - 1;
                }
                else
                {
                    index = cards1.listTransform.Count - 1;
                }
            }
            if (selectLevel == maxLevel - 1 && index > cardCount - 1)
            {
                index = cardCount - 1;
            }
        }
        else
        {
            if (index > cardCount - 1)
            {
                index = cardCount - 1;
            }
        }
        cardIndex = index;
        animDelta = 0;
        // Made the slot's last child so it draws on top of the card, and centred on it.
        selector.SetParent(cards1.listTransform[index]);
        selector.SetSiblingIndex(cards1.listTransform[index].childCount);
        selector.anchoredPosition = Vector3.zero;
        FlushTips();
    }

    /// <summary>
    /// Fills levels with the row's existing children and instantiates the template for any missing
    /// ones, numbering them 1..maxLevel. The starting level is the saved bt_select_level when
    /// non-zero. Otherwise it is the highest unlocked level, capped at 6 so the top level is never
    /// chosen by default.
    /// </summary>
    private void InitLevels()
    {
        levels = new UICache[maxLevel];
        var ui = uiCache.listGameObject[1].GetComponent<UICache>();
        pointer = ui.listGameObject[1].transform as RectTransform;
        for (int i = 0; i < maxLevel; i++)
        {
            if (i >= ui.listTransform[0].childCount)
            {
                levels[i] = Object.Instantiate(ui.listGameObject[0], ui.listTransform[0]).GetComponent<UICache>();
            }
            else
            {
                levels[i] = ui.listTransform[0].GetChild(i).GetComponent<UICache>();
            }
            SetLevel(i);
        }

        var data = SingletonDataPool<DplPlayer>.Instance;
        var level = data.BT_GetLevel() - 1;
        if (level > 6)
        {
            level = 6;
        }

        SelectLevel(data.bt_select_level == 0 ? level : data.bt_select_level , true);

        SetLevelsState();
    }

    /// <summary>
    /// The level row is shown only on the home map.
    /// </summary>
    private void SetLevelsState()
    {
        uiCache.listGameObject[1].SetActive(SingletonDataPool<DplPlayer>.Instance.isHomeMap);
    }

    /// <summary>
    /// Stretches the progress bar to the x position of the highest unlocked level entry, scaled by
    /// fadeDelta so it grows during the open animation. It does nothing until levels exist or when
    /// the unlocked level lies beyond the row, for example BT_GetLevel 9 gives index 8 with eight
    /// entries.
    /// </summary>
    private void SetLevelProgress()
    {
        if (levels == null)
        {
            return;
        }
        if (SingletonDataPool<DplPlayer>.Instance.BT_GetLevel() - 1 >= levels.Length)
        {
            return;
        }
        var ui = uiCache.listGameObject[1].GetComponent<UICache>();
        var y = ((RectTransform) ui.listTransform[1]).sizeDelta.y;
        var x = ((RectTransform) levels[SingletonDataPool<DplPlayer>.Instance.BT_GetLevel() - 1].transform).anchoredPosition.x;
        ((RectTransform) ui.listTransform[1]).sizeDelta = new Vector2(x * fadeDelta, y);
    }

    /// <summary>
    /// Level entries show 1-based numbers.
    /// </summary>
    private void SetLevel(int i)
    {
        BT_LevelControl.SetLevel(levels[i], i+1);
    }

    /// <summary>
    /// The top level uses a single fixed card id in place of the random draw, then replays the open
    /// animation.
    /// </summary>
    void ChangeMaxLevel()
    {
        cards[0] = 71;
        cards[1] = -1;
        InitCard();
        OnReappear();
    }

    /// <summary>
    /// Draws random cards again when leaving the top level, then replays the open animation.
    /// </summary>
    void ResumeNormalLevel()
    {
        InitCardData();
        InitCard();
        OnReappear();
    }

    /// <summary>
    /// Accepts only indices below both the unlocked level count and maxLevel, and only on the home
    /// map while the card list is closed. Out-of-range requests show a min or max notice instead.
    /// init suppresses the change notice for the initial pick.
    /// </summary>
    private void SelectLevel(int i, bool init = false)
    {
        if (UIManager.Instance.IsOpenUI<BlackTreeCardsUI>())
        {
            return;
        }
        if (!SingletonDataPool<DplPlayer>.Instance.isHomeMap)
        {
            return;
        }
        if (i < 0)
        {
            SysInfoUI.OpenWith(T.t("black_tree_select_card_difficulty_min"));
            return;
        }
        if (i >= SingletonDataPool<DplPlayer>.Instance.BT_GetLevel() || i >= maxLevel)
        {
            SysInfoUI.OpenWith(T.t("black_tree_select_card_difficulty_max"));
            return;
        }
        if (!init)
        {
            SysInfoUI.OpenWith(T.t("black_tree_select_card_difficulty_change_tips"));
        }

        levels[selectLevel].listImage[3].gameObject.SetActive(false);
        // isMax is true when the top level is left downward or picked again. Going 7 to 6 redraws
        // random cards, picking 7 again reloads the fixed card, and 5 to 6 changes no cards.
        bool isMax = selectLevel >= i && selectLevel == maxLevel - 1;
        selectLevel = i;
        if (selectLevel >= maxLevel - 1)
        {
            ChangeMaxLevel();
        }
        else if(selectLevel < maxLevel - 1 && isMax)
        {
            ResumeNormalLevel();
        }

        levels[i].listGameObject[0].SetActive(true);
        // Stores the chosen index as the player's difficulty.
        SingletonDataPool<DplPlayer>.Instance.bt_difficulty = selectLevel;
        SetPointer();
        FlushTips();
    }

    /// <summary>
    /// The pointer sits 50 units above the selected level entry.
    /// </summary>
    private void SetPointer()
    {
        pointer.SetParent(levels[selectLevel].transform);
        pointer.anchoredPosition = new Vector2(0, 50);
    }
    
    private void LockCards()
    {

    }

    /// <summary>
    /// False when the custom slot is selected; otherwise true only in demo builds when the selected
    /// card's map belongs to a theme above 2.
    /// </summary>
    private bool DEMO_IsGoHome()
    {
        if (cardIndex >= cards.Length)
        {
            return false;
        }
        return Global.IS_DEMO && DplPlayer.GetThemeByMapID(SingletonDataPool<DplPlayer>.Instance.GetBTCardMap(cards[cardIndex])) > 2;
    }
}
