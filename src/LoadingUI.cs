/*
 * Shows a loading panel in one of two views chosen by the static isForDead flag. The map view
 * shows the map description, a random tip, a loading image and a progress bar; the death view
 * shows the death texts. Callers push progress through SetTargetProgress, and Tick moves the shown
 * fill toward it at one unit per second. Once the bar is full, a new player gets the intro movie;
 * anyone else sees the panel close and the map music start. OnClose resets the flag and updates
 * several player data fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Scene;

internal class LoadingUI : UI.UIScene
{
    /// <summary>
    /// Read on each reappear to pick the view; OnClose sets it back to false, so callers must set
    /// it before the panel opens.
    /// </summary>
    public static bool isForDead;
    public override string PrefabPath { get { return "ui/panel/other/loading_ui.prefab"; } }
    public override UI.SceneGroup Group { get { return UI.SceneGroup.FLOAT; } }
    public override bool isFullScreen { get { return false; } }
    public override bool DestroyWhenClose { get { return false; } }

    /// <summary>
    /// currProgress is the fill shown on screen and trails targetProgress, which only ever grows
    /// until the next reappear.
    /// </summary>
    private float currProgress;
    private float targetProgress;

    protected override void OnUIResLoaded()
    {
        OnReappear();
    }

    public override void InitLanguage()
    {
        uiCache.listText[1].text = T.t("you_dead");
        uiCache.listText[2].text = T.t("dead_loading_tips");
    }

    protected override void OnReappear()
    {
        if (!isForDead)
        {
            var cfgmap = Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId);
            // An unknown map id is replaced by the home map id and written back to the player
            // data, so later readers also see the home map.
            if (cfgmap == null)
            {
                SingletonDataPool<DplPlayer>.Instance.mapId = Cfgglobal.HOME_MAP_ID;
                cfgmap = Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId);
            }
            uiCache.listText[0].text = T.t(cfgmap.desc);

            //提示文本
            var tips = Cfgloading_tips.GetAll();
            // Reduced modulo the tip count, e.g. 7 tips and r = 523 gives 523 % 7 = 5, so tips[5]
            // is shown.
            int r = Random.Range(0, 1000);
            r = r % tips.Length;
            var cfg = tips[r];
            uiCache.listText[3].text = T.t(cfg.desc);
            uiCache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(cfgmap.loading_img);
        }
        // Object 0 is shown only in the map view and object 1 only in the death view.
        uiCache.listGameObject[0].SetActive(!isForDead);//展示进度条
        uiCache.listGameObject[1].SetActive(isForDead);
        // The panel is kept when closed, so both values and the fill are reset here to start each
        // loading at empty.
        currProgress = 0;
        targetProgress = 0;
        uiCache.listImage[0].fillAmount = 0;
    }

    protected override void OnClose()
    {
        Scene.LogicFrame.pauseInput = false;
        DplPlayer sdp_player = SingletonDataPool<DplPlayer>.Instance;
        // EyeUI opens only after a death by something other than a Player, and never for a new
        // player; the new-player flag is cleared here.
        if (isForDead || sdp_player.isNewPlayer) 
        {
            if (!sdp_player.isNewPlayer && sdp_player.lastKillMeType != ElementType.Player)
            {
                EyeUI.OpenWith(true);
            }
            sdp_player.isNewPlayer = false;
        }
        isForDead = false;
        sdp_player.needCheckMapStory = true;
    }

    public void SetTargetProgress(float p)
    {
        // Clamps to 1 and never lowers the target, e.g. target 0.6 stays 0.6 after a call with 0.4
        // and becomes 1 after a call with 1.3.
        p = p > 1 ? 1 : p;
        targetProgress = p > targetProgress? p:targetProgress;
    }

    protected override void Tick(float delta)
    {
        if (currProgress < targetProgress)
        {
            // Adds delta seconds per frame and stops at the target, so an empty-to-full bar takes
            // at least one second.
            currProgress += delta;
            currProgress = currProgress > targetProgress ? targetProgress : currProgress;
            uiCache.listImage[0].fillAmount = currProgress;
            // currProgress now equals the target, so the outer check fails on later frames and
            // this block runs once per full bar.
            if (currProgress >= 1)
            {
                if (SingletonDataPool<DplPlayer>.Instance.isNewPlayer)
                {
                    MovieUI.OpenWith(T.currLanguage == LanguageType.CN ? "/OriginalFile/Video/open.mp4" : "/OriginalFile/Video/open-En.mp4", ()=> {
                        Singleton<AudioUtil>.Instance.PlayBgMusic(Singleton<MapManager>.Instance.cfgmap.music);
                        Singleton<AudioUtil>.Instance.PlayBgMusic();
                    }, 73f, true, 1f, 0f, false);
                }
                else
                {
                    Close();
                    Singleton<AudioUtil>.Instance.PlayBgMusic(Singleton<MapManager>.Instance.cfgmap.music);
                    Singleton<AudioUtil>.Instance.PlayBgMusic();
                }
            }
        }
    }
}
