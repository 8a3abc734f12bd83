using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Task panel with three tabs. Each tab lists the configured tasks whose type equals the tab index
/// plus one, keeps one highlighted row whose details and rewards fill the right side, scrolls a
/// window of onePageShowCount rows, and slides the rows in when opened.
/// </summary>
public class TaskUI : UIScene
{
	private int currTabIndex;
	private int currItemIndex;
	/// <summary>
	/// Number of rows filled by the last FlushItemList; it always equals listCfg.Count and bounds
	/// currItemIndex.
	/// </summary>
	private int maxListCount;
	private Sprite spListNormal;
	private Sprite spListSelect;
	/// <summary>
	/// Row widgets. Entry 0 is the prefab's template row; extra rows are instantiated on demand and
	/// only hidden, never destroyed, so they are reused across tabs.
	/// </summary>
	private List<UICache> listCache = new List<UICache>();
	/// <summary>
	/// Task configs in the same order as the active rows of listCache, indexed by currItemIndex.
	/// </summary>
	private List<Cfgtask> listCfg = new List<Cfgtask>();
	private ScrollRectEx scrollRect;
	/// <summary>
	/// Normalized scroll amount per row, e.g. 10 rows with 7 per page gives 1/3, so three steps
	/// span the whole range.
	/// </summary>
	private float oneScrollDelta;
	/// <summary>
	/// Index of the first visible row, kept between 0 and maxListCount - onePageShowCount.
	/// </summary>
	private int currScrollCount;
	private int onePageShowCount = 7;
	/// <summary>
	/// Task id to state code set in FlushItemList: 1 finished, 2 waiting to commit, 3 waiting to
	/// receive, 4 receive conditions unmet, 5 in progress.
	/// </summary>
	private Dictionary<int, int> dictTaskState = new Dictionary<int, int>();
	/// <summary>
	/// Slide-in parameter: 0 puts every row off to the left and 2.6 puts all rows in place; a
	/// negative value also counts as in place.
	/// </summary>
	private float itemPosLerp;
	private Color32 colTab1 = new Color32(181, 192, 218, 255);
	private Color32 colTab2 = new Color32(255, 238, 145, 255);
	/// <summary>
	/// Runs from -1 to 1 and then wraps, driving the arrow bob in Tick.
	/// </summary>
	private float arrowPosDelta;
	private Vector3 arrowPosUp;
	private Vector3 arrowPosDown;
	private Transform transArrowUp;
	private Transform transArrowDown;
	/// <summary>
	/// Countdown that limits the daily refresh text on the third tab to one update per second.
	/// </summary>
	private float flushDailyTaskDelta;

	public override string PrefabPath
	{
		get
		{
			return "ui/panel/task/task_ui.prefab";
		}
	}

	public override SceneGroup Group
	{
		get
		{
			return SceneGroup.FIRST;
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

	protected override void OnUIResLoaded()
	{
		// Buttons 1 to 3 are the three tabs; button 0 closes the panel.
		uiCache.listButton[0].onClick.AddListener(OnBtnClose);
		uiCache.listButton[1].onClick.AddListener(delegate
		{
			SelectTab(0);
		});
		uiCache.listButton[2].onClick.AddListener(delegate
		{
			SelectTab(1);
		});
		uiCache.listButton[3].onClick.AddListener(delegate
		{
			SelectTab(2);
		});
		// The template row becomes the first cached row, so FlushItemList only instantiates rows
		// beyond it.
		listCache.Add(uiCache.listGameObject[0].GetComponent<UICache>());
		scrollRect = uiCache.listGameObject[1].GetComponent<ScrollRectEx>();
		uiCache.listText[0].text = "";
		uiCache.listText[1].text = "";
		uiCache.listText[5].text = "";
		spListNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/task/08.png");
		spListSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/task/09.png");
		transArrowUp = uiCache.listImage[0].transform;
		transArrowDown = uiCache.listImage[1].transform;
		// The starting positions are stored so Tick can offset from them each frame instead of
		// drifting.
		arrowPosUp = transArrowUp.localPosition;
		arrowPosDown = transArrowDown.localPosition;
		// Runs the same reset path as a later reopen, so the first show starts on tab 0, row 0.
		OnReappear();
	}

	public override void InitLanguage()
	{
		uiCache.listText[6].text = T.t("task_type1");
		uiCache.listText[7].text = T.t("task_type2");
		uiCache.listText[8].text = T.t("task_type3");
		uiCache.listText[9].text = T.t("esc");
		uiCache.listText[10].text = T.t("back_close");
		uiCache.listText[11].text = T.t("u_r");
		uiCache.listText[12].text = T.t("choose");
		uiCache.listText[13].text = T.t("task_aim");
		uiCache.listText[14].text = T.t("task_award");
	}

	private void OnBtnClose()
	{
		AudioUtil.PlayClick();
		Close();
	}

	protected override void OnClose()
	{
		base.OnClose();
		ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
	}

	protected override void OnReappear()
	{
		// The panel is kept when closed, so a tab other than 0 may still be styled as active; its
		// styling is swapped back before the index is reset.
		if (currTabIndex != 0)
		{
			uiCache.listImage[currTabIndex + 2].sprite = UIUtil.GetPageTabBg2(false);
			uiCache.listImage[currTabIndex + 2].SetNativeSize();
			uiCache.listText[currTabIndex + 6].color = colTab1;
			uiCache.listImage[2].sprite = UIUtil.GetPageTabBg2(true);
			uiCache.listImage[2].SetNativeSize();
			uiCache.listText[6].color = colTab2;
		}
		currTabIndex = 0;
		currItemIndex = 0;
		FlushItemList();
		InitController();
		// Places the rows at the current slide offset at once, so they don't show at stale
		// positions before the fade runs.
		if (itemPosLerp < 1f)
		{
			FlushItemListPos();
		}
		fadeState = FadeState.Open;
	}

	private void InitController()
	{
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[8], "kb_esc", "gp_buttonEast");
		ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[9], "u_d", "gp_dpad_up", "gp_dpad_down");
	}

