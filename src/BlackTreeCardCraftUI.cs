/*
 * Shows a full-screen crafting view with four card slots filled from the player's craft list.
 * Opening reads the craft ids into the slots and records which slots hold a valid card in the
 * showCount bitmask. The Open fade then runs in two stages: first the cards slide down into place,
 * then the marked cards flip face up, and after that the selector appears. Arrow keys move the
 * selector and Space opens card selection for the selected slot. J crafts and runs the
 * ShowNavigation fade, which gathers the cards and passes the result to BlackTreeCardSelectUI;
 * Escape clears the crafts and returns there. Keys are ignored while a fade runs, except that an
 * early key press skips the current animation stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

public class BlackTreeCardCraftUI : UIScene
{
    public override string PrefabPath { get { return "ui/panel/soul_tree/black_tree_card_craft_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.FIRST; } }
    public override bool isFullScreen { get { return true; } }

    // Commonly used variables in UI process
    private float fadeDelta = 0f;

    #region Pages and Widgets
    private UICache cards1;
    /// <summary>
    /// Seconds since the selector last moved; Tick turns this into the selector's pulsing alpha.
    /// </summary>
    private float animDelta;
    private RectTransform selector;
    #endregion

    // S1:进入动画
    private int openAnimState;
    private RectTransform card1;
    private RectTransform card2;
    private RectTransform card3;
    private RectTransform card4;
    /// <summary>
    /// Slide-in targets, one per slot from left to right; DoFade snaps the cards to them when the
    /// slide stage ends.
    /// </summary>
    private Vector2 card1EndPos;
    private Vector2 card2EndPos;
    private Vector2 card3EndPos;
    private Vector2 card4EndPos;
    /// <summary>
    /// Bitmask of slots holding a valid card: SetCard sets bit i (value 1 &lt;&lt; i) for slot i,
    /// and the flip stage only turns cards whose bit is set. For example, three valid ids give
    /// 0b0111 = 7, so card4 stays face down.
    /// </summary>
    private int showCount;

    #region UI process
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        // The scene's first cached transform holds a cache listing the card transforms in slot
        // order, and the scene's first image is the selector.
        cards1 = uiCache.listTransform[0].GetComponent<UICache>();
        selector = uiCache.listImage[0].rectTransform;
        card1 = cards1.listTransform[0] as RectTransform;
        card2 = cards1.listTransform[1] as RectTransform;
        card3 = cards1.listTransform[2] as RectTransform;
        card4 = cards1.listTransform[3] as RectTransform;
        card1EndPos = new Vector2(-650, 0);
        card2EndPos = new Vector2(-225, 0);
        card3EndPos = new Vector2(200, 0);
        card4EndPos = new Vector2(625, 0);
       
    }
    public override void InitLanguage()
    {

    }
    public static void Open()
    {
        // Open and Resume both rebuild the slots from the current craft list through OnReappear;
        // Open only adds the Init call, which does nothing.
        var inst = UIManager.Instance.FindOrOpenScene<BlackTreeCardCraftUI>(true, false);
        inst.Init();
        inst.OnReappear();
    }
    private void Init()
    {
    }
    public static void Resume()
    {
        var inst = UIManager.Instance.FindOrOpenScene<BlackTreeCardCraftUI>(true, false);
        inst.OnReappear();
    }
    protected override void OnReappear()
    {
        // Setting Open starts the slide-and-flip animation. showCount must be cleared before
        // SetCard adds this list's bits, or bits left from an earlier list would flip and show
        // slots that are now empty.
        fadeState = FadeState.Open;
        showCount = 0;
        int[] crafts = SingletonDataPool<DplPlayer>.Instance.GetCrafts();
        // Each craft id fills the slot at the same position, so the list must not be longer than
        // the card cache's transform list.
        for (int i = 0; i < crafts.Length; i++)
        {
            SetCard(i, crafts[i]);
        }
    }

    protected override void InitFade(FadeState state)
    {
        fadeDelta = 0f;

        // Setup happens only when the fadeState field is Open, as OnReappear sets it. Each card
        // starts 1000 units above its row, turned 180 degrees on Y so its back faces the viewer,
        // with the ani and bg children hidden. The selector is hidden and placed on slot 0.
        if (fadeState == FadeState.Open)
        {
            //初始化动画需要的数据
            openAnimState = 0;
            card1.anchoredPosition = new Vector2(-650, 1000);
            card2.anchoredPosition = new Vector2(-225, 1000);
            card3.anchoredPosition = new Vector2(225, 1000);
            card4.anchoredPosition = new Vector2(625, 1000);
            card1.localEulerAngles = new Vector3(0, 180, 0);
            card2.localEulerAngles = new Vector3(0, 180, 0);
            card3.localEulerAngles = new Vector3(0, 180, 0);
            card4.localEulerAngles = new Vector3(0, 180, 0);
            for (int i = 0; i < cards1.listTransform.Count; i++)
            {
                var card = cards1.listTransform[i].GetComponent<UICache>();
                card.listGameObject[0].SetActive(false);//ani
                card.listImage[0].gameObject.SetActive(false);//bg
                card.listGameObject[1].gameObject.SetActive(true);//content
            }
            selector.gameObject.SetActive(false);
            SetSelector(0);
        }
    }

    private void JumpAnim()
    {
        fadeDelta = 1f;
    }
    protected override bool DoFade(FadeState state, float delta)
    {
        // Because fadeDelta is clamped to 1, the <= 1 guards below hold on every frame, and the
        // scale factors only slow the later cards.
        fadeDelta += delta;
        fadeDelta = fadeDelta > 1f ? 1f : fadeDelta;

        // 枝条进入动画以及背面翻转动画
        if (state == FadeState.Open)
        {
            // Stage 0 slides the cards in and stage 1 flips them. The stage switch resets
            // fadeDelta, so the Open fade returns true only when stage 1 reaches 1.
            switch(openAnimState)
            {
                case 0:
                    // Each Lerp starts from the card's current position, so a card covers a share
                    // of its remaining distance each frame and eases out. At fadeDelta 0.5,
                    // card1's two Lerps take y from 1000 to 500 and then to 250, while card4 (t =
                    // 0.1) moves only a tenth of its remaining distance.
                    if(fadeDelta <= 1f)
                        card1.anchoredPosition = Vector2.Lerp(card1.anchoredPosition, new Vector2(card1.anchoredPosition.x, 0), fadeDelta);
                    if (fadeDelta <= 1f)
                        card1.anchoredPosition = Vector2.Lerp(card1.anchoredPosition, card1EndPos, fadeDelta);
                    if (fadeDelta * 0.8 <= 1)
                        card2.anchoredPosition = Vector2.Lerp(card2.anchoredPosition, card2EndPos, fadeDelta*0.8f);
                    if (fadeDelta * 0.4 <= 1)
                        card3.anchoredPosition = Vector2.Lerp(card3.anchoredPosition, card3EndPos, fadeDelta * 0.4f);
                    if (fadeDelta * 0.2 <= 1)
                        card4.anchoredPosition = Vector2.Lerp(card4.anchoredPosition, card4EndPos, fadeDelta * 0.2f);
                    // The slide stage ends at 0.9 rather than 1. The cards are moved directly
                    // under the scene's first cached transform, snapped to their end positions,
                    // and fadeDelta restarts at 0 for the flip. A skip via JumpAnim sets fadeDelta
                    // to 1 and lands here on the next frame.
                    if (fadeDelta >= 0.9f)
                    {
                        card1.SetParent(uiCache.listTransform[0]);
                        card2.SetParent(uiCache.listTransform[0]);
                        card3.SetParent(uiCache.listTransform[0]);
                        card4.SetParent(uiCache.listTransform[0]);
                        card1.anchoredPosition = card1EndPos;
                        card2.anchoredPosition = card2EndPos;
                        card3.anchoredPosition = card3EndPos;
                        card4.anchoredPosition = card4EndPos;
                        fadeDelta = 0f;
                        openAnimState = 1;
                    }
                    break;
                case 1:
                    // Each marked card's Y rotation eases from 180 toward 0. Its face is shown
                    // once the angle drops below 90, the edge-on point, and hidden before that, so
                    // the card turns over at the midpoint. Card2 to card4 use smaller factors, so
                    // they turn later.
                    if (fadeDelta <= 1f && (showCount & 1) != 0)
                    {
                        Vector3 euler = card1.localEulerAngles;
                        euler = Vector3.Lerp(euler, Vector3.zero, fadeDelta);
                        card1.localEulerAngles = euler;
                        UICache tempCache = card1.GetComponent<UICache>();
                        if (euler.y < 90)
                        {
                            BT_CardControl.ShowCard(tempCache);
                        }
                        else
                        {
                            BT_CardControl.HideCard(tempCache);
                        }
                    }
                    if (fadeDelta * 0.8f <= 1f && (showCount & 2) != 0)
                    {
                        Vector3 euler = card2.localEulerAngles;
                        euler = Vector3.Lerp(euler, Vector3.zero, fadeDelta * 0.8f);
                        card2.localEulerAngles = euler;
                        UICache tempCache = card2.GetComponent<UICache>();
                        if (euler.y < 90)
                        {
                          BT_CardControl.ShowCard(tempCache);
                        }
                        else
                        {
                        BT_CardControl.HideCard(tempCache);
                        }
                    }
                    if (fadeDelta * 0.4f <= 1f && (showCount & 4) != 0)
                    {
                        Vector3 euler = card3.localEulerAngles;
                        euler = Vector3.Lerp(euler, Vector3.zero, fadeDelta * 0.4f);
                        card3.localEulerAngles = euler;
                        UICache tempCache = card3.GetComponent<UICache>();
                        if (euler.y < 90)
                        {
                          BT_CardControl.ShowCard(tempCache);
                        }
                        else
                        {
                        BT_CardControl.HideCard(tempCache);
                        }
                    }
                    if (fadeDelta * 0.2f <= 1f && (showCount & 8) != 0)
                    {
                        Vector3 euler = card4.localEulerAngles;
                        euler = Vector3.Lerp(euler, Vector3.zero, fadeDelta * 0.2f);
                        card4.localEulerAngles = euler;
                        UICache tempCache = card4.GetComponent<UICache>();
                        if (euler.y < 90)
                        {
                          BT_CardControl.ShowCard(tempCache);
                        }
                        else
                        {
                        BT_CardControl.HideCard(tempCache);
                        }
                    }
                    // Snaps every marked card flat and face up, so the final state doesn't depend
                    // on how far the eased rotations got.
                    if (fadeDelta >= 1f)
                    {
                        if ((showCount & 1) != 0){
                            card1.localEulerAngles = Vector3.zero;
                            BT_CardControl.ShowCard(card1.GetComponent<UICache>());
                        }
                        if ((showCount & 2) != 0){
                            card2.localEulerAngles = Vector3.zero;
                            BT_CardControl.ShowCard(card2.GetComponent<UICache>());
                        }
                        if ((showCount & 4) != 0){
                            card3.localEulerAngles = Vector3.zero;
                            BT_CardControl.ShowCard(card3.GetComponent<UICache>());
                        }
                        if ((showCount & 8) != 0){
                            card4.localEulerAngles = Vector3.zero;
                            BT_CardControl.ShowCard(card4.GetComponent<UICache>());
                        }
                    }
                    break;
            }
            // During stage 0, fadeDelta was reset when the slide ended, so the selector appears
            // only at the end of the flip.
            if (fadeDelta >= 1f)
            {
                selector.gameObject.SetActive(true);
            }
        }

        // ShowNavigation gathers the four cards toward the centre with the same staggered easing,
        // then passes the crafted card id to BlackTreeCardSelectUI. FindCraftCard is read before
        // ClearCrafts empties the craft list in the same callback.
        if (state == FadeState.ShowNavigation)
        {
            if (fadeDelta <= 1f)
                card1.anchoredPosition = Vector2.Lerp(card1.anchoredPosition, new Vector2(0, 0), fadeDelta);
            if (fadeDelta * 0.8 <= 1)
                card2.anchoredPosition = Vector2.Lerp(card2.anchoredPosition, new Vector2(0, 0), fadeDelta * 0.8f);
            if (fadeDelta * 0.4 <= 1)
                card3.anchoredPosition = Vector2.Lerp(card3.anchoredPosition, new Vector2(0, 0), fadeDelta * 0.4f);
            if (fadeDelta * 0.2 <= 1)
                card4.anchoredPosition = Vector2.Lerp(card4.anchoredPosition, new Vector2(0, 0), fadeDelta * 0.2f);
            if (fadeDelta >= 1f)
            {
                TimerUtil.SetTimeOut(0.01f, () =>
                {
                    BlackTreeCardSelectUI.ResumeCraft(SingletonDataPool<DplPlayer>.Instance.FindCraftCard());
                    SingletonDataPool<DplPlayer>.Instance.ClearCrafts();
                });
            }
        }

        // Only card1 fades, through its CanvasGroup; IntoCustomCards hides the other three before
        // starting this fade. The scene closes after a short timeout once the fade completes.
        if (state == FadeState.Close)
        {
            if (fadeDelta <= 1f)
            {
                card1.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(card1.GetComponent<CanvasGroup>().alpha, 0, fadeDelta);
            }
            if (fadeDelta >= 1f)
            {
                TimerUtil.SetTimeOut(0.01f, () =>
                {
                    Close();
                });
            }
        }
        return fadeDelta >= 1;
    }

    // 合成结束之后点击砍掉固定的卡牌，然后通过绑定的物体直接关闭，不关注合成结果
    public static void IntoCustomCards()
    {
        var inst = UIManager.Instance.FindOrOpenScene<BlackTreeCardCraftUI>(true, false);
        // Resetting fadeDelta runs the Close fade from its start. The other cards are hidden
        // because that fade animates only card1.
        inst.fadeState = FadeState.Close;
        inst.fadeDelta = 0f;
        inst.card2.gameObject.SetActive(false);
        inst.card3.gameObject.SetActive(false);
        inst.card4.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills slot index with card id. Ids with no config entry leave the slot hidden and do not
    /// count. Valid cards are set up face down, and the slot's bit is set in showCount so the flip stage reveals them.
    /// </summary>
    public void SetCard(int index, int id)
    {
        var card = cards1.listTransform[index].GetComponent<UICache>();
        if (Cfgblack_tree_card.Get(id) == null)
        {
            BT_CardControl.HideCard(card);
            return;
        }
        BT_CardControl.NormalCard(card, id);
        BT_CardControl.HideCard(card);
        // For example, index 2 sets 1 << 2 = 4, the bit the flip stage tests for card3. Bits are
        // only added here; OnReappear clears showCount before each refill.
        showCount |= 1 << index;
    }
    // 当fadeDelta>=0.5f时输入有效, 在这里处理键盘输入事件
    protected override void HandlePress(KeyCode code)
    {
        // Any key pressed while fadeDelta is below 0.5 skips to the end of the current stage
        // instead of being handled. Since the slide-to-flip switch resets fadeDelta, a second
        // early press is needed to skip the flip as well.
        if (fadeDelta < 0.5f)
        {
            JumpAnim();
            return;
        }
        // Keys are handled only when no fade is running.
        if (fadeState != FadeState.None)
        {
            return;
        }

        base.HandlePress(code);

        switch (code)
        {
            // 离开ui
            case KeyCode.Escape:
                {
                    AudioUtil.PlayClick();
                    Close();
                    SingletonDataPool<DplPlayer>.Instance.ClearCrafts();
                    BlackTreeCardSelectUI.Resume();
                }
                break;
            case KeyCode.RightArrow:
                {
                    AudioUtil.PlayClick();
                    // SetSelector clamps the index, so Right on the last slot or Left on the first
                    // leaves the selection where it is.
                    SetSelector(cardIndex + 1);
                }
                break;
            case KeyCode.LeftArrow:
                {
                    AudioUtil.PlayClick();
                    SetSelector(cardIndex - 1);
                }
                break;
            case KeyCode.Space:
                {
                    AudioUtil.PlayClick();
                    // The chosen slot index is stored in bt_select_craft before BlackTreeCardsUI
                    // opens. Because ShowBag is not None, HandlePress ignores keys here until
                    // fadeState returns to None.
                    fadeState = FadeState.ShowBag;// 显示枝条合成界面
                    SingletonDataPool<DplPlayer>.Instance.bt_select_craft = cardIndex;
                    BlackTreeCardsUI.OpenSelectCraft();
                }
                break;
            case KeyCode.J:
                {
                    AudioUtil.PlayClick();
                    // A result id of 0 counts as a failed craft, the same as CanCraft returning
                    // false. On success the card is added through AddBTCard and the ShowNavigation
                    // fade runs.
                    if (SingletonDataPool<DplPlayer>.Instance.CanCraft())
                    {
                        int craftCardId = SingletonDataPool<DplPlayer>.Instance.FindCraftCard();
                        if (craftCardId == 0)
                        {
                            SysInfoUI.OpenWith(T.t("black_tree_craft_error"));
                            return;
                        }
                        fadeState = FadeState.ShowNavigation;
                        SingletonDataPool<DplPlayer>.Instance.AddBTCard(craftCardId);
                    }
                    else
                    {
                        SysInfoUI.OpenWith(T.t("black_tree_craft_error"));
                    }
                }
                break;
        }
    }
    protected override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        var go = eventData.pointerEnter;
    }
    protected override void Tick(float delta)
    {
        base.Tick(delta);
        animDelta += delta;
        // Alpha is |sin(animDelta·π·0.5 + π/2)|, that is |cos(π·animDelta/2)|: 1 at 0 s, 0 at 1 s,
        // and 1 again at 2 s. SetSelector resets animDelta, so a moved selector starts fully
        // visible.
        float alpha = Mathf.Abs(Mathf.Sin(animDelta * Mathf.PI * selectAniSpeed + halfPI));

        uiCache.listImage[0].color = new Color(1, 1, 1, alpha);
    }
    
    private Cfgblack_tree_card[] cards = new Cfgblack_tree_card[2];
    /// <summary>
    /// Index of the selected slot, kept within the card list by SetSelector; Space stores it as the
    /// craft slot to change.
    /// </summary>
    private int cardIndex;
    private float halfPI = Mathf.PI * 0.5f;
    private float selectAniSpeed = 0.5f;
    /// <summary>
    /// Clamps the index to the card list, then reparents the selector under the chosen card and
    /// centres it there. Sibling index 3 sets its drawing order among that card's children: it
    /// draws after children with lower indices.
    /// </summary>
    private void SetSelector(int index)
    {
        if (index < 0) { index = 0; }
        if (index >= cards1.listTransform.Count) {
            index = cards1.listTransform.Count - 1;
        }
        cardIndex = index;
        animDelta = 0f;
        selector.SetParent(cards1.listTransform[index]);
        selector.SetSiblingIndex(3);
        selector.anchoredPosition = Vector3.zero;
    }
    #endregion
}
