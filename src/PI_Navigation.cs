/*
 * Runs the vertical navigation menu of PlayerInfoUI: a column of tabs that slide in and out, with
 * one highlighted tab moved by the arrow keys and launched by Space or a click. OnUIResLoaded
 * hides the last entry, counts the remaining active tabs into maxIndex, loads icons and highlights
 * tab 0. CallFunc either switches PlayerInfoUI to another sub-panel through its fadeState or opens
 * another scene.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal class PI_Navigation : BaseSubUI
{
	/// <summary>
	/// Slide progress: at 1 or more the rows are fully off screen, and by -1.5 all are in place.
	/// </summary>
	private float fadeDelta;

	private Sprite spTabNormal;

	private Sprite spTabSelect;

	private VerticalLayoutGroup vlg;

	/// <summary>
	/// Highest index ShowTab accepts: the number of active tabs minus one.
	/// </summary>
	private int maxIndex;

	/// <summary>
	/// -1 until the first tab is shown, which also mutes the click sound for that first highlight.
	/// </summary>
	private int currIndex = -1;

	public override string PrefabPath => "ui/panel/player_info/pi_navigation.prefab";

	protected override void OnUIResLoaded()
	{
		spTabNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/tab_1.png");
		spTabSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/tab_2.png");
		vlg = uiCache.listTransform[0].GetComponent<VerticalLayoutGroup>();
		// The back-to-login entry starts hidden, so it is neither counted nor reachable with the
		// arrow keys.
		uiCache.listGameObject[8].SetActive(value: false);
		foreach (GameObject item in uiCache.listGameObject)
		{
			if (item.activeSelf)
			{
				maxIndex++;
			}
		}
		maxIndex--;
		for (int i = 0; i < uiCache.listGameObject.Count; i++)
		{
			InitIcon(uiCache.listGameObject[i].GetComponent<UICache>(), i);
			SelectTab(select: false, i);
		}
		ShowTab(0);
		OnReappear();
	}

	private void InitIcon(UICache cache, int index)
	{
		cache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/player_info/navigation_icon_{index}_1.png");
		cache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/player_info/navigation_icon_{index}_2.png");
	}

	public override void InitLanguage()
	{
		SetTabName(uiCache.listGameObject[0].GetComponent<UICache>(), T.t("equip"));
		SetTabName(uiCache.listGameObject[1].GetComponent<UICache>(), T.t("bag"));
		SetTabName(uiCache.listGameObject[2].GetComponent<UICache>(), T.t("halidom"));
		SetTabName(uiCache.listGameObject[3].GetComponent<UICache>(), T.t("talent"));
		SetTabName(uiCache.listGameObject[4].GetComponent<UICache>(), T.t("set"));
		SetTabName(uiCache.listGameObject[5].GetComponent<UICache>(), T.t("bt_cards"));
		SetTabName(uiCache.listGameObject[6].GetComponent<UICache>(), T.t("story"));
		SetTabName(uiCache.listGameObject[7].GetComponent<UICache>(), T.t("setting"));
		SetTabName(uiCache.listGameObject[8].GetComponent<UICache>(), T.t("back_login"));
	}

	private void SetTabName(UICache cache, string name)
	{
		cache.listText[0].text = (cache.listText[1].text = name);
	}

	public override void InitFade(FadeState state)
	{
		// Opening states start fully out at 1 and slide in, while other states start at 0 and
		// slide out; calling DoFade with zero delta places the rows at once.
		if (state == FadeState.Open || state == FadeState.ShowNavigation)
		{
			fadeDelta = 1f;
		}
		else
		{
			fadeDelta = 0f;
		}
		DoFade(state, 0f);
	}

	public override bool DoFade(FadeState state, float delta)
	{
		if (state == FadeState.Open || state == FadeState.ShowNavigation)
		{
			// Speed scales with the row count: with maxIndex 7 it is 10 per second, so sliding
			// from 1 to -1.5 takes 0.25 s.
			fadeDelta -= delta * (float)(maxIndex + 3);
		}
		else
		{
			fadeDelta += delta * (float)(maxIndex + 3);
		}
		for (int i = 0; i < maxIndex + 1; i++)
		{
			Vector3 localPosition = uiCache.listGameObject[i].transform.localPosition;
			// Each lower row adds 0.2, so lower rows arrive later; at fadeDelta -1.5, row 7 gets
			// -1.5 + 1.4 = -0.1, clamped to 0.
			localPosition.x = 500f * Mathf.Clamp01(fadeDelta + (float)i * 0.2f);
			uiCache.listGameObject[i].transform.localPosition = localPosition;
		}
		if (state == FadeState.Open || state == FadeState.ShowNavigation)
		{
			if (fadeDelta <= -1.5f)
			{
				// The layout group is disabled once the rows are in place, so after that only this
				// code positions them.
				vlg.enabled = false;
				return true;
			}
			return false;
		}
		return fadeDelta >= 1f;
	}

	/// <summary>
	/// Runs the highlighted tab's function without the click sound that Space plays.
	/// </summary>
	public void quickEnter()
	{
		CallFunc(currIndex);
	}

	public override void HandleInput(KeyCode code)
	{
		switch (code)
		{
		case KeyCode.UpArrow:
			ShowTab(currIndex - 1);
			break;
		case KeyCode.DownArrow:
			ShowTab(currIndex + 1);
			break;
		case KeyCode.Space:
			AudioUtil.PlayClick();
			CallFunc(currIndex);
			break;
		}
	}

	private void CallFunc(int index)
	{
		switch (index)
		{
		case 0:
			(rootScene as PlayerInfoUI).fadeState = FadeState.ShowEquip;
			break;
		case 1:
			(rootScene as PlayerInfoUI).fadeState = FadeState.ShowBag;
			break;
		case 2:
			UIManager.Instance.FindOrOpenScene<SacredUI>();
			break;
		case 3:
			UIManager.Instance.FindOrOpenScene<TalentUI>();
			// Opening talents also closes PlayerInfoUI.
			UIManager.Instance.CloseScene<PlayerInfoUI>();
			break;
		case 4:
			UIManager.Instance.FindOrOpenScene<TalentSetUI>();
			break;
		case 5:
			BlackTreeCardsUI.Open();
			break;
		case 6:
			UIManager.Instance.FindOrOpenScene<ThemeUI>();
			break;
		case 7:
			UIManager.Instance.CloseScene<PlayerInfoUI>();
			UIManager.Instance.FindOrOpenScene<SettingUI>();
			break;
		case 8:
			ExitToLogin();
			break;
		}
	}

	private void SelectTab(bool select, int index = -1)
	{
		// -1 stands for the current tab.
		if (index == -1)
		{
			index = currIndex;
		}
		UICache component = uiCache.listGameObject[index].GetComponent<UICache>();
		component.listGameObject[0].SetActive(!select);
		component.listGameObject[1].SetActive(select);
		component.listImage[0].sprite = (select ? spTabSelect : spTabNormal);
		component.listImage[0].SetNativeSize();
	}

	private void ShowTab(int index)
	{
		if (currIndex != index && index >= 0 && index <= maxIndex)
		{
			if (currIndex != -1)
			{
				AudioUtil.PlayClick();
			}
			// An inactive target is skipped by moving one more step in the direction of travel.
			if (!uiCache.listGameObject[index].activeSelf)
			{
				if (currIndex > index)
				{
					index--;
				}
				else if (currIndex < index)
				{
					index++;
				}
			}
			if (currIndex >= 0)
			{
				SelectTab(select: false);
			}
			currIndex = index;
			SelectTab(select: true);
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		GameObject curGo = eventData.pointerEnter;
		// A click outside the tabs gives -1, which neither CallFunc nor ShowTab acts on; the
		// function runs before the highlight moves.
		int num = uiCache.listGameObject.IndexOf(curGo);
		CallFunc(num);
		ShowTab(num);
	}

	private void ExitToLogin()
	{
		YesNoUI.OpenWith(T.t("req_back_login"), T.t("yes"), T.t("no"), string.Empty, delegate(int b)
		{
			// Only answer 1 leaves: the panel closes, the game is saved and the state changes to
			// Login.
			if (b == 1)
			{
				UIManager.Instance.CloseScene<PlayerInfoUI>();
				GameMain.SaveGame(false);
				Singleton<StateManager>.Instance.Change(StateType.Login);
			}
		}, 0f, 1);
	}
}
