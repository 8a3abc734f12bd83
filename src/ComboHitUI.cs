/*
 * Shows the current combo count as a HUD popup. Each Show opens or reuses the panel and restarts
 * it; the text fades in at 4 per second while shrinking from triple size to normal, then fades out
 * over 2 seconds, after which the panel closes.
 */
using UI;
using UnityEngine;

class ComboHitUI : UIScene
{
    CanvasGroup canvasGroup;
    float alpha;
    bool stepShow;
    Transform transTxt;

    public static void Show()
    {
        var ui = UIManager.Instance.FindOrOpenScene<ComboHitUI>();
        ui.Reset();
    }

    public override string PrefabPath { get { return "ui/panel/other/combo_hit_ui.prefab"; } }
    public override bool InterruptEvent { get { return false; } }
    public override SceneGroup Group { get { return SceneGroup.HUD; } }
    public override bool isFullScreen { get { return false; } }
    public override bool DestroyWhenClose { get { return false; } }


    protected override void OnUIResLoaded()
    {
        canvasGroup = rootGameObject.GetComponent<CanvasGroup>();
        transTxt = uiCache.listText[0].transform;
        Reset();
    }

    void Reset()
    {
        canvasGroup.alpha = alpha = 0;
        transTxt.localScale = Vector3.one * 3;
        stepShow = true;
        uiCache.listText[0].text = DplPlayer.Instance.comboHit.ToString();
    }

    protected override void Tick(float delta)
    {
        if(stepShow)
        {
            alpha += delta * 4;
            if(alpha >= 1)
            {
                stepShow = false;
                canvasGroup.alpha = 1;
                transTxt.localScale = Vector3.one;
            }
            else
            {
                canvasGroup.alpha = alpha;
                // At alpha 0.5 the scale is (1 - 0.5) * 2 + 1 = 2.
                transTxt.localScale = Vector3.one * (1 - alpha) * 2 + Vector3.one;
            }
        }
        else
        {
            // Fading from 1 at 0.5 per second takes two seconds before Close.
            alpha -= delta * 0.5f;
            canvasGroup.alpha = alpha;
            if (alpha <= 0)
            {
                Close();
            }
        }
    }
}
