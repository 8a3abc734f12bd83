/*
 * World state. Its ticks drive the logic scene, rendering, AI and effects, while a three-phase hit
 * slow-down changes Time.timeScale from the unscaled tick. Enter opens the HUD and finishes the
 * loading bar, and 0.8 s later OnOneSconed fades the UI in and queues start-of-map inputs. Exit
 * closes world UI and resets the scenes, keeping more state unless the next state is Login.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UI;
using Scene;

internal class SttWorld : BaseState
{
    private float aimScale;
    private float scaleTime1;
    private float scaleTime2;
    private float scaleTime3;

    /// <summary>
    /// Scales all three phase durations by the hit-reaction setting. For example, r 0.5 with 0.1,
    /// 0.2 and 0.3 gives 0.05, 0.1 and 0.15. When r is 0, the call changes nothing.
    /// </summary>
    public void SetTimeScale(float aimScale,float scaleTime1, float scaleTime2, float scaleTime3)
    {
        float r = SystemSettingMgr.Instance.hitReactionVolume;
        if (r == 0f)
            return;
        this.aimScale = aimScale;
        this.scaleTime1 = scaleTime1 * r;
        this.scaleTime2 = scaleTime2 * r;
        this.scaleTime3 = scaleTime3 * r;
    }

    private void DoTimeScale(float delta)
    {
        // The phases run in order: ease toward aimScale, hold, then ease back to 1. Ticks are
        // skipped while any pause-game UI is open.
        if (scaleTime1 <= 0f && scaleTime2 <= 0f && scaleTime3 <= 0f)
            return;
        if (UIManager.Instance.pauseGameUICount > 0)
            return;
        if (scaleTime1 > 0f)
        {
            float d = Mathf.Min(delta, scaleTime1);
            // Each step closes the fraction d/remaining of the gap, so the scale lands exactly on
            // aimScale. For example, with scale 1, aim 0.2, time 0.1 and delta 0.05 the scale goes
            // to 0.6, and the next step takes it to 0.2.
            Time.timeScale += (aimScale - Time.timeScale) * d / scaleTime1;
            scaleTime1 -= d;
        }
        else if (scaleTime2 > 0f)
            scaleTime2 -= delta;
        else 
        {
            // This branch is reached only when scaleTime3 > 0, because of the guard at the top, so
            // the division is by a positive value.
            float d = Mathf.Min(delta, scaleTime3);
            Time.timeScale += (1f - Time.timeScale) * d / scaleTime3;
            scaleTime3 -= d;
        }
    }

    public override void Enter(StateType preStateType)
    {
        // Any slow-down left from the previous stay is cleared on entry.
        Time.timeScale = 1;
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        dpl.enterGameTime = Time.realtimeSinceStartup;
        dpl.AddMarkedMap(LogicScene.Instance.mapId);

        SceneManager.LoadSceneAsync("WorldScene");

        var mainCamMgr = CameraMgr.Instance;
        mainCamMgr.setMainCameraAttr();

        UIManager.Instance.FindOrOpenScene<HudUI>(true, false);
        UIManager.Instance.FindOrOpenScene<BloodUI>(true, false);
        // TipsUI is opened and then closed at once.
        UIManager.Instance.FindOrOpenScene<TipsUI>(true, false).Close();
        UIManager.Instance.FindOrOpenScene<ShortcutUI>(true, false);
        UIManager.Instance.FindOrOpenScene<RightUI>(true, false);
        UIManager.Instance.FindOrOpenScene<TopLeftUI>(true, false);
        if (LogicScene.Instance.mapGroupMission != 0)
        {
            UIManager.Instance.FindOrOpenScene<GroupInfoUI>(true, false);
        }
        LoadingUI ld = UIManager.Instance.FindScene<LoadingUI>();
        if (ld != null)
        {
            ld.SetTargetProgress(1f);
        }
        // Map type 6 also opens the endless-mode info panel.
        if (Scene.MapManager.Instance.cfgmap.type == 6) //无限迷宫
        {
            UIManager.Instance.FindOrOpenScene<EndlessInfoUI>(true, false);
        }
        UIManager.Instance.FindOrOpenScene<SceneTipsUI>(true, false);

        TimerUtil.SetTimeOut(0.8f, OnOneSconed);
        if (Cfgglobal.ENABLE_ALL_SACRED == 1)
        {
            TimerUtil.SetTimeOut(3f, () => { SingletonDataPool<DplPlayer>.Instance.EnableAllSacred(); });
        }

        LogicScene.Instance.self.AddBuff(19, 0, false, false, 0, 0);
        
        EventCenter.Dispatch_onEnterWorld();
    }

    void OnOneSconed()
    {
        UIManager.Instance.FindOrOpenScene<ShortcutUI>(true, false).fadeState = FadeState.Open;
        UIManager.Instance.FindOrOpenScene<TopLeftUI>(true, false).fadeState = FadeState.Open;
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        // On the home map, roguelike progress is cleared.
        if (dpl.isHomeMap)
        {
            dpl.ClearRoguelike();
        }
        if (dpl.mapId == Cfgglobal.INIT_MAP_ID)
        {
            UIManager.Instance.FindOrOpenScene<SceneGuideUI>(true, false);
        }
        if (dpl.currCinema != 0)
        {
            CinemaUI.OpenWith(dpl.currCinema, null, 0, 0);
        }
        if (LogicScene.Instance.frameTime < 1200)//第一次进地图时，自动传出入口处
        {
            var enterPort = LogicScene.Instance.GetEnterPortal();
            if (enterPort != null)
            {
                LogicInput inp = LogicInput.Create();
                inp.elementId = enterPort.id;
                inp.type = InputType.AWAKE;

                LogicScene.Instance.newFrame.AddInput(inp, true);
            }
        }
        // FLUSH_ROGUELIKE_BUFF is queued on every entry, whatever the branches above did.
        var arg2 = LogicInput.Create();
        arg2.type = InputType.FLUSH_ROGUELIKE_BUFF;
        LogicScene.Instance.newFrame.AddInput(arg2, true);
    }

    public override void UnscaleTick(float delta)
    {
        SingletonDataPool<DplPlayer>.Instance.UnscaleTick(delta);

        AudioUtil.Instance.Tick(delta);
        VfxUtil.Instance.UnscaleTick(delta);
        // The time-scale easing runs in the unscaled tick, so it keeps moving while Time.timeScale
        // itself is changed.
        DoTimeScale(delta);
    }

    public override void Tick(float delta)
    {
        LogicScene.Instance.Tick(delta);
        RenderScene.Instance.Tick(delta);
        Brain.Instance.Tick(delta);
        VfxUtil.Instance.Tick(delta);
    }

    public override void Exit(StateType nextStateType)
    {
        UIManager.Instance.CloseScene<ShortcutUI>();
        UIManager.Instance.CloseScene<MiniMapUI>();
        UIManager.Instance.CloseScene<GroupInfoUI>();
        UIManager.Instance.CloseScene<SceneGuideUI>();
        UIManager.Instance.CloseScene<ChooseRoguelikeUI>();
        UIManager.Instance.CloseScene<CurrRoguelikeUI>();
        UIManager.Instance.CloseScene<SceneTipsUI>();
        UIManager.Instance.CloseScene<ItemTipsUI>();
        UIManager.Instance.CloseScene<TipsUI>();
        UIManager.Instance.CloseScene<EndlessInfoUI>();

        // The flag passed to Reset is true for every next state except Login.
        LogicScene.Instance.Reset(nextStateType != StateType.Login);
        RenderScene.Instance.Reset();
        Brain.Instance.RemoveAllThinker();
        CameraMgr.Instance.deleteAllZoomTriggers();
    }
}
