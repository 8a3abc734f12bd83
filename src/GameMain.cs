/*
 * Starts up and runs the game once a GameMain component is added. Awake records the static
 * instance, loads config and forbidden-word data (on WebGL falling back to the streaming-assets
 * copy), initializes tables, shaders, achievements and player data, and only then moves the
 * StateManager to the Login state. Every frame, Update measures real elapsed time, publishes a
 * frames-per-second count and drives the StateManager with both unscaled and time-scaled deltas.
 * Pausing, losing focus and quitting all call SaveGame. SaveGame writes only while the world state
 * is active and at most once every two seconds unless forced.
 */
using System.Threading;
using System.Timers;
using Scene;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class GameMain : MonoBehaviour
{
    public AudioListener listener;
    public int fps { get; private set; }
    /// <summary>
    /// Real seconds and frame count accumulated since the fps value was last published.
    /// </summary>
    float fpsDelta = 0;
    int fpsCount = 0;
    float lastPauseTime = 0;
    /// <summary>
    /// Zero means no frame has run yet, so the first Update uses a delta of 0.
    /// </summary>
    float lastUpdateTime = 0;
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened GameMain.
    /// </summary>
    public static GameMain Instance { get; private set; }

    bool hideUI = false;

    bool hideMusic = false;

    public void Awake()
    {
        Instance = this;

        Application.runInBackground = true;
        // A .NET thread name can be assigned only once, so the name is set only when the thread
        // has none yet.
        if (Thread.CurrentThread.Name == null)
        {
            Thread.CurrentThread.Name = "MainThread";
        }

        GameObject audioListenerObject = GameObject.Find("AudioListener");
        if (audioListenerObject != null)
        {
            // Keeps the listener object alive across scene loads. When no object named
            // "AudioListener" exists, the listener field is left as it was.
            DontDestroyOnLoad(audioListenerObject);
            listener = audioListenerObject.GetComponent<AudioListener>();
        }
        ResCenter.Instance.Init(this);

        InitConfig();

        string bt_path = FileUtils.GetAssetRoot() + "/OriginalFile/forbiddenword.bt";
        // Other platforms always use the asset-root path. On WebGL the streaming-assets copy is
        // used only when the asset-root file is missing.
        if (Application.platform == RuntimePlatform.WebGLPlayer && !System.IO.File.Exists(bt_path))
        {
            bt_path = Application.streamingAssetsPath + "/OriginalFile/forbiddenword.bt";
        }
        ForbiddenWordUtil.Init(bt_path);

        //表格描述
        T.Init();

        ShaderUtil.Init();

        //根据发布方式改变
        if (Global.USE_BUNDLE_RES)
            UI.UIManager.Instance.uiLoader = ResCenter.Instance.LoadUI;

        Singleton<AccountAchievement>.Instance.init();
        //初始化玩家数据
        DplPlayer dp = SingletonDataPool<DplPlayer>.Instance;
        dp.Init();


        Singleton<StateManager>.Instance.Initialize();
        // Initialize must run before Change; the Login state is entered last, after all data setup
        // above.
        Singleton<StateManager>.Instance.Change(StateType.Login);
    }

    private void InitConfig()
    {
        string concentrate_bt_path = FileUtils.GetAssetRoot() + "/OriginalFile/config.bt";
        if (Application.platform == RuntimePlatform.WebGLPlayer && !System.IO.File.Exists(concentrate_bt_path))
        {
            concentrate_bt_path = Application.streamingAssetsPath + "/OriginalFile/config.bt";
        }
        // Loads the config file first, then caches these two tables in that order, using the same
        // WebGL fallback as the forbidden-word file.
        ConfigManager.GetInstance().Initialize(concentrate_bt_path);
        Cfgglobal.CacheAll();
        Cfgtalent_skill.CacheAll();
    }

    public void Start()
    {
        InputManager.Instance.Init();
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Pause time is stored in real seconds, so timeScale does not affect the resume check
            // below.
            lastPauseTime = Time.realtimeSinceStartup;
            SaveGame();
        }
        else
        {
            // Measures how long the app stayed paused; the branch is taken only after more than 60
            // real seconds.
            if (Time.realtimeSinceStartup - lastPauseTime > 60)
            {
                var st = Singleton<StateManager>.Instance.currStateType;
            }
        }
    }

    /// <summary>
    /// Recursively follows map links from mapId, adding each chosen map to the player's
    /// listMapRoute and returning a newline-separated trace. A map with one link follows that link,
    /// and a single link of 1001 ends the chain. Several links are resolved by
    /// LogicScene.GetNextEnterMap into the map to go to and the one dropped. An unknown map ends
    /// the chain with an error line listing the route so far. For example, map 5 with link [7]
    /// yields "\nlink one go=7" followed by the trace for map 7.
    /// </summary>
    string TestMapRoute(int mapId)
    {
        DplPlayer dp = SingletonDataPool<DplPlayer>.Instance;
        Cfgmap cfgmap = Cfgmap.Get(mapId);
        if (cfgmap == null)
        {
            var listR = dp.listMapRoute;
            string oss = "";
            for (int i = 0; i < listR.Count; ++i)
            {
                oss = oss + listR[i].ToString() + ",";
            }
            return "\nmap err=" + mapId.ToString() + ",route=" + oss;
        }
        if (cfgmap.link.Length == 1)
        {
            if (cfgmap.link[0] == 1001)
            {
                return "\nenddddddd";
            }
            // A repeated map is logged as an error but is still added and followed.
            if (dp.listMapRoute.Contains(cfgmap.link[0]))
            {
                Debug.LogError("--------errrrrrrrrrr repeat: mapId=" + mapId.ToString() + ", link=" + cfgmap.link[0].ToString());
            }
            dp.listMapRoute.Add(cfgmap.link[0]);
            return "\nlink one go=" + cfgmap.link[0].ToString() + TestMapRoute(cfgmap.link[0]);
        }
        LogicScene lgc = Singleton<LogicScene>.Instance;
        lgc.GetNextEnterMap(cfgmap.link, out int goMap, out int throwOne);
        if (dp.listMapRoute.Contains(goMap))
        {
            Debug.LogError("--------errrrrrrrrrr repeat: mapId=" + mapId.ToString() + ", link=" + goMap.ToString());
        }
        dp.listMapRoute.Add(goMap);
        string oss2 = "";
        for (int i = 0; i < cfgmap.link.Length; ++i)
        {
            oss2 = oss2 + cfgmap.link[i].ToString() + ",";
        }
        return "\nlink choose=" + oss2 + " go=" + goMap.ToString() + ", throw=" + throwOne.ToString() + TestMapRoute(goMap);
    }

    public void Update()
    {
        float currTime = Time.realtimeSinceStartup;
        // Uses real time rather than Time.deltaTime, so the delta ignores timeScale until it is
        // scaled below.
        float dt = lastUpdateTime == 0 ? 0 : currTime - lastUpdateTime;
        lastUpdateTime = currTime;

        fpsCount++;
        fpsDelta += dt;
        // At 60 frames per second, fpsDelta reaches 1 after about 60 frames and fps becomes 60.
        // Resetting to 0 drops any overshoot past one second.
        if (fpsDelta >= 1)
        {
            fps = fpsCount;
            fpsCount = 0;
            fpsDelta = 0;
        }

        try
        {
            // The unscaled tick gets the raw delta. Tick gets it multiplied by timeScale: a 0.02 s
            // frame at timeScale 0.5 ticks 0.01. Tick is skipped entirely when the result is 0,
            // such as on the first frame or with timeScale 0.
            Singleton<StateManager>.Instance.UnscaleTick(dt);
            dt *= Time.timeScale;
            if (dt > 0)
            {
                Singleton<StateManager>.Instance.Tick(dt);
            }
        }
        catch (System.Exception e)
        {
            // An exception from either tick is logged and tracked as an "ERROR" event, with the
            // exception stored under error_data.
            Debug.LogError(e);
            System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
            properties.Add("error_data",e);
            ThinkingAnalytics.ThinkingAnalyticsAPI.Track("ERROR", properties, System.DateTime.Now, System.TimeZoneInfo.Utc, "");
        }

        Mouse mouse = Mouse.current;
    }

    /// <summary>
    /// Static, because the static SaveGame uses it for throttling. It starts at 0, so an unforced
    /// save within the first 2 seconds after startup is skipped.
    /// </summary>
    static float lastSaveTime;
    void OnApplicationQuit()
    {
        SaveGame();
    }


    private void OnApplicationFocus(bool focus)
    {
        // On focus loss the game saves. In the world state it also queues a GAME_FOCUS_CHANGE
        // input with param 0 for the player's own element into the scene's next frame.
        if (!focus)
        {
            SaveGame();
            if (Singleton<StateManager>.Instance.currState is SttWorld)
            {
                LogicScene lgScene = Singleton<LogicScene>.Instance;
                LogicInput lgInput = LogicInput.Create();
                lgInput.elementId = lgScene.self.id;
                lgInput.type = InputType.GAME_FOCUS_CHANGE;
                lgInput.param = 0;
                lgScene.newFrame.AddInput(lgInput);
            }
        }
    }


    public static void SaveGame(bool forced = false)
    {

        // Outside the world state nothing is saved, even when forced is true.
        if (!(Singleton<StateManager>.Instance.currState is SttWorld))
            return;

        float currTime = Time.realtimeSinceStartup;
        // Throttle: an unforced call at 10.5 s after a save at 9.0 s returns, because 1.5 < 2. A
        // forced call always proceeds and resets the timer.
        if (!forced && currTime - lastSaveTime < 2)
            return;
        lastSaveTime = currTime;
        // Player data, the current scene and the player's own scene object are each set under
        // their own key before GameSaveMgr.save writes them all in one call.
        byte[] content = SingletonDataPool<DplPlayer>.Instance.SerializeProto();
        GameSaveMgr.Instance.setSavedObj("DplPlayer", content, false);
        LogicScene lgScene = Singleton<LogicScene>.Instance;
        byte[] lgScenee = Singleton<LogicScene>.Instance.SerializeProto();
        // The key includes the map id, so each map keeps its own scene entry; map 12 is stored as
        // "LogicScene_12".
        GameSaveMgr.Instance.setSavedObj("LogicScene_" + lgScene.mapId, lgScenee, false);
        //权宜之计，没有将playerId存储了到LogicScene中
        byte[] myHero = Singleton<LogicScene>.Instance.self.SerializeProto();
        GameSaveMgr.Instance.setSavedObj("LgcPlayer", myHero, false);

        Singleton<Scene.MapManager>.Instance.saveCurMapRoute();
        GameSaveMgr.Instance.save(null);
        // Account analysis and achievement data are saved after the game save, each through its
        // own save call.
        Singleton<AccountAnalysis>.Instance.onClientRunning();
        Singleton<AccountAnalysis>.Instance.save(null);
        Singleton<AccountAchievement>.Instance.save(null);
    }

    void PrintKeyName()
    {
        // Either device can be null when none is connected; each log below is written only for a
        // device that exists.
        Keyboard kb = Keyboard.current;
        Gamepad gp = Gamepad.current;
        if (kb != null)
        {
            // Logs the Input System control names of the listed keyboard keys, one per line and
            // prefixed "kb_", at error level.
            Debug.LogError("kb_" + kb.deleteKey.name +
                $"\nkb_{kb.backspaceKey.name}\nkb_{kb.rightCommandKey.name}\nkb_{kb.leftCommandKey.name}\nkb_{kb.rightAppleKey.name}\nkb_{kb.leftAppleKey.name}\nkb_{kb.rightWindowsKey.name}\nkb_{kb.leftWindowsKey.name}\nkb_{kb.f8Key.name}\nkb_{kb.f7Key.name}\nkb_{kb.f6Key.name}\nkb_{kb.f5Key.name}\nkb_{kb.f4Key.name}\nkb_{kb.f3Key.name}\nkb_{kb.f2Key.name}\nkb_{kb.f1Key.name}\nkb_{kb.hKey.name}\nkb_{kb.kKey.name}\nkb_{kb.jKey.name}\nkb_{kb.iKey.name}\nkb_{kb.rightCtrlKey.name}\nkb_{kb.gKey.name}\nkb_{kb.fKey.name}\nkb_{kb.eKey.name}\nkb_{kb.cKey.name}\nkb_{kb.bKey.name}\nkb_{kb.equalsKey.name}\nkb_{kb.lKey.name}\nkb_{kb.minusKey.name}\nkb_{kb.leftBracketKey.name}\nkb_{kb.backslashKey.name}\nkb_{kb.slashKey.name}\nkb_{kb.periodKey.name}\nkb_{kb.commaKey.name}\nkb_{kb.semicolonKey.name}\nkb_{kb.quoteKey.name}\nkb_{kb.backquoteKey.name}\nkb_{kb.tabKey.name}\nkb_{kb.enterKey.name}\nkb_{kb.spaceKey.name}\nkb_{kb.rightBracketKey.name}\nkb_{kb.mKey.name}\nkb_{kb.oKey.name}\nkb_{kb.leftCtrlKey.name}\nkb_{kb.rightAltKey.name}\nkb_{kb.leftAltKey.name}\nkb_{kb.rightShiftKey.name}\nkb_{kb.leftShiftKey.name}\nkb_{kb.digit0Key.name}\nkb_{kb.digit9Key.name}\nkb_{kb.digit8Key.name}\nkb_{kb.digit7Key.name}\nkb_{kb.digit6Key.name}\nkb_{kb.digit5Key.name}\nkb_{kb.nKey.name}\nkb_{kb.zKey.name}\nkb_{kb.yKey.name}\nkb_{kb.xKey.name}\nkb_{kb.vKey.name}\nkb_{kb.uKey.name}\nkb_{kb.tKey.name}\nkb_{kb.rKey.name}\nkb_{kb.qKey.name}\nkb_{kb.pKey.name}\nkb_{kb.aKey.name}\nkb_{kb.wKey.name}\nkb_{kb.sKey.name}\nkb_{kb.dKey.name}\nkb_{kb.digit4Key.name}\nkb_{kb.digit3Key.name}\nkb_{kb.digit2Key.name}\nkb_{kb.digit1Key.name}");
        }
        if (gp != null)
        {
            // Logs the gamepad button names the same way, each prefixed "gp_".
            Debug.LogError("gp_" + gp.circleButton.name +
                $"\ngp_{gp.squareButton.name}\ngp_{gp.triangleButton.name}\ngp_{gp.yButton.name}\ngp_{gp.xButton.name}\ngp_{gp.leftShoulder.name}\ngp_{gp.bButton.name}\ngp_{gp.aButton.name}\ngp_{gp.rightTrigger.name}\ngp_{gp.leftTrigger.name}\ngp_{gp.rightShoulder.name}\ngp_{gp.crossButton.name}\ngp_{gp.startButton.name}\ngp_{gp.rightStickButton.name}\ngp_{gp.leftStickButton.name}\ngp_{gp.buttonEast.name}\ngp_{gp.buttonSouth.name}\ngp_{gp.buttonNorth.name}\ngp_{gp.buttonWest.name}\ngp_{gp.selectButton.name}");
        }
    }

}
