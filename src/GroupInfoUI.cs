/*
 * Shows a map-group mission banner and runs queued tip callbacks, and it also hosts a roguelike
 * buff tab. Tick polls the mission state from LogicScene once per second while neither the banner
 * timer nor the tip timer is running. When a mission check passes, CheckMapMission sets showTips
 * and calls ShowMission, which fills the banner and starts a 2.5-second timer. Queued tips run one
 * at a time only after the banner timer has ended, and each one holds back the next for 2.5
 * seconds.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

internal class GroupInfoUI : UIScene
{
	private CanvasGroup canvasGroupBig;
	private float tickDelta;
	private float hideMissionDelta;
	private float showTipsDelta;
	private Vector3 oldPosBigRoot;
	private Vector3 oldPosIcon;
	/// <summary>
	/// Set before each ShowMission call by CheckMapMission; ShowMission picks the alternate text
	/// when it is true, and OnReappear clears it so the checks can fire again.
	/// </summary>
	public bool showTips = false;
	public RogueLikeBuffTab _rogueLikeBuffTab;

	public List<Action> tips;

	public override string PrefabPath => "ui/panel/main/group_info_ui.prefab";

	public override SceneGroup Group => SceneGroup.MAIN;

	public override bool isFullScreen => false;

	public override bool DestroyWhenClose => false;

	protected override void OnUIResLoaded()
	{
		// Transform 0 is the banner root, 1 the icon and 2 the buff tab host; ShowMission restores
		// the cached positions each time it shows the banner.
		canvasGroupBig = uiCache.listTransform[0].GetComponent<CanvasGroup>();
		oldPosBigRoot = uiCache.listTransform[0].localPosition;
		oldPosIcon = uiCache.listTransform[1].localPosition;
		_rogueLikeBuffTab = new RogueLikeBuffTab();
		AddSubUI(_rogueLikeBuffTab, uiCache.listTransform[2]);

		uiCache.listButton[0].onClick.AddListener(delegate
		{
			UIManager.Instance.FindOrOpenScene<CurrRoguelikeUI>(true, false);
		});
		// The queue must exist before Tick reads tips.Count.
		tips = new List<Action>();
		OnReappear();
	}

	protected override void OnReappear()
	{
		showTips = false;
		canvasGroupBig.gameObject.SetActive(false);
		_rogueLikeBuffTab.isShow = true;
		_rogueLikeBuffTab.abilityCloseAnim = true;
		hideMissionDelta = 0f;
	}

	/// <summary>
	/// 将一段文字显示在关卡信息处
	/// </summary>
	/// <param name="tip"></param>
	public static void ShowTips(Action tip)
	{
		// Opens the panel if it is absent; the tip only runs later, when Tick takes it from the
		// front of the queue.
		GroupInfoUI sceneUI = UIManager.Instance.FindOrOpenScene<GroupInfoUI>(true, false);
		sceneUI.tips.Add(tip);
	}

    // 显示过关文字
    public void ShowMission()
    {
        var scene = Scene.LogicScene.Instance;
        uiCache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/main/mission_" + scene.mapGroupMission + ".png");
        uiCache.listTransform[0].localPosition = oldPosBigRoot;
        uiCache.listTransform[0].localScale = Vector3.one;
        uiCache.listTransform[1].localPosition = oldPosIcon;

        var lgcScene = Scene.LogicScene.Instance;
        // Mission values outside these four cases leave the previous text in place.
        switch (scene.mapGroupMission)
        {
            case (int)MAP_GROUP_MISSION.KILL_ALL_MONSTER:
                int num = lgcScene.GetLevelAliveMonsterNum();
                uiCache.listText[0].text = showTips ? T.t("mission_over_aim1") : string.Format(T.t("map_group_aim1"), num);
                break;

            case (int)MAP_GROUP_MISSION.KILL_TARGET_MONSTER:
                Scene.LgcMonster monster = lgcScene.GetAliveMonsterByMapElementId(lgcScene.mapGroupMissionParam);
                if (monster == null)
                {
                    uiCache.listText[0].text = T.t("mission_over_aim5");
                }
                else
                {
                    uiCache.listText[0].text = string.Format(showTips ? T.t("mission_over_aim2") : T.t("map_group_aim2"), T.t(monster.cfg.name));
                }
                break;

            case (int)MAP_GROUP_MISSION.SURVIVE_DURATION:
                // The parameter is divided by 1000 with integer division, so 90500 shows as 90.
                uiCache.listText[0].text = showTips ? string.Format(T.t("mission_over_aim3"), scene.mapGroupMissionParam / 1000) : string.Format(T.t("map_group_aim3"), scene.mapGroupMissionParam / 1000, scene.mapGroupMissionParam / 1000);
                break;

            case (int)MAP_GROUP_MISSION.KILL_MONSTER_COUNT:
                uiCache.listText[0].text = showTips ? string.Format(T.t("mission_over_aim4"), scene.mapGroupMissionParam) : string.Format(T.t("map_group_aim4"), scene.hasKillMonsterNum, scene.mapGroupMissionParam);
                break;
        }

        canvasGroupBig.gameObject.SetActive(true);
        canvasGroupBig.alpha = 0f;
        // Tick counts this down, fades the banner and hides it once the value reaches zero.
        hideMissionDelta = 2.5f;
    }

	public void FlushAllRogueAbility()
	{
		_rogueLikeBuffTab.FlushAllRogueAbility();
	}

    public static bool IsShow()
	{
		GroupInfoUI groupInfoUI = UIManager.Instance.FindScene<GroupInfoUI>();
		if (groupInfoUI == null) {
			return false;
		}
		return groupInfoUI.hideMissionDelta > 0;
	}

	/// <summary>
	/// Used only for KILL_TARGET_MONSTER. While the target is alive, the banner shows once. On the
	/// first check after the target is gone, showTips is reset so the banner shows a second time
	/// with the mission_over_aim5 text.
	/// </summary>
	private bool missionOver = false;

	private void CheckMapMission()
	{
		var lgcScene = Scene.LogicScene.Instance;
		switch (lgcScene.mapGroupMission)
		{
			case (int)MAP_GROUP_MISSION.KILL_ALL_MONSTER:
				int num = lgcScene.GetLevelAliveMonsterNum();
				if (num == 0 && showTips == false)
				{
					showTips = true;
					ShowMission();
				}
				break;

			case (int)MAP_GROUP_MISSION.KILL_TARGET_MONSTER:
				{
					Scene.LgcMonster monster = lgcScene.GetAliveMonsterByMapElementId(lgcScene.mapGroupMissionParam);
					if (monster == null)
					{
						if (!missionOver)
						{
							missionOver = true;
							showTips = false;
						}

						if (showTips == false)
						{
							showTips = true;
							ShowMission();
						}
					}
					else
					{
						tempText = monster.cfg.name;
						if (showTips == false)
						{
							showTips = true;
							missionOver = false;
							ShowMission();
						}
					}
				}
				break;

			case (int)MAP_GROUP_MISSION.SURVIVE_DURATION:
				if (lgcScene.stayLevelTime <= 0 && !showTips)
				{
					showTips = true;
					ShowMission();
				}
				break;

			case (int)MAP_GROUP_MISSION.KILL_MONSTER_COUNT:
				if (lgcScene.hasKillMonsterNum >= lgcScene.mapGroupMissionParam && showTips == false)
				{
					showTips = true;
					ShowMission();
				}
				break;
		}
	}

	public string tempText = "";

	protected override void Tick(float delta)
	{
		tickDelta -= delta;
		// Polling pauses while the banner or a tip is in progress, so a new banner never
		// interrupts one that is showing.
		if (tickDelta <= 0 && hideMissionDelta <= 0 && showTipsDelta <= 0)
		{
			tickDelta = 1.0f;
			CheckMapMission();
		}
		else
		{
			if (hideMissionDelta > 0)
			{
				if (!showTips)
					Scene.LogicFrame.pauseInput = true;
				if (showTips)
					canvasGroupBig.alpha += delta * 2;
				hideMissionDelta -= delta;
				if (hideMissionDelta <= 0)
				{
					if (!showTips)
						Scene.LogicFrame.pauseInput = false;
					canvasGroupBig.gameObject.SetActive(false);
				}
				else if (hideMissionDelta < 0.5f)
				{
					canvasGroupBig.alpha -= delta * 4;
				}
			}
			else if (tips.Count > 0 && showTipsDelta <= 0 && hideMissionDelta <= 0)
			{
				showTipsDelta = 2.5f;
				tips[0].Invoke();
				tips.RemoveAt(0);
			}
		}

		// The tip timer stays frozen while GetSacredUI is shown, which delays the next tip.
		if (showTipsDelta > 0 && !GetSacredUI.IsShow())
		{
            showTipsDelta -= delta;
        }
	}
}
