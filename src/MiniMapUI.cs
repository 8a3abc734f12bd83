/*
 * Shows a non-fullscreen minimap panel with a map image that pans to keep the player in view, an
 * icon layer and mask from Map, a survival timer, and the current map's exploration events.
 * OnUIResLoaded wires the buttons and calls OnReappear, which pauses Map. InitMiniMap must then
 * run to size the images, bind Map's textures, build the event rows and unpause Map. Tick always
 * updates the timer. Only while Map is unpaused does it pan, check events about once a second and
 * redraw Map's layers. OnClose destroys Map and pauses it again.
 */
using System;
using System.Linq;
using MiniMap;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Scene;
using Steamworks;

class MiniMapUI : UIScene
{
	/// <summary>
	/// Resting local position of the slide-in container listTransform[1], captured in InitMiniMap;
	/// fadePos2 is 300 units above it.
	/// </summary>
	private Vector3 fadePos1;
	private Vector3 fadePos2;
	private float fadeDelta;

	/// <summary>
	/// Size of the visible viewport (listRawImage[1]); the map is panned inside it, and the half
	/// size centres the player.
	/// </summary>
	private Vector2 seeArea;
	private Vector2 seeAreaHalf;
	/// <summary>
	/// Map size in UI units: MapMgr's size truncated to int, then multiplied by mapScale.
	/// </summary>
	private Vector2Int mapSize;

	private float checkTime;
	private LogicScene logicScene;
	/// <summary>
	/// UI units per map cell, e.g. a 100 x 60 map becomes a 400 x 240 image.
	/// </summary>
	private const float mapScale = 4f;

	/// <summary>
	/// Accumulates time toward the next Map redraw; compared against _iconFlushMaxTime in Tick.
	/// </summary>
	private float _iconFlushTime;
	private readonly float _iconFlushMaxTime = 0.03f;
	/// <summary>
	/// Last displayed survival time in whole seconds; starting at -1 makes the first tick with a
	/// non-negative time write the label.
	/// </summary>
	private int lastSurvivalTime = -1;

	/// <summary>
	/// Count of completed events seen at the last FlushEvent rebuild; rows are only rewritten when
	/// dpl.listEvent.Count differs from it.
	/// </summary>
	private int eventLen = 0;
	/// <summary>
	/// Last player cell pushed to Map; a value of 0 is also treated as a change in Tick.
	/// </summary>
	private int cacheX = 0;
	private int cacheY = 0;

	/// <summary>
	/// Map origin from Map.startPos, subtracted from the player's world position to get a map cell.
	/// </summary>
	private int startX = 0;
	private int startY = 0;
	/// <summary>
	/// UICache of the event panel (listGameObject[1]); holds the header text, row template, row
	/// parent and background.
	/// </summary>
	private UICache mapEvents;
	/// <summary>
	/// Event ids listed in the panel; stays null until InitEvents finds a non-empty list, which
	/// ChangeEventLanguage checks.
	/// </summary>
	private int[] events;
	private string exploring_title;

	/// <summary>
	/// Hex colour without '#', used in rich-text tags for the completed count and for completed
	/// rows.
	/// </summary>
	private string over_color = "E8E005";

	private bool none_events;

	public override string PrefabPath {
		get { return "ui/panel/main/mini_map_ui.prefab"; }
	}

	public override SceneGroup Group {
		get {
			return SceneGroup.MAIN;
		}
	}

	public override bool isFullScreen {
		get { return false; }
	}

	/// <summary>
	/// mapEvents is set here, so InitMiniMap, which calls InitEvents, depends on this method having
	/// run first.
	/// </summary>
	protected override void OnUIResLoaded() {
		UIManager.Instance.onAllFullScreenUIClose += OnAllFullScreenUIClose;

		uiCache.listButton[0].onClick.AddListener(OnMapClick);
		uiCache.listButton[1].onClick.AddListener(OnTaskClick);
		uiCache.listButton[2].onClick.AddListener(OnStoryClick);

		logicScene = LogicScene.Instance;
		mapEvents = uiCache.listGameObject[1].GetComponent<UICache>();

		OnReappear();
	}

	void OnTaskClick() {
		StoryUI.OpenWith(0, 0, 0);
	}

	void OnMapClick() {
		MapUI.OpenNormalMode();
	}

