/*
 * Plays a two-second screen effect on a black image whose material takes a player position and a
 * size. OnReappear sets the timer back to -1 each time the scene is shown. Tick fades the image in
 * over the first second. During the second second it grows the material's _Size from about 100
 * toward the screen width around the player's screen position while fading out, then closes the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

using UI;
using Scene;

class TeleporterUI : UIScene
{
    public override string PrefabPath
    {
        get
        {
            return "ui/panel/other/teleporter_ui.prefab";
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

    public override bool DestroyWhenClose { get { return false; } }

    Color col = Color.black;

    Image img;

    protected override void OnUIResLoaded()
    {
        img = uiCache.listImage[0];
        OnReappear();
    }

    protected override void OnReappear()
    {
        col.a = 0;
        img.color = col;
        closeDelta = -1;
        size = 1;
        img.material.SetInt("_Size", size);
        // The screen width limits how far _Size grows.
        sizeMax = Screen.width;
    }

    float closeDelta;

    int size = 1;
    int sizeMax;

    protected override void Tick(float delta)
    {
        closeDelta += delta;
        // closeDelta runs from -1 to 1. Alpha is closeDelta+1 on the way in and 2-2*closeDelta on
        // the way out, which stays at 1 or above until 0.5 and reaches 0 at 1.
        col.a = closeDelta < 0 ? closeDelta + 1 : 2 - closeDelta * 2;
        img.color = col;
        if (closeDelta >= 1)
        {
            Close();
        }
        else if(closeDelta > 0)
        {
            // The player's root is projected every frame so the material follows the player on
            // screen.
            Vector3 playerPos = Camera.main.WorldToScreenPoint(RenderScene.Instance.self.root.position);
            img.material.SetVector("_PlayerScreenPos", playerPos);
            // At closeDelta 0.5 on a 1920-wide screen, size is 100+960=1060.
            size = (int)(100 + sizeMax * closeDelta);
            img.material.SetInt("_Size", size);
        }
    }
}
