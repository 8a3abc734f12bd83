/*
 * A full-screen panel that serves two modes from one class: raising the enhancement level of one
 * equipment piece (uiState 0) and breaking selected pieces down into materials (uiState 1). The
 * static openers set the mode and call OnReappear, which runs Init to reset texts, the type filter
 * and the focus. The player's equipment is filtered by type into tempEquips, sorted, and drawn
 * through a fixed set of row widgets that show the slice from minEquipIndex to maxEquipIndex,
 * while selectIndex points into tempEquips. Keys, gamepad, bottom buttons and pointer taps all
 * lead into HandlePress, SelectItem or SelectType, which redraw the rows, the attribute preview
 * and the material list. Enhancing and breaking down change the player data first and rebuild the
 * list one frame later through TimerUtil.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using ScrollRect = UnityEngine.UI.ScrollRect;
using Random = UnityEngine.Random;
using Text = UnityEngine.UI.Text;
using UnityEngine.Events;

using ThinkingAnalytics;
using LogicScene = Scene.LogicScene;
using Scene;
using Spine.Unity;

/*
 * upInfo:
 * listGameObject:
 *  1: equipItemsRoot
 *  2: equipAttrs
 *  3: typeUI
 *  4: 底部按钮区
 *  5: equip_list_item
 *  6: item_list_item
 *  7: scrollRect
 *  8: equip_info
 *  9: tips
 *  10: enhance_anim
 * listText:
 *  0: 当前强化次数
 *  8: 升级所需素材标题
 *  7: 废弃锻造台或已达到最高级装备强化等级文本
 * listTransform:
 *  0:upArrow
 *  1:downArrow
 */

