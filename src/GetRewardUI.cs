/*
 * Pops up a reward list built from item id and count pairs and sizes its panel to the rows shown.
 * OpenWith hands the pairs, an optional callback and an int to Init, which fills pooled cells five
 * per row and resizes the panel. Closing by Escape or by releasing over the second listed object
 * runs the callback once with that int.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

class GetRewardUI : UIScene
{
    int actionParam;
    Action<int> callback;
    List<UICache> listCache = new List<UICache>();
    public static GetRewardUI OpenWith(int[] arr, Action<int> callback = null, int actionParam = 0)
    {
        GetRewardUI ui = UIManager.Instance.FindOrOpenScene<GetRewardUI>(true);
        ui.Init(arr,callback,actionParam);
        return ui;
    }

    public override string PrefabPath
    {
        get
        {
            return "ui/panel/other/get_reward_ui.prefab";
        }
    }

    public override SceneGroup Group
    {
        get
        {
            return SceneGroup.POP;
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
        // The template cell is also the first pooled cell; it stays hidden until Init uses it.
        listCache.Add(uiCache.listGameObject[0].GetComponent<UICache>());
        this.uiCache.listGameObject[0].SetActive(false);
    }

    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("esc");
        uiCache.listText[1].text = T.t("back_close");
        uiCache.listText[2].text = T.t("get_reward_title");
    }

    public static void Open()
    {
        // Builds seven pairs with ids counting up from 90001, each with count 1.
        List<int> list = new List<int>(45);
        for (int i = 0; i < 7; i++)
        {
            list.Add(90001 + i);
            list.Add((1));
        }
        OpenWith(list.ToArray(),null,0);
    }

    protected override void OnClose()
    {
        if (callback != null)
            callback(actionParam);
        // Cleared so the callback runs only once per OpenWith.
        callback = null;
    }

    void Init(int[] arr, Action<int> callback,int actionParam)
    {
        this.callback = callback;
        this.actionParam = actionParam;
        int showCid = 0;
        // arr holds pairs, so its length must be even: arr[i] is the item id and arr[i+1] the
        // count. Cells beyond the pool are instantiated from the template under the first listed
        // transform.
        for (int i = 0; i < arr.Length; i += 2)
        {
            if (showCid >= listCache.Count)
            {
                GameObject item_go = UnityEngine.Object.Instantiate(this.uiCache.listGameObject[0], this.uiCache.listTransform[0]);
                this.listCache.Add(item_go.GetComponent<UICache>());
            }
            UICache uic = listCache[showCid];
            Cfgitem cfg = Cfgitem.Get(arr[i]);
            uic.gameObject.SetActive(true);
            uic.listText[1].text = T.t(cfg.name);
            uic.listText[1].color = UIUtil.arrQualityColor[cfg.quality];
            uic.listText[0].text = T.t(arr[i+1]);
            uic.listImage[0].sprite = UIUtil.GetIconBg(cfg.quality);
            uic.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
            showCid++;
        }

        // Rows hold five cells, 100 units tall with 35 between rows, and the panel adds 260.
        // Example: 7 rewards give 2 rows, content 235, panel 495. From 31 rewards (7 rows, content
        // 910) the panel would pass 1060, so it is fixed at 712 by 1060; otherwise it keeps its
        // width, which olderHei holds.
        int perLine = Mathf.CeilToInt((float)showCid / 5);
        int conHei = perLine * 100 + (perLine - 1)*35;
        float older = this.uiCache.listTransform[2].GetComponent<RectTransform>().sizeDelta.x;
        int totalHei = 260 + conHei;
        float olderHei = ((RectTransform)this.uiCache.listTransform[1]).sizeDelta.x;
        if (totalHei > 1060)
        {
            ((RectTransform)this.uiCache.listTransform[1]).sizeDelta = new Vector2(712, 1060);
        }
        else
        {
            ((RectTransform)this.uiCache.listTransform[1]).sizeDelta = new Vector2(olderHei, totalHei);
        }
        this.uiCache.listTransform[2].GetComponent<RectTransform>().sizeDelta = new Vector2(older, conHei);
        // Cells left over from a longer earlier list are hidden.
        for (int i = showCid; i < listCache.Count; i++)
        {
            listCache[i].gameObject.SetActive(false);
        }
        this.InitController();
    }

    void InitController()
    {
        ControllerIconManager.Instance.RegisButton(this.rootGameObject.name, "Back", this.uiCache.listImage[0], "kb_esc", new string[] { "gp_buttonEast" });
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (eventData.pointerEnter == this.uiCache.listGameObject[1])
        {
            Close();
        }
    }

    protected override void HandlePress(KeyCode code)
    {
        if (code == KeyCode.Escape)
        {
            AudioUtil.PlayClick();
            Close();
        }
    }
}
