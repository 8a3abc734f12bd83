/*
 * Shows a modal card reward that pauses the game. Open checks the card config, finds or opens the
 * scene, stores the id and runs OnReappear. OnReappear fills the card, starts the Spine animation
 * and blocks input. The card appears when the timeline reaches 1.1667 s, and input opens after 2
 * s. A click, Space or Escape then closes it, and closing opens HelpUI with 5.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class BlackTreeGetCardUI : UIScene
{
    public override string PrefabPath => "ui/panel/soul_tree/black_tree_get_card_ui.prefab";

    public override SceneGroup Group => SceneGroup.FIRST;

    public override bool isFullScreen => false;

    public override bool PauseGame => true;

    private float fadeDelta;
    private int cardID ;
    private bool canControl;


    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
    }
    public override void InitLanguage()
    {
        uiCache.listText[2].text = T.t("black_tree_card_get_title");
    }

    

    protected override void OnReappear()
    {
        BT_CardControl.NormalCard(uiCache.listGameObject[1].GetComponent<UICache>(),cardID);
        uiCache.listText[1].text = string.Format(T.t("black_tree_get_card_message"), T.t(Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId).name));
        // The map message is hidden for cards whose config index is -1.
        uiCache.listText[1].gameObject.SetActive(Cfgblack_tree_card.Get(cardID).index!=-1);
        SpineGroupControl spine = uiCache.listGameObject[0].GetComponent<SpineGroupControl>();
        canControl = false;
        // The card is hidden here and shown again by the timeline callback, so it appears together
        // with the animation.
        uiCache.listGameObject[1].SetActive(false);
  
        Singleton<AudioUtil>.Instance.Play2dEffect("Sound/Item_getCard_01.mp3",0);
        spine.AddTimeline(0,0,1.1667f,()=>uiCache.listGameObject[1].SetActive(true));
        TimerUtil.SetTimeOut(2f, () => { canControl = true; });
        spine.Change(SpineGroupState.ACTIVE);
    }


    public static void Open(int id)
    {
        if (Cfgblack_tree_card.Get(id) == null)
            return;
        var scene =  UIManager.Instance.FindOrOpenScene<BlackTreeGetCardUI>();
        scene.cardID = id;
        scene.fadeState = FadeState.Open;
        scene.OnReappear();
    }

    protected override void OnClose()
    {
        HelpUI.OpenWith(5);
    }

    protected override void InitFade(FadeState state)
    {
        fadeDelta = 0;
        // Starts the overlay fully opaque black; the first DoFade step replaces it with a low
        // alpha.
        uiCache.listImage[1].color = Color.black;
    }

    protected override bool DoFade(FadeState state, float delta)
    {
        // Rises six times as fast as time and caps at 1. At 60 fps each frame adds 0.1, so about
        // eight frames reach 0.8.
        fadeDelta += delta * 6;
        fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
        if(fadeDelta <= 0.8f)
            uiCache.listImage[1].color = new Color(0, 0, 0,fadeDelta);
        // The overlay alpha stops following at 0.8, which is also where the fade reports done.
        return fadeDelta >= 0.8d;
    }




    protected override void OnPointerUp(PointerEventData eventData)
    {
        if(!canControl)
            return;
        base.OnPointerUp(eventData);
        var enter = eventData.pointerEnter;
        Close();
    }
    protected override void HandlePress(KeyCode code)
    {
        if(!canControl)
            return;
        base.HandlePress(code);
        switch (code)
        {
            case KeyCode.Space:
            case KeyCode.Escape:
                Close();
                break;
        }
    }

    protected override void Tick(float delta)
    {
        base.Tick(delta);
    }
}
