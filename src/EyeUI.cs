/*
 * Plays an eye opening or closing effect by stepping the image material's _Progress value through
 * a list of targets in Tick. OpenWith picks the list through Init, which resets the step index and
 * sets the start value: 0 for opening, 1 for closing. Opening closes the panel after its last
 * target; closing stops at its last target and the panel stays open.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

class EyeUI : UIScene
{
    bool isOpenEye;
    float currAnim = 0;
    int animIndex = 0;
    float waitTime = 0;
    Image img;
    bool hasSetPlayerPos = false;
    public static void OpenWith(bool openEye)
    {
        UIManager.Instance.FindOrOpenScene<EyeUI>(true).Init(openEye);
    }



    float[] arrAnimOpen = new float[] { 0.12f, 0.01f, 0.13f, 0.1f, 0.14f, 0.13f, 0.14f, 0.13f, 1 };
    float[] arrAnimClose = new float[] { 0.05f, 0.2f , 0.13f, 0.17f, 0f };
    public override string PrefabPath
    {
        get
        {
            return "ui/panel/other/eye_ui.prefab";
        }
    }

    public override SceneGroup Group
    {
        get
        {
            return SceneGroup.FLOAT;
        }
    }

    public override bool isFullScreen
    {
        get
        {
            return false;
        }
    }

    public override bool InterruptEvent
    {
        get
        {
            return true;
        }
    }
    public override bool DestroyWhenClose
    {
        get
        {
            return true;
        }
    }

    protected override void OnUIResLoaded()
    {
        this.img = this.uiCache.listImage[0];
        Singleton<Scene.LogicScene>.Instance.newFrame.AddOpenUIInput();
    }

    protected void Init(bool openEye)
    {
        this.isOpenEye = openEye;
        this.img.color = Color.black;
        animIndex = 0;
        currAnim = isOpenEye ? 0 : 1;
        waitTime = 0;
        this.img.material.SetFloat("_Progress", currAnim);
    }

    protected override void Tick(float delta)
    {
        float[] anim = isOpenEye ? this.arrAnimOpen : this.arrAnimClose;
        if (animIndex >= anim.Length) return;
        if(!hasSetPlayerPos && Singleton<Scene.RenderScene>.Instance.self != null)
        {
            hasSetPlayerPos = true;
            // Passes the player's screen height as a fraction of the screen to the material, once
            // per instance, on the first frame a player object exists.
            float screenPlayerY = Camera.main.WorldToScreenPoint(Singleton<Scene.RenderScene>.Instance.self.root.position).y / Screen.height;
            this.img.material.SetFloat("_PlayerScreenY", screenPlayerY);
        }
        if(waitTime > 0)
        {
            waitTime -= delta;
            return;
        }
        // Rising steps move at delta/3 when opening and delta/5 when closing; falling steps move
        // at delta/2 when opening, and when closing at full delta for the first step and delta/12
        // after. Example closing: 1 falls to 0.05 in 0.95 s, then rises to 0.2 in 0.75 s.
        float targetValue = anim[animIndex];
        if(currAnim < targetValue)
        {
            currAnim += this.isOpenEye? delta/3f : delta/5f;
            if(currAnim>= targetValue)
            {
                currAnim = targetValue;
                // Reaching a higher target starts a hold: 0.5 s after the first opening step, 0.8
                // s after the second-to-last closing step, 0.1 s otherwise; falling steps never
                // hold. Example opening: 0 rises to 0.12 in 0.36 s, holds 0.5 s, then falls to
                // 0.01 in 0.22 s.
                waitTime = this.isOpenEye? (animIndex==0 ? 0.5f : 0.1f) : (animIndex == anim.Length - 2 ? 0.8f : 0.1f);
                animIndex++;
            }
        }
        else
        {
            currAnim -= this.isOpenEye ? delta / 2 : (animIndex == 0?delta:delta / 12);
            if(currAnim <= targetValue)
            {
                currAnim = targetValue;
                animIndex++;
            }
        }
        
        if(isOpenEye && animIndex >= anim.Length)
        {
            Close();
            return;
        }
        this.img.material.SetFloat("_Progress",currAnim);
    }
}
