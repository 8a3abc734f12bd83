/*
 * Flashes a warning image on the HUD and closes itself once the player's health recovers. Flash
 * restarts the pulse; Tick animates it and, after the pulse ends and over a second has
 * accumulated, checks health.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
class HitWarningUI : UIScene
{
    Image img;
    Transform trans;
    Color col;
    float fadeDelta;
    float checkDelta;
    public override string PrefabPath
    {
        get
        {
            return "ui/panel/other/hit_warning_ui.prefab";
        }
    }

    public override bool InterruptEvent
    {
        get
        {
            return false;
        }
    }

    public override bool DestroyWhenClose
    {
        get
        {
            return false;
        }
    }

    public override SceneGroup Group
    {
        get
        {
            return SceneGroup.HUD;
        }
    }

    public override bool isFullScreen
    {
        get
        {
            return false;
        }
    }

    protected override void OnUIResLoaded()
    {
        img = this.uiCache.listImage[0];
        img.enabled = false;
        trans = img.transform;
        col = Color.white;
    }

    public void Flash()
    {
        this.col.a = 0.3f;
        this.fadeDelta = -1f;
        this.trans.localScale = Vector3.one;
        this.img.color = col;
        this.img.enabled = true;
    }

    protected override void Tick(float delta)
    {
        this.fadeDelta += delta * 3;
        // fadeDelta runs from -1 at 3 per second, so lerpV rises from 0 to 1 over 1/3 s and falls
        // back over the next 1/3 s; alpha goes 0.3 to 1 and back and scale 1 to 1.02 and back,
        // after which the image is hidden.
        float lerpV = this.fadeDelta < 0 ? 1 + fadeDelta : 1 - fadeDelta;
        this.col.a = 0.3f + lerpV * 0.7f;
        this.img.color = col;
        this.trans.localScale = Vector3.one * (1 + lerpV*0.02f);
        if (fadeDelta>= 1f)
        {
            this.img.enabled = false;
        }
        this.checkDelta+= delta;
        if(this.checkDelta > 1f && fadeDelta >= 1f)
        {
            this.checkDelta = 0f;
            Scene.LgcPlayer self = Singleton<Scene.LogicScene>.Instance.self;
            if (self == null) return;
            int hp = self.GetAttr(1);
            int maxHp = self.GetFinalAttr(2);
            // Closes when the value read as hp is above 25% of maxHp in integer math, e.g. maxHp
            // 200 needs hp 51 or more.
            if (hp > maxHp * 25 / 100)
            {
                Close();
            }
        }
    }
}
