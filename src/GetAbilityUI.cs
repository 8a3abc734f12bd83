/*
 * Floating popup that pauses the game and shows one buff's icon, name and description. OpenWith
 * finds or opens the scene and fills it from the Cfgbuff entry. It closes on Escape or on a
 * release over GameObject 0, and nothing runs on close.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal class GetAbilityUI : UIScene
{
    public override string PrefabPath => "ui/panel/soul_tree/get_ability_ui.prefab";

    public override SceneGroup Group => SceneGroup.FLOAT;
    public override bool InterruptEvent => true;
    public override bool isFullScreen => false;

    public override bool PauseGame => true;

    protected override void OnUIResLoaded()
    {
    }

    internal static void OpenWith(Cfgbuff cfgbuff)
    {
        UIManager.Instance.FindOrOpenScene<GetAbilityUI>().Init(cfgbuff);
    }


    public override void InitLanguage()
    {
        uiCache.listText[2].text = T.t("esc");
        uiCache.listText[3].text = T.t("close");
    }


    void Init(Cfgbuff cfgbuff)
    {
        uiCache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(cfgbuff.icon);
        uiCache.listText[0].text = T.t(cfgbuff.name);
        uiCache.listText[1].text = T.t(cfgbuff.desc);
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        var enter = eventData.pointerEnter;
        // Clicks elsewhere in the panel are ignored, so only this object closes it by pointer.
        if (enter == uiCache.listGameObject[0])
            Close();
    }

    protected override void OnClose()
    {
    }
    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                Close();
                break;
        }
    }
}