	protected override void Tick(float delta)
	{
		// Advancing by 2 per second and wrapping from above 1 to -1 makes d = |arrowPosDelta| * 10
		// a triangle wave, e.g. 10 at -1, 0 at 0 and 10 again at 1, so the arrows bob up to 10
		// units apart each second.
		arrowPosDelta += delta * 2f;
		arrowPosDelta = ((arrowPosDelta > 1f) ? (-1f) : arrowPosDelta);
		float d = ((!(arrowPosDelta < 0f)) ? (arrowPosDelta * 10f) : (0f - arrowPosDelta * 10f));
		transArrowUp.localPosition = arrowPosUp + Vector3.up * d;
		transArrowDown.localPosition = arrowPosDown + Vector3.down * d;
		flushDailyTaskDelta -= delta;
		// The timer keeps running down on other tabs, so switching to tab 2 updates the text on
		// the first frame.
		if (flushDailyTaskDelta <= 0f && currTabIndex == 2)
		{
			flushDailyTaskDelta = 1f;
			// Rounds up, so a remaining 0.2 seconds still shows as 1.
			int timeStr = Mathf.CeilToInt(SingletonDataPool<DplPlayer>.Instance.dailyTaskRefreshDelta);
			uiCache.listText[5].text = string.Format(T.t("daily_task_refresh"), ConvertUtils.GetTimeStr5(timeStr));
		}
	}

	protected override void InitFade(FadeState state)
	{
		switch (state)
		{
		case FadeState.Open:
			itemPosLerp = 0f;
			FlushItemListPos();
			break;
		case FadeState.BagChangeType:
			// Starts at -2.6, which FlushItemListPos treats as fully in place.
			itemPosLerp = -2.6f;
			UIManager.Instance.CloseScene<ItemTipsUI>();
			break;
		}
	}

	protected override bool DoFade(FadeState state, float delta)
	{
		if (state != FadeState.Open)
		{
			return true;
		}
		// Rising 10 per second, the slide from 0 to 2.6 takes about 0.26 seconds.
		itemPosLerp += delta * 10f;
		FlushItemListPos();
		if (itemPosLerp >= 2.6f)
		{
			// FlushDetail reads listCfg[currItemIndex], so it is skipped when the tab has no rows.
			if (maxListCount > 0)
			{
				FlushDetail();
			}
			ScrollToSelect();
			return true;
		}
		return false;
	}

	private void FlushItemListPos()
	{
		// Row i sits at x = -400 * clamp01(num + 0.2 * i), which staggers the rows. At lerp 1, num
		// is 0, so row 0 is in place and row 6 is still at -400 * 1.2 clamped to -400. At lerp 2.2
		// or more, num is -1.2 or less, so all seven rows are at 0. At lerp -2.6, num is -1.6,
		// which also puts every row at 0.
		float num = ((itemPosLerp > 0f) ? (1f - itemPosLerp) : (1f + itemPosLerp));
		// Only the first page of rows is animated; later rows keep their position.
		for (int i = 0; i < onePageShowCount; i++)
		{
			if (i >= listCache.Count)
			{
				break;
			}
			UICache uICache = listCache[i];
			Vector3 localPosition = uICache.listTransform[0].localPosition;
			localPosition.x = -400f * Mathf.Clamp01(num + (float)i * 0.2f);
			uICache.listTransform[0].localPosition = localPosition;
		}
	}

