/*
 * Login state: loads the login scene, closes game UI groups when coming from World or Loading,
 * opens the login UI, starts the menu music and clears the next-map flag.
 */
using UI;
using Launch.UpdateForm.Form;
using UnityEngine.SceneManagement;
using UnityEngine;

internal class SttLogin : BaseState
{
    private float reconnectDelta;

    public override void Enter(StateType preStateType)
    {
        SceneManager.LoadSceneAsync("LoginScene");
        if (preStateType == StateType.World || preStateType == StateType.Loading)
        {
            UIManager.Instance.CloseScene(SceneGroup.FIRST, SceneGroup.SECOND, SceneGroup.POP, SceneGroup.FLOAT, SceneGroup.TUTORIAL);
        }
        UIManager.Instance.CloseScene(SceneGroup.FLOAT);
        UIManager.Instance.FindOrOpenScene<LoginUI>(true, false);
        UIManager.Instance.CloseScene<UIUpdateForm>();
        AudioUtil.Instance.PlayBgMusic("Sound/Test_MainBGM.mp3");
        MapMgr.Instance.isEnteringNextMap = false;
    }

    /// <summary>
    /// Only audio is ticked here; no logic, render or AI ticks run on the login screen.
    /// </summary>
    public override void Tick(float delta)
    {
        AudioUtil.Instance.Tick(delta);
    }
}
