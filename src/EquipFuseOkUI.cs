/*
 * Shows an equipment fusion result panel that pauses the game. When the panel opens, it collapses
 * its background, plays Spine title animations and grows the background back to its laid-out size.
 * When that finishes, it places an item tips card on the background and plays a sound. Closing by
 * button, Escape or Space returns the tips component to a shared cache.
 */
using Spine.Unity;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipFuseOkUI : UIScene
{

    /// <summary>
    /// Opens or reuses the panel and gives it the equipment; the item is stored by Show and read
    /// only when DoFade finishes the background animation.
    /// </summary>
    public static void OpenWith(Equipment equ)
    {
        EquipFuseOkUI ui = UIManager.Instance.FindOrOpenScene<EquipFuseOkUI>(true, false);
        ui.Show(equ);
    }

    public override string PrefabPath => "ui/panel/equip_fuse/equip_fuse_ok_ui.prefab";


    public override SceneGroup Group => SceneGroup.FLOAT;
    public override bool InterruptEvent => true;

    public override bool isFullScreen => true;
    public override bool DestroyWhenClose => false;
    public override bool PauseGame => true;



    AbsItem item;

    TipsComponent component;

    private RectTransform rtBg;         //背景
    private Vector2 bgSize;             //背景大小
    private float fadeDelta;            //背景动画临时参数，用sizeDelta完成动画

    protected override void OnUIResLoaded()
    {
        uiCache.listButton[0].onClick.AddListener(Close);

        rtBg = uiCache.listTransform[0] as RectTransform;
        // Records the laid-out background size as the target that the open animation grows back
        // to.
        bgSize = rtBg.sizeDelta;

        OnReappear();
    }

    protected override void OnReappear()
    {
        component = TipsComponent.Create();
        // Registration of the controller button icon is delayed by 0.01 seconds rather than done
        // at once.
        TimerUtil.SetTimeOut(0.01f, InitController);

        SkeletonGraphic ske = uiCache.listGameObject[0].GetComponent<SkeletonGraphic>();
        // Track 0 plays the intro once while track 1 loops, so both layers run together.
        ske.AnimationState.SetAnimation(0, T.t("fuse_title_0"), false);
        ske.AnimationState.SetAnimation(1, T.t("fuse_title_1"), true);

        fadeState = FadeState.Open;
    }

    protected override void InitFade(FadeState state)
    {
        fadeDelta = 1;
        // The background starts collapsed before the first DoFade step.
        rtBg.sizeDelta = Vector2.zero;
    }
    protected override bool DoFade(FadeState state, float delta)
    {

        // Falls by six per unit of delta, so the grow takes about 1/6 of a unit; height is
        // bgSize.y*(1-fadeDelta), so fadeDelta 0.25 gives three quarters height, while width is
        // full from the first step.
        fadeDelta -= delta * 6;
        fadeDelta = fadeDelta < 0 ? 0 : fadeDelta;
        rtBg.sizeDelta = bgSize + Vector2.down * bgSize.y * fadeDelta;

        if (fadeDelta <= 0)
        {
            // Once the panel is fully open, the tips card is attached to the background at a fixed
            // offset and filled with the item, and returning true ends the fade.
            component.SetParent(uiCache.listTransform[0]);
            component.SetPos((Vector3)(new Vector2(343, -10)), Vector2.up, Vector2.up);
            component.Show(item, null, false);
            Singleton<AudioUtil>.Instance.Play2dEffect("Sound/getItem_SP02.mp3", 0);

            return true;
        }
        return false;
    }

    public override void InitLanguage()
    {
        if (component != null)
            component.InitLanguage();
        uiCache.listText[0].text = T.t("yes");
    }

    private void Show(AbsItem item)
    {
        this.item = item;
    }

    private void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "ok", uiCache.listImage[0], "space", "gp_buttonSouth");
    }

    protected override void Tick(float delta)
    {

    }

    protected override void OnClose()
    {
        // Hands the component to TipsComponent.listCache and clears both references; OnReappear
        // creates a new one the next time the panel is shown.
        component.Recycle();
        TipsComponent.listCache.Add(component);
        component = null;
        item = null;
    }

    protected override void HandlePress(KeyCode code)
    {
        // Escape and Space both close the panel, and Space matches the key registered in
        // InitController.
        if (code == KeyCode.Escape || code == KeyCode.Space)
        {
            Close();
            AudioUtil.PlayClick();
        }
    }
}