	private void FlushItemList(bool resetScroll = true)
	{
		DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
		Cfgtask[] all = Cfgtask.GetAll();
		int num = 0;
		dictTaskState.Clear();
		listCfg.Clear();
		int num2 = currTabIndex + 1;
		// Row to select after the rebuild: the first row waiting to commit, replaced by any
		// in-progress row, so the last in-progress row wins.
		int num3 = -1;
		for (int i = 0; i < all.Length; i++)
		{
			Cfgtask cfgtask = all[i];
			if (cfgtask.type != num2)
			{
				continue;
			}
			UICache uICache;
			// The cache grows by one clone of the template under listTransform[0] only when more
			// rows are needed than exist.
			if (num >= listCache.Count)
			{
				uICache = Object.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
				listCache.Add(uICache);
			}
			uICache = listCache[num];
			uICache.gameObject.SetActive(true);
			uICache.listText[0].text = T.t(cfgtask.name) + "(" + T.t("task_type" + cfgtask.type) + ")";
			int id = cfgtask.id;
			if (instance.dictFinishTask.TryGetValue(id, out var _))
			{
				uICache.listText[1].text = T.t("finish");
				uICache.listText[1].color = Color.grey;
				dictTaskState.Add(id, 1);
			}
			else if (instance.listWaitCommitTask.Contains(id))
			{
				uICache.listText[1].text = T.t("wait_commit");
				uICache.listText[1].color = Color.green;
				dictTaskState.Add(id, 2);
				if (num3 == -1)
				{
					num3 = num;
				}
			}
			else if (instance.listWaitReceiveTask.Contains(id))
			{
				uICache.listText[1].text = T.t("wait_accept");
				uICache.listText[1].color = Color.white;
				dictTaskState.Add(id, 3);
			}
			else if (instance.listWaitReceiveConditionTask.Contains(id))
			{
				uICache.listText[1].text = T.t("accept_condition_fail");
				uICache.listText[1].color = Color.black;
				dictTaskState.Add(id, 4);
			}
			else
			{
				// A task in none of the player's lists and not in progress gets no row; num is not
				// advanced, so the widget already written to is reused or hidden below.
				if (!instance.IsDoingTask(id))
				{
					continue;
				}
				uICache.listText[1].text = T.t("doing");
				uICache.listText[1].color = Color.red;
				dictTaskState.Add(id, 5);
				num3 = num;
			}
			listCfg.Add(cfgtask);
			// Highlights by the old currItemIndex, before any auto-selection below moves it.
			uICache.listImage[0].sprite = ((currItemIndex == num) ? spListSelect : spListNormal);
			num++;
		}
		maxListCount = num;
		for (int j = num; j < listCache.Count; j++)
		{
			listCache[j].gameObject.SetActive(false);
		}
		// With 7 or fewer rows there is nothing to scroll, so the step is 0.
		oneScrollDelta = ((maxListCount <= onePageShowCount) ? 0f : (1f / (float)(maxListCount - onePageShowCount)));
		if (resetScroll)
		{
			scrollRect.verticalNormalizedPosition = 1f;
			currScrollCount = 0;
		}
		else if (currScrollCount > 0 && currScrollCount > maxListCount - onePageShowCount)
		{
			currScrollCount--;
		}
		SetArrowState();
		if (num3 != -1)
		{
			// Leaves the scroll position alone and only updates the arrows. SelectList does
			// nothing when the index is unchanged, so the detail is not refreshed then.
			SelectList(num3, scrollToSelect: false);
		}
	}

	private void SelectList(bool addIndex)
	{
		// Moves the selection up or down one row; SelectList clamps at both ends.
		SelectList(currItemIndex + (addIndex ? 1 : (-1)));
	}

	private void SelectList(int index, bool scrollToSelect = true)
	{
		if (maxListCount == 0)
		{
			return;
		}
		int num = currItemIndex;
		currItemIndex = index;
		// Clamps the index into 0..maxListCount-1, e.g. -1 becomes 0 and maxListCount becomes the
		// last row.
		currItemIndex = ((currItemIndex >= 0) ? ((currItemIndex < maxListCount) ? currItemIndex : (maxListCount - 1)) : 0);
		if (currItemIndex != num)
		{
			AudioUtil.PlayClick();
			// num is the previously selected row, whose highlight is cleared.
			listCache[num].listImage[0].sprite = spListNormal;
			listCache[currItemIndex].listImage[0].sprite = spListSelect;
			if (scrollToSelect)
			{
				ScrollToSelect();
			}
			else
			{
				SetArrowState();
			}
			FlushDetail();
		}
	}

