/*
 * A non-fullscreen main-group panel that does not interrupt events. It calls FlushItem on load,
 * when an item is used, when an added item's config type is 2, and when all fullscreen UIs close.
 * Its fade leaves the container in place because both fade positions are equal.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UI;
using UnityEngine.UI;

class MobileCenterUI : UIScene
{
	private float fadeDelta;
	private Vector3 fadePos1;
	private Vector3 fadePos2;

	public override string PrefabPath {
		get { return "ui/panel/main/mobile_center_ui.prefab"; }
	}

	public override SceneGroup Group {
		get { return SceneGroup.MAIN; }
	}

	public override bool isFullScreen {
		get { return false; }
	}

	public override bool InterruptEvent {
		get { return false; }
	}

	protected override void OnUIResLoaded() {
		// fadePos2 equals fadePos1, so the fade is stationary and only spends 0.5 s before
		// reporting completion.
		fadePos1 = uiCache.listTransform[0].localPosition;
		fadePos2 = fadePos1;
		UIManager.Instance.onAllFullScreenUIClose += OnAllFullScreenUIClose;
		EventCenter.onUsedItem += OnUsedItem;

		// Only items whose config type is 2 trigger a refresh.
		EventCenter.onAddItem += (item) => {
			if (item.cfg.type == 2)
				FlushItem();
		};
		FlushItem();

		OnReappear();
	}

	protected override void OnReappear() {
		base.OnReappear();
	}

	void FlushItem()
	{
	}

	protected override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp(eventData);

	}

	void OnUsedItem(int id) {
		FlushItem();
	}

	void OnAllFullScreenUIClose() {
		fadeState = FadeState.Open;
		FlushItem();
	}

	protected override void InitFade(FadeState state) {
		fadeDelta = 0;
		uiCache.listTransform[0].localPosition = fadePos2;
	}

	/// <summary>
	/// fadeDelta grows by twice the frame time and is clamped to 1; returns true after about 0.5 s.
	/// </summary>
	protected override bool DoFade(FadeState state, float delta) {
		fadeDelta += delta * 2;
		fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
		uiCache.listTransform[0].localPosition = Vector3.Lerp(fadePos2, fadePos1, fadeDelta);
		return fadeDelta >= 1;
	}


	protected override void Tick(float delta)
	{
	}

	protected override void OnClose() {
		UIManager.Instance.onAllFullScreenUIClose -= OnAllFullScreenUIClose;
	}
}
