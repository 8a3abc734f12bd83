/*
 * Level-clear summary pop-up showing the map name, the three kill counters, the used time and up
 * to 30 picked-up items, refreshed each time it appears, with a Spine intro followed by its loop.
 * Space or the first button closes it and returns home with EnterHome(true). Escape or the second
 * button only closes it and calls nothing else.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Scene;

/// <summary>
/// 通关后的关卡界面
/// </summary>
class LevelPassUI : UIScene
{
    /// <summary>
    /// Pooled item slots; the first is the prefab's own item, more are cloned on demand, and
    /// surplus slots are hidden on later showings.
    /// </summary>
    List<UICache> listItem = new List<UICache>();

    public override string PrefabPath
    {
        get { return "ui/panel/other/level_pass_ui.prefab"; }
    }

    public override SceneGroup Group
    {
        get { return SceneGroup.POP; }
    }

    public override bool isFullScreen
    {
        get { return false; }
    }

    public override bool DestroyWhenClose
    {
        get { return false; }
    }

    protected override void OnUIResLoaded()
    {
        uiCache.listButton[0].onClick.AddListener(doYes);
        uiCache.listButton[1].onClick.AddListener(doNo);

        listItem.Add(uiCache.listGameObject[0].GetComponent<UICache>());

        OnReappear();
    }

    public override void InitLanguage()
    {
        uiCache.listText[1].text = T.t("monster1");
        uiCache.listText[2].text = T.t("monster2");
        uiCache.listText[3].text = T.t("monster3");
        uiCache.listText[4].text = T.t("use_time");

        uiCache.listText[9].text = T.t("space");
        uiCache.listText[10].text = T.t("go_home_map");
        uiCache.listText[11].text = T.t("esc");
        uiCache.listText[12].text = T.t("go_home_map_later");

        uiCache.listText[13].text = T.t("equip_collect");
        uiCache.listText[14].text = T.t("statistics");
    }

    protected override void OnReappear()
    {
        DplPlayer dplPlayer = SingletonDataPool<DplPlayer>.Instance;
        Cfgmap cfg = Cfgmap.Get(dplPlayer.mapId);
        // Unlike the failure panel, the title here is the map's name rather than its description.
        uiCache.listText[0].text = T.t(cfg.name);
        uiCache.listText[5].text = dplPlayer.arrKillMonsterNum[0].ToString();
        // Indexes 0 to 2 of arrKillMonsterNum fill the three count labels beside the monster1 to
        // monster3 captions.
        uiCache.listText[6].text = dplPlayer.arrKillMonsterNum[1].ToString();
        uiCache.listText[7].text = dplPlayer.arrKillMonsterNum[2].ToString();
        uiCache.listText[8].text = ConvertUtils.GetTimeStr6(dplPlayer.mapGroupUseTime / 1000);

        // 道具展示
        LogicScene logic = LogicScene.Instance;
        int count = logic.listMapPickedItem.Count;
        // Capped at 30; a list of 12 items shows 12 slots and hides any extras from earlier
        // showings.
        count = count > 30 ? 30 : count;

        for (int i = 0; i < count; i++)
        {
            if (i >= listItem.Count)
            {
                GameObject prefab = uiCache.listGameObject[0];
                GameObject go = GameObject.Instantiate(prefab, uiCache.listTransform[0]);
                listItem.Add(go.GetComponent<UICache>());
            }

            UICache cache = listItem[i];
            cache.gameObject.SetActive(true);
            AbsItem item = logic.listMapPickedItem[i];
            cache.listImage[0].sprite = UIUtil.GetIconBg(item.quality);
            cache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(item.cfg.icon);
            // Blank for a count of 1 or less.
            cache.listText[0].text = item.count > 1 ? item.count.ToString() : "";
        }

        for (int i = count; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }

        SpineGroupControl spine = uiCache.listGameObject[1].GetComponent<SpineGroupControl>();
        // ACTIVE plays first, then ACTIVE_LOOP continues.
        spine.Sequence(new SpineGroupState[]{
            SpineGroupState.ACTIVE,
            SpineGroupState.ACTIVE_LOOP
        });

        TimerUtil.SetTimeOut(0.01f, InitController);
    }

    private void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", uiCache.listImage[0], "space", new string[] { "gp_buttonSouth" });
        // Both the confirm and back icons are registered, one for each of the panel's two actions.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[1], "kb_esc", new string[] { "gp_buttonEast" });
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            // Escape closes without going home; Space closes and goes home.
            case KeyCode.Escape:
                doNo();
                break;
            case KeyCode.Space:
                doYes();
                break;
        }
    }

    void doYes()
    {
        AudioUtil.PlayClick();
        Close();
        SingletonDataPool<DplPlayer>.Instance.EnterHome(true);
    }

    /// <summary>
    /// Public, so other code can dismiss the panel the same way Escape does.
    /// </summary>
    public void doNo()
    {
        AudioUtil.PlayClick();
        Close();
    }
}
