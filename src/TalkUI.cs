/*
 * Shows a speech bubble that follows a world object for five seconds. OpenWith finds or opens the
 * single HUD scene and calls Init, which picks one of three bubble layouts by type, fills its name
 * and text and restarts the timer. Tick fades the bubble in, tracks the bound transform through
 * the main camera each frame, and fades it out over the last second before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

class TalkUI : UIScene
{
    public static void OpenWith(Transform transBind, Vector3 offset, string name, string text, int type) //1左，2右
    {
        UIManager.Instance.FindOrOpenScene<TalkUI>().Init(transBind, offset, name, text, type);
    }

    public override string PrefabPath { get { return "ui/panel/other/talk_ui.prefab"; } }
    public override bool InterruptEvent { get { return false; } }
    public override SceneGroup Group { get { return SceneGroup.HUD; } }
    public override bool isFullScreen { get { return false; } }

    /// <summary>
    /// Last screen position used for placement; the bubble moves only when the target's screen
    /// point shifts by more than 1 pixel.
    /// </summary>
    Vector3 lastScreenPos;
    Transform transBind; //绑定这个脚本的对象的位置。
    Vector3 offset;

    CanvasGroup cg;

    protected override void OnUIResLoaded()
    {
        cg = rootGameObject.GetComponent<CanvasGroup>();
    }

    float closeDelta; //结束时间

    void Init(Transform transBind, Vector3 offset, string name, string text, int type)
    {
        // type is 1, 2 or 3 and selects the layout; only the matching one of the three is active.
        uiCache.listGameObject[0].SetActive(type == 1);
        uiCache.listGameObject[1].SetActive(type == 2);
        uiCache.listGameObject[2].SetActive(type == 3);
        this.transBind = transBind;
        this.offset = offset;

        // The name goes in text entry type-1 and the text in entries type+2 and type+5, so type 2
        // uses entries 1, 4 and 7.
        uiCache.listText[type - 1].text = name;
        uiCache.listText[type + 2].text = uiCache.listText[type + 5].text = text;

        closeDelta = 5;
        // Alpha starts at 0 and Tick raises it at 2 per second, a half-second fade-in.
        cg.alpha = 0;

        AudioUtil.Instance.Play2dEffect("Sound/ui_talk.mp3");
    }

    protected override void Tick(float delta)
    {
        closeDelta -= delta;
        if(closeDelta <= 0)
        {
            Close();
            return;
        }
        else if(closeDelta < 1)
        {
            // During the final second alpha equals the time left, so the bubble fades out
            // linearly.
            cg.alpha = closeDelta;
        }
        else if(cg.alpha < 1)
        {
            cg.alpha += delta * 2;
        }
        Vector3 screenPos = Camera.main.WorldToScreenPoint(transBind.position);
        if ((lastScreenPos - screenPos).sqrMagnitude > 1)
        {
            lastScreenPos = screenPos;
            // The screen point is converted into UI space before the offset is added.
            screenPos = UIManager.Instance.ScreenToUIPoint(screenPos);
            uiCache.listTransform[0].localPosition = screenPos + offset;
        }
    }
}
