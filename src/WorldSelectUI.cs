/*
 * Full-screen picker for one of three world levels, numbered 1 to 3, stored as bt_world_level on
 * the DplPlayer data. Init reads the stored level and selects it through SelectWorldLevel, which
 * owns level, the highlight and the hint text. Arrow keys, bottom buttons and clicks on the three
 * world images change or confirm the choice. Confirming a different level opens WorldSelectTipsUI
 * with a signed level, saves the new level and closes the picker. Tick pulses the highlight of the
 * selected world and turns its icon.
 */
using System;
using UI;
using UnityEngine;

public class WorldSelectUI : UIScene
{
    private UICache bottom_btn;
    private UICache[] worlds;
    private RectTransform[] worlds_trans;
    private string tips;
    private int level;
    private Color hide;
    private Color show;

    private float animDelta; //动画时长
    private float halfPI = Mathf.PI / 2;
    private float selectAniSpeed = 0.5f;

    public static void Open()
    {
        UIManager.Instance.FindOrOpenScene<WorldSelectUI>();
    }

    public override string PrefabPath => "ui/panel/other/world_select_ui.prefab";
    public override SceneGroup Group => SceneGroup.FIRST;
    public override bool isFullScreen => true;
    public override bool DestroyWhenClose => false;
    protected override void OnUIResLoaded()
    {
        // worlds is filled before OnReappear is called, because Init reads it.
        worlds = new UICache[3];
        worlds_trans = new RectTransform[3];
        worlds[0] = uiCache.listGameObject[0].GetComponent<UICache>();
        worlds_trans[0] = uiCache.listGameObject[0].GetComponent<RectTransform>();

        worlds[1] = uiCache.listGameObject[1].GetComponent<UICache>();
        worlds_trans[1] = uiCache.listGameObject[1].GetComponent<RectTransform>();

        worlds[2] = uiCache.listGameObject[2].GetComponent<UICache>();
        worlds_trans[2] = uiCache.listGameObject[2].GetComponent<RectTransform>();

        bottom_btn = uiCache.listGameObject[3].GetComponent<UICache>();

        hide = Color.clear;
        show = Color.white;

        OnReappear();

        //按钮事件
        for (int i = 0; i < 3; i++)
        {
            // Copied per iteration so each listener keeps its own index instead of sharing the
            // loop variable.
            int index = i;
            uiCache.listButton[i].onClick.AddListener(() => { this.onBottomBtnClick(index); });
        }
    }

    protected override void OnReappear()
    {
        base.OnReappear();
        Init();
        this.fadeState = FadeState.Open;

        InitController();
    }

    private void Init()
    {
        //获取存档进度
        level = 0;
        tips = T.t("world_select_tips");

        //默认高亮为当前进度

        foreach (UICache c in this.worlds)
            c.listImage[2].color = hide;

        //使用地牢判断
        SelectWorldLevel(SingletonDataPool<DplPlayer>.Instance.bt_world_level);
    }

    public override void InitLanguage()
    {
        for (int i = 0; i < worlds.Length; i++)
        {
            UICache c = worlds[i];
            c.listText[0].text = T.t(string.Format("world_select_{0}_text_0", i));
            c.listText[1].text = T.t(string.Format("world_select_{0}_text_1", i));
            c.listText[2].text = T.t(string.Format("world_select_{0}_text_2", i));
        }
    }

