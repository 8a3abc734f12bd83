/*
 * Floating wait indicator: OpenWith opens or reuses the scene and sets its description, and Tick
 * turns a spinner in fixed steps.
 */
using UI;
using UnityEngine;

[DoNotRename]
internal class WaitingUI : UIScene
{
    private float rotateDelta;
    private float purchaseTimeOut;

    public static void OpenWith(string desc)
    {
        UIManager.Instance.FindOrOpenScene<WaitingUI>().SetDesc(desc);
    }

    public override string PrefabPath => "ui/panel/other/waiting_ui.prefab";

    public override SceneGroup Group => SceneGroup.FLOAT;

    public override bool isFullScreen => false;

    protected override void OnUIResLoaded()
    {
    }

    private void SetDesc(string str)
    {
        uiCache.listText[0].text = str;
    }

    protected override void Tick(float delta)
    {
        rotateDelta -= delta;
        purchaseTimeOut -= delta;
        if (rotateDelta <= 0)
        {
            rotateDelta = 0.1f;
            // Turns 45 degrees every 0.1 s, so a full turn takes eight steps, or 0.8 s.
            uiCache.listTransform[0].Rotate(0, 0, -45);
        }
    }

    protected override void OnSortingOrderChange()
    {
        // Keeps the inner canvas one sorting order below the root, e.g. root 10 gives 9.
        int baseIndex = rootTransform.GetComponent<Canvas>().sortingOrder;
        uiCache.listGameObject[0].GetComponent<Canvas>().sortingOrder = baseIndex - 1;
    }
}
