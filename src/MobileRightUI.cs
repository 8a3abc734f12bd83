/*
 * Jump, three skill buttons and an interaction button for touch play. A press on listGameObject[1]
 * to [4] queues JUMP_START or USE_SKILL with slot 2, 1 or 0 on LogicScene's new frame. The
 * matching release queues JUMP_END or RELEASE_SKILL. listGameObject[0] stays visible while jump is
 * held, and Tick shows listGameObject[7] while there is an interaction target.
 */
using Scene;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

class MobileRightUI : UIScene
{
	private float fadeDelta;
	private Vector3 fadePos1;
	private Vector3 fadePos2;
	
	private LogicScene ls;

	public override string PrefabPath {
		get { return "ui/panel/main/mobile_right_ui.prefab"; }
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
		ls = LogicScene.Instance;
		fadePos1 = uiCache.listTransform[0].localPosition;
		fadePos2 = fadePos1;
		UIManager.Instance.onAllFullScreenUIClose += OnAllFullScreenUIClose;
	}

	protected override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);
		 // The press uses the raycast captured at press time; the release checks the same pressed
		 // object, so releasing off the button still sends JUMP_END or RELEASE_SKILL.
		 var pointerEnter = eventData.pointerPressRaycast.gameObject;
		if (pointerEnter == uiCache.listGameObject[1]) {
			ls.newFrame.AddKeyCodeInput(InputType.JUMP_START, 0, 0);
			uiCache.listGameObject[0].SetActive(true);
			return;
		}
		if (pointerEnter == uiCache.listGameObject[2]) {
			ls.newFrame.AddKeyCodeInput(InputType.USE_SKILL, 2, 0);
			return;
		}
		if (pointerEnter == uiCache.listGameObject[3]) {
			ls.newFrame.AddKeyCodeInput(InputType.USE_SKILL, 1, 0);
			return;
		}
		if (pointerEnter == uiCache.listGameObject[4]) {
			ls.newFrame.AddKeyCodeInput(InputType.USE_SKILL, 0, 0);
			return;
		}
	}


	/// <summary>
	/// Release reads the same press raycast as OnPointerDown, so each JUMP_START or USE_SKILL gets
	/// its matching end input.
	/// </summary>
	protected override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp(eventData);
		var pointerEnter = eventData.pointerPressRaycast.gameObject;
        if (pointerEnter == uiCache.listGameObject[1])
        {
            ls.newFrame.AddKeyCodeInput(InputType.JUMP_END, 0, 0);
			uiCache.listGameObject[0].SetActive(false);
            return;
        }

		if (pointerEnter == uiCache.listGameObject[2]) {
			ls.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, 2, 0);
			return;
		}
		if (pointerEnter == uiCache.listGameObject[3]) {
			ls.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, 1, 0);
			return;
		}
		if (pointerEnter == uiCache.listGameObject[4]) {
			ls.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, 0, 0);
			return;
		}

		// Reached only when the press was not on a jump or skill button. Unlike those, it tests
		// the object under the pointer at release, so the release itself must be over
		// listGameObject[5].
		if (eventData.pointerEnter == uiCache.listGameObject[5]) {
			Interaction();
		}
	}

	public void Interaction()
    {
		 InputManager.Interaction(0);
	}

	void OnAllFullScreenUIClose() {
		fadeState = FadeState.Open;
	}

	protected override void InitFade(FadeState state) {
		fadeDelta = 0;
		uiCache.listTransform[0].localPosition = fadePos2;
	}

	/// <summary>
	/// fadePos2 equals fadePos1, so this fade moves nothing and reports completion after about 0.5
	/// s.
	/// </summary>
	protected override bool DoFade(FadeState state, float delta) {
		fadeDelta += delta * 2;
		fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
		uiCache.listTransform[0].localPosition = Vector3.Lerp(fadePos2, fadePos1, fadeDelta);
		return fadeDelta >= 1;
	}

	protected override void Tick(float delta) {
		// A non-zero interactionEle shows the prompt; the activeInHierarchy checks skip redundant
		// SetActive calls on most ticks.
		if (LogicScene.Instance.interactionEle != 0)
		{
			if (!uiCache.listGameObject[7].activeInHierarchy)
				uiCache.listGameObject[7].SetActive(true);
		}
		else
		{
			if (uiCache.listGameObject[7].activeInHierarchy)
				uiCache.listGameObject[7].SetActive(false);
		}
	}

	protected override void OnClose() {
		UIManager.Instance.onAllFullScreenUIClose -= OnAllFullScreenUIClose;
	}
}
