/*
 * Slides a death panel in from 1500 units left to its prefab position over 0.2 seconds, restarting
 * each time it reappears.
 */
using UI;
using UnityEngine;

class DeathUI : UIScene
{
    Transform trans;
    Vector3 pos1;
    Vector3 pos2;
    float posDelta;

    public override string PrefabPath { get { return "ui/panel/other/death_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.FLOAT; } }
    public override bool isFullScreen { get { return false; } }
    public override bool DestroyWhenClose { get { return false; } }


    protected override void OnUIResLoaded()
    {
        trans = uiCache.listTransform[0];
        pos1 = Vector3.left * 1500;
        pos2 = trans.localPosition;
        posDelta = 0;
    }

    protected override void OnReappear()
    {
        posDelta = 0;
    }

    protected override void Tick(float delta)
    {
        if (posDelta < 1)
        {
            // Advances at 5 per second and is clamped to 1 so the panel stops exactly at its
            // prefab position.
            posDelta += delta * 5;
            posDelta = posDelta > 1 ? 1 : posDelta;
            trans.localPosition = Vector3.Lerp(pos1, pos2, posDelta);
        }
    }
}
