/*
 * A virtual joystick. Pressing the touch area (listGameObject[0]) moves the stick background to
 * the press point. Dragging places the knob under the finger, clamped to 180 units. Each knob
 * position becomes a -1/0/1 pair queued as MOVE_DIR input on LogicScene's new frame. On release a
 * zero direction is sent, the background returns to its start and Tick eases the knob back to
 * centre.
 */
using Scene;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

class MobileLeftUI : UIScene
{
	private float fadeDelta;
	private Vector3 fadePos1;
	private Vector3 fadePos2;

	/// <summary>
	/// True from a press on the touch area until the release that ends it; OnDrag moves the knob
	/// only while it is set.
	/// </summary>
	private bool drag;
	/// <summary>
	/// When set, Tick eases the knob toward its anchor each tick.
	/// </summary>
	private bool returnCenter = true;
	private RectTransform controlTransform;
	private Vector2 move;
	private Vector3 controlBgPos;
	Vector3 offset;

	/// <summary>
	/// Presses minus releases; lets a second finger's release leave the drag running unless that
	/// release is over nothing or the touch area.
	/// </summary>
	private int touchCount;

	public override string PrefabPath {
		get { return "ui/panel/main/mobile_left_ui.prefab"; }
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
		controlTransform = uiCache.listImage[0].rectTransform;
		controlBgPos = uiCache.listImage[1].rectTransform.localPosition;
		fadePos1 = uiCache.listTransform[0].localPosition;
		fadePos2 = fadePos1;
		UIManager.Instance.onAllFullScreenUIClose += OnAllFullScreenUIClose;
	}

    public void ReturnCenter()
    {
		returnCenter = true;
    }

    protected override void OnDrag(PointerEventData eventData) {
		// Dragging continues only while the pointer is over the background, the touch area or no
		// object.
		if (eventData.pointerEnter == uiCache.listImage[1].gameObject || eventData.pointerEnter == null || eventData.pointerEnter == uiCache.listGameObject[0]) {
			if (!drag)
				return;

			Move(eventData.position);
		}

	}

	void Move(Vector2 pos)
    {
		var point = pos;
		// The screen point is clamped to the screen, converted through the UI camera and applied
		// as world position, then read back as anchoredPosition so it can be clamped in stick
		// space.
		var newPos = new Vector3(Mathf.Clamp(point.x, 0, Screen.width), Mathf.Clamp(point.y, 0, Screen.height), 0) + offset;
		var retPoint = UIManager.Instance.uiCamera.ScreenToWorldPoint(newPos);
		controlTransform.position = retPoint;
		move = CheckMove(controlTransform.anchoredPosition);
		OnMove(move);
		controlTransform.anchoredPosition3D = move;
	}

	protected override void OnPointerDown(PointerEventData eventData) {
		touchCount++;
		// touchCount is already incremented, so drag-in-progress presses still count toward the
		// release balance.
		if (eventData.dragging)
			return;
		base.OnPointerDown(eventData);

		var pointEnter = eventData.pointerEnter;
		if (pointEnter == uiCache.listGameObject[0].gameObject) {
			if (drag)
				return;
			// The press point is converted into the touch area's local space and used as the
			// background's local position.
			var cameraPos = uiCache.listGameObject[0].transform.InverseTransformPoint(eventData.pointerCurrentRaycast.worldPosition);
			uiCache.listImage[1].rectTransform.localPosition = cameraPos;

			drag = true;
			returnCenter = false;
		}
	}

	protected override void OnPointerUp(PointerEventData eventData) {
		touchCount--;
		// Any release ending the drag resets touchCount to 0, so the count cannot drift negative.
		if (touchCount <= 0 || eventData.pointerEnter == null ||eventData.pointerEnter == uiCache.listGameObject[0]) {
            touchCount = 0;
            if (!drag)
                return;

            OnMove(Vector2.zero);
			returnCenter = true;
			drag = false;
			uiCache.listImage[1].rectTransform.localPosition = controlBgPos;
        }
    }

	/// <summary>
	/// Clamps to a radius of 180, e.g. (300, 0) becomes (180, 0) while (100, 100), about 141 away,
	/// is unchanged.
	/// </summary>
	private Vector3 CheckMove(Vector2 position) {
		if (Vector3.Distance(position, Vector3.zero) >= 180)
			return Vector3.ClampMagnitude(position, 180);
		return position;
	}

	private void OnMove(Vector3 vector) {
		// Horizontal needs |x| greater than |y/2 + 0.1| and vertical needs |x| < |y|, so both can
		// hold. E.g. (100, 150) sends (1, 1), (150, 50) sends (1, 0), (10, 100) sends (0, 1), and
		// zero sends (0, 0).
		bool left = vector.x < 0 && Mathf.Abs(vector.x) > Mathf.Abs((vector.y / 2)+0.1f);
		bool right = vector.x > 0 && Mathf.Abs(vector.x) > Mathf.Abs((vector.y / 2) + 0.1f);
		bool up = vector.y > 0 && Mathf.Abs(vector.x) < Mathf.Abs(vector.y);
		bool down = vector.y < 0 && Mathf.Abs(vector.x) < Mathf.Abs(vector.y);
		int move = (left ? -1 : 0) + (right ? 1 : 0);
		int Y = (down ? -1 : 0) + (up ? 1 : 0);

		LogicScene.Instance.newFrame.AddKeyCodeInput(InputType.MOVE_DIR, move, Y);
	}

	void OnAllFullScreenUIClose() {
		fadeState = FadeState.Open;
	}

	protected override void InitFade(FadeState state) {
		fadeDelta = 0;
		uiCache.listTransform[0].localPosition = fadePos2;
	}

	protected override bool DoFade(FadeState state, float delta) {
		fadeDelta += delta * 2;
		fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
		uiCache.listTransform[0].localPosition = Vector3.Lerp(fadePos2, fadePos1, fadeDelta);
		return fadeDelta >= 1;
	}

	/// <summary>
	/// Halving the distance each tick eases the knob back; move follows it but is not sent as input
	/// here.
	/// </summary>
	protected override void Tick(float delta) {
		if (returnCenter) {
			controlTransform.anchoredPosition = Vector2.Lerp(controlTransform.anchoredPosition, Vector2.zero, 0.5f);
			move = controlTransform.anchoredPosition;
		}
	}

	protected override void OnClose() {
		UIManager.Instance.onAllFullScreenUIClose -= OnAllFullScreenUIClose;
	}
}
