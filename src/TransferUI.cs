/*
 * Plays a short fade on a black image each time the scene is shown: OnReappear sets the timer to
 * -0.9 and alpha to 0.1, and Tick raises alpha to 1, then lowers it and closes the scene when the
 * timer reaches 1.5.
 */
using UnityEngine;
using UnityEngine.UI;

using UI;

class TransferUI : UIScene
{
    public override string PrefabPath
    {
        get
        {
            return "ui/panel/other/transfer_ui.prefab";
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
		col.a = 0.1f;
		img.color = col;
		closeDelta = -0.9f;
		size = 1;
		// _Size on the material is set back to 1 each time the scene is shown.
		img.material.SetInt("_Size", size);
		sizeMax = Screen.width;
	}

    protected override void Tick(float delta)
    {
		// The timer moves at 4 per second while negative, so the fade-in takes 0.225 seconds;
		// after that it moves at 2 per second for a 0.75-second fade-out.
		closeDelta += closeDelta < 0 ? delta * 4 : delta * 2;
		// On the way out alpha is 1.5-closeDelta, which stays at 1 or above until 0.5 and reaches
		// 0 at 1.5.
		col.a = closeDelta < 0 ? closeDelta + 1 : 1.5f - closeDelta;
		img.color = col;

        if (closeDelta >= 1.5f)
        {
			Close();
		}
    }

	float closeDelta;

	int size = 1;
	int sizeMax;
}