public class BlacksmithUI : UIScene
{
    public override string PrefabPath { get { return "ui/panel/equipment/blacksmith_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.FIRST; } }
    public override bool isFullScreen { get { return true; } }
    public override bool DestroyWhenClose { get { return true; } }
    /// <summary>
    /// Set only by OpenEnhancement and OpenExtractor before OnReappear; Init, HandlePress, SetItems
    /// and FlushItemsState read it to pick texts and to decide whether Space runs Enhancement or
    /// Extractor.
    /// </summary>
    int uiState;//0 强化  1 分解
    /// <summary>
    /// Index into tempEquips, not into the row widgets. -1 means nothing is focused: GetSelectEquip
    /// turns -1 into 0, and callers set -1 before SelectItem(0) so that call is not skipped as
    /// unchanged.
    /// </summary>
    private int selectIndex = -1;
    /// <summary>
    /// Filter used by FlushEquips: 0 keeps every piece, 7 keeps sub_type 0, other values keep the
    /// matching sub_type. It is -1 only between Init's reset and its SelectType(0).
    /// </summary>
    private int type = -1;
    /// <summary>
    /// Highest type index; SelectType wraps past it to 0 and below 0 back to it, and the tab strip
    /// uses it to pin the last tab.
    /// </summary>
    private int maxType = 7;
    /// <summary>
    /// Row widgets in sibling order under equipItemsRoot; their count is the size of the visible
    /// window over tempEquips.
    /// </summary>
    List<UICache> equipUICaches;
    private UICache equipAttrs;
    string[] attr_name;
    /// <summary>
    /// Tab strip; its listImage holds pairs, background at even index and type icon at the
    /// following odd index.
    /// </summary>
    private UICache typeUI;
    /// <summary>
    /// Time since the panel opened; drives the bobbing of the scroll arrows and is reset only on
    /// FadeState.Open.
    /// </summary>
    float clock;
    /// <summary>
    /// Reset by InitFade on open and on every type change, advanced by DoFade.
    /// </summary>
    float progress;
    /// <summary>
    /// Blocks a second Enhancement while the animation and the deferred refresh are pending; every
    /// exit path of Enhancement clears it again.
    /// </summary>
    bool enhanmancing = false;
    /// <summary>
    /// Set when an equipped piece is enhanced, so that OnClose pushes the equipment to the logic
    /// scene.
    /// </summary>
    bool flushAttr = false;

    private UICache bottom_btn;

    /// <summary>
    /// Row backgrounds indexed by row state: 0 plain, 1 focused, 2 chosen for breakdown.
    /// </summary>
    Sprite[] equipListBg;
    private GameObject item_list_item;
    private GameObject equip_list_item;
    private ScrollRectEx itemsList;
    private Text max;
    /// <summary>
    /// Ids rather than list positions, so the breakdown choice survives re-sorting and refiltering.
    /// </summary>
    public List<int> selectEquips;
    private RectTransform upArrow;
    private RectTransform downArrow;

    /// <summary>
    /// Raised when the enhance animation completes; Tick then slides the focused row's
    /// listTransform[1] in and clears it again.
    /// </summary>
    bool showEnhanceAnim = false;
    private SkeletonGraphic enhance_anim;

    /// <summary>
    /// The rows show tempEquips from minEquipIndex up to but not including maxEquipIndex; row k
    /// shows tempEquips[minEquipIndex + k].
    /// </summary>
    private int minEquipIndex;
    private int maxEquipIndex;
    /// <summary>
    /// True when items lie above or below the window; Tick shows the matching arrow from these.
    /// </summary>
    private bool top;
    private bool bottom;
    private float enhanceAnimClock;

    /// <summary>
    /// Zero-based, while equip.quality is one higher: SortEquip and SelectEquipsByQuality add 1, so
    /// Rare (3) matches quality 4.
    /// </summary>
    private enum EquipQuality
    {
        Low = 0,
        Normal,
        Magic,
        Rare,
        Gold,
        Unique
    }

    /// <summary>
    /// Caches widget references from the prefab's uiCache slots listed in the header comment and
    /// wires the bottom buttons; Init and everything after it use these references.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        equipAttrs = uiCache.listGameObject[2].GetComponent<UICache>();
        typeUI = uiCache.listGameObject[3].GetComponent<UICache>();
        bottom_btn = uiCache.listGameObject[4].GetComponent<UICache>();

        // One sprite per row state, loaded as item_bg_0 to item_bg_2.
        equipListBg = new Sprite[3];
        for (int i = 0; i < equipListBg.Length; i++)
        {
            equipListBg[i] = ResCenter.Instance.Load<Sprite>(String.Format("ui/atlas/equipment/item_bg_{0}.png", i));
        }

        equip_list_item = uiCache.listGameObject[5];
        item_list_item = uiCache.listGameObject[6];
        itemsList = uiCache.listGameObject[7].GetComponent<ScrollRectEx>();
        max = uiCache.listText[7];
        upArrow = uiCache.listTransform[0] as RectTransform;
        downArrow = uiCache.listTransform[1] as RectTransform;

        enhance_anim = uiCache.listGameObject[10].GetComponent<SkeletonGraphic>();

        equipUICaches = new List<UICache>();
        Transform equipItemsRoot = uiCache.listGameObject[1].transform;
        // Rows are taken in child order, which OnPointerUp relies on when it maps a sibling index
        // to a list position.
        for (int i = 0; i < equipItemsRoot.childCount; i++)
        {
            var item = equipItemsRoot.GetChild(i).GetComponent<UICache>();
            equipUICaches.Add(item);
        }

        registerBtns();
    }
    /// <summary>
    /// Routes every bottom button's click to btnClickEvent with its own index. RemoveAllListeners
    /// keeps a repeated call from stacking handlers.
    /// </summary>
    void registerBtns()
    {
        for (int i = 0; i < bottom_btn.listGameObject.Count; i++)
        {
            // A for loop shares one variable across iterations, so without this copy every closure
            // would see the final value of i.
            int btnidx = i;
            var btn = bottom_btn.listGameObject[i];
            btn.GetComponent<Button>().onClick.RemoveAllListeners();
            btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                btnClickEvent(btnidx);
            });
        }
    }

    /// <summary>
    /// Init must run first because it rebuilds the list and focus that the fade and controller
    /// setup show.
    /// </summary>
    protected override void OnReappear()
    {
        Init();
        fadeState = FadeState.Open;
        InitController();
        HelpUI.OpenWith(8);
    }

    /// <summary>
    /// 进入铁匠铺
    /// </summary>
    public static void OpenEnhancement()
    {
        var ui = UIManager.Instance.FindOrOpenScene<BlacksmithUI>();
        ui.uiState = 0;
        ui.OnReappear();
    }
    /// <summary>
    /// 进入分解器
    /// </summary>
    public static void OpenExtractor()
    {
        var ui = UIManager.Instance.FindOrOpenScene<BlacksmithUI>();
        ui.uiState = 1;
        ui.OnReappear();
    }

    public override void InitLanguage()
    {
        base.InitLanguage();
        // Indexed by attribute slot j in FlushEquipAttrs to build the attribute icon path; slots
        // 23 and 24 are skipped there because they are shown as the damage range.
        attr_name = new string[] {
                        "none", "none", "att_hp", "att_atk", "att_def",
                        "att_matk", "att_mdef", "att_nimble", "att_lucky", "att_crit",
                        "att_crit_damage", "att_reduce_damage", "att_atk_speed", "att_bloodsucking", "att_hp_recover",
                        "att_ice", "att_fire", "att_poison", "att_thunder", "att_light",
                        "att_dark", "att_exp", "att_exp", "att_damage", "att_damage"
                    };
        uiCache.listText[10].text = T.t("base_att");
        uiCache.listText[11].text = T.t("other_att");
    }

    public void InitController()
    {
        // The filter button (2) and the check button (3) exist only in breakdown mode.
        bottom_btn.listGameObject[2].SetActive(uiState == 1);
        bottom_btn.listGameObject[3].SetActive(uiState == 1);

        // Each action's prompt is registered under the panel root's name; OnClose removes them all
        // by that same name.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enhance", bottom_btn.listImage[4],
            "space",
            "gp_buttonSouth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Check", bottom_btn.listImage[3],
            "kb_r",
            "gp_buttonWest");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "ChangeType", bottom_btn.listImage[1],
            T.t("kb_q") + "/" + T.t("kb_e"),
            "gp_leftShoulder", "gp_rightShoulder");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", bottom_btn.listImage[0],
            "u_d",
            "gp_dpad_up", "gp_dpad_down");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", bottom_btn.listImage[7],
            "kb_esc",
            "gp_buttonEast");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Extractor", bottom_btn.listImage[2],
            "kb_f",
            "gp_buttonNorth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Sort", bottom_btn.listImage[6],
            "kb_tab",
            "gp_select");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Mark", bottom_btn.listImage[5],
            "kb_c",
            "gp_rightTrigger");
    }
    protected override void InitFade(FadeState state)
    {
        base.InitFade(state);
        // The clock resets only on open, so the arrow bobbing keeps its phase across type changes,
        // while progress restarts on both.
        if (state == FadeState.Open)
        {
            clock = 0;
        }
        if (state == FadeState.EquipChangeType || state == FadeState.Open)
        {
            progress = 0;
        }
    }
    protected override bool DoFade(FadeState state, float delta)
    {
        progress += delta;
        return false;
    }

    List<Equipment> tempEquips = null;
    /// <summary>
    /// Rebuilds tempEquips in place from the player's full equipment list. Type 0 keeps all; type 7
    /// takes sub_type 0 pieces, and through the last branch also any piece whose sub_type is 7; for
    /// example type 3 keeps only sub_type 3. The result is unsorted until one of the sort methods
    /// runs.
    /// </summary>
    private List<Equipment> FlushEquips()
    {
        if (tempEquips == null)
        {
            tempEquips = new List<Equipment>();
        }
        tempEquips.Clear();
        List<AbsItem> equips = SingletonDataPool<DplPlayer>.Instance.listEquipment;
        for (int i = 0; i < equips.Count; i++)
        {
            var equip = (equips[i] as Equipment);
            if (type == 0)
            {
                tempEquips.Add(equip);
            }
            else if (type == 7 && equip.cfgequip.sub_type == 0)
            {
                tempEquips.Add(equip);
            }
            else if (type != 0 && equip.cfgequip.sub_type == type)
            {
                tempEquips.Add(equip);
            }
        }

        return tempEquips;
    }

    void Init()
    {
        type = -1;
        flushAttr = false;
        selectEquips = new List<int>();
        if (uiState == 0)
        {
            uiCache.listText[8].text = T.t("equip_enhancement_need_items");
        }
        if (uiState == 1)
        {
            uiCache.listText[8].text = T.t("equip_extractor_items");
        }

        if (uiState == 0)
        {
            bottom_btn.listText[4].text = T.t("equip_enhancement_btn");
        }

        if (uiState == 1)
        {
            bottom_btn.listText[4].text = T.t("equip_extractor_btn");
        }

        bottom_btn.listText[0].text = T.t("choose");
        bottom_btn.listText[1].text = T.t("equip_enhancement_switch_type");
        bottom_btn.listText[2].text = T.t("bottom_btn_1");
        bottom_btn.listText[3].text = T.t("equip_enhancement_check");
        bottom_btn.listText[5].text = T.t("bottom_btn_3");
        bottom_btn.listText[6].text = T.t("bottom_btn_2");
        bottom_btn.listText[7].text = T.t("back");

        uiCache.listText[9].text = T.t("no_type_weapon");

        // type is -1 at this point; SelectType(0) below refilters with the all-types filter and
        // sets up focus and materials.
        FlushEquips();
        ClearSelect();
        selectIndex = -1;

        SelectType(0);

        // Sorts again by the stored authorities and returns focus and window to the top.
        SortEquipsFlush();
    }

    private void FLushEquipListState()
    {
        // Shows the tips object only when the current filter leaves no equipment.
        this.uiCache.listGameObject[9].SetActive(tempEquips.Count <= 0);
    }

    /// <summary>
    /// LINQ ordering is stable, so pieces of the given quality move to the front and all others
    /// keep their previous relative order; the result is a new list assigned to tempEquips.
    /// </summary>
    private void SortEquip(EquipQuality eq)
    {
        var state = (int)eq + 1;
        tempEquips = tempEquips.OrderByDescending(x => x.quality == state).ToList();
    }
    /// <summary>
    /// Keys in order: equipped first, marked first, then quality and level, then id. An authority
    /// of 0 negates its key, so descending: with quality authority 0, quality 5 (key -5) comes
    /// before quality 3 (key -3); a nonzero authority sorts ascending.
    /// </summary>
    private void SortEquipByQualityAndLevel()
    {
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        var quality = dpl.GetBlacksmithSortAuthority(0);
        var level = dpl.GetBlacksmithSortAuthority(1);
        tempEquips = tempEquips.OrderByDescending(x => dpl.IsEquiped(x.id)).ThenByDescending(x => x.mark).
                ThenBy(x => (quality == 0 ? -1 : 1) * x.quality).
                ThenBy(x => (level == 0 ? -1 : 1) * x.level).
                ThenBy(x => x.id).ToList();
    }

    /// <summary>
    /// Draws tempEquips from minEquipIndex into the rows, gives each row a state (1 for the focused
    /// item, 2 for an item chosen for breakdown in mode 1, else 0), and updates the arrow flags.
    /// </summary>
    private void FlushEquipListItems()
    {
        for (int i = minEquipIndex; i < maxEquipIndex; i++)
        {
            {
                // The window can be larger than the list, for example right after ClearSelect.
                if (i >= tempEquips.Count)
                    break;
                var showIndex = i - minEquipIndex;
                var equip = tempEquips[i];
                var uiCache = equipUICaches[showIndex];
                uiCache.gameObject.SetActive(true);
                SetEquipItem(uiCache, equip);
                var state = 0;
                if (selectIndex == i)
                {
                    state = 1;
                }
                else if (uiState == 1)
                {
                    state = selectEquips.Contains(equip.id) ? 2 : 0;
                }

                ChangeEquipListItemState(showIndex, state, equip);
            }
        }
        top = minEquipIndex > 0;
        bottom = maxEquipIndex < tempEquips.Count;
        // Starts at the list length as a row index; it hides rows only when the list is shorter
        // than the rows, where ClearSelect and SelectItem's clamping keep the window at 0.
        for (int j = tempEquips.Count; j < equipUICaches.Count; j++)
        {
            equipUICaches[j].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills one row from an equipment piece. The background is set to the state 0 sprite here and
    /// ChangeEquipListItemState replaces it afterwards, so the two are called in that order.
    /// </summary>
    void SetEquipItem(UICache item, Equipment equip)
    {
        //显示数据
        //1、品质背景
        var bg = UIUtil.GetIconBg(equip.quality);
        item.listImage[0].sprite = bg;
        //2、装备图标
        var icon = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
        item.listImage[1].sprite = icon;
        //3、背包状态图标
        item.listImage[2].sprite = equipListBg[0];
        //4、穿戴状态图标
        item.listImage[3].enabled = SingletonDataPool<DplPlayer>.Instance.IsEquiped(equip.id);
        //5、标记状态图标
        item.listImage[5].enabled = equip.mark;

        //选中状态图标
        item.listGameObject[0].SetActive(false);
        //装备名称
        item.listText[0].text = equip.GetShowName();

        //等级背景
        bool isLevelShow = equip.enhancementLevel > 0;
        item.listImage[4].gameObject.SetActive(isLevelShow);
        item.listText[1].gameObject.SetActive(isLevelShow);
        if (isLevelShow)
        {
            item.listImage[4].sprite = UIUtil.GetEquipEnhanceLevelBg(0);
            item.listText[1].text = $"+{equip.enhancementLevel}";
        }
        // Runs for every drawn row and shows the info panel whenever the filtered list is not
        // empty.
        FlushEquipState();
    }
    /// <summary>
    /// Central input handler; bottom buttons arrive here through btnClickEvent. Up and Down clear
    /// each other's hold flag so Tick repeats only one direction.
    /// </summary>
    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                AudioUtil.PlayClick();
                pressDown = false;
                pressUp = true;
                SelectItem(false);
                break;
            case KeyCode.DownArrow:
                AudioUtil.PlayClick();
                pressUp = false;
                pressDown = true;
                SelectItem(true);
                break;
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                Close();
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();

                // Space runs the action of the current mode, enhancing the focused piece or
                // breaking down the chosen ones.
                if (uiState == 0)
                {
                    Enhancement();
                }
                if (uiState == 1)
                {
                    Extractor();
                }
                break;
            case KeyCode.Q:
                AudioUtil.PlayPageTurning();
                SelectType(false);
                break;
            case KeyCode.E:
                AudioUtil.PlayPageTurning();
                SelectType(true);
                break;
            // Toggles the focused piece in or out of the breakdown choice; ignored in enhancement
            // mode.
            case KeyCode.R:
                if (uiState == 1)
                {
                    AudioUtil.PlayClick();
                    SelectExtractorItem();
                }

                break;
            case KeyCode.F:
                if (uiState == 1)
                {
                    AudioUtil.PlayClick();
                    // Opens the quality filter with the stored setting; the callback stores the
                    // new setting, then either reports that nothing matches or asks for
                    // confirmation, and only a dialog result of 1 breaks all matching pieces down.
                    EquipScreeUI.Open(set =>
                    {
                        SingletonDataPool<DplPlayer>.Instance.blacksmithScreeAuthority = set;
                        if (GetSelectByQuality().Count <= 0)
                        {
                            SysInfoUI.OpenWith(T.t("screeing_tips_1_text"));
                        }
                        else
                        {
                            YesNoUI.OpenWith(T.t("screeing_tips_text"), T.t("setting_btn_2"), T.t("no"), null,  x =>
                            {
                                if (x == 1)
                                {
                                    ExtractorAllByQualityAuthor();
                                }
                            });
                        }
                    }, 1, SingletonDataPool<DplPlayer>.Instance.blacksmithScreeAuthority);
                }
                break;
            //锁定
            case KeyCode.C:
                AudioUtil.PlayClick();
                MarkEquip();
                FlushLockButtonState();
                break;
            //排序锁定过滤
            case KeyCode.Tab:
                AudioUtil.PlayClick();
                var dpl = SingletonDataPool<DplPlayer>.Instance;
                EquipSortUI.Open((a, b) =>
                {
                    dpl.SetBlacksmithSortAuthority(0, a == 1);
                    dpl.SetBlacksmithSortAuthority(1, b == 1);
                    SortEquipsFlush();
                }, dpl.GetBlacksmithSortAuthority(0), dpl.GetBlacksmithSortAuthority(1));
                break;
        }
    }

    /// <summary>
    /// The label offers the opposite of the current mark, so a marked piece shows the unmark text.
    /// GetSelectEquip may turn a selectIndex of -1 into 0 here.
    /// </summary>
    private void FlushLockButtonState()
    {
        var equip = GetSelectEquip();
        if (equip == null)
        {
            return;
        }
        bool isMark = equip.mark;
        bottom_btn.listText[5].text = T.t(isMark ? "un_mark" : "mark");
    }

    /// <summary>
    /// Maps a button index to the key it stands for; index 0 and indexes above 7 only play the
    /// click sound.
    /// </summary>
    void btnClickEvent(int btnidx)
    {
        switch (btnidx)
        {
            case 1:
                HandlePress(KeyCode.E);
                break;
            case 2:
                HandlePress(KeyCode.F);
                break;
            case 3:
                HandlePress(KeyCode.R);
                break;
            case 4:
                HandlePress(KeyCode.Space);
                break;
            case 5:
                HandlePress(KeyCode.C);
                break;
            case 6:
                HandlePress(KeyCode.Tab);
                break;
            case 7:
                HandlePress(KeyCode.Escape);
                break;
            default:
                AudioUtil.PlayClick();
                break;
        }
    }

    /// <summary>
    /// 锁定\解锁选中的装备
    /// </summary>
    private void MarkEquip()
    {
        var equip = GetSelectEquip();
        if (equip == null)
        {
            return;
        }
        equip.mark = !equip.mark;
        // Redraws the focused row before re-sorting, which needs the focus inside the window.
        SetEquipItem(GetSelectEquipUI(), equip);

        // Marked pieces sort ahead of unmarked ones, so the piece can move while selectIndex keeps
        // the same list position.
        SortEquipByQualityAndLevel();

        FlushEquipListItems();

        FlushEquipAttrs();
    }

    /// <summary>
    /// Moves one quality to the front, resets focus and window, and redraws the rows without
    /// refreshing the attribute panel.
    /// </summary>
    private void SortEquipsFlush(EquipQuality state)
    {
        SortEquip(state);
        ClearSelect();
        FlushEquipListItems();
    }

    /// <summary>
    /// Re-sorts by the stored authorities, resets focus to the first item and the window to the
    /// top, redraws, and in enhancement mode rebuilds the material list for the new focus.
    /// </summary>
    public void SortEquipsFlush()
    {
        SortEquipByQualityAndLevel();
        ClearSelect();
        FlushEquipListItems();
        FlushEquipAttrs();
        if (uiState == 0)
        {
            SetItems(GetEnhancementItems());
        }
    }

    /// <summary>
    /// Clearing the hold flags stops Tick's repeat stepping.
    /// </summary>
    protected override void HandleRelease(KeyCode code)
    {
        base.HandleRelease(code);
        switch (code)
        {
            case KeyCode.UpArrow:
                pressUp = false;
                break;
            case KeyCode.DownArrow:
                pressDown = false;
                break;
        }
    }
    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        // A drag that ends over a row scrolls instead of selecting.
        if(eventData.dragging){
            return;
        }

        var go = eventData.pointerEnter;
        UICache item = go.gameObject.GetComponent<UICache>();
        var index = equipUICaches.FindIndex(x => x == item);
        if (item != null && index != -1)
        {
            // Maps the tapped row to a list position: sibling 0 gives minEquipIndex, sibling 7
            // gives maxEquipIndex - 1, others give minEquipIndex + k; with minEquipIndex 3 a tap
            // on sibling 2 selects item 5. SelectItem then slides the window when the tap lands on
            // an edge row.
            int k = item.transform.GetSiblingIndex();
            if (k == 0)
            {
                SelectItem(minEquipIndex);
            }
            else if (k == 7)
            {
                SelectItem(maxEquipIndex - 1);
            }
            else
            {
                SelectItem(minEquipIndex + k);
            }
            return;
        }

        // Works out which type a tapped tab shows, using the same slot rule as FlushType: a is the
        // slot holding the current type and the tapped slot j shows type + j - a. With ten images
        // (five tabs) and type 7, a becomes 2 + 2 = 4, so a tap on slot 1 selects type 4.
        for (var j = 0; j < typeUI.listImage.Count / 2; j++)
        {
            if (typeUI.listImage[j * 2].gameObject == eventData.pointerEnter.gameObject)
            {
                int a = (int)System.Math.Floor(typeUI.listImage.Count / 4f);
                if (type > maxType - 2)
                {
                    a += 2 - (maxType - type);
                }
                else if (type <= typeUI.listImage.Count / 4)
                {
                    // Up to the centre slot the window has not scrolled yet, so the slot index and
                    // the type are the same.
                    a = type;
                }
                SelectType(type + j - a);
                break;
            }
        }
    }

    /// <summary>
    /// Setting index i stands for quality 7 - i, so index 0 is quality 7 and index 6 is quality 1;
    /// only pieces from the current type filter are gathered.
    /// </summary>
    List<AbsItem> GetSelectByQuality()
    {
        var result = new List<AbsItem>();
        for (int i = 0; i < 7; i++)
        {
            if (SingletonDataPool<DplPlayer>.Instance.GetBlacksmithScreeAuthority(i) > 0)
            {
                result.AddRange(GetEquipsByQuality(7 - i));
            }
        }

        return result;
    }

    /// <summary>
    /// Skips equipped and marked pieces so the bulk breakdown never takes them.
    /// </summary>
    public List<Equipment> GetEquipsByQuality(int quality)
    {
        var data = SingletonDataPool<DplPlayer>.Instance;
        return tempEquips.FindAll(x => x.quality == quality && !data.IsEquiped(x.id) && !x.mark);
    }

    private void ExtractorAllByQualityAuthor()
    {
        // The filter result replaces any pieces chosen by hand.
        selectEquips.Clear();

        GetSelectByQuality().ForEach(x => selectEquips.Add(x.id));
        Extractor();
    }

    /// <summary>
    /// Converts the list focus into a row; selectIndex 9 with minEquipIndex 4 gives row 5, so the
    /// focus must lie inside the window.
    /// </summary>
    private UICache GetSelectEquipUI()
    {
        return equipUICaches[selectIndex - minEquipIndex];
    }

    /// <summary>
    /// Hold timer for Up and Down; Tick steps the focus while a direction is held.
    /// </summary>
    float pressTime;
    bool pressUp;
    bool pressDown;
    protected override void Tick(float delta)
    {
        base.Tick(delta);
        clock += delta;

        upArrow.gameObject.SetActive(top);
        downArrow.gameObject.SetActive(bottom);

        if (top)
        {
            // The position changes by a small sine step each frame, so the arrow drifts back and
            // forth around its start; the down arrow's phase is shifted by pi so the two move
            // opposite ways.
            upArrow.anchoredPosition += Vector2.up * Mathf.Sin(clock * 2) * 0.1f;
        }
        if (bottom)
        {
            downArrow.anchoredPosition += Vector2.up * Mathf.Sin(clock * 2 + Mathf.PI) * 0.1f;
        }
        if (showEnhanceAnim == true)
        {
            // a = sin(10 * time) rises from 0, moving x from 250 toward 200 and the alpha from 0
            // toward 1; a reaches 0.9 after about 0.11 s, and the item is then snapped to 200.
            var a = Mathf.Sin(10 * enhanceAnimClock);
            var enhanceItem = GetSelectEquipUI();
            ((RectTransform)enhanceItem.listTransform[1]).anchoredPosition= new Vector2(Mathf.Lerp(250, 200, a), 0);
            enhanceItem.listTransform[1].GetComponent<CanvasGroup>().alpha = a;
            enhanceAnimClock += delta;
            if (a >= 0.9f)
            {
                ((RectTransform)enhanceItem.listTransform[1]).anchoredPosition= new Vector2(200, 0);
                showEnhanceAnim = false;
                enhanceAnimClock = 0;
            }
        }

        if (pressUp || pressDown)
        {
            pressTime += delta;
            // The first repeat comes after more than 0.3 s held; resetting to 0.2 makes the
            // following repeats come about every 0.1 s.
            if (pressTime > 0.3f)
            {
                SelectItem(pressDown);
                pressTime = 0.2f;
            }
        }
        else
        {
            pressTime = 0;
        }
    }

    /// <summary>
    /// Plays the one-shot "active" animation and the sound, then on Complete freezes the animation,
    /// removes the handler and runs the action. The delegate is declared before it is assigned so
    /// the lambda can remove itself; the equipment change happens only inside the action.
    /// </summary>
    private void EnhancementWithAnima(Action action)
    {
        enhance_anim.timeScale = 1;
        SpineUtil.SetAnimationToZeroPlay(enhance_anim, "active", false);
        Singleton<AudioUtil>.Instance.Play2dEffect("Sound/Equip_Enhanced.mp3");
        Spine.AnimationState.TrackEntryDelegate onComplete = null;
        onComplete = te =>
        {
            enhance_anim.timeScale = 0;
            enhance_anim.AnimationState.Complete -= onComplete;
            showEnhanceAnim = true;
            action();
        };
        enhance_anim.AnimationState.Complete += onComplete;
    }

    /// <summary>
    /// Turns a selectIndex of -1 into 0 as a side effect; returns null when the index is past the
    /// end, including an empty list.
    /// </summary>
    Equipment GetSelectEquip()
    {
        if (selectIndex == -1)
        {
            selectIndex = 0;
        }

        if (tempEquips.Count <= selectIndex)
        {
            return null;
        }

        return tempEquips[selectIndex];
    }
    void SelectExtractorItem()
    {
        var equip = GetSelectEquip();
        if (equip == null)
        {
            return;
        }
        int id = equip.id;
        if (!selectEquips.Contains(id))
        {
            selectEquips.Add(id);
            // The row gets state 2 when chosen and falls back to the focused state 1 when removed,
            // since this row holds the focus.
            ChangeEquipListItemState(selectIndex - minEquipIndex, 2, equip);
        }
        else
        {
            selectEquips.Remove(id);
            ChangeEquipListItemState(selectIndex - minEquipIndex, 1, equip);
        }

        // Rebuilds the breakdown preview from the whole choice after every toggle.
        SetItems(GetExtractorItems());
    }

    /// <summary>
    /// Applies a row state: the sprites come from the state, listGameObject[0] shows the breakdown
    /// check, and listGameObject[1] and the level text depend on the enhancement level and the
    /// choice. A chosen row hides the level text in states 1 and 2.
    /// </summary>
    void ChangeEquipListItemState(int index, int state, Equipment equip)
    {
        equipUICaches[index].listImage[2].sprite = equipListBg[state];
        equipUICaches[index].listImage[4].sprite = UIUtil.GetEquipEnhanceLevelBg(state);
        bool enhanceLevel = equip.enhancementLevel > 0;
        bool selected = selectEquips.Contains(equip.id);

        if (state == 0)
        {
            equipUICaches[index].listGameObject[1].SetActive(enhanceLevel);
            equipUICaches[index].listText[1].gameObject.SetActive(enhanceLevel);
        }
        else if (state == 1)
        {
            equipUICaches[index].listGameObject[0].SetActive(selected);
            equipUICaches[index].listGameObject[1].SetActive(enhanceLevel | selected);
            equipUICaches[index].listText[1].gameObject.SetActive(!selected & enhanceLevel);
        }
        else if (state == 2)
        {
            equipUICaches[index].listGameObject[0].SetActive(selected);
            equipUICaches[index].listGameObject[1].SetActive(selected);
            equipUICaches[index].listText[1].gameObject.SetActive(!selected);
        }

        // Rebuilds the rows' layout at once so size changes from the toggled objects take effect
        // in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(uiCache.listGameObject[1].transform as RectTransform);
    }

    /// <summary>
    /// Looks up the cost of the next level. It returns null when the level has reached the cap for
    /// the piece's quality (enhancement_count[quality - 1]) or when no cost row starts with the
    /// piece's sub_type. Otherwise it drops that leading entry: the row [3, 101, 5, 102, 200]
    /// becomes [101, 5, 102, 200], which is two id/count pairs.
    /// </summary>
    List<int> GetEnhancementItems()
    {
        if (tempEquips.Count <= selectIndex)
        {
            return null;
        }
        var equip = tempEquips[selectIndex];
        var cfg = Cfgequip_enhancement.Get(equip.enhancementLevel + 1);
        if (cfg != null && equip.enhancementLevel < equip.cfgequip.enhancement_count[equip.quality - 1])
        {
            var gs = cfg.items.Where(x => x[0] == equip.cfgequip.sub_type);
            if (gs.Any())
            {
                return gs.ToList()[0].Where((_, i) => i > 0).ToList();
            }
        }
        return null;
    }


    /// 获取分解的材料列表
    List<int> GetExtractorItems()
    {
        // Merges the materials of all chosen pieces by id, keeping first-seen order, and returns
        // flat id/count pairs: piece A giving (101, 2), (102, 1) and piece B giving (101, 3) yield
        // [101, 5, 102, 1]. Ids that are not Equipment in the sack are skipped.
        var data = SingletonDataPool<DplPlayer>.Instance;
        var result = new List<int>();
        
        var ids = new List<int>();
        var values = new List<int>();
        selectEquips.ForEach(x =>
        {
            if (!(data.GetSackItem(x) is Equipment equip))
            {
                return;
            }

            foreach (var gs in equip.GetExtractorItem())
            {
                var (key, value) = gs;
                if (ids.Any(xx => xx == key))
                {
                    values[ids.IndexOf(key)] += value;
                }
                else
                {
                    ids.Add(key);
                    values.Add(value);
                }
            }
        });

        for (int i = 0; i < ids.Count; i++)
        {
            result.Add(ids[i]);
            result.Add(values[i]);
        }

        return result;
    }

    /// <summary>
    /// Breaks down every chosen piece and shows the rewards. The list is rebuilt one frame later,
    /// and the focus is reset a frame after that, with selectIndex set to -1 so SelectItem(0) is
    /// not skipped as unchanged.
    /// </summary>
    public void Extractor()
    {
        if (selectEquips.Count <= 0)
        {
            SysInfoUI.OpenWith(T.t("equip_extractor_pls_select"));
            return;
        }
        // Taken before the deferred clear, so the analytics call below receives the number
        // actually broken down.
        int num = selectEquips.Count;
        var data = SingletonDataPool<DplPlayer>.Instance;
        List<AbsItem> costEquips = new List<AbsItem>();
        for (int i = 0; i < selectEquips.Count; i++)
        {
            // Selected ids are looked up in the full equipment list.
            costEquips.Add(data.listEquipment.Find(x => x.id == selectEquips[i]));
        }
        GetRewardUI.OpenWith(data.Extractor(costEquips));
        TimerUtil.AddFramesAction(() =>
        {
            selectEquips.Clear();

            FlushEquips();
            ClearSelect();
            SortEquipsFlush();
            FlushEnhancementCostItem();
            SetItems(GetExtractorItems());
            TimerUtil.AddFramesAction(() =>
            {
                selectIndex = -1;
                SelectItem(0);
                FlushEquipAttrs();
            },1);
        },1);
        Singleton<AccountAnalysis>.Instance.onBreakingEquipment(num);
    }

    /// <summary>
    /// Adds every piece in the filtered list with quality eq + 1 that is not already chosen,
    /// without checking equipped or marked state, and redraws the rows.
    /// </summary>
    void SelectEquipsByQuality(EquipQuality quality)
    {
        tempEquips.ForEach(x =>
        {
            if (x.quality == (int)quality + 1 && !selectEquips.Contains(x.id))
            {
                selectEquips.Add(x.id);
            }
        });
        FlushEquipListItems();
    }

    /// <summary>
    /// Focus returns to the first item and the window spans as many items as there are rows, even
    /// if the list is shorter; FlushEquipListItems stops at the list end and bottom then becomes
    /// false.
    /// </summary>
    void ClearSelect()
    {
        selectIndex = 0;
        minEquipIndex = 0;
        maxEquipIndex = equipUICaches.Count;
    }


    /// <summary>
    /// Checks that the focused piece is below its cap and that every material is owned, plays the
    /// animation, and only then raises the level by one and deducts the costs. The enhanmancing
    /// flag stays set until the deferred refresh ends, so presses in between are ignored.
    /// </summary>
    void Enhancement()
    {
        if (enhanmancing)
        {
            return;
        }
        enhanmancing = true;
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        if (selectIndex >= tempEquips.Count)
        {
            enhanmancing = false;
            return;
        }

        var equip = tempEquips[selectIndex];
        var cfg = Cfgequip_enhancement.Get(equip.enhancementLevel + 1);
        if (cfg == null || equip.enhancementLevel >= equip.cfgequip.enhancement_count[equip.quality - 1])
        {
            SysInfoUI.OpenWith(T.t("equip_enhancement_max"));
            enhanmancing = false;
            return;
        }

        var gs = cfg.items.Where(x => x[0] == equip.cfgequip.sub_type);
        if (gs.Any())
        {
            var items = gs.ToList()[0].Where((_, i) => i > 0).ToList();
            // Entries come as id/count pairs; a gold entry is checked against dpl.gold instead of
            // the sack count, and any shortfall stops the whole attempt.
            for (int i = 0; i < items.Count / 2; i++)
            {
                var key = items[i * 2];
                var value = items[i * 2 + 1];
                var ownValue = dpl.GetSackItemCount(key);
                if (Cfgitem.Get(key).type == ItemType.GOLD)
                {
                    ownValue = dpl.gold;
                }

                if (ownValue < value)
                {
                    enhanmancing = false;
                    SysInfoUI.OpenWith(T.t("equip_enhancement_materials_not_enough"));
                    return;
                }
            }

            EnhancementWithAnima(() =>
            {
                // Enhancing a worn piece changes live stats, so OnClose will push the equipment
                // on.
                if (dpl.IsEquiped(equip.id))
                {
                    flushAttr = true;
                }

                equip.Enhancement(1);
                var gold = 0;
                for (int i = 0; i < items.Count / 2; i++)
                {
                    var key = items[i * 2];
                    var value = items[i * 2 + 1];
                    if (Cfgitem.Get(key).type == ItemType.GOLD)
                    {
                        dpl.gold -= value;
                        // Holds the last gold entry's cost for the analytics calls and stays 0
                        // when no entry costs gold.
                        gold = value;
                    }
                    else
                    {
                        dpl.ReducePropBySid(key, value);
                    }
                }
                Singleton<AccountAnalysis>.Instance.onEnchanceFinish(gold);
                Singleton<AccountAnalysis>.Instance.onCostCoin(gold);
                TimerUtil.AddFramesAction(() =>
                {
                    // The refresh keeps selectIndex and the window instead of calling ClearSelect,
                    // so the focus stays at the same list position after the re-sort.
                    FlushEquips();
                    SortEquipByQualityAndLevel();
                    FlushEquipListItems();
                    ChangeEquipListItemState(selectIndex - minEquipIndex, 1, GetSelectEquip());
                    FlushEquipAttrs();
                    SetItems(GetEnhancementItems());
                    FlushEnhancementCostItem();
                    SysInfoUI.OpenWith(T.t("equip_enhancement_success"));
                    enhanmancing = false;
                }, 1);
            });
            return;
        }
        // Reached only when no cost row matches the piece's sub_type.
        enhanmancing = false;
        SysInfoUI.OpenWith(T.t("equip_enhancement_type_404"));
    }

    private void SelectItem(bool isAdd)
    {
        if (isAdd)
        {
            SelectItem(selectIndex + 1);
        }
        else
        {
            SelectItem(selectIndex - 1);
        }
    }
    /// <summary>
    /// Ignores the current index and indexes out of range; &amp;&amp; binds before ||, so with an
    /// empty list any non-negative index is accepted. The window slides by one when the focus
    /// reaches an edge row so a neighbour stays visible, then all panels are refreshed for the new
    /// focus.
    /// </summary>
    void SelectItem(int index)
    {
        if (index == selectIndex)
        {
            return;
        }

        var tempCount = tempEquips.Count;
        if (index >= tempCount && tempCount != 0 || index < 0)
        {
            return;
        }

        selectIndex = index;
        // With 8 rows and 20 items in window 0 to 8, selecting 7 slides it to 1 to 9. Near the end
        // the window is clamped so it ends at the list length and starts at the length minus the
        // rows, never below 0.
        if (selectIndex + 1 >= maxEquipIndex)
        {
            maxEquipIndex++;
            minEquipIndex++;
            if (maxEquipIndex >= tempEquips.Count)
            {
                minEquipIndex = tempEquips.Count - equipUICaches.Count;
                if (minEquipIndex <= 0)
                {
                    minEquipIndex = 0;
                }

                maxEquipIndex = tempEquips.Count;
            }
        }

        // Moving up onto the first shown item slides the window up by one, for example 5 to 13
        // becomes 4 to 12; once it would reach 0 it is reset to 0 up to the row count.
        if (selectIndex <= minEquipIndex)
        {
            maxEquipIndex--;
            minEquipIndex--;
            if (minEquipIndex <= 0)
            {
                minEquipIndex = 0;
                maxEquipIndex = equipUICaches.Count;
            }
        }

        FlushLockButtonState();
        FlushEquipListItems();
        FlushEnhancementCostItem();
        FlushEquipAttrs();

        if (uiState == 0)
        {
            SetItems(GetEnhancementItems());
        }
    }

    /// <summary>
    /// Writes "level/cap" for the focused piece and colours it red at the cap, so level 5 with a
    /// cap of 5 shows a red 5/5. It only reads the copy.
    /// </summary>
    void FlushEnhancementCostItem()
    {
        var list = tempEquips;
        if (list.Count <= selectIndex)
        {
            return;
        }

        var copy = list[selectIndex].Copy() as Equipment;
        var str = $"{copy.enhancementLevel}/{copy.cfgequip.enhancement_count[copy.quality - 1]}";
        uiCache.listText[0].text = copy.enhancementLevel >= copy.cfgequip.enhancement_count[copy.quality - 1]
            ? "<color=#FF1E10>" + str + "</color>" : str;
    }

    void CleanAttrs()
    {
        uiCache.listGameObject[8].SetActive(false);
    }
    /// <summary>
    /// Shows the focused piece with a next-level preview, made by enhancing a copy by one so the
    /// real piece is untouched. Shields (sub_type 4) show ratios taken from the hero's ability
    /// levels, other non-zero sub_types show the damage range from slots 23 and 24, and sub_type 0
    /// hides both lines.
    /// </summary>
    void FlushEquipAttrs()
    {
        if (tempEquips.Count <= selectIndex)
        {
            CleanAttrs();
            return;
        }

        uiCache.listGameObject[8].SetActive(true);
        var equip = tempEquips[selectIndex];
        Equipment nextEquip = equip.Copy() as Equipment;
        nextEquip.Enhancement(1);
        uiCache.listImage[0].sprite = UIUtil.GetIconBg(equip.quality);
        uiCache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
        uiCache.listText[1].text = equip.GetShowName(true);

        uiCache.listText[2].text = T.t("equip_type" + equip.cfgequip.sub_type.ToString());

        uiCache.listText[3].gameObject.SetActive(!(equip.cfgequip.sub_type == 0));
        uiCache.listText[4].gameObject.SetActive(!(equip.cfgequip.sub_type == 0));
        uiCache.listText[5].gameObject.SetActive(equip.cfgequip.sub_type == 4);
        uiCache.listText[6].gameObject.SetActive(equip.cfgequip.sub_type == 4);
        uiCache.listText[12].text = string.Format(T.t("equip_level"), equip.level);
        var curLevel = 0;
        if (equip.cfgequip.sub_type == 4)
        {
            uiCache.listText[3].text = T.t("fight_back_ratio");
            uiCache.listText[5].text = T.t("damage_ratio");
            var skill = Cfgshield_skill.Get(equip.skill);
            var heroType = LogicScene.Instance.self.cfg.type;
            var dpl = SingletonDataPool<DplPlayer>.Instance;
            var fightBack =
                skill.fight_back_ratio[dpl.GetSkillAbilityLevel(heroType, RogueSkillAbility.SHIELD_FIGHT_BACK_RATIO)];
            var damage =
                skill.damage_ratio[dpl.GetSkillAbilityLevel(heroType, RogueSkillAbility.SHIELD_DAMAGE_RATIO)];
            uiCache.listText[4].text = $"{fightBack}%";
            uiCache.listText[6].text = $"{damage}%";
        }
        else if (equip.cfgequip.sub_type != 0)
        {
            uiCache.listText[3].text = T.t("hurt");
            uiCache.listText[4].text = String.Format("{0}-{1}  <color=#00FF00>▶  {2}-{3}</color>",
                equip.attrs[23],
                equip.attrs[24],
                nextEquip.attrs[23],
                nextEquip.attrs[24]
            );
        }

        // Each positive attribute except the damage range fills the next row in slot order as
        // "current ▶ next"; the following loop hides the rows left over.
        for (var j = 0; j < equip.attrs.Length; j++)
        {
            var j1 = equip.attrs[j];
            if (j1 <= 0 || j == 23 || j == 24)
            {
                continue;
            }

            var uiCache = equipAttrs.listGameObject[curLevel].GetComponent<UICache>();
            //4个装备属性，1个装备被动描述，多的属性就不显示了
            uiCache.gameObject.SetActive(true);
            uiCache.listImage[0].sprite =
                ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/" + attr_name[j] + ".png");
            uiCache.listText[0].text = T.t("att_" + j);
            uiCache.listText[1].text =
                $"+{j1}  <color=#00FF00>▶  +{nextEquip.attrs[j]}</color>";
            curLevel++;
        }

        for (int i = curLevel; i < equipAttrs.listGameObject.Count; i++)
        {
            equipAttrs.listGameObject[i].SetActive(false);
        }

        // The first equipment skill takes the last row; its value is the distance from 1000 scaled
        // by 0.1, so 1250 and 800 show 25 and 20.
        if (equip.equipSkillCount > 0)
        {
            var skill = Cfgequip_skill.Get(equip.arrEquipSkill[0]);
            var p = Mathf.Abs(equip.arrEquipSkillDamage[0] - 1000) * 0.1f;
            var desc = String.Format(T.t(skill.desc), p);
            var gos = equipAttrs.listGameObject;
            var uiCache = gos[gos.Count - 1].GetComponent<UICache>();
            uiCache.gameObject.SetActive(true);
            uiCache.listImage[0].gameObject.SetActive(false);
            uiCache.listText[0].gameObject.SetActive(false);
            uiCache.listText[1].text = desc;
            // The text is moved onto the row itself and placed only once; later calls find it
            // already moved and stop here.
            if (uiCache.listText[1].transform.parent == uiCache.transform)
            {
                return;
            }

            uiCache.listText[1].transform.SetParent(uiCache.transform);
            uiCache.listText[1].GetComponent<ContentSizeFitter>().enabled = false;
            uiCache.listText[1].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-220, 13, 0);
            uiCache.listText[1].GetComponent<RectTransform>().sizeDelta = new Vector3(400, 30, 0);
        }
    }

    void FlushEquipState()
    {
        uiCache.listGameObject[8].SetActive(tempEquips.Count > 0);
    }

    /// <summary>
    /// Chooses between the material list and the message text. In enhancement mode the list shows
    /// only with data, and the text says no equipment when the filter is empty, otherwise that the
    /// cap is reached. In breakdown mode an empty choice shows the no-selection text.
    /// </summary>
    private void FlushItemsState(List<int> itemsData)
    {
        if (uiState == 0)
        {
            max.gameObject.SetActive(!(itemsData != null && itemsData.Count > 0));
            itemsList.gameObject.SetActive(itemsData != null && itemsData.Count > 0);

            if (tempEquips.Count <= 0)
            {
                max.text = T.t("equip_select_none");
                return;
            }

            if (itemsData == null || itemsData.Count <= 0)
            {
                max.text = T.t("equip_enhancement_max");
                return;
            }
        }

        if (uiState == 1)
        {
            if (itemsData != null && itemsData.Count > 0)
            {
                max.gameObject.SetActive(false);
                itemsList.gameObject.SetActive(true);
                return;
            }

            if (itemsData == null || itemsData.Count <= 0)
            {
                max.gameObject.SetActive(true);
                max.text = T.t("equip_select_none");
                itemsList.gameObject.SetActive(false);
                return;
            }

            if (tempEquips.Count <= 0)
            {
                max.gameObject.SetActive(true);
                max.text = T.t("equip_select_none");
                itemsList.gameObject.SetActive(false);
                return;
            }
        }
    }

    /// <summary>
    /// Draws material pairs into the scroll list, reusing existing entries, adding new ones from
    /// item_list_item as needed and hiding the rest. In enhancement mode it stops early when there
    /// is nothing to show.
    /// </summary>
    void SetItems(List<int> itemsData)
    {
        FlushItemsState(itemsData);

        if (uiState == 0)
        {
            if (tempEquips.Count <= 0)
            {
                return;
            }
            if (itemsData == null || itemsData.Count <= 0)
            {
                return;
            }
        }

        for (var i = 0; i < itemsData.Count / 2; i++)
        {
            int sid = itemsData[i * 2];
            int require_value = itemsData[i * 2 + 1];
            var item = Cfgitem.Get(sid);
            UICache item_ui;
            if (i < itemsList.ItemCount())
            {
                itemsList.Show(i);
                item_ui = itemsList.GetItem(i).GetComponent<UICache>();
            }
            else
            {
                item_ui = itemsList.Add(item_list_item).GetComponent<UICache>();
            }

            var ownValue = SingletonDataPool<DplPlayer>.Instance.GetSackItemCount(sid);
            if (item.type == ItemType.GOLD)
            {
                ownValue = SingletonDataPool<DplPlayer>.Instance.gold;
            }

            var itemName = T.t(item.name);
            item_ui.listText[0].text = itemName;
            // Names wider than 90 units are cut to their first four characters plus an ellipsis.
            if (item_ui.listText[0].preferredWidth > 90f)
            {
                item_ui.listText[0].text = itemName.Remove(4) + "...";
            }
            if (uiState == 0)
            {
                // Enhancement shows owned/required with the owned count in red when short;
                // breakdown shows only the amount gained.
                var cc = ownValue >= require_value ? "#FFFFFF" : "#FF534A";
                item_ui.listText[1].text = "<color=" + cc + ">" + T.t(ownValue) + "</color>" + "/" + T.t(require_value);
            }
            else if (uiState == 1)
            {
                item_ui.listText[1].text = T.t(require_value);
            }
            item_ui.listText[1].gameObject.SetActive(true);
            {
                item_ui.listImage[0].sprite = UIUtil.GetIconBg(item.quality);
                item_ui.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(item.icon);
            }
        }

        for (int i = itemsData.Count / 2; i < itemsList.ItemCount(); i++)
        {
            itemsList.Hide(i);
        }
    }


    void SelectType(bool next)
    {
        if (next)
        {
            SelectType(type + 1);
        }
        else
        {
            SelectType(type - 1);
        }
    }

    /// <summary>
    /// Wraps the index so maxType + 1 becomes 0 and -1 becomes maxType, then refilters, re-sorts,
    /// refocuses the first item and rebuilds the material list for the mode.
    /// </summary>
    void SelectType(int index)
    {
        if (index > maxType)
        {
            index = 0;
        }

        if (index < 0)
        {
            index = maxType;
        }

        ClearSelect();
        type = index;
        FlushType();
        InitFade(FadeState.EquipChangeType);
        FlushEquips();
        SortEquipsFlush();
        // SortEquipsFlush has already set selectIndex to 0, so it is reset to -1 to make
        // SelectItem(0) run its refreshes.
        selectIndex = -1;
        SelectItem(0);
        if (uiState == 0)
        {
            SetItems(GetEnhancementItems());
        }

        if (uiState == 1)
        {
            SetItems(GetExtractorItems());
        }

        FLushEquipListState();

        fadeState = FadeState.EquipChangeType;
    }

    /// <summary>
    /// Draws the tab strip as a sliding window. Up to type Count/4 each slot shows its own type;
    /// past that the current type is pinned to slot a, which moves right near the end so the last
    /// slot shows maxType. With ten images and type 6, a is 3 and the slots show types 3 to 7. The
    /// selected tab uses the "b" icon, the others the "a" icon.
    /// </summary>
    void FlushType()
    {
        int a = (int)System.Math.Floor(typeUI.listImage.Count / 4f);
        if (type > maxType - 2)
        {
            a += 2 - (maxType - type);
        }
        for (var i = 0; i < typeUI.listImage.Count / 2; i++)
        {
            if (type > typeUI.listImage.Count / 4)
            {
                var bo = (i == a);
                var showType = 0;
                if (bo)
                {
                    showType = type;
                }
                else if (i != a)
                {
                    showType = type - a + i;
                }

                var path = "ui/atlas/equip/weapon" + showType + (bo ? "b.png" : "a.png");
                typeUI.listImage[i * 2].sprite = UIUtil.GetPageTabBg(bo);
                typeUI.listImage[i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>(path);
                typeUI.listImage[i * 2 + 1].SetNativeSize();
            }
            else
            {
                typeUI.listImage[i * 2].sprite = UIUtil.GetPageTabBg(type == i);
                var path = "ui/atlas/equip/weapon" + i + (i == type ? "b.png" : "a.png");
                typeUI.listImage[i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>(path);
                typeUI.listImage[i * 2 + 1].SetNativeSize();
            }
        }
    }
    /// <summary>
    /// Removes the panel's input prompts, and pushes the equipment to the logic scene only when a
    /// worn piece was enhanced.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
        if (flushAttr)
        {
            SingletonDataPool<DplPlayer>.Instance.PushEquipToLogicScene();
        }
    }
}
