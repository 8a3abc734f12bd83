/*
 * Shows a floating, game-pausing panel for one sacred item chosen by id. OpenWith finds or opens
 * the scene and calls Init, which fills the name, two icons, cost text and description from the
 * item and sacred config tables, and closes at once if either entry is missing. Each appearance
 * loads a Spine effect, hides the content group and plays an animation; OnEnd then reveals the
 * content or, for id 1035, refreshes the player's roguelike pool, starts ability selection and
 * closes. OnClose unhooks the effect, runs the one-shot onClose callback and may open a cinema or
 * help screen from config.
 */
using System;
using Spine;
using Spine.Unity;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class GetSacredUI : UIScene
{
	public static void OpenWith(int sid)
	{
		UIManager.Instance.FindOrOpenScene<GetSacredUI>(true, false).Init(sid);
	}

	public override string PrefabPath
	{
		get
		{
			return "ui/panel/sacred/get_sacred_ui.prefab";
		}
	}

	public override SceneGroup Group
	{
		get
		{
			return SceneGroup.FLOAT;
		}
	}

	public override bool InterruptEvent
	{
		get
		{
			return true;
		}
	}

	public override bool isFullScreen
	{
		get
		{
			return false;
		}
	}

	public override bool DestroyWhenClose
	{
		get
		{
			return false;
		}
	}

	public override bool PauseGame
	{
		get
		{
			return true;
		}
	}

	protected override void OnUIResLoaded()
	{
		TimerUtil.SetTimeOut(0.01f, new TimerUtil.Callback(this.InitController));
		this.OnReappear();
	}

	public override void InitLanguage()
	{
		uiCache.listText[3].text = T.t("esc");
		uiCache.listText[4].text = T.t("back_close");
	}

	private void InitController()
	{
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[1], "kb_esc", new string[]
		{
			"gp_buttonEast"
		});
	}

	protected override void OnReappear()
	{
		// The content stays hidden until the effect's Complete event reaches OnEnd.
		uiCache.listGameObject[0].SetActive(false);
		this.goEffect = ResCenter.Instance.Load<GameObject>("Effect/UI/GetSuit/GetSuit.prefab");
		this.goEffect.transform.SetParent(rootTransform);
		this.goEffect.transform.localPosition = Vector3.zero;
		this.goEffect.transform.localScale = Vector3.one;
		SkeletonGraphic componment = this.goEffect.GetComponent<SkeletonGraphic>();
		this.state = componment.AnimationState;
		this.state.SetAnimation(0, T.t("sacred_anim"), false);
		// OnClose removes this handler; because the scene is kept on close, every reappearance
		// subscribes again on the newly loaded effect.
		this.state.Complete += this.OnEnd;
	}

	public static bool IsShow()
	{
		GetSacredUI sacredUI = UIManager.Instance.FindScene<GetSacredUI>();
		// A scene that is found but scaled to zero counts as not shown.
		return sacredUI != null && sacredUI.rootTransform.localScale != Vector3.zero;
	}

	private void OnEnd(TrackEntry entry)
	{
		this.goEffect.SetActive(false);
		// For id 1035 the content is never revealed and the panel closes itself; HandlePress also
		// ignores Escape for this id.
		if (this.sid == 1035)
		{
			SingletonDataPool<DplPlayer>.Instance.FlushPlayerRoguelikePool();
			ChooseRoguelikeUI.SelectPlayerAbility();
			base.Close();
			return;
		}
		uiCache.listGameObject[0].SetActive(true);
	}

	private void Init(int sid)
	{
		this.sid = sid;
		Cfgitem cfgitem = Cfgitem.Get(sid);
		Cfgsacred cfgsacred = Cfgsacred.Get(sid);
		if (cfgitem == null || cfgsacred == null)
		{
			base.Close();
			return;
		}
		uiCache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(cfgsacred.icon);
		uiCache.listImage[3].sprite = ResCenter.Instance.Load<Sprite>("Icon/sacred_" + sid.ToString() + ".png");
		uiCache.listText[0].text = T.t(cfgitem.name);
		// Costs 0 and 99 show no cost line; other costs index SACRED_COST one-based, so cost 2
		// reads SACRED_COST[1].
		if (cfgsacred.cost == 0 || cfgsacred.cost == 99)
		{
			uiCache.listText[1].text = "";
		}
		else
		{
			uiCache.listText[1].text = string.Format(T.t("sacred_cost"), Cfgglobal.SACRED_COST[cfgsacred.cost - 1]);
		}
		uiCache.listText[2].text = T.t(cfgsacred.func_desc);
	}

	protected override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		// Only a release over the back icon closes the panel; other releases are ignored.
		if (eventData.pointerEnter == uiCache.listImage[1].gameObject)
		{
			base.Close();
		}
	}

	protected override void OnClose()
	{
		this.state.Complete -= this.OnEnd;
		ResCenter.Instance.UnLoad(this.goEffect);
		SingletonDataPool<DplPlayer>.Instance.needCheckTaskAutoTalk = true;
		if (this.onClose != null)
		{
			this.onClose();
		}
		// Cleared so the callback runs once per assignment.
		this.onClose = null;
		Cfgitem cfgitem = Cfgitem.Get(this.sid);
		// A pick cinema takes precedence over any help page; sacred functions 19 and 21 open help
		// pages 2 and 10.
		if (cfgitem.pick_cinema != 0)
		{
			CinemaUI.OpenWith(cfgitem.pick_cinema, null, 0, 0);
			return;
		}
		Cfgsacred cfgsacred = Cfgsacred.Get(this.sid);
		if (cfgsacred.function == 19)
		{
			HelpUI.OpenWith(2);
			return;
		}
		if (cfgsacred.function == 21)
		{
			HelpUI.OpenWith(10);
		}
	}

	protected override void HandlePress(KeyCode code)
	{
		if (code == KeyCode.Escape && this.sid != 1035)
		{
			base.Close();
		}
	}

	public Action onClose;

	private int sid;

	private GameObject goEffect;

	private Spine.AnimationState state;
}
