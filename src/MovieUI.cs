/*
 * Plays an in-game cutscene video over the UI. OpenWith finds or opens the scene and passes in the
 * clip settings, and Tick drives everything after that. Tick first fades a black mask to full
 * opacity, then blanks the main camera and starts the playVideo coroutine on GameMain, which
 * prepares and plays the clip and calls StopPlay when it ends. The flags isPlaying, isPrepared,
 * isFinish and needClose are shared by the coroutine, Tick and the skip handler. Tick closes the
 * scene and fires the finish callback once needClose is set, and OnClose restores the camera,
 * input, hidden UI groups and background music.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using UI;
using Scene;

using UnityEngine.Video;

// 游戏内过场动画

class MovieUI : UIScene {

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="path">Movies下的文件路径</param>
    /// <param name="finishCallback">回调函数</param>
    /// <param name="overtime">超时时间</param>
    /// <param name="far">是屏幕上还是前面</param>
    /// <param name="startMaskAlpha">起始时屏幕遮罩alpha值</param>
    /// <param name="canEscDelta">经过指定时间后esc才会生效</param>
    /// <param name="isEndingMovie">是否为结局动画</param>
    public static void OpenWith(string path, VoidCallback finishCallback, float overtime, bool far = true, float startMaskAlpha = 0.0f, float canEscDelta = 0.0f, bool isEndingMovie = false) {
        // Init uses videoPlayer and imgMask, which OnUIResLoaded assigns.
        UIManager.Instance.FindOrOpenScene<MovieUI>(true, false).Init(path, finishCallback, overtime, far, startMaskAlpha, canEscDelta, isEndingMovie);
    }

    public override string PrefabPath => "ui/panel/other/movie_ui.prefab";

    public override SceneGroup Group => SceneGroup.FLOAT;

    public override bool InterruptEvent => true;

    public override bool PauseGame => true;

    public override bool isFullScreen => false;


    private string path;
    private VoidCallback finishCallback;
    private float overtime;
    /// <summary>
    /// Real time at which playback was started; the overtime limit is measured from here, not from
    /// when the scene opened.
    /// </summary>
    private float startTime;

    private UnityEngine.Video.VideoPlayer videoPlayer; // 播放动画组件
    private bool isPlaying; // 动画是否在播放中
    private bool isPrepared; // 播放器是否已经准备
    private bool isFinish; // 动画是否正常播放完了
    private bool needClose; // 是否需要关闭UI
    private bool showEscBtn; // 是否展示esc键提示
    private bool timeIsOver; // 是否超时
    private bool isEndingMovie; // 是否为结局动画
    private Coroutine coroutine;
    private UnityEngine.UI.Image imgMask;
    private Color colMask;
    /// <summary>
    /// Delay after the player is prepared before the mask is hidden and the skip hint may appear;
    /// reset to 0.1 s each time resources load.
    /// </summary>
    private float goWaitShowDelta;
    private float canEscDelta; // 经过此时间后ESC才可退出

    protected override void OnUIResLoaded() {
        UIManager.Instance.HideGroup(SceneGroup.MAIN);
        UIManager.Instance.HideGroup(SceneGroup.HUD);

        AudioUtil.Instance.PauseBgMusic();

        uiCache.listButton[0].onClick.AddListener(SkipHandler);
        uiCache.listButton[0].gameObject.SetActive(false);
        imgMask = uiCache.listImage[0];
        goWaitShowDelta = 0.1f;

        videoPlayer = uiCache.listGameObject[0].GetComponent<UnityEngine.Video.VideoPlayer>();
        if (videoPlayer == null) {
            videoPlayer = uiCache.listGameObject[0].AddComponent<UnityEngine.Video.VideoPlayer>();
        }
        // Far plane is the default; Init switches to the near plane only when far is false.
        videoPlayer.renderMode = VideoRenderMode.CameraFarPlane;
        videoPlayer.aspectRatio = VideoAspectRatio.Stretch;
        videoPlayer.targetCamera = UIManager.Instance.uiCamera;
        OnReappear();
    }
    protected override void OnReappear() {
        base.OnReappear();
        TimerUtil.SetTimeOut(0.01f, InitController);
    }
    void InitController() {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "SKIP", uiCache.listButton[0].GetComponent<Image>(), "kb_esc", "gp_buttonEast");
    }
    public override void InitLanguage() {
        uiCache.listText[0].text = T.t("esc");
        uiCache.listText[1].text = T.t("skip");
    }
    void Init(string _path, VoidCallback _finishCallback, float _overtime, bool far, float startMaskAlpha, float canEscDelta, bool isEndingMovie) {
        // Calls made while a clip plays or after one has finished are ignored, so a second
        // OpenWith neither restarts nor replaces the running clip.
        if (isPlaying || isFinish) {
            return;
        }

        if (!far) {
            videoPlayer.renderMode = VideoRenderMode.CameraNearPlane;
        }
        colMask = Color.black;
        // Alpha is capped below 1 because Tick starts the video only when the fade crosses 1; a
        // start value of 1 would skip that branch and the clip would never play.
        startMaskAlpha = startMaskAlpha >= 1 ? 0.999f : startMaskAlpha;
        colMask.a = startMaskAlpha;
        imgMask.color = colMask;

        this.path = _path;
        this.finishCallback = _finishCallback;
        this.overtime = _overtime;
        this.canEscDelta = canEscDelta;
        this.isEndingMovie = isEndingMovie;
        needClose = false;
        showEscBtn = false;
        timeIsOver = false;
    }

    protected override void HandlePress(KeyCode code) {
        if (code == KeyCode.Escape) {
            SkipHandler();
        }
    }
    protected override void Tick(float delta) {
        if (colMask.a < 1) {
            // The mask fades at 3 alpha per second, so from 0 it is opaque after about a third of
            // a second; while it fades, nothing else in Tick runs.
            colMask.a += delta * 3;
            imgMask.color = colMask;
            if (colMask.a >= 1) {
                // 摄像机不渲染任何东西
                Camera.main.cullingMask = 0;

                // realtimeSinceStartup is not affected by Time.timeScale, so the timeout still
                // advances while the game is paused.
                startTime = Time.realtimeSinceStartup;
                // Started on GameMain, so the coroutine runs on that object rather than on this
                // UI; StopPlay stops it through this handle.
                coroutine = GameMain.Instance.StartCoroutine(playVideo());
            }
            return;
        }
        if (canEscDelta > 0) {
            canEscDelta -= delta;
        }
        if (!timeIsOver) {
            timeIsOver = Time.realtimeSinceStartup - startTime >= overtime;
        }
        // A timeout forces StopPlay even if the clip is still running; for a non-ending clip, the
        // next block then closes the scene in the same tick.
        if (!isFinish && timeIsOver) {
            StopPlay();
        }
        // An ending movie is not closed when it finishes; it stays open until the player skips,
        // which sets needClose.
        if (!isEndingMovie && isFinish) {
            needClose = true;
        }

        if (needClose) {
            Close();
            // The callback is cleared after the call, so a later tick cannot fire it again.
            finishCallback?.Invoke();
            finishCallback = null;
            return;
        }
        // This countdown starts only after Prepare completes, so the mask stays up over the first
        // 0.1 s of playback.
        if (isPrepared && goWaitShowDelta > 0) {
            goWaitShowDelta -= delta;
            if (goWaitShowDelta <= 0) {
                imgMask.gameObject.SetActive(false);
            }
        }
        if (!showEscBtn) {
            // The skip hint appears once both the ESC lock and the mask delay have run out, or at
            // once on timeout.
            if ((canEscDelta <= 0 && goWaitShowDelta <= 0) || timeIsOver) {
                showEscBtn = true;
                uiCache.listButton[0].gameObject.SetActive(true);
            }
        }
    }

    protected override void OnClose() {
        Camera.main.cullingMask = -1;
        LogicFrame.pauseInput = false;
        UIManager.Instance.ShowGroup(SceneGroup.MAIN);
        UIManager.Instance.ShowGroup(SceneGroup.HUD);
        UIManager.Instance.CloseScene<LoadingUI>();
        AudioUtil.Instance.PlayBgMusic();
    }
    void SkipHandler() {
        // ESC and the button do nothing until Tick shows the hint, which is how canEscDelta is
        // enforced.
        if (!showEscBtn) {
            return;
        }
        needClose = true;
        // needClose is set so that Tick closes the scene on its next run, also for an ending
        // movie.
        StopPlay();
    }
    IEnumerator playVideo() {
        isPlaying = true;
        videoPlayer.source = VideoSource.Url;
        videoPlayer.SetDirectAudioVolume(0, AudioUtil.Instance.musicVolume);
        string url;
        if (Application.platform == RuntimePlatform.Android) {
            url = FileUtils.GetAssetRoot() + path;
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            url = FileUtils.GetAssetRoot() + path;
            if (!System.IO.File.Exists(url)) {
                url = Application.streamingAssetsPath + path;
            }
        } else {
            url = "file://" + Application.streamingAssetsPath + path;
        }
        videoPlayer.url = url;
        videoPlayer.Prepare();
        // Polls every frame with no limit of its own; Tick's overtime check stops the coroutine if
        // the clip never becomes prepared.
        while (!videoPlayer.isPrepared) {
            yield return null;
        }
        isPrepared = true;
        UIManager.Instance.CloseScene<LoadingUI>();
        LogicFrame.pauseInput = true;
        videoPlayer.Play();
        // After a 0.1 s wait, the loop polls every frame until the player stops, then marks the
        // clip finished.
        yield return new WaitForSeconds(0.1f);
        while (videoPlayer.isPlaying) {
            yield return null;
        }
        StopPlay();
    }

    void StopPlay() {
        // StopPlay is reached from the coroutine, the timeout and the skip handler; the isPlaying
        // guard turns every call after the first into a no-op.
        if (!isPlaying) {
            return;
        }
        isPlaying = false;
        isPrepared = false;
        isFinish = true;
        if (coroutine != null) {
            GameMain.Instance.StopCoroutine(coroutine);
        }
        coroutine = null;
    }
}
