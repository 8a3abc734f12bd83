/*
 * Shows a full-screen ending credits panel whose content rises 60 units per second from its loaded
 * position and restarts from there after passing maxY, which InitLanguage derives from the last
 * text's height. Closing by the button or Escape clears the player data and switches to the login
 * state after a short timer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

internal class EndingUI : UI.UIScene
{
    private Transform transScroll;
    private Vector3 oldPos;
    private float upPos;
    private float maxY;
    public override string PrefabPath => "ui/panel/ending/ending_ui.prefab";
    public override UI.SceneGroup Group => UI.SceneGroup.FLOAT;
    public override bool isFullScreen => true;
    public override bool DestroyWhenClose => true;
    protected override void OnUIResLoaded()
    {
        uiCache.listButton[0].onClick.AddListener(() => { Close(); });
        transScroll = uiCache.listTransform[0];
        oldPos = transScroll.localPosition;
    }

    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("ending_ui1");
        uiCache.listText[1].text = T.t("ending_ui2");
        uiCache.listText[2].text = T.t("ending_ui3");
        uiCache.listText[3].text = T.t("ending_ui4");
        // The scroll length is 835 plus the height the fourth text needs, so longer translations
        // scroll further before looping.
        maxY = 835 + uiCache.listText[3].preferredHeight;
    }
    protected override void Tick(float delta)
    {
        upPos += delta * 60;
        // Resets to zero instead of subtracting, so each loop restarts exactly at the start
        // position.
        upPos = upPos > maxY ? 0 : upPos;
        transScroll.localPosition = oldPos + Vector3.up * upPos;
    }

    protected override void HandlePress(KeyCode code)
    {
        if (code == KeyCode.Escape)
        {
            Close();
        }
    }

    protected override void OnClose()
    {
        // The state change waits 0.01 seconds on a timer instead of running inside the close.
        TimerUtil.SetTimeOut(0.01F, GotoLogin);
    }
    private void GotoLogin()
    {
        SingletonDataPool<DplPlayer>.Instance.Clear();
        Singleton<StateManager>.Instance.Change(StateType.Login);
    }
}