	private void ScrollToSelect()
	{
		// Keeps the selected row between the second and second-to-last visible row. With 12 rows
		// and row 8 selected, num is 5, a is 3 and b is min(7, 5) = 5, so a scroll count of 0
		// becomes 3 and rows 3 to 9 are shown, with row 8 second to last.
		int num = maxListCount - onePageShowCount;
		int a = Mathf.Clamp(currItemIndex - (onePageShowCount - 2), 0, num);
		int b = Mathf.Clamp(currItemIndex - 1, 0, num);
		currScrollCount = Mathf.Clamp(currScrollCount, a, b);
		// Normalized position 1 is the top, so each scrolled row lowers it by oneScrollDelta.
		scrollRect.verticalNormalizedPosition = 1f - (float)currScrollCount * oneScrollDelta;
		SetArrowState();
	}

	private void SetArrowState()
	{
		// The up arrow shows when rows are hidden above, the down arrow when rows remain below the
		// window.
		uiCache.listImage[0].enabled = ((currScrollCount > 0) ? true : false);
		uiCache.listImage[1].enabled = ((currScrollCount < maxListCount - onePageShowCount) ? true : false);
	}

	protected override void HandlePress(KeyCode code)
	{
		switch (code)
		{
		case KeyCode.Escape:
			AudioUtil.PlayClick();
			Close();
			break;
		case KeyCode.UpArrow:
			SelectList(addIndex: false);
			break;
		case KeyCode.DownArrow:
			SelectList(addIndex: true);
			break;
		}
	}

	private void SelectTab(bool addIndex)
	{
		int index = currTabIndex + (addIndex ? 1 : (-1));
		SelectTab(index);
	}

	private void SelectTab(int index)
	{
		// Indices outside 0..2 are ignored, so stepping past the first or last tab does nothing.
		if (index >= 0 && index <= 2)
		{
			AudioUtil.PlayPageTurning();
			uiCache.listImage[currTabIndex + 2].sprite = UIUtil.GetPageTabBg2(false);
			uiCache.listImage[currTabIndex + 2].SetNativeSize();
			uiCache.listText[currTabIndex + 6].color = colTab1;
			currTabIndex = index;
			uiCache.listImage[currTabIndex + 2].sprite = UIUtil.GetPageTabBg2(true);
			uiCache.listImage[currTabIndex + 2].SetNativeSize();
			uiCache.listText[currTabIndex + 6].color = colTab2;
			if (currTabIndex != 2)
			{
				// The refresh countdown text belongs only to tab 2, and Tick refills it there.
				uiCache.listText[5].text = "";
			}
			currItemIndex = 0;
			fadeState = FadeState.Open;
			FlushItemList();
		}
	}

