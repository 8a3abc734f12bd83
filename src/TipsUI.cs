/*
 * Shows a banner tip in one of two modes chosen by state: 0 draws a title and description inside a
 * mask that grows and shrinks, and 1 fades in only the map name. The static entry points store the
 * texts and state on the found or opened scene and call Init, which sets the title and starts the
 * open fade. InitFade resets the animation fields for the mode, DoFade runs the mode's open or
 * close animation each frame, and Tick starts the close fade showTime seconds after that reset
 * once no fade is running. The scene also listens for task completion to announce the follow-up
 * task.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
using Scene;

public class TipsUI : UIScene
{
    public int state;//0通常模式，1地图名字

    string title;
    string desc;

    /// <summary>
    /// Mask height in units at the start and end of the open animation.
    /// </summary>
    float startMaskSize = 20;
    float endMaskSize = 110;

    RectTransform maskTrans;
    RectTransform linesTrans;

    float maskHeight = 20;
    float showTime = 2;
    float alpha;

    CanvasGroup rootGroup;
    /// <summary>
    /// Seconds since the last fade start; Tick compares it with showTime.
    /// </summary>
    float tick;//计时器

    /// <summary>
    /// Set by Init and cleared when the normal close ends; Tick starts a close only while it is
    /// true.
    /// </summary>
    bool open;

    public override string PrefabPath { get { return "ui/panel/other/tips_ui.prefab"; } }
    public override bool isFullScreen { get { return false; } }
    public override bool PauseGame { get { return false; } }
    public override SceneGroup Group { get { return SceneGroup.FIRST; } }
    public override bool InterruptEvent { get { return false; } }
    public override bool DestroyWhenClose { get { return false; } }

    protected override void OnUIResLoaded()
    {
        // Subscribed once when the prefab loads; the handler is static.
        EventCenter.onTaskFinish += ShowTaskTips;
        rootGameObject.GetComponent<CanvasGroup>().alpha = 0;
        open = false;
    }

    void Init()
    {
        uiCache.listText[0].text = title;
        fadeState = FadeState.Open;
        open = true;
    }

    void InitNormal()
    {
        uiCache.listGameObject[0].SetActive(true);
        uiCache.listGameObject[1].SetActive(true);
        uiCache.listGameObject[2].SetActive(true);
        uiCache.listText[1].text = desc;
        maskTrans = uiCache.listTransform[0] as RectTransform;
        linesTrans = uiCache.listTransform[1] as RectTransform;
        SetMaskHeight(startMaskSize);
        rootGroup.alpha = 1;
        maskHeight = startMaskSize;
        tick = 0;
        alpha = 1;
    }

    void SetMaskHeight(float height)
    {
        // While no fade runs the mask keeps its current size.
        if (fadeState == FadeState.None)
        {
            return;
        }

        float x = maskTrans.sizeDelta.x;
        // Only the height changes; the width stays as laid out, and the line frame follows the
        // mask.
        maskTrans.sizeDelta = new Vector2(x, height);
        linesTrans.sizeDelta = new Vector2(x, height);
    }

    void InitMapName()
    {
        uiCache.listGameObject[0].SetActive(false);
        uiCache.listGameObject[1].SetActive(false);
        uiCache.listGameObject[2].SetActive(false);
    }

    public static void ShowMapNameTips(string name)
    {
        TipsUI tipsUI = UIManager.Instance.FindOrOpenScene<TipsUI>();
        tipsUI.title = T.t(name);
        tipsUI.state = 1;
        tipsUI.Init();
    }

    public static void ShowTips(string title, string desc)
    {
        // While GetSacredUI is open the tip waits until that scene closes.
        GetSacredUI ui = UIManager.Instance.FindScene<GetSacredUI>();
        if (ui == null)
        {
            DoShowTips(title, desc);
            return;
        }
        ui.onClose += () =>
        {
            DoShowTips(title, desc);
        };
    }

    static void DoShowTips(string title, string desc)
    {
        // The tip goes through GroupInfoUI.ShowTips, which receives the code that opens and fills
        // this scene as a callback.
        GroupInfoUI.ShowTips(() =>
        {
            TipsUI tipsUI = UIManager.Instance.FindOrOpenScene<TipsUI>();
            tipsUI.state = 0;
            tipsUI.title = T.t(title);
            tipsUI.desc = T.t(desc);
            tipsUI.Init();
        });
    }

    //淡入淡出动画
    protected override void InitFade(FadeState state)
    {
        base.InitFade(state);
        // Every fade start resets alpha, mask height and tick, then applies the mode. Normal mode
        // sets alpha back to 1 at once, while map name mode starts from 0 to fade in.
        rootGroup = rootGameObject.GetComponent<CanvasGroup>();
        rootGroup.alpha = 0;
        maskHeight = startMaskSize;
        tick = 0;
        alpha = 0;
        switch (this.state)
        {
            case 0:
                InitNormal();
                break;
            case 1:
                InitMapName();
                break;
        }
    }

    //播放动画
    protected override bool DoFade(FadeState fadeState, float delta)
    {
        // Dispatches on fade phase and mode; any other phase or mode returns false.
        switch (fadeState)
        {
            case FadeState.Open:
                switch (state)
                {
                    case 0:
                        return NormalOpenAnimation(delta);
                    case 1:
                        return MapNameOpenAnimation(delta);
                }
                break;
            case FadeState.Close:
                switch (state)
                {
                    case 0:
                        return NormalCloseAnimation(delta);
                    case 1:
                        return MapNameCloseAnimation(delta);
                }
                break;
            default:
                break;
        }
        return false;
    }

    //显示更新的任务。
    public static void ShowTaskTips(int taskId)
    {
        if(taskId == -1)
        {
            return;
        }
        // Task -1 is ignored, and a task with next_id 0 has no follow-up; otherwise the next
        // task's name is announced.
        var cfg = Cfgtask.Get(taskId);
        if(cfg.next_id == 0)
        {
            return;
        }
        cfg = Cfgtask.Get(cfg.next_id);
        ShowTips("task_update", cfg.name);
    }

    #region fade

    bool NormalOpenAnimation(float delta)
    {
        // The mask grows at 100 per second, so 20 to 110 takes 0.9 seconds before the animation
        // reports completion.
        maskHeight += delta * 100;
        if (maskHeight >= endMaskSize)
        {
            return true;
        }
        SetMaskHeight(maskHeight);
        return false;
    }

    bool NormalCloseAnimation(float delta)
    {
        // The mask shrinks at 100 per second from 110. Once it is at 70 or below, after about 0.4
        // seconds, alpha falls at 5 per second and the tip closes about 0.2 seconds later. The
        // shrink stops at 20.
        if(maskHeight <= startMaskSize + 50)
        {
            alpha -= delta * 5;
            if (alpha <= 0)
            {
                open = false;
                rootGroup.alpha = 0;
                Close();
                return true;
            }
            rootGroup.alpha = alpha;
        }
        if (maskHeight > startMaskSize)
        {
            maskHeight -= delta * 100;
        }
        SetMaskHeight(maskHeight);
        return false;
    }

    bool MapNameOpenAnimation(float delta)
    {
        // The map name fades in and out linearly, one second each way.
        alpha += delta;
        if (alpha >= 1)
        {
            return true;
        }
        rootGroup.alpha = alpha;
        return false;
    }

    bool MapNameCloseAnimation(float delta)
    {
        alpha -= delta;
        if (alpha <= 0)
        {
            Close();
            return true;
        }
        rootGroup.alpha = alpha;
        return false;
    }

    #endregion

    protected override void Tick(float delta)
    {
        tick += delta;
        // The close starts only after showTime seconds, once the open fade has finished (fadeState
        // None) and the tip is open.
        if(tick >= showTime)
        {
            if(fadeState == FadeState.None)
            {
                if (open)
                {
                    fadeState = FadeState.Close;
                    alpha = 1;
                }
            }
        }
    }

    public static bool IsShow()
    {
        return UIManager.Instance.FindScene<TipsUI>() == null;
    }
}
