/*
 * Failure summary pop-up. On each appearance it fills in the current map's description, the three
 * kill counters and the used time from DplPlayer, shows up to 30 items picked up on the map, and
 * starts the Spine intro followed by its loop. Its one action, reached by button, Space or Escape,
 * closes the panel and sends the player home with EnterHome(false).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Scene;

/// <summary>
/// 关卡失败界面
/// </summary>
class LevelFailUI : UIScene
{
    /// <summary>
    /// Pooled item slots; the first is the prefab's own item, more are cloned on demand, and
    /// surplus slots are hidden on later showings.
    /// </summary>
    List<UICache> listItem = new List<UICache>();

    public override string PrefabPath
    {
        get { return "ui/panel/other/level_fail_ui.prefab"; }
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

        uiCache.listText[11].text = T.t("equip_collect");
        uiCache.listText[12].text = T.t("statistics");
    }

    protected override void OnReappear()
    {
        // 通知失败了，更新文本
        DplPlayer dplPlayer = SingletonDataPool<DplPlayer>.Instance;
        Cfgmap cfg = Cfgmap.Get(dplPlayer.mapId);
        uiCache.listText[0].text = T.t(Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId).desc);
        // Indexes 0 to 2 of arrKillMonsterNum fill the three count labels that sit beside the
        // monster1 to monster3 captions.
        uiCache.listText[5].text = dplPlayer.arrKillMonsterNum[0].ToString();
        uiCache.listText[6].text = dplPlayer.arrKillMonsterNum[1].ToString();
        uiCache.listText[7].text = dplPlayer.arrKillMonsterNum[2].ToString();
        uiCache.listText[8].text = ConvertUtils.GetTimeStr6(dplPlayer.mapGroupUseTime / 1000);

        // 道具展示
        LogicScene logic = LogicScene.Instance;
        int count = logic.listMapPickedItem.Count;
        // At most 30 items are shown; with 45 picked up, only the first 30 get slots.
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
            // A count of 1 or less leaves the badge blank; only stacks of 2 or more show a number.
            cache.listText[0].text = item.count > 1 ? item.count.ToString() : "";
        }

        // Slots left over from an earlier, longer list are hidden rather than destroyed.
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
    }

    protected override void HandlePress(KeyCode code)
    {
        // Escape does the same as Space here, since the panel offers no other choice.
        if (code == KeyCode.Escape
            || code == KeyCode.Space)
        {
            doYes();
        }
    }

    void doYes()
    {
        AudioUtil.PlayClick();
        Close();
        SingletonDataPool<DplPlayer>.Instance.EnterHome(false);
    }

}