	private void FlushDetail()
	{
		// Needs a non-empty listCfg; callers check maxListCount first.
		Cfgtask cfgtask = listCfg[currItemIndex];
		uiCache.listText[1].text = "";
		string text = T.t(cfgtask.desc);
		// A task missing from the map leaves value at 0, which matches no case below.
		dictTaskState.TryGetValue(cfgtask.id, out var value);
		uiCache.listImage[7].enabled = ((value == 1) ? true : false);
		TaskState taskState = SingletonDataPool<DplPlayer>.Instance.GetTaskState(cfgtask.id);
		// A positive aim_type is a role id. -1 and -2 read aim_param as (id, count) pairs of items
		// to collect or roles to kill.
		if (cfgtask.aim_type > 0)
		{
			Cfgrole cfgrole = Cfgrole.Get(cfgtask.aim_type);
			text = text + "\n" + string.Format(T.t("task_type0"), T.t(cfgrole.name));
			uiCache.listText[1].text = T.t(cfgrole.name);
		}
		else if (cfgtask.aim_type == -1)
		{
			text = text + "\n" + T.t("need_collect");
			for (int i = 0; i < cfgtask.aim_param.Length; i += 2)
			{
				Cfgitem cfgitem = Cfgitem.Get(cfgtask.aim_param[i]);
				if (cfgitem == null)
				{
					text = text + "errorid=" + cfgtask.aim_param[i] + " ";
					continue;
				}
				int num = cfgtask.aim_param[i + 1];
				// Progress slot i/2 belongs to pair i, e.g. pair index 2 reads arrAimNum[1].
				int num2 = ((taskState == null) ? 0 : taskState.arrAimNum[i / 2]);
				// Finished tasks and tasks waiting to commit always show the full count.
				num2 = ((value == 1 || value == 2) ? num : num2);
				text = text + T.t(cfgitem.name) + "（ <color=#ff0000>" + num2 + "</color>/" + num + ")";
			}
		}
		else if (cfgtask.aim_type == -2)
		{
			text = text + "\n" + T.t("need_kill");
			for (int j = 0; j < cfgtask.aim_param.Length; j += 2)
			{
				Cfgrole cfgrole2 = Cfgrole.Get(cfgtask.aim_param[j]);
				if (cfgrole2 == null)
				{
					text = text + "errorid=" + cfgtask.aim_param[j] + " ";
					continue;
				}
				int num3 = cfgtask.aim_param[j + 1];
				int num4 = ((taskState == null) ? 0 : taskState.arrAimNum[j / 2]);
				num4 = ((value == 1 || value == 2) ? num3 : num4);
				text = text + T.t(cfgrole2.name) + "（ <color=#ff0000>" + num4 + "</color>/" + num3 + ")";
			}
		}
		uiCache.listText[0].text = text;
		switch (value)
		{
		case 1:
		case 2:
		case 5:
		case 6:
			// A finish_npc of -1 means no NPC to report to, so the hint and NPC name are cleared.
			if (cfgtask.finish_npc != -1)
			{
				Cfgrole cfgrole5 = Cfgrole.Get(cfgtask.finish_npc);
				text = string.Format(T.t("get_npc_award"), T.t(cfgrole5.name));
				uiCache.listText[1].text = T.t(cfgrole5.name);
			}
			else
			{
				text = "";
				uiCache.listText[1].text = "";
			}
			break;
		case 3:
		{
			Cfgrole cfgrole6 = Cfgrole.Get(cfgtask.receive_npc);
			text = string.Format(T.t("get_npc_task"), T.t(cfgrole6.name));
			uiCache.listText[1].text = T.t(cfgrole6.name);
			break;
		}
		case 4:
			// The state 4 hint lists each prerequisite task, then the level limit when it is above
			// 0.
			text = string.Format(T.t("need")) + ((cfgtask.task_limit.Length != 0) ? T.t("finish_task") : "");
			for (int l = 0; l < cfgtask.task_limit.Length; l++)
			{
				Cfgtask cfgtask2 = Cfgtask.Get(cfgtask.task_limit[l]);
				if (cfgtask2 == null)
				{
					text = text + "errorid=" + cfgtask.task_limit[l] + " ";
				}
				else
				{
					text = text + T.t(cfgtask2.name) + " ";
				}
			}
			if (cfgtask.lv_limit > 0)
			{
				text += string.Format(T.t("level_to"), cfgtask.lv_limit);
			}
			text += T.t("can_accept");
			break;
		}
		uiCache.listText[2].text = text;
		// Shows at most two rewards from reward, read as (item id, amount) pairs, into images 5
		// and 6 and texts 3 and 4; missing pairs hide their slot.
		for (int m = 0; m < 2; m++)
		{
			int num5 = m * 2;
			if (num5 >= cfgtask.reward.Length)
			{
				uiCache.listImage[m + 5].enabled = false;
				uiCache.listText[m + 3].text = "";
				continue;
			}
			uiCache.listImage[m + 5].enabled = true;
			Cfgitem cfgitem2 = Cfgitem.Get(cfgtask.reward[num5]);
			uiCache.listImage[m + 5].sprite = ResCenter.Instance.Load<Sprite>(cfgitem2.icon);
			int num6 = cfgtask.reward[num5 + 1];
			// For item type 1 the amount is shown as a level; otherwise it is shown only when
			// above 1.
			if (cfgitem2.type != 1)
			{
				uiCache.listText[m + 3].text = ((num6 > 1) ? (T.t(cfgitem2.name) + "x" + num6) : T.t(cfgitem2.name));
			}
			else
			{
				uiCache.listText[m + 3].text = T.t(cfgitem2.name) + " lv." + num6;
			}
			uiCache.listText[m + 3].color = UIUtil.arrQualityColor[cfgitem2.quality];
		}
	}

	protected override void OnPointerUp(PointerEventData eventData)
	{
		// Drags end here too, so moving pointers are ignored to avoid selecting while scrolling.
		if (eventData.IsPointerMoving())
		{
			return;
		}
		GameObject pointerEnter = eventData.pointerEnter;
		if (pointerEnter == null)
		{
			return;
		}
		// Only a hit whose entered object is the row's own root selects that row.
		for (int i = 0; i < listCache.Count; i++)
		{
			if (listCache[i].gameObject == pointerEnter)
			{
				SelectList(i, scrollToSelect: false);
				break;
			}
		}
	}
}
