/*
 * Lets the player choose the starting layer of an endless mode, in steps of 10, from a five-row
 * list. OpenWith finds or opens the panel and calls Init. Init caps the choice at the best
 * recorded layer rounded down to a multiple of 10 and starts on selectLayer 0, the first-layer
 * entry. Arrow keys, the button and pointer clicks change selectLayer, recompute where the list
 * starts and redraw through ShowList; holding an arrow repeats the step via Tick. Confirming
 * closes the panel and enters the map for that type and layer.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndlessSelectUI : UIScene
{
	/// <summary>
	/// 0 or 1, the card index passed from EndlessEnterUI; 0 reads maxEndlessLayer, and any other
	/// value reads maxEndless2Layer.
	/// </summary>
	int endlessType = 0;
	int startLayer;
	/// <summary>
	/// 0 means the first-layer entry; any other value is a multiple of 10 from 10 to
	/// maxSelectLayer.
	/// </summary>
	int selectLayer;
	int maxSelectLayer;
	/// <summary>
	/// Row caches; ShowList puts startLayer at index 4, and each lower index shows a layer 10
	/// higher.
	/// </summary>
	UICache[] arrCache = new UICache[5];
	Sprite spNormal;
	Sprite spSelect;
    Sprite spLock;

	#region  base
	public static void OpenWith(int endlessType)
	{
		UIManager.Instance.FindOrOpenScene<EndlessSelectUI>(true).Init(endlessType);
	}

	public override string PrefabPath { get { return "ui/panel/endless/endless_select_ui.prefab"; } }
	public override SceneGroup Group { get { return SceneGroup.FLOAT; } }
	public override bool InterruptEvent { get { return true; } }
	public override bool isFullScreen { get { return false; } }
	public override bool DestroyWhenClose { get { return false; } }
	public override bool PauseGame { get { return true; } }

	protected override void OnUIResLoaded()
	{
		uiCache.listButton[0].onClick.AddListener(OnBtnEnter);
		uiCache.listButton[1].onClick.AddListener(OnBtnSelect);
		uiCache.listButton[2].onClick.AddListener(Close);
		spNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/endless/kuang03.png");
        spSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/endless/kuang02.png");
        spLock = ResCenter.Instance.Load<Sprite>("ui/atlas/endless/kuang01.png");
		for (int i = 0; i < 5; i++) {
			arrCache[i] = uiCache.listGameObject[i].GetComponent<UICache>();
		}
        OnReappear();
	}

	void Init(int endlessType)
	{
		this.endlessType = endlessType;
		putDownUpState = 0;
		var maxLayer = endlessType == 0 ? SingletonDataPool<DplPlayer>.Instance.maxEndlessLayer : SingletonDataPool<DplPlayer>.Instance.maxEndless2Layer;
		// Rounds down to a multiple of 10, so 37 becomes 30 and startLayer becomes max(30 - 10,
		// 10) = 20.
		maxSelectLayer = maxLayer / 10 * 10;
		startLayer = maxSelectLayer - 10;
		startLayer = startLayer < 10 ? 10 : startLayer;
		selectLayer = 0;
		ShowList();

		TimerUtil.SetTimeOut(0.01f, InitController);
		fadeState = FadeState.Open;		
	}

	protected override void InitFade(FadeState state)
	{
	}

	protected override bool DoFade(FadeState state, float delta)
	{
        // There is no fade animation, so opening completes at once.
        return true;
	}

	public override void InitLanguage()
	{
		uiCache.listText[0].text = T.t("yes");
		uiCache.listText[1].text = T.t("choose");
		uiCache.listText[2].text = T.t("close");
	}
	#endregion

	#region Controller
	void InitController()
	{
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "enter", uiCache.listImage[0], "space", new string[] { "gp_buttonSouth" });
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Dir", uiCache.listImage[1], "u_d", new string[] { "gp_dpad_up", "gp_dpad_down" });
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "close", uiCache.listImage[2], "kb_esc", new string[] { "gp_buttonEast" });
	}
	#endregion

	#region opereater
	/// <summary>
	/// Direction of the held arrow: 1 for up, -1 for down, 0 for none.
	/// </summary>
	int putDownUpState = 0;
	/// <summary>
	/// Time until the next repeat step: 0.5 s after the press, then 0.1 s between repeats.
	/// </summary>
	float putDownUpDelta = 0;

	protected override void Tick(float delta)
	{
		putDownUpDelta = putDownUpDelta > 0 ? putDownUpDelta - delta : putDownUpDelta;
		if (putDownUpState != 0 && putDownUpDelta <= 0) {
			putDownUpDelta = 0.1f;
			SelectList(putDownUpState > 0);
		}
	}

	protected override void OnClose()
	{
	}

	protected override void HandlePress(KeyCode code)
	{
		if (code == KeyCode.Space) {
			OnBtnEnter();
		} else if (code == KeyCode.Escape) {
			Close();
			AudioUtil.PlayClick();
		} else if (code == KeyCode.UpArrow || code == KeyCode.DownArrow) {
			putDownUpDelta = 0.5f;
			putDownUpState = code == KeyCode.UpArrow ? 1 : -1;
			SelectList(code == KeyCode.UpArrow);
		}
	}

	protected override void HandleRelease(KeyCode code)
	{
		if (code == KeyCode.UpArrow) {
			// Clears the direction only when the released arrow matches the one being held.
			putDownUpState = putDownUpState > 0 ? putDownUpState - 1 : putDownUpState;
		} else if (code == KeyCode.DownArrow) {
			putDownUpState = putDownUpState < 0 ? putDownUpState + 1 : putDownUpState;
		}
	}


	protected override void OnPointerUp(PointerEventData eventData)
	{
		var go = eventData.pointerEnter;
		for (int i = 0; i < 5; i++) {
			if (arrCache[4 - i].gameObject == go) {
				// Row arrCache[4 - i] shows startLayer + i·10, matching ShowList; any row above
				// the cap maps to 0, the first-layer entry.
				var layer = startLayer + i * 10;
				layer = layer > maxSelectLayer ? 0 : layer;
				if (layer == selectLayer) { break; }
				selectLayer = layer;
				// The list starts 20 below the choice, or 10 below the cap for the first-layer
				// entry, and never below 10; choosing 30 gives startLayer 10.
				startLayer = selectLayer == 0 ? maxSelectLayer - 10 : selectLayer - 20;
				startLayer = startLayer < 10 ? 10 : startLayer;
				ShowList();
				break;
			}
		}
	}
	#endregion

	void SelectList(bool up)
	{
		if (up) {
			// Up steps 10 → 20 → … → maxSelectLayer → 0 and stops there; from 0 it does nothing.
			if (selectLayer <= 0 || selectLayer > maxSelectLayer) { return; }
			selectLayer += 10;
			selectLayer = selectLayer > maxSelectLayer ? 0 : selectLayer;
		} else {
			// Down stops at 10; from 0 it wraps to maxSelectLayer.
			if (selectLayer != 0 && selectLayer <= 10) { return; }
			selectLayer = selectLayer == 0 ? maxSelectLayer : selectLayer - 10;
		}
		startLayer = selectLayer == 0 ? maxSelectLayer - 10 : selectLayer - 20;
		startLayer = startLayer < 10 ? 10 : startLayer;
		ShowList();
	}
	void ShowList()
	{
		var layer = startLayer;
		bool labelStart = false;
		for (int i = 4; i >= 0; i--) {
			// The first row past the cap becomes the first-layer entry and repeats the same layer
			// for the next row, so the rows after it show locked layers. With cap 30 and start 20,
			// the rows from index 4 read 21, 31, first layer, 41 locked, 51 locked.
			if (layer > maxSelectLayer && !labelStart) {
				labelStart = true;
				arrCache[i].listText[0].text = T.t("first_endless_layer");
				arrCache[i].listImage[0].sprite = selectLayer == 0 ? spSelect : spNormal;
				arrCache[i].listTransform[0].localScale = Vector3.zero;
				layer -= 10;
			} else {
				arrCache[i].listText[0].text = string.Format(T.t("endless_layer"), layer + 1);
				arrCache[i].listImage[0].sprite = layer > maxSelectLayer ? spLock : (layer == selectLayer ? spSelect : spNormal);
				// listTransform[0] is shown only on rows above the cap.
				arrCache[i].listTransform[0].localScale = layer > maxSelectLayer ? Vector3.one : Vector3.zero;
            }
			layer += 10;
		}
	}

	void OnBtnEnter()
	{
		// The panel closes first, so a mapId of -1 leaves it closed without entering a map.
		Close();
		AudioUtil.PlayClick();
		var mapId = SingletonDataPool<DplPlayer>.Instance.GetNextEndlessMapId(endlessType, selectLayer);
		if (mapId == -1) { return; }
		SingletonDataPool<DplPlayer>.Instance.EnterMap(mapId, 0, 0, 0, endlessType, selectLayer);
		StateManager.Instance.Change(StateType.Loading);
	}
	void OnBtnSelect()
	{
		AudioUtil.PlayClick();
		// The on-screen button steps down, the same as the down arrow.
		SelectList(false);
	}
}