	void OnStoryClick() {

	}

	/// <summary>
	/// Each reappearance pauses Map, so Tick does no map work until InitMiniMap clears the flag.
	/// </summary>
	protected override void OnReappear() {
		base.OnReappear();
		//控制器效果适配移到下一帧
		TimerUtil.SetTimeOut(0.01f, InitController);
		MiniMap.Map.Instance.pause = true;
	}

	/// <summary>
	/// Both images are registered under rootGameObject.name, each with a normal and a controller
	/// sprite; OnClose unregisters everything under that same name.
	/// </summary>
	private void InitController() {
		ControllerIconManager.Instance.RegisImage(rootGameObject.name, "Map",
		                                          uiCache.listImage[0], "ui/atlas/main/map.png",
		                                          "ui/atlas/main/map_controller.png");
		ControllerIconManager.Instance.RegisImage(rootGameObject.name, "Task",
		                                          uiCache.listImage[1], "ui/atlas/main/task.png",
		                                          "ui/atlas/main/task_controller.png");
	}

	/// <summary>
	/// Order matters: mapSize must be set before SetRectTransSize uses it, InitMap must run before
	/// the textures are read, and Map is unpaused last so Tick never pans against half-built state.
	/// </summary>
	public void InitMiniMap() {
		Map.Instance.pause = true;
		// The cast truncates before scaling, e.g. a size of 50.7 gives 50 * 4 = 200.
		mapSize = new Vector2Int((int)(MapMgr.Instance.mapSize.x) * (int)mapScale,
		                         (int)(MapMgr.Instance.mapSize.y) * (int)mapScale);
		Map.Instance.InitMap();
		Map.Instance.DrawMapTexture(Map.Instance.GetCurRoom());

		// The visible viewport's size is read from listRawImage[1] rather than from the map image.
		seeArea = uiCache.listRawImage[1].rectTransform.sizeDelta;
		seeAreaHalf = seeArea / 2;

		SetRectTransSize(uiCache.listRawImage[0]);
		// The icon layer takes the map image's size so icons line up with map cells.
		FollowSize(uiCache.listRawImage[2], uiCache.listRawImage[0]);
		uiCache.listRawImage[0].texture = Map.Instance.GetMapTexture();
		uiCache.listRawImage[2].texture = Map.Instance.iconRT;
		fadePos1 = uiCache.listTransform[1].localPosition;
		fadePos2 = fadePos1 + 300 * Vector3.up;

		startX = Map.Instance.startPos[0];
		startY = Map.Instance.startPos[1];

		// Zeroed so the next redraw pass in Tick always pushes the player position and updates the
		// mask.
		cacheX = 0;
		cacheY = 0;

		// Map and icon layers share one mask texture through their materials' _Mask property.
		uiCache.listRawImage[0].material.SetTexture("_Mask", Map.Instance.maskRT);
		uiCache.listRawImage[2].material.SetTexture("_Mask",Map.Instance.maskRT);
		InitEvents();
		Map.Instance.pause = false;
    }

	/// <summary>
	/// Re-translates the event header and rows, and sets listText[1] to the current map's
	/// translated description.
	/// </summary>
	public override void InitLanguage() {
		base.InitLanguage();
		ChangeEventLanguage();

		uiCache.listText[1].text = T.t(Cfgmap.Get(DplPlayer.Instance.mapId).desc);
	}

	void OnAllFullScreenUIClose() {
		fadeState = FadeState.Open;
	}

	/// <summary>
	/// Each fade starts with the container at fadePos2, 300 units above rest.
	/// </summary>
	protected override void InitFade(FadeState state) {
		fadeDelta = 0;
		uiCache.listTransform[1].localPosition = fadePos2;
	}

	/// <summary>
	/// fadeDelta grows by twice the frame time and is clamped to 1, so the slide lasts 0.5 s; e.g.
	/// with 0.1 s ticks it reaches rest on the fifth tick, which returns true.
	/// </summary>
	protected override bool DoFade(FadeState state, float delta) {
		fadeDelta += delta * 2;
		fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
		uiCache.listTransform[1].localPosition = Vector3.Lerp(fadePos2, fadePos1, fadeDelta);

		return fadeDelta >= 1;
	}

	private Vector2 target = Vector2.zero;

