/*
 * Shows a world-level change banner: Open(level) stores the level and its direction, then
 * OnReappear loads the matching sprites and sets fadeState to Open. InitFade puts the mask, groups
 * and root width at their start values for each direction. DoFade then runs a timed sequence
 * driven by animDelta. Opening takes about three seconds: the backdrop and icon, then the widening
 * banner with a sound, then the text. Closing fades everything out over one second and then closes
 * the scene. Tick keeps the ring spinning between the two fades, and Escape or Space starts the
 * closing fade.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorldSelectTipsUI : UIScene
{
    private UICache[] worlds;
    private RectTransform ringTrans;
    private RectTransform rootTrans;
    private CanvasGroup textGroup;
    private CanvasGroup rootGroup;

    private float maskMaxWidth;  //遮罩最大宽度
    private float maskMinWidth; //遮罩最小宽度
    private string tips;
    private int level;
    private Color hide;
    private Color show;

    private float animDelta; //动画时长
    /// <summary>
    /// halfPI and selectAniSpeed are not read anywhere in this class.
    /// </summary>
    private float halfPI = Mathf.PI / 2;
    private float selectAniSpeed = 0.5f;

    private Image mask;
    private Color maskColor;
    private Vector2 rootSize;//根节点大小

    private CanvasGroup iconGroup;

    private bool up; //是否为升级

    private string lang;//语言

    private bool playAudioEffect;

    public override string PrefabPath => "ui/panel/other/world_select_tips_ui.prefab";

    public override SceneGroup Group => SceneGroup.POP;

    public override bool isFullScreen => false;

    public override bool DestroyWhenClose => true;
    public override bool PauseGame => false;//暂停游戏
    protected override void OnUIResLoaded()
    {
        ringTrans = uiCache.listImage[2].rectTransform;//转圈
        rootGroup = uiCache.listGameObject[0].GetComponent<CanvasGroup>();
        rootTrans = uiCache.listGameObject[0].GetComponent<RectTransform>();
        textGroup = uiCache.listImage[0].GetComponent<CanvasGroup>(); //数字
        iconGroup = uiCache.listImage[5].GetComponent<CanvasGroup>(); //图标

        //遮罩开始尺寸 1000 * 600
        maskMinWidth = 1000f;


        //遮罩结尾
        maskMaxWidth = uiCache.listImage[3].rectTransform.sizeDelta.x; //黑框

        mask = uiCache.listImage[4];//底部遮罩
        maskColor = mask.color;

        rootSize[0] = maskMinWidth;
        rootSize[1] = 600f;

        // Defaults to English; InitLanguage switches to "cn" when the current language is CN.
        lang = "en";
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
        // The number sprite is chosen by the absolute level, and the text sprite by language and
        // direction, e.g. lang "en" with up gives tips_text_en_1.
        uiCache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(string.Format("ui/atlas/world_select/tips_text_num_{0}.png", level));
        uiCache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(string.Format("ui/atlas/world_select/tips_text_{0}_{1}.png", lang, up ? "1" : "0"));


        // Reset so the opening sound plays once per opening.
        playAudioEffect = false;
    }

    public override void InitLanguage()
    {
        if (T.currLanguage == LanguageType.CN)
        {
            lang = "cn";
        }

        // Builds the same text sprite path as Init, so a language change also swaps the direction
        // text.
        uiCache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(string.Format("ui/atlas/world_select/tips_text_{0}_{1}.png", lang, up ? "1" : "0"));
    }

    public void InitController()
    {
    }

    protected override void InitFade(FadeState state)
    {
        base.InitFade(state);
        this.animDelta = 0.0f;
        if (state == FadeState.Open)
        {
            // The open fade starts narrow and transparent; the close branch below starts fully
            // shown so the fade-out has a start value.
            rootSize[0] = this.maskMinWidth;

            this.rootGroup.alpha = 0.0f;

            this.textGroup.alpha = 0.0f;
            this.maskColor.a = 0.0f;
            this.mask.color = maskColor;
        }

        if (state == FadeState.Close)
        {
            rootSize[0] = this.maskMaxWidth;

            this.rootGroup.alpha = 1.0f;

            this.textGroup.alpha = 1.0f;
            this.maskColor.a = 0.75f;
            this.mask.color = maskColor;
        }
    }

    protected override bool DoFade(FadeState state, float delta)
    {
        if (state == FadeState.Open)
        {
            //黑幕出现
            if (this.animDelta <= 1)
            {
                // Phase one, animDelta 0 to 1: the backdrop and icon fade in.
                this.mask.color = maskColor;
                this.maskColor.a = Mathf.Lerp(0, 0.75f, this.animDelta);

                this.iconGroup.alpha = Mathf.Lerp(0, 1, animDelta);
            }

            //黑幕伸长
            else if (this.animDelta <= 2)
            {
                // Phase two, animDelta 1 to 2: e.g. at 1.5 the width is halfway between 1000 and
                // the frame width.
                rootSize.x = Mathf.Lerp(maskMinWidth, maskMaxWidth, animDelta - 1);
                this.rootTrans.sizeDelta = rootSize;

                this.rootGroup.alpha = Mathf.Lerp(0, 1, this.animDelta - 1);

                // Added on top of the step at the end of this method, so phases two and three run
                // at double speed.
                animDelta += delta; //稍微提前

                if (!playAudioEffect)
                {
                    playAudioEffect = true;
                    AudioUtil.Instance.Play2dEffect("Sound/ui_worldLevel.mp3");
                }
            }
            //文字跳动出现
            else
            {
                // Phase three, animDelta 2 to 3: the text fades in, also at double speed.
                this.textGroup.alpha = Mathf.Lerp(0, 1, animDelta - 2);
                this.animDelta += delta;
            }
            // The ring slows as the open fade goes on: at animDelta 1.5 it turns 0.7 - 0.58 * 0.5
            // = 0.41 degrees per frame, and 0.12 at the end.
            ringTrans.Rotate(Vector3.back * Mathf.Lerp(0.7f, 0.12f, animDelta / 3f));
        }



        if (state == FadeState.Close)
        {
            // Closing fades the whole banner out over one second of animDelta.
            this.rootGroup.alpha = Mathf.Lerp(1, 0, this.animDelta);
            this.textGroup.alpha = Mathf.Lerp(1, 0, this.animDelta);
            this.maskColor.a = Mathf.Lerp(0.75f, 0, this.animDelta);
            this.mask.color = maskColor;

            this.iconGroup.alpha = Mathf.Lerp(1, 0, animDelta);
        }

        this.animDelta += delta;
        if (animDelta > 1f)
        {
            // The opening fade reports done only once animDelta passes 3; before that, returning
            // false keeps it running.
            if (state == FadeState.Open && animDelta <= 3)
                return false;

            if (state == FadeState.Close)
            {
                // Zero alpha makes Tick stop spinning the ring after closing.
                this.maskColor.a = 0f;
                this.Close();
            }
            return true;
        }
        return false;
    }

    protected override void HandlePress(KeyCode code)
    {
        base.HandlePress(code);
        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                CloseWithAnim();
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                CloseWithAnim();
                break;
        }
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (eventData.dragging)
            return;

        GameObject go = eventData.pointerEnter;
        UICache c = go.gameObject.GetComponent<UICache>();
    }

    protected override void Tick(float delta)
    {
        if (fadeState == FadeState.Open)
            return;

        // Alpha is zero before the first open fade and after the close fade, so the ring only
        // spins while the banner is up.
        if (this.maskColor.a <= 0) //是否没开始
            return;

        animDelta += delta;
        // Matches the end speed of the opening rotation, so the spin keeps a steady rate.
        ringTrans.Rotate(Vector3.back * 0.12f);
    }

    protected override void OnClose()
    {
        ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
    }

    #region 动画

    private void CloseWithAnim()
    {
        // Switches to the close fade instead of closing at once, so DoFade plays the fade-out and
        // then calls Close.
        this.fadeState = FadeState.Close;
    }

    #endregion


    public static void Open()
    {
        UIManager.Instance.FindOrOpenScene<WorldSelectTipsUI>().OnReappear();
    }


    public static void Open(int level)
    {
        WorldSelectTipsUI ui = UIManager.Instance.FindOrOpenScene<WorldSelectTipsUI>();
        // The sign carries the direction: -2 shows level 2 going down, 3 shows level 3 going up,
        // and 0 counts as up.
        ui.level = Math.Abs(level);
        ui.up = level >= 0;
        ui.OnReappear();
    }
}
