/*
 * Runs a full-screen, game-pausing fuse screen in three steps: step 1 picks an equipment from a
 * list filtered by tab, step 2 picks one of three stone options, step 3 picks a second equipment
 * of the same sub type, and confirming there calls DplPlayer.Fuse. One pool of eight reused row
 * widgets shows the list for the current step, windowed by a separate start index per list and
 * redrawn by FlushEquipList together with the matching tips panel. Step changes go through
 * OnBtnConfirm and OnBtnBack, which set stepIndex, seed the shared fadeDelta and assign fadeState.
 * The fadeState value picks an InitFade branch that toggles widgets and a DoFade branch that
 * animates until it returns true. Keyboard keys, on-screen buttons, pointer clicks and held arrow
 * keys all lead into SelectList, SelectTab, OnBtnSort, OnBtnConfirm and OnBtnBack.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipFuseUI : UIScene
{
    public override string PrefabPath { get { return "ui/panel/equip_fuse/equip_fuse_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.FIRST; } }
    public override bool InterruptEvent { get { return true; } }
    public override bool isFullScreen { get { return true; } }
    /// <summary>
    /// The panel is kept when closed, so the fields below carry over between openings; OnReappear
    /// puts them back to the step 1 layout.
    /// </summary>
    public override bool DestroyWhenClose { get { return false; } }
    public override bool PauseGame { get { return true; } }

    /// <summary>
    /// The eight row widgets: the template row from the prefab plus seven clones made in
    /// OnUIResLoaded. Row i shows list item startShowIndex + i for the list of the current step.
    /// </summary>
    private List<UICache> listEquCache = new List<UICache>();
    /// <summary>
    /// Step 1 candidates: Equipment entries of the current tab, leaving out quality 7.
    /// InitEquipListLeft rebuilds the list and SortItem orders it.
    /// </summary>
    public List<Equipment> listEquipLeft = new List<Equipment>();
    /// <summary>
    /// Step 3 candidates: other equipment with the same sub type as the chosen left item, leaving
    /// out the left item itself and quality 7.
    /// </summary>
    public List<Equipment> listEquipRight = new List<Equipment>();
    /// <summary>
    /// Ranges over 0..maxTabCount-1. Tab 0 shows every sub type, tab 7 filters on sub type 0, and
    /// any other tab filters on the sub type equal to its index.
    /// </summary>
    private int currTabIndex = 0; //列表tab
    private int currLeftIndex = 0; //强化列表选择
    private int currRightIndex = 0; //碎片列表选择
    private int maxTabCount = 0; 
    /// <summary>
    /// Stone option 0..2 chosen in step 2. It indexes Cfgglobal.FUSE_COST, and currFuseIndex +
    /// 50000 is the prop id whose count OnBtnConfirm checks before fusing.
    /// </summary>
    private int currFuseIndex = 0; //当前碎片
    /// <summary>
    /// OnBtnSort, OnBtnBack and OnBtnConfirm ignore input until fadeState is None. The transitions
    /// change stepIndex before their animation starts, so SelectList already sees the target step
    /// while the animation runs.
    /// </summary>
    private int stepIndex = 0; //当前步骤  1选择装备 2选石头 3选碎片
    /// <summary>
    /// Cached sizes of listEquipLeft and listEquipRight, set by the Init methods. SelectList and
    /// the CpuStart methods clamp against these counts, not against the lists.
    /// </summary>
    private int totalLeftItemCount = 0;
    private int totalRightItemCount = 0;
    /// <summary>
    /// List index shown in row 0. CpuStartLeftShowIndex and CpuStartRightShowIndex keep it within
    /// 0..total-8.
    /// </summary>
    private int startLeftShowIndex = 0;
    private int startRightShowIndex = 0;
    /// <summary>
    /// Sets both how many row widgets are built and how many items the window shows at once.
    /// </summary>
    private int onePageShowCount = 8;

    /// <summary>
    /// Drives the staggered slide-in of the rows during the Open fade. It starts at 1 and falls
    /// well below zero.
    /// </summary>
    private float itemPosLerp = 0f;

    /// <summary>
    /// Phase of the bouncing scroll arrows in Tick. It runs from -1 to 1 and then wraps back to -1.
    /// </summary>
    private float arrowPosDelta = 0f;
    /// <summary>
    /// Progress of whichever step transition is running, clamped to 0..1. Each transition seeds it
    /// at one end and DoFade drives it toward the other.
    /// </summary>
    private float fadeDelta = 0f;

    //-----------------------------------
    private Transform transArrowUp;
    private Transform transArrowDown;
    private Transform transArrow;
    private Transform transNoWeapon;
    private Transform transNoWeaponTxt;
    private Vector3 arrowPosUp;
    private Vector3 arrowPosDown;

    private Vector3 equipListLeftPos;
    private Vector3 equipListRightPos;
    private Vector3 tips1Pos;
    private Vector3 tips2Pos;
    private Vector3 stone1StartPos;
    private Vector3 stone1EndPos;
    private Vector3 stone2StartPos;
    private Vector3 stone2EndPos;
    private Vector3 stone3StartPos;
    private Vector3 stone3EndPos;

    private Vector3 arrowLeftPos;
    private Vector3 noWeaponLeftPos;
    private Canvas canvasArrow;

    private Sprite spStoneNormal;
    private Sprite spStoneSelect;
    //----------------------------------

    private int putDownUpState;
    /// <summary>
    /// Countdown to the next repeated move: 0.5 after the first press, then 0.1 for each repeat.
    /// </summary>
    private float putDownUpDelta;
    /// <summary>
    /// Sort options returned by EquipSortUI, where 0 means high to low and any other value means
    /// low to high. sortA orders quality; sortB orders level and enhancement level.
    /// </summary>
    private int sortA;
    private int sortB;

    /// <summary>
    /// Wires the buttons, caches rest positions read from the prefab and builds the row pool. It
    /// ends with OnReappear, so the first open and later reopens share one reset path.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        uiCache.listButton[0].onClick.AddListener(OnBtnChoose);
        // Buttons 1 to 4 replay keyboard handling, so a click and a key press take the same path
        // through HandlePress.
        uiCache.listButton[1].onClick.AddListener(() => { HandlePress(KeyCode.Space); });
        uiCache.listButton[2].onClick.AddListener(() => { HandlePress(KeyCode.Tab); });
        uiCache.listButton[3].onClick.AddListener(() => { HandlePress(KeyCode.E); });
        uiCache.listButton[4].onClick.AddListener(() => { HandlePress(KeyCode.Escape); });
        // Buttons 5 to 8 move the tab by -2, -1, +1 and +2. SelectTab wraps the result modulo
        // maxTabCount and does nothing outside step 1.
        uiCache.listButton[5].onClick.AddListener(() => { SelectTab(-2); });
        uiCache.listButton[6].onClick.AddListener(() => { SelectTab(-1); });
        uiCache.listButton[7].onClick.AddListener(() => { SelectTab(1); });
        uiCache.listButton[8].onClick.AddListener(() => { SelectTab(2); });

        transArrowUp = uiCache.listImage[19].transform;
        transArrowDown = uiCache.listImage[20].transform;
        arrowPosUp = transArrowUp.localPosition;
        arrowPosDown = transArrowDown.localPosition;
        canvasArrow = uiCache.listGameObject[15].GetComponent<Canvas>();
        equipListLeftPos = uiCache.listTransform[0].localPosition;
        // The right list position is the left one moved 1490 units to the right. The step 3 arrow
        // in DoFade uses the same offset so it lines up with the moved list.
        equipListRightPos = equipListLeftPos + Vector3.right * 1490;
        tips1Pos = uiCache.listTransform[4].localPosition;
        tips2Pos = uiCache.listTransform[5].localPosition;
        stone1StartPos = uiCache.listTransform[1].localPosition;
        stone2StartPos = uiCache.listTransform[2].localPosition;
        stone3StartPos = uiCache.listTransform[3].localPosition;
        // The three stone panels end at fixed coordinates in step 2. DoFade lerps them there from
        // the start positions read from the prefab just above.
        stone1EndPos = new Vector3(-220, 316);
        stone2EndPos = new Vector3(-220, 74);
        stone3EndPos = new Vector3(-220, -172);
        spStoneNormal = uiCache.listImage[9].sprite;
        spStoneSelect = uiCache.listImage[8].sprite;
        transArrow = uiCache.listGameObject[15].transform;
        transNoWeapon = uiCache.listGameObject[1].transform;
        noWeaponLeftPos = transNoWeapon.localPosition;
        transNoWeaponTxt = uiCache.listText[41].transform;
        arrowLeftPos = transArrow.localPosition;

        // Row 0 is the prefab row itself, and rows 1..7 are clones under the same parent, so
        // listEquCache.Count equals onePageShowCount.
        listEquCache.Add(uiCache.listGameObject[0].GetComponent<UICache>());
        for (int i = 1; i < onePageShowCount; i++)
        {
            UICache equipCache = GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
            listEquCache.Add(equipCache);
        }
        // Tab indexes wrap modulo this value, and SelectTab loads one weapon tab sprite per index.
        maxTabCount = 8;

        OnReappear();
    }
    /// <summary>
    /// Puts every widget and piece of step state back to the step 1 layout, then starts the list
    /// slide-in.
    /// </summary>
    protected override void OnReappear()
    {
        // Controller hint icons are registered through a 0.01 timeout instead of in this call.
        TimerUtil.SetTimeOut(0.01f, InitController);
        stepIndex = 1;
        putDownUpState = 0;
        uiCache.listText[34].text = T.t("equip_fuse_step1");
        uiCache.listTransform[0].localPosition = equipListLeftPos;
        uiCache.listTransform[4].localPosition = tips1Pos;
        // The step 3 tips panel waits 1700 units to the right of its rest position until the 2to3
        // transition brings it in.
        uiCache.listTransform[5].localPosition = tips2Pos + Vector3.right * 1700;
        uiCache.listTransform[1].localPosition = stone1StartPos;
        uiCache.listTransform[2].localPosition = stone2StartPos;
        uiCache.listTransform[3].localPosition = stone3StartPos;
        uiCache.listGameObject[15].SetActive(true);
        transArrow.localPosition = arrowLeftPos;
        transNoWeapon.localPosition = noWeaponLeftPos;
        transNoWeapon.localScale = Vector3.one;
        transNoWeaponTxt.localScale = Vector3.one;
        uiCache.listGameObject[16].SetActive(false);
        uiCache.listGameObject[17].SetActive(false);
        uiCache.listGameObject[18].SetActive(false);
        uiCache.listButton[2].gameObject.SetActive(true);
        uiCache.listButton[3].gameObject.SetActive(true);
        uiCache.listImage[21].enabled = false;
        uiCache.listImage[22].enabled = false;
        // Shows how many of props 50000, 50001 and 50002 the player holds. These are the ids
        // OnBtnConfirm checks for currFuseIndex 0, 1 and 2.
        uiCache.listText[42].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50000).ToString();
        uiCache.listText[43].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50001).ToString();
        uiCache.listText[44].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50002).ToString();
        itemPosLerp = 1;
        fadeState = FadeState.Open;
        currTabIndex = 0;
        // stepIndex is already 1 and currTabIndex 0, so SelectTab(0) passes its guard, rebuilds
        // and sorts the left list, redraws rows and tips, and restarts the Open fade.
        SelectTab(0);
    }
    protected override void OnSortingOrderChange()
    {
        // Keeps the arrow's own canvas one sorting order above the panel canvas, so the arrow
        // draws over the list rows.
        canvasArrow.sortingOrder = canvas.sortingOrder + 1;
    }
    /// <summary>
    /// Does the one-time widget setup for the transition named by state. DoFade then does the
    /// motion frame by frame.
    /// </summary>
    protected override void InitFade(FadeState state)
    {
        switch (state)
        {
            case FadeState.Open: //浏览装备
                uiCache.listGameObject[19].SetActive(false);
                uiCache.listGameObject[20].SetActive(false);
                uiCache.listGameObject[21].SetActive(false);
                // Calling DoFade with zero delta while itemPosLerp is 1 puts every row at x = -600
                // at once. The slide-in therefore starts from that offset, not from x 0 where
                // FlushEquipList leaves the rows.
                DoFade(state, 0);
                break;
            case FadeState.EquipFuse1to2: //-> 选石头
                uiCache.listGameObject[15].SetActive(false);
                uiCache.listGameObject[16].SetActive(true);
                uiCache.listGameObject[17].SetActive(true);
                uiCache.listGameObject[18].SetActive(true);
                uiCache.listButton[2].gameObject.SetActive(false);
                uiCache.listButton[3].gameObject.SetActive(false);
                //-------------------------------
                uiCache.listText[37].text = T.t("confirm_choose");
                // Stone counts are refreshed on entering step 2 so the counts beside each option
                // are current.
                uiCache.listText[42].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50000).ToString();
                uiCache.listText[43].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50001).ToString();
                uiCache.listText[44].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50002).ToString();
                break;
            case FadeState.EquipFuse2to1: //<- 选石头
                // stepIndex is already 1 here, so FlushEquipList redraws the left list with its
                // own window and selection instead of the right list.
                FlushEquipList();
                uiCache.listImage[21].enabled = false;
                uiCache.listImage[22].enabled = false;
                uiCache.listGameObject[15].SetActive(true);
                transArrow.localPosition = arrowLeftPos;
                transNoWeapon.localPosition = noWeaponLeftPos;
                transNoWeapon.localScale = Vector3.one;
                transNoWeaponTxt.localScale = Vector3.one;
                uiCache.listGameObject[16].SetActive(false);
                uiCache.listGameObject[17].SetActive(false);
                uiCache.listGameObject[18].SetActive(false);
                uiCache.listGameObject[19].SetActive(false);
                uiCache.listGameObject[20].SetActive(false);
                uiCache.listGameObject[21].SetActive(false);
                uiCache.listButton[2].gameObject.SetActive(true);
                uiCache.listButton[3].gameObject.SetActive(true);
                uiCache.listTransform[5].localPosition = tips2Pos + Vector3.right * 1000;
                uiCache.listText[37].text = T.t("confirm_choose");
                break;
            case FadeState.EquipFuse2to3: //-> 选装备2
                // Builds the right list from the currently selected left item and sorts it with
                // the same sortA and sortB. Its window is computed before FlushEquipList, which
                // reads the right list because stepIndex is already 3.
                InitEquipListRight();
                SortItem(listEquipRight);
                CpuStartRightShowIndex();
                FlushEquipList();
                FlushRightTips();
                // The no-weapon panel jumps 1960 units right and is flipped on x, and its text
                // transform is flipped as well. DoFade then slides the panel from this offset to
                // 1360.
                transNoWeapon.localPosition = noWeaponLeftPos + Vector3.right * 1960;
                transNoWeapon.localScale = new Vector3(-1, 1, 1);
                transNoWeaponTxt.localScale = new Vector3(-1, 1, 1);
                uiCache.listGameObject[16].SetActive(false);
                uiCache.listGameObject[17].SetActive(false);
                uiCache.listGameObject[18].SetActive(false);
                uiCache.listButton[2].gameObject.SetActive(true);
                // In step 3 the sort button stays, but the tab button is hidden because SelectTab
                // only works in step 1.
                uiCache.listButton[3].gameObject.SetActive(false);
                uiCache.listText[37].text = T.t("fuse");
                break;
            case FadeState.EquipFuse3to2: //<- 选装备2
                uiCache.listGameObject[15].SetActive(false);
                uiCache.listGameObject[20].SetActive(false);
                uiCache.listButton[2].gameObject.SetActive(false);
                uiCache.listButton[3].gameObject.SetActive(false);
                uiCache.listText[37].text = T.t("confirm_choose");
                break;
        }
    }
    /// <summary>
    /// Moves the widgets for the given transition by one frame and returns true once it has
    /// finished. A state with no branch here counts as finished at once.
    /// </summary>
    protected override bool DoFade(FadeState state, float delta)
    {
        if(state == FadeState.Open)
        {
            // Row i is fully in place once itemPosLerp <= -0.2 * i, so rows arrive one after
            // another. With 8 items the fade ends at itemPosLerp <= -7, which is 8/7 units of
            // delta after the start. With no items the end test (<= 1) is already true.
            itemPosLerp -= delta * 7f;
            for (int i = 0; i < onePageShowCount; i++)
            {
                UICache cache = listEquCache[i];
                Vector3 vec3 = cache.listTransform[0].localPosition;
                vec3.x = -600 * Mathf.Clamp01(itemPosLerp + i * 0.2f);
                cache.listTransform[0].localPosition = vec3;
            }
            return itemPosLerp <= 1 - Mathf.Min(onePageShowCount, totalLeftItemCount);
        }
        else if (state == FadeState.EquipFuse1to2) //-> 选石头
        {
            // fadeDelta rises by 6 per unit of delta, so a full 0-to-1 transition takes about 1/6
            // unit.
            fadeDelta += delta * 6f;
            fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
            // As fadeDelta goes to 1, the list slides up to 600 units left and the step 1 tips up
            // to 400 left, while the three stones lerp to their end positions.
            uiCache.listTransform[0].localPosition = equipListLeftPos + Vector3.left * fadeDelta * 600;
            uiCache.listTransform[4].localPosition = tips1Pos + Vector3.left * fadeDelta * 400;
            uiCache.listTransform[1].localPosition = Vector3.Lerp(stone1StartPos, stone1EndPos, fadeDelta);
            uiCache.listTransform[2].localPosition = Vector3.Lerp(stone2StartPos, stone2EndPos, fadeDelta);
            uiCache.listTransform[3].localPosition = Vector3.Lerp(stone3StartPos, stone3EndPos, fadeDelta);
            if (fadeDelta >= 1)
            {
                // The stone selection widgets appear only after the motion ends.
                // FlushTipsMaskAndLine then draws the state for the stone that is currently
                // selected.
                uiCache.listGameObject[19].SetActive(true);
                uiCache.listGameObject[21].SetActive(true);
                FlushTipsMaskAndLine();
                //------------------------
                uiCache.listText[34].text = T.t("equip_fuse_step2");
                return true;
            }
            return false;
        }
        else if (state == FadeState.EquipFuse2to1) //<- 选石头
        {
            // Exactly reverses 1to2, driving fadeDelta back to 0. After a fuse this transition is
            // seeded at 0.1, so only the last tenth of the motion plays.
            fadeDelta -= delta * 6f;
            fadeDelta = fadeDelta < 0 ? 0 : fadeDelta;
            uiCache.listTransform[0].localPosition = equipListLeftPos + Vector3.left * fadeDelta * 600;
            uiCache.listTransform[4].localPosition = tips1Pos + Vector3.left * fadeDelta * 400; ;
            uiCache.listTransform[1].localPosition = Vector3.Lerp(stone1StartPos, stone1EndPos, fadeDelta);
            uiCache.listTransform[2].localPosition = Vector3.Lerp(stone2StartPos, stone2EndPos, fadeDelta);
            uiCache.listTransform[3].localPosition = Vector3.Lerp(stone3StartPos, stone3EndPos, fadeDelta);
            if (fadeDelta <= 0)
            {
                uiCache.listText[34].text = T.t("equip_fuse_step1");
                return true;
            }
            return false;
        }
        else if (state == FadeState.EquipFuse2to3) //-> 选装备2
        {
            // As fadeDelta drops from 1 to 0, the list moves from 1000 units right of
            // equipListRightPos onto it and the step 3 tips come in from 1000 right. The no-weapon
            // offset shrinks from 1960 to 1360.
            fadeDelta -= delta * 6f;
            fadeDelta = fadeDelta < 0 ? 0 : fadeDelta;
            uiCache.listTransform[0].localPosition = equipListRightPos + Vector3.right * fadeDelta * 1000;
            uiCache.listTransform[5].localPosition = tips2Pos + Vector3.right * fadeDelta * 1000; ;
            transNoWeapon.localPosition = noWeaponLeftPos + Vector3.right * (1360 + 600 * fadeDelta);

            if (fadeDelta <= 0)
            {
                uiCache.listGameObject[20].SetActive(true);
                uiCache.listGameObject[15].SetActive(true);
                // The arrow comes back under the right list, moved by the same 1490 units as
                // equipListRightPos.
                transArrow.localPosition = arrowLeftPos + Vector3.right * 1490;
                //------------------
                uiCache.listText[34].text = T.t("equip_fuse_step3");
                return true;
            }
            return false;
        }
        else if (state == FadeState.EquipFuse3to2) //<- 选装备2
        {
            // Reverses 2to3: the list and the step 3 tips slide back out to the right, and the
            // stone widgets return once fadeDelta reaches 1.
            fadeDelta += delta * 6f;
            fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
            uiCache.listTransform[0].localPosition = equipListRightPos + Vector3.right * fadeDelta * 1000;
            uiCache.listTransform[5].localPosition = tips2Pos + Vector3.right * fadeDelta * 1000; ;
            transNoWeapon.localPosition = noWeaponLeftPos + Vector3.right * (1360 + 600 * fadeDelta);

            if (fadeDelta >= 1)
            {
                uiCache.listGameObject[16].SetActive(true);
                uiCache.listGameObject[17].SetActive(true);
                uiCache.listGameObject[18].SetActive(true);
                //--------------------
                uiCache.listText[34].text = T.t("equip_fuse_step2");
                return true;
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// Fills the fixed labels of both tips panels, the stone hints and the button captions from
    /// localisation keys.
    /// </summary>
    public override void InitLanguage()
    {
        uiCache.listText[3].text = T.t("base_att");
        uiCache.listText[21].text = T.t("base_att");
        uiCache.listText[35].text = T.t("other_att");
        uiCache.listText[32].text = T.t("other_att");
        uiCache.listText[36].text = T.t("choose");
        uiCache.listText[37].text = T.t("confirm_choose");
        uiCache.listText[38].text = T.t("sort");
        uiCache.listText[39].text = T.t("switch_type");
        uiCache.listText[40].text = T.t("back_close");
        uiCache.listText[15].text = T.t("stone1_tips");
        uiCache.listText[16].text = T.t("stone2_tips");
        uiCache.listText[17].text = T.t("stone3_tips");
        uiCache.listText[41].text = T.t("no_type_weapon");
        uiCache.listText[45].text = T.t("fuse_expend");
    }

    /// <summary>
    /// Registers hint icons for five actions under this panel's root name, pairing a keyboard key
    /// name with one or two gamepad control names.
    /// </summary>
    private void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "choose", uiCache.listImage[14], "u_d", new string[] { "gp_dpad_up", "gp_dpad_down" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "confirm_choose", uiCache.listImage[15], "space", new string[] { "gp_buttonSouth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "sort", uiCache.listImage[16], "kb_tab", new string[] { "gp_select" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "switch_type", uiCache.listImage[17], T.t("kb_q") + "/" + T.t("kb_e"), new string[] { "gp_leftShoulder", "gp_rightShoulder" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "close", uiCache.listImage[18], "kb_esc", new string[] { "gp_buttonEast" });
    }
    protected override void Tick(float delta)
    {
        arrowPosDelta += delta * 2;
        // arrowPosDelta climbs from -1 to 1 over one unit of delta and then wraps to -1, so add
        // goes 10 to 0 to 10. The up arrow bobs upward and the down arrow downward in a steady
        // cycle.
        arrowPosDelta = arrowPosDelta > 1 ? -1 : arrowPosDelta;
        float add = arrowPosDelta < 0 ? -arrowPosDelta * 10 : arrowPosDelta * 10;
        transArrowUp.localPosition = arrowPosUp + Vector3.up * add;
        transArrowDown.localPosition = arrowPosDown + Vector3.down * add;

        if (putDownUpState != 0)
        {
            // Held-key repeat runs only in the two list steps. In step 2 the stone choice moves
            // once per press.
            if(stepIndex == 1 || stepIndex == 3)
            {
                putDownUpDelta -= delta;
                if(putDownUpDelta <= 0)
                {
                    // After the first 0.5 delay set in HandlePress, the selection moves again
                    // every 0.1 while the key stays held.
                    putDownUpDelta = 0.1f;
                    SelectList(putDownUpState);
                }
            }
        }
    }
    protected override void OnClose()
    {

    }

    /// <summary>
    /// Moves the selection one down and wraps from the last item to the first: the index is set to
    /// -1 so SelectList(1) lands on 0. For example, with 5 items and index 4, the index becomes -1
    /// and then 0. An empty list is ignored. In step 2 it moves to the next stone.
    /// </summary>
    private void OnBtnChoose()
    {
        //动一下
        if(stepIndex == 1)
        {
            if (totalLeftItemCount == 0)
                return;
            if(currLeftIndex >= totalLeftItemCount - 1)
                currLeftIndex = -1;
        }
        else if(stepIndex == 3)
        {
            if (totalRightItemCount == 0)
                return;
            if (currRightIndex >= totalRightItemCount - 1)
                currRightIndex = -1;
        }
        SelectList(1);
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Space:
                OnBtnConfirm();
                break;
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                // Escape closes the panel only from step 1; from any other step it goes back one
                // step.
                if (stepIndex == 1)
                    Close();
                else
                    OnBtnBack();
                break;
            case KeyCode.UpArrow:
            case KeyCode.DownArrow:
                // The first press moves right away. Tick then repeats the move after 0.5 for as
                // long as the key is held.
                putDownUpDelta = 0.5f;
                putDownUpState = code == KeyCode.UpArrow ? -1 : 1;
                SelectList(putDownUpState);
                break;
            case KeyCode.Q:
                SelectTab(-1);
                break;
            case KeyCode.E:
                SelectTab(1);
                break;
            case KeyCode.Tab:
                OnBtnSort();
                break;
        }
    }

    protected override void HandleRelease(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                // A release clears the repeat only if it was that key's direction, so letting go
                // of Up while Down is held keeps Down repeating.
                putDownUpState = putDownUpState < 0 ? 0 : putDownUpState;
                break;
            case KeyCode.DownArrow:
                putDownUpState = putDownUpState > 0 ? 0 : putDownUpState;
                break;
        }
    }

    /// <summary>
    /// Turns a click on a row widget into a move relative to the current selection. For example,
    /// with window start 3 and selection 5, the selection is in row 2; clicking row 6 gives add 4
    /// and selection 9. Clicks that miss every row are ignored.
    /// </summary>
    protected override void OnPointerDown(PointerEventData eventData)
    {
        GameObject obj = eventData.pointerEnter;
        for (int i = 0; i < listEquCache.Count; i++)
        {
            if (obj == listEquCache[i].gameObject)
            {
                int currIndex = stepIndex == 1 ? currLeftIndex : currRightIndex;
                int startShowIndex = stepIndex == 1 ? startLeftShowIndex : startRightShowIndex;
                int listIndex = currIndex - startShowIndex;
                int add = i - listIndex;
                SelectList(add);
                return;
            }
        }
    }
    /// <summary>
    /// Opens EquipSortUI for the list of the current step. It does nothing in step 2, during a
    /// transition, or when the list has fewer than two items.
    /// </summary>
    private void OnBtnSort()
    {
        if (stepIndex == 2)
            return;
        if (fadeState != FadeState.None)
            return;
        AudioUtil.PlayClick();
        List<Equipment> listItem = stepIndex == 1 ? listEquipLeft : listEquipRight;
        if (listItem.Count < 2)
            return;
        AudioUtil.PlayClick();
        EquipSortUI.Open((increaseA, increaseB) =>
        {
            // Re-sorts only if the chosen options differ from the stored ones. It then redraws the
            // rows and the tips panel of the current step.
            if (sortA == increaseA && sortB == increaseB)
                return;
            sortA = increaseA;
            sortB = increaseB;
            SortItem(listItem);
            FlushEquipList();
            if (stepIndex == 1)
                FlushLeftTips();
            else
                FlushRightTips();
        }, sortA, sortB, false);
    }
    /// <summary>
    /// Sorts in place: equipped items first, then marked items, then quality ordered by sortA, then
    /// level and enhancement level, both ordered by sortB. For example, with sortA 0, two
    /// unequipped, unmarked items of quality 5 and 3 sort 5 first.
    /// </summary>
    private void SortItem(List<Equipment> listItem)
    {
        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        listItem.Sort((Equipment a, Equipment b) =>
        {
            // The comparator reads sortA and sortB during the sort, so they have to be stored
            // before SortItem runs, as the OnBtnSort callback does.
            bool isEquipedA = dpl.IsEquiped(a.id);
            bool isEquipedB = dpl.IsEquiped(b.id);
            if (isEquipedA != isEquipedB)
            {
                if (isEquipedA)
                    return -1;
                else
                    return 1;
            }
            else if (a.mark != b.mark)
            {
                if (a.mark)
                    return -1;
                else
                    return 1;
            }
            else
            {
                if (a.quality != b.quality)
                {
                    if (sortA == 0)
                        return b.quality - a.quality;
                    else
                        return a.quality - b.quality;
                }
                if (a.level != b.level)
                {
                    if (sortB == 0)
                        return b.level - a.level;
                    else
                        return a.level - b.level;
                }
                if (sortB == 0)
                    return b.enhancementLevel - a.enhancementLevel;
                else
                    return a.enhancementLevel - b.enhancementLevel;
            }
        });
    }

    /// <summary>
    /// Only steps 2 and 3 can go back. Each back transition seeds fadeDelta at the end its DoFade
    /// branch starts from: 1 for 2to1 and 0 for 3to2.
    /// </summary>
    private void OnBtnBack()
    {
        if (fadeState != FadeState.None)
            return;
        AudioUtil.PlayClick();
        if (stepIndex == 2)
        {
            stepIndex = 1;
            fadeDelta = 1;
            fadeState = FadeState.EquipFuse2to1;
        }
        else if (stepIndex == 3)
        {
            stepIndex = 2;
            fadeDelta = 0;
            fadeState = FadeState.EquipFuse3to2;
        }
    }

    /// <summary>
    /// Moves forward one step, or in step 3 checks the costs and asks for confirmation before
    /// fusing.
    /// </summary>
    private void OnBtnConfirm()
    {
        if (fadeState != FadeState.None)
            return;
        AudioUtil.PlayClick();
        if (stepIndex == 1)
        {
            // Step 2 needs a left item, because InitEquipListRight later reads
            // listEquipLeft[currLeftIndex].
            if (listEquipLeft.Count == 0)
                return;
            stepIndex = 2;
            fadeDelta = 0f;
            fadeState = FadeState.EquipFuse1to2;
        }
        else if (stepIndex == 2)
        {
            stepIndex = 3;
            fadeDelta = 1;
            fadeState = FadeState.EquipFuse2to3;
        }
        else if (stepIndex == 3)
        {
            if (listEquipRight.Count == 0)
                return;
            // Soul is checked first, then the stone count. Each failure shows a message and leaves
            // the step as it is; for example, a cost of 300 with 200 soul fills lack_of_soul with
            // 300 and 200.
            int cost = Cfgglobal.FUSE_COST[currFuseIndex];
            int soul = SingletonDataPool<DplPlayer>.Instance.soul;
            if (cost > soul)
            {
                SysInfoUI.OpenWith(string.Format(T.t("lack_of_soul"), cost, soul));
                return;
            }
            int id = currFuseIndex + 50000;
            if (SingletonDataPool<DplPlayer>.Instance.GetPropCount(id) == 0)
            {
                SysInfoUI.OpenWith(T.t("lack_of_stone"));
                return;
            }
            // The fuse runs only when the confirmation callback receives 1.
            YesNoUI.OpenWith(T.t("fuse_tips"), T.t("yes"), T.t("no"), string.Empty, (int res) =>
            {
                if (res == 1)
                {
                    // The left item is captured before InitEquipListLeft rebuilds the list. That
                    // way EquipFuseOkUI receives the fused item even though the selection is reset
                    // to the top.
                    Equipment leftEquip = listEquipLeft[currLeftIndex];
                    SingletonDataPool<DplPlayer>.Instance.Fuse(leftEquip, listEquipRight[currRightIndex], currFuseIndex);
                    //---------------------
                    InitEquipListLeft();
                    SortItem(listEquipLeft);
                    CpuStartLeftShowIndex();
                    FlushLeftTips();
                    stepIndex = 1;
                    // Returns to step 1 through the 2to1 transition seeded at 0.1, a short
                    // settling motion. That branch of InitFade also hides the step 2 and step 3
                    // widgets and redraws the left list.
                    fadeDelta = 0.1f;
                    uiCache.listText[42].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50000).ToString();
                    uiCache.listText[43].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50001).ToString();
                    uiCache.listText[44].text = SingletonDataPool<DplPlayer>.Instance.GetPropCount(50002).ToString();
                    fadeState = FadeState.EquipFuse2to1;
                    EquipFuseOkUI.OpenWith(leftEquip);
                }
            }, 0f, 1);
        }
    }

    /// <summary>
    /// Rebuilds the left list from the player's equipment, keeping Equipment entries that are not
    /// quality 7 and pass the tab filter, then moves the selection and window to the top. For
    /// example, tab 3 keeps sub type 3, tab 7 keeps sub type 0 and tab 0 keeps everything.
    /// </summary>
    private void InitEquipListLeft()
    {
        List<AbsItem> equipments = SingletonDataPool<DplPlayer>.Instance.listEquipment;
        listEquipLeft.Clear();
        int ecSubType = currTabIndex == 0 ? -1 : (currTabIndex == 7 ? 0 : currTabIndex);
        for (int i = 0; i < equipments.Count; i++)
        {
            Equipment equip = equipments[i] as Equipment;
            if (equip != null && equip.quality != 7)
            {
                if (ecSubType == -1 || equip.cfgequip.sub_type == ecSubType)
                    listEquipLeft.Add(equip);
            }
        }
        totalLeftItemCount = listEquipLeft.Count;
        currLeftIndex = 0;
        startLeftShowIndex = 0;
    }
    /// <summary>
    /// Requires a non-empty listEquipLeft and a valid currLeftIndex. The list is ordered by the
    /// order of the player's equipment until SortItem runs.
    /// </summary>
    private void InitEquipListRight()
    {
        List<AbsItem> equipments = SingletonDataPool<DplPlayer>.Instance.listEquipment;
        listEquipRight.Clear();
        int subType = listEquipLeft[currLeftIndex].cfgequip.sub_type;
        int leftEquipId = listEquipLeft[currLeftIndex].id;
        for (int i = 0; i < equipments.Count; i++)
        {
            Equipment equip = equipments[i] as Equipment;
            if (equip != null && equip.quality != 7 && equip.id != leftEquipId && equip.cfgequip.sub_type == subType)
            {
                listEquipRight.Add(equip);
            }
        }
        totalRightItemCount = listEquipRight.Count;
        currRightIndex = 0;
        startRightShowIndex = 0;
    }
    /// <summary>
    /// Keeps the selection inside the window. Reaching the top row scrolls so the selection sits in
    /// row 1, and reaching row 6 or lower scrolls so it sits in row 6; the result is then clamped
    /// to 0..total-8. With 20 items, selecting 7 from start 0 gives start 1, and selecting 19 gives
    /// 13, clamped to 12, which turns the down arrow off.
    /// </summary>
    private void CpuStartLeftShowIndex()
    {
        startLeftShowIndex = currLeftIndex <= startLeftShowIndex ? currLeftIndex - 1 :
                (currLeftIndex >= startLeftShowIndex + onePageShowCount - 2 ? currLeftIndex - onePageShowCount + 2 : startLeftShowIndex);
        startLeftShowIndex = startLeftShowIndex > totalLeftItemCount - onePageShowCount ? totalLeftItemCount - onePageShowCount : startLeftShowIndex;
        startLeftShowIndex = startLeftShowIndex < 0 ? 0 : startLeftShowIndex;

        uiCache.listImage[19].enabled = startLeftShowIndex > 0;
        // The scroll arrows show only when items are hidden above or below. With 8 items or fewer
        // both stay off, because the start is clamped to 0.
        uiCache.listImage[20].enabled = startLeftShowIndex < totalLeftItemCount - onePageShowCount;
    }
    /// <summary>
    /// Applies the same window rule as CpuStartLeftShowIndex to the right list and drives the same
    /// two arrow images.
    /// </summary>
    private void CpuStartRightShowIndex()
    {
        startRightShowIndex = currRightIndex <= startRightShowIndex ? currRightIndex - 1 :
                 (currRightIndex >= startRightShowIndex + onePageShowCount - 2 ? currRightIndex - onePageShowCount + 2 : startRightShowIndex);
        startRightShowIndex = startRightShowIndex > totalRightItemCount - onePageShowCount ? totalRightItemCount - onePageShowCount : startRightShowIndex;
        startRightShowIndex = startRightShowIndex < 0 ? 0 : startRightShowIndex;

        uiCache.listImage[19].enabled = startRightShowIndex > 0;
        uiCache.listImage[20].enabled = startRightShowIndex < totalRightItemCount - onePageShowCount;
    }
    /// <summary>
    /// Draws the window of the current step's list into the eight rows. Rows past the end are
    /// hidden, and the no-weapon panel shows only when the list is empty.
    /// </summary>
    private void FlushEquipList()
    {
        int startShowIndex = stepIndex == 1 ? startLeftShowIndex : startRightShowIndex;
        int totalItemCount = stepIndex == 1 ? totalLeftItemCount : totalRightItemCount;
        List<Equipment> listItem = stepIndex == 1 ? listEquipLeft : listEquipRight;
        int currIndex = stepIndex == 1 ? currLeftIndex : currRightIndex;
        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        for (int i = 0; i < onePageShowCount; i++)
        {
            int showIndex = startShowIndex + i;
            if (showIndex >= totalItemCount)
            {
                listEquCache[i].gameObject.SetActive(false);
                continue;
            }
            UICache cache = listEquCache[i];
            Equipment equip = listItem[showIndex];
            cache.gameObject.SetActive(true);
            // Each row's inner offset goes back to x 0 here, so only an Open fade started after
            // this call slides the rows in.
            cache.listTransform[0].localPosition = Vector3.zero;
            cache.gameObject.SetActive(true);
            cache.listText[0].text = equip.GetShowName(false);
            cache.listText[0].color = UIUtil.arrQualityColor[equip.quality];
            cache.listImage[0].sprite = UIUtil.GetIconBg(equip.quality);
            cache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
            // The selected row gets the highlighted background and the matching enhancement badge
            // style.
            cache.listImage[2].sprite = UIUtil.GetListItemBg(currIndex == showIndex);
            cache.listImage[2].SetNativeSize();
            cache.listImage[3].gameObject.SetActive(equip.enhancementLevel > 0);
            cache.listImage[3].sprite = UIUtil.GetEquipEnhanceLevelBg(currIndex == showIndex ? 1 : 0);
            cache.listImage[4].enabled = dpl.IsEquiped(equip.id);
            cache.listImage[5].enabled = equip.mark;
            cache.listText[1].text = string.Format("+{0}", equip.enhancementLevel);
        }
        uiCache.listGameObject[1].SetActive(totalItemCount == 0);
    }
    /// <summary>
    /// Applies a relative move to the selection of the current step. In steps 1 and 3 the index is
    /// clamped, not wrapped, and the rows redraw only if it changed; for example, index 8 of 10
    /// items with +4 becomes 9. In step 2 values above 2 become 0 and values below 0 become 2.
    /// </summary>
    private void SelectList(int addIndex)
    {
        if (stepIndex == 1)
        {
            int currIndex = currLeftIndex;
            currLeftIndex += addIndex;
            currLeftIndex = currLeftIndex >= totalLeftItemCount ? totalLeftItemCount - 1 : currLeftIndex;
            currLeftIndex = currLeftIndex < 0 ? 0 : currLeftIndex;
            if(currIndex != currLeftIndex)
            {
                AudioUtil.PlayClick();
                CpuStartLeftShowIndex();
                FlushEquipList();
                FlushLeftTips();
            }
        }
        else if(stepIndex == 2)
        {
            AudioUtil.PlayClick();
            currFuseIndex += addIndex;
            currFuseIndex = currFuseIndex > 2 ? 0 : currFuseIndex;
            currFuseIndex = currFuseIndex < 0 ? 2 : currFuseIndex;
            for (int i = 0; i <= 2; i++)
            {
                // Stone option i uses image 8 + i, so images 8 to 10 switch between the normal and
                // selected sprites.
                uiCache.listImage[8 + i].sprite = i == currFuseIndex ? spStoneSelect : spStoneNormal;
            }
            FlushTipsMaskAndLine();
        }
        else if(stepIndex == 3)
        {
            int currIndex = currRightIndex;
            currRightIndex += addIndex;
            currRightIndex = currRightIndex >= totalRightItemCount ? totalRightItemCount - 1 : currRightIndex;
            currRightIndex = currRightIndex < 0 ? 0 : currRightIndex;
            if (currIndex != currRightIndex)
            {
                AudioUtil.PlayClick();
                CpuStartRightShowIndex();
                FlushEquipList();
                FlushRightTips();
            }
        }
    }
    /// <summary>
    /// Moves the tab by addIndex with wraparound and rebuilds the left list, only in step 1. The
    /// single add or subtract of maxTabCount wraps correctly for moves between -8 and 8; for
    /// example, tab 7 plus 2 gives 1 and tab 0 minus 2 gives 6.
    /// </summary>
    private void SelectTab(int addIndex)
    {
        if (stepIndex != 1)
            return;
        AudioUtil.PlayPageTurning();
        currTabIndex += addIndex;
        currTabIndex = currTabIndex >= maxTabCount ? currTabIndex - maxTabCount : currTabIndex;
        currTabIndex = currTabIndex < 0 ? currTabIndex + maxTabCount : currTabIndex;
        for (int i = 0; i < 5; i++)
        {
            // The five tab images show tabs currTab-2 to currTab+2, with the middle one (i == 2)
            // using the "b" sprite and the others "a". For example, currTab 0 shows 6, 7, 0, 1, 2.
            int index = currTabIndex - 2 + i;
            index = index >= maxTabCount ? index - maxTabCount : index;
            index = index < 0 ? index + maxTabCount : index;
            Image image = uiCache.listImage[i];
            image.sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/weapon" + index + (i == 2 ? "b.png" : "a.png"));
            image.SetNativeSize();
        }
        InitEquipListLeft();
        SortItem(listEquipLeft);
        CpuStartLeftShowIndex();
        FlushEquipList();
        FlushLeftTips();
        itemPosLerp = 1;
        fadeState = FadeState.Open;
    }
    /// <summary>
    /// Fills the step 1 tips panel for the selected left item, or blanks it with quality 1 header
    /// art when the list is empty.
    /// </summary>
    private void FlushLeftTips()
    {
        Equipment equip = listEquipLeft.Count == 0 ? null : listEquipLeft[currLeftIndex];
        if (equip != null)
        {
            uiCache.listImage[5].sprite = UIUtil.GetTipsHeadBg(equip.quality);
            uiCache.listImage[31].sprite = UIUtil.GetTipsHeadBg2(equip.quality);
            uiCache.listImage[6].sprite = UIUtil.GetIconBg(equip.quality);
            uiCache.listImage[7].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
            uiCache.listImage[6].enabled = true;
            uiCache.listImage[7].enabled = true;
            uiCache.listText[0].text = equip.GetShowName(true);
            uiCache.listText[1].text = T.t("equip_type" + equip.cfgequip.sub_type);
            uiCache.listText[2].text = string.Format(T.t("equip_level"), equip.level);
            // attrs entries 23 and 24 appear as a "min-max" range when either is non-zero.
            // Otherwise sub type 4 shows shield ratios indexed by the player's ability level for
            // the current hero type, and any other item shows placeholders.
            int min = equip.attrs[23];
            int max = equip.attrs[24];
            if (min != 0 || max != 0)
            {
                uiCache.listText[47].text = T.t("hurt");
                uiCache.listText[48].text = "---";
                uiCache.listText[49].text = min + "-" + max;
                uiCache.listText[50].text = string.Empty;
            }
            else if (equip.cfgequip.sub_type == 4)
            {
                uiCache.listText[47].text = T.t("fight_back_ratio");
                uiCache.listText[48].text = T.t("damage_ratio");
                var shieldEquipSkill = Cfgshield_skill.Get(equip.skill);
                int heroType = Singleton<Scene.LogicScene>.Instance.self.cfg.type;
                uiCache.listText[49].text = shieldEquipSkill.fight_back_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(heroType, RogueSkillAbility.SHIELD_FIGHT_BACK_RATIO)] + "%";
                uiCache.listText[50].text = shieldEquipSkill.damage_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(heroType, RogueSkillAbility.SHIELD_DAMAGE_RATIO)] + "%";
            }
            else
            {
                uiCache.listText[47].text = "---";
                uiCache.listText[48].text = "---";
                uiCache.listText[49].text = string.Empty;
                uiCache.listText[50].text = string.Empty;
            }
            int addCount = 0;
            // Scans baseAttrs 2 to 20 in order and shows the first five non-zero values in rows 0
            // to 4. Unused rows are hidden by the loop below.
            for (int i = 2; i <= 20; i++)
            {
                if (equip.baseAttrs[i] != 0)
                {
                    uiCache.listGameObject[addCount + 2].SetActive(true);
                    uiCache.listText[addCount + 4].text = T.t(("att_" + i));
                    uiCache.listText[addCount + 9].text = equip.baseAttrs[i].ToString();
                    addCount++;
                    if (addCount >= 5)
                        break;
                }
            }
            for (int i = addCount; i < 5; i++)
            {
                uiCache.listGameObject[i + 2].SetActive(false);
            }
            if (equip.equipSkillCount > 0)
            {
                Cfgequip_skill skill = Cfgequip_skill.Get(equip.arrEquipSkill[0]);
                // The skill value is shown as its distance from 1000 in tenths, with one decimal:
                // 1250 shows 25.0 and 800 shows 20.0.
                float am = Mathf.Abs(equip.arrEquipSkillDamage[0] - 1000) * 0.1f;
                uiCache.listText[14].text = string.Format(T.t(skill.desc), am.ToString("f1"));
            }
            else
            {
                uiCache.listText[14].text = string.Empty;
            }
        }
        else
        {
            uiCache.listImage[5].sprite = UIUtil.GetTipsHeadBg(1);
            uiCache.listImage[31].sprite = UIUtil.GetTipsHeadBg2(1);
            uiCache.listImage[6].enabled = false;
            uiCache.listImage[7].enabled = false;
            uiCache.listText[0].text = string.Empty;
            uiCache.listText[1].text = string.Empty;
            uiCache.listText[2].text = string.Empty;
            uiCache.listText[47].text = "---";
            uiCache.listText[48].text = "---";
            uiCache.listText[49].text = string.Empty;
            uiCache.listText[50].text = string.Empty;
            for (int i = 0; i < 5; i++)
            {
                uiCache.listGameObject[i + 2].SetActive(false);
            }
            uiCache.listText[14].text = string.Empty;
        }
    }
    /// <summary>
    /// Works like FlushLeftTips but fills the step 3 panel, which has its own images, texts and
    /// attribute rows 9 to 13.
    /// </summary>
    private void FlushRightTips()
    {
        Equipment equip = listEquipRight.Count == 0 ? null : listEquipRight[currRightIndex];
        if (equip != null)
        {
            uiCache.listImage[11].sprite = UIUtil.GetTipsHeadBg(equip.quality);
            uiCache.listImage[32].sprite = UIUtil.GetTipsHeadBg2(equip.quality);
            uiCache.listImage[12].sprite = UIUtil.GetIconBg(equip.quality);
            uiCache.listImage[13].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
            uiCache.listImage[12].enabled = true;
            uiCache.listImage[13].enabled = true;
            uiCache.listText[18].text = equip.GetShowName(true);
            uiCache.listText[19].text = T.t("equip_type" + equip.cfgequip.sub_type);
            uiCache.listText[20].text = string.Format(T.t("equip_level"), equip.level);
            int min = equip.attrs[23];
            int max = equip.attrs[24];
            if (min != 0 || max != 0)
            {
                uiCache.listText[51].text = T.t("hurt");
                uiCache.listText[52].text = "---";
                uiCache.listText[53].text = min + "-" + max;
                uiCache.listText[54].text = string.Empty;
            }
            else if (equip.cfgequip.sub_type == 4)
            {
                uiCache.listText[51].text = T.t("fight_back_ratio");
                uiCache.listText[52].text = T.t("damage_ratio");
                var shieldEquipSkill = Cfgshield_skill.Get(equip.skill);
                int heroType = Singleton<Scene.LogicScene>.Instance.self.cfg.type;
                uiCache.listText[53].text = shieldEquipSkill.fight_back_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(heroType, RogueSkillAbility.SHIELD_FIGHT_BACK_RATIO)] + "%";
                uiCache.listText[54].text = shieldEquipSkill.damage_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(heroType, RogueSkillAbility.SHIELD_DAMAGE_RATIO)] + "%";
            }
            else
            {
                uiCache.listText[51].text = "---";
                uiCache.listText[52].text = "---";
                uiCache.listText[53].text = string.Empty;
                uiCache.listText[54].text = string.Empty;
            }
            int addCount = 0;
            for (int i = 2; i <= 20; i++)
            {
                if (equip.baseAttrs[i] != 0)
                {
                    uiCache.listGameObject[addCount + 9].SetActive(true);
                    uiCache.listText[addCount + 22].text = T.t(("att_" + i));
                    uiCache.listText[addCount + 27].text = equip.baseAttrs[i].ToString();
                    addCount++;
                    if (addCount >= 5)
                        break;
                }
            }
            for (int i = addCount; i < 5; i++)
            {
                uiCache.listGameObject[i + 9].SetActive(false);
            }
            if (equip.equipSkillCount > 0)
            {
                Cfgequip_skill skill = Cfgequip_skill.Get(equip.arrEquipSkill[0]);
                float am = Mathf.Abs(equip.arrEquipSkillDamage[0] - 1000) * 0.1f;
                uiCache.listText[33].text = string.Format(T.t(skill.desc), am.ToString("f1"));
            }
            else
            {
                uiCache.listText[33].text = string.Empty;
            }
        }
        else
        {
            uiCache.listImage[11].sprite = UIUtil.GetTipsHeadBg(1);
            uiCache.listImage[32].sprite = UIUtil.GetTipsHeadBg2(1);
            uiCache.listImage[12].enabled = false;
            uiCache.listImage[13].enabled = false;
            uiCache.listText[18].text = string.Empty;
            uiCache.listText[19].text = string.Empty;
            uiCache.listText[20].text = string.Empty;
            uiCache.listText[51].text = "---";
            uiCache.listText[52].text = "---";
            uiCache.listText[53].text = string.Empty;
            uiCache.listText[54].text = string.Empty;
            for (int i = 0; i < 5; i++)
            {
                uiCache.listGameObject[i + 9].SetActive(false);
            }
            uiCache.listText[33].text = string.Empty;
        }
    }
    /// <summary>
    /// Shows the widgets for the chosen stone. Image 21 is hidden for stone 1 and image 22 for
    /// stone 0, while each of images 23 to 30 shows for exactly one stone.
    /// </summary>
    private void FlushTipsMaskAndLine()
    {
        uiCache.listImage[21].enabled = currFuseIndex != 1;
        uiCache.listImage[22].enabled = currFuseIndex != 0;
        uiCache.listImage[23].enabled = currFuseIndex == 1;
        uiCache.listImage[24].enabled = currFuseIndex == 0;
        uiCache.listImage[25].enabled = currFuseIndex == 1;
        uiCache.listImage[26].enabled = currFuseIndex == 0;
        uiCache.listImage[27].enabled = currFuseIndex == 0;
        uiCache.listImage[28].enabled = currFuseIndex == 2;
        uiCache.listImage[29].enabled = currFuseIndex == 1;
        uiCache.listImage[30].enabled = currFuseIndex == 2;
        // The cost of the chosen stone is shown against the player's current soul in "cost/soul"
        // form, the same two values OnBtnConfirm compares.
        uiCache.listText[46].text = Cfgglobal.FUSE_COST[currFuseIndex] + "/" + SingletonDataPool<DplPlayer>.Instance.soul;
    }
}
