/*
 * Drives the startup sequence. It keeps the screen awake, caps the frame rate at 60, sets the
 * cursor and initializes platform IDs. It then disables Unity Analytics, starts the analytics
 * tracker and plays the logo clips one after another. The logo ends when the last clip finishes,
 * when Escape or the gamepad Start button is pressed, or after 10 seconds. All three paths check
 * finishPlayed, so afterPlayLOGO runs only once. afterPlayLOGO initializes account analysis and
 * saves, hides the logo, and builds the UI root. The UI's finish callback then creates the
 * persistent GameMain object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Video;
using UnityEngine.UI;
using System.Reflection;
using UI;
using ThinkingAnalytics;
using System.Security;

public class Launcher : MonoBehaviour
{
    VideoClip[] vcs;
    /// <summary>
    /// Clip paths and renderSize are indexed together by playCount, so renderSize needs at least as
    /// many entries as there are paths.
    /// </summary>
    string[] vpathes = new string[1]
    {
        "Default/Logo/lilogo",
    };
    Vector2Int[] renderSize = new Vector2Int[2]
    {
        new Vector2Int(1920,1080),
        new Vector2Int(1920,1080),
    };
    /// <summary>
    /// Index of the clip now playing; reaching vcs.Length means every clip has played.
    /// </summary>
    int playCount;
    public RawImage ri;
    DateTime startTime;
    bool finishPlayed;
    void OnVideoFinished(VideoPlayer vp)
    {
        try
        {
            vp.clip = null;
            playCount++;
            // With the single clip, the first finish sets playCount to 1, which is at least 1, so
            // the logo sequence ends.
            if (playCount >= vcs.Length)
            {
                if (finishPlayed)
                    return;
                afterPlayLOGO();
            }
            else
            {
                // If the raw image is gone, the next clip is not started, and the 10-second
                // timeout in Update ends the logo instead.
                if (ri == null || ri.rectTransform == null)
                    return;
                ri.rectTransform.sizeDelta = renderSize[playCount];
                vp.clip = vcs[playCount];
                vp.Play();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("error_data",e);
            ThinkingAnalyticsAPI.Track("START_PLAYLOGO_ERROR", properties, DateTime.Now, TimeZoneInfo.Utc, "");
        }
    }
    public GameObject TA;
    public void initTA()
    {
        // The tracker is started only when the TA object is assigned.
        if (TA == null)
            return;
        ThinkingAnalyticsAPI.StartThinkingAnalytics();
    }
    void Awake()
    {
        Screen.sleepTimeout = (int)UnityEngine.SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        {
            Texture2D ctr = Resources.Load<Texture2D>("Default/Atlas/cursor_48");
            // The cursor hotspot is (12, 0) pixels from the texture's top-left.
            Cursor.SetCursor(ctr, Vector2.right * 12, CursorMode.Auto);
        }
        PlatformHelper.SoftID.Init();
        PlatformHelper.AppTrackingTransparencyUtil.RequestIosIDFA();
    }
    void Start()
    {
        try
        {
            // Keeps the main camera across scene loads; a missing main camera throws and is
            // reported as LAUNCHER_INIT_ERROR.
            DontDestroyOnLoad(Camera.main.gameObject);
            Analytics.enabled = false;
            Analytics.deviceStatsEnabled = false;
            Analytics.initializeOnStartup = false;
            Analytics.limitUserTracking = false;
            PerformanceReporting.enabled = false;
            initTA();
            // Start of the 10-second logo timeout checked in Update.
            startTime = DateTime.Now;
            finishPlayed = false;
            StartPlaying();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("error_data",e);
            ThinkingAnalyticsAPI.Track("LAUNCHER_INIT_ERROR", properties, DateTime.Now, TimeZoneInfo.Utc, "");
        }
    }
    public void OnDestroy()
    {
    }
    void OnUIInitFinish()
    {
        try
        {
            OnUpdateStepFinish();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("error_data",e);
            ThinkingAnalyticsAPI.Track("START_ERROR", properties, DateTime.Now, TimeZoneInfo.Utc, "");
        }
    }
    void OnUpdateStepFinish()
    {
        // The new object persists across scene loads; GameMain's Awake, and with it the whole game
        // setup, runs during AddComponent.
        GameObject go = new GameObject("GameMain");
        DontDestroyOnLoad(go);
        go.AddComponent<GameMain>();
    }
    static public Assembly clientAssembly;
    void StartPlaying()
    {
        vcs = new VideoClip[vpathes.Length];
        for (int i = 0; i < vcs.Length; i++)
        {
            vcs[i] = Resources.Load<VideoClip>(vpathes[i]);
        }
        VideoPlayer vp = GetComponent<VideoPlayer>();
        // Subscribed once here; OnVideoFinished then advances through the remaining clips.
        vp.loopPointReached += OnVideoFinished;
        playCount = 0;
        ri.rectTransform.sizeDelta = renderSize[playCount];
        vp.clip = vcs[playCount];
        vp.Play();
    }
    void afterPlayLOGO()
    {
        // Set first so that any later finish, skip or timeout returns without repeating this
        // setup.
        finishPlayed = true;
        Singleton<AccountAnalysis>.Instance.init();
        Singleton<AccountAnalysis>.Instance.onClientRunning();
        GameSaveMgr.Instance.init();
        ri.transform.parent.gameObject.SetActive(false);
        // The callback is assigned before the UI root is built, so it is in place when
        // initialization reports completion.
        UIManager.Instance.onInitFinish = OnUIInitFinish;
        UIManager.Instance.CreateUIRootStructure();
    }
    void Update()
    {
        try
        {
        Keyboard kb = Keyboard.current;
        Gamepad gp = Gamepad.current;
        if (((kb != null && kb.escapeKey.wasPressedThisFrame) || (gp != null && gp.startButton.wasPressedThisFrame)))
        {
            var tmpVp = GetComponent<VideoPlayer>();
            // A skip stops a clip still playing before the sequence ends.
            if (tmpVp.isPlaying)
                tmpVp.Stop();
            if (finishPlayed)
                return;
            afterPlayLOGO();
            return;
        }
        var nw = DateTime.Now;
        TimeSpan deltA = nw - startTime;
        // Wall-clock timeout: after 10 seconds the logo ends even if a clip is still playing. A
        // PLAY_LOGO_OUT_TIME event records the elapsed time and how many clips finished. Later
        // frames return early because finishPlayed is set.
        if (deltA.TotalSeconds > 10)
        {
            if (finishPlayed)
                return;
            afterPlayLOGO();
                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("playtime",deltA);
                properties.Add("playCount",playCount);
                ThinkingAnalyticsAPI.Track("PLAY_LOGO_OUT_TIME", properties, DateTime.Now, TimeZoneInfo.Utc, "");    
        }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("error_data",e);
            ThinkingAnalyticsAPI.Track("START_UPDATE_SKIP_ERROR", properties, DateTime.Now, TimeZoneInfo.Utc, "");
        }
    }

}
