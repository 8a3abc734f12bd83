/*
 * Declares a floating, input-intercepting, non-fullscreen scene loaded from its prefab, destroyed
 * on close, with no setup after load.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;


class SheildUI : UIScene
{
    public override string PrefabPath => "ui/panel/other/shield_ui.prefab";
    public override SceneGroup Group => SceneGroup.FLOAT;
    public override bool isFullScreen => false;
    public override bool InterruptEvent => true;
    public override bool DestroyWhenClose => true;

    #region 生命周期
    protected override void OnUIResLoaded()
    {
    }
    #endregion
}
