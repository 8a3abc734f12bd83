/*
 * Runs a full-screen screen for enhancing equipment. It lists the player's equipment under a
 * sub-type tab, shows the selected item's attributes, its cost materials and a preview one level
 * higher, and performs the enhancement. Selection lives in type and selectIndex. SelectType
 * rebuilds the tabs and rows, then queues SelectItem(0), and SelectItem refreshes the cost slots,
 * the attribute rows and the preview. Every refresh calls GetEquips again, so selectIndex always
 * indexes the same equipped-first, type-filtered order. Enhancement validates the level cap and
 * the materials, plays the Spine animations, and deducts costs only after the icon animation
 * completes; the enhanmancing flag blocks repeat presses until the deferred refresh ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Event = Spine.Event;
using Object = System.Object;

public class EquipEnhancementUI : UIScene
{
    private ScrollRectEx equipList;
    /// <summary>
    /// Pool of list rows reused by position; surplus rows are hidden rather than removed, so the
    /// pool can be longer than the current equipment list.
    /// </summary>
    private List<UICache> equipUICaches;
    private CanvasGroup mask;
    private TipsComponent component;
    
    private ScrollRectEx equipAttrs;
    /// <summary>
    /// Icon names looked up by attribute index in FlushEquipAttrs; filled in InitLanguage.
    /// </summary>
    private String[] attr_name;
    
    private UICache typeUI;
    /// <summary>
    /// Index into the GetEquips result; -1 means nothing selected and lets the next SelectItem call
    /// pass its unchanged-index check.
    /// </summary>
    private int selectIndex = -1;
    /// <summary>
    /// Current sub-type filter, where 0 shows every item; Init sets -1 so that SelectType(0) is not
    /// rejected as unchanged.
    /// </summary>
    private int type = -1;
    /// <summary>
    /// Highest tab index SelectType accepts; FlushType also uses it to stop the tab strip at the
    /// last type.
    /// </summary>
    private int maxType = 6;

    /// <summary>
    /// Time accumulator that drives the scroll-indicator bob in Tick; reset when an Open fade
    /// starts.
    /// </summary>
    private float clock;
    /// <summary>
    /// Seconds of slide-in elapsed, reset by InitFade and advanced in DoFade.
    /// </summary>
    private float progress;

    /// <summary>
    /// True from the start of a valid Enhancement call until its deferred refresh runs; every early
    /// return clears it again.
    /// </summary>
    private bool enhanmancing;

    /// <summary>
    /// Set when an equipped item is enhanced, so OnClose pushes the equipment to the logic scene.
    /// </summary>
    private bool flushAttr;
    public override string PrefabPath
    {
        get { return "ui/panel/equipment/equip_enhancement_ui.prefab"; }
    }

    public override SceneGroup Group
    {
        get { return SceneGroup.FIRST; }
    }

    public override bool isFullScreen
    {
        get { return true; }
    }

    public override bool DestroyWhenClose
    {
        get { return false; }
    }

    /// <summary>
    /// Binds components by fixed positions in the prefab's UICache lists, so these indices must
    /// match the prefab layout.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        mask = uiCache.listGameObject[2].GetComponent<CanvasGroup>();
        equipList = uiCache.listGameObject[0].GetComponent<ScrollRectEx>();
        equipAttrs = uiCache.listGameObject[3].GetComponent<ScrollRectEx>();
        typeUI = uiCache.listGameObject[5].GetComponent<UICache>();
        uiCache.listButton[1].onClick.AddListener((() =>
        {
            AudioUtil.PlayClick();
            Enhancement();
        }));
        var upps = uiCache.listGameObject[13].GetComponent<SkeletonGraphic>();
        var line = uiCache.listGameObject[14].GetComponent<SkeletonGraphic>();
        SpineUtil.SetAnimationToZeroPlay(line, "loop", true);
        SpineUtil.SetAnimationToZeroPlay(upps, "loop", true);
        component = TipsComponent.Create();
        component.SetParent(uiCache.listTransform[1]);
        component.SetPos(new Vector3(30, -30), Vector2.up, Vector2.up);
        // bottom_btn must be assigned before OnReappear, because InitController reads it.
        bottom_btn = uiCache.listGameObject[15].GetComponent<UICache>();
        // The first open goes through the same reset path as reopening a cached scene
        // (DestroyWhenClose is false).
        OnReappear();
    }

    protected override void OnReappear()
    {
        base.OnReappear();
        Init();
        // Init ends in SelectType(0), which sets fadeState to EquipChangeType; this overrides it
        // with Open so the mask and clock reset as well.
        fadeState = FadeState.Open;
        InitController();
        HelpUI.OpenWith(8);
    }

    public override void InitLanguage()
    {
        base.InitLanguage();
        // Read by raw attribute index; entries 0 and 1 are placeholders, and repeated names let
        // neighbouring indices share one icon file.
        attr_name = new[]
        {
            "none",
            "none",
            "att_hp",
            "att_atk",
            "att_def",
            "att_matk",
            "att_mdef",
            "att_nimble",
            "att_lucky",
            "att_crit",
            "att_crit_damage",
            "att_reduce_damage",
            "att_atk_speed",
            "att_bloodsucking",
            "att_hp_recover",
            "att_ice",
            "att_fire",
            "att_poison",
            "att_thunder",
            "att_light",
            "att_dark",
            "att_exp",
            "att_exp",
            "att_damage",
            "att_damage"
        };
        uiCache.listText[0].text = "Enhancement";
        bottom_btn.listText[0].text = (T.t("equip_enhancement_btn"));
        bottom_btn.listText[1].text = (T.t("equip_enhancement_check"));
        bottom_btn.listText[2].text = (T.t("equip_enhancement_switch_type"));
        bottom_btn.listText[3].text = (T.t("choose"));
        bottom_btn.listText[4].text = (T.t("back"));
        uiCache.listText[18].text = (T.t("equip_enhancement_now_attr"));
    }

    private UICache bottom_btn;
    /// <summary>
    /// Registers the hint icons for the five bottom actions under this scene's root name, each with
    /// a keyboard label and its gamepad bindings.
    /// </summary>
    public void InitController()
    {
        bottom_btn.listGameObject[1].SetActive(false);
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enhance", bottom_btn.listImage[0], "space",
            new[] {"gp_buttonSouth"});
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Check", bottom_btn.listImage[1],
            "kb_k", new[] {"gp_buttonNorth"});
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "ChangeType", bottom_btn.listImage[2],
            T.t("kb_q") + @"/" + T.t("kb_e"), new[] {"gp_leftShoulder", "gp_rightShoulder"});
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", bottom_btn.listImage[3],
            "u_d", new[] {"gp_dpad_up", "gp_dpad_down"});
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", bottom_btn.listImage[4], "kb_esc", new [] {"gp_buttonEast"});
    }

    /// <summary>
    /// Open also resets the mask and the bob clock; both Open and a type change park every row at x
    /// = -400 so that DoFade slides them in.
    /// </summary>
    protected override void InitFade(FadeState state)
    {
        base.InitFade(state);
        if (state == FadeState.Open)
        {
            mask.alpha = 0f;
            clock = 0;
        }

        if (state == FadeState.EquipChangeType || state == FadeState.Open)
        {
            progress = 0f;
            for (int i = 0; i < equipList.ItemCount(); i++)
            {
                (equipList.GetItem(i).GetComponent<UICache>().listTransform[0] as RectTransform).anchoredPosition =
                    new Vector2(-400f, 0f);
            }
        }
    }

    /// <summary>
    /// Returns true, which ends the fade, once the mask is opaque and the last row has reached x =
    /// 0.
    /// </summary>
    protected override bool DoFade(FadeState state, float delta)
    {
        if (state == FadeState.Open)
        {
            if (mask.alpha < 1f)
            {
                // The alpha jumps to 1 on the first frame instead of ramping.
                mask.alpha = 1;
            }
        }

        if (state == FadeState.Open || state == FadeState.EquipChangeType)
        {
            for (int i = 0; i < equipList.ItemCount(); i++)
            {
                var rectTransform = equipList.GetItem(i).GetComponent<UICache>().listTransform[0] as RectTransform;
                // x = Lerp(-100, 0, clamp(progress + 1 - (i/2)/count)) * 4, so later rows start
                // further left. With 4 rows and progress 0, row 0 sits at 0 and row 3 gets t =
                // 0.625, giving -150; row 3 reaches 0 once progress is 0.375.
                rectTransform.anchoredPosition =
                    new Vector2(Mathf.Lerp(-100, 0, Mathf.Clamp01((float) (progress + (1f - (i / 2f) / equipList.ItemCount())))) * 4, 0);
                if (mask.alpha >= 1f && rectTransform.anchoredPosition.x == 0 && i == equipList.ItemCount() - 1)
                {
                    return true;
                }
            }

            progress += delta;
        }

        return false;
    }

    /// <summary>
    /// Sorts equipped items first: OrderBy on a bool puts false first, and the key is false for
    /// equipped items. The sort is stable, so the pool order is kept within each group. A nonzero
    /// type keeps only matching sub_type, and the cast assumes every entry is an Equipment.
    /// </summary>
    private List<AbsItem> GetEquips()
    {
        var list = SingletonDataPool<DplPlayer>.Instance.listEquipment.OrderBy(item =>
            !SingletonDataPool<DplPlayer>.Instance.IsEquiped(item.id));
        if (type != 0)
        {
            return list.Where(x => (x as Equipment).cfgequip.sub_type == type).ToList();
        }

        return list.ToList();
    }

    /// <summary>
    /// Shows one panel and hides another, then clears the selection and loads tab 0.
    /// </summary>
    private void Init()
    {
        uiCache.listGameObject[11].SetActive(true);
        uiCache.listGameObject[10].SetActive(false);
        uiCache.listText[15].text = T.t("equip_enhancement");
        if (equipUICaches == null)
        {
            equipUICaches = new List<UICache>();
        }

        selectIndex = -1;
        type = -1;
        flushAttr = false;
        SelectType(0);
    }

    /// <summary>
    /// Rebuilds the rows from GetEquips, reusing pooled rows by position and cloning the row
    /// template only when the pool is too short. Each row's background is reset to the unselected
    /// state.
    /// </summary>
    private void FlushAllItem()
    {
        var list = GetEquips();
        for (int i = 0; i < list.Count; i++)
        {
            AbsItem equip = list[i];
            UICache cache;
            if (i < equipUICaches.Count)
            {
                cache = equipUICaches[i];
                cache.gameObject.SetActive(true);
            }
            else
            {
                cache = equipList.Add(uiCache.listGameObject[1]).GetComponent<UICache>();
                equipUICaches.Add(cache);
            }

            cache.listImage[0].sprite = UIUtil.GetIconBg(equip.quality);
            cache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
            cache.listImage[2].sprite = UIUtil.GetListItemBg(false);
            // This image is enabled only for items the player currently has equipped.
            cache.listImage[3].enabled = SingletonDataPool<DplPlayer>.Instance.IsEquiped((equip as AbsItem).id);
            cache.listGameObject[0].SetActive(false);
            cache.listText[0].text = (equip as Equipment).GetShowName(true);
        }

        // Rows past the list length stay pooled but hidden.
        for (int i = list.Count; i < equipUICaches.Count; i++)
        {
            equipUICaches[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Up and Down move the selection by one, Q and E step the type tab, Space enhances and Escape
    /// closes.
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
                SelectItem();
                break;
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                Close();
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                Enhancement();
                break;
            case KeyCode.Q:
                AudioUtil.PlayPageTurning();
                SelectType(false);
                break;
            case KeyCode.E:
                AudioUtil.PlayPageTurning();
                SelectType(true);
                break;
        }
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // Releasing after a drag is ignored, so scrolling the list does not change the selection.
        if (eventData.dragging)
        {
            return;
        }

        // The hit object is matched first against a list row, then against a tab, then against the
        // bottom buttons.
        var pointerEnter = eventData.pointerEnter;
        var cache = pointerEnter.gameObject.GetComponent<UICache>();
        var index = equipUICaches.FindIndex((x => x == cache));
        if (cache != null && index != -1)
        {
            SelectItem(index);
            return;
        }

        // Each tab uses two images, its background at an even index and its icon at the next odd
        // index, so there are Count / 2 tabs.
        for (int i = 0; i < typeUI.listImage.Count / 2; i++)
        {
            if (typeUI.listImage[i * 2].gameObject == eventData.pointerEnter.gameObject)
            {
                // The middle slot is a quarter of the image count, which is half the tab count. It
                // moves toward the edges when type is at most the middle slot or within 2 of
                // maxType, so the tab strip does not scroll past type 0 or maxType.
                var mid_pos = (int) Math.Floor((float)typeUI.listImage.Count / 4);
                if (type > maxType - 2)
                {
                    mid_pos += 2 - (maxType - type);
                }
                else if (type <= typeUI.listImage.Count / 4)
                {
                    mid_pos = type;
                }

                // For example, with ten images (five tabs) and type 4, mid_pos stays 2, so
                // clicking tab 3 selects type 5. With type 6, mid_pos becomes 4, so clicking tab 3
                // also selects type 5.
                SelectType(type + (i - mid_pos));
                return;
            }
        }

        var btn_index = bottom_btn.listGameObject.IndexOf(pointerEnter);
        // Only the Enhance (0) and Back (4) hint objects respond to a click, and they reuse the
        // keyboard handling.
        switch (btn_index)
        {
            case 0:
                HandlePress(KeyCode.Space);
                break;
            case 4:
                HandlePress(KeyCode.Escape);
                break;
        }
    }

    /// <summary>
    /// Each indicator's pivot bobs between 0 and 1, because (sin + 1) * 0.5 maps the sine into that
    /// range, while the list has rows beyond that edge. Otherwise the pivot rests at the edge. The
    /// opposite phase offsets move the two out of step, and one cycle takes about 3.14 s.
    /// </summary>
    protected override void Tick(float delta)
    {
        base.Tick(delta);
        clock += delta;
        (uiCache.listTransform[2].transform as RectTransform).pivot = equipList.IsUpOutSideItem()
            ? new Vector2(0.5f, (Mathf.Sin(clock * 2 - 1.5f) + 1) * 0.5f)
            : new Vector2(0.5f, 0f);
        (uiCache.listTransform[3].transform as RectTransform).pivot = equipList.IsDownOutSideItem()
            ? new Vector2(0.5f, (Mathf.Sin(clock * 2 + 1.5f) + 1) * 0.5f)
            : new Vector2(0.5f, 1f);
    }

    /// <summary>
    /// Plays "active" once on both Spine graphics. When the icon completes, it returns to "loop"
    /// and invokes action; the line only returns to "loop". Each handler is declared null first so
    /// that its lambda can unsubscribe itself and fire only once.
    /// </summary>
    private void EnhancementWithAnima(Action action)
    {
        var icon = uiCache.listGameObject[13].GetComponent<SkeletonGraphic>();
        var line = uiCache.listGameObject[14].GetComponent<SkeletonGraphic>();
        SpineUtil.SetAnimationToZeroPlay(line, "active", false);
        SpineUtil.SetAnimationToZeroPlay(icon, "active", false);
        Spine.AnimationState.TrackEntryDelegate onIconComplete = null;
        onIconComplete = te =>
        {
            SpineUtil.SetAnimationToZeroPlay(icon, "loop", true);
            icon.AnimationState.Complete -= onIconComplete;
            action.Invoke();
        };
        Spine.AnimationState.TrackEntryDelegate onLineComplete = null;
        onLineComplete = te =>
        {
            SpineUtil.SetAnimationToZeroPlay(line, "loop", true);
            line.AnimationState.Complete -= onLineComplete;
        };
        icon.AnimationState.Complete += onIconComplete;
        line.AnimationState.Complete += onLineComplete;
    }

    /// <summary>
    /// Runs only when no enhancement is in progress and the selected item is below its level cap;
    /// the selected item must also have a cost row for its sub-type and the player must hold every
    /// listed material.
    /// </summary>
    private void Enhancement()
    {
        if (enhanmancing)
        {
            return;
        }

        enhanmancing = true;
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        var list = GetEquips();
        if (selectIndex >= list.Count)
        {
            enhanmancing = false;
            return;
        }

        var equip = list[selectIndex] as Equipment;

        var cost = Cfgequip_enhancement.Get(equip.enhancementLevel + 1);
        // The cap comes from enhancement_count indexed by quality - 1, so quality counts from 1. A
        // missing config entry for the next level is also reported as maxed.
        if (cost == null || equip.enhancementLevel >= equip.cfgequip.enhancement_count[equip.quality - 1])
        {
            SysInfoUI.OpenWith(T.t("equip_enhancement_max"));
            enhanmancing = false;
            return;
        }

        // Each cost row is [sub_type, id, count, id, count, ...]. The first row whose leading
        // value equals the item's sub_type is used, and dropping that leading value leaves the
        // id/count pairs; for example, [3, a, 5, b, 200] yields the pairs (a, 5) and (b, 200).
        var coll = cost.items.Where(x => x[0] == equip.cfgequip.sub_type);
        if (coll.Any())
        {
            var kvs = coll.ToList()[0];
            var items = kvs.Where((_, i) => i > 0).ToList();
            for (var i = 0; i < items.Count / 2; i++)
            {
                var item_id = items[i * 2];
                var item_count = items[i * 2 + 1];
                int own = dpl.GetSackItemCount(item_id);
                // Gold-type costs are compared with the player's gold instead of the sack count.
                if (ItemType.GOLD == Cfgitem.Get(item_id).type)
                {
                    own = dpl.gold;
                }
                if (own < item_count)
                {
                    enhanmancing = false;
                    SysInfoUI.OpenWith(T.t("equip_enhancement_materials_not_enough"));
                    return;
                }
            }

            // Affordability is checked now, but costs are deducted only when the icon animation
            // completes.
            EnhancementWithAnima(() =>
            {
                if (dpl.IsEquiped(equip.id))
                {
                    flushAttr = true;
                }

                equip.Enhancement(1);
                var coin = 0;
                for (var i = 0; i < items.Count / 2; i++)
                {
                    var item_id = items[i * 2];
                    var item_count = items[i * 2 + 1];
                    if (ItemType.GOLD == Cfgitem.Get(item_id).type)
                    {
                        dpl.gold -= item_count;
                        // coin keeps the amount of the last gold pair and is reported to
                        // analytics; it stays 0 if no gold is spent.
                        coin = item_count;
                    }
                    else
                    {
                        dpl.ReducePropBySid(item_id, item_count);
                    }
                }

                Singleton<AccountAnalysis>.Instance.onEnchanceFinish(coin);
                Singleton<AccountAnalysis>.Instance.onCostCoin(coin);
                // The UI refresh is queued through TimerUtil.AddFramesAction, and the in-progress
                // flag is cleared only there.
                TimerUtil.AddFramesAction(() =>
                {
                    FlushAllItem();
                    FlushEquip();
                    FlushEquipAttrs();
                    FlushEnhancementCostItem();
                    SysInfoUI.OpenWith(T.t("equip_enhancement_success"));
                    enhanmancing = false;
                });
            });
            return;
        }

        enhanmancing = false;
        // Reached when no cost row matches the item's sub-type.
        SysInfoUI.OpenWith(T.t("equip_enhancement_type_404"));
    }

    /// <summary>
    /// Defaults to moving down, so SelectItem() moves to the next row.
    /// </summary>
    private void SelectItem(bool isAdd = true)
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
    /// Ignores an unchanged index, a negative one, or one past the end. An empty list accepts index
    /// 0, and each refresh then finds list.Count &lt;= selectIndex and clears its panel.
    /// </summary>
    private void SelectItem(int index)
    {
        if (index == selectIndex)
        {
            return;
        }

        var count = GetEquips().Count;
        if ((count != 0 && index >= count) || index < 0)
        {
            return;
        }

        if (selectIndex >= 0 && selectIndex < equipUICaches.Count)
        {
            // Clears the previous row's highlight before the index changes, while it still refers
            // to that row.
            equipUICaches[selectIndex].listImage[2].sprite = UIUtil.GetListItemBg(false);
        }

        selectIndex = index;
        FlushListItem();
        FlushEnhancementCostItem();
        FlushEquipAttrs();
        FlushEquip();
    }

    /// <summary>
    /// Fills five slots and the level text from the selected item's Copy(). When nothing is
    /// selected, CleanCostItem blanks them all.
    /// </summary>
    private void FlushEnhancementCostItem()
    {
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        var list = GetEquips();
        if (list.Count <= selectIndex)
        {
            CleanCostItem();
            return;
        }

        var equip = list[selectIndex].Copy() as Equipment;
        var cost = Cfgequip_enhancement.Get(equip.enhancementLevel + 1);

        var enhancement = string.Format("{0}/{1}", equip.enhancementLevel, equip.cfgequip.enhancement_count[equip.quality - 1]);
        // The level reads "current/cap" and turns red once the cap is reached.
        uiCache.listText[10].text = equip.enhancementLevel >= equip.cfgequip.enhancement_count[equip.quality - 1] ?
            ("<color=#FF1E10>" + enhancement + "</color>") : enhancement;
        
        var coll = cost?.items.Where(x => x[0] == equip.cfgequip.sub_type);
        var kvs = coll?.FirstOrDefault();

        var items = kvs?.Where((_, i) => i > 0).ToList();
        // Five slots: 0 and 4 show the equipment itself, and 1 to 3 show up to three cost pairs. A
        // slot without a matching pair is shown empty.
        for (int i = 0; i < 5; i++)
        {
            if (i > 0 && i < 4)
            {
                // Pair i exists when items holds at least i * 2 values, so slot 1 needs 2 values
                // and slot 3 needs 6.
                if (cost != null && coll.Any() && items.Count >= i * 2)
                {
                    var item_id = items[(i - 1) * 2];
                    var item_count = items[(i - 1) * 2 + 1];
                    int own = dpl.GetSackItemCount(item_id);
                    if (ItemType.GOLD == Cfgitem.Get(item_id).type)
                    {
                        own = dpl.gold;
                    }

                    var item = Cfgitem.Get(item_id);
                    // Red when the player holds fewer than the required count, green otherwise.
                    var color = own < item_count ? "#FF1E10" : "#04D305";
                    uiCache.listText[5 + i].enabled = true;
                    uiCache.listText[5 + i].text = string.Format("<color={0}>{1}/{2}</color>", color, own, item_count);
                    uiCache.listText[10 + i].enabled = true;
                    uiCache.listText[10 + i].text = T.t(item.name);
                    uiCache.listImage[2 + i * 2].sprite = UIUtil.GetIconBg(item.quality);
                    uiCache.listImage[2 + i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>(item.icon);
                }
                else
                {
                    uiCache.listText[5 + i].enabled = false;
                    uiCache.listImage[2 + i * 2].sprite = UIUtil.GetIconBg(1);
                    uiCache.listImage[2 + i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/equipment/11.png");
                }
            }
            else
            {
                uiCache.listText[5 + i].enabled = true;
                uiCache.listText[5 + i].text = (list[selectIndex] as Equipment).GetShowName(true);
                uiCache.listImage[2 + i * 2].sprite = UIUtil.GetIconBg(equip.quality);
                uiCache.listImage[2 + i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>(equip.cfg.icon);
            }

        }
    }

    /// <summary>
    /// Resets all five slots to the empty placeholder icon and hides their texts.
    /// </summary>
    private void CleanCostItem()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i > 0 && i < 4)
            {
                uiCache.listText[10 + i].enabled = false;
            }

            uiCache.listText[5 + i].enabled = false;
            uiCache.listImage[2 + i * 2].sprite = UIUtil.GetIconBg(1);
            uiCache.listImage[2 + i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/equipment/11.png");
        }
    }

    /// <summary>
    /// Hides every attribute row but keeps them for reuse.
    /// </summary>
    private void CleanAttrs()
    {
        for (int i = 0; i < equipAttrs.ItemCount(); i++)
        {
            equipAttrs.GetItem(i).SetActive(false);
        }
    }

    private void FlushEquipAttrs()
    {
        var list = GetEquips();
        if (list.Count <= selectIndex)
        {
            CleanAttrs();
            return;
        }

        // Attributes are indexed by AttrType. Entries that are zero or negative are skipped, so
        // showCount counts only the visible rows.
        var equip = list[selectIndex].Copy() as Equipment;

        int showCount = 0;
        for (int i = 0; i < equip.attrs.Length; i++)
        {
            int value = equip.attrs[i];

            if (value > 0)
            {
                UICache cache;
                // Reuses pooled rows by visible position and clones the attribute template only
                // when the pool is too short.
                if (showCount < equipAttrs.ItemCount())
                {
                    cache = equipAttrs.GetItem(showCount).GetComponent<UICache>();
                    cache.gameObject.SetActive(true);
                }
                else
                {
                    cache = equipAttrs.Add(uiCache.listGameObject[4]).GetComponent<UICache>();
                }

                // Attributes from MAX_HP to DARK each show one value, and the label key is "att_"
                // plus the index.
                if (i >= (int) AttrType.MAX_HP && i <= (int) AttrType.DARK)
                {
                    cache.listImage[0].sprite =
                        ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/" + attr_name[i] + ".png");
                    cache.listText[0].text = T.t("att_" + (int) i);
                    cache.listText[1].text = "+" + value.ToString();
                }

                // DMG_A is shown as a range from its value to the next entry, and the extra i++
                // consumes that next entry so it gets no row of its own.
                if ((int) AttrType.DMG_A == i)
                {
                    cache.listImage[0].sprite =
                        ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/" + attr_name[i] + ".png");
                    cache.listText[0].text = T.t("att_" + (int) i);
                    cache.listText[1].text = (value.ToString() + "-" + equip.attrs[i + 1]);
                    i++;
                }

                showCount++;
            }
        }

        // Hides pooled rows beyond the visible count from this pass.
        for (int i = showCount; i < equipAttrs.ItemCount(); i++)
        {
            equipAttrs.GetItem(i).SetActive(false);
        }
    }

    /// <summary>
    /// Scrolls the list to the selected row and highlights it; does nothing if that row does not
    /// exist.
    /// </summary>
    private void FlushListItem()
    {
        if (selectIndex >= equipUICaches.Count)
        {
            return;
        }
        var cache = equipUICaches[selectIndex];
        equipList.MoveToItem(cache.transform);
        cache.listImage[2].sprite = UIUtil.GetListItemBg(true);
    }

    /// <summary>
    /// Applies Enhancement(1) to the result of Copy() and passes it with the listed item, so the
    /// tooltip shows next level beside current.
    /// </summary>
    private void FlushEquip()
    {
        var list = GetEquips();
        if (list.Count <= selectIndex)
        {
            component.ClearShow();
            return;
        }

        var show = list[selectIndex].Copy() as Equipment;
        show.Enhancement(1);
        component.PreviewEnhancement(show, list[selectIndex] as Equipment);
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
    /// Accepts only 0 to maxType and ignores the current type. It rebuilds the tabs and rows and
    /// restarts the slide-in. The queued action resets selectIndex to -1 so that SelectItem(0) is
    /// not skipped as unchanged.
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
        TimerUtil.AddFramesAction(() =>
        {
            selectIndex = -1;
            SelectItem(0);
        });
        fadeState = FadeState.EquipChangeType;
    }

    /// <summary>
    /// Lays out the tab strip: for low types each tab shows its own index, otherwise the selected
    /// type sits at mid_pos with neighbours type - mid_pos + i. For example, with ten images and
    /// maxType 6, type 3 shows 1 to 5 with 3 in the middle, and type 6 shows 2 to 6 with 6 in the
    /// last slot.
    /// </summary>
    private void FlushType()
    {
        int mid_pos = (int) Math.Floor((float)typeUI.listImage.Count / 4);
        if (type > maxType - 2)
        {
            mid_pos += 2 - (maxType - type);
        }

        for (int i = 0; i < typeUI.listImage.Count / 2; i++)
        {
            if (type > typeUI.listImage.Count / 4)
            {
                var isMid = i == mid_pos;
                var target_i = 0;
                if (isMid)
                {
                    target_i = type;
                }
                else if (i < mid_pos)
                {
                    target_i = type - mid_pos + i;
                }
                else if (i > mid_pos)
                {
                    target_i = type - mid_pos + i;
                }

                // The selected tab loads the "b" icon and the others load "a".
                var path = "ui/atlas/equip/weapon" + target_i + (isMid ? "b.png" : "a.png");
                typeUI.listImage[i * 2].sprite = UIUtil.GetPageTabBg(isMid);
                typeUI.listImage[i * 2 + 1].sprite = ResCenter.Instance.Load<Sprite>(path);
                typeUI.listImage[i * 2 + 1].SetNativeSize();
            }
            else
            {
                typeUI.listImage[i * 2].sprite = UIUtil.GetPageTabBg(type == i);
                typeUI.listImage[i * 2 + 1].sprite =
                    ResCenter.Instance.Load<Sprite>("ui/atlas/equip/weapon" + i + (i == type ? "b.png" : "a.png"));
                typeUI.listImage[i * 2 + 1].SetNativeSize();
            }
        }
    }

    /// <summary>
    /// The logic scene is updated only when an equipped item was enhanced; Init clears the flag on
    /// the next open.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        if (flushAttr)
        {
            SingletonDataPool<DplPlayer>.Instance.PushEquipToLogicScene();
        }
    }
}
