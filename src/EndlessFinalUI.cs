/*
 * Shows the result screen at the end of an endless run: the layer reached, three kill counts, time
 * used, peak and total hurt, and up to 30 picked-up item icons. Item slots are pooled. The
 * template slot is the first entry, clones are added only when a run has more items than there are
 * slots, and surplus slots are hidden. Opening fades in the five label/value text pairs;
 * confirming closes the panel and sends the player home.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class EndlessFinalUI : UIScene
{
	/// <summary>
	/// Pool of item slot caches; index i shows the i-th picked item, and entries are reused across
	/// openings.
	/// </summary>
	List<UICache> listItem = new List<UICache>();
	float textAlpha = 0;

	#region  base
	public override string PrefabPath { get { return "ui/panel/endless/endless_final_ui.prefab"; } }
	public override SceneGroup Group { get { return SceneGroup.FLOAT; } }
	public override bool InterruptEvent { get { return true; } }
	public override bool isFullScreen { get { return false; } }
	public override bool DestroyWhenClose { get { return false; } }
	public override bool PauseGame { get { return true; } }

	protected override void OnUIResLoaded()
	{
		uiCache.listButton[0].onClick.AddListener(OnBtnClose);
		// The template itself becomes slot 0, so clones start at index 1.
		listItem.Add(uiCache.listGameObject[0].GetComponent<UICache>());

		OnReappear();
	}

	protected override void OnReappear()
	{
		// Shows endlessLayer + 1, so an endlessLayer of 9 displays as 10.
		uiCache.listText[1].text = string.Format(T.t("endless_title2"), SingletonDataPool<DplPlayer>.Instance.endlessLayer + 1);
		var dpl = SingletonDataPool<DplPlayer>.Instance;
		uiCache.listText[10].text = dpl.arrKillMonsterNum[0].ToString();
		uiCache.listText[11].text = dpl.arrKillMonsterNum[1].ToString();
		uiCache.listText[12].text = dpl.arrKillMonsterNum[2].ToString();
		// mapGroupUseTime is divided by 1000 before it is formatted.
		uiCache.listText[13].text = ConvertUtils.GetTimeStr6(dpl.mapGroupUseTime / 1000);
		uiCache.listText[14].text = dpl.maxMinuteHurt.ToString();
		uiCache.listText[15].text = dpl.totalHurt.ToString();

		var num = dpl.listEndlessPickItem.Count;
		// At most 30 items are shown; if 42 were picked, only the first 30 get slots.
		num = num <= 30 ? num : 30;
		for (int i = 0; i < num; i++) {
			UICache cache;
			// A new slot is cloned from the template under listTransform[0] only when the pool is
			// too short.
			if (i >= listItem.Count) {
				var go = GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]);
				listItem.Add(go.GetComponent<UICache>());
			}
			cache = listItem[i];
			cache.gameObject.SetActive(true);

			var itemCfg = dpl.listEndlessPickItem[i];
			cache.listImage[0].sprite = UIUtil.GetIconBg(itemCfg.quality);
			cache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(itemCfg.cfg.icon);
			// A count of 1 or less leaves the stack label empty.
			cache.listText[0].text = itemCfg.count <= 1 ? "" : itemCfg.count.ToString();
		}
		// Hides slots left over from an earlier result that had more items.
		for (int i = num; i < listItem.Count; i++) {
			listItem[i].gameObject.SetActive(false);
		}

		TimerUtil.SetTimeOut(0.01f, InitController);
		fadeState = FadeState.Open;
	}

	protected override void InitFade(FadeState state)
	{
		textAlpha = 0;
		// Labels 4–8 and values 10–14 are treated as five pairs, all starting fully transparent.
		for (int i = 0; i < 5; i++) {
			Color col;
			col = uiCache.listText[4+i].color;
			col.a = textAlpha;
			uiCache.listText[4+i].color = col;

			col = uiCache.listText[10+i].color;
			col.a = textAlpha;
			uiCache.listText[10+i].color = col;
		}
	}

	protected override bool DoFade(FadeState state, float delta)
	{
		// Alpha rises by 2 per second, so the fade takes about 0.5 s; it reports done on the first
		// call after alpha reaches 1.
		if (textAlpha >= 1) { return true; }
		textAlpha += delta * 2;
		for (int i = 0; i < 5; i++) {
			Color col;
			col = uiCache.listText[4 + i].color;
			col.a = textAlpha;
			uiCache.listText[4 + i].color = col;

			col = uiCache.listText[10 + i].color;
			col.a = textAlpha;
			uiCache.listText[10 + i].color = col;
		}

		return false;
	}

	public override void InitLanguage()
	{
		uiCache.listText[0].text = T.t("endless_title1");
		uiCache.listText[2].text = T.t("statistics");
		uiCache.listText[3].text = T.t("equip_collect");
		uiCache.listText[4].text = T.t("monster1");
		uiCache.listText[5].text = T.t("monster2");
		uiCache.listText[6].text = T.t("monster3");
		uiCache.listText[7].text = T.t("use_time");
		uiCache.listText[8].text = T.t("max_hurt");
		uiCache.listText[9].text = T.t("total_hurt");
		uiCache.listText[17].text = T.t("yes");
	}
	#endregion

	#region Controller
	void InitController()
	{
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "enter", uiCache.listImage[0], "space", new string[] { "gp_buttonSouth" });
	}
	#endregion

	#region opereater
	protected override void OnClose()
	{
	}

	protected override void HandlePress(KeyCode code)
	{
		// Escape and Space both confirm, the same as the button.
		if (code == KeyCode.Escape || code == KeyCode.Space) {
			OnBtnClose();
		}
	}
    #endregion

    void OnBtnClose()
    {
		AudioUtil.PlayClick();
	    Close();
	    // The panel is closed before EnterHome is called.
	    SingletonDataPool<DplPlayer>.Instance.EnterHome(false);
    }
}
