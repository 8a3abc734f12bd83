/*
 * Shows a details panel for one card: its name, ID, description, optional event rows, difficulty
 * display and a row of map-index markers. It slides two panels in during the fade and then handles
 * input. Escape, or releasing the pointer over the mask, closes the panel and resumes
 * BlackTreeCardSelectUI. Space records the choice in DplPlayer and jumps to the card's map, and
 * the arrow keys scroll the clue list with auto-repeat driven by Tick. SetCardID and ShowEvents
 * must be called before OnReappear, because OnReappear reads cardID and showEvents to build the
 * content.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UI;

public class BlackTreeCardSelectDeltailsUI : BaseSubUI {
    #region 变量
    RectTransform levelsTrans;
    RectTransform deltasTrans;

    /// <summary>
    /// Target position that DoFade moves the details panel toward; OnReappear sets it to
    /// deltasPosEndIsHome on every show.
    /// </summary>
    Vector2 deltasPosEnd = new Vector2(0f, 460f);
    Vector2 deltasPosEndIsHome = new Vector2(0f, 460f);
    Vector2 deltasPosEndNotHome = new Vector2(0f, 300f);
    Vector2 levelsPosEnd = new Vector2(0f, 60f);
    float halfPI = Mathf.PI / 2f;
    /// <summary>
    /// Slide-in progress from 0 to 1. HandleInput and OnPointerUp ignore input until it reaches 1,
    /// so nothing responds while the panels are still moving.
    /// </summary>
    float fadeDelta = 0f;
    float animDelta;

    // 等级的对象
    UICache levels;
    /// <summary>
    /// Stone sprites by role, as used below: state 1 marks a locked stone, state 3 a passed one,
    /// and state 2 the selected one.
    /// </summary>
    string stone_state_1 = "ui/atlas/soul_tree/bt_level_01.png";
    string stone_state_2 = "ui/atlas/soul_tree/bt_level_02.png";
    string stone_state_3 = "ui/atlas/soul_tree/bt_level_03.png";

    // 卡片ID
    int cardID;

    // 关卡序号
    int maxIndex = 6;

    // 用于选择的等级
    public int selectLevel;
    // 玩家通关等级
    int nowLevel;
    // 是否显示Events
    bool showEvents;
    // 是否在主场景
    bool isHome;
    // 是否是自定义随机
    public bool isCustom;

    // 等级不足
    bool isNotEnoughLevel;
    Color notEnoughTextColor;

    // 名字标题
    string name_title;

    // 滚动
    ScrollRectEx clue;
    /// <summary>
    /// Direction flags set by an arrow press and cleared on release; Tick reads them to repeat
    /// scrolling while a key is held.
    /// </summary>
    bool clue_up;
    bool clue_down;
    float pressTime;
    #endregion

    #region ui view 的描述
    public override string PrefabPath {
        get { return "ui/panel/soul_tree/black_tree_card_select_details_ui.prefab"; }
    }

    /// <summary>
    /// Caches the two animated rects and the warning text's colour, then runs OnReappear so the
    /// first show is filled in. The clue scroller is only used by the input handlers, which is why
    /// it can be fetched afterwards.
    /// </summary>
    protected override void OnUIResLoaded() {
        base.OnUIResLoaded();

        // 默认属性
        levelsTrans = uiCache.listTransform[1] as RectTransform;
        deltasTrans = uiCache.listImage[5].GetComponent<RectTransform>();
        notEnoughTextColor = uiCache.listText[4].color;

        // 添加onEnable
        OnReappear();

        // 添加滚动
        clue = uiCache.listGameObject[4].GetComponent<ScrollRectEx>();
    }

    public GameObject Mask() {
        return uiCache.listImage[1].gameObject;
    }

    public override void InitLanguage() {

        // 名字
        name_title = T.t("black_tree_card_details_name");

        // 更多信息
        uiCache.listText[5].text = T.t("black_tree_card_details_title");

    }

    /// <summary>
    /// Rebuilds all content for the current cardID. If the card has no config, the panel hides
    /// itself and returns before touching any UI.
    /// </summary>
    public override void OnReappear() {
        isNotEnoughLevel = false;

        // 是否在主场景
        isHome = DplPlayer.Instance.isHomeMap;

        //设置数据
        Cfgblack_tree_card cfg = Cfgblack_tree_card.Get(cardID);
        if (cfg == null) {
            isShow = false;
            return;
        }
        // 名字
        uiCache.listText[0].text = name_title + ": " + T.t(cfg.name);
        // ID号
        uiCache.listText[1].text = string.Format("{0}: {1}",
            T.t("black_tree_id_text"), cfg.id);
        // 描述
        uiCache.listText[3].text = T.t(cfg.desc);

        // 卡牌描述
        BT_CardControl.NormalCard(uiCache.listGameObject[1].GetComponent<UICache>(), cardID);
        // 是否显示Event
        uiCache.listTransform[0].gameObject.SetActive(showEvents);

        // 是否在主场景
        deltasPosEnd = deltasPosEndIsHome;

        // 设置事件
        if (showEvents) {
            // Reuses existing event rows by position and instantiates the row template only when
            // the card has more events than there are children. An event with no config leaves the
            // row at its index as it was.
            for (int i = 0; i < cfg.event_.Length; i++) {
                Cfgevent cfgEvent = Cfgevent.Get(cfg.event_[i]);
                if (cfgEvent != null) {
                    UICache uic;
                    if (i >= uiCache.listTransform[0].childCount) {
                        uic = GameObject.Instantiate(uiCache.listGameObject[0],
                            uiCache.listTransform[0]).GetComponent<UICache>();
                    } else {
                        uic = uiCache.listTransform[0].GetChild(i).GetComponent<UICache>();
                    }
                    uic.gameObject.SetActive(true);

                    // 名字
                    uic.listText[0].text = T.t(cfgEvent.name);

                    // 描述
                    uic.listText[1].text = T.t(cfgEvent.desc);

                }
            }
            // Hides rows left over from a card that had more events.
            for (int i = cfg.event_.Length; i < uiCache.listTransform[0].childCount; i++) {
                uiCache.listTransform[0].GetChild(i).gameObject.SetActive(false);
            }

            // 布局需要在下一帧内才正确
            TimerUtil.SetTimeOut(0.01f, () => {
                for (int i = 0; i < uiCache.listTransform[0].childCount; i++) {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(uiCache.listTransform[0].GetChild(i).GetComponent<RectTransform>());
                }
            });
        }

        // 设置等级
        levelsTrans = uiCache.listTransform[1] as RectTransform;
        levels = uiCache.listTransform[1].GetComponent<UICache>();
        // 隐藏模板
        levels.listTransform[0].gameObject.SetActive(false);
        InitLevel();

        // 隐藏显示不足红字
        uiCache.listText[4].gameObject.SetActive(false);

        InitMapIndex();

        // Sets the fade state to ShowBag.
        rootScene.fadeState = FadeState.ShowBag;

        // Resetting progress here locks input again until DoFade finishes.
        fadeDelta = 0f;
    }
    #endregion

    #region public
    // 设置显示事件
    public void ShowEvents(bool isShow) {
        showEvents = isShow;
    }
    #endregion

    #region override implement
    public override void InitFade(FadeState state) {
        // Starts both panels off-screen at y = -600 so DoFade can slide them up.
        levelsTrans.anchoredPosition = new Vector2(0f, -600f);
        deltasTrans.anchoredPosition = new Vector2(0f, -600f);
        fadeDelta = 0f;
    }

    /// <summary>
    /// Each call lerps from the current position, not the start, by the accumulated fraction, which
    /// gives an easing motion. For example, at fadeDelta 0.5 the details panel covers half of its
    /// remaining distance. The levels panel uses 1.1 times the fraction, so it moves a little
    /// faster and stops updating once fadeDelta passes about 0.91. Returns true once progress
    /// reaches 1.
    /// </summary>
    public override bool DoFade(FadeState state, float delta) {

        fadeDelta += delta;
        if (fadeDelta > 1f) {
            fadeDelta = 1f;
        }
        if (fadeDelta <= 1f) {
            deltasTrans.anchoredPosition = Vector2.Lerp(deltasTrans.anchoredPosition, deltasPosEnd, fadeDelta);
        }
        if (fadeDelta * 1.1f <= 1f) {
            levelsTrans.anchoredPosition = Vector2.Lerp(levelsTrans.anchoredPosition, levelsPosEnd, fadeDelta * 1.1f);
        }
        return fadeDelta >= 1f;
    }

    public override void OnPointerUp(PointerEventData eventData) {
        if (fadeDelta < 1f) {
            return;
        }
        base.OnPointerUp(eventData);

        var obj = eventData.pointerEnter;

        // 遮罩
        if (uiCache.listImage[1].gameObject == obj) {
            HandleInput(KeyCode.Escape);
            return;
        }

    }

    public override void HandleInput(KeyCode code) {
        if (fadeDelta < 1f) {
            return;
        }
        base.HandleInput(code);
        if (!isShow) {
            return;
        }
        // Escape hides this panel and hands control back to the card selection UI.
        if (code == KeyCode.Escape) {

            //隐藏
            isShow = false;
            BlackTreeCardSelectUI.Resume();
            return;
        }

        switch (code) {
            case KeyCode.Space:

                // Only on the home map: a card whose index is -1 shows a tip and aborts. Otherwise
                // the selection index (default 0), difficulty and theme (default 1) are stored for
                // the cards scene, and the player jumps to that difficulty and the card's map
                // index. The index is converted to zero-based by subtracting 1.
                if (isHome) {
                    if (Cfgblack_tree_card.Get(cardID).index == -1) {
                        SysInfoUI.OpenWith(T.t("black_tree_card_detail_not_tel_tips"));
                        return;
                    }
                    var level = DplPlayer.Instance.bt_difficulty;
                    if (isCustom) {
                        level = CustomLevel();
                    }

                    // 处理存储
                    // 题中的上一个选择
                    var cardScene = UIManager.Instance.FindScene<BlackTreeCardsUI>();
                    DplPlayer.Instance.bt_last_select_index = cardScene != null ? cardScene.selectIndex : 0;
                    DplPlayer.Instance.bt_select_level = level;
                    DplPlayer.Instance.bt_last_select_theme = cardScene != null ? cardScene.cardTheme : 1;

                    DplPlayer.Instance.JumpLevelDifficulty(level);

                    DplPlayer.Instance.JumpIndex(Cfgblack_tree_card.Get(cardID).index - 1);

                    // 通过卡片进入，以卡片为准
                    DplPlayer.Instance.BT_TransClear();
                }
                // 设置预览
                Scene.LogicScene.Instance.willLinkMap = DplPlayer.Instance.GetBTCardMap(cardID);

                // Away from home the stored state is left unchanged; both paths set the preview
                // map, start the jump and close both card scenes.
                InputManager.JumpLevel();

                // 隐藏
                UIManager.Instance.CloseScene<BlackTreeCardsUI>();
                UIManager.Instance.CloseScene<BlackTreeCardSelectUI>();
                return;

            // 上滚动
            case KeyCode.UpArrow: {
                    // Scrolls one step at once and sets a single direction flag, clearing the
                    // other, so Tick repeats in one direction only.
                    clue.MoveOffset(0, 1f);
                    clue_up = true;
                    clue_down = false;
                    return;
                }
            // 下滚动
            case KeyCode.DownArrow: {
                    clue.MoveOffset(0, -1f);
                    clue_up = false;
                    clue_down = true;
                    return;
                }
        }
    }

    /// <summary>
    /// Clearing the flag stops the repeat in Tick, which also resets pressTime once both flags are
    /// false.
    /// </summary>
    public override void HandleRelease(KeyCode code) {
        base.HandleRelease(code);
        switch (code) {
            // 上滚动
            case KeyCode.UpArrow: {
                    clue_up = false;
                    return;
                }
            // 下滚动
            case KeyCode.DownArrow: {
                    clue_down = false;
                    return;
                }
        }
    }

    /// <summary>
    /// Auto-repeat starts after the key is held for more than 0.3 s. Resetting pressTime to 0.2
    /// makes each further step come after another 0.1 s. For example, a hold of about 0.5 s gives
    /// steps near 0.3, 0.4 and 0.5 s.
    /// </summary>
    public override void Tick(float delta) {
        base.Tick(delta);
        if (clue_up || clue_down) {
            pressTime += delta;
            if (pressTime > 0.3f) {
                if (clue_up) {
                    clue.MoveOffset(0, 1f);
                }
                if (clue_down) {
                    clue.MoveOffset(0, -1f);
                }
                pressTime = 0.2f;
            }
        }
        else {
            pressTime = 0f;
        }
    }
    #endregion

    #region 下部关卡地图
    // 设置等级
    void SetLevels() {
        // Away from home the level group is hidden and nothing else changes.
        if (!isHome) {
            // 隐藏模板
            levels.listTransform[1].gameObject.SetActive(false);
            levels.listTransform[2].gameObject.SetActive(false);
            levels.listTransform[0].gameObject.SetActive(false);
            return;
        }
        // 显示
        levels.listTransform[1].gameObject.SetActive(true);
        levels.listTransform[2].gameObject.SetActive(true);
        levels.listTransform[0].gameObject.SetActive(true);

        // 已经通过的关卡
        nowLevel = DplPlayer.Instance.BT_GetLevel(cardID);
        // BT_GetLevel returns -1 when the card is unknown; the panel then logs an error and hides.
        if (nowLevel == -1) {
            Debug.LogError(string.Format("没有找到此卡片({0})", cardID));
            isShow = false;
            return;
        }

        // 通关的时候
        switch (nowLevel) {
            // 8 -> 7 -> 6
            case 7:
            case 8: {
                    for (int i = 0; i < levels.listImage.Count; i++) {
                        if (i + 1 == nowLevel) {
                            // 通过
                            SetLevelUIState(i, true);

                            selectLevel = nowLevel;
                            // 选择
                            ResetSelectLevel();
                        }
                        else {
                            // 未通过
                            SetLevelUIState(i, false);
                        }
                    }
                    break;
                }
            default: {
                    for (int i = 0; i < nowLevel; i++) {
                        // 通过
                        SetLevelUIState(i, true);
                    }
                    for (int i = nowLevel; i < levels.listImage.Count; i++) {
                        // 未通过
                        SetLevelUIState(i, false);
                    }
                    break;
                }

        }

    }
    // 设置等级UI状态
    void SetLevelUIState(int index, bool open) {
        // listGameObject holds two blocks, each as long as listImage: the first block is shown
        // when a stone is open and the matching entry in the second block when it is locked. With
        // 8 images, index 2 toggles objects 2 and 10.
        levels.listImage[index].sprite = ResCenter.Instance.Load<Sprite>(open ? stone_state_3 : stone_state_1);
        levels.listGameObject[index].gameObject.SetActive(open);
        levels.listGameObject[levels.listImage.Count + index].gameObject.SetActive(!open);
    }

    // onclick
    public void SelectLevel(int level) {
        // Restores the previous selection to the passed sprite before highlighting the new one;
        // level is used directly as an index into listImage.
        levels.listImage[selectLevel].sprite = ResCenter.Instance.Load<Sprite>(stone_state_3);

        selectLevel = level;

        levels.listImage[selectLevel].sprite = ResCenter.Instance.Load<Sprite>(stone_state_2);

    }

    // 重置选择
    public void ResetSelectLevel() {
        // The stone at nowLevel - 1 ends with the selected sprite, so nowLevel must be at least 1.
        levels.listImage[nowLevel - 1].sprite = ResCenter.Instance.Load<Sprite>(stone_state_3);
        levels.listImage[nowLevel - 1].sprite = ResCenter.Instance.Load<Sprite>(stone_state_2);
    }

    // 设置
    public void SetCardID(int id) {
        // Non-positive ids are ignored and the previous card is kept.
        if (id <= 0) {
            return;
        }
        cardID = id;
    }
    #endregion

    // 获取当前挑战层
    int CustomLevel() {
        // Returns the player's current bt_difficulty.
        return DplPlayer.Instance.bt_difficulty;
    }

    // 初始化通关情况
    // 针对选择-4个高光问题，额外特殊处理
    void InitLevel() {
        var player = DplPlayer.Instance;
        // On the home map the zero-based difficulty is shown plus one. Elsewhere, if the group is
        // passed and the card of the current map (-1) is a boss card, this card's map level is
        // previewed; otherwise the level of map 0 is shown.
        if (player.isHomeMap) {
            var level = player.bt_difficulty;
            if (isCustom) {
                level = CustomLevel();
            }
            BT_LevelControl.SetLevel(uiCache.listGameObject[3].GetComponent<UICache>(), level + 1);
        }
        else {
            if (Scene.LogicScene.Instance.hasPassGroup
                && DplPlayer.IsBoosCard(player.GetBTCardByMap(-1))) {
                BT_LevelControl.PreviewLevel(uiCache.listGameObject[3].GetComponent<UICache>(), player.GetMapLevel(player.GetBTCardMap(cardID)));
            }
            else {
                BT_LevelControl.SetLevel(uiCache.listGameObject[3].GetComponent<UICache>(), player.GetMapLevel(0));
            }
        }
    }

    void InitMapIndex() {
        // Fills exactly maxIndex markers, reusing existing children and instantiating the template
        // for any that are missing.
        for (int i = 0; i < maxIndex; i++) {
            UICache uic;
            if (uiCache.listTransform[2].childCount > i) {
                uic = uiCache.listTransform[2].GetChild(i).GetComponent<UICache>();
            }
            else {
                uic = GameObject.Instantiate(uiCache.listGameObject[2], uiCache.listTransform[2]).GetComponent<UICache>();
            }
            SetMapIndexData(uic, i);
        }
    }

    // 设置关卡地图数据
    // index 0起始
    void SetMapIndexData(UICache cache, int index) {
        var cfg = Cfgblack_tree_card.Get(cardID);
        // Markers are numbered from 1 here, and that number picks the icon.
        var startIndex = index + 1;
        string iconPath = string.Format("ui/atlas/soul_tree/bt_level_index_num_{0}.png", startIndex);

        // 如果有一个以下或者并列的解锁
        bool isLight = DplPlayer.Instance.BT_UnLockIndex(cardID) >= startIndex;

        // 如果不是自选
        if(!isCustom) {
            // Outside custom mode a marker is also lit up to the card's own index. For example,
            // with index 3 and unlock index 1, markers 1 to 3 are lit and 4 to 6 are dark.
            isLight = cfg.index >= startIndex || DplPlayer.Instance.BT_UnLockIndex(cardID) >= startIndex;
        }

        // Background state 0 means unlit, 2 means lit for a boss card, and 1 means lit otherwise.
        int state = DplPlayer.IsBoosCard(cardID) ? 2 : 1;
        if (!isLight) {
            state = 0;
        }
        string stateBgPath = string.Format("ui/atlas/soul_tree/bt_level_index_bg_{0}.png", state);

        // 设置背景图
        cache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(stateBgPath);
        if (isLight) {
            cache.listImage[1].gameObject.SetActive(true);
            // 设置图片
            cache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(iconPath);
            cache.listImage[1].SetNativeSize();
        }
        else {
            cache.listImage[1].gameObject.SetActive(false);
        }


        // 显示蓝点
        cache.listGameObject[0].SetActive(startIndex == cfg.index);
        // 是否显示尾巴
        cache.listGameObject[1].SetActive(!(startIndex == maxIndex));
        // 未点亮时显示
        cache.listGameObject[2].SetActive(!isLight);

    }

}