	/// <summary>
	/// Copying anchorMin into anchorMax collapses the anchors, so sizeDelta becomes the image's
	/// absolute size.
	/// </summary>
	private void SetRectTransSize(RawImage image) {
		image.rectTransform.anchorMax = image.rectTransform.anchorMin;
		image.rectTransform.sizeDelta = mapSize;
	}

	/// <summary>
	/// Copies followImage's size and sets this image's anchorMax to followImage's anchorMin.
	/// </summary>
	private void FollowSize(RawImage image, RawImage followImage) {
		image.rectTransform.anchorMax = followImage.rectTransform.anchorMin;
		image.rectTransform.sizeDelta = followImage.rectTransform.sizeDelta;
	}

	protected override void Tick(float delta) {
		TickSurvivalTime();
		if (Map.Instance.pause)
			return;

		Vector2 self = LogicScene.Instance.self.pos.vec2;
		int curX = (int)self.x - startX;
		int curY = (int)self.y - startY;

		// Shifts the content left by the player's scaled x, then adds half the viewport to centre
		// them. Example with a 200-wide view and a 400-wide map: curX 50 gives -100 and is kept,
		// curX 20 gives 20 and is clamped to 0, curX 90 gives -260 and is clamped to -200.
		float targetX = -curX * mapScale + seeAreaHalf.x;

		if (targetX > -mapSize.x + seeArea.x && targetX <= 0)
			target.x = targetX;
		else if (targetX < seeArea.x - mapSize.x) {
			target.x = seeArea.x - mapSize.x;
		} else if (targetX > 0) {
			target.x = 0;
		}

		// Vertical position is only capped at 0 and has no lower clamp.
		target.y = -curY * mapScale + seeAreaHalf.y;
		if (target.y > 0)
			target.y = 0;
		// Moving half the remaining distance each tick eases the pan, so the speed depends on the
		// tick rate.
		var t = (uiCache.listTransform[0] as RectTransform).anchoredPosition;
		(uiCache.listTransform[0] as RectTransform).anchoredPosition = Vector2.Lerp(t, target, 0.5f);

		checkTime += delta;
		if (checkTime > 1) {
			FlushEvent();
			checkTime = 0;
		}

		// The timer resets only when the player's cell changes. While the player stands still on
		// non-zero cells, UpdateMap and UpdateIconTexture run every tick once 0.03 s have passed.
		_iconFlushTime += delta;
		if (_iconFlushTime > _iconFlushMaxTime) {
			Map.Instance.UpdateMap();
			Map.Instance.UpdateIconTexture();
			// A zero cache coordinate also counts as a change, so on column 0 or row 0 the
			// position and mask are pushed on every pass.
			if (cacheX != curX || cacheY != curY || cacheX == 0 || cacheY == 0) {
				Map.Instance.playerPos.x = curX;
				Map.Instance.playerPos.y = curY;
				_iconFlushTime = 0;
				cacheX = curX;
				cacheY = curY;

				Map.Instance.UpdateMaskTexture(null);
			}
		}
	}

