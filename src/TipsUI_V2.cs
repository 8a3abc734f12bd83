/*
 * Shows a map name banner with an optional level preview, using a mask that grows open, holds and
 * shrinks closed. ShowMapNameTips queues through GroupInfoUI.ShowTips; its callback finds or opens
 * the scene, sets the title, calls Init and then shows or hides the level panel. Init sizes the
 * banner, resets the mask and tick and starts the open fade. DoFade animates the mask, and Tick
 * starts the close fade showTime seconds after Init once no fade is running.
 */
using Scene;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class TipsUI_V2 : UIScene
{
    float startMaskSize = 20;
    float endMaskSize = 110;

    string title;
    string desc;

    RectTransform maskTrans;
    RectTransform linesTrans;

    float maskHeight = 20;
    float showTime = 2;
    float alpha;

    CanvasGroup rootGroup;
    float tick;

    public override string PrefabPath { get { return "ui/panel/other/tips_ui_v2.prefab"; } }
    public override bool isFullScreen { get { return false; } }
    public override bool PauseGame { get { return false; } }
    public override SceneGroup Group { get { return SceneGroup.FIRST; } }
    public override bool InterruptEvent { get { return false; } }

    protected override void OnUIResLoaded()
    {
        OnReappear();
    }

    protected override void OnReappear()
    {
    }

    void Init()
    {
        fadeState = FadeState.None;
        uiCache.listText[0].text = title;
        // The banner width is the title's preferred width but at least 600, with height 110: a
        // 450-wide title gives 600, a 720-wide title gives 720.
        uiCache.listGameObject[0].GetComponent<RectTransform>().sizeDelta = new Vector2(uiCache.listText[0].preferredWidth < 600 ? 600 : uiCache.listText[0].preferredWidth, 110);
        maskHeight = startMaskSize;
        rootGroup = rootGameObject.GetComponent<CanvasGroup>();
        rootGroup.alpha = 1;
        tick = 0;
        uiCache.listGameObject[0].SetActive(true);
        uiCache.listGameObject[1].SetActive(true);
        uiCache.listGameObject[2].SetActive(true);
        maskTrans = uiCache.listTransform[0] as RectTransform;
        linesTrans = uiCache.listTransform[1] as RectTransform;
        SetMaskHeight(startMaskSize);
        fadeState = FadeState.Open;
    }

    public static void ShowMapNameTips(string name, bool showLevel = true)
    {
        GroupInfoUI.ShowTips(() =>
        {
            TipsUI_V2 tipsUI = UIManager.Instance.FindOrOpenScene<TipsUI_V2>();
            tipsUI.title = T.t(name);
            tipsUI.Init();
            DplPlayer player = DplPlayer.Instance;
            // The level panel appears only on RANDOM-themed maps and only when showLevel is true;
            // in every other case it is hidden.
            if(player.IsThemeMap(MapTheme.RANDOM) && showLevel)
            {
                tipsUI.uiCache.listGameObject[3].SetActive(true);
                //挖矿不显示难度
                tipsUI.uiCache.listGameObject[3].SetActive(Cfgmap.Get(DplPlayer.Instance.mapId).type != 6);
                // The panel's UICache is filled from the current map level through
                // BT_LevelControl.PreviewLevel.
                if (LogicScene.Instance.hasPassGroup && DplPlayer.IsBoosCard(player.GetBTCardByMap()))
                {
                    BT_LevelControl.PreviewLevel(tipsUI.uiCache.listGameObject[3].GetComponent<UICache>(), player.GetMapLevel());
                }
                else
                {
                    BT_LevelControl.PreviewLevel(tipsUI.uiCache.listGameObject[3].GetComponent<UICache>(), player.GetMapLevel());
                }
            }
            else
            {
                tipsUI.uiCache.listGameObject[3].SetActive(false);
            }
        });
    }

    void SetMaskHeight(float height)
    {
        // Changes only the heights and keeps the current width.
        float x = maskTrans.sizeDelta.x;
        maskTrans.sizeDelta = new Vector2(x, height);
        linesTrans.sizeDelta = new Vector2(x, height);
    }

    protected override bool DoFade(FadeState fadeState, float delta)
    {
        switch (fadeState)
        {
            case FadeState.Open:
                return NormalOpenAnimation(delta);
            case FadeState.Close:
                // A repeat Init during the close (tick back under showTime) opens again.
                return tick < showTime ? NormalOpenAnimation(delta) : NormalCloseAnimation(delta);
            default:
                break;
        }
        return false;
    }

    bool NormalOpenAnimation(float delta)
    {
        // Grows at 100 per second; 20 to 110 takes 0.9 seconds, then the animation reports
        // completion.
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
        // Shrinks at 100 per second. Once the mask is at 70 or below, alpha falls at 5 per second
        // from the 1 set in Tick, and the scene closes when alpha reaches 0.
        if (maskHeight <= startMaskSize + 50)
        {
            alpha -= delta * 5;
            if (alpha <= 0)
            {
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

    protected override void Tick(float delta)
    {
        tick += delta;
        if (tick >= showTime)
        {
            // The close starts only after showTime seconds, once the open animation is no longer
            // running.
            if (fadeState == FadeState.None)
            {
                fadeState = FadeState.Close;
                alpha = 1;
            }
        }
    }
}
