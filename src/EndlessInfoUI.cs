/*
 * Drives the in-run endless HUD: remaining time, a shrinking time bar, the current mission text
 * and an animation when time is added. Tick refreshes once per second. Each refresh latches
 * mission completion from the scene, rewrites the mission text and calls FlushTimeBar; between
 * refreshes, Tick tweens the bar toward the size FlushTimeBar chose. When the remaining time
 * rises, FlushTimeBar holds the displayed time back by the gain while a marker flies to the clock.
 * When the flight ends, the hold is cleared and a refresh is forced, so the clock jumps to the
 * real value.
 */
using Spine;
using Spine.Unity;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class EndlessInfoUI : UIScene
{
	/// <summary>
	/// Countdown to the next once-per-second refresh; it also serves as the 1→0 tween factor for
	/// the bar.
	/// </summary>
	float tickBarDelta = 0;
	/// <summary>
	/// Phase of the time-gain animation. Above 0 it counts down from 7 at 3 per second; after
	/// landing it is set to -1 and counts back to 0 at 1 per second while the effect plays.
	/// </summary>
	float timeAddDelta = 0;
	/// <summary>
	/// Once true it stays true until OnReappear, because Tick polls the scene only while it is
	/// false.
	/// </summary>
	bool missionFinish = false;

    #region  base
    public override string PrefabPath { get { return "ui/panel/endless/endless_info_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.MAIN; } }
	public override bool InterruptEvent { get { return false; } }
	public override bool isFullScreen { get { return false; } }
	public override bool DestroyWhenClose { get { return false; } }

	protected override void OnUIResLoaded()
	{
		rtBar = uiCache.listTransform[0] as RectTransform;
		barOldSize = rtBar.sizeDelta;
		transTime = uiCache.listTransform[1];
		timeOldPos = transTime.position;
		skeleton = uiCache.listGameObject[0].GetComponent<SkeletonGraphic>();
		OnReappear();
	}

	protected override void OnReappear()
	{
	    // -1 marks that there is no previous reading, so the first FlushTimeBar is never counted
	    // as a time gain.
	    lastTime = -1;
        flyTime = 0;
        missionFinish = false;
		tickBarDelta = 1;
		barLastSize = Vector2.zero;
		transTime.gameObject.SetActive(false);
        uiCache.listGameObject[0].SetActive(false);

        var arr = Cfgglobal.ENDLESS_MAP_TIME;
        // arr[0] is the full length that the bar percentage is measured against.
        totalTime = arr[0];
		var isBossEndless = SingletonDataPool<DplPlayer>.Instance.IsEndlessBossMap();
		uiCache.listText[1].text = ConvertUtils.GetTimeStr(isBossEndless ? arr[2] : arr[1]);

		ShowMission();
	}

	public override void InitLanguage()
	{
		// While the mission is unfinished, Tick rewrites its text every second anyway, so only the
		// finished text needs refreshing here.
		if (missionFinish) {
			ShowMission();
		}
	}
	#endregion

	#region opereater
	protected override void OnClose()
	{
	}

	protected override void Tick(float delta)
	{
		tickBarDelta -= delta;
		if (tickBarDelta <= 0) {
			tickBarDelta = 1;
			if (!missionFinish) {
				missionFinish = Scene.LogicScene.Instance.hasPassGroup;
				ShowMission();
			}
			FlushTimeBar();
		} else {
			// The tween runs from barLastSize at tickBarDelta 1 to barAimSize at 0, over one
			// second.
			rtBar.sizeDelta = Vector2.Lerp(barAimSize, barLastSize, tickBarDelta);
		}

		// FlushTimeBar sets fontScale to 2 in the last five seconds; it shrinks back to 1 at 2 per
		// second, giving a 0.5 s pulse on each refresh.
		if (fontScale > 1) {
			fontScale -= delta * 2;
			fontScale = fontScale < 1 ? 1 : fontScale;
			uiCache.listText[0].transform.localScale = Vector3.one * fontScale;
		}

		if (timeAddDelta > 0) {
			timeAddDelta -= delta * 3;
			// Starting from 7, the marker stays hidden for about 1.33 s and appears once the phase
			// drops below 3. It waits at its start point until the phase reaches 1, then flies to
			// the target over the last 0.33 s.
			if (timeAddDelta < 3 && timeAddDelta > 1) {
				transTime.gameObject.SetActive(true);
			}
			timeAddDelta = timeAddDelta < 0 ? 0 : timeAddDelta;
			transTime.position = Vector3.Lerp(timeAimPos, timeOldPos, timeAddDelta > 1 ? 1 : timeAddDelta);
			if (timeAddDelta <= 0) {
				timeAddDelta = -1;
                flyTime = 0;
                // Clearing flyTime and zeroing tickBarDelta forces the next Tick to refresh with
                // the full remaining time.
                tickBarDelta = 0;
				transTime.gameObject.SetActive(false);
                uiCache.listGameObject[0].SetActive(true);
				skeleton.AnimationState.ClearTracks();
				skeleton.AnimationState.SetAnimation(0, "active", false);
			}
		} else if (timeAddDelta < 0) {
			timeAddDelta += delta;
			timeAddDelta = timeAddDelta > 0 ? 0 : timeAddDelta;
			if (timeAddDelta >= 0) {
				uiCache.listGameObject[0].SetActive(false);
			}
		}
	}
	#endregion

	void ShowMission()
	{
		var lvl = Scene.LogicScene.Instance;
		switch (lvl.mapGroupMission) {
			case 1:
				var num = lvl.GetLevelAliveMonsterNum();
				uiCache.listText[2].text = missionFinish ? T.t("mission_over_aim1") : string.Format(T.t("map_group_aim1"), num);
				break;
			case 2:
				// Case 2 looks up the target monster by mapGroupMissionParam; when none is alive,
				// the fixed aim5 text is shown.
				var monster = lvl.GetAliveMonsterByMapElementId(lvl.mapGroupMissionParam);
				if (monster == null) {
					uiCache.listText[2].text = T.t("mission_over_aim5");
					return;
				}
				uiCache.listText[2].text = string.Format(missionFinish ? T.t("mission_over_aim2") : T.t("map_group_aim2"), T.t(monster.cfg.name));
				break;
			case 3:
				uiCache.listText[2].text = missionFinish ? string.Format(T.t("mission_over_aim3"), lvl.mapGroupMissionParam / 1000) : string.Format(T.t("map_group_aim3"), lvl.mapGroupMissionParam / 1000, lvl.mapGroupMissionParam / 1000);
				break;
			case 4:
				uiCache.listText[2].text = missionFinish ? string.Format(T.t("mission_over_aim4"), lvl.mapGroupMissionParam) : string.Format(T.t("map_group_aim4"), lvl.hasKillMonsterNum, lvl.mapGroupMissionParam);
				break;
		}
	}

    RectTransform rtBar;
    Vector2 barOldSize;
    Vector2 barLastSize;
    Vector2 barAimSize;
    Vector3 timeOldPos;
    Vector3 timeAimPos;
    float fontScale;
    int lastTime = 0;
    int flyTime = 0;
    float totalTime = 0;
    Transform transTime;
    SkeletonGraphic skeleton;
	void FlushTimeBar()
	{
		int nowTime = SingletonDataPool<DplPlayer>.Instance.endlessRemainTime;
		nowTime = nowTime < 0 ? 0 : nowTime;
		nowTime /= 1000;
		// A rise in remaining seconds counts as added time: going from 40 to 55 gives flyTime 15,
		// and the clock keeps showing 40 until the flight ends.
		if (nowTime > lastTime && lastTime >= 0) {
            flyTime = nowTime - lastTime;
			transTime.position = timeOldPos;
			timeAimPos = uiCache.listTransform[2].position;
			timeAddDelta = 7;
		}
		lastTime = nowTime;
        int truthTime = nowTime - flyTime;
        truthTime = truthTime < 0 ? 0 : truthTime;
        // Five seconds or fewer starts the font pulse that Tick handles.
        fontScale = truthTime <= 5 ? 2 : 1;
        uiCache.listText[0].text = ConvertUtils.GetTimeStr(truthTime);
        // percent is the share of time used. With totalTime 300 and truthTime 120 it is 0.6, so
        // the bar aims at 40% of its original width and the 0.5–0.75 image is enabled.
        float percent = 1 - (truthTime / totalTime);

        barAimSize = barOldSize + Vector2.left * barOldSize.x * percent;
        // The tween starts from the bar's current size, or from the target itself when the
        // original size is zero.
        barLastSize = barOldSize == Vector2.zero ? barAimSize : rtBar.sizeDelta;

        uiCache.listImage[0].enabled = percent >= 0.5f && percent < 0.75f;
        uiCache.listImage[1].enabled = percent >= 0.75f;
	}
}
