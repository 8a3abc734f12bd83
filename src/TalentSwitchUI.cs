/*
 * Runs a popup for picking one of three talent memory slots. Moving the selection shows the slot's
 * name and whether it is the player's current one. Confirming the current slot only slides the
 * panel shut; confirming another closes it and opens a yes/no dialog whose callback calls
 * SetTalentMemory and refreshes any open TalentUI. The panel rises into place from 150 units below
 * on open and sinks back down on close.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TalentSwitchUI : UIScene
{
	/// <summary>
	/// Layout position of the sliding panel, captured once after load; both fade directions measure
	/// from it.
	/// </summary>
	private Vector3 transEndPos;
	private Vector3 currPos;
	private int currIndex;
	// the resource path
	public override string PrefabPath { get { return "ui/panel/talent/talent_switch_ui.prefab"; } }
	public override SceneGroup Group { get { return SceneGroup.SECOND; } }
	public override bool DestroyWhenClose { get { return false; } }

	// initializes and refreshes ui sections
	protected override void OnUIResLoaded()
	{
		uiCache.listButton[0].onClick.AddListener(()=> HandlePress(KeyCode.Space));
		uiCache.listButton[1].onClick.AddListener(()=> HandlePress(KeyCode.Escape));
		// Buttons 2 to 4 stand for slots 0 to 2. A click on the already selected slot confirms it,
		// and a click on another only selects it.
		uiCache.listButton[2].onClick.AddListener(()=> {
			AudioUtil.PlayClick();
			if(currIndex == 0)
			{
				HandlePress(KeyCode.Space);
			}
			else
			{
				SetSelect(0);
			}
		});
		uiCache.listButton[3].onClick.AddListener(()=> {
			AudioUtil.PlayClick();
			if(currIndex == 1)
			{
				HandlePress(KeyCode.Space);
			}
			else
			{
				SetSelect(1);
			}
		});
		uiCache.listButton[4].onClick.AddListener(()=> {
			AudioUtil.PlayClick();
			if(currIndex == 2)
			{
				HandlePress(KeyCode.Space);
			}
			else
			{
				SetSelect(2);
			}
		});

		// Read before OnReappear so the offset applied by InitFade is not taken as the resting
		// position.
		transEndPos = uiCache.listTransform[0].localPosition;
		OnReappear();
	}

	//多语言
	public override void InitLanguage()
	{
		uiCache.listText[0].text = T.t("talent_memory1");
		uiCache.listText[1].text = T.t("talent_memory2");
		uiCache.listText[2].text = T.t("talent_memory3");
	}

	//打开界面时初始化
	protected override void OnReappear()
	{
		InitController();
		fadeState = FadeState.Open;
		// Reset to -1 so SetSelect's same-index early return cannot skip the refresh when the
		// stored slot equals the last selection.
		currIndex = -1;
		SetSelect(SingletonDataPool<DplPlayer>.Instance.currTalentMemory);
	}

	//初始化动画接点
	protected override void InitFade(FadeState state)
	{
		if (state == FadeState.Open)
		{
			// With a resting y of 0, the panel starts at y -150.
			currPos = transEndPos + Vector3.down * 150f;
			uiCache.listTransform[0].localPosition = currPos;
		}
	}

	//动画效果处理
	protected override bool DoFade(FadeState state, float delta)
	{
		if (state == FadeState.Open)
		{
			// At 1500 units per unit of delta, the 150-unit climb takes a total delta of 0.1; any
			// overshoot is snapped back to transEndPos.
			currPos.y += delta * 1500f;
			uiCache.listTransform[0].localPosition = currPos;
			if (currPos.y >= transEndPos.y)
			{
				currPos = transEndPos;
				uiCache.listTransform[0].localPosition = currPos;
				return true;
			}else{
				return false;
			}
		}else if (state == FadeState.Close)
		{
			currPos.y -= delta * 1500f;
			uiCache.listTransform[0].localPosition = currPos;

			// The close slide ends 150 units below rest, the same offset the open slide starts
			// from, and calls Close() itself.
			if (currPos.y <= transEndPos.y - 150f)
			{
				Close();
				return true;
			}else{
				return false;
			}
		}
		return true;
	}

	private void InitController()
	{
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Space", uiCache.listImage[0], "space", new string[] { "gp_buttonSouth" });
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[1], "l_r", new string[] { "gp_dpad_left", "gp_dpad_right" });
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[2], "kb_esc", new string[] { "gp_buttonEast" });
	}

	private void SetSelect(int index)
	{
		if (currIndex == index)
			return;

		currIndex = index;

		// Moves the highlight onto the slot's button using the same +2 mapping as the listeners.
		uiCache.listTransform[1].localPosition = uiCache.listButton[currIndex + 2].transform.localPosition;
		// Any index other than 0 or 1 shows the third name.
		uiCache.listText[3].text = T.t(currIndex == 0 ? "talent_memory1" : (currIndex == 1 ? "talent_memory2" : "talent_memory3"));
		if (currIndex == SingletonDataPool<DplPlayer>.Instance.currTalentMemory)
		{
			uiCache.listText[4].text = T.t("curr_talent_memory");
		}
		else
		{
			uiCache.listText[4].text = T.t("other_talent_memory");
		}
	}

	protected override void HandlePress(KeyCode code)
	{
		// Input is ignored while the close slide runs.
		if (fadeState == FadeState.Close) return;
		switch (code)
		{
			case KeyCode.Space:
				AudioUtil.PlayClick();
				if(currIndex == SingletonDataPool<DplPlayer>.Instance.currTalentMemory)
				{
					fadeState = FadeState.Close;
				}else{
					// The panel closes before the dialog opens. The callback reads currIndex later
					// and applies it only when it receives 1.
					Close();
					YesNoUI.OpenWith(T.t("switch_talent_memory_tips"), T.t("yes"), T.t("no"), string.Empty,
					(int b)=> {
						if (b == 1)
						{
							SingletonDataPool<DplPlayer>.Instance.SetTalentMemory(currIndex);
							TalentUI talentUI = UIManager.Instance.FindScene<TalentUI>();
							if (talentUI != null)
							{
								talentUI.Flush();
							}
						}
					}, 0f, 1);
				}
				break;
			case KeyCode.Escape:
			case KeyCode.J:
				AudioUtil.PlayClick();
				fadeState = FadeState.Close;
				break;
			case KeyCode.LeftArrow:
				// Left and right stop at slots 0 and 2 without wrapping, and play no click at the
				// edges.
				if(currIndex > 0){
					AudioUtil.PlayClick();
					SetSelect(currIndex -1);
				}
				break;
			case KeyCode.RightArrow:
				if(currIndex < 2){
					AudioUtil.PlayClick();
					SetSelect(currIndex +1);
				}
				break;
		}
	}
}
