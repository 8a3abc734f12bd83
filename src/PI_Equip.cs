/*
 * Drives the equipment panel inside PlayerInfoUI. The panel switches between a list of the seven
 * equipped slots and a filtered list of candidate equipment for the selected slot. One pool of
 * eight row caches, built in OnUIResLoaded, is redrawn by FlushSlotList or FlushEquipList
 * depending on showEquipList. Mode changes do not happen at once: WormEquip, HandleInput and
 * SelectTab set pUI.fadeState, and DoFade swaps the row contents when its slide passes the
 * midpoint. After a selection change, FlushAttrChange fills pUI.changeAttrs, pUI.FlushAttrShow
 * redraws it, and FlushTips shows or closes the item tooltip.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal class PI_Equip : BaseSubUI
{
	/// <summary>
	/// Sub-type filter for the candidate list, from 0 to maxTabCount - 1; 0 shows every sub-type.
	/// </summary>
	public int currEquipTabIndex;

	/// <summary>
	/// Selected slot, used as an index into DplPlayer.arrEquiped and EquipConst.EquipSlotType; it
	/// stays set while the candidate list is shown, so the list knows which slot it fills.
	/// </summary>
	public int currSlotIndex;

	/// <summary>
	/// Selected entry of listEquip, counted from the top of the whole list rather than from the
	/// visible page.
	/// </summary>
	public int currEquipIndex;

	/// <summary>
	/// Index in listEquip drawn in the first row, kept by CpuStartIndex; in slot mode rows map
	/// straight to slots and this is ignored.
	/// </summary>
	public int currEquipStartIndex;

	/// <summary>
	/// Number of sub-type tabs: 7 for the first two slots in list mode, otherwise 0.
	/// </summary>
	public int maxTabCount;

	/// <summary>
	/// Number of selectable rows (7 in slot mode, listEquip.Count in list mode); SelectList clamps
	/// the selection to it.
	/// </summary>
	public int maxListCount;

	public bool showEquipList;

	public bool showTypeSwitch;

	private PlayerInfoUI pUI;

	private List<UICache> listEquCache = new List<UICache>();

	public List<Equipment> listEquip = new List<Equipment>();

	/// <summary>
	/// Rows drawn at once; the row pool holds exactly this many.
	/// </summary>
	private int onePageShowCount = 8;

	/// <summary>
	/// Slide progress for fades: transitions run from -2.6 to 2.6, with rows sliding out while
	/// negative and back in while positive, and crossing 0 triggers the content swap.
	/// </summary>
	private float itemPosLerp;

	/// <summary>
	/// Phase of the bobbing scroll arrows, kept between -1 and 1.
	/// </summary>
	private float arrowPosDelta;

	private Vector3 arrowPosUp;

	private Vector3 arrowPosDown;

	private Transform transArrowUp;

	private Transform transArrowDown;

	/// <summary>
	/// Tab index last seen by DoFade; a mismatch restarts the slide.
	/// </summary>
	private int oldCurEquipTabIndex;

	/// <summary>
	/// Held arrow direction: 1 for up, -1 for down, 0 when released; HandleRelease moves it back
	/// toward 0.
	/// </summary>
	private int putDownUpState;

	/// <summary>
	/// Seconds until the next auto-repeat step while an arrow is held.
	/// </summary>
	private float putDownUpDelta;

	/// <summary>
	/// Set when auto-repeat moved the selection, so the attribute and tooltip refresh runs once on
	/// release instead of on every step.
	/// </summary>
	private bool hasTickChange;

	private Vector3 tipsPos = new Vector3(400f, -45f, 0f);

	/// <summary>
	/// Sort direction flags from EquipSortUI: 0 sorts quality (sortA) or level and enhancement
	/// (sortB) from high to low, any other value from low to high.
	/// </summary>
	private int sortA;

	private int sortB;

	public override string PrefabPath => "ui/panel/player_info/pi_equip.prefab";

	protected override void OnUIResLoaded()
	{
		pUI = (rootScene as PlayerInfoUI);
		uiCache.listGameObject[2].SetActive(value: false);
		transArrowUp = uiCache.listImage[14].transform;
		transArrowDown = uiCache.listImage[15].transform;
		arrowPosUp = transArrowUp.localPosition;
		arrowPosDown = transArrowDown.localPosition;
		// The prefab holds one row; seven clones under the same parent complete the eight-row
		// pool, and the original is row 0.
		listEquCache.Add(uiCache.listGameObject[0].GetComponent<UICache>());
		for (int i = 1; i < onePageShowCount; i++)
		{
			UICache component = UnityEngine.Object.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
			listEquCache.Add(component);
		}
		OnReappear();
	}

	public override void InitLanguage()
	{
		uiCache.listText[0].text = T.t("no_type_weapon");
		DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
		int[] arrEquiped = instance.arrEquiped;
		foreach (int equipId in arrEquiped)
		{
			(instance.GetSackItem(equipId) as Equipment)?.CleanShowName();
		}
		FlushSlotList();
	}

	public override void OnReappear()
	{
		// Reappearing always returns to the slot list, with attributes showing the item equipped
		// in currSlotIndex.
		showEquipList = false;
		FlushAttrChange();
		pUI.FlushAttrShow(!showEquipList);
		FlushTabList();
		FlushSlotList();
	}

	public override void Tick(float delta)
	{
		// The phase rises by 2 per second and jumps from above 1 to -1. The offset is its absolute
		// value times 10, giving a 0 to 10 unit triangle wave that repeats about every second,
		// with the up arrow moving up and the down arrow down.
		arrowPosDelta += delta * 2f;
		arrowPosDelta = ((arrowPosDelta > 1f) ? (-1f) : arrowPosDelta);
		float num = (arrowPosDelta >= 0f) ? (arrowPosDelta * 10f) : ((0f - arrowPosDelta) * 10f);
		transArrowUp.localPosition = arrowPosUp + Vector3.up * num;
		transArrowDown.localPosition = arrowPosDown + Vector3.down * num;
		// Auto-repeat: after the 0.5 s delay set by HandleInput, the selection steps every 0.1 s
		// while an arrow is held; a negative state means down, so SelectList(true) moves to the
		// next row.
		putDownUpDelta = ((putDownUpDelta > 0f) ? (putDownUpDelta - delta) : putDownUpDelta);
		if (putDownUpState != 0 && putDownUpDelta <= 0f)
		{
			putDownUpDelta = 0.1f;
			int num2 = showEquipList ? currEquipIndex : currSlotIndex;
			SelectList(putDownUpState < 0);
			int num3 = showEquipList ? currEquipIndex : currSlotIndex;
			if (num2 != num3)
			{
				hasTickChange = true;
			}
		}
		// The attribute, stat and tooltip refreshes wait until the arrow is released.
		if (putDownUpState == 0 && hasTickChange)
		{
			hasTickChange = false;
			FlushAttrChange();
			pUI.FlushAttrShow(!showEquipList);
			FlushTips();
		}
	}

	public override void InitFade(FadeState state)
	{
		// ShowEquip only slides rows in from 0; transitions start at -2.6 so rows slide out first,
		// and the tooltip stays closed until the slide ends.
		if (state == FadeState.ShowEquip)
		{
			itemPosLerp = 0f;
			FlushItemListPos();
		}
		else if (state == FadeState.Slot2Equip || state == FadeState.Equip2Slot || state == FadeState.EquipChangeType)
		{
			itemPosLerp = -2.6f;
			UIManager.Instance.CloseScene<ItemTipsUI>();
		}
	}

	public override bool DoFade(FadeState state, float delta)
	{
		switch (state)
		{
		default:
			return true;
		case FadeState.ShowEquip:
		case FadeState.Slot2Equip:
		case FadeState.Equip2Slot:
		case FadeState.EquipChangeType:
		{
			float num = itemPosLerp;
			// Transitions advance 10 units per second and the opening slide 7, so a full -2.6 to
			// 2.6 transition takes about 0.52 s.
			itemPosLerp += ((state != FadeState.ShowEquip) ? (delta * 10f) : (delta * 7f));
			// Changing tab during a slide restarts it, so the new list is swapped in at the next
			// midpoint.
			if (currEquipTabIndex != oldCurEquipTabIndex)
			{
				InitFade(state);
				oldCurEquipTabIndex = currEquipTabIndex;
			}
			// Midpoint: every row is at x = -600, fully out, when itemPosLerp first reaches 0, so
			// the list contents are swapped only here.
			if (num < 0f && itemPosLerp >= 0f)
			{
				if (state == FadeState.Slot2Equip)
				{
					FlushTabList();
					InitEquipList();
					FlushEquipList();
					FlushAttrChange();
					pUI.FlushAttrShow(!showEquipList);
				}
				else if (state == FadeState.Equip2Slot)
				{
					FlushAttrChange();
					pUI.FlushAttrShow(!showEquipList);
					FlushTabList();
					FlushSlotList();
				}
				else if (state == FadeState.EquipChangeType)
				{
					InitEquipList();
					FlushEquipList();
					FlushAttrChange();
					pUI.FlushAttrShow(!showEquipList);
				}
			}
			FlushItemListPos();
			// At 2.6 every row is back at x = 0, and only then does the tooltip appear.
			if (itemPosLerp >= 2.6f)
			{
				FlushTips();
				return true;
			}
			return false;
		}
		}
	}

	private void FlushItemListPos()
	{
		// num is 1 at itemPosLerp 0 and -1.6 at ±2.6, and each lower row adds 0.2. At num = 0.4,
		// row 0 sits at -240 while row 3 (0.4 + 0.6 = 1) is already at -600, so lower rows leave
		// first and return last.
		float num = (!(itemPosLerp > 0f)) ? (1f + itemPosLerp) : (1f - itemPosLerp);
		for (int i = 0; i < onePageShowCount; i++)
		{
			UICache uICache = listEquCache[i];
			Vector3 localPosition = uICache.listTransform[0].localPosition;
			localPosition.x = -600f * Mathf.Clamp01(num + (float)i * 0.2f);
			uICache.listTransform[0].localPosition = localPosition;
		}
	}

	private void FlushTabList()
	{
		if (showEquipList)
		{
			// Only slots 0 and 1 offer the seven sub-type tabs; other slots hide the type
			// switcher.
			maxTabCount = ((currSlotIndex <= 1) ? 7 : 0);
			showTypeSwitch = (maxTabCount > 0);
			uiCache.listGameObject[1].SetActive(showTypeSwitch);
			pUI.FlushKeyTips();
			if (maxTabCount == 0)
			{
				return;
			}
			// Five tabs are drawn with the current one in the middle, and indexes wrap: with tab 0
			// selected the strip reads 5, 6, 0, 1, 2. The centre tab gets the highlighted
			// background and the "b" icon.
			for (int i = 0; i < 5; i++)
			{
				Image image = uiCache.listImage[i + 2];
				image.gameObject.SetActive(value: true);
				int num = currEquipTabIndex - 2 + i;
				num = ((num < 0) ? (num + maxTabCount) : ((num >= maxTabCount) ? (num - maxTabCount) : num));
				image.sprite = UIUtil.GetPageTabBg(i == 2);
				Image image2 = uiCache.listImage[i + 7];
				image2.sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/weapon" + num + ((i == 2) ? "b.png" : "a.png"));
				image2.SetNativeSize();
			}
		}
		else
		{
			showTypeSwitch = false;
			uiCache.listGameObject[1].SetActive(value: false);
			pUI.FlushKeyTips();
		}
	}

	private void SelectTab(int index)
	{
		if (showEquipList)
		{
			int num = index;
			// Wraps one step past either end, so -1 becomes maxTabCount - 1 and maxTabCount
			// becomes 0; the checks below catch values further out.
			num = ((num < 0) ? (num + maxTabCount) : ((num < maxTabCount) ? num : (num - maxTabCount)));
			if (num < 0)
			{
				num = maxTabCount - 1;
			}
			else if (num >= maxTabCount)
			{
				num = 0;
			}
			AudioUtil.PlayPageTurning();
			currEquipTabIndex = num;
			FlushTabList();
			// The candidate list is rebuilt during the EquipChangeType fade, so the selection
			// restarts at the top.
			currEquipIndex = 0;
			pUI.fadeState = FadeState.EquipChangeType;
		}
	}

	private void SelectTab(bool addIndex)
	{
		// Q and E page tabs only in list mode for the first two slots, the only slots with tabs.
		if (showEquipList && currSlotIndex <= 1)
		{
			int index = currEquipTabIndex + (addIndex ? 1 : (-1));
			SelectTab(index);
		}
	}

	public void FlushAttrChange()
	{
		DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
		// An out-of-range slot leaves changeAttrs as it was.
		if (currSlotIndex < 0 || currSlotIndex >= instance.arrEquiped.Length)
		{
			return;
		}
		// changeAttrs belongs to PlayerInfoUI and is overwritten in place. In list mode it holds
		// the gain or loss from switching to the highlighted candidate, e.g. candidate 12 minus
		// equipped 8 gives 4. In slot mode it holds the equipped item's full attributes. Each
		// attrs array must be at least as long as changeAttrs.
		int[] changeAttrs = pUI.changeAttrs;
		Equipment equipment = instance.GetSackItem(instance.arrEquiped[currSlotIndex]) as Equipment;
		if (showEquipList)
		{
			// An index past the end, as with an empty list, yields no candidate and all-zero
			// changes.
			Equipment equipment2 = (currEquipIndex < listEquip.Count) ? listEquip[currEquipIndex] : null;
			if (equipment2 == null)
			{
				Array.Clear(changeAttrs, 0, changeAttrs.Length);
			}
			else if (equipment == null)
			{
				Array.Copy(equipment2.attrs, changeAttrs, changeAttrs.Length);
			}
			else
			{
				for (int i = 0; i < changeAttrs.Length; i++)
				{
					changeAttrs[i] = equipment2.attrs[i] - equipment.attrs[i];
				}
			}
		}
		else if (equipment == null)
		{
			Array.Clear(changeAttrs, 0, changeAttrs.Length);
		}
		else
		{
			Array.Copy(equipment.attrs, changeAttrs, changeAttrs.Length);
		}
	}

	private void FlushSlotList()
	{
		DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
		int[] arrEquiped = instance.arrEquiped;
		// listImage[13] is enabled only when slots 0 and 1 hold the same non-zero id.
		uiCache.listImage[13].enabled = (arrEquiped[0] != 0 && arrEquiped[0] == arrEquiped[1]);
		// Seven slots fill seven rows; the eighth pooled row is hidden.
		maxListCount = 7;
		for (int i = 0; i < onePageShowCount; i++)
		{
			UICache uICache = listEquCache[i];
			if (i >= maxListCount)
			{
				uICache.gameObject.SetActive(value: false);
				continue;
			}
			uICache.gameObject.SetActive(value: true);
			// Clears any slide offset left by a fade.
			uICache.listTransform[0].localPosition = Vector3.zero;
			AbsItem sackItem = instance.GetSackItem(arrEquiped[i]);
			uICache.listImage[3].sprite = UIUtil.GetListItemBg(currSlotIndex == i);
			uICache.listImage[3].SetNativeSize();
			// An empty slot shows that slot's placeholder icon from EquipConst.EquipSlotSprite on
			// the quality-1 icon background.
			if (sackItem == null)
			{
				uICache.listText[0].text = "";
				uICache.listImage[0].enabled = false;
				uICache.listImage[1].sprite = UIUtil.GetIconBg(1);
				uICache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(EquipConst.EquipSlotSprite[i]);
				uICache.listImage[4].enabled = false;
				uICache.listImage[5].gameObject.SetActive(value: false);
				continue;
			}
			Equipment equipment = sackItem as Equipment;
			uICache.listText[0].text = equipment.GetShowName();
			uICache.listText[0].color = UIUtil.arrQualityColor[equipment.quality];
			uICache.listImage[0].enabled = false;
			uICache.listImage[1].sprite = UIUtil.GetIconBg(equipment.quality);
			uICache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(sackItem.cfg.icon);
			uICache.listImage[4].enabled = equipment.mark;
			uICache.listImage[5].gameObject.SetActive(equipment.enhancementLevel > 0);
			uICache.listImage[5].sprite = UIUtil.GetEquipEnhanceLevelBg((currEquipIndex == i) ? 1 : 0);
			uICache.listText[1].text = string.Format("+{0}", equipment.enhancementLevel);
		}
		// Slot mode never scrolls, so the arrows and the empty-list hint are hidden.
		uiCache.listImage[14].enabled = false;
		uiCache.listImage[15].enabled = false;
		uiCache.listGameObject[2].SetActive(value: false);
	}

	private void InitEquipList()
	{
		List<AbsItem> listEquipment = SingletonDataPool<DplPlayer>.Instance.listEquipment;
		listEquip.Clear();
		int num = currEquipTabIndex;
		for (int i = 0; i < listEquipment.Count; i++)
		{
			Equipment equipment = listEquipment[i] as Equipment;
			// Keeps equipment whose slot type matches the selected slot and, unless tab 0 is
			// selected, whose sub_type equals the tab.
			if (equipment != null && equipment.cfgequip.slot == EquipConst.EquipSlotType[currSlotIndex] && (num == 0 || equipment.cfgequip.sub_type == num))
			{
				listEquip.Add(equipment);
			}
		}
		// maxListCount must be set before CpuStartIndex, which clamps the page against it.
		SortEquip();
		maxListCount = listEquip.Count;
		currEquipIndex = 0;
		CpuStartIndex();
	}

	private void FlushEquipList()
	{
		uiCache.listImage[13].enabled = false;
		int[] arrEquiped = SingletonDataPool<DplPlayer>.Instance.arrEquiped;
		int num = arrEquiped[currSlotIndex];
		// For slot 0 or 1, the id worn in the other slot of that pair is also badged, so an item
		// worn in either shows as equipped; other slots compare against 0.
		int num2 = (currSlotIndex <= 1) ? arrEquiped[(currSlotIndex != 0) ? 0 : 1] : 0;
		for (int i = 0; i < onePageShowCount; i++)
		{
			UICache uICache = listEquCache[i];
			int num3 = currEquipStartIndex + i;
			if (num3 >= maxListCount)
			{
				uICache.gameObject.SetActive(value: false);
				continue;
			}
			Equipment equipment = listEquip[num3];
			uICache.gameObject.SetActive(value: true);
			uICache.listTransform[0].localPosition = Vector3.zero;
			uICache.gameObject.SetActive(value: true);
			uICache.listText[0].text = equipment.GetShowName();
			uICache.listText[0].color = UIUtil.arrQualityColor[equipment.quality];
			uICache.listImage[0].enabled = (num == equipment.id || num2 == equipment.id);
			uICache.listImage[1].sprite = UIUtil.GetIconBg(equipment.quality);
			uICache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(equipment.cfg.icon);
			uICache.listImage[3].sprite = UIUtil.GetListItemBg(currEquipIndex == num3);
			uICache.listImage[3].SetNativeSize();
			uICache.listImage[4].enabled = equipment.mark;
			uICache.listImage[5].gameObject.SetActive(equipment.enhancementLevel > 0);
			uICache.listImage[5].sprite = UIUtil.GetEquipEnhanceLevelBg((currEquipIndex == num3) ? 1 : 0);
			uICache.listText[1].text = string.Format("+{0}", equipment.enhancementLevel);
		}
		// The empty-list hint shows only when nothing matched.
		uiCache.listGameObject[2].SetActive(maxListCount == 0);
	}

	private void CpuStartIndex()
	{
		// Keeps the selection on the page with a row of context. Moving down to row 6 or beyond
		// scrolls the page so the selection sits on row 6. At or above the first row, the page
		// starts one above it. With 20 items and start 0, selecting 9 gives start 3 (rows 3 to
		// 10), and then selecting 3 gives start 2.
		currEquipStartIndex = ((currEquipIndex > currEquipStartIndex) ? ((currEquipIndex < currEquipStartIndex + onePageShowCount - 2) ? currEquipStartIndex : (currEquipIndex - onePageShowCount + 2)) : (currEquipIndex - 1));
		// Clamps the start to 0..maxListCount - 8, so lists shorter than 8 always start at 0.
		currEquipStartIndex = ((currEquipStartIndex > maxListCount - onePageShowCount) ? (maxListCount - onePageShowCount) : currEquipStartIndex);
		currEquipStartIndex = ((currEquipStartIndex < 0) ? 0 : currEquipStartIndex);
		// Arrows show only when rows exist above or below the page.
		uiCache.listImage[14].enabled = (currEquipStartIndex > 0);
		uiCache.listImage[15].enabled = (currEquipStartIndex < maxListCount - onePageShowCount);
	}

	private void SelectList(int index)
	{
		int num = showEquipList ? currEquipIndex : currSlotIndex;
		int num2 = num;
		num = index;
		// Clamps into 0..maxListCount - 1; an empty list yields -1 and the call returns with
		// nothing changed.
		num = ((num < 0) ? 0 : ((num < maxListCount) ? num : (maxListCount - 1)));
		if (num == num2 || num < 0)
		{
			return;
		}
		AudioUtil.PlayClick();
		if (showEquipList)
		{
			currEquipIndex = num;
		}
		else
		{
			currSlotIndex = num;
		}
		// If the page did not scroll, only the old and new rows are re-skinned, at row = list
		// index - page start; otherwise the whole page is redrawn. The page start is 0 in slot
		// mode.
		int num3 = showEquipList ? currEquipStartIndex : 0;
		if (showEquipList)
		{
			CpuStartIndex();
		}
		int num4 = showEquipList ? currEquipStartIndex : 0;
		if (num3 == num4)
		{
			UICache uICache = listEquCache[num2 - num3];
			uICache.listImage[3].sprite = UIUtil.GetListItemBg(false);
			uICache.listImage[3].SetNativeSize();
			uICache.listImage[5].sprite = UIUtil.GetEquipEnhanceLevelBg(0);
			UICache uICache2 = listEquCache[num - num4];
			uICache2.listImage[3].sprite = UIUtil.GetListItemBg(true);
			uICache2.listImage[3].SetNativeSize();
			uICache2.listImage[5].sprite = UIUtil.GetEquipEnhanceLevelBg(1);
		}
		else if (showEquipList)
		{
			FlushEquipList();
		}
	}

	private void SelectList(bool addIndex)
	{
		int num = showEquipList ? currEquipIndex : currSlotIndex;
		// true moves down the list.
		num += (addIndex ? 1 : (-1));
		SelectList(num);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		if (!eventData.dragging && pUI.fadeState == FadeState.None)
		{
			GameObject gameObject = eventData.pointerEnter;
			if (gameObject == null)
			{
				return;
			}
			// A clicked row maps to a list index by adding the page start; clicking the already
			// selected row confirms it as Space does.
			int num = listEquCache.FindIndex((UICache x) => x.gameObject == gameObject);
			if (num != -1)
			{
				int num2 = showEquipList ? currEquipIndex : currSlotIndex;
				num += (showEquipList ? currEquipStartIndex : 0);
				if (num2 == num)
				{
					WormEquip();
				}
				else
				{
					SelectList(num);
				}
				FlushAttrChange();
				pUI.FlushAttrShow(!showEquipList);
				FlushTips();
			}
			// The ten tab images (five backgrounds, then five icons) reduce to a strip position 0
			// to 4 via % 5. In list mode that is offset from the centre tab: position 0 with tab 1
			// gives -1, wrapped to maxTabCount - 1. Outside list mode SelectTab ignores the click.
			int num3 = uiCache.listImage.GetRange(2, 10).FindIndex((Image x) => x.gameObject == gameObject);
			if (num3 != -1)
			{
				num3 %= 5;
				if (showEquipList)
				{
					int num4 = currEquipTabIndex;
					num3 = num3 - 2 + num4;
					if (num3 < 0)
					{
						num3 = maxTabCount + num3;
					}
				}
				SelectTab(num3);
			}
			else if (gameObject == pUI.GetUICache().listGameObject[5])
			{
				HandleInput(KeyCode.Space);
			}
			// Bottom bar buttons reuse the keyboard handling, including its visibility and fade
			// checks.
			if (gameObject == pUI.bottom_btn.listGameObject[5])
			{
				HandleInput(KeyCode.Escape);
				return;
			}
			if (gameObject == pUI.bottom_btn.listGameObject[6])
			{
				HandleInput(KeyCode.Q);
				return;
			}
			if (gameObject == pUI.bottom_btn.listGameObject[3])
			{
				HandleInput(KeyCode.C);
				return;
			}
			if (gameObject == pUI.bottom_btn.listGameObject[4])
			{
				HandleInput(KeyCode.Tab);
			}
			else if (gameObject == pUI.bottom_btn.listGameObject[7])
			{
				HandleInput(KeyCode.E);
			}
			else if (gameObject == pUI.bottom_btn.listGameObject[1])
			{
				HandleInput(KeyCode.E);
			}
		}
	}

	public override void HandleInput(KeyCode code)
	{
		// Input is ignored while any fade runs, so mode changes cannot overlap.
		if (!isShow || pUI.fadeState != FadeState.None)
		{
			return;
		}
		switch (code)
		{
		case KeyCode.Escape:
			AudioUtil.PlayClick();
			if (showEquipList)
			{
				showEquipList = false;
				pUI.fadeState = FadeState.Equip2Slot;
			}
			break;
		case KeyCode.Q:
			SelectTab(addIndex: false);
			break;
		case KeyCode.E:
			SelectTab(addIndex: true);
			break;
		case KeyCode.UpArrow:
		case KeyCode.DownArrow:
		{
			// A press steps once now, and Tick starts repeating after 0.5 s if the key stays held.
			putDownUpDelta = 0.5f;
			putDownUpState = ((code == KeyCode.UpArrow) ? 1 : (-1));
			int num = showEquipList ? currEquipIndex : currSlotIndex;
			SelectList(code == KeyCode.DownArrow);
			int num2 = showEquipList ? currEquipIndex : currSlotIndex;
			if (num != num2)
			{
				FlushAttrChange();
				pUI.FlushAttrShow(!showEquipList);
				FlushTips();
			}
			break;
		}
		case KeyCode.Space:
			WormEquip();
			break;
		case KeyCode.Tab:
			OnBtnSort();
			break;
		case KeyCode.C:
			OnBtnMark();
			break;
		}
	}

	public override void HandleRelease(KeyCode code)
	{
		switch (code)
		{
		case KeyCode.UpArrow:
			// A release moves the held state one step toward 0, and only if it points in the
			// released key's direction.
			putDownUpState = ((putDownUpState > 0) ? (putDownUpState - 1) : putDownUpState);
			break;
		case KeyCode.DownArrow:
			putDownUpState = ((putDownUpState < 0) ? (putDownUpState + 1) : putDownUpState);
			break;
		}
	}

	private void WormEquip()
	{
		// In list mode, confirming equips the highlighted item into the selected slot, or just
		// leaves an empty list, then slides back to the slot list.
		if (showEquipList)
		{
			if (listEquip.Count > currEquipIndex)
			{
				AudioUtil.PlayEquip();
				SingletonDataPool<DplPlayer>.Instance.WormEquip(currSlotIndex, listEquip[currEquipIndex].id);
			}
			else
			{
				AudioUtil.PlayClick();
			}
			showEquipList = false;
			pUI.fadeState = FadeState.Equip2Slot;
			return;
		}
		AudioUtil.PlayClick();
		DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
		int[] arrEquiped = instance.arrEquiped;
		// From the slot list, the candidate list opens only if some item fits. It starts on the
		// tab matching the equipped item's sub_type, or tab 0 for an empty slot.
		if (instance.HasCanPutSlotEquip(currSlotIndex, arrEquiped[currSlotIndex]))
		{
			Equipment equipment = instance.GetSackItem(arrEquiped[currSlotIndex]) as Equipment;
			showEquipList = true;
			currEquipIndex = 0;
			currEquipTabIndex = ((equipment != null) ? equipment.cfgequip.sub_type : 0);
			pUI.fadeState = FadeState.Slot2Equip;
		}
		else
		{
			SysInfoUI.OpenWith(T.t("no_equip_can_put_slot"));
		}
	}

	private void OnBtnMark()
	{
		// Toggling the mark re-sorts at once, since marked items sort ahead of unmarked ones.
		if (showEquipList && listEquip.Count != 0)
		{
			AudioUtil.PlayClick();
			Equipment equipment = listEquip[currEquipIndex];
			equipment.mark = !equipment.mark;
			SortEquip();
			FlushEquipList();
			FlushTips();
		}
	}

	private void OnBtnSort()
	{
		// Sorting needs at least two items, and the callback re-sorts only when a direction flag
		// actually changed.
		if (showEquipList && listEquip.Count >= 2)
		{
			AudioUtil.PlayClick();
			EquipSortUI.Open(delegate(int a, int b)
			{
				if (sortA != a || sortB != b)
				{
					sortA = a;
					sortB = b;
					SortEquip();
					FlushEquipList();
					FlushTips();
				}
			}, sortA, sortB);
		}
	}

	private void SortEquip()
	{
		DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
		// Items equipped in any slot come first, then marked items, then quality, level and
		// enhancement level, each descending when its flag is 0. With both flags 0, two unmarked,
		// unequipped items of quality 3 and 2 put quality 3 first, and equal qualities fall back
		// to the higher level.
		listEquip.Sort(delegate(Equipment a, Equipment b)
		{
			bool aEquiped = dpl.IsEquiped(a.id);
			bool bEquiped = dpl.IsEquiped(b.id);
			if (aEquiped != bEquiped)
			{
				return (!aEquiped) ? 1 : (-1);
			}
			if (a.mark != b.mark)
			{
				return (!a.mark) ? 1 : (-1);
			}
			if (a.quality != b.quality)
			{
				return (sortA != 0) ? (a.quality - b.quality) : (b.quality - a.quality);
			}
			if (a.level != b.level)
			{
				return (sortB != 0) ? (a.level - b.level) : (b.level - a.level);
			}
			return (sortB != 0) ? (a.enhancementLevel - b.enhancementLevel) : (b.enhancementLevel - a.enhancementLevel);
		});
	}

	private void FlushTips()
	{
		Equipment equipment;
		if (showEquipList)
		{
			equipment = ((currEquipIndex < listEquip.Count) ? listEquip[currEquipIndex] : null);
		}
		else
		{
			// In slot mode, an out-of-range currSlotIndex is clamped into the slot array, and the
			// field itself is changed.
			if (currSlotIndex < 0 || currSlotIndex >= SingletonDataPool<DplPlayer>.Instance.arrEquiped.Length)
			{
				if (currSlotIndex < 0)
				{
					currSlotIndex = 0;
				}
				else
				{
					currSlotIndex = SingletonDataPool<DplPlayer>.Instance.arrEquiped.Length - 1;
				}
			}
			DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
			int[] arrEquiped = instance.arrEquiped;
			equipment = (instance.GetSackItem(arrEquiped[currSlotIndex]) as Equipment);
		}
		// The tooltip opens at tipsPos when there is an item; otherwise any open tooltip is
		// closed.
		if (equipment != null)
		{
			ItemTipsUI.ShowItem(equipment, tipsPos, false, true);
			pUI.FlushKeyTips();
		}
		else
		{
			UIManager.Instance.CloseScene<ItemTipsUI>();
		}
	}
}
