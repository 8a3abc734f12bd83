/*
 * Drives a character info panel that shows the local player's level, HP, MP and experience bars,
 * eight attribute rows, gold, soul, drop ratios, active buffs and a bottom bar of key hints, and
 * that hosts navigation, equipment and bag sub-panels. OnUIResLoaded records the prefab's resting
 * ("L") positions and derives shifted ("R", "LL", "RR") positions from them. InitFade then sets a
 * start layout for the current fadeState and DoFade steps toward the target each frame. currShow
 * (1 navigation, 2 equipment, 3 bag) is shared by InitFade, DoFade and HandlePress to decide which
 * sub-panel is visible and what Escape does. Pointer clicks are turned into key codes so both go
 * through HandlePress, which reads the showQuit and showAgain flags that FlushKeyTips computes.
 */
using Scene;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerInfoUI : UIScene
{
	public override string PrefabPath
	{
		get
		{
			return "ui/panel/player_info/player_info_ui.prefab";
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
	public UICache GetUICache()
	{
		return this.uiCache;
	}
	/// <summary>
	/// Resolves fixed indices of uiCache into cached references. The L positions must be read
	/// before the derived positions are built from them, and before any fade moves the rects.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		this.rtRoot = (this.uiCache.listTransform[0] as RectTransform);
		this.rtAvatar = (this.uiCache.listTransform[21] as RectTransform);
		this.rtAttrBg = (this.uiCache.listTransform[22] as RectTransform);
		this.bottom_btn = this.uiCache.listGameObject[0].GetComponent<UICache>();
		this.rtBR = (this.uiCache.listGameObject[1].transform as RectTransform);
		this.rtBuffList = (this.uiCache.listTransform[24] as RectTransform);
		// These are the rest positions that every fade ends on.
		this.L_RootOffsetMin = this.rtRoot.offsetMin;
		this.L_RootOffsetMax = this.rtRoot.offsetMax;
		this.L_AvatarPos = this.rtAvatar.anchoredPosition;
		this.L_AttrBgPos = this.rtAttrBg.anchoredPosition;
		this.L_BRPos = this.rtBR.anchoredPosition;
		this.L_BuffListPos = this.rtBuffList.anchoredPosition;
		// The R positions form the shifted layout used while equipment or bag is shown. LL and RR
		// are off-screen start points for the Open slide. RR_BRPos is built on R_BRPos, so it ends
		// up 1000 to the right of L: an L x of 0 gives R 800 and RR 1000.
		this.R_AvatarPos = this.L_AvatarPos + Vector2.right * 100f;
		this.R_AttrBgPos = this.L_AttrBgPos + Vector2.right * 200f;
		this.R_BRPos = this.L_BRPos + Vector2.right * 800f;
		this.R_BuffListPos = this.L_BuffListPos + Vector2.right * 172f;
		this.LL_AttrBgPos = this.L_AttrBgPos + Vector2.left * 500f;
		this.RR_BRPos = this.R_BRPos + Vector2.right * 200f;
		this.LL_BuffListPos = this.L_BuffListPos + Vector2.left * 150f;
		// The buff row template becomes listBuffCache[0] and starts hidden. FlushBuffList reuses
		// it and clones it when more rows are needed.
		this.listBuffCache.Add(this.uiCache.listGameObject[2].GetComponent<UICache>());
		this.uiCache.listGameObject[2].SetActive(false);
		// This overflow indicator is re-enabled by FlushBuffList only when more than three buffs
		// are listed.
		this.uiCache.listImage[25].enabled = false;
		this.cvAvatar = this.rtAvatar.GetComponent<Canvas>();
		this.cvAttrBg = this.rtAttrBg.GetComponent<Canvas>();
		this.cvBottom = this.uiCache.listGameObject[0].GetComponent<Canvas>();
		this.cvBR = this.rtBR.GetComponent<Canvas>();
		this.cvBuffList = this.rtBuffList.GetComponent<Canvas>();
		this.cvRMask = this.uiCache.listGameObject[4].GetComponent<Canvas>();
		// Both effects are reparented and reset to local origin and unit scale, so they sit at
		// their anchor no matter how the prefab was authored.
		this.goZolomon = ResCenter.Instance.Load<GameObject>("Effect/UI/Character/Zolomon_2.prefab");
		this.goZolomon.transform.SetParent(this.uiCache.listTransform[21]);
		this.goZolomon.transform.localPosition = Vector3.zero;
		this.goZolomon.transform.localScale = Vector3.one;
		this.goLight = ResCenter.Instance.Load<GameObject>("Effect/Other/Prefabs/LineLight.prefab");
		this.goLight.transform.SetParent(this.uiCache.listTransform[23]);
		this.goLight.transform.localPosition = Vector3.zero;
		this.goLight.transform.localScale = Vector3.one;
		// Navigation is created here; the equipment and bag sub-panels are created lazily in
		// InitFade on first use.
		this.subNavigation = new PI_Navigation();
		base.AddSubUI(this.subNavigation, this.uiCache.listTransform[0]);
		this.FlushBuffList();
		this.FlushCoin();
		this.FlushKeyTips();
		this.fadeState = FadeState.Open;
		TimerUtil.SetTimeOut(0.01f, new TimerUtil.Callback(this.InitController));
	}

    /// <summary>
    /// Slots 53 and 56 label the two drop ratios whose values FlushCoin writes into slots 54 and
    /// 57.
    /// </summary>
    public override void InitLanguage()
    {
		uiCache.listText[0].text = T.t("att_exp");
        uiCache.listText[1].text = T.t("att_hp");
		uiCache.listText[2].text = T.t("att_atk");
		uiCache.listText[3].text = T.t("att_def");
        uiCache.listText[4].text = T.t("att_matk");
		uiCache.listText[5].text = T.t("att_mdef");
		uiCache.listText[6].text = T.t("att_nimble");
		uiCache.listText[7].text = T.t("att_lucky");
        uiCache.listText[8].text = T.t("att_crit");
		uiCache.listText[9].text = T.t("att_crit_damage");
		uiCache.listText[53].text = T.t("base_drop_ratio");
		uiCache.listText[56].text = T.t("rare_drop_ratio");
		uiCache.listText[11].text = T.t("att_mp");
        bottom_btn.listText[1].text = T.t("equip_enhancement_switch_type");
        bottom_btn.listText[2].text = T.t("choose");
        bottom_btn.listText[3].text = T.t("use");
        bottom_btn.listText[4].text = T.t("save");
        bottom_btn.listText[5].text = T.t("back");
        bottom_btn.listText[6].text = T.t("give_up_fight");
        bottom_btn.listText[7].text = T.t("fight_again");
    }

    /// <summary>
    /// Registers each bottom-bar icon under the root object's name with a keyboard hint and gamepad
    /// names. OnClose removes them all under the same name, and OnReappear registers them again. Q
    /// and E hints appear both for type switching and for Quit and Again; FlushKeyTips decides
    /// which of those slots are active.
    /// </summary>
    private void InitController()
	{
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", bottom_btn.listImage[0], "space", new string[] { "gp_buttonSouth"});
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "ChangeType", bottom_btn.listImage[1], T.t("kb_q") + "/" + T.t("kb_e"), new string[] { "gp_leftShoulder", "gp_rightShoulder"});
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", bottom_btn.listImage[2], "u_d", new string[] { "gp_dpad_up", "gp_dpad_down"});
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Use", bottom_btn.listImage[3], "kb_c", new string[] { "gp_rightTrigger"});
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Save", bottom_btn.listImage[4], "kb_tab", new string[] { "gp_select"});
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", bottom_btn.listImage[5], "kb_esc", new string[] { "gp_buttonEast"});
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Quit", bottom_btn.listImage[6], "kb_q", new string[] { "gp_leftShoulder"});
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Again", bottom_btn.listImage[7], "kb_e", new string[] { "gp_rightShoulder"});
	}

    /// <summary>
    /// Maps clicks on bottom-bar slots to the key codes HandlePress understands, so pointer and
    /// keyboard share one path. Drag releases and releases over nothing are ignored.
    /// </summary>
    protected override void OnPointerUp(PointerEventData eventData)
	{
		if (eventData.dragging)
		{
			return;
		}
		GameObject pointerEnter = eventData.pointerEnter;
		if (pointerEnter == null)
		{
			return;
		}
		if (pointerEnter == this.bottom_btn.listGameObject[5])
		{
			this.HandlePress(KeyCode.Escape);
			return;
		}
		if (pointerEnter == this.bottom_btn.listGameObject[6])
		{
			this.HandlePress(KeyCode.Q);
			return;
		}
		if (pointerEnter == this.bottom_btn.listGameObject[7])
		{
			this.HandlePress(KeyCode.E);
			return;
		}
		if (pointerEnter == this.bottom_btn.listGameObject[0])
		{
			this.HandlePress(KeyCode.Space);
			return;
		}
		if (pointerEnter == this.bottom_btn.listGameObject[3])
		{
			this.HandlePress(KeyCode.Tab);
		}
	}

    /// <summary>
    /// Returns to the navigation state on reappearing. It resets the root, avatar and attribute
    /// background to their L positions, drops pending attribute deltas, and redraws bars, buffs,
    /// hints and coins before selecting the Open fade.
    /// </summary>
    protected override void OnReappear()
	{
		this.goZolomon.SetActive(true);
		this.currShow = 1;
		this.subNavigation.isShow = true;
		if (this.subEquip != null)
		{
			this.subEquip.isShow = false;
		}
		if (this.subBag != null)
		{
			this.subBag.isShow = false;
		}
		this.goLight.SetActive(true);
		this.rtRoot.offsetMin = this.L_RootOffsetMin;
		this.rtRoot.offsetMax = this.L_RootOffsetMax;
		this.rtAvatar.anchoredPosition = this.L_AvatarPos;
		this.rtAttrBg.anchoredPosition = this.L_AttrBgPos;
		this.InitController();
		// Clearing changeAttrs removes any equipment comparison, so FlushAttrShow shows plain
		// totals.
		Array.Clear(this.changeAttrs, 0, this.changeAttrs.Length);
		this.FlushAttrShow(false, 1f);
		this.FlushBuffList();
		this.FlushKeyTips();
		this.FlushCoin();
		this.fadeState = FadeState.Open;
	}

	/// <summary>
	/// Undoes what the panel adds on show: the two effects and the controller icons registered by
	/// InitController.
	/// </summary>
	protected override void OnClose()
	{
		this.goZolomon.SetActive(false);
		this.goLight.SetActive(false);
		ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
	}

	/// <summary>
	/// Writes gold and soul, and two drop ratios computed as the attribute 28 or 29 value plus
	/// attribute 8 times a global factor percent. For example, 5 + 20 × 50 × 0.01 gives "15.0%".
	/// </summary>
	private void FlushCoin()
	{
		DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
		this.uiCache.listText[52].text = instance.gold.ToString();
		LgcPlayer self = Singleton<LogicScene>.Instance.self;
		float num = self.GetFinalAttr(28) + self.GetFinalAttr(8) * Cfgglobal.NMFR * 0.01f;
		this.uiCache.listText[54].text = num.ToString("f1") + "%";
		this.uiCache.listText[55].text = instance.soul.ToString();
		num = self.GetFinalAttr(29) + self.GetFinalAttr(8) * Cfgglobal.SMFR * 0.01f;
		this.uiCache.listText[57].text = num.ToString("f1") + "%";
	}

	/// <summary>
	/// Stacks the child canvases above the panel canvas. With a base of 100: avatar 101, bottom bar
	/// and line-light particles 102, buff list and every sub-panel canvas 103, attribute background
	/// 104, bottom-right block 105, right mask 110. Sub-panels without a Canvas are skipped.
	/// </summary>
	protected override void OnSortingOrderChange()
	{
		int sortingOrder = this.canvas.sortingOrder;
		ParticleSystem[] componentsInChildren = this.goLight.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in componentsInChildren)
		{
			particleSystem.GetComponent<Renderer>().sortingOrder = sortingOrder + 2;
		}
		this.cvAvatar.sortingOrder = sortingOrder + 1;
		this.cvAttrBg.sortingOrder = sortingOrder + 4;
		this.cvBottom.sortingOrder = sortingOrder + 2;
		this.cvBR.sortingOrder = sortingOrder + 5;
		this.cvBuffList.sortingOrder = sortingOrder + 3;
		this.cvRMask.sortingOrder = sortingOrder + 10;
		for (int j = 0; j < this.listSub.Count; j++)
		{
			Canvas component = this.listSub[j].rootGameObject.GetComponent<Canvas>();
			if (!(component == null))
			{
				component.overrideSorting = true;
				component.sortingOrder = sortingOrder + 3;
			}
		}
	}

	/// <summary>
	/// Sets up the start state for a fade. Resetting moveDelta restarts DoFade's progress from
	/// zero.
	/// </summary>
	protected override void InitFade(FadeState state)
	{
		this.moveDelta = 0f;
		if (state == FadeState.Open)
		{
			// For Open, the attribute background, bottom-right block and buff list are placed
			// off-screen, and bars are drawn empty (lerp 0) so DoFade can grow them.
			this.rtRoot.offsetMin = this.L_RootOffsetMin;
			this.rtRoot.offsetMax = this.L_RootOffsetMax;
			this.rtAvatar.anchoredPosition = this.L_AvatarPos;
			this.rtAttrBg.anchoredPosition = this.LL_AttrBgPos;
			this.rtBR.anchoredPosition = this.RR_BRPos;
			this.rtBuffList.anchoredPosition = this.LL_BuffListPos;
			this.FlushAttrShow(false, 0f);
		}
		else if (state == FadeState.ShowNavigation)
		{
			Array.Clear(this.changeAttrs, 0, this.changeAttrs.Length);
			this.FlushAttrShow(false, 1f);
		}
		// Equipment and bag sub-panels are created on their first use and parented under the same
		// root as navigation.
		if (state == FadeState.ShowEquip && this.subEquip == null)
		{
			this.subEquip = new PI_Equip();
			base.AddSubUI(this.subEquip, this.uiCache.listTransform[0]);
		}
		if (state == FadeState.ShowBag && this.subBag == null)
		{
			this.subBag = new PI_Bag();
			base.AddSubUI(this.subBag, this.uiCache.listTransform[0]);
		}
		// Equipment mode redraws attributes in slot mode after the equipment panel refreshes its
		// comparison.
		if (state == FadeState.ShowEquip)
		{
			this.subEquip.FlushAttrChange();
			this.FlushAttrShow(true, 1f);
		}
		// currShow is set here, before DoFade runs, because DoFade uses it at the end of the slide
		// to decide which sub-panel stays visible. The incoming panel is made visible right away,
		// and the others are hidden only when DoFade finishes.
		switch (state)
		{   
			case FadeState.Open:
			case FadeState.ShowNavigation:
				this.currShow = 1;
				this.subNavigation.isShow = true;
				break;
			case FadeState.ShowEquip:
				{
					this.currShow = 2;
					this.subEquip.isShow = true;
					return;
				}
			case FadeState.ShowBag:
				{
					this.currShow = 3;
					this.subBag.isShow = true;
					break;
				}
			default:
				break;
		}
	}

    /// <summary>
    /// Advances the fade by one frame and returns true once it is finished. moveDelta grows by 7
    /// per second of delta, and ItemTipsUI is closed on every frame of any fade.
    /// </summary>
    protected override bool DoFade(FadeState state, float delta)
	{
		this.moveDelta += delta * 7f;
		UIManager.Instance.CloseScene<ItemTipsUI>();
		if (state == FadeState.Open)
		{
			// The Open progress runs from 0 to 2. The first unit slides panels in, and the second
			// unit grows the bars. For example, at moveDelta 1.4 the panels sit at L and the bars
			// are at lerp 0.4. It ends at 2, about 0.29 seconds in, and the clamp at 2.1 keeps the
			// bar lerp at or below 1.
			this.moveDelta = ((this.moveDelta > 2.1f) ? 2.1f : this.moveDelta);
			float num = (this.moveDelta > 1f) ? 1f : this.moveDelta;
			this.rtAttrBg.anchoredPosition = Vector2.Lerp(this.LL_AttrBgPos, this.L_AttrBgPos, num);
			this.rtBR.anchoredPosition = Vector2.Lerp(this.RR_BRPos, this.L_BRPos, num);
			this.rtBuffList.anchoredPosition = Vector2.Lerp(this.LL_BuffListPos, this.L_BuffListPos, num);
			if (this.moveDelta > 1f)
			{
				num = this.moveDelta - 1f;
				num = ((num > 1f) ? 1f : num);
				this.FlushAttrShow(false, num);
			}
			if (this.moveDelta >= 2f)
			{
				this.subNavigation.isShow = true;
				if (this.subEquip != null)
				{
					this.subEquip.isShow = false;
				}
				if (this.subBag != null)
				{
					this.subBag.isShow = false;
				}
				return true;
			}
		}
		else if (state == FadeState.ShowNavigation || state == FadeState.ShowEquip || state == FadeState.ShowBag)
		{
			this.moveDelta = ((this.moveDelta > 1f) ? 1f : this.moveDelta);
			// Navigation moves from the R layout toward L, while equipment and bag move from L
			// toward R. At moveDelta 0.25, navigation uses t 0.25 (near R) and equipment uses t
			// 0.75 (near L).
			float t = (state == FadeState.ShowNavigation) ? this.moveDelta : (1f - this.moveDelta);
			this.rtRoot.offsetMin = Vector2.Lerp(this.R_RootOffsetMin, this.L_RootOffsetMin, t);
			this.rtRoot.offsetMax = Vector2.Lerp(this.R_RootOffsetMax, this.L_RootOffsetMax, t);
			this.rtAvatar.anchoredPosition = Vector2.Lerp(this.R_AvatarPos, this.L_AvatarPos, t);
			this.rtAttrBg.anchoredPosition = Vector2.Lerp(this.R_AttrBgPos, this.L_AttrBgPos, t);
			this.rtBR.anchoredPosition = Vector2.Lerp(this.R_BRPos, this.L_BRPos, t);
			this.rtBuffList.anchoredPosition = Vector2.Lerp(this.R_BuffListPos, this.L_BuffListPos, t);
			// When the slide completes, only the panel matching currShow stays visible, and the
			// hints are rebuilt for it.
			if (this.moveDelta >= 1f)
			{
				this.subNavigation.isShow = (this.currShow == 1);
				if (this.subEquip != null)
				{
					this.subEquip.isShow = (this.currShow == 2);
				}
				if (this.subBag != null)
				{
					this.subBag.isShow = (this.currShow == 3);
				}
				this.FlushKeyTips();
				return true;
			}
		}
		else
		{
			// Any other fade state finishes immediately.
			return true;
		}
		return false;
	}

    /// <summary>
    /// Does nothing on the home map or map 1000, the same condition FlushKeyTips uses to hide Quit.
    /// Otherwise it asks for confirmation, and only a result of 1 closes the panel and queues a
    /// SUICIDE input for the player on the logic scene's next frame.
    /// </summary>
    private void ExitRogue()
	{
		DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
		if ((instance.isHomeMap || instance.mapId == 1000))
		{
			return;
		}
		YesNoUI.OpenWith(T.t("exit_map_group"), T.t("yes"), T.t("no"), string.Empty, delegate(int ret)
		{
			if (ret == 1)
			{
				this.Close();
				LogicInput logicInput = LogicInput.Create();
				logicInput.elementId = Singleton<LogicScene>.Instance.self.id;
				logicInput.type = InputType.SUICIDE;
				Singleton<LogicScene>.Instance.newFrame.AddInput(logicInput, false);
			}
		}, 0f, 1);
	}

	/// <summary>
	/// All input is ignored while fadeState is anything but None. Q and E still play the click
	/// sound when their flags are off.
	/// </summary>
	protected override void HandlePress(KeyCode code)
	{
		if (this.fadeState != FadeState.None)
		{
			return;
		}
		switch (code)
		{
		case KeyCode.Space:
			AudioUtil.PlayClick();
			if (this.subNavigation.isShow)
			{
				this.subNavigation.quickEnter();
			}
			break;
		case KeyCode.Escape:
			// Escape returns to navigation from the bag, or from equipment when its item list is
			// not open. From navigation it closes the panel, and with the equipment list open it
			// does nothing here.
			if ((this.currShow == 2 && !this.subEquip.showEquipList) || this.currShow == 3)
			{
				AudioUtil.PlayClick();
				this.fadeState = FadeState.ShowNavigation;
				UIManager.Instance.CloseScene<ItemTipsUI>();
			}
			else if (this.currShow == 1)
			{
				AudioUtil.PlayClick();
				this.CloseUI();
			}
			break;
		case KeyCode.Q:
			AudioUtil.PlayClick();
			if (this.showQuit)
			{
				this.ExitRogue();
			}
			break;
		// The panel is closed before the check. The confirmation is offered only when the player
		// exists and attribute 1 is above zero.
		case KeyCode.E:
			AudioUtil.PlayClick();
			if (this.showAgain)
			{
				this.Close();
				LgcPlayer self = Singleton<LogicScene>.Instance.self;
				if (self != null && self.GetAttr(1) > 0)
				{
					YesNoUI.OpenWith(T.t("confirm_fight_again"), T.t("yes"), T.t("no"), string.Empty, delegate(int ret)
					{
						if (ret == 1)
						{
							self.ExitRoguelike();
							// Sets attribute 1 to final attribute 2 and attribute 33 to final
							// attribute 34, the same current/maximum pairs that FlushAttrShow
							// displays as HP and MP.
							self.ReplaceAttr(1, self.GetFinalAttr(2), 0, true);
							self.ReplaceAttr(33, self.GetFinalAttr(34), 0, true);
							DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
							instance.ClearRoguelike();
							instance.CleanMiniMapData(true);
							instance.listMarkedMap.Clear();
							int num = instance.mapId;
							// Map 8002 is re-entered as 8001; any other id is re-entered
							// unchanged. mapId is overwritten with INIT_MAP_ID before EnterMap
							// receives the saved id.
							num = ((num == 8002) ? 8001 : num);
							instance.mapId = Cfgglobal.INIT_MAP_ID;
							instance.EnterMap(num, 0, 0, instance.mapLevel, -1, 0);
							Singleton<MapManager>.Instance.cleanCreatedMap();
							Singleton<MapManager>.Instance.cleanSavedPos();
							Singleton<StateManager>.Instance.Change(StateType.Loading);
						}
					}, 0f, 1);
				}
			}
			break;
		default:
			break;
		}
	}

    private void CloseUI()
	{
		this.goLight.SetActive(false);
		UIManager.Instance.CloseScene<ItemTipsUI>();
		this.Close();
	}

	/// <summary>
	/// Redraws the level, bars and attribute rows. lerp scales every bar, and texts are rewritten
	/// only at lerp 0 or 1, so the Open animation's partial values change only bar widths. slot
	/// switches to the equipment comparison display.
	/// </summary>
	public void FlushAttrShow(bool slot = false, float lerp = 1f)
	{
		LgcPlayer self = Singleton<LogicScene>.Instance.self;
		int level = self.level;
		// Uses the next level's row for the experience target and falls back to the current
		// level's row when there is no next level.
		Cfgplayer_level byTypeAndLevel = Cfgplayer_level.GetByTypeAndLevel(1, level + 1);
		if (byTypeAndLevel == null)
		{
			byTypeAndLevel = Cfgplayer_level.GetByTypeAndLevel(1, level);
		}
		int num = self.GetFinalAttr(2);
		int attr = self.GetAttr(1);
		if (lerp == 0f || lerp == 1f)
		{
			this.uiCache.listText[40].text = string.Format(T.t("player_level"), level);
			this.uiCache.listText[20].text = self.GetFinalAttr(21).ToString() + "/" + byTypeAndLevel.exp.ToString();
			this.uiCache.listText[12].text = self.GetAttr(33).ToString() + "/" + self.GetFinalAttr(34).ToString();
			this.uiCache.listText[21].text = attr.ToString() + "/" + num.ToString();
		}
		// HP fill is current attribute 1 over final attribute 2, clamped to 1. For example, 50 of
		// 200 at lerp 0.5 gives 0.125. The experience and MP fills are not clamped here.
		float num2 = (float)attr * lerp / (float)num;
		num2 = ((num2 > 1f) ? 1f : num2);
		this.uiCache.listImage[18].fillAmount = num2;
		this.uiCache.listImage[19].fillAmount = (float)self.GetFinalAttr(21) * lerp / (float)byTypeAndLevel.exp;
		this.uiCache.listImage[17].fillAmount = (float)self.GetAttr(33) * lerp / (float)self.GetFinalAttr(34);

		Vector2 zero = new Vector2(0f, 20f);
		Cfgplayer_att_max byLevel = Cfgplayer_att_max.GetByLevel(level);
		// Attribute ids 3 to 14 are walked, but 11 to 14 are skipped. Ids 3 to 10 therefore fill
		// rows k 0 to 7: text 22+k, delta image k, and bar listTransform[3+k].
		for (int k = 0; k < 12; k++)
		{
			int num3 = k + 3;
			if (num3 < 11 || num3 > 14)
			{
				int num4 = this.changeAttrs[num3];
				int finalAttr = self.GetFinalAttr(num3);
				if (lerp == 0f || lerp == 1f)
				{
					if (slot)
					{
						// With final 120 and delta 20, slot mode shows "100+20" and normal mode
						// shows "120+20". A negative delta in normal mode shows as, for example,
						// "120-5".
						this.uiCache.listText[22 + k].text = (finalAttr - num4).ToString() + ((num4 == 0) ? "" : ("+" + num4.ToString()));
					}
					else
					{
						this.uiCache.listText[22 + k].text = finalAttr.ToString() + ((num4 == 0) ? "" : ((num4 > 0) ? ("+" + num4.ToString()) : num4.ToString()));
					}
					// Ids 9 and 10 append a yellow percentage from FightMath scaled by 0.1, so 250
					// shows as "(25.0%)".
					if (num3 == 9 || num3 == 10)
					{
						float num5 = (float)((num3 == 9) ? FightMath.CalculateCritRatio(self) : FightMath.CalculateCritDamageRatio(self));
						num5 *= 0.1f;
						Text text = this.uiCache.listText[22 + k];
						text.text += "<color=#ffff00>(" + num5.ToString("f1") + "%)</color>";
					}
					// Text is white with no delta. Otherwise it is orange in slot mode, or green
					// or red by the delta's sign.
					this.uiCache.listText[22 + k].color = ((num4 == 0) ? Color.white : ((slot) ? this.colSlotChange : ((num4 > 0) ? this.colGreen : this.colRed)));
					this.uiCache.listImage[k].color = ((slot) ? this.colSlotChange : ((num4 > 0) ? this.colGreen : this.colRed));
				}
				// The bar maximum comes from the per-level attribute cap, floored at 1 to avoid
				// dividing by zero. Width is min(200, value × 200 × lerp / max), so 150 against
				// 300 at lerp 1 gives 100.
				num = Mathf.Max(1, byLevel.GetAttr(num3));
				// Outside slot mode, a positive delta lengthens the main bar. The delta bar always
				// uses the delta's absolute size.
				finalAttr = ((!slot) ? (finalAttr + ((num4 > 0) ? num4 : 0)) : finalAttr);
				zero.x = Mathf.Min(200f, (float)(finalAttr * 200) * lerp / (float)num);
				(this.uiCache.listTransform[3 + k] as RectTransform).sizeDelta = zero;
				zero.x = Mathf.Min(200f, (float)(Mathf.Abs(num4) * 200) * lerp / (float)num);
				(this.uiCache.listImage[k].transform as RectTransform).sizeDelta = zero;
			}
		}
	}

    /// <summary>
    /// Lists buffs whose remainTime is nonzero and whose config allows display. Rows are reused in
    /// order, clones of the template are added under listTransform[25] when more are needed, and
    /// the surplus is hidden. The cache never shrinks.
    /// </summary>
    public void FlushBuffList()
	{
		List<LgcBuff> list_buff = Singleton<LogicScene>.Instance.self.listBuff;
		int i = 0;
		for (int c = 0; c < list_buff.Count; c++)
		{
			LgcBuff lgcBuff = list_buff[c];
			if (lgcBuff.remainTime != 0 && lgcBuff.cfg.ui_show != 0)
			{
				if (i >= this.listBuffCache.Count)
				{
					UICache item = UnityEngine.Object.Instantiate<GameObject>(this.uiCache.listGameObject[2], this.uiCache.listTransform[25]).GetComponent<UICache>();
					this.listBuffCache.Add(item);
				}
				UICache uicache = this.listBuffCache[i];
				uicache.gameObject.SetActive(true);
				// Buff types 1 and 3 get green time text and the rest red, but only type 1 gets
				// the up arrow.
				uicache.listText[0].color = ((lgcBuff.cfg.type != 1 && lgcBuff.cfg.type != 3) ? this.colRed : this.colGreen);
				uicache.listText[1].text = T.t(lgcBuff.cfg.desc);
				uicache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(lgcBuff.cfg.icon);
				uicache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>((lgcBuff.cfg.type != 1) ? "ui/atlas/player_info/buff_down.png" : "ui/atlas/player_info/buff_up.png");
				// A remainTime of -1 shows a full bar and "forever". Otherwise remainTime 4500
				// with duration 9000 gives fill 0.5, and integer division passes 4 seconds to the
				// time formatter.
				if (lgcBuff.remainTime == -1)
				{
					uicache.listImage[2].fillAmount = 1f;
					uicache.listText[0].text = T.t("forever");
				}
				else
				{
					uicache.listImage[2].fillAmount = (float)lgcBuff.remainTime / (float)lgcBuff.cfg.duration;
					uicache.listText[0].text = ConvertUtils.GetBuffTimeStr(lgcBuff.remainTime / 1000);
				}
				i++;
			}
		}
		for (int j = i; j < this.listBuffCache.Count; j++)
		{
			this.listBuffCache[j].gameObject.SetActive(false);
		}
        // The overflow indicator shows only when four or more rows are in use.
        this.uiCache.listImage[25].enabled = (i > 3);
    }

    protected override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		// A press on this object in the right half of the screen while equipment or bag is visible
		// starts the slide back to navigation. Unlike HandlePress, this check does not look at
		// fadeState.
		if (eventData.pointerEnter == this.uiCache.listGameObject[3] && eventData.pressPosition.x > (float)(Screen.width / 2) && ((this.subEquip != null && this.subEquip.isShow) || (this.subBag != null && this.subBag.isShow)))
		{
			this.fadeState = FadeState.ShowNavigation;
		}
	}

	/// <summary>
	/// Rebuilds the bottom bar and recomputes showQuit and showAgain, which HandlePress checks
	/// before acting on Q and E. The bag gets a fixed layout with both flags off; otherwise labels
	/// follow the equipment panel's state.
	/// </summary>
	public void FlushKeyTips()
	{
		if (this.subBag != null && this.subBag.isShow)
		{
			this.bottom_btn.listText[4].text = T.t("sort");
			this.bottom_btn.listGameObject[0].SetActive(false);
			this.bottom_btn.listGameObject[1].SetActive(false);
			this.bottom_btn.listGameObject[2].SetActive(true);
			this.bottom_btn.listGameObject[3].SetActive(false);
			this.bottom_btn.listGameObject[4].SetActive(true);
			this.showQuit = false;
			this.showAgain = false;
			this.bottom_btn.listGameObject[6].SetActive(this.showQuit);
			this.bottom_btn.listGameObject[7].SetActive(this.showAgain);
		}
		else
		{
			string text = "yes";
			string text2 = "use";
			string text3 = "save";
			bool flag = this.CheckEquipOpen();
			if (flag)
			{
				if (this.subEquip.showEquipList)
				{
					text = "equip";
					text2 = "sort";
					// Mark or un-mark follows the selected item's mark, and an empty list falls
					// back to "mark".
					text3 = ((this.subEquip.listEquip.Count > 0 && this.subEquip.listEquip[this.subEquip.currEquipIndex].mark) ? "un_mark" : "mark");
				}
				else
				{
					text = "equip_change";
				}
			}
			this.bottom_btn.listText[0].text = T.t(text);
			this.bottom_btn.listText[3].text = T.t(text3);
			this.bottom_btn.listText[4].text = T.t(text2);
			this.bottom_btn.listGameObject[0].SetActive(true);
			this.bottom_btn.listGameObject[1].SetActive(flag && this.subEquip.showTypeSwitch);
			this.bottom_btn.listGameObject[2].SetActive(true);
			this.bottom_btn.listGameObject[3].SetActive(flag && this.subEquip.showEquipList);
			this.bottom_btn.listGameObject[4].SetActive(flag && this.subEquip.showEquipList);
			DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
			// Quit is offered only with navigation showing and away from the home map and map
			// 1000, matching ExitRogue's own guard.
			this.showQuit = (!this.CheckEquipOpen() && !this.CheckBagOpen() && !instance.isHomeMap && instance.mapId != 1000);
			this.bottom_btn.listGameObject[6].SetActive(this.showQuit);
			Cfgmap cfgmap = Cfgmap.Get(instance.mapId);
			// Again needs a known map of type 2 or 5, or the home map, and never the initial map.
			// An unknown map id turns it off.
			this.showAgain = (!this.CheckEquipOpen() && !this.CheckBagOpen() && cfgmap != null && (cfgmap.type == 2 || cfgmap.type == 5 || instance.mapId == Cfgglobal.HOME_MAP_ID) && instance.mapId != Cfgglobal.INIT_MAP_ID);
			this.bottom_btn.listGameObject[7].SetActive(this.showAgain);
		}
	}

	private bool CheckEquipOpen()
	{
		PI_Equip pi_Equip = this.subEquip;
		return pi_Equip != null && pi_Equip.isShow;
	}

	private bool CheckBagOpen()
	{
		PI_Bag pi_Bag = this.subBag;
		return pi_Bag != null && pi_Bag.isShow;
	}

	private PI_Equip subEquip;

	private PI_Bag subBag;

	private PI_Navigation subNavigation;

	private RectTransform rtRoot;

	private RectTransform rtAvatar;

	private RectTransform rtAttrBg;

	private RectTransform rtBR;

	private RectTransform rtBuffList;

	/// <summary>
	/// Fade progress: up to 2.1 for Open and up to 1 for the sliding fades.
	/// </summary>
	private float moveDelta;

	/// <summary>
	/// 1 for navigation, 2 for equipment, 3 for bag.
	/// </summary>
	private int currShow;

	private Vector2 L_RootOffsetMin;

	private Vector2 L_RootOffsetMax;

	private Vector2 R_AvatarPos;

	private Vector2 L_AvatarPos;

	private Vector2 R_AttrBgPos;

	private Vector2 L_AttrBgPos;

	private Vector2 LL_AttrBgPos;

	private Vector2 R_BRPos;

	private Vector2 L_BRPos;

	private Vector2 RR_BRPos;

	private Vector2 R_BuffListPos;

	private Vector2 L_BuffListPos;

	private Vector2 LL_BuffListPos;

	private GameObject goLight;

	private Canvas cvAvatar;

	private Canvas cvAttrBg;

	private Canvas cvBottom;

	private Canvas cvBR;

	private Canvas cvBuffList;

	private Canvas cvRMask;

	/// <summary>
	/// Indexed by attribute id; FlushAttrShow reads ids 3 to 10 as deltas. It is cleared whenever
	/// the panel returns to navigation.
	/// </summary>
	public int[] changeAttrs = new int[142];

	/// <summary>
	/// Fixed root offsets for the shifted layout, interpolated against the recorded L offsets.
	/// </summary>
	private Vector2 R_RootOffsetMin = new Vector2(0f, 0f);

	private Vector2 R_RootOffsetMax = new Vector2(670f, 0f);

	private List<UICache> listBuffCache = new List<UICache>();

	private Color colSlotChange = new Color32(246, 122, 0, byte.MaxValue);

	private Color colRed = new Color32(203, 60, 60, byte.MaxValue);

	private Color colGreen = new Color32(79, 209, 79, byte.MaxValue);

	private GameObject goZolomon;

	public UICache bottom_btn;

	/// <summary>
	/// Written only by FlushKeyTips and read by HandlePress.
	/// </summary>
	private bool showQuit;

	private bool showAgain;
}
