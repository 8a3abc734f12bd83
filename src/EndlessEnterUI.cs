/*
 * Lets the player pick one of two endless modes, shown as cards, and passes the chosen index to
 * EndlessSelectUI. OnUIResLoaded stores the cards' resting positions and wires the buttons, then
 * calls OnReappear. OnReappear refreshes the record texts, decides whether the second mode is
 * locked and starts the open fade. The fade drops both cards into place from 1000 units above, and
 * only after it ends does Tick pulse the highlight frame that OnBtnSelect moves between the cards.
 * Keyboard, pointer and button input all go through OnBtnSelect and OnBtnEnter.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndlessEnterUI : UIScene
{
	/// <summary>
	/// -1 means nothing is chosen yet, and OnBtnSelect turns it into 0, so after the first select
	/// the only values are 0 and 1.
	/// </summary>
	int currIndex = -1;
	Transform rtCard1;
	Transform rtCard2;
	Vector3 card1OldPos;
	Vector3 card2OldPos;
	float fadeDelta = 0;
	Color colSelect = Color.white;
	float alphaDelta = 0;
	bool endless2Locked;

	#region  base
	public override string PrefabPath { get { return "ui/panel/endless/endless_enter_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.FLOAT; } }
	public override bool InterruptEvent { get { return true; } }
	public override bool isFullScreen { get { return true; } }
	public override bool DestroyWhenClose { get { return false; } }
	public override bool PauseGame { get { return true; } }

	protected override void OnUIResLoaded()
	{
		rtCard1 = uiCache.listTransform[0];
		rtCard2 = uiCache.listTransform[1];
		// Resting positions must be captured before the first InitFade shifts the cards, because
		// every fade frame is an offset from them.
		card1OldPos = rtCard1.localPosition;
		card2OldPos = rtCard2.localPosition;
		uiCache.listButton[0].onClick.AddListener(OnBtnSelect);
		uiCache.listButton[1].onClick.AddListener(OnBtnEnter);
		uiCache.listButton[2].onClick.AddListener(Close);

		OnReappear();
	}

	protected override void OnReappear()
	{
		uiCache.listText[4].text = string.Format(T.t("endless_max"), SingletonDataPool<DplPlayer>.Instance.maxEndlessLayer);
		// An unlock event id of 0 disables the lock; otherwise the second mode stays locked until
		// the player's event list contains that id.
		endless2Locked = Cfgglobal.ENDLESS2_UNLOCK_EVENT != 0 && !SingletonDataPool<DplPlayer>.Instance.listEvent.Contains(Cfgglobal.ENDLESS2_UNLOCK_EVENT);
		// When locked, the lock image is shown and listText[9] holds the unlock hint that
		// OnBtnEnter later displays; when unlocked it shows the second mode's best layer instead.
		if (endless2Locked) {
			uiCache.listImage[4].enabled = true;
			var evtCfg = Cfgevent.Get(Cfgglobal.ENDLESS2_UNLOCK_EVENT);
			uiCache.listText[9].text = string.Format(T.t("endless2_unlock_evt"), T.t(evtCfg.name));
		} else {
			uiCache.listImage[4].enabled = false;
			uiCache.listText[9].text = string.Format(T.t("endless_max"), SingletonDataPool<DplPlayer>.Instance.maxEndless2Layer);
		}

		TimerUtil.SetTimeOut(0.01f, InitController);
		fadeDelta = 1;
		fadeState = FadeState.Open;
		// Resetting to -1 makes the following OnBtnSelect land on card 0, so every reopen starts
		// on the first card.
		currIndex = -1;
		OnBtnSelect();
	}

	protected override void InitFade(FadeState state)
	{
		uiCache.listImage[3].enabled = false;
		rtCard1.localPosition = card1OldPos + Vector3.up * 1000;
		rtCard2.localPosition = card2OldPos + Vector3.up * 1000;
	}

	protected override bool DoFade(FadeState state, float delta)
	{
		// fadeDelta starts at 1 and drops by 4 per second, so the drop lasts about 0.25 s; after
		// 0.1 s it is 0.6 and each card sits 600 units above its resting spot.
		fadeDelta -= delta * 4;
		fadeDelta = fadeDelta < 0 ? 0 : fadeDelta;

		rtCard1.localPosition = card1OldPos + Vector3.up * fadeDelta * 1000;
		rtCard2.localPosition = card2OldPos + Vector3.up * fadeDelta * 1000;

		// The highlight stays hidden during the drop and is re-enabled only once both cards are in
		// place.
		if (fadeDelta <= 0) {
			uiCache.listImage[3].enabled = true;
			return true;
		}
		return false;
	}

	public override void InitLanguage()
	{
		uiCache.listText[0].text = T.t("endless_title");
		uiCache.listText[1].text = T.t("endless_card_name");
		uiCache.listText[3].text = T.t("endless_start");
		uiCache.listText[10].text = T.t("close");
		uiCache.listText[5].text = T.t("endless_time");
		uiCache.listText[6].text = T.t("endless_exp");
		uiCache.listText[7].text = T.t("endless_elite");
		uiCache.listText[2].text = T.t("choose");
		uiCache.listText[8].text = T.t("endless_card_name2");
		uiCache.listText[11].text = T.t("endless_boss");
	}
	#endregion

	#region Controller
	void InitController()
	{
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "select", uiCache.listImage[0], "l_r", new string[] { "gp_dpad_left", "gp_dpad_right" });
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "enter", uiCache.listImage[1], "space", new string[] { "gp_buttonSouth" });
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "close", uiCache.listImage[2], "kb_esc", new string[] { "gp_buttonEast" });
	}
	#endregion

	#region opereater
	protected override void OnClose()
	{
	}

	protected override void Tick(float delta)
	{
		// Pulsing waits until the fade is over so the highlight does not flash while the cards
		// move.
		if (fadeState != FadeState.None) { return; }
		alphaDelta += delta * 4;
		// Alpha follows sin(alphaDelta)·0.5+0.5, cycling between 0 and 1 about every 1.57 s
		// (2π/4); at alphaDelta 0 it is 0.5.
		colSelect.a = Mathf.Sin(alphaDelta) * 0.5f + 0.5f;
		uiCache.listImage[3].color = colSelect;
	}

	protected override void HandlePress(KeyCode code)
	{
		if (code == KeyCode.Escape) {
			Close();
			AudioUtil.PlayClick();
		} else if (code == KeyCode.Space) {
			OnBtnEnter();
		} else if (code == KeyCode.LeftArrow || code == KeyCode.RightArrow) {
			OnBtnSelect();
		}
	}

	protected override void OnPointerDown(PointerEventData eventData)
	{
		var go = eventData.pointerEnter;
		// A press switches only when it lands on the card that is not already chosen; with two
		// cards, the toggle then lands on the pressed one.
		if (currIndex != 0 && go == uiCache.listTransform[0].gameObject) {
			OnBtnSelect();
		} else if (currIndex != 1 && go == uiCache.listTransform[1].gameObject) {
			OnBtnSelect();
		}
	}
	#endregion

	void OnBtnSelect()
	{
		AudioUtil.PlayClick();
		alphaDelta = 0;
		// Toggles between 0 and 1; from -1 it goes to 0.
		currIndex = currIndex == 0 ? 1 : 0;
		// The highlight is reparented under the chosen card, centred on it and restarted from
		// transparent, so the pulse begins fresh on each switch.
		uiCache.listImage[3].transform.SetParent(uiCache.listTransform[currIndex]);
		uiCache.listImage[3].transform.localPosition = Vector3.zero;
		colSelect.a = 0;
		uiCache.listImage[3].color = colSelect;
	}
	void OnBtnEnter()
	{
		AudioUtil.PlayClick();
		// A locked second mode shows the hint built in OnReappear instead of opening the layer
		// list.
		if (currIndex == 1 && endless2Locked) {
			SysInfoUI.OpenWith(uiCache.listText[9].text);
			return;
		}
		EndlessSelectUI.OpenWith(currIndex);
	}
}
