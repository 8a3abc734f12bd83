/*
 * Shows the player's black tree cards grouped by theme, in a full-screen panel. The cards can be
 * browsed, inspected, picked as a starting card or picked for crafting. One of three static
 * openers sets the mode (`state`) and the theme, then OnReappear rebuilds themeCards from player
 * data. SetTheme then lays out either a one-row carousel (cards1) or a two-row grid (cards2).
 * Keyboard, gamepad and pointer input all end in HandlePress, which moves the selector, switches
 * theme or layout, or opens a details sub-panel. Tick blinks the selector and slides the cards,
 * and OnClose drops the controller glyphs registered on open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Selection is tracked twice: `index` is the card's position within the theme and is what
/// GetSelectCard reads, while `selectIndex` is the slot transform the selector image is parented
/// to; SetSelector and its callers keep the two in step.
/// </summary>
public class BlackTreeCardsUI : UI.UIScene
{
    public override string PrefabPath => "ui/panel/soul_tree/black_tree_cards_ui.prefab";
    public override UI.SceneGroup Group => UI.SceneGroup.FIRST;

    public override bool isFullScreen => true;

    /// <summary>
    /// Fade progress, clamped to 0..1 by DoFade; setting it to 1 makes the next DoFade call report
    /// completion at once.
    /// </summary>
    private float fadeDelta;

    private UICache cards1;
    private UICache cards2;
    private float card2Width;

    private int cards1Count = 4;
    private int cards2Count = 6;

    /// <summary>
    /// Horizontal distance between grid columns, set by InitThemeCards2 as card2Width divided by
    /// the columns per row; Tick uses it to place grid slots.
    /// </summary>
    private float cardUnitPosX;

    /// <summary>
    /// Layout in use: 0 drives the cards1 carousel and 1 the cards2 grid. OnUIResLoaded starts in
    /// 1, and V toggles it.
    /// </summary>
    private int cardsState; //0 竖 1横

    /// <summary>
    /// In layout 0 this equals the card's echoIndex - 1; in layout 1 an even value is an upper-row
    /// cell and an odd value a lower-row cell.
    /// </summary>
    private int index;
    private float animDelta;
    /// <summary>
    /// Phase offset that makes the blink curve start at its peak when animDelta is reset.
    /// </summary>
    float halfPI = Mathf.PI / 2f;

    private RectTransform selector;
    /// <summary>
    /// Blink frequency multiplier; at 1 the selector alpha completes one cycle every two seconds.
    /// </summary>
    private int selectAniSpeed = 1;

    public int cardTheme;

    BlackTreeCardDeltailsUI cardDeltails;
    /// <summary>
    /// Set only by the three openers; it picks what Space does and which sub-panel blocks
    /// navigation.
    /// </summary>
    int state; //0 到达点卡片 1选择初始卡片 2卡片置换

    private UICache keyboardCache;

    /// <summary>
    /// Id of the card tied to the theme's first map; the row layout expects the theme's card ids to
    /// run consecutively from here.
    /// </summary>
    int firstCardID;

    /// <summary>
    /// Created on the first Space press in state 1 and reused afterwards, so it is null until then
    /// and every check on it is null-guarded.
    /// </summary>
    BlackTreeCardSelectDeltailsUI _selectDeltailsUI;
    bool moveTheme;
    /// <summary>
    /// True when the requested theme number was larger than the previous one, computed before
    /// wrap-around, so E on the last theme still slides cards in from the right.
    /// </summary>
    bool moveThemeRight = true;
    float moveThemePro;
    /// <summary>
    /// Caches the two layout containers, the grid width and the selector, and builds the card
    /// details sub-panel once, hidden, under the scene root. Layout building reads these fields, so
    /// this has to have run first.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        cardsState = 1;
        cards1 = uiCache.listGameObject[1].GetComponent<UICache>();
        cards2 = uiCache.listGameObject[2].GetComponent<UICache>();
        card2Width = uiCache.listGameObject[2].GetComponent<RectTransform>().sizeDelta.x;

        selector = uiCache.listImage[0].rectTransform;

        cardDeltails = new BlackTreeCardDeltailsUI();
        AddSubUI(cardDeltails, _rootTransform);
        cardDeltails.isShow = false;
    }

    /// <summary>
    /// Labels the five bottom hint buttons; OnPointerUp identifies clicks by the same positions in
    /// keyboardCache.listGameObject.
    /// </summary>
    public override void InitLanguage()
    {
        keyboardCache = uiCache.listGameObject[3].GetComponent<UICache>();
        keyboardCache.listText[0].text = T.t("details");
        keyboardCache.listText[1].text = T.t("choose");
        keyboardCache.listText[2].text = T.t("black_tree_card_switch");
        keyboardCache.listText[3].text = T.t("black_tree_card_switch_type");
        keyboardCache.listText[4].text = T.t("back");
    }
    /// <summary>
    /// Registers keyboard and gamepad glyphs for the hint buttons under the scene root's name, the
    /// same key OnClose uses to unregister them all.
    /// </summary>
    void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Open", keyboardCache.listImage[0], "space", "gp_buttonSouth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", keyboardCache.listImage[1], "u_r", "gp_dpad_up", "gp_dpad_right");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "ChangeTheme", keyboardCache.listImage[2], $"{T.t("kb_q")}/{T.t("kb_e")}", "gp_leftShoulder", "gp_rightShoulder");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Change", keyboardCache.listImage[3], "kb_v", "gp_leftTrigger");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Close", keyboardCache.listImage[4], "kb_esc", "gp_buttonEast");
    }
    /// <summary>
    /// Browse mode (state 0) on theme 1; state and theme are assigned before OnReappear so the
    /// rebuild uses them.
    /// </summary>
    public static void Open()
    {
        var ui = UI.UIManager.Instance.FindOrOpenScene<BlackTreeCardsUI>();
        ui.state = 0;
        ui.cardTheme = 1;
        ui.OnReappear();
        ui.InitController();
    }

    /// <summary>
    /// Starting-card selection mode (state 1); an out-of-range theme is wrapped by SetTheme during
    /// the rebuild.
    /// </summary>
    public static void OpenSelect(int theme = 1)
    {
        var ui = UI.UIManager.Instance.FindOrOpenScene<BlackTreeCardsUI>();
        ui.state = 1;
        ui.cardTheme = theme;
        ui.OnReappear();
        ui.InitController();
    }

    /// <summary>
    /// Craft mode (state 2): Space first shows a card's details, and a second Space confirms that
    /// card as the craft choice.
    /// </summary>
    public static void OpenSelectCraft()
    {
        var ui = UI.UIManager.Instance.FindOrOpenScene<BlackTreeCardsUI>();
        ui.state = 2;
        ui.cardTheme = 1;
        ui.OnReappear();
        ui.InitController();
    }


    /// <summary>
    /// Resets the selection and rebuilds themeCards from the player's current cards before laying
    /// out the theme, so each opening reflects current data.
    /// </summary>
    protected override void OnReappear()
    {
        index = 0;
        uiCache.listTransform[2].gameObject.SetActive(true);
        SetCardState();
        InitCards();
    }

    /// <summary>
    /// Keeps the hint bar in step with the open sub-panel. In state 1, while the select panel is
    /// open, the first hint shows the transport label and hints 1 to 3 hide. In state 0, while
    /// details are open, every hint except back hides. State 2 leaves the bar unchanged.
    /// </summary>
    void ChangeBottomButtonState()
    {
        if (state == 1)
        {
            var show = _selectDeltailsUI != null && _selectDeltailsUI.isShow;
            keyboardCache.listText[0].text = T.t(show ? "transport" : "details");
            keyboardCache.listGameObject[1].SetActive(!show);
            keyboardCache.listGameObject[2].SetActive(!show);
            keyboardCache.listGameObject[3].SetActive(!show);

        }
        else if (state == 0)
        {
            var show = cardDeltails != null && cardDeltails.isShow;
            keyboardCache.listGameObject[0].SetActive(!show);
            keyboardCache.listGameObject[1].SetActive(!show);
            keyboardCache.listGameObject[2].SetActive(!show);
            keyboardCache.listGameObject[3].SetActive(!show);
        }
    }


    protected override void InitFade(UI.FadeState state)
    {
    }

    /// <summary>
    /// Advances by six times the frame delta and clamps at 1, so a fade starting from 0 completes
    /// in about a sixth of a second.
    /// </summary>
    protected override bool DoFade(UI.FadeState state, float delta)
    {
        fadeDelta += delta * 6;
        fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
        return fadeDelta >= 1;
    }

    /// <summary>
    /// Turns pointer releases into the same actions as keys. Hint buttons are handled first. Next,
    /// a click on an open sub-panel's mask closes that panel. Otherwise a card-slot click moves the
    /// selector, a click on the selector confirms, and the arrow images page the row.
    /// </summary>
    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        var pointerEnter = eventData.pointerEnter;
        // IndexOf yields -1 for anything that is not a hint button; that value, and button 1, fall
        // through to the panel and card handling below.
        switch (keyboardCache.listGameObject.IndexOf(pointerEnter))
        {
            case 0:
                var selectShown = _selectDeltailsUI?.isShow == true;
                HandlePress(KeyCode.Space);
                // Only a select panel that was already open before this click receives the press.
                if (selectShown && _selectDeltailsUI?.isShow == true)
                {
                    _selectDeltailsUI.HandleInput(KeyCode.Space);
                }
                break;
            // The theme button only steps forward, wrapping through SetTheme; unlike the E key it
            // plays no page sound.
            case 2:
                if (!CanNotMoveSelector())
                {
                    SetTheme(cardTheme + 1);
                }
                break;
            case 3:
                HandlePress(KeyCode.V);
                break;
            // Back closes the details panel first, then the select panel, and only then the scene;
            // the early returns keep the mask and card checks below from acting on the same click.
            case 4:

                if (cardDeltails.isShow)
                {
                    cardDeltails.isShow = false;
                    ChangeBottomButtonState();
                    return;
                }
                if (_selectDeltailsUI?.isShow == true)
                {
                    _selectDeltailsUI.isShow = false;
                    ChangeBottomButtonState();
                    return;
                }
                HandlePress(KeyCode.Escape);
                return;
        }

        // Only a click on the panel's Mask closes it, so clicks elsewhere inside the open panel do
        // nothing here.
        if (_selectDeltailsUI?.isShow == true)
        {
            if (pointerEnter== _selectDeltailsUI.Mask())
            {
                _selectDeltailsUI.HandleInput(KeyCode.Escape);
                ChangeBottomButtonState();
            }
        }
        else if (cardDeltails?.isShow == true)
        {
            if (pointerEnter == cardDeltails.Mask())
            {
                cardDeltails.HandleInput(KeyCode.Escape);
                ChangeBottomButtonState();
            }
        }
        else
        {
            if (cardsState == 0 && cards1.listTransform.Contains(pointerEnter.transform))
            {
                // The clicked slot's visual position minus the selected slot's position gives the
                // number of cards moved: selector at position 2 and click at position 4 adds 2 to
                // index. This relies on sibling order matching listTransform order.
                index += cards1Index.IndexOf(pointerEnter.transform.GetSiblingIndex()) - cards1Index.IndexOf(selectIndex);
                SetSelector(pointerEnter.transform.GetSiblingIndex());
                return;
            }
            if (cardsState == 1 && cards2.listTransform.Contains(pointerEnter.transform))
            {
                // SetSelector2 parents to slot index + 1, so subtracting 1 lands the selector on
                // the clicked slot, and SetSelector leaves index at sibling - 2.
                SetSelector(pointerEnter.transform.GetSiblingIndex() - 1);
                return;
            }

            // The selector is parented on top of the selected card, so clicking that card hits the
            // selector and acts as a Space confirm.
            if (pointerEnter == selector.gameObject)
            {
                HandlePress(KeyCode.Space);
                return;
            }

            // The grid has no page arrows; they are active only in the row layout.
            if (cardsState == 1)
            {
                return;
            }
            if (pointerEnter == uiCache.listTransform[1].gameObject)
            {
                HandlePress(KeyCode.RightArrow);
                return;
            }
            if (pointerEnter == uiCache.listTransform[0].gameObject)
            {
                HandlePress(KeyCode.LeftArrow);
            }
        }

    }
    /// <summary>
    /// True while the current mode's sub-panel is open; it freezes navigation, theme and layout
    /// changes underneath. State 2 checks the details panel because craft confirmation happens
    /// there.
    /// </summary>
    private bool CanNotMoveSelector()
    {
        return (state == 0 && cardDeltails.isShow) || (state == 1 && _selectDeltailsUI != null && _selectDeltailsUI.isShow) || (state == 2 && cardDeltails.isShow);
    }
    /// <summary>
    /// Central input handler, also reached from pointer clicks. Arrows, Q, E and V are ignored
    /// while CanNotMoveSelector holds; Escape and Space are never blocked by it.
    /// </summary>
    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.LeftArrow:
                {
                    if (CanNotMoveSelector())
                    {
                        return;
                    }

                    AudioUtil.PlayClick();
                    if (cardsState == 1)
                    {
                        // In the grid, selectIndex 1 and 2 form the first column (upper and
                        // lower), so stepping a column left needs selectIndex above 2; SetSelector
                        // then recomputes index from selectIndex.
                        if (selectIndex - 2>0)
                        {
                            index -= 2;
                            SetSelector(selectIndex-2);
                        }
                    }
                    else if (cardsState == 0)
                    {
                        MoveCards(false);
                    }
                    break;
                }
            case KeyCode.RightArrow:
                {
                    if (CanNotMoveSelector())
                    {
                        return;
                    }
                    AudioUtil.PlayClick();
                    if (cardsState == 1)
                    {
                        // The target selectIndex may be at most the slot count minus 4; with 16
                        // slots the right-most reachable selectIndex is 12, the lower cell in slot
                        // 13.
                        if (selectIndex + 2 <= cards2Index.Count-4 && (selectIndex % 2 != 1 || selectIndex + 2 <= cards2Index.Count - 3))
                        {
                            SetSelector(selectIndex + 2);
                        }
                    }
                    else if (cardsState == 0)
                    {
                        MoveCards(true);
                    }
                    break;
                }
            case KeyCode.UpArrow:
                {
                    if (CanNotMoveSelector())
                    {
                        return;
                    }
                    AudioUtil.PlayClick();
                    if (cardsState == 1)
                    {
                        AudioUtil.PlayClick();
                        // Upper-row slots have an odd selectIndex and lower-row slots an even one
                        // (slot = selectIndex + 1, rows alternate from slot 2), so Up only moves
                        // from an even value to the odd one just before it.
                        if ((selectIndex - 1) % 2 != 0)
                        {
                            SetSelector(selectIndex - 1);
                        }
                    }
                    break;
                }
            case KeyCode.DownArrow:
                {
                    if (CanNotMoveSelector())
                    {
                        return;
                    }
                    AudioUtil.PlayClick();
                    if (cardsState == 1)
                    {
                        AudioUtil.PlayClick();
                        // Mirror of Up: only an odd (upper-row) selectIndex moves to the even
                        // lower-row value after it.
                        if ((selectIndex + 1) % 2 != 1)
                        {
                            SetSelector(selectIndex + 1);
                        }
                    }
                    break;
                }
            case KeyCode.Q:
                {
                    if (CanNotMoveSelector())
                    {
                        return;
                    }
                    AudioUtil.PlayPageTurning();
                    SetTheme(cardTheme - 1);
                    break;
                }
            case KeyCode.E:
                {
                    if (CanNotMoveSelector())
                    {
                        return;
                    }
                    AudioUtil.PlayPageTurning();
                    SetTheme(cardTheme + 1);
                    break;
                }
            // Closes the innermost open sub-panel, and closes the scene only when none is open.
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                if (cardDeltails.isShow)
                {
                    cardDeltails.isShow = false;
                    ChangeBottomButtonState();
                }
                else if (_selectDeltailsUI?.isShow == true)
                {
                    _selectDeltailsUI.isShow = false;
                    ChangeBottomButtonState();
                }
                else
                {
                    Close();
                }
                break;

            case KeyCode.Space:
                {
                    AudioUtil.PlayClick();
                    // Every mode needs a card under the selector; if GetSelectCard returns null,
                    // Space does nothing beyond the click sound.
                    var card = GetSelectCard();
                    if (card == null)
                    {
                        break;
                    }
                    switch (state)
                    {
                        // 展板
                        case 0:
                            {
                                if (cardDeltails.isShow)
                                {
                                    break;
                                }
                                cardDeltails.SetCard(card.id);
                                cardDeltails.isShow = true;
                                // A later sibling position makes the panel render over the card
                                // slots that come before it under the same parent.
                                cardDeltails.rootTransform.SetSiblingIndex(8);
                                ChangeBottomButtonState();
                                fadeState = UI.FadeState.ShowBag;
                                break;
                            }
                        //初始选择
                        case 1:
                            {
                                if (cardDeltails.isShow)
                                {
                                    break;
                                }
                                // Cards flagged by CheckBanCard cannot be chosen as the starting
                                // card; a lock message is shown instead.
                                if (SingletonDataPool<DplPlayer>.Instance.CheckBanCard(card.id))
                                {
                                    SysInfoUI.OpenWith(T.t("difficulty_lock"));
                                    break;
                                }

                                // The select panel is built lazily on first use and attached under
                                // the scene root; later presses reuse it.
                                if (_selectDeltailsUI == null)
                                {
                                    _selectDeltailsUI ??= new BlackTreeCardSelectDeltailsUI();
                                    AddSubUI(_selectDeltailsUI, _rootTransform);
                                }
                                if (_selectDeltailsUI.isShow)
                                {
                                    break;
                                }
                                _selectDeltailsUI.SetCardID(card.id);
                                _selectDeltailsUI.ShowEvents(true);
                                _selectDeltailsUI.isCustom = true;
                                _selectDeltailsUI.isShow = true;
                                _selectDeltailsUI.rootTransform.SetSiblingIndex(8);
                                ChangeBottomButtonState();

                                // With fadeDelta already at 1, DoFade reports completion on its
                                // first call, so the select panel appears without a fade delay.
                                fadeDelta = 1;
                                fadeState = UI.FadeState.ShowBag;
                                break;
                            }
                        //卡片置换
                        case 2:
                            {
                                // Second press in craft mode, with this card's details already
                                // showing, confirms: the scene closes, the card is stored as the
                                // craft choice and the craft screen resumes.
                                if (cardDeltails.isShow)
                                {
                                    Close();
                                    SingletonDataPool<DplPlayer>.Instance.SetCraft(card.id);
                                    BlackTreeCardCraftUI.Resume();
                                }
                                else
                                {
                                    cardDeltails.SetCard(card.id);
                                    cardDeltails.isShow = true;
                                    cardDeltails.rootTransform.SetSiblingIndex(7);
                                    ChangeBottomButtonState();
                                    fadeState = UI.FadeState.ShowBag;
                                }
                                break;
                            }
                    }
                    break;
                }
            case KeyCode.V:
                {
                    if (CanNotMoveSelector())
                    {
                        return;
                    }
                    AudioUtil.PlayClick();
                    // Switches between row and grid layout while keeping the same theme.
                    ChangeCardState();
                    break;
                }
        }
    }

    /// <summary>
    /// Maps index to a card config. In the row layout it searches the theme list by echoIndex - 1
    /// and gives null when no card sits there. In the grid it reads the id that InitThemeCards2
    /// recorded for the cell: index 5 is odd, so it reads cards2DownList[2].
    /// </summary>
    Cfgblack_tree_card GetSelectCard()
    {
        Cfgblack_tree_card card = null;
        switch (cardsState)
        {
            case 0:
                card = themeCards[cardTheme].Find(x => x.echoIndex - 1 == index);
                break;
            case 1:
                if (index % 2 == 0)
                    card = Cfgblack_tree_card.Get(cards2UpList[index / 2]);
                else
                    card = Cfgblack_tree_card.Get(cards2DownList[(index - 1) / 2]);
                break;
        }
        return card;
    }

    private void MoveCards(bool right)
    {
        switch (cardsState)
        {
            case 0: MoveCards1(right); break;
            case 1: MoveCards2(right); break;
        }
    }

    /// <summary>
    /// Toggles the layout, swaps the visible container and rebuilds the current theme in the new
    /// layout. Because the theme number is unchanged, moveThemeRight becomes false and the cards
    /// slide in from the left.
    /// </summary>
    void ChangeCardState()
    {
        cardsState = cardsState == 0 ? 1 : 0;
        SetCardState();
        SetTheme(cardTheme);
    }

    void SetCardState()
    {
        cards1.gameObject.SetActive(cardsState == 0);
        cards2.gameObject.SetActive(cardsState == 1);
    }

    /// <summary>
    /// Runs every frame: blinks the selector, then advances the carousel step (moveAnim) and the
    /// theme slide-in (moveTheme). Both animations step moveAnimPro by a fixed 0.03 per frame
    /// rather than by delta, so their length depends on frame rate.
    /// </summary>
    protected override void Tick(float delta)
    {
        base.Tick(delta);
        animDelta += delta;
        // Sin shifted by half a pi starts at its top: c is 1.5 right after SetSelector resets
        // animDelta, drops to -0.5 one second later at speed 1 and is back after two.
        var c = Mathf.Sin(animDelta * Mathf.PI * selectAniSpeed + halfPI) + 0.5f;
        uiCache.listImage[0].color = new Color(1, 1, 1, c);

        if (moveAnim)
        {
            if (cardsState == 0)
            {
                for (int i = 0; i < cards1Index.Count; i++)
                {
                    int j = cards1Index[i];
                    var rect = cards1.listTransform[j].GetComponent<RectTransform>();

                    // Lerping from the current position with a growing factor eases each slot
                    // toward visual position i; position 0 targets x = -382, one card width of 419
                    // left of the first visible card at 37.
                    rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, new Vector2(37 + (i - 1) * 419, 0), moveAnimPro);
                }
            }
            else if (cardsState == 1)
            {
                for (int i = 0; i < cards2Index.Count; i++)
                {
                    int j = cards2Index[i];
                    var rect = cards2.listTransform[j].GetComponent<RectTransform>();
                    var f = i % 2 == 0 ? -660 : -218;

                    rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, new Vector2(38 + (i - 1) * cardUnitPosX, f), moveAnimPro);
                }
            }

            // At 0.03 per frame the step ends after about 34 frames, after which MoveCards1
            // accepts the next move.
            moveAnimPro += 0.03f;
            if (moveAnimPro > 1)
            {
                moveAnim = false;
                moveAnimPro = 0;
            }
        }
        if (moveTheme)
        {
            if (cardsState == 0)
            {
                //第一张和最后一张卡牌：忽略主题切换
                for (int i = 1; i < cards1Index.Count - 1; i++)
                {
                    var index = i;
                    if (moveThemeRight)
                    {
                        // When the slide comes from the right, the loop walks from the far end, so
                        // the slot nearest the incoming side gets the smallest divisor i and
                        // arrives first.
                        index = cards1Index.Count - 1 - i;
                    }
                    int j = cards1Index[index];
                    var rect = cards1.listTransform[j].GetComponent<RectTransform>();

                    // Dividing by i staggers the slide: with moveAnimPro at 0.6, the first
                    // processed slot lerps by 0.6 per frame and the third by 0.2.
                    rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, new Vector2(37 + (index - 1) * 419, 0), moveAnimPro / i);
                }
            }
            else if (cardsState == 1)
            {
                //每行前2张和最后2张卡牌：忽略主题切换
                for (int i = 2; i < cards2Index.Count - 2; i++)
                {
                    var index = i;
                    if (moveThemeRight)
                    {
                        index = cards2Index.Count - i - 1;
                    }
                    int j = cards2Index[index];
                    var rect = cards2.listTransform[j].GetComponent<RectTransform>();
                    var f = index % 2 == 0 ? -218 : -660;
                    // Targets column index / 2 shifted left by one column; index 4 goes to x = 38
                    // + cardUnitPosX. Even positions use y -218, the upper row's height in
                    // InitThemeCards2.
                    var x = index / 2 * cardUnitPosX;

                    rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, new Vector2(38 + x - cardUnitPosX, f), moveAnimPro / i);
                }
            }
            moveAnimPro += 0.03f;
            if (cardsState == 0)
            {
                // The theme slide runs longer than a carousel step, to 1 + 0.03 per slot, giving
                // the staggered slots extra frames.
                if (moveAnimPro > 1 + cards1Index.Count * 0.03f)
                {
                    moveAnim = false;
                    moveAnimPro = 0;
                }
            }
            else if (cardsState == 1)
            {
                if (moveAnimPro > 1 + cards2Index.Count * 0.03f)
                {
                    moveAnim = false;
                    moveAnimPro = 0;
                }
            }
        }
    }


    /// <summary>
    /// Regroups the cards before laying out, since SetTheme reads themeCards for both the theme
    /// bounds and the card lists.
    /// </summary>
    private void InitCards()
    {
        InitCardCfg();
        SetTheme(cardTheme);
    }

    /// <summary>
    /// Wraps the requested theme into 1..largest displayed theme id (0 goes to the largest, one
    /// past it to 1). It then rebuilds the active layout with cards placed off to the side,
    /// restores the selector and starts the slide-in. Max throws if no theme is displayed.
    /// </summary>
    void SetTheme(int theme = 1)
    {
        var maxTheme = themeCards.Keys.ToArray().Max();
        moveThemeRight = cardTheme < theme;
        if (theme < 1)
        {
            theme = maxTheme;
        }
        if (theme > maxTheme)
        {
            theme = 1;
        }
        cardTheme = theme;
        // Resolved for the wrapped theme before InitThemeCards1 runs, since that method compares
        // card ids against it.
        firstCardID = SingletonDataPool<DplPlayer>.Instance.GetBTCardByMap(SingletonDataPool<DplPlayer>.Instance.GetThemeFirstMap(cardTheme));

        index = 0;
        uiCache.listText[0].text = T.t(Cfgtheme.Get(cardTheme).name);
        var cs = themeCards[cardTheme];
        switch (cardsState)
        {
            case 0: InitThemeCards1(cs); break;
            case 1: InitThemeCards2(cs); break;
        }
        // Restores the player's last selected slot. A stored 0 counts as no record and maps to
        // slot 1, which is the first card slot in either layout.
        SetSelector(SingletonDataPool<DplPlayer>.Instance.bt_last_select_index == 0 ? 1 : SingletonDataPool<DplPlayer>.Instance.bt_last_select_index);

        uiCache.listTransform[0].gameObject.SetActive(cardsState == 0);
        uiCache.listTransform[1].gameObject.SetActive(cardsState == 0);
        moveTheme = true;
    }

    List<int> cards1Index;
    int cardsWindowMin;
    int cardsWIndowMax;
    public int selectIndex;

    /// <summary>
    /// Resets the row to its first window. Slot 0 stays at x -379 as the hidden left spare. The
    /// other slots start at ±1800 on the incoming side for the slide-in, and cards1Index restarts
    /// as 0..count-1.
    /// </summary>
    private void InitThemeCards1(List<Cfgblack_tree_card> cards)
    {
        int count = cards1.listTransform.Count;
        cards1Index = new List<int>(count);
        cardsWindowMin = 0;
        // The window covers index 0 to count - 3; with six slots, index 0..3 appear in slots 1..4
        // and slot 5 is the spare at the right end.
        cardsWIndowMax = count - 3;
        cardCount = cards.Count;

        int cardIndex = 0;
        for (int i = 0; i < count; i++)
        {
            var tran = cards1.listTransform[i];

            tran.GetComponent<RectTransform>().anchoredPosition = new Vector2(-379 + i * 419, 0);
            if (i > 0)
            {
                if (moveThemeRight)
                {
                    tran.GetComponent<RectTransform>().anchoredPosition = new Vector2(1800 + (i - 1) * 419, 0);
                }
                else
                {
                    tran.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1800 - (i - 1) * 419, 0);
                }
                var cache = tran.GetComponent<UICache>();

                // Slot i shows a card only if the next unplaced card in the id-sorted list has id
                // firstCardID + i - 1 and lies in the window. For example, with firstCardID 100
                // and ids 100, 101 and 103, slot 3 expects 102 and is locked, while slot 4 shows
                // 103.
                if (cardIndex < cards.Count && cards[cardIndex].id == firstCardID + i - 1
                     && cards[cardIndex].id >= firstCardID + cardsWindowMin
                     && cards[cardIndex].id <= firstCardID + cardsWIndowMax)
                {
                    FlashCardData(cache, cards[cardIndex]);
                    cardIndex++;
                }
                else
                {
                    InitCard(cache);
                }
            }
            cards1Index.Add(i);
        }
    }

    int[] cards2UpList;
    int[] cards2DownList;

    List<int> cards2Index;
    /// <summary>
    /// Lays out the grid. Slots 0 and 1 stay empty, and from slot 2 on, even slots form the upper
    /// row and odd slots the lower row. Each cell's card id is recorded in cards2UpList or
    /// cards2DownList for GetSelectCard.
    /// </summary>
    private void InitThemeCards2(List<Cfgblack_tree_card> cards)
    {
        int count = cards2.listTransform.Count;
        cards2Index = new List<int>(count);
        cardsWindowMin = 0;
        cardsWIndowMax = count;
        cardCount = cards.Count;
        cards2UpList = new int[7];
        cards2DownList = new int[7];

        int upIndex = 0;
        int downIndex = 0;

        int cardIndex = 0;
        // Columns per row, count / 2 - 2 (6 with 16 slots); it offsets the lower row's echoIndex
        // and sets cardUnitPosX.
        int rowCout = count / 2 - 2;
        for (int i = 0; i < count; i++)
        {
            var tran = cards2.listTransform[i];
            var f = i % 2 == 0 ? -218 : -660;

            // A spacing of 282 per i / 2 puts slots 2 and 3 in the same column.
            var j = i / 2 * 282;

            tran.GetComponent<RectTransform>().anchoredPosition = new Vector2(-244 + j, f);

            if (i > 1)
            {
                if (moveThemeRight)
                {
                    // Slots start 1800 units out on the side the theme arrives from, less one
                    // column (2 × 141), and Tick's theme slide pulls them into place.
                    tran.GetComponent<RectTransform>().anchoredPosition = new Vector2(1800 + j - (2 * 141), f);
                }
                else
                {
                    tran.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1800 - j - (2 * 141), f);
                }
                var cache = tran.GetComponent<UICache>();

                Cfgblack_tree_card tmpCard;
                // Upper cells look up echoIndex 1, 2, …; lower cells look up the same count offset
                // by rowCout. A cell with no card records id 0.
                if ((i - 2) % 2 == 0)
                {
                    upIndex++;
                    tmpCard = cards.Find(x => x.echoIndex == upIndex);
                    cards2UpList[upIndex - 1] = tmpCard?.id ?? 0;
                }
                else
                {
                    downIndex++;
                    tmpCard = cards.Find(x => x.echoIndex == downIndex + rowCout);
                    cards2DownList[downIndex - 1] = tmpCard?.id ?? 0;
                }

                if (cardIndex < cards.Count && tmpCard != null)
                {
                    FlashCardData(cache, tmpCard);
                    cardIndex++;
                }
                else
                {
                    // Empty cells are told apart by GetThemeCardIDByIndex: -1 draws an empty card,
                    // and any other value draws a locked one.
                    var theme = SingletonDataPool<DplPlayer>.Instance.GetThemeCardIDByIndex(cardTheme, (i - 2) % 2 == 0 ? upIndex : downIndex + rowCout);
                    if (theme == -1)
                    {
                        BT_CardControl.NullCard(cache);
                    }
                    else
                    {
                        BT_CardControl.LockCard(cache);
                    }
                }
            }

            cards2Index.Add(i);
        }

        cardUnitPosX = card2Width / rowCout;
    }

    /// <summary>
    /// Groups the player's cards by theme, with one list per theme whose display_or_not is 1. Each
    /// card joins the theme of the first of its maps that exists and belongs to a listed theme, and
    /// each list is then sorted by ascending id. Cards with echoIndex 0, or with no map in a listed
    /// theme, are left out.
    /// </summary>
    private void InitCardCfg()
    {
        themeCards = new Dictionary<int, List<Cfgblack_tree_card>>();
        var cfgAll = Cfgtheme.GetAll();
        for (int i = 0; i < cfgAll.Length; i++)
        {
            var cfg = cfgAll[i];
            if (cfg.display_or_not == 1)
            {
                themeCards.TryAdd(cfg.id, new List<Cfgblack_tree_card>());
            }
        }
        foreach (var id in SingletonDataPool<DplPlayer>.Instance.GetBTCards())
        {
            var cfg = SingletonDataPool<DplPlayer>.Instance.GetBTCard(id);
            if(cfg.echoIndex == 0)
            {
                continue;
            }
            for (int i = 0; i < cfg.map.Length; i++)
            {
                var temp = Cfgmap.Get(cfg.map[i]);
                if (temp == null)
                {
                    Debug.LogError($"卡片配置了不存在的地图:{cfg.map}");
                    continue;
                }

                var th = temp.theme;
                if (themeCards.TryGetValue(th, out var cs))
                {
                    cs.Add(cfg);
                    // Stopping at the first match keeps each card in at most one theme even when
                    // its maps span several.
                    break;
                }
            }
        }
        foreach (var (th, cs) in themeCards)
        {
            themeCards[th].Sort((x1, x2) => x1.id - x2.id);
        }
    }

    void InitCard(UICache card)
    {
        BT_CardControl.LockCard(card);
    }

    Dictionary<int, List<Cfgblack_tree_card>> themeCards;
    /// <summary>
    /// Upper bound for index in the row layout: MoveCards1 clamps index to 0..9 and stops there
    /// without moving anything.
    /// </summary>
    int maxCardCount = 10;
    /// <summary>
    /// True while a carousel step is sliding; MoveCards1 ignores input until Tick clears it.
    /// </summary>
    bool moveAnim;
    /// <summary>
    /// Progress shared by both the carousel step and the theme slide, stepped by Tick.
    /// </summary>
    float moveAnimPro;

    private void MoveCards2(bool right)
    {
        if (moveAnim)
        {
            return;
        }
        if (right)
        {
            index++;
        }
        else
        {
            index--;
        }

        if (index >= maxCardCount)
        {
            index = maxCardCount - 1;
            return;
        }
        if (index < 0)
        {
            index = 0;
            return;
        }

        if (index < cardsWindowMin)
        {
            cardsWindowMin--;
            cardsWIndowMax--;
            var fromIndex = cards1Index[1];
            var card = GetSelectCard();

            var cd = cards1.listTransform[fromIndex].GetComponent<UICache>();
            if (card == null)
            {
                InitCard(cd);
            }
            else
            {
                FlashCardData(cd, card);
            }
            SetSelector(fromIndex);

            int ls = cards2Index[cards2Index.Count - 1];

            cards2Index.Remove(ls);
            cards2Index.Insert(0, ls);

            var fy = ls % 2 == 0 ? -660 : -218;

            cards2.listTransform[ls].GetComponent<RectTransform>().anchoredPosition = new Vector2(-382, fy);

            moveAnim = true;
            moveAnimPro = 0;
        }
        else if (index > cardsWIndowMax)
        {
            cardsWindowMin++;
            cardsWIndowMax++;
            var card = GetSelectCard();

            var fromIndex = cards2Index[cards2Index.Count - 2];
            var cd = cards1.listTransform[fromIndex].GetComponent<UICache>();
            if (card == null)
            {
                InitCard(cd);
            }
            else
            {
                FlashCardData(cd, card);
            }
            SetSelector(fromIndex);

            var targetDex = cards2Index.Count - 1;
            var sourceIndex = cards2Index[0];

            cards2Index.Remove(sourceIndex);
            cards2Index.Insert(targetDex, sourceIndex);

            var fy = sourceIndex % 2 == 0 ? -660 : -218;

            cards2.listTransform[sourceIndex].GetComponent<RectTransform>().anchoredPosition = new Vector2(38 + targetDex * 282, fy);

            moveAnim = true;
            moveAnimPro = 0;
        }
        else
        {
            SetSelector(right ? selectIndex + 1 : selectIndex - 1);
        }
    }
    /// <summary>
    /// Steps index one card left or right in the row layout. Inside the window the selector just
    /// moves to the neighbouring slot. At a window edge the window shifts by one, and the spare
    /// slot on that side is filled with the new card and selected. cards1Index is then rotated so
    /// Tick slides every slot one position over.
    /// </summary>
    private void MoveCards1(bool right)
    {
        if (moveAnim)
        {
            return;
        }
        if (right)
        {
            index++;
        }
        else
        {
            index--;
        }

        if (index >= maxCardCount)
        {
            index = maxCardCount - 1;
            return;
        }
        if (index < 0)
        {
            index = 0;
            return;
        }

        // Scrolling left: the slot at visual position 0, the hidden left spare, receives the card
        // at the new cardsWindowMin. The last slot then wraps to the front at x -382, position 0's
        // spot, as the new spare.
        if (index < cardsWindowMin)
        {
            cardsWindowMin--;
            cardsWIndowMax--;
            var fromIndex = cards1Index[0];
            var targetCard = themeCards[cardTheme].Find(x => x.echoIndex - 1 == cardsWindowMin);
            var card = cards1.listTransform[fromIndex].GetComponent<UICache>();
            if (targetCard == null)
            {
                InitCard(card);
            }
            else
            {
                FlashCardData(card, targetCard);
            }
            SetSelector(fromIndex);

            int ls = cards1Index[cards1Index.Count - 1];
            cards1Index.Remove(ls);
            cards1Index.Insert(0, ls);
            cards1.listTransform[ls].GetComponent<RectTransform>().anchoredPosition = new Vector2(-382, 0);

            moveAnim = true;
            moveAnimPro = 0;
        }
        else if (index > cardsWIndowMax)
        {
            cardsWindowMin++;
            cardsWIndowMax++;
            var targetCard = themeCards[cardTheme].Find(x => x.echoIndex - 1 == cardsWIndowMax);
            var fromIndex = cards1Index[cards1Index.Count - 1];
            var card = cards1.listTransform[fromIndex].GetComponent<UICache>();
            if (targetCard == null)
            {
                InitCard(card);
            }
            else
            {
                FlashCardData(card, targetCard);
            }
            SetSelector(fromIndex);
            var targetDex = cards1Index.Count - 1;
            var sourceIndex = cards1Index[0];
            cards1Index.Remove(sourceIndex);
            cards1Index.Insert(targetDex, sourceIndex);
            cards1.listTransform[sourceIndex].GetComponent<RectTransform>().anchoredPosition = new Vector2(37 + targetDex * 419, 0);

            moveAnim = true;
            moveAnimPro = 0;
        }
        else
        {
            // Rotation keeps the slots' cyclic order, so the visual neighbour of slot s is slot s
            // ± 1 as wrapped by SetSelector1.
            SetSelector(right ? selectIndex + 1 : selectIndex - 1);
        }
    }

    /// <summary>
    /// Records the slot as selectIndex and parents the selector image to it, then recentres the
    /// selector on its new parent and restarts the blink. In the grid it also derives index as
    /// selectIndex - 1; in the row layout the callers adjust index themselves.
    /// </summary>
    private void SetSelector(int index)
    {
        selectIndex = index;
        switch (cardsState)
        {
            case 0: SetSelector1(index); break;
            case 1: SetSelector2(index); this.index = selectIndex - 1; break;
        }
        animDelta = 0;
        selector.anchoredPosition = Vector2.zero;
        selector.localScale = Vector3.one;
    }

    private void SetSelector1(int index)
    {
        // Out-of-range slots wrap: -1 becomes the last slot and count becomes slot 0, matching the
        // rotation in MoveCards1.
        if (index < 0)
        {
            index = cards1Index.Count + index;
        }
        if (index >= cards1Index.Count)
        {
            index = 0;
        }
        selector.SetParent(cards1.listTransform[index]);
    }

    private void SetSelector2(int index)
    {
        if (index < 0)
        {
            // In the grid a negative value maps to count - 2 and an overflow to 0; the selector
            // then goes to slot index + 1.
            index = cards2Index.Count - 2;
        }
        if (index >= cards2Index.Count)
        {
            index = 0;
        }
        selector.SetParent(cards2.listTransform[index + 1]);
    }

    int cardCount;

    /// <summary>
    /// Draws an owned card face, then adds the ban overlay if CheckBanCard flags it and the NewGet
    /// marker if the card is among the current in-game cards.
    /// </summary>
    void FlashCardData(UICache card, Cfgblack_tree_card cfg)
    {
        BT_CardControl.NormalCard(card, cfg.id);
        if (SingletonDataPool<DplPlayer>.Instance.CheckBanCard(cfg.id))
        {
            BT_CardControl.BanCard(card);
        }
        if (SingletonDataPool<DplPlayer>.Instance.GetInGameCards().Contains(cfg.id))
        {
            BT_CardControl.NewGet(card, -1);
        }
    }

    /// <summary>
    /// Removes every controller glyph that InitController registered under this scene's root name.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
    }
}
