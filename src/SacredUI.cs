/*
 * Drives a three-tab book screen for sacred entries. Tab 0 lists pets (config cost 99). Tab 1
 * lists wearable relics (cost 1 to 98) that fill three slots under a shared cost cap. Tab 2 pages
 * through cost-0 entries six at a time. OnUIResLoaded builds nine item views and caches scene
 * references, then OnReappear resets state and plays the book's opening animation, whose
 * completion reveals the content and picks the first tab. Each tab follows the same cycle: an Init
 * method filters the config list once and re-sorts it on every visit by unlock state, and a Flush
 * method redraws the views from the shared DplPlayer data. Key presses and pointer releases reach
 * per-tab handlers through currTabIndex, beside shared close and tab-switch controls, and every
 * change to player data is followed by a Flush call.
 */
using System;
using System.Collections.Generic;
using Scene;
using Spine.Unity;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SacredUI : UIScene
{
  /// <summary>
  /// Nine item views. Indices 0 to 2 form the left column and 3 to 5 the right column of a 2x3
  /// grid, and 6 to 8 are pet views placed over the right column. The equip tab uses 3 to 5, the
  /// pet tab uses 6 to 8, and the third tab uses 0 to 5.
  /// </summary>
  private List<UICache> listItemCache = new List<UICache>();
  /// <summary>
  /// 0 is pets, 1 is equip, 2 is the paged tab, and -2 means the opening animation has not yet
  /// picked a tab.
  /// </summary>
  private int currTabIndex;
  private List<UICache> listEquipCache = new List<UICache>();
  private List<SkeletonGraphic> listIconAnimation = new List<SkeletonGraphic>();
  /// <summary>
  /// Relic ids drawn in each equip slot by the previous FlushEquip; a slot is redrawn and its
  /// animation restarted only when the worn id differs from this.
  /// </summary>
  private int[] arrLastEquipedSacred = new int[3];
  private RectTransform rtItemEquip1;
  private Vector3 vctrItemEquip1Pos1;
  private Vector3 vctrItemEquip1Pos2;
  private Transform transArrowUp;
  private Transform transArrowDown;
  private Vector3 arrowPosUp;
  private Vector3 arrowPosDown;
  /// <summary>
  /// Runs from -1 to 1 and wraps; its absolute value times 10 is the arrow offset.
  /// </summary>
  private float arrowPosDelta;
  private SkeletonGraphic bookAnimation;
  private UICache bottom_btn;
  private CanvasGroup cgItem;
  /// <summary>
  /// Fade value for cgItem: 0 holds the fade still, and any value between 0 and 1 keeps it rising
  /// in Tick.
  /// </summary>
  private float cfItemAlpha;
  private UICache pet;
  /// <summary>
  /// Created in OnReappear and returned to the BaseLgcElement cache in OnClose; one instance is
  /// reused to compute stats for every pet row.
  /// </summary>
  private LgcPet lgcPet;
  private bool hasInitEquipData;
  private List<Cfgsacred> listEquipCfg;
  /// <summary>
  /// Cursor into listEquipCfg; it is kept across tab visits.
  /// </summary>
  private int currEquipIndex;
  /// <summary>
  /// Sum of SACRED_COST over the worn relics, rebuilt by every FlushEquip.
  /// </summary>
  private int totalCost;
  private bool hasInitPetData;
  private List<Cfgsacred> listPetCfg;
  private int currPetIndex;
  /// <summary>
  /// Pet ids drawn in each pet slot last time, so ShowEquipPet redraws only slots that changed.
  /// </summary>
  private int[] lastEquipedPet;
  private string[] petAttrName;
  private int[] petAttrValue;
  private bool hasInitUnequipData;
  private List<Cfgsacred> listUnequipCfg;
  /// <summary>
  /// Zero-based index of the last page of six entries.
  /// </summary>
  private int maxUnequipPage;
  private int unequipPage;

  public override string PrefabPath
  {
    get
    {
      return "ui/panel/sacred/sacred_ui.prefab";
    }
  }

  public override SceneGroup Group
  {
    get
    {
      return SceneGroup.FIRST;
    }
  }

  public override bool DestroyWhenClose
  {
    get
    {
      return false;
    }
  }

  protected override void OnUIResLoaded()
  {
    // The prefab item itself becomes view 0, and the loop clones five more. For example, index 4
    // gets x = 345 and y = 288 - 216*1 = 72, and index 2 gets x = -345 and y = 288 - 216*2 = -144.
    this.listItemCache.Add(this.uiCache.listGameObject[3].GetComponent<UICache>());
    (this.listItemCache[0].transform as RectTransform).anchoredPosition = new Vector2(-345f, 288f);
    for (int index = 1; index < 6; ++index)
    {
      GameObject itemGameObj = UnityEngine.Object.Instantiate<GameObject>(this.uiCache.listGameObject[3], this.uiCache.listTransform[0]);
      this.listItemCache.Add(itemGameObj.GetComponent<UICache>());
      (itemGameObj.transform as RectTransform).anchoredPosition = new Vector2((float) (345 * (index < 3 ? -1 : 1)), (float) (288 - 216 * (index % 3)));
    }
    // Pet views come from a separate template, start hidden and take the right column's y values
    // 288, 72 and -144, so they overlay views 3 to 5.
    for (int index = 0; index < 3; ++index)
    {
      GameObject itemGameObj = UnityEngine.Object.Instantiate<GameObject>(this.uiCache.listGameObject[16], this.uiCache.listTransform[0]);
      itemGameObj.SetActive(false);
      this.listItemCache.Add(itemGameObj.GetComponent<UICache>());
      (itemGameObj.transform as RectTransform).anchoredPosition = new Vector2(345f, (float) (288 - 216 * (index % 3)));
    }
    this.bottom_btn = this.uiCache.listGameObject[15].GetComponent<UICache>();
    // The three worn-relic slot views, read by FlushEquip by slot index.
    this.listEquipCache.Add(this.uiCache.listGameObject[4].GetComponent<UICache>());
    this.listEquipCache.Add(this.uiCache.listGameObject[5].GetComponent<UICache>());
    this.listEquipCache.Add(this.uiCache.listGameObject[6].GetComponent<UICache>());
    this.listIconAnimation.Add(this.listEquipCache[0].listGameObject[0].GetComponent<SkeletonGraphic>());
    this.listIconAnimation.Add(this.listEquipCache[1].listGameObject[0].GetComponent<SkeletonGraphic>());
    this.listIconAnimation.Add(this.listEquipCache[2].listGameObject[0].GetComponent<SkeletonGraphic>());
    this.rtItemEquip1 = this.uiCache.listGameObject[4].transform as RectTransform;
    // The first slot's starting position is saved so InitEquip can put it back.
    this.vctrItemEquip1Pos1 = this.rtItemEquip1.anchoredPosition3D;
    this.vctrItemEquip1Pos2 = new Vector3(-360f, 220f);
    this.transArrowUp = this.uiCache.listImage[3].transform;
    this.transArrowDown = this.uiCache.listImage[4].transform;
    // Base positions are stored so Tick offsets the arrows from fixed points instead of
    // accumulating movement.
    this.arrowPosUp = this.transArrowUp.localPosition;
    this.arrowPosDown = this.transArrowDown.localPosition;
    this.bookAnimation = this.uiCache.listGameObject[7].GetComponent<SkeletonGraphic>();
    this.cgItem = this.uiCache.listGameObject[8].GetComponent<CanvasGroup>();
    this.pet = this.uiCache.listGameObject[0].GetComponent<UICache>();
    // OnReappear runs directly here for the first showing; the controller prompts are registered
    // after a 0.01 s delay through TimerUtil.
    this.OnReappear();
    TimerUtil.SetTimeOut(0.01f, new TimerUtil.Callback(this.InitController));
  }

  /// <summary>
  /// Fills tab labels and bottom-bar texts from translation keys; the three tab labels take their
  /// keys in reverse order.
  /// </summary>
  public override void InitLanguage()
  {
    this.uiCache.listText[0].text = T.t("sacred_tab3");
    this.uiCache.listText[1].text = T.t("sacred_tab2");
    this.uiCache.listText[2].text = T.t("sacred_tab1");
    this.bottom_btn.listText[0].text = T.t("yes");
    this.bottom_btn.listText[1].text = T.t("equip_enhancement_switch_type");
    this.bottom_btn.listText[2].text = T.t("choose");
    this.bottom_btn.listText[3].text = T.t("back_close");
    this.pet.listText[0].text = T.t("sacred_pet_none");
  }

  /// <summary>
  /// Resets the screen to its pre-animation state: the tab roots and content are hidden, the fade
  /// is at zero and a new LgcPet is created. The Complete handler added here is removed again in
  /// OnClose.
  /// </summary>
  protected override void OnReappear()
  {
    // -2 means no tab is chosen yet. The book animation's end then opens tab 0 (pets).
    this.currTabIndex = -2;
    for (int index = 0; index < 3; ++index)
      this.uiCache.listGameObject[index].SetActive(false);
    this.uiCache.listGameObject[8].SetActive(false);
    this.uiCache.listGameObject[9].SetActive(false);
    this.uiCache.listGameObject[14].SetActive(false);
    this.cgItem.alpha = this.cfItemAlpha = 0.0f;
    this.lgcPet = BaseLgcElement.Create<LgcPet>();
    this.bookAnimation.AnimationState.ClearTracks();
    // Track 0 without looping, so Complete fires when the opening finishes.
    this.bookAnimation.AnimationState.SetAnimation(0, "active", false);
    this.bookAnimation.AnimationState.Complete += new Spine.AnimationState.TrackEntryDelegate(this.AnimationState_End);
  }

  private void InitController()
  {
    // Binds each bottom-bar prompt image to its keyboard and gamepad names; the ChangeType prompt
    // shows the translated Q and E keys joined by a slash.
    ControllerIconManager.Instance.RegisButton(this.rootGameObject.name, "Enter", this.bottom_btn.listImage[0], "space", "gp_buttonSouth");
    ControllerIconManager.Instance.RegisButton(this.rootGameObject.name, "ChangeType", this.bottom_btn.listImage[1], T.t("kb_q") + "/" + T.t("kb_e"), "gp_leftShoulder", "gp_rightShoulder");
    ControllerIconManager.Instance.RegisButton(this.rootGameObject.name, "Esc", this.bottom_btn.listImage[3], "kb_esc", "gp_buttonEast");
    ControllerIconManager.Instance.RegisButton(this.rootGameObject.name, "Select", this.bottom_btn.listImage[2], "u_d", "gp_dpad_up", "gp_dpad_down");
  }

  private void AnimationState_End(Spine.TrackEntry trackEntry)
  {
    // Once the screen has closed, a late completion does nothing.
    if (this.HasClosed)
      return;
    this.uiCache.listGameObject[8].SetActive(true);
    this.uiCache.listGameObject[9].SetActive(false);
    this.uiCache.listGameObject[14].SetActive(true);
    // Only a completion that finds -2 picks tab 0; if Q or E was pressed during the animation, the
    // chosen tab is kept.
    if (this.currTabIndex == -2)
      this.SelectTab(0);
    // A start value of 0.1 begins the fade in Tick, which at 6 per second reaches 1 in about 0.15
    // s.
    this.cfItemAlpha = 0.1f;
  }

  protected override void Tick(float delta)
  {
    if ((double) this.cfItemAlpha > 0.0 && (double) this.cfItemAlpha < 1.0)
    {
      this.cfItemAlpha += delta * 6f;
      this.cgItem.alpha = this.cfItemAlpha;
    }
    // The arrows bob only on tabs 1 and 2, not on the pet tab and not while the value is -2.
    if (this.currTabIndex <= 0)
      return;
    // Gaining 2 per second and jumping from above 1 to -1 makes the offset |d|*10 swing between 0
    // and 10 once per second. The up arrow moves up and the down arrow moves down by the same
    // amount.
    this.arrowPosDelta += delta * 2f;
    this.arrowPosDelta = (double) this.arrowPosDelta > 1.0 ? -1f : this.arrowPosDelta;
    float num = (double) this.arrowPosDelta < 0.0 ? -this.arrowPosDelta * 10f : this.arrowPosDelta * 10f;
    this.transArrowUp.localPosition = this.arrowPosUp + Vector3.up * num;
    this.transArrowDown.localPosition = this.arrowPosDown + Vector3.down * num;
  }

  /// <summary>
  /// Before any tab is chosen (-2), both directions land on tab 2, because -1 and -3 both wrap to
  /// 2.
  /// </summary>
  private void SelectTab(bool addIndex)
  {
    // Steps by 1 and relies on the wrap in SelectTab(int): from 2, +1 gives 3, which wraps to 0;
    // from 0, -1 wraps to 2.
    int addIndex1 = this.currTabIndex + (addIndex ? 1 : -1);
    this.SelectTab(addIndex1);
  }

  private void SelectTab(int index)
  {
    // Any index below 0 wraps to 2 and any index above 2 wraps to 0.
    if (index < 0)
      index = 2;
    if (index > 2)
      index = 0;
    // The page-turn sound is skipped only when the current index is -1; the -2 start value still
    // plays it on the automatic first pick.
    if (this.currTabIndex != -1)
      AudioUtil.PlayPageTurning();
    this.currTabIndex = index;
    // Toggles each tab's root, background sprite and label colour so only the chosen tab looks
    // active.
    for (int index1 = 0; index1 < 3; ++index1)
    {
      this.uiCache.listGameObject[index1].SetActive(this.currTabIndex == index1);
      this.uiCache.listImage[index1].sprite = UIUtil.GetPageTabBg3(this.currTabIndex == index1);
      this.uiCache.listImage[index1].SetNativeSize();
      this.uiCache.listText[index1].color = UIUtil.arrPageTabBg2Color[this.currTabIndex == index1 ? 1 : 0];
    }
    // Init runs on every visit, so the chosen tab is re-sorted and redrawn each time.
    switch (this.currTabIndex)
    {
      case 0:
        this.InitPet();
        break;
      case 1:
        this.InitEquip();
        break;
      case 2:
        this.InitUnequip();
        break;
    }
  }

  protected override void OnClose()
  {
    // Hands the LgcPet back to the shared cache list and drops the reference; OnReappear creates
    // the next one.
    BaseLgcElement.listCache.Add((BaseLgcElement) this.lgcPet);
    this.lgcPet = (LgcPet) null;
    this.bookAnimation.AnimationState.Complete -= new Spine.AnimationState.TrackEntryDelegate(this.AnimationState_End);
  }

  /// <summary>
  /// Escape, Q and E work on every tab. Other keys go to the current tab's handler and are ignored
  /// while the value is -2.
  /// </summary>
  protected override void HandlePress(KeyCode code)
  {
    switch (code)
    {
      case KeyCode.Escape:
        AudioUtil.PlayClick();
        this.Close();
        break;
      case KeyCode.Q:
        this.SelectTab(false);
        break;
      case KeyCode.E:
        this.SelectTab(true);
        break;
      default:
        if (this.currTabIndex == 0)
        {
          this.HandlePress_pet(code);
          break;
        }
        if (this.currTabIndex == 1)
        {
          this.HandlePress_equip(code);
          break;
        }
        if (this.currTabIndex != 2)
          break;
        this.HandlePress_unequip(code);
        break;
    }
  }

  protected override void OnPointerUp(PointerEventData eventData)
  {
    // Per-tab click handling runs first, then the shared buttons: close, the three tab headers and
    // the bottom switch button.
    if (this.currTabIndex == 0)
      this.OnPointerUp_pet(eventData);
    else if (this.currTabIndex == 1)
      this.OnPointerUp_equip(eventData);
    else if (this.currTabIndex == 2)
      this.OnPointerUp_unequip(eventData);
    if ((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.uiCache.listGameObject[10])
    {
      AudioUtil.PlayClick();
      this.Close();
    }
    else if ((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.uiCache.listGameObject[11])
    {
      AudioUtil.PlayClick();
      this.SelectTab(0);
    }
    else if ((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.uiCache.listGameObject[12])
    {
      AudioUtil.PlayClick();
      this.SelectTab(1);
    }
    else if ((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.uiCache.listGameObject[13])
    {
      AudioUtil.PlayClick();
      this.SelectTab(2);
    }
    else
    {
      if (!((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.bottom_btn.listGameObject[1]))
        return;
      AudioUtil.PlayClick();
      this.SelectTab(true);
    }
  }

  private void InitEquip()
  {
    // The filter runs once per instance. The sort below runs on every visit, so entries unlocked
    // since the last visit move up.
    if (!this.hasInitEquipData)
    {
      this.hasInitEquipData = true;
      this.listEquipCfg = new List<Cfgsacred>();
      foreach (Cfgsacred all in Cfgsacred.GetAll())
      {
        // The equip tab takes costs 1 to 98 that are not hidden; costs 0 and 99 belong to the
        // other tabs.
        if (all.cost > 0 && all.cost < 99)
        {
          if (all.hide != 1)
            this.listEquipCfg.Add(all);
        }
      }
    }
    for (int index = 0; index < 3; ++index)
    {
      this.listItemCache[index].gameObject.SetActive(false);
      this.listItemCache[index + 3].gameObject.SetActive(true);
      this.listItemCache[index + 6].gameObject.SetActive(false);
      this.uiCache.listGameObject[index + 4].SetActive(true);
    }
    this.rtItemEquip1.anchoredPosition = (Vector2) this.vctrItemEquip1Pos1;
    Dictionary<int, bool> dictSacred = SingletonDataPool<DplPlayer>.Instance.dictSacred;
    // Unlocked entries come first, then ascending id: ids 5 (locked), 3 and 7 (unlocked) sort as
    // 3, 7, 5. The cursor is not reset, so after sorting it may rest on a different entry.
    this.listEquipCfg.Sort((Comparison<Cfgsacred>) ((a, b) =>
    {
      bool hasUnlock1;
      dictSacred.TryGetValue(a.id, out hasUnlock1);
      bool hasUnlock2;
      dictSacred.TryGetValue(b.id, out hasUnlock2);
      return hasUnlock1 == hasUnlock2 ? a.id - b.id : (hasUnlock1 ? -1 : 1);
    }));
    // Clearing the last-drawn ids makes FlushEquip redraw every worn slot. Passing true sends
    // those slots straight to the loop animation instead of the intro.
    Array.Clear((Array) this.arrLastEquipedSacred, 0, 3);
    this.FlushEquip(true);
  }

  /// <summary>
  /// Redraws the three visible rows, the three worn slots, the cost total and the pair markers from
  /// DplPlayer; only InitEquip passes init.
  /// </summary>
  private void FlushEquip(bool init = false)
  {
    DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
    Dictionary<int, bool> dictSacred = instance.dictSacred;
    // The first visible row is currEquipIndex - 1, clamped to 0..Count-3, so the cursor sits on
    // the middle row except at the ends. With 10 entries, cursor 0 shows 0-2, cursor 5 shows 4-6,
    // and cursor 9 shows 7-9. Three consecutive entries are read, so the list needs at least
    // three.
    int num = this.currEquipIndex - 1;
    int num1 = num > this.listEquipCfg.Count - 3 ? this.listEquipCfg.Count - 3 : num;
    int num2 = num1 < 0 ? 0 : num1;
    for (int index = 0; index < 3; ++index)
    {
      UICache uiCache = this.listItemCache[index + 3];
      Cfgsacred cfgsacred = this.listEquipCfg[num2 + index];
      bool flag;
      dictSacred.TryGetValue(cfgsacred.id, out flag);
      // Image 2 marks worn relics and image 3 marks the cursor row.
      uiCache.listImage[2].enabled = instance.HasEquipSacred(cfgsacred.id);
      uiCache.listImage[3].enabled = num2 + index == this.currEquipIndex;
      uiCache.listText[3].text = "";
      uiCache.listGameObject[0].SetActive(false);
      if (flag)
      {
        // Cost levels are 1-based indexes into Cfgglobal.SACRED_COST, so level 1 reads element 0.
        uiCache.listText[2].text = string.Format(T.t("sacred_cost"), (object) Cfgglobal.SACRED_COST[cfgsacred.cost - 1]);
        uiCache.listImage[1].enabled = false;
        uiCache.listImage[5].enabled = false;
        Cfgitem cfgitem = Cfgitem.Get(cfgsacred.id);
        uiCache.listText[0].text = T.t(cfgitem.name);
        uiCache.listText[1].text = T.t(cfgitem.desc);
        uiCache.listImage[6].enabled = true;
        uiCache.listImage[6].sprite = ResCenter.Instance.Load<Sprite>(cfgsacred.icon);
      }
      else
      {
        // Locked rows show the lock images and blank all texts.
        uiCache.listImage[1].enabled = true;
        uiCache.listImage[5].enabled = true;
        uiCache.listImage[6].enabled = false;
        uiCache.listText[0].text = "";
        uiCache.listText[1].text = "";
        uiCache.listText[2].text = "";
      }
    }
    // The up arrow shows when rows are hidden above and the down arrow when rows are hidden below.
    // With 10 entries, cursor 8 shows rows 7-9, and 8 < 8 fails, so the down arrow hides.
    this.uiCache.listImage[3].enabled = this.currEquipIndex > 1;
    this.uiCache.listImage[4].enabled = this.currEquipIndex < this.listEquipCfg.Count - 2;
    this.totalCost = 0;
    for (int index = 0; index < 3; ++index)
    {
      int num3 = instance.arrEquipedSacred[index];
      UICache uiCache = this.listEquipCache[index];
      uiCache.listText[1].text = "";
      // An empty slot (id 0) hides its effects. A slot whose id changed shows the new relic,
      // playing the intro then the loop, or only the loop when init is set. An unchanged slot
      // keeps what it already shows.
      if (num3 == 0)
      {
        SpineUtil.HideAnimation(uiCache.listGameObject[0].GetComponent<SkeletonGraphic>());
        SpineUtil.HideAnimation(uiCache.listGameObject[1].GetComponent<SkeletonGraphic>());
        uiCache.listImage[2].enabled = false;
        uiCache.listText[0].text = "";
      }
      else if (this.arrLastEquipedSacred[index] != num3)
      {
        SpineUtil.ShowAnimation(uiCache.listGameObject[0].GetComponent<SkeletonGraphic>());
        SpineUtil.ShowAnimation(uiCache.listGameObject[1].GetComponent<SkeletonGraphic>());
        if (init)
          uiCache.GetComponent<SpineGroupControl>().EnforcementChange(SpineGroupState.ACTIVE_LOOP);
        else
        {
          uiCache.GetComponent<SpineGroupControl>().QuitLoop();
          uiCache.GetComponent<SpineGroupControl>().Sequence(SpineGroupState.ACTIVE, SpineGroupState.ACTIVE_LOOP);
        }
        uiCache.listImage[2].enabled = true;
        Cfgitem cfgitem = Cfgitem.Get(num3);
        Cfgsacred cfgsacred = Cfgsacred.Get(num3);
        uiCache.listText[0].text = T.t(cfgitem.name);
        uiCache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(cfgsacred.icon);
      }
      // Every worn relic weighs in, whether or not its slot is redrawn.
      if (num3 != 0)
        this.totalCost += Cfgglobal.SACRED_COST[Cfgsacred.Get(num3).cost - 1];
      this.arrLastEquipedSacred[index] = num3;
    }
    // Displayed as total/max, the same total that DoEquip checks new relics against.
    this.uiCache.listText[3].text = this.totalCost.ToString() + "/" + Cfgglobal.SACRED_COST_MAX.ToString();
    // Each of images 5 to 7 lights only when both slots of its pair are filled: slots 0 and 1, 1
    // and 2, or 2 and 0.
    this.uiCache.listImage[5].enabled = instance.arrEquipedSacred[0] > 0 && instance.arrEquipedSacred[1] > 0;
    this.uiCache.listImage[6].enabled = instance.arrEquipedSacred[1] > 0 && instance.arrEquipedSacred[2] > 0;
    this.uiCache.listImage[7].enabled = instance.arrEquipedSacred[2] > 0 && instance.arrEquipedSacred[0] > 0;
  }

  /// <summary>
  /// Up and Down move the cursor one step within 0..Count-1 and redraw; Space toggles the relic
  /// under the cursor.
  /// </summary>
  private void HandlePress_equip(KeyCode code)
  {
    switch (code)
    {
      case KeyCode.UpArrow:
        if (this.currEquipIndex <= 0)
          break;
        AudioUtil.PlayClick();
        --this.currEquipIndex;
        this.FlushEquip();
        break;
      case KeyCode.Space:
        this.DoEquip();
        break;
      case KeyCode.DownArrow:
        if (this.currEquipIndex >= this.listEquipCfg.Count - 1)
          break;
        AudioUtil.PlayClick();
        ++this.currEquipIndex;
        this.FlushEquip();
        break;
    }
  }

  /// <summary>
  /// Toggles the cursor's relic. A worn relic is taken off. Otherwise the relic must be unlocked,
  /// fit under the cost cap and find a free slot; each failed check shows its own tip and changes
  /// nothing.
  /// </summary>
  private void DoEquip()
  {
    DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
    Cfgsacred cfgsacred = this.listEquipCfg[this.currEquipIndex];
    if (instance.HasEquipSacred(cfgsacred.id))
    {
      AudioUtil.PlayEquip();
      instance.UnequipSacred(cfgsacred.id);
      this.FlushEquip();
    }
    else
    {
      // totalCost comes from the last FlushEquip. Reaching the cap exactly is allowed: with a
      // total of 7, a new cost of 3 and a max of 10, 7 + 3 is not above 10.
      bool flag;
      instance.dictSacred.TryGetValue(cfgsacred.id, out flag);
      if (!flag)
      {
        AudioUtil.PlayClick();
        SysInfoUI.OpenWith(T.t("tips_lock"));
      }
      else if (this.totalCost + Cfgglobal.SACRED_COST[cfgsacred.cost - 1] > Cfgglobal.SACRED_COST_MAX)
      {
        AudioUtil.PlayClick();
        SysInfoUI.OpenWith(T.t("sacred_cost_out"));
      }
      else
      {
        int emptySacredSlot = instance.GetEmptySacredSlot();
        // GetEmptySacredSlot returns -1 when no slot can take the relic.
        if (emptySacredSlot == -1)
        {
          AudioUtil.PlayClick();
          SysInfoUI.OpenWith(T.t("no_sacred_slot"));
        }
        else
        {
          AudioUtil.PlayEquip();
          // The id is written straight into the slot array, and FlushEquipSacredFunction is called
          // on the player data before the view is redrawn.
          instance.arrEquipedSacred[emptySacredSlot] = cfgsacred.id;
          instance.FlushEquipSacredFunction();
          this.FlushEquip();
        }
      }
    }
  }

  /// <summary>
  /// A click on a row moves the cursor one step toward that row, or acts on the relic when the
  /// cursor is already there. The cursor is on the top row only at index 0.
  /// </summary>
  private void OnPointerUp_equip(PointerEventData eventData)
  {
    if ((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.listItemCache[3].gameObject)
    {
      if (this.currEquipIndex > 0)
      {
        AudioUtil.PlayClick();
        --this.currEquipIndex;
        this.FlushEquip();
      }
      else
        this.DoEquip();
    }
    else if ((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.listItemCache[4].gameObject)
    {
      // The cursor leaves the middle row only at index 0 (top) or at the last index (bottom). From
      // there, a click on the middle row moves it to 1 or Count-2, which are the middle rows of
      // those windows.
      if (this.currEquipIndex == 0 || this.currEquipIndex == this.listEquipCfg.Count - 1)
      {
        AudioUtil.PlayClick();
        this.currEquipIndex = this.currEquipIndex == 0 ? 1 : this.listEquipCfg.Count - 2;
        this.FlushEquip();
      }
      else
        this.DoEquip();
    }
    else
    {
      if (!((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.listItemCache[5].gameObject))
        return;
      // The cursor is on the bottom row only at the last index; any other position steps down by
      // one.
      if (this.currEquipIndex >= this.listEquipCfg.Count - 1)
      {
        this.DoEquip();
      }
      else
      {
        AudioUtil.PlayClick();
        ++this.currEquipIndex;
        this.FlushEquip();
      }
    }
  }

  private void InitPet()
  {
    // Pets are the entries with cost 99 that are not hidden; they are collected once.
    if (!this.hasInitPetData)
    {
      this.hasInitPetData = true;
      this.listPetCfg = new List<Cfgsacred>();
      foreach (Cfgsacred all in Cfgsacred.GetAll())
      {
        if (all.cost == 99 && all.hide != 1)
          this.listPetCfg.Add(all);
      }
    }
    for (int index = 0; index < 3; ++index)
    {
      this.listItemCache[index].gameObject.SetActive(false);
      this.listItemCache[index + 3].gameObject.SetActive(false);
      this.listItemCache[index + 6].gameObject.SetActive(true);
    }
    // The slot-pair markers belong to the equip tab and are hidden here.
    this.uiCache.listGameObject[9].SetActive(false);
    this.uiCache.listImage[5].enabled = false;
    this.uiCache.listImage[6].enabled = false;
    this.uiCache.listImage[7].enabled = false;
    Dictionary<int, bool> dictSacred = SingletonDataPool<DplPlayer>.Instance.dictSacred;
    this.listPetCfg.Sort((Comparison<Cfgsacred>) ((a, b) =>
    {
      bool hasUnlock1;
      dictSacred.TryGetValue(a.id, out hasUnlock1);
      bool hasUnlock2;
      dictSacred.TryGetValue(b.id, out hasUnlock2);
      return hasUnlock1 == hasUnlock2 ? a.id - b.id : (hasUnlock1 ? -1 : 1);
    }));
    // Each attribute name serves as a translation key and an icon file name in SetAttr; FlushPet
    // fills petAttrValue in the same order.
    this.petAttrName = new string[4];
    this.petAttrValue = new int[4];
    this.petAttrName[0] = "att_atk";
    this.petAttrName[1] = "att_matk";
    this.petAttrName[2] = "att_crit";
    this.petAttrName[3] = "att_crit_damage";
    // A fresh array makes every filled pet slot redraw on this visit.
    this.lastEquipedPet = new int[3];
    this.FlushPet(true);
  }

  private void FlushPet(bool init = false)
  {
    DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
    Dictionary<int, bool> dictSacred = instance.dictSacred;
    // The window uses the same clamp as FlushEquip, applied to listPetCfg.
    int num = this.currPetIndex - 1;
    int num1 = num > this.listPetCfg.Count - 3 ? this.listPetCfg.Count - 3 : num;
    int num2 = num1 < 0 ? 0 : num1;
    for (int index1 = 0; index1 < 3; ++index1)
    {
      UICache listItemCach = this.listItemCache[index1 + 6];
      Cfgsacred cfgsacred = this.listPetCfg[num2 + index1];
      bool flag;
      dictSacred.TryGetValue(cfgsacred.id, out flag);
      // A row is marked when its pet sits in any of the three pet slots.
      listItemCach.listImage[2].enabled = cfgsacred.id == instance.equipedPet1 || cfgsacred.id == instance.equipedPet2 || cfgsacred.id == instance.equipedPet3;
      listItemCach.listImage[3].enabled = num2 + index1 == this.currPetIndex;
      if (flag)
      {
        listItemCach.listGameObject[0].SetActive(true);
        listItemCach.listGameObject[1].SetActive(true);
        listItemCach.listImage[1].enabled = false;
        listItemCach.listImage[4].enabled = true;
        Cfgitem cfgitem = Cfgitem.Get(cfgsacred.id);
        listItemCach.listText[0].text = T.t(cfgitem.name);
        Cfgsacred byRow = Cfgsacred.Get(cfgsacred.id);
        int num3;
        // Level and exp are looked up by the pet's role, not its id; a missing or zero level is
        // shown as 1.
        instance.dictPetLevel.TryGetValue(byRow.role, out num3);
        int num4 = num3 < 1 ? 1 : num3;
        listItemCach.listText[1].text = "Lv." + num4.ToString();
        int enhancementPetValue = instance.GetEnhancementPetValue(cfgsacred.id);
        // Non-negative values get an explicit plus: 5 shows +5, 0 shows +0, and -3 shows -3.
        listItemCach.listText[2].text = string.Format(T.t("pet_enhance_damage"), (object) (enhancementPetValue >= 0 ? "+" + enhancementPetValue.ToString() : enhancementPetValue.ToString()));
        // At level 100 the bar is full. Otherwise it shows current exp over the exp needed for the
        // next level in level type 2, so 30 of 120 fills a quarter.
        if (num4 == 100)
          listItemCach.listImage[4].fillAmount = 1f;
        else
        {
          Cfgplayer_level cfgplayerLevel = Cfgplayer_level.GetByTypeAndLevel(2, num4 + 1);
          int num5;
          instance.dictPetExp.TryGetValue(byRow.role, out num5);
          listItemCach.listImage[4].fillAmount = (float) num5 / (float) cfgplayerLevel.exp;
        }
        listItemCach.listImage[5].enabled = true;
        listItemCach.listImage[5].sprite = ResCenter.Instance.Load<Sprite>(cfgsacred.icon);
        // The shared LgcPet is re-initialised for each row, so its values are read immediately.
        // Attributes 3, 5, 9 and 10 follow the order of petAttrName.
        this.lgcPet.InitFromCfg(byRow.role, num4);
        this.petAttrValue[0] = this.lgcPet.GetAttr(3);
        this.petAttrValue[1] = this.lgcPet.GetAttr(5);
        this.petAttrValue[2] = this.lgcPet.GetAttr(9);
        this.petAttrValue[3] = this.lgcPet.GetAttr(10);
        for (int index2 = 0; index2 < this.petAttrName.Length; ++index2)
        {
          // Attribute rows under listTransform[0] are reused by position, and new ones are cloned
          // from the pet template only when too few exist. Rows beyond the four names are hidden.
          UICache attr = index2 < listItemCach.listTransform[0].childCount ? listItemCach.listTransform[0].GetChild(index2).GetComponent<UICache>() : UnityEngine.Object.Instantiate<GameObject>(this.pet.listGameObject[3], listItemCach.listTransform[0]).GetComponent<UICache>();
          this.SetAttr(attr, index2);
        }
        for (int index3 = this.petAttrName.Length; index3 < listItemCach.listTransform[0].childCount; ++index3)
          listItemCach.listTransform[0].GetChild(index3).gameObject.SetActive(false);
      }
      else
      {
        listItemCach.listGameObject[0].SetActive(false);
        listItemCach.listGameObject[1].SetActive(false);
        listItemCach.listImage[1].enabled = true;
        listItemCach.listImage[4].enabled = false;
        listItemCach.listImage[5].enabled = false;
        listItemCach.listText[0].text = "";
        listItemCach.listText[1].text = "";
        listItemCach.listText[2].text = "";
        int index4 = 0;
        // Locked pets show no attribute rows.
        while (index4 < listItemCach.listTransform[0].childCount)
        {
          listItemCach.listTransform[0].GetChild(index4).gameObject.SetActive(false);
          ++index4;
        }
      }
    }
    this.uiCache.listImage[3].enabled = this.currPetIndex > 1;
    this.uiCache.listImage[4].enabled = this.currPetIndex < this.listPetCfg.Count - 2;
    // Pet slots are drawn from the three equipedPet fields in slot order.
    this.ShowEquipPet(0, instance.equipedPet1, init);
    this.ShowEquipPet(1, instance.equipedPet2, init);
    this.ShowEquipPet(2, instance.equipedPet3, init);
    // This object shows only while all three pet slots are empty.
    this.pet.listGameObject[4].SetActive(instance.equipedPet1 == 0 && instance.equipedPet2 == 0 && instance.equipedPet3 == 0);
  }

  /// <summary>
  /// Draws one pet slot. An empty slot is reset on every call. A filled slot is redrawn only when
  /// its id differs from lastEquipedPet, and the intro animation is skipped when init is set.
  /// </summary>
  private void ShowEquipPet(int index, int equipedPet, bool init = false)
  {
    UICache component = this.pet.listGameObject[index].GetComponent<UICache>();
    if (equipedPet == 0)
    {
      component.listImage[1].enabled = false;
      component.listText[0].text = "";
      component.listGameObject[2].SetActive(false);
      component.GetComponent<SpineGroupControl>().QuitLoop();
      SpineUtil.HideAnimation(component.listGameObject[0].GetComponent<SkeletonGraphic>());
      SpineUtil.HideAnimation(component.listGameObject[1].GetComponent<SkeletonGraphic>());
      // Below the level in Cfgglobal.PET_POS_UNLCOK for this slot, the text shows that level; at
      // or above it, the text is blank.
      component.listText[1].text = Singleton<LogicScene>.Instance.self.level < Cfgglobal.PET_POS_UNLCOK[index] ? string.Format(T.t("pet_pos_unlock"), (object) Cfgglobal.PET_POS_UNLCOK[index]) : "";
    }
    else if (this.lastEquipedPet[index] != equipedPet)
    {
      SpineUtil.ShowAnimation(component.listGameObject[0].GetComponent<SkeletonGraphic>());
      SpineUtil.ShowAnimation(component.listGameObject[1].GetComponent<SkeletonGraphic>());
      if (!init)
      {
        component.GetComponent<SpineGroupControl>().QuitLoop();
        component.GetComponent<SpineGroupControl>().Sequence(SpineGroupState.ACTIVE, SpineGroupState.ACTIVE_LOOP);
      }
      else
        component.GetComponent<SpineGroupControl>().EnforcementChange(SpineGroupState.ACTIVE_LOOP);
      component.listImage[1].enabled = true;
      Cfgsacred cfgsacred = Cfgsacred.Get(equipedPet);
      int num;
      SingletonDataPool<DplPlayer>.Instance.dictPetLevel.TryGetValue(cfgsacred.role, out num);
      int num1 = num < 1 ? 1 : num;
      component.listText[0].text = "Lv." + num1.ToString();
      component.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(cfgsacred.icon);
      component.listGameObject[2].SetActive(true);
      component.listText[1].text = "";
    }
    this.lastEquipedPet[index] = equipedPet;
  }

  private void SetAttr(UICache attr, int i)
  {
    attr.gameObject.SetActive(true);
    // The icon path is built from the attribute name under ui/atlas/player_info with a .png
    // suffix.
    attr.listImage[0].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/" + this.petAttrName[i] + ".png");
    attr.listText[0].text = T.t(this.petAttrName[i]);
    attr.listText[1].text = this.petAttrValue[i].ToString();
  }

  /// <summary>
  /// The key handling matches the equip tab, applied to currPetIndex and DoPet.
  /// </summary>
  private void HandlePress_pet(KeyCode code)
  {
    switch (code)
    {
      case KeyCode.UpArrow:
        if (this.currPetIndex <= 0)
          break;
        AudioUtil.PlayClick();
        --this.currPetIndex;
        this.FlushPet();
        break;
      case KeyCode.Space:
        this.DoPet();
        break;
      case KeyCode.DownArrow:
        if (this.currPetIndex >= this.listPetCfg.Count - 1)
          break;
        AudioUtil.PlayClick();
        ++this.currPetIndex;
        this.FlushPet();
        break;
    }
  }

  /// <summary>
  /// If the cursor's pet is already in a slot, the first matching slot is cleared. Otherwise an
  /// unlocked pet goes to the first slot, checked in order 1, 2, 3, that is both level-unlocked and
  /// empty.
  /// </summary>
  private void DoPet()
  {
    DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
    Cfgsacred cfgsacred = this.listPetCfg[this.currPetIndex];
    if (instance.equipedPet1 == cfgsacred.id)
    {
      AudioUtil.PlayEquip();
      instance.equipedPet1 = 0;
      this.FlushPet();
    }
    else if (instance.equipedPet2 == cfgsacred.id)
    {
      AudioUtil.PlayEquip();
      instance.equipedPet2 = 0;
      this.FlushPet();
    }
    else if (instance.equipedPet3 == cfgsacred.id)
    {
      AudioUtil.PlayEquip();
      instance.equipedPet3 = 0;
      this.FlushPet();
    }
    else
    {
      bool flag;
      instance.dictSacred.TryGetValue(cfgsacred.id, out flag);
      if (!flag)
      {
        AudioUtil.PlayClick();
        SysInfoUI.OpenWith(T.t("tips_lock"));
      }
      else
      {
        // The equip sound plays before a slot is searched, so it also plays when the no-free-slot
        // tip appears.
        AudioUtil.PlayEquip();
        int level = Singleton<LogicScene>.Instance.self.level;
        if (Cfgglobal.PET_POS_UNLCOK[0] <= level && instance.equipedPet1 == 0)
          instance.equipedPet1 = cfgsacred.id;
        else if (Cfgglobal.PET_POS_UNLCOK[1] <= level && instance.equipedPet2 == 0)
          instance.equipedPet2 = cfgsacred.id;
        else if (Cfgglobal.PET_POS_UNLCOK[2] <= level && instance.equipedPet3 == 0)
          instance.equipedPet3 = cfgsacred.id;
        else
        {
          // No slot changed, so the method returns without a redraw.
          SysInfoUI.OpenWith(T.t("no_empty_pet_pos"));
          return;
        }
        this.FlushPet();
      }
    }
  }

  /// <summary>
  /// The row rules match OnPointerUp_equip, applied to views 6 to 8. The extra object
  /// listGameObject[17] acts on the cursor's pet directly.
  /// </summary>
  private void OnPointerUp_pet(PointerEventData eventData)
  {
    GameObject pointerEnter = eventData.pointerEnter;
    if ((UnityEngine.Object) pointerEnter == (UnityEngine.Object) null)
      return;
    if ((UnityEngine.Object) pointerEnter == (UnityEngine.Object) this.listItemCache[6].gameObject)
    {
      if (this.currPetIndex > 0)
      {
        AudioUtil.PlayClick();
        --this.currPetIndex;
        this.FlushPet();
      }
      else
        this.DoPet();
    }
    else if ((UnityEngine.Object) pointerEnter == (UnityEngine.Object) this.listItemCache[7].gameObject)
    {
      if (this.currPetIndex == 0 || this.currPetIndex == this.listPetCfg.Count - 1)
      {
        AudioUtil.PlayClick();
        this.currPetIndex = this.currPetIndex == 0 ? 1 : this.listPetCfg.Count - 2;
        this.FlushPet();
      }
      else
        this.DoPet();
    }
    else if ((UnityEngine.Object) pointerEnter == (UnityEngine.Object) this.listItemCache[8].gameObject)
    {
      if (this.currPetIndex >= this.listPetCfg.Count - 1)
      {
        this.DoPet();
      }
      else
      {
        AudioUtil.PlayClick();
        ++this.currPetIndex;
        this.FlushPet();
      }
    }
    else
    {
      if (!((UnityEngine.Object) pointerEnter == (UnityEngine.Object) this.uiCache.listGameObject[17]))
        return;
      this.DoPet();
    }
  }

  private void InitUnequip()
  {
    if (!this.hasInitUnequipData)
    {
      this.hasInitUnequipData = true;
      this.listUnequipCfg = new List<Cfgsacred>();
      foreach (Cfgsacred all in Cfgsacred.GetAll())
      {
        // The paged tab takes cost-0 entries whose function is not 20 and that are not hidden.
        if (all.cost == 0)
        {
          int num = all.function;
          if (num != 20)
          {
            num = all.hide;
            if (num != 1)
              this.listUnequipCfg.Add(all);
          }
        }
      }
      int count = this.listUnequipCfg.Count;
      // This gives the last zero-based page of six. 13 entries give 13/6 = 2, 12 give 12/6 - 1 =
      // 1, and 0 give -1, which is clamped to 0.
      this.maxUnequipPage = count / 6 + (count % 6 > 0 ? 0 : -1);
      this.maxUnequipPage = this.maxUnequipPage < 0 ? 0 : this.maxUnequipPage;
    }
    // Shows the whole six-view grid and hides the pet views and the three equip slot views.
    for (int index = 0; index < 3; ++index)
    {
      this.listItemCache[index].gameObject.SetActive(true);
      this.listItemCache[index + 3].gameObject.SetActive(true);
      this.listItemCache[index + 6].gameObject.SetActive(false);
      this.uiCache.listGameObject[index + 4].SetActive(false);
    }
    // Images 3 to 7 are the scroll arrows and the slot-pair markers, which this tab does not use.
    for (int index = 0; index < 5; ++index)
      this.uiCache.listImage[index + 3].enabled = false;
    Dictionary<int, bool> dictSacred = SingletonDataPool<DplPlayer>.Instance.dictSacred;
    this.listUnequipCfg.Sort((Comparison<Cfgsacred>) ((a, b) =>
    {
      bool hasUnlock1;
      dictSacred.TryGetValue(a.id, out hasUnlock1);
      bool hasUnlock2;
      dictSacred.TryGetValue(b.id, out hasUnlock2);
      return hasUnlock1 == hasUnlock2 ? a.id - b.id : (hasUnlock1 ? -1 : 1);
    }));
    // Every visit starts on the first page.
    this.unequipPage = 0;
    this.FlushUnequip();
  }

  /// <summary>
  /// Page p shows entries p*6 to p*6+5, with views 0 to 2 taking the first three and views 3 to 5
  /// the next. Views past the end of the list are hidden, so the last page may be partly empty.
  /// These rows show no cost, cursor or worn marker.
  /// </summary>
  private void FlushUnequip()
  {
    Dictionary<int, bool> dictSacred = SingletonDataPool<DplPlayer>.Instance.dictSacred;
    for (int index = 0; index < 6; ++index)
    {
      UICache listItemCach = this.listItemCache[index];
      int num = this.unequipPage * 6 + index;
      if (num >= this.listUnequipCfg.Count)
      {
        listItemCach.gameObject.SetActive(false);
      }
      else
      {
        listItemCach.gameObject.SetActive(true);
        Cfgsacred cfgsacred = this.listUnequipCfg[num];
        bool flag;
        dictSacred.TryGetValue(cfgsacred.id, out flag);
        listItemCach.listImage[2].enabled = false;
        listItemCach.listImage[3].enabled = false;
        listItemCach.listText[2].text = "";
        listItemCach.listText[3].text = "";
        listItemCach.listGameObject[0].SetActive(false);
        if (flag)
        {
          listItemCach.listImage[1].enabled = false;
          listItemCach.listImage[5].enabled = false;
          Cfgitem cfgitem = Cfgitem.Get(cfgsacred.id);
          listItemCach.listText[0].text = T.t(cfgitem.name);
          listItemCach.listText[1].text = T.t(cfgitem.desc);
          listItemCach.listImage[6].enabled = true;
          listItemCach.listImage[6].sprite = ResCenter.Instance.Load<Sprite>(cfgsacred.icon);
        }
        else
        {
          listItemCach.listImage[1].enabled = true;
          listItemCach.listImage[5].enabled = true;
          listItemCach.listImage[6].enabled = false;
          listItemCach.listText[0].text = "";
          listItemCach.listText[1].text = "";
        }
      }
    }
    // Each page is numbered as two book pages: page 0 reads 1 and 2, and page 2 reads 5 and 6.
    // These two labels are also the click targets in OnPointerUp_unequip.
    this.uiCache.listText[4].text = (this.unequipPage * 2 + 1).ToString();
    this.uiCache.listText[5].text = (this.unequipPage * 2 + 2).ToString();
  }

  /// <summary>
  /// Up and Down turn pages; Space does nothing on this tab.
  /// </summary>
  private void HandlePress_unequip(KeyCode code)
  {
    switch (code)
    {
      case KeyCode.UpArrow:
        this.PrePage();
        break;
      case KeyCode.DownArrow:
        this.NextPage();
        break;
    }
  }

  private void PrePage()
  {
    // Page 0 is the lower bound, so no sound plays and no redraw happens there.
    if (this.unequipPage <= 0)
      return;
    AudioUtil.PlayClick();
    --this.unequipPage;
    this.FlushUnequip();
  }

  private void NextPage()
  {
    // maxUnequipPage is the upper bound.
    if (this.unequipPage >= this.maxUnequipPage)
      return;
    AudioUtil.PlayClick();
    ++this.unequipPage;
    this.FlushUnequip();
  }

  private void OnPointerUp_unequip(PointerEventData eventData)
  {
    // The left page number turns back and the right one turns forward.
    if ((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.uiCache.listText[4].gameObject)
      this.PrePage();
    else
    {
      if (!((UnityEngine.Object) eventData.pointerEnter == (UnityEngine.Object) this.uiCache.listText[5].gameObject))
        return;
      this.NextPage();
    }
  }
}
