/*
 * Shows the player's roguelike ability icons in a row that overflows into a second container, and
 * animates the surrounding layout between open and closed arrangements. On load the icon template
 * is normalized and icons are filled; each Tick runs FlushMainSceneUISize, which, while
 * abilityCloseAnim or abilityOpenAnim is set, moves and resizes six layout transforms toward
 * closed or open targets and then refills icons. Reappearing sets abilityCloseAnim, so the layout
 * moves to its closed arrangement. Icons come from DplPlayer.listPlayerAbility through
 * FlushRogueBuff, which reuses existing children and instantiates the template when too few exist.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class RogueLikeBuffTab : BaseSubUI
{
	public override string PrefabPath
	{
		get
		{
			return "ui/panel/roguelike/rogue_like_buff_tab.prefab";
		}
	}

	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();
		this.InitAbilityIcon();
		this.FlushAllRogueAbility();
	}

	public override void OnReappear()
	{
		base.OnReappear();
		this.abilityCloseAnim = true;
		this.FlushAllRogueAbility();
	}

	public override void Tick(float delta)
	{
		base.Tick(delta);
		this.FlushMainSceneUISize();
	}

	/// <summary>
	/// Resizes around the pivot. For example, width 100 to 150 with pivot x 0.5 gives delta 50, so
	/// offsetMin.x drops by 25 and offsetMax.x rises by 25; with pivot x 0 all 50 goes to the right
	/// edge.
	/// </summary>
	public void SetRectTransformSize(RectTransform trans, Vector2 newSize)
	{
		Vector2 rect = trans.rect.size;
		Vector2 deltaSize = newSize - rect;
		Vector2 pivot = trans.pivot;
		trans.offsetMin -= new Vector2(deltaSize.x * pivot.x, deltaSize.y * pivot.y);
		trans.offsetMax += new Vector2(deltaSize.x * (1f - pivot.x), deltaSize.y * (1f - pivot.y));
	}

	private void InitAbilityIcon()
	{
		uiCache.listGameObject[0].GetComponent<RectTransform>().localScale = Vector3.one;
		uiCache.listGameObject[0].GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		// The template is fixed at 50 by 50 centred; FlushRogueBuff uses its width for overflow
		// checks.
		uiCache.listGameObject[0].GetComponent<RectTransform>().sizeDelta = new Vector2(50f, 50f);
		uiCache.listGameObject[0].GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
		uiCache.listGameObject[0].GetComponent<UICache>().listImage[1].enabled = false;
	}

	private void FlushMainSceneUISize()
	{
		// Does nothing while neither animation flag is set, so icons are refreshed per tick only
		// during an animation.
		if (!this.abilityCloseAnim && !this.abilityOpenAnim)
		{
			return;
		}
		// If both flags are set, the close step runs first and the open step then runs in the same
		// tick.
		if (this.abilityCloseAnim)
		{
			Vector2 origin = uiCache.listTransform[4].anchoredPosition;
			// When anim is false every target is applied at once; otherwise each tick covers 10%
			// of the remaining gap, so a gap of 100 becomes 90, then 81.
			uiCache.listTransform[4].anchoredPosition = (this.anim ? Vector2.Lerp(origin, this.mainSceneAbilitySize + this.offset / 2f * Vector2.right, 0.1f) : (this.mainSceneAbilitySize + this.offset / 2f * Vector2.right));
			uiCache.listTransform[1].anchoredPosition = new Vector2(110f, 0f);
			Vector2 origin2 = uiCache.listTransform[0].anchoredPosition;
			uiCache.listTransform[0].anchoredPosition = (this.anim ? Vector2.Lerp(origin2, -this.mainSceneAbilitySize - this.offset * Vector2.right, 0.1f) : (-this.mainSceneAbilitySize - this.offset * Vector2.right));
			// The closed size is abilityInitSize minus mainSceneAbilitySize, that is 200 by 46.
			this.SetRectTransformSize(uiCache.listTransform[0], this.anim ? Vector2.Lerp(uiCache.listTransform[0].rect.size, this.abilityInitSize - this.mainSceneAbilitySize, 0.1f) : (this.abilityInitSize - this.mainSceneAbilitySize));
			uiCache.listTransform[3].anchoredPosition = new Vector2(-100f, 0f);
			Vector2 origin3 = uiCache.listTransform[5].anchoredPosition;
			uiCache.listTransform[5].anchoredPosition = (this.anim ? Vector2.Lerp(origin3, -this.mainSceneAbilitySize - this.offset / 2f * Vector2.right, 0.1f) : (-this.mainSceneAbilitySize - this.offset / 2f * Vector2.right));
			Vector2 origin4 = uiCache.listTransform[2].anchoredPosition;
			uiCache.listTransform[2].anchoredPosition = (this.anim ? Vector2.Lerp(origin4, this.mainSceneAbilitySize + this.offset * Vector2.right, 0.1f) : (this.mainSceneAbilitySize + this.offset * Vector2.right));
			this.SetRectTransformSize(uiCache.listTransform[2], this.anim ? Vector2.Lerp(uiCache.listTransform[2].rect.size, this.abilityInitSize - this.mainSceneAbilitySize, 0.1f) : (this.abilityInitSize - this.mainSceneAbilitySize));
			// With the defaults the closed x target is 550 + 42.5 = 592.5; closing ends within
			// 0.02 of it.
			if (Mathf.Abs(uiCache.listTransform[4].anchoredPosition.x - this.mainSceneAbilitySize.x - this.offset / 2f) <= 0.02f)
			{
				this.abilityCloseAnim = false;
			}
		}
		if (this.abilityOpenAnim)
		{
			Vector2 origin5 = uiCache.listTransform[4].anchoredPosition;
			uiCache.listTransform[4].anchoredPosition = (this.anim ? Vector2.Lerp(origin5, Vector2.zero, 0.1f) : Vector2.zero);
			uiCache.listTransform[1].anchoredPosition = new Vector2(130f, 0f);
			Vector2 origin6 = uiCache.listTransform[0].anchoredPosition;
			uiCache.listTransform[0].anchoredPosition = (this.anim ? Vector2.Lerp(origin6, Vector2.zero, 0.1f) : Vector2.zero);
			this.SetRectTransformSize(uiCache.listTransform[0], this.anim ? Vector2.Lerp(uiCache.listTransform[0].rect.size, this.abilityInitSize, 0.1f) : this.abilityInitSize);
			Vector2 origin7 = uiCache.listTransform[5].anchoredPosition;
			uiCache.listTransform[5].anchoredPosition = (this.anim ? Vector2.Lerp(origin7, Vector2.zero, 0.1f) : Vector2.zero);
			uiCache.listTransform[3].anchoredPosition = new Vector2(-130f, 0f);
			Vector2 origin8 = uiCache.listTransform[2].anchoredPosition;
			uiCache.listTransform[2].anchoredPosition = (this.anim ? Vector2.Lerp(origin8, Vector2.zero, 0.1f) : Vector2.zero);
			this.SetRectTransformSize(uiCache.listTransform[2], this.anim ? Vector2.Lerp(uiCache.listTransform[2].rect.size, this.abilityInitSize, 0.1f) : this.abilityInitSize);
			// Opening ends once this transform's x is at or below 0.02.
			if (uiCache.listTransform[4].anchoredPosition.x <= 0.02f)
			{
				this.abilityOpenAnim = false;
			}
		}
		this.FlushAllRogueAbility();
	}

	private void FlushRogueBuff(List<int> data, Transform parent, Transform zipParent)
	{
		int index = 0;
		Transform parent2 = parent;
		float offset = 0f;
		int splitIndex = 0;
		bool isAfterZip = false;
		int curIndex = 0;
		for (int i = 0; i < data.Count; i++)
		{
			Cfgroguelike_pool cfg = Cfgroguelike_pool.Get(data[i]);
			// Entries without config, or whose child id is also in the list, get no icon.
			if (cfg != null && (cfg.child == 0 || !data.Contains(cfg.child)))
			{
				// Once the next icon would push the row past the parent's width, this and all
				// later icons go to zipParent. With a 300 wide parent, spacing 10 and 50 wide
				// icons, offset reaches 240 after four icons (240 + 60 is not over 300), so the
				// fifth fits and the sixth overflows.
				if (!isAfterZip && offset + parent.GetComponent<HorizontalLayoutGroup>().spacing + uiCache.listGameObject[0].GetComponent<RectTransform>().rect.width > parent.GetComponent<RectTransform>().rect.width)
				{
					isAfterZip = true;
					if (splitIndex == 0)
					{
						splitIndex = index;
					}
				}
				parent2 = (isAfterZip ? zipParent : parent);
				// Icons in zipParent are numbered from the first overflowing index, so they start
				// at child 0.
				curIndex = (isAfterZip ? (index - splitIndex) : index);
				GameObject ui;
				if (parent2.childCount > curIndex)
				{
					ui = parent2.GetChild(curIndex).gameObject;
					ui.SetActive(true);
				}
				else
				{
					ui = UnityEngine.Object.Instantiate<GameObject>(uiCache.listGameObject[0], parent2);
				}
				offset += (isAfterZip ? 0f : parent.GetComponent<HorizontalLayoutGroup>().spacing) + ui.GetComponent<RectTransform>().rect.width;
				this.SetAbility(ui, cfg);
				index++;
			}
		}
		// Hides leftover children in both containers beyond those used in this pass.
		for (int j = isAfterZip ? splitIndex : index; j < parent.childCount; j++)
		{
			parent.GetChild(j).gameObject.SetActive(false);
		}
		for (int k = index - (isAfterZip ? splitIndex : index); k < zipParent.childCount; k++)
		{
			zipParent.GetChild(k).gameObject.SetActive(false);
		}
	}

	private void SetAbility(GameObject ui, Cfgroguelike_pool cfg)
	{
		ui.GetComponent<UICache>().listImage[0].sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
	}

	private void FlushPlayerRogueAbility()
	{
		this.FlushRogueBuff(SingletonDataPool<DplPlayer>.Instance.listPlayerAbility, uiCache.listTransform[0], uiCache.listTransform[1]);
	}

	public void FlushAllRogueAbility()
	{
		this.FlushPlayerRogueAbility();
	}

	private bool open;

	private bool anim;

	/// <summary>
	/// Horizontal shift applied by the close animation.
	/// </summary>
	private Vector2 mainSceneAbilitySize = new Vector2(550f, 0f);

	private Vector2 abilityInitSize = new Vector2(750f, 46f);

	/// <summary>
	/// Extra horizontal distance added to closed targets, halved for some transforms.
	/// </summary>
	private float offset = 85f;

	public bool abilityCloseAnim;

	public bool abilityOpenAnim;
}
