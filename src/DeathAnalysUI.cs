/*
 * Shows the end-of-challenge screen. Each time it appears it resets its scroll and text state,
 * builds a summary from player data and the current map's theme config, and sets up a four-slot
 * carousel of the cards collected in the run. Tick unrolls a scroll from zero toward scrollHeight,
 * stretching one transform and pushing another down, and starts a typewriter effect on the summary
 * once the scroll is fully open. Drags, arrow keys and space set touchMoveTemp, which Tick
 * consumes to slide the cards or scroll the text. A card that leaves either end wraps to the other
 * end, and the other cards are re-spaced around it. Confirming closes the screen and sends the
 * player home.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 挑战结束界面 
/// </summary>
public class DeathAnalysUI : UI.UIScene
{
    //滚轮总计移动距离，用于刷新界面
    private float curScrollMark = 0.0f;
    /// <summary>
    /// The drag handlers ignore all input while this is above zero.
    /// </summary>
    private float rollDelta = 0f;
    /// <summary>
    /// Card ids from the run, padded with -1 to at least four entries by getCurCards.
    /// </summary>
    private int[] cardsId;
    private bool endMoving = false;
    /// <summary>
    /// True when the run produced at least one card; it chooses between the card carousel and the
    /// panel with the idle animation.
    /// </summary>
    private bool hasCards = false;

    List<UICache> listItemCache = new List<UICache>();

    //cards
    Vector2 baseCardPos = Vector2.zero;
    /// <summary>
    /// Wrap limits for the carousel, set once in initCardPos: the left limit is 400 units left of
    /// slot 0's starting position, and the right limit is slot 3's starting position.
    /// </summary>
    Vector2 cardPosLeftEnd = Vector2.zero;
    Vector2 cardPosRightEnd = Vector2.zero;
    float sideCardScale = 0.8f;
    /// <summary>
    /// Scale drop at full distance: a card 400 or more units from the centre is drawn at 1 - 0.15 =
    /// 0.85.
    /// </summary>
    float scaleOffset = 0.15f;

    //spread
    float scrollHeight = 770.0f;
    /// <summary>
    /// Growth of curScrollMark per tick; it starts at 30 and decays while it is above 10.
    /// </summary>
    float scrollSpreadSpeed = 30.0f;
    /// <summary>
    /// Base size and position, captured the first time spreadDisplay runs while this is still zero;
    /// later calls offset from them.
    /// </summary>
    public Vector2 cvsTransSize = new Vector2();
    public Vector2 bottomImgTransPos = new Vector2();

    Vector2 touchStartPos = Vector2.zero;
    /// <summary>
    /// Movement that Tick applies every frame. Drags set it to the pointer delta and arrow keys to
    /// ±10 on x. It is zeroed when a drag starts or ends, or when a card reaches the centre.
    /// </summary>
    Vector2 touchMoveTemp = Vector2.zero;
    Vector2 touchEndPos = Vector2.zero;

    //describe text
    public bool isPlayingAni = false;
    public bool isSkip = false;
    /// <summary>
    /// True when the drag began over the text scroll area; Tick then scrolls the text instead of
    /// the cards.
    /// </summary>
    public bool isDragText = false;
    public string showedText;
    /// <summary>
    /// Theme of the current map, looked up in combineText; while it is null, getSetence and
    /// getDescRange return empty results.
    /// </summary>
    private Cfgtheme curThemeCfg;

    public override string PrefabPath => "ui/panel/deathanalys/deathanalys.prefab";
    public override UI.SceneGroup Group => UI.SceneGroup.FIRST;
    public override bool DestroyWhenClose => false;
    public override bool InterruptEvent { get => true; }

    //test
    private string teststr = "";
    /// <summary>
    /// Runs once after the prefab loads. It reads the card anchor positions before anything moves
    /// them, then runs the same reset as a reappearance.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        uiCache.listButton[0].onClick.AddListener(doYes);
        initCardPos();


        OnReappear();
    }
    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("death_analys");
        uiCache.listText[1].text = T.t("got_cards");
        uiCache.listText[3].text = T.t("space");
        uiCache.listText[4].text = T.t("go_home_map");
    }

    /// <summary>
    /// The screen is kept after closing, so each showing first restores the scroll, speed and text
    /// flags to their starting values.
    /// </summary>
    protected override void OnReappear()
    {

        //降低界面，动画控制
        curScrollMark = 0;
        sideCardScale = 0.8f;
        scaleOffset = 0.15f;
        scrollHeight = 770f;
        scrollSpreadSpeed = 30f;
        isPlayingAni = false;
        isSkip = false;
        isDragText = false;

        // Clears the text and resets its height to 700 before the new summary is built.
        uiCache.listText[2].text = "";
        uiCache.listText[2].rectTransform.sizeDelta = new Vector2(uiCache.listText[2].rectTransform.sizeDelta.x, 700f);

        //根据数据刷新显示内容
        combineText();
        // Must run before hasCards is read on the next line.
        getCurCards();
        uiCache.listGameObject[0].SetActive(!hasCards);
        uiCache.listGameObject[1].SetActive(hasCards);
        if (hasCards)
        {
            initCardsDisplay();
            // A zero move still runs the wrap checks and sets each card's scale and overlay alpha
            // for its current position.
            moveCards(0);
        }
        else
        {
            Spine.Unity.SkeletonGraphic child = uiCache.listGameObject[6].GetComponent<Spine.Unity.SkeletonGraphic>();
            child.AnimationState.SetAnimation(0, "idle", true);
        }

        // Button icon registration is delayed by 0.01 seconds through a timer instead of being
        // done inline.
        TimerUtil.SetTimeOut(0.01f, InitController);


    }


    private void InitController()
    {
        // Binds the space key and the gamepad south-button icon to image 0 under this screen's
        // root name; OnClose unregisters everything under the same name.
        ControllerIconManager.Instance.RegisButton(
          rootGameObject.name, "Enter", uiCache.listImage[0],
          "space", new string[] { "gp_buttonSouth" }
       );
    }

    /// <summary>
    /// Order per frame: apply pending drag or key movement, advance the unrolling scroll, then
    /// resize the scroll visuals.
    /// </summary>
    protected override void Tick(float delta)
    {
        // Movement is applied only when the x component is non-zero, even when dragging text,
        // which uses y.
        if (touchMoveTemp.x != 0)
        {
            if (isDragText)
            {
                moveDesc(touchMoveTemp.y);
            }
            else
            {
                // Card movement is scaled by 5 and moveCards moves 0.2 of that, so an arrow press
                // of 10 moves each card about 10 units per frame until a card comes within 5 units
                // of the centre.
                moveCards(touchMoveTemp.x * 5);
            }
        }

        if (curScrollMark < scrollHeight)
        {
            // At about 60 fps, delta is near 0.017, so the speed of 30 becomes about 27.5 after
            // the first step. The page sound therefore plays only on the opening step at that
            // frame rate.
            if (scrollSpreadSpeed > 29)
            {
                AudioUtil.PlayPageTurning();
            }
            curScrollMark += scrollSpreadSpeed;
            if (scrollSpreadSpeed > 10)
            {
                // The decay factor is 0.9 plus the frame time. Decay stops once the speed is 10 or
                // less, so the scroll keeps growing by roughly 10 or more per tick until it passes
                // scrollHeight.
                scrollSpreadSpeed *= (0.9f + delta);
            }
        }
        else
        {
            // Once the scroll is fully open, showText is called every tick but does nothing after
            // the typewriter has started.
            scrollSpreadSpeed = 30;
            showText();
        }
        spreadDisplay();
    }


    protected override void OnClose()
    {
        ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
    }

    /// <summary>
    /// Decides once per drag whether the gesture scrolls text: it does only when the pointer starts
    /// over the text scroll transform.
    /// </summary>
    protected override void OnBeginDrag(PointerEventData eventData)
    {
        if (rollDelta > 0)
        {
            return;
        }
        if (eventData.pointerEnter == uiCache.listTransform[2].gameObject)
        {
            isDragText = true;
        }
        base.OnBeginDrag(eventData);
        endMoving = false;
        touchStartPos = eventData.position;
        touchMoveTemp = Vector2.zero;
    }

    protected override void OnDrag(PointerEventData eventData)
    {
        if (rollDelta > 0)
        {
            return;
        }
        base.OnDrag(eventData);
        // Stores the latest frame delta; Tick keeps reapplying it until another drag event, the
        // drag ending, or a card reaching the centre.
        touchMoveTemp = eventData.delta;

    }

    protected override void OnEndDrag(PointerEventData eventData)
    {
        if (rollDelta > 0)
        {
            return;
        }
        base.OnEndDrag(eventData);
        endMoving = true;
        touchEndPos = eventData.position;
        touchMoveTemp = Vector2.zero;
        isDragText = false;
    }



    /// <summary>
    /// Any release over a UI object finishes the typewriter at once.
    /// </summary>
    protected override void OnPointerUp(PointerEventData eventData)
    {

        if (eventData.pointerEnter == null)
        {
            return;
        }
        base.OnPointerUp(eventData);

        skipTextAni();
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.RightArrow:
                AudioUtil.PlayClick();

                // The fixed arrow-key movement keeps running until a card reaches the centre and
                // stopMovingCards clears it.
                touchMoveTemp = new Vector2(10, 0);
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                // The first space press while text is still typing only completes the text; a
                // later press confirms.
                if (isPlayingAni && !isSkip)
                {
                    skipTextAni();
                    return;
                }
                doYes();
                break;
            case KeyCode.LeftArrow:
                AudioUtil.PlayClick();

                touchMoveTemp = new Vector2(-10, 0);
                break;


        }
    }

    /// <summary>
    /// Shared by the button and the space key: closes the screen, then sends the player to the home
    /// map.
    /// </summary>
    private void doYes()
    {
        AudioUtil.PlayClick();
        Close();
        SingletonDataPool<DplPlayer>.Instance.EnterHome(false);

    }

    /// <summary>
    /// Copies the run's cards and pads them to four slots with -1, because the UI always has four
    /// card objects; for example [a,b] becomes [a,b,-1,-1]. Four or more cards keep the array's
    /// full length.
    /// </summary>
    public void getCurCards()
    {
        cardsId = SingletonDataPool<DplPlayer>.Instance.GetInGameCards().ToArray();
        hasCards = cardsId.Length == 0 ? false : true;
        if (cardsId.Length < 4)//ui上固定四个
        {

            int[] tempcards = new int[4];
            for (int i = 0; i < tempcards.Length; i++)
            {
                if (i < cardsId.Length)
                {
                    tempcards[i] = cardsId[i];
                }
                else
                {
                    tempcards[i] = -1;
                }
            }
            cardsId = tempcards;
        }
    }


    /// <summary>
    /// Steps through the four UI slot indices 0 to 3 with wrap-around: next of 3 is 0, and previous
    /// of 0 is 3.
    /// </summary>
    public int getNextCardUIIdx(int idx)
    {
        if (idx >= 3) return 0;
        return idx + 1;
    }
    public int getPreviousCardUIIdx(int idx)
    {
        if (idx <= 0) return 3;
        return idx - 1;
    }

    public int getNextCardIdx(int idx)
    {
        if (idx >= cardsId.Length) return 0;
        return idx + 1;
    }
    /// <summary>
    /// Previous index into cardsId, wrapping 0 to the last index.
    /// </summary>
    public int getPrevCardIdx(int idx)
    {
        if (idx <= 0) return cardsId.Length - 1;
        return idx - 1;
    }
    public void initCardPos()
    {
        // Slot 1's starting position is the centre that setCardsSize measures distance from.
        baseCardPos = (uiCache.listGameObject[3].transform as RectTransform).anchoredPosition;
        cardPosLeftEnd = (uiCache.listGameObject[2].transform as RectTransform).anchoredPosition - new Vector2(400, 0);
        cardPosRightEnd = (uiCache.listGameObject[5].transform as RectTransform).anchoredPosition;
    }
    /// <summary>
    /// Slot i is given card index getPrevCardIdx(i). With ids [a,b,c,d], slots 0 to 3 show d, a, b,
    /// c, so the centre slot 1 starts on the first card.
    /// </summary>
    public void initCardsDisplay()
    {
        for (int i = 0; i < 4; i++)
        {
            uiCache.listGameObject[2 + i].gameObject.GetComponent<DeathAnalysCard>().setCardsId(cardsId);
            uiCache.listGameObject[2 + i].gameObject.GetComponent<DeathAnalysCard>().setCardContent(getPrevCardIdx(i));//一开始都置为卡片正面显示
        }
    }

    public void setCardContent(int id, int cardUIId)
    {
        if (cardUIId < 2 && cardUIId > 5)
        {
            return;
        }
        uiCache.listGameObject[2 + cardUIId].GetComponent<UICache>().gameObject.GetComponent<DeathAnalysCard>().setCardContent(id);
    }


    /// <summary>
    /// Moves every slot 0.2 of dis with the default movetime. A card past the left end jumps to the
    /// right end and the other three are placed at 400-unit steps to its left; a card past the
    /// right end does the reverse.
    /// </summary>
    public void moveCards(float dis, float movetime = 0.2f)
    {
        for (int i = 0; i < 4; i++)
        {
            RectTransform rect = uiCache.listGameObject[2 + i].transform as RectTransform;
            Vector2 destpos = rect.anchoredPosition + new Vector2(dis, 0);
            rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, destpos, movetime);
            if (rect.anchoredPosition.x < cardPosLeftEnd.x)
            {
                rect.gameObject.GetComponent<DeathAnalysCard>().setCardDisplay(false);
                rect.anchoredPosition = cardPosRightEnd;


                resetCardsPos(i, false);
            }
            else if (rect.anchoredPosition.x > cardPosRightEnd.x)
            {
                rect.gameObject.GetComponent<DeathAnalysCard>().setCardDisplay(true);
                rect.anchoredPosition = cardPosLeftEnd;

                resetCardsPos(i, true);

            }

        }
        // Scale and overlay alpha are recomputed after every move; this is also where reaching the
        // centre stops the movement.
        setCardsSize();
    }
    /// <summary>
    /// Example: a card 200 units from the centre gives disPercent 0.5, scale 1 - 0.15 * 0.5 =
    /// 0.925, front alpha 0.5 and back overlay alpha 0.1. Within 5 units the card counts as
    /// centred, drawn at scale 1, and all movement stops.
    /// </summary>
    public void setCardsSize()
    {
        for (int i = 0; i < 4; i++)
        {
            //0-400为放大阶段   发现是PC-200距离中点为中间显示                                                                         
            float dis = (uiCache.listGameObject[2 + i].transform as RectTransform).anchoredPosition.x - baseCardPos.x;
            float disPercent = Mathf.Abs(dis);
            disPercent = disPercent / 400;
            if (Mathf.Abs(dis) >= 400)
            {
                disPercent = 1;
            }
            else if (Mathf.Abs(dis) < 5)
            {
                disPercent = 0;
                onMidSingal(i);
            }


            float y = 1 - (scaleOffset * disPercent);

            uiCache.listGameObject[2 + i].transform.localScale = y * Vector3.one;
            uiCache.listGameObject[2 + i].GetComponent<UICache>().listGameObject[2].GetComponent<Image>().color = new Color(1, 1, 1, 1f * (1 - disPercent));
            uiCache.listGameObject[2 + i].GetComponent<UICache>().listGameObject[3].GetComponent<Image>().color = new Color(1, 1, 1, 0.2f * disPercent);
        }
    }

    /// <summary>
    /// Re-spaces the other three slots from the wrapped one. For a card now at the right end, it
    /// walks backwards through slot order and places them 400, 800 and 1200 units to its left; for
    /// the left end it walks forwards and places them to its right. Each is lerped 0.2 toward its
    /// target rather than snapped.
    /// </summary>
    public void resetCardsPos(int baseIdx, bool isLeft)//idx当前轴卡牌,isLeft重置排布是在左侧还是右侧
    {
        Vector2 axisPos = (uiCache.listGameObject[2 + baseIdx].transform as RectTransform).anchoredPosition;
        int tempIdx = baseIdx;

        for (int i = 0; i < 3; i++)
        {
            if (!isLeft)
            {
                tempIdx = getPreviousCardUIIdx(tempIdx);
            }
            else
            {
                tempIdx = getNextCardUIIdx(tempIdx);
            }

            RectTransform rect = uiCache.listGameObject[2 + tempIdx].transform as RectTransform;
            Vector2 destpos = axisPos + (i + 1) * new Vector2(isLeft ? 400f : -400f, 0);
            rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, destpos, 0.2f);
        }
    }

    /// <summary>
    /// The slot index is not used; any card reaching the centre stops all carousel motion.
    /// </summary>
    public void onMidSingal(int curMidCardUIIdx)
    {
        stopMovingCards();
    }

    public void stopMovingCards()
    {
        touchMoveTemp = Vector2.zero;
    }



    /// <summary>
    /// Builds showedText from run statistics. Eight sentence kinds are filled from player data, and
    /// empty ones drop out. The theme's deathsequence chooses which sentences appear and in what
    /// order, followed by the theme's boss name after three blank lines.
    /// </summary>
    public void combineText()
    {
        showedText = teststr;
        curThemeCfg = Cfgtheme.Get(Cfgmap.Get(Singleton<MapMgr>.Instance.curMapCfg.mapId).theme);

        if (curThemeCfg == null)
        {
            return;
        }
        isPlayingAni = false;
        // mapGroupUseTime is read as milliseconds. Minutes are rounded and then raised to at least
        // 1, so 200,000 ms gives 3 and 20,000 ms gives 0, which becomes 1.
        TimeSpan time = TimeSpan.FromMilliseconds(SingletonDataPool<DplPlayer>.Instance.mapGroupUseTime);
        float totalMin = (float)time.TotalMinutes;
        totalMin = Mathf.Round(totalMin);
        totalMin = totalMin < 1 ? 1 : totalMin;

        //挑战过的主题
        string theme_Challenged = "";
        // Only passed theme ids 1 to 7 are named, joined with the localized comma.
        for (int i = 0; i < SingletonDataPool<DplPlayer>.Instance.listPassedTheme.Count; i++)
        {
            if (SingletonDataPool<DplPlayer>.Instance.listPassedTheme[i] >= 1 && SingletonDataPool<DplPlayer>.Instance.listPassedTheme[i] <= 7)
            {
                if (i > 0)
                    theme_Challenged += T.t("comma");

                theme_Challenged += T.t(Cfgtheme.Get(SingletonDataPool<DplPlayer>.Instance.listPassedTheme[i]).name ?? "");
            }
        }
        //为助手杀死的怪兽
        int monsterKilledByStar = SingletonDataPool<DplPlayer>.Instance.arrKillMonsterNum[0];
        // Slots 0, 1 and 2 are summed for the total, but only slots 1 and 2 get sentences of their
        // own.
        int monsterKilledByCarrya = SingletonDataPool<DplPlayer>.Instance.arrKillMonsterNum[1];
        int monsterKilledByfox = SingletonDataPool<DplPlayer>.Instance.arrKillMonsterNum[2];
        int monsterTotal = monsterKilledByStar + monsterKilledByCarrya + monsterKilledByfox;
        //由什么杀死了我
        string killByWhat = T.t("trap_name");
        if (SingletonDataPool<DplPlayer>.Instance.lastKillMeType == Scene.ElementType.Monster)
        {
            killByWhat = T.t(Cfgrole.Get(SingletonDataPool<DplPlayer>.Instance.lastKillMeSid).name);
        }
        //本次收集的卡片数量（所有挑战主题里的卡片共计数量）
        int cardsAllCount = SingletonDataPool<DplPlayer>.Instance.GetInGameCards().Count;
        //遭遇最多的主题
        string themeBestMet = "";
        Cfgevent[] events = Cfgevent.GetAll();

        //计算各theme出现概率
        Dictionary<int, Vector2> eventPrecent = new Dictionary<int, Vector2>();//xy各存母数分子
        for (int i = 0; i < events.Length; i++)
        {
            if (!eventPrecent.ContainsKey(events[i].theme))
            {
                eventPrecent.Add(events[i].theme, Vector2.zero);
            }
            eventPrecent[events[i].theme] = new Vector2(eventPrecent[events[i].theme].x + 1, 0);
        }
        for (int i = 0; i < SingletonDataPool<DplPlayer>.Instance.listEvent.Count; i++)
        {
            if (Cfgevent.Get(SingletonDataPool<DplPlayer>.Instance.listEvent[i]) == null)
            {
                continue;
            }
            int theme = Cfgevent.Get(SingletonDataPool<DplPlayer>.Instance.listEvent[i]).theme;
            eventPrecent[theme] = new Vector2(eventPrecent[theme].x, eventPrecent[theme].y + 1);
        }
        //找出概率最高
        int probemaxthemeid = -1;
        float probmax = 0;
        // The first entry seeds the maximum, and ties keep the earlier key.
        foreach (KeyValuePair<int, Vector2> kp in eventPrecent)
        {
            if (probemaxthemeid == -1)
            {
                probemaxthemeid = kp.Key;
                probmax = kp.Value.y / kp.Value.x;
                continue;
            }
            if (kp.Value.y / kp.Value.x > probmax)
            {
                probmax = kp.Value.y / kp.Value.x;
                probemaxthemeid = kp.Key;
            }
        }

        // The theme is named only for ids 1 to 7 that have a config; otherwise themeBestMet stays
        // empty and sentence 8 drops out.
        if (probemaxthemeid >= 1 && probemaxthemeid <= 7 && Cfgtheme.Get(probemaxthemeid) != null)
        {
            themeBestMet = T.t(Cfgtheme.Get(probemaxthemeid).name ?? "") + string.Format("({0}%)", Mathf.Round(probmax * 100));
        }

        string[] descArr = new string[8];
        //o	本次旅途耗时<0>分钟，你共进入探险队<1>轮，。
        string firstSet = getSetence(1, totalMin.ToString());

        // Runs under two minutes show only the first sentence and the boss name.
        if (totalMin < 2)
        {
            showedText = firstSet + "\n\n\n              " + T.t(curThemeCfg.bossname);
            return;
        }
        descArr[0] = firstSet;
        descArr[1] = getSetence(2, theme_Challenged);
        descArr[2] = getSetence(3, cardsAllCount);
        descArr[3] = getSetence(4, monsterTotal);

        descArr[4] = getSetence(5, monsterKilledByCarrya);
        descArr[5] = getSetence(6, monsterKilledByfox);
        // When the killer type is Player, a per-theme giving-up text replaces sentence 7.
        if (SingletonDataPool<DplPlayer>.Instance.lastKillMeType == Scene.ElementType.Player)
        {
            descArr[6] = T.t(string.Format("death_theme_giveup_{0}", curThemeCfg.id));
        }
        else
        {
            descArr[6] = getSetence(7, killByWhat);
        }
        descArr[7] = getSetence(8, themeBestMet);

        // deathsequence is a comma list of sentence numbers, each mapped to descArr[n-1]; for
        // example "1,3,8" joins sentences 1, 3 and 8 in that order.
        string[] idxArr = curThemeCfg.deathsequence.Split(',');//切出所有的1-8的分段数字
        string showdesc = "";
        for (int i = 0; i < idxArr.Length; i++)
        {
            showdesc += descArr[int.Parse(idxArr[i]) - 1];
        }
        showdesc = showdesc + "\n\n\n              " + T.t(curThemeCfg.bossname);
        showedText = showdesc;
    }

    /// <summary>
    /// Zero or negative counts give an empty sentence, so those lines vanish from the summary.
    /// </summary>
    public string getSetence(int idx, int val)
    {
        if (val <= 0)
        {
            return "";
        }
        return getSetence(idx, val.ToString());
    }

    /// <summary>
    /// Returns the theme's list of variant numbers for sentence kind 1 to 8; any other number gives
    /// null.
    /// </summary>
    public int[] getDescRange(int stridx)
    {
        if (curThemeCfg == null)
        {
            return null;
        }
        switch (stridx)
        {
            case 1:
                return curThemeCfg.death1;
            case 2:
                return curThemeCfg.death2;
            case 3:
                return curThemeCfg.death3;
            case 4:
                return curThemeCfg.death4;
            case 5:
                return curThemeCfg.death5;
            case 6:
                return curThemeCfg.death6;
            case 7:
                return curThemeCfg.death7;
            case 8:
                return curThemeCfg.death8;
        }
        return null;
    }


    /// <summary>
    /// Picks a random variant and builds the key death_theme_{theme}_{kind}_{variant}; then
    /// "{kind}" in the localized text is replaced with fill. Theme 3, kind 2, variant 5 gives
    /// death_theme_3_2_5 with "{2}" replaced.
    /// </summary>
    public string getSetence(int idx, string fill)
    {
        if (curThemeCfg == null || fill.Length == 0)
        {
            return "";
        }
        int[] stridx = getDescRange(idx);
        if (stridx == null)
        {
            return "";
        }
        int curidx = UnityEngine.Random.Range(0, stridx.Length);
        return T.t(string.Format("death_theme_{0}_{1}_{2}", curThemeCfg.id, idx, stridx[curidx])).Replace("{" + idx + "}", fill);
    }

    /// <summary>
    /// Sets transform 0's height to curScrollMark and moves transform 1 down by the same amount, so
    /// the bottom piece follows the unrolling edge.
    /// </summary>
    public void spreadDisplay()
    {
        if (cvsTransSize == Vector2.zero)
        {
            cvsTransSize = (uiCache.listTransform[0] as RectTransform).sizeDelta;
            bottomImgTransPos = (uiCache.listTransform[1] as RectTransform).anchoredPosition;
        }
        (uiCache.listTransform[0] as RectTransform).sizeDelta = new Vector2(cvsTransSize.x, curScrollMark);
        (uiCache.listTransform[1] as RectTransform).anchoredPosition = new Vector2(bottomImgTransPos.x, bottomImgTransPos.y - curScrollMark);

    }
    public void setDeathAnalysText()
    {
        uiCache.listText[2].text = showedText;
    }

    /// <summary>
    /// Starts the typewriter once per showing. If the text has no typewriter component,
    /// isPlayingAni stays false and each Tick tries again.
    /// </summary>
    public void showText()
    {
        if (isPlayingAni)
        {
            return;
        }
        if (uiCache.listText[2].gameObject.TryGetComponent<UIEff_Typewriter>(out UIEff_Typewriter textAni))
        {
            isPlayingAni = true;
            Debug.LogWarning("Showtext :" + showedText);
            textAni.playAni(showedText);
        }

    }
    /// <summary>
    /// Shows the whole typewriter text at once.
    /// </summary>
    public void skipTextAni()
    {
        if (isSkip)
        {
            return;
        }

        //跳过文本动画
        if (uiCache.listText[2].gameObject.TryGetComponent<UIEff_Typewriter>(out UIEff_Typewriter textAni))
        {
            isSkip = true;

            textAni.showText();
        }
    }



    /// <summary>
    /// Adds dis to the scroller's normalized y position; Tick passes the raw drag delta y.
    /// </summary>
    public void moveDesc(float dis, float movetime = 0.2f)
    {
        if ((uiCache.listTransform[2].TryGetComponent<ScrollRectEx>(out ScrollRectEx descScroller)))
        {
            descScroller.normalizedPosition = descScroller.normalizedPosition + new Vector2(0, dis);
        }
    }

    public void moveToTop()
    {
        if ((uiCache.listTransform[2].TryGetComponent<ScrollRectEx>(out ScrollRectEx descScroller)))
        {
            descScroller.MoveToItem(uiCache.listText[2].rectTransform, 0, 0);
        }
    }




}