    public void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enhance", this.bottom_btn.listImage[0], "l_r", "gp_dpad_left", "gp_dpad_right");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Check", this.bottom_btn.listImage[1], "space", "gp_buttonSouth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "ChangeType", this.bottom_btn.listImage[2], "kb_esc", "gp_buttonEast");
    }

    protected override void InitFade(FadeState state)
    {
        base.InitFade(state);
    }

    protected override bool DoFade(FadeState state, float delta)
    {
        return false;
    }

    protected override void HandlePress(KeyCode code)
    {
        base.HandlePress(code);
        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                Close();
                break;
            case KeyCode.Space://选择
                AudioUtil.PlayClick();
                DplPlayer pl = SingletonDataPool<DplPlayer>.Instance;
                // Choosing the level already in use only shows an error and keeps the picker open.
                if (pl.bt_world_level == level)
                {
                    SysInfoUI.OpenWith(T.t("world_select_error"));
                    return;
                }

                // The sign tells the tips panel the direction, e.g. stored 3 and chosen 1 gives
                // -1, shown as a move down to level 1. It is computed before the stored level is
                // overwritten.
                WorldSelectTipsUI.Open(((pl.bt_world_level > level) ? -1 : 1) * level);
                SingletonDataPool<DplPlayer>.Instance.bt_world_level = level;
                this.Close();
                break;
            case KeyCode.RightArrow:
                AudioUtil.PlayClick();
                // Out-of-range steps are ignored by SelectWorldLevel, so stepping stops at 1 and 3
                // without wrapping.
                SelectWorldLevel(this.level + 1);
                break;
            case KeyCode.LeftArrow:
                AudioUtil.PlayClick();
                SelectWorldLevel(this.level - 1);
                break;
        }
    }

    private void onBottomBtnClick(int idx)
    {
        switch (idx)
        {
            // The first bottom button has no action here.
            case 0:

                break;
            case 1:
                HandlePress(KeyCode.Space);
                break;
            case 2:
                HandlePress(KeyCode.Escape);
                break;
            default:
                break;
        }
    }


    protected override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (eventData.dragging)
            return;

        GameObject go = eventData.pointerEnter;
        UICache c = go.gameObject.GetComponent<UICache>();

        // Images 0 to 2 stand for levels 1 to 3; clicking the level already selected confirms it,
        // any other click only selects it.
        if (go == uiCache.listImage[0].gameObject)
        {
            AudioUtil.PlayClick();
            if (level == 1)
            {
                HandlePress(KeyCode.Space);
                return;
            }
            SelectWorldLevel(1);
            return;
        }
        if (go == uiCache.listImage[1].gameObject)
        {
            AudioUtil.PlayClick();
            if (level == 2)
            {
                HandlePress(KeyCode.Space);
                return;
            }
            SelectWorldLevel(2);
            return;
        }
        if (go == uiCache.listImage[2].gameObject)
        {
            AudioUtil.PlayClick();
            if (level == 3)
            {
                HandlePress(KeyCode.Space);
                return;
            }
            SelectWorldLevel(3);
            return;
        }
    }

    protected override void Tick(float delta)
    {
        animDelta += delta;
        // Starts at a sine of 1 and repeats every 2 seconds, e.g. animDelta 1 gives radian π and
        // alpha 0.
        var radian = animDelta * Mathf.PI * selectAniSpeed + halfPI;
        var retSin = Mathf.Sin(radian);
        var ret = Math.Abs(retSin);

        if (level == 0)
            level = 1;

        // Alpha follows |sin|, so the highlight goes from full to clear and back.
        worlds[level - 1].listImage[2].color = new Color(1, 1, 1, ret);

        // Rotates by ret degrees each frame, so the icon turns fastest when the highlight is
        // brightest.
        worlds[level - 1].listImage[0].rectTransform.Rotate(new Vector3(0, 0, 1), ret);


        if (retSin == 0 && radian != 0)
            this.animDelta = 0;
    }

    protected override void OnClose()
    {
        ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
    }

    /// <summary>
    /// 设置等级
    /// </summary>
    /// <param name="_level"></param>
    private void SelectWorldLevel(int _level)
    {
        // Accepts only a new level from 1 to worlds.Length, which is 3.
        if (_level == level || _level <= 0 || _level > worlds.Length) //起点为1
            return;

        if (level > 0)
            worlds[level - 1].listImage[2].color = hide;

        //使用地牢判断
        if (SingletonDataPool<DplPlayer>.Instance.bt_world_level == _level)
            uiCache.listText[0].text = T.t("world_select_error");
        else
            uiCache.listText[0].text = string.Format(tips, T.t(string.Format("roman_{0}", _level)));

        worlds[_level - 1].listImage[2].color = show;
        this.level = _level;
    }



}
