/*
 * Shows a baptize result as a before-and-after pair of item tips. OpenWith finds or opens the
 * scene and stores the old and new item, and each reappearance creates two fresh tips components.
 * The open fade grows the background from zero height to its stored size, places both tips at pos1
 * showing the new and old item, plays a sound, then slides the new item's tips over to pos2.
 * Closing by button, Escape or Space recycles both components into TipsComponent.listCache and
 * clears the item references.
 */
using UnityEngine;

public class EquipBaptizeOkUI : UI.UIScene {

    public static void OpenWith(AbsItem oldEqu, Equipment equ) {
        // The items are only stored here; they are first read in DoFade, once the background has
        // finished growing.
        var ui = UI.UIManager.Instance.FindOrOpenScene<EquipBaptizeOkUI>();
        ui.Show(oldEqu, equ);
    }

    private AbsItem oldEqu;
    private AbsItem equ;

    private TipsComponent component1;
    private TipsComponent component2;

    private RectTransform rtBg;
    /// <summary>
    /// Full background size read from the prefab before InitFade zeroes it; DoFade grows the
    /// background back toward this size.
    /// </summary>
    private Vector2 bgSize;

    private Vector2 pos1;
    private Vector2 pos2;

    /// <summary>
    /// Fade progress: counts from 1 down to 0 while the background grows, then from 0 down to -1
    /// while the first tips slides.
    /// </summary>
    private float fadeDelta;

    public override string PrefabPath { get { return "ui/panel/equip_fuse/equip_baptize_ok_ui.prefab"; } }
    public override UI.SceneGroup Group { get { return UI.SceneGroup.FLOAT; } }
    public override bool InterruptEvent { get { return true; } }
    public override bool isFullScreen { get { return true; } }
    public override bool DestroyWhenClose { get { return false; } }
    public override bool PauseGame { get { return true; } }

    protected override void OnUIResLoaded() {
        uiCache.listButton[0].onClick.AddListener(Close);
        rtBg = uiCache.listTransform[0] as RectTransform;
        bgSize = rtBg.sizeDelta;
        pos1 = new Vector2(50, -10);
        pos2 = new Vector2(636, -10);

        OnReappear();
    }

    protected override void OnReappear() {
        component1 = TipsComponent.Create();
        component2 = TipsComponent.Create();

        TimerUtil.SetTimeOut(0.01f, InitController);
        var skelGraph = uiCache.listGameObject[0].GetComponent<Spine.Unity.SkeletonGraphic>();
        skelGraph.AnimationState.SetAnimation(0, T.t("fuse_title_0"), false);
        skelGraph.AnimationState.SetAnimation(1, T.t("fuse_title_1"), true);
        fadeState = UI.FadeState.Open;
    }

    /// <summary>
    /// Does the same setup for every state: a zero-size background and progress 1.
    /// </summary>
    protected override void InitFade(UI.FadeState state) {
        fadeDelta = 1;
        rtBg.sizeDelta = Vector2.zero;
    }

    protected override bool DoFade(UI.FadeState state, float delta) {
        if (fadeDelta > 0) {
            fadeDelta -= delta * 6;
            fadeDelta = fadeDelta < 0 ? 0 : fadeDelta;
            // Height is bgSize.y * (1 - fadeDelta) and width is full; e.g. bgSize.y 400 and
            // fadeDelta 0.25 give a height of 300.
            rtBg.sizeDelta = bgSize + Vector2.down * bgSize.y * fadeDelta;
            // The frame on which progress reaches 0 still returns false, so the slide phase starts
            // on the next call.
            if (fadeDelta <= 0) {
                component1.SetParent(uiCache.listTransform[0]);
                component1.SetPos(pos1, Vector2.up, Vector2.up);
                component1.Show(equ);
                component2.SetParent(uiCache.listTransform[0]);
                component2.SetPos(pos1, Vector2.up, Vector2.up);
                component2.Show(oldEqu);
				Singleton<AudioUtil>.Instance.Play2dEffect("Sound/getItem_SP02.mp3", 0f);
            }
        } else {
            fadeDelta -= delta * 4;
            fadeDelta = fadeDelta < -1f ? -1 : fadeDelta;
            // -fadeDelta runs from 0 to 1, so the new item's tips moves from pos1 to pos2 in about
            // 0.25 s while the old item's tips stays at pos1.
            component1.SetPos(Vector2.Lerp(pos1, pos2, -fadeDelta), Vector2.up, Vector2.up);
            return fadeDelta <= -1;
        }
        return false;
    }

    public override void InitLanguage() {
        // Both components are null between OnClose and the next OnReappear.
        if (component1 != null) { component1.InitLanguage(); }
        if (component2 != null) { component2.InitLanguage(); }
        uiCache.listText[0].text = T.t("yes");
    }

    private void Show(AbsItem oldEqu, AbsItem equ) {
        this.oldEqu = oldEqu;
        this.equ = equ;
    }

    private void InitController() {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "ok", uiCache.listImage[0], "space", new string[] { "gp_buttonSouth" });
    }

    protected override void Tick(float delta) { }

    protected override void OnClose() {
        component1.Recycle();
        TipsComponent.listCache.Add(component1);
        component1 = null;
        component2.Recycle();
        TipsComponent.listCache.Add(component2);
        component2 = null;
        oldEqu = null;
        equ = null;
    }

    protected override void HandlePress(KeyCode code) {
        if (code == KeyCode.Escape || code == KeyCode.Space) {
            Close();
            AudioUtil.PlayClick();
        }
    }

}
