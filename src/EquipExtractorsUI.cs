/*
 * Builds a full-screen screen for breaking down equipment. The player's equipment, optionally
 * filtered by sub type, is shown as pooled rows with one focused row, and any row can be toggled
 * into a selection whose combined yield is summed and shown. Keyboard keys, gamepad icons and
 * pointer clicks all route into HandlePress or the SelectItem, SelectType and SelectExtractorItem
 * methods, which share selectIndex, type and selectEquips. Changing category refilters the rows,
 * restarts a staggered slide-in run by InitFade and DoFade, and refocuses a frame later. Extractor
 * passes the selection to the player data, shows the reward, then clears and refreshes every panel
 * on the next frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipExtractorsUI : UIScene
{
    private ScrollRectEx equipList;
    private ScrollRectEx selectEquipList;
    private ScrollRectEx extractorItemsList;
    /// <summary>
    /// -1 means no row is focused; otherwise it indexes both GetEquips() and equipUICaches, which
    /// are filled in the same order.
    /// </summary>
    private int selectIndex = -1;
    /// <summary>
    /// Pool of row caches reused across refreshes; rows beyond the current list are hidden rather
    /// than removed.
    /// </summary>
    private List<UICache> equipUICaches;
    /// <summary>
    /// Equipment marked for breakdown, matched by id; it survives category changes, so FlushAllItem
    /// re-marks rows through Contains.
    /// </summary>
    private List<AbsItem> selectEquips;

    private CanvasGroup mask;
    private ScrollRectEx equipAttrs;
    /// <summary>
    /// Icon names indexed by attribute slot, read by FlushEquipAttrs for slots 2 to 20 and slot 23.
    /// </summary>
    private string[] attr_name;
    /// <summary>
    /// Category filter: 0 lists all equipment, 1 to maxType keep only that sub_type; Init sets -1
    /// so the first SelectType(0) is not rejected as unchanged.
    /// </summary>
    private int type;
    private int maxType = 7;
    private UICache typeUI;

    /// <summary>
    /// Running time that drives the scroll-arrow bobbing in Tick; reset when the screen opens.
    /// </summary>
    private float clock;
    private Vector2 fadeVector;
    /// <summary>
    /// Slide-in clock for DoFade, reset to zero by InitFade.
    /// </summary>
    private float progress;

    private UICache bottom_btn;


    public override string PrefabPath => "ui/panel/equipment/equip_enhancement_ui.prefab";
    public override SceneGroup Group => SceneGroup.FIRST;

    public override bool isFullScreen => true;

    public override bool DestroyWhenClose => false;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        mask = uiCache.listGameObject[2].GetComponent<CanvasGroup>();

        equipList = uiCache.listGameObject[0].GetComponent<ScrollRectEx>();


        equipAttrs = uiCache.listGameObject[3].GetComponent<ScrollRectEx>();

        typeUI = uiCache.listGameObject[5].GetComponent<UICache>();


        selectEquipList = uiCache.listGameObject[8].GetComponent<ScrollRectEx>();

        extractorItemsList = uiCache.listGameObject[12].GetComponent<ScrollRectEx>();

        // The on-screen extract button runs the same extraction as the Space key.
        uiCache.listButton[2].onClick.AddListener(delegate
        {
            AudioUtil.PlayClick();
            Extractor();
        });

        bottom_btn = uiCache.listGameObject[15].GetComponent<UICache>();

        // Runs the full reset once after loading; later showings come through OnReappear, since
        // the scene is kept when closed.
        OnReappear();
    }

    protected override void OnReappear()
    {
        base.OnReappear();
        // Init resets selection and category before the fade starts, so a reopened screen never
        // keeps an earlier selection.
        Init();
        fadeState = FadeState.Open;
        InitFade(FadeState.Open);
        InitController();
        HelpUI.OpenWith(8);
    }


    public override void InitLanguage()
    {
        base.InitLanguage();

        // Positions match attribute indices in equip.attrs; entries 0 and 1 carry no icon.
        attr_name = new string[] { "none", "none", "att_hp", "att_atk", "att_def", "att_matk", "att_mdef", "att_nimble", "att_lucky", "att_crit", "att_crit_damage", "att_reduce_damage", "att_atk_speed", "att_bloodsucking", "att_hp_recover", "att_ice", "att_fire", "att_poison", "att_thunder", "att_light", "att_dark", "att_exp", "att_exp", "att_atk", "att_atk" };

        uiCache.listText[0].text = "Extractors";
        bottom_btn.listText[0].text = T.t("equip_extractor_btn");
        bottom_btn.listText[1].text = T.t("equip_enhancement_check");
        bottom_btn.listText[2].text = T.t("equip_enhancement_switch_type");
        bottom_btn.listText[3].text = T.t("choose");
        bottom_btn.listText[4].text = T.t("back");
    }
    /// <summary>
    /// Registers the keyboard and gamepad glyphs for the five bottom-bar buttons under this scene's
    /// root name.
    /// </summary>
    private void InitController()
    {
        ControllerIconManager.Instance.RegisButton((rootGameObject).name, "Enhance", bottom_btn.listImage[0], "space", new string[] { "gp_buttonSouth" });
        ControllerIconManager.Instance.RegisButton((rootGameObject).name, "Check", bottom_btn.listImage[1], "kb_k", new string[] { "gp_buttonNorth" });
        ControllerIconManager.Instance.RegisButton((rootGameObject).name, "ChangeType", bottom_btn.listImage[2], T.t("kb_q") + "/" + T.t("kb_e"), new string[] { "gp_leftShoulder", "gp_rightShoulder" });
        ControllerIconManager.Instance.RegisButton((rootGameObject).name, "Select", bottom_btn.listImage[3], "u_d", new string[] { "gp_dpad_up", "gp_dpad_down" });
        ControllerIconManager.Instance.RegisButton((rootGameObject).name, "Back", bottom_btn.listImage[4], "kb_esc", new string[] { "gp_buttonEast" });
    }

    /// <summary>
    /// Open hides the mask and restarts the arrow clock; both Open and a category change park every
    /// row at x = -400 so DoFade can slide them in.
    /// </summary>
    protected override void InitFade(FadeState state)
    {
        base.InitFade(state);
        if (state == FadeState.Open)
        {
            mask.alpha = 0;
            clock = 0;
        }
        if (state == FadeState.EquipChangeType || state == FadeState.Open)
        {
            progress = 0;
            for (int i = 0; i < equipList.ItemCount(); i++)
            {
                (equipList.GetItem(i).GetComponent<UICache>().listTransform[0] as RectTransform).anchoredPosition = new Vector2(-400, 0);
            }
        }
    }
    /// <summary>
    /// Returns true only when the mask is fully visible and the last row has reached x = 0;
    /// otherwise it advances progress by delta and returns false so it is called again.
    /// </summary>
    protected override bool DoFade(FadeState state, float delta)
    {
        if (state == FadeState.Open)
        {
            if (mask.alpha < 1)
            {
                mask.alpha = 1;
            }
        }
        if (state == FadeState.Open || state == FadeState.EquipChangeType)
        {
            for (int i = 0; i < equipList.ItemCount(); i++)
            {
                var item = equipList.GetItem(i).GetComponent<UICache>().listTransform[0] as RectTransform;
                // Each row's lerp factor is progress + 1 - (i/2)/count, so later rows lag behind.
                // With four rows and progress 0, row 0 gets 1 (x = 0) and row 2 gets 0.75, so
                // Lerp(-100, 0, 0.75) * 4 = -100; row 2 lands once progress reaches 0.25.
                item.anchoredPosition = new Vector2(Mathf.Lerp(-100, 0, Mathf.Clamp01(progress + (1 - (i / 2f) / (equipList.ItemCount())))) * 4, 0);
                // Only the last row is checked for completion because it has the largest lag and
                // arrives last.
                if (mask.alpha < 1 || item.anchoredPosition.x != 0 || i != equipList.ItemCount() - 1)
                {
                    continue;
                }
                else
                {
                    return true;
                }
            }
            progress += delta;

        }
        return false;
    }


    /// <summary>
    /// Filters the player's equipment by the current type; this order defines what selectIndex
    /// points at, so every method fetches it afresh.
    /// </summary>
    private List<AbsItem> GetEquips()
    {
        var player = SingletonDataPool<DplPlayer>.Instance;
        return type == 0 ? player.listEquipment.ToList() : player.listEquipment.Where(x => (x as Equipment).cfgequip.sub_type == type).ToList();
    }
    /// <summary>
    /// Resets the screen to its starting state; the first category is chosen one frame later
    /// through TimerUtil, and that choice also fills the list.
    /// </summary>
    private void Init()
    {
        uiCache.listGameObject[11].SetActive(false);
        uiCache.listGameObject[10].SetActive(true);
        uiCache.listText[17].text = T.t("equip_extractor");

        if (equipUICaches == null)
        {
            equipUICaches = new List<UICache>();

        }
        selectEquips = new List<AbsItem>() { };
        // -1 rather than 0 so SelectType(0) does not return early as unchanged, and selectIndex -1
        // lets a later SelectItem(0) go through.
        type = -1;
        selectIndex = -1;
        var item = uiCache.listGameObject[15].GetComponent<UICache>();
        item.listGameObject[2].SetActive(true);
        item.listText[0].text = T.t("choose");
        item.listText[1].text = T.t("equip_enhancement_check");
        item.listText[2].text = T.t("back_close");

        uiCache.listText[18].text = T.t("equip_enhancement_now_attr");

        TimerUtil.AddFramesAction(() => SelectType(0), 1);
    }

    /// <summary>
    /// Rebuilds the equipment rows for the current filter, reusing pooled rows and adding new ones
    /// from the row template only when the pool is too short.
    /// </summary>
    private void FlushAllItem()
    {
        var list = GetEquips();
        for (var i = 0; i < list.Count; i++)
        {
            Equipment equip = list[i] as Equipment;
            UICache item;
            if (i < equipUICaches.Count)
            {
                item = equipUICaches[i];
                item.gameObject.SetActive(true);
            }
            else
            {
                item = equipList.Add(uiCache.listGameObject[1]).GetComponent<UICache>();
                equipUICaches.Add(item);
            }
            item.listImage[0].sprite = UIUtil.GetIconBg(equip.quality);
            item.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
            // Every row is drawn unhighlighted here; FlushListItem re-highlights the focused one.
            item.listImage[2].sprite = UIUtil.GetListItemBg(false);
            item.listImage[3].enabled = SingletonDataPool<DplPlayer>.Instance.IsEquiped(equip.id);
            item.listText[0].text = equip?.GetShowName();
            // The marker shows pieces already chosen for breakdown, including ones picked under
            // another category.
            item.listGameObject[0].SetActive(selectEquips.Contains(equip));
        }
        for (var i = list.Count; i < equipUICaches.Count; i++)
        {
            equipUICaches[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps keys to actions; OnPointerUp forwards bottom-bar clicks here with the matching key, so
    /// both inputs share one path.
    /// </summary>
    protected override void HandlePress(KeyCode code)
    {
        base.HandlePress(code);

        switch (code)
        {
            case KeyCode.UpArrow:
                AudioUtil.PlayClick();
                SelectItem(false);
                break;
            case KeyCode.DownArrow:
                AudioUtil.PlayClick();
                SelectItem(true);
                break;
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                Close();
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                Extractor();
                break;
            case KeyCode.Q:
                AudioUtil.PlayPageTurning();
                SelectType(false);
                break;
            case KeyCode.E:
                AudioUtil.PlayPageTurning();
                SelectType(true);
                break;
            case KeyCode.K:
                AudioUtil.PlayClick();
                SelectExtractorItem();
                break;
        }
    }

    /// <summary>
    /// Mirrors selectEquips into the strip of selected icons, reusing rows by position and hiding
    /// leftovers, then recomputes the yield totals.
    /// </summary>
    private void FlushExtractorItem()
    {
        for (int i = 0; i < selectEquips.Count; i++)
        {
            var equip = selectEquips[i];
            UICache item;
            if (i < selectEquipList.ItemCount())
            {
                item = selectEquipList.GetItem(i).GetComponent<UICache>();
                item.gameObject.SetActive(true);
            }
            else
            {
                item = selectEquipList.Add(uiCache.listGameObject[7]).GetComponent<UICache>();
            }
            item.listImage[0].sprite = UIUtil.GetIconBg(equip.quality);
            item.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
        }

        for (int i = selectEquips.Count; i < selectEquipList.ItemCount(); i++)
        {
            selectEquipList.Hide(i);
        }
        FlushExtractorItems();
    }

    /// <summary>
    /// Toggles the focused equipment in or out of selectEquips by id and keeps its row marker in
    /// step, then refreshes the selection strip and totals.
    /// </summary>
    private void SelectExtractorItem()
    {
        var list = GetEquips();
        if (selectIndex < list.Count && list.Count > 0)
        {
            var equip = list[selectIndex];
            equipUICaches[selectIndex].listGameObject[0].SetActive(true);
            // All over an empty list is true, so the first pick is always added.
            if (selectEquips.All(x => x.id != equip.id))
            {
                selectEquips.Add(equip);
            }
            else
            {
                var idx = selectEquips.FindIndex(x => x.id == equip.id);
                selectEquips.RemoveAt(idx);
                equipUICaches[selectIndex].listGameObject[0].SetActive(false);

            }
        }
        FlushExtractorItem();
    }

    /// <summary>
    /// Sums, per item key, the counts every selected piece would yield, and shows one row per key.
    /// For example, pieces yielding (5, 2) and (5, 3), (7, 1) give key 5 with +5 and key 7 with +1.
    /// </summary>
    private void FlushExtractorItems()
    {
        Dictionary<int, int> items = new Dictionary<int, int>();
        selectEquips.ForEach((x) =>
        {

            foreach (var (key, c) in (x as Equipment).GetExtractorItem())
            {
                if (items.Any(xx => xx.Key == key))
                {
                    items[key] += c;
                }
                else
                {
                    items.Add(key, c);
                }
            }
        });
        var index = 0;
        foreach (var (key, value) in items)
        {
            UICache item;
            if (index < extractorItemsList.ItemCount())
            {
                item = extractorItemsList.GetItem(index).GetComponent<UICache>();
                item.gameObject.SetActive(true);
            }
            else
            {
                item = extractorItemsList.Add(uiCache.listGameObject[9]).GetComponent<UICache>();
            }
            var ci = Cfgitem.Get(key);
            item.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(ci.icon);
            item.listImage[1].sprite = UIUtil.GetIconBg(ci.quality);
            item.listText[0].text = T.t(ci.name);
            item.listText[1].text = "+" + value.ToString();
            index++;
        }

        // Rows past the number of distinct keys are hidden so totals from a larger earlier
        // selection do not linger.
        for (int i = items.Count; i < extractorItemsList.ItemCount(); i++)
        {
            extractorItemsList.GetItem(i).SetActive(false);
        }
    }
    /// <summary>
    /// Click handling in order: equipment rows, then category tabs, then bottom-bar buttons; drags
    /// are ignored so scrolling the list does not select anything.
    /// </summary>
    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (eventData.dragging)
        {
            return;
        }
        var obj = eventData.pointerEnter;
        var item = obj.gameObject.GetComponent<UICache>();
        var idx = equipUICaches.FindIndex(x => x == item);

        if (item != null && idx != -1)
        {

            // A second click on the focused row toggles its selection; the first click only
            // focuses it.
            if (idx == selectIndex)
            {
                SelectExtractorItem();
                return;
            }
            SelectItem(idx);
            return;
        }

        // Tab slots are image pairs (background, icon); the centre calculation repeats FlushType's
        // layout to turn the clicked slot into a category. With five slots and type 4, centre is
        // 2, so clicking slot 0 selects category 2.
        for (int i = 0; i < typeUI.listImage.Count / 2; i++)
        {
            if (typeUI.listImage[i * 2].gameObject == eventData.pointerEnter.gameObject)
            {
                int center = (int)Math.Floor(typeUI.listImage.Count / 4f);
                if (type > maxType - 2)
                {
                    center += 2 - (maxType - type);
                }
                else if (type <= typeUI.listImage.Count / 4)
                {
                    // Up to the centre slot the strip is not scrolled, so the slot index equals
                    // the category index.
                    center = type;
                }
                SelectType(type + (i - center));
                return;
            }
        }

        // Buttons 0, 1 and 4 replay the extract, toggle and back keys; buttons 2 and 3 do nothing
        // on click.
        var idx2 = bottom_btn.listGameObject.IndexOf(obj);
        switch (idx2)
        {
            case 0:
                HandlePress(KeyCode.Space);
                break;
            case 1:
                HandlePress(KeyCode.K);
                break;
            case 2:
            case 3:
                break;
            case 4:
                HandlePress(KeyCode.Escape);
                break;
        }
    }
    /// <summary>
    /// Bobs the up and down scroll hints while rows lie outside the view: pivot y follows
    /// (sin(2*clock -/+ 1.5) + 1)/2, a 0..1 wave with the two arrows out of phase; otherwise the
    /// pivot is pinned.
    /// </summary>
    protected override void Tick(float delta)
    {
        base.Tick(delta);
        clock += delta;
        ((RectTransform)uiCache.listTransform[2].transform).pivot = equipList.IsUpOutSideItem() ? new Vector2(0.5f, (Mathf.Sin((clock * 2) - 1.5f) + 1) * 0.5f) : new Vector2(0.5f, 0);
        ((RectTransform)uiCache.listTransform[3].transform).pivot = equipList.IsDownOutSideItem() ? new Vector2(0.5f, (Mathf.Sin((clock * 2) + 1.5f) + 1) * 0.5f) : new Vector2(0.5f, 1);


    }

    /// <summary>
    /// Moves the focus one row; SelectItem(int) rejects indices outside the list.
    /// </summary>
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
    /// Requires at least one selected piece; with none it only shows a prompt.
    /// </summary>
    private void Extractor()
    {
        if (selectEquips.Count <= 0)
        {
            SysInfoUI.OpenWith(T.t("equip_extractor_pls_select"));
            return;

        }
        // The count is captured before the deferred clear because the analytics call reports how
        // many pieces were broken down.
        var extractor_count = selectEquips.Count;
        GetRewardUI.OpenWith(SingletonDataPool<DplPlayer>.Instance.Extractor(selectEquips));

        // The refresh is deferred one frame; selectIndex is set to -1 first so SelectItem(0) is
        // not skipped as unchanged.
        TimerUtil.AddFramesAction(delegate
        {
            selectEquips.Clear();
            selectIndex = -1;
            SelectItem(0);
            FlushAllItem();
            FlushListItem();
            FlushEquipAttrs();
            FlushEnhancementCostItem();
            FlushExtractorItem();
        }, 1);
        Singleton<AccountAnalysis>.Instance.onBreakingEquipment(extractor_count);
    }
    /// <summary>
    /// Changes the focused row, then refreshes the highlight, attribute list and info panel for it.
    /// Indices below 0 are ignored, as are indices at or past the end when the list is non-empty.
    /// </summary>
    private void SelectItem(int index)
    {
        if (index == selectIndex)
        {
            return;
        }
        var count = GetEquips().Count;
        if (count != 0 && index >= count || index < 0)
        {
            return;
        }


        // Clears the previous row's highlight before moving; FlushListItem highlights the new one.
        if (selectIndex >= 0 && selectIndex < equipUICaches.Count)
        {
            equipUICaches[selectIndex].listImage[2].sprite = UIUtil.GetListItemBg(false);
        }

        selectIndex = index;
        FlushListItem();

        FlushEquipAttrs();
        FlushEnhancementCostItem();
    }



    private void CleanAttrs()
    {
        for (int i = 0; i < equipAttrs.ItemCount(); i++)
        {
            equipAttrs.GetItem(i).SetActive(false);
        }
    }
    /// <summary>
    /// Resets five cost slots to a placeholder. Slot i uses text 5+i and images 2+2i and 3+2i, so
    /// slot 4 covers text 9 and images 10 and 11, the same elements FlushEnhancementCostItem fills
    /// for the focused piece.
    /// </summary>
    private void CleanCostItem()
    {
        for (int i = 0; i < 5; i++)
        {
            uiCache.listText[5 + i].enabled = false;
            uiCache.listImage[2 + i * 2].sprite = UIUtil.GetIconBg(1);
            uiCache.listImage[2 + i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/equipment/11.png");
        }
    }
    /// <summary>
    /// Shows the focused piece's name, icon and enhancement progress, or resets the slots when the
    /// focus is past the list.
    /// </summary>
    private void FlushEnhancementCostItem()
    {
        var list = GetEquips();
        if (list.Count <= selectIndex)
        {
            CleanCostItem();
            return;
        }
        if (selectIndex >= list.Count || list.Count <= 0)
        {
            uiCache.listImage[10].gameObject.SetActive(false);
            return;
        }
        var equip = (list[selectIndex].Copy()) as Equipment;
        // The cap comes from enhancement_count indexed by quality - 1, so quality 2 reads entry 1;
        // a piece at level 5 with cap 5 shows 5/5 in red.
        var str = string.Format("{0}/{1}", equip.enhancementLevel, equip.cfgequip.enhancement_count[equip.quality - 1]);
        uiCache.listText[10].text = equip.enhancementLevel >= equip.cfgequip.enhancement_count[equip.quality - 1] ? "<color=#FF1E10>" + str + "</color>" : str;

        uiCache.listText[9].text = equip.GetShowName();
        uiCache.listText[9].enabled = true;
        uiCache.listImage[10].gameObject.SetActive(true);
        uiCache.listImage[10].sprite = UIUtil.GetIconBg(equip.quality);
        uiCache.listImage[11].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
    }
    /// <summary>
    /// Lists the focused piece's positive attributes, reusing rows by position and hiding any left
    /// over.
    /// </summary>
    private void FlushEquipAttrs()
    {
        var list = GetEquips();
        if (list.Count <= selectIndex)
        {
            CleanAttrs();
            return;
        }
        var index = 0;
        if (selectIndex < list.Count && list.Count > 0)
        {
            var equip = (list[selectIndex].Copy()) as Equipment;
            var attrs = equip.attrs;
            for (int i = 0; i < attrs.Length; i++)
            {
                var attr = attrs[i];
                if (attr <= 0)
                {
                    continue;
                }
                UICache item;
                if (index < equipAttrs.ItemCount())
                {
                    item = equipAttrs.GetItem(index).GetComponent<UICache>();
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item = equipAttrs.Add(uiCache.listGameObject[4]).GetComponent<UICache>();
                }
                // Slots 2 to 20 show a single bonus value with an icon from attr_name.
                if (i >= 2 && i <= 20)
                {
                    item.listImage[0].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/" + attr_name[i] + ".png");
                    item.listText[0].text = T.t("att_" + i);
                    item.listText[1].text = "+" + attr.ToString();
                }
                // Slot 23 is shown as a range with slot 24 as its upper bound, and i is advanced
                // so slot 24 is not listed again; values 10 and 15 show as 10-15.
                if (i == 23)
                {
                    item.listImage[0].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/" + attr_name[i] + ".png");
                    item.listText[0].text = T.t("att_" + i);
                    item.listText[1].text = attr + "-" + equip.attrs[i + 1];
                    i++;
                }
                index++;
            }
        }
        for (int i = index; i < equipAttrs.ItemCount(); i++)
        {
            equipAttrs.GetItem(i).SetActive(false);
        }
    }
    /// <summary>
    /// Scrolls the list to the focused row and highlights it; does nothing when the focus is past
    /// the pooled rows or the list is empty.
    /// </summary>
    private void FlushListItem()
    {
        if (selectIndex >= equipUICaches.Count || GetEquips().Count == 0)
        {
            return;
        }
        var item = equipUICaches[selectIndex];
        equipList.MoveToItem(item.transform, 0, 0);
        item.listImage[2].sprite = UIUtil.GetListItemBg(true);
    }

    private void SelectType(bool next)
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
    /// Switches category within 0..maxType and ignores repeats; refilters the rows, restarts the
    /// slide-in and refocuses the first row one frame later.
    /// </summary>
    private void SelectType(int index)
    {
        if (index > maxType || index < 0)
        {
            return;
        }
        if (type == index)
        {
            return;
        }
        type = index;
        FlushType();
        FlushAllItem();

        InitFade(FadeState.EquipChangeType);
        TimerUtil.AddFramesAction(delegate
        {
            selectIndex = -1;
            SelectItem(0);
        }, 1);
        // Setting fadeState after InitFade lets DoFade run the category-change slide-in.
        fadeState = FadeState.EquipChangeType;
    }
    /// <summary>
    /// Draws the category tab strip. Slots come in image pairs, and centre is floor(images/4), the
    /// middle slot; near the end it shifts right so the strip stops at maxType. With ten images
    /// (five slots): type 4 gives centre 2 and shows categories 2..6, type 7 gives centre 4 and
    /// shows 3..7, and types up to 2 show 0..4 unscrolled.
    /// </summary>
    private void FlushType()
    {
        var center = (int)Math.Floor(typeUI.listImage.Count / 4f);
        if (type > maxType - 2)
        {
            center += 2 - (maxType - type);
        }
        for (int i = 0; i < typeUI.listImage.Count / 2; i++)
        {
            if (type > typeUI.listImage.Count / 4)
            {
                var select = i == center;
                var t = 0;
                if (select)
                {
                    t = type;
                }
                else if (i < center)
                {
                    t = type - center + i;
                }
                else if (i > center)
                {
                    t = (type - center) + i;
                }
                // The selected tab uses the b icon variant and the others the a variant.
                var iconpath = "ui/atlas/equip/weapon" + t + (select ? "b" : "a") + ".png";
                typeUI.listImage[i * 2].sprite = UIUtil.GetPageTabBg(select);
                typeUI.listImage[i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>(iconpath);
                typeUI.listImage[i * 2 + 1].SetNativeSize();
            }
            else
            {
                typeUI.listImage[i * 2].sprite = UIUtil.GetPageTabBg(type == i);
                typeUI.listImage[i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/weapon" + i + ((i == type) ? "b" : "a") + ".png");
                typeUI.listImage[i * 2 + 1].SetNativeSize();
            }
        }

    }
}