	/// <summary>
	/// Rewrites the header and each row's text from the current language, creating missing rows
	/// from the template. Rows stack downward by preferredHeight, e.g. heights 30 and 45 place rows
	/// at 0, -30 and -75.
	/// </summary>
	private void ChangeEventLanguage() {
		if (events == null)
			return;

		var dpl = DplPlayer.Instance;
		var mapCfg = Cfgmap.Get(DplPlayer.Instance.mapId);
		exploring_title = T.t(mapCfg.map_exploring_points);

		// Produces e.g. "Title <color=#E8E005>3</color>/5": completed count in over_color, then
		// the total.
		mapEvents.listText[0].text = string.Format("{0} <color=#{1}>{2}</color>/{3}", exploring_title,
		                                       over_color, dpl.HaveEventCount(events), events.Length);

		float height = 0;
		for (int i = 0; i < events.Length; i++) {
			Cfgevent cfg = Cfgevent.Get(events[i]);
			if (cfg == null)
				continue;
			UICache cache;
			if (i >= mapEvents.listTransform[0].childCount) {
				cache = GameObject.Instantiate(mapEvents.listGameObject[0], mapEvents.listTransform[0])
				                  .GetComponent<UICache>();
				cache.gameObject.SetActive(true);
			} else {
				cache = mapEvents.listTransform[0].GetChild(i).GetComponent<UICache>();
			}

			var over = dpl.listEvent.Contains(cfg.id);
			string textColor = over ? over_color : "FFFFFF";
			// Type 0 adds no prefix; any other type adds the translation of key event_flag_N.
			string eventFlag = cfg.text_title_type == 0 ? "" : T.t(string.Format("event_flag_{0}", cfg.text_title_type));

			cache.listText[0].text = "<color=#" + textColor + ">" + eventFlag + T.t(cfg.name) + "</color>";
			cache.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, height);
			cache.GetComponent<RectTransform>().sizeDelta = new Vector2(300, cache.listText[0].preferredHeight);
			height -= cache.listText[0].preferredHeight;
		}
	}

	/// <summary>
	/// Events come from the black tree card for this map. Only when that card's array is empty do
	/// they fall back to the map's events. A missing card leaves events null, which counts as no
	/// events.
	/// </summary>
	private void InitEvents() {
		var events = Cfgblack_tree_card.Get(DplPlayer.Instance.GetBTCardByMap())?.event_;
		if (events != null && events.Length == 0)
			events = Cfgmap.Get(DplPlayer.Instance.mapId)?.events;
		none_events = events == null || events.Length == 0;
		mapEvents.gameObject.SetActive(!none_events);
		var mapCfg = Cfgmap.Get(DplPlayer.Instance.mapId);

		// With no events, the row parent is hidden and this.events is left unchanged.
		if (none_events) {
			mapEvents.listTransform[0].gameObject.SetActive(false);
			return;
		}

		this.events = events;

		var dpl = DplPlayer.Instance;
		exploring_title = T.t(mapCfg.map_exploring_points);
		mapEvents.listText[0].text = string.Format("{0} <color=#{1}>{2}</color>/{3}",
		                                       exploring_title, over_color, dpl.HaveEventCount(events), events.Length);
		var defaultCard = DplPlayer.Instance.GetBTCardByMap();
		//设置探索点状态图片
		if (Cfgblack_tree_card.Get(DplPlayer.Instance.GetBTCardByMap())?.event_.Length == 0 && !dpl.isHomeMap) {
			string cardStatus = dpl.HaveAllEvent(events) ? "over" : "not_over";
			mapEvents.listImage[0].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/talent_main/bt_card_" + cardStatus + ".png");
			mapEvents.listImage[0].gameObject.SetActive(true);
		} else {
			mapEvents.listImage[0].gameObject.SetActive(false);
		}

		// One slot per event; slots for ids with no config stay null.
		eventsUI = new UICache[events.Length];
		
		// Background height is 90 plus 30 per event, e.g. 5 events give 400 x 240. This local is
		// separate from the mapSize field.
		Vector2 mapSize = new Vector2(400f, 90 + (events.Length * 30));
		
		(mapEvents.listTransform[1] as RectTransform).sizeDelta = mapSize;

		// On the home map with every event done, the whole panel is hidden, and FlushEvent then
		// returns early because the panel is inactive.
		if (dpl.isHomeMap && dpl.HaveAllEvent(events)) {
			mapEvents.gameObject.SetActive(false);
		} else {
			float height = 0;
			for (int i = 0; i < events.Length; i++) {
				Cfgevent cfg = Cfgevent.Get(events[i]);
				if (cfg == null)
					continue;
				UICache cache;
				if (i >= mapEvents.listTransform[0].childCount) {
					cache = GameObject.Instantiate(mapEvents.listGameObject[0], mapEvents.listTransform[0])
					                  .GetComponent<UICache>();
					cache.gameObject.SetActive(true);
				} else {
					cache = mapEvents.listTransform[0].GetChild(i).GetComponent<UICache>();
					cache.gameObject.SetActive(true);
				}

				bool over = dpl.listEvent.Contains(cfg.id);
				string textColor = over ? over_color : "FFFFFF";
				string eventFlag = cfg.text_title_type == 0 ? "" : T.t(string.Format("event_flag_{0}", cfg.text_title_type));
				cache.listText[0].text = "<color=#" + textColor + ">" + eventFlag + T.t(cfg.name) + "</color>";
				// Row child 0 is shown only for completed events.
				cache.listGameObject[0].SetActive(over);
				cache.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, height);
				height -= cache.listText[0].preferredHeight;
				cache.GetComponent<RectTransform>().sizeDelta = new Vector2(300, cache.listText[0].GetComponent<RectTransform>().sizeDelta.y);

				eventsUI[i] = cache;
			}
		}

		// Pooled rows beyond the current event count are hidden, so a shorter list on a new map
		// shows no stale rows.
		for (int i = events.Length; i < mapEvents.listTransform[0].childCount; i++) {
			mapEvents.listTransform[0].GetChild(i).gameObject.SetActive(false);
		}
		// Forces the layout to recompute now, so sizes read from the rebuilt rows are current this
		// frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate((mapEvents.listTransform[1] as RectTransform));
	}

	/// <summary>
	/// Row caches indexed like events. FlushEvent reads them without creating rows, and it skips
	/// the same null-config indices that InitEvents left empty.
	/// </summary>
	UICache[] eventsUI;
	/// <summary>
	/// Runs about once a second from Tick. It rewrites the header, status image and rows only when
	/// the number of completed events has changed.
	/// </summary>
	private void FlushEvent() {
		if (none_events)
			return;

		var dpl = DplPlayer.Instance;
		var childCount = mapEvents.gameObject.activeSelf;
		if (!childCount)
			return;

		if (eventLen != dpl.listEvent.Count) {
			eventLen = dpl.listEvent.Count;
			mapEvents.listText[0].text = string.Format("{0} <color=#{1}>{2}</color>/{3}",
			                                       T.t(exploring_title), over_color, dpl.HaveEventCount(events), events.Length);
			//更新探索点状态图片
			var defaultCard =  DplPlayer.Instance.GetBTCardByMap();
			if (Cfgblack_tree_card.Get(DplPlayer.Instance.GetBTCardByMap())?.event_.Length == 0 && !dpl.isHomeMap) {
				string cardStatus = dpl.HaveAllEvent(events) ? "over" : "not_over";
				mapEvents.listImage[0].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/talent_main/bt_card_" + cardStatus + ".png");
				mapEvents.listImage[0].gameObject.SetActive(true);
			} else {
				mapEvents.listImage[0].gameObject.SetActive(false);
			}

			float height = 0;
			for (int i = 0; i < events.Length; i++) {
				Cfgevent cfg = Cfgevent.Get(events[i]);
				if (cfg == null)
					continue;

				var cache = eventsUI[i];
				bool over = dpl.listEvent.Contains(cfg.id);
				string textColor = over ? over_color : "FFFFFF";
				string eventFlag = cfg.text_title_type == 0 ? "" : T.t(string.Format("event_flag_{0}", cfg.text_title_type));

				cache.listText[0].text = "<color=#" + textColor + ">" + eventFlag + T.t(cfg.name) + "</color>";

				((RectTransform)cache.transform).sizeDelta = new Vector2(300, cache.listText[0].preferredHeight);

				((RectTransform)cache.transform).anchoredPosition = new Vector2(0, height);
				height -= cache.listText[0].preferredHeight;
				cache.listGameObject[0].SetActive(over);
			}
		}
	}
	
	/// <summary>
	/// survivalTime is integer-divided by 1000, e.g. 65432 becomes 65, and the label is formatted
	/// only when that whole-second value changes.
	/// </summary>
	void TickSurvivalTime() {
		LgcPlayer logicPlayer = this.logicScene.self;
		if (logicPlayer == null)
			return;

		int delta = logicPlayer.survivalTime;

		delta /= 1000;

		if (lastSurvivalTime != delta) {
			lastSurvivalTime = delta;
			uiCache.listText[0].text = ConvertUtils.GetTimeStr6(lastSurvivalTime);
		}
	}

	/// <summary>
	/// Releasing over listGameObject[0] opens the full map, the same action as the first button.
	/// </summary>
	protected override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp(eventData);
		if(eventData.pointerEnter == uiCache.listGameObject[0]){
			MapUI.OpenNormalMode();
		}
	}

	/// <summary>
	/// Unregisters controller icons under the same root name used in InitController.
	/// </summary>
	protected override void OnClose() {
		UIManager.Instance.onAllFullScreenUIClose -= OnAllFullScreenUIClose;
		MiniMap.Map.Instance.Destroy();
		ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
		MiniMap.Map.Instance.pause = true;
	}
}
