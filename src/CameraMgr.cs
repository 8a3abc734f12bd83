/*
 * Drives the main orthographic camera through ProCamera2D and its extensions: setup, follow
 * targets, numeric boundaries, horizontal look-ahead offsets, shake, zoom triggers, cinematic
 * sequences and a radial blur on a URP volume component. setMainCameraAttr must run first, because
 * it creates or finds proCmr2dCore; several methods return early while that is null, and others
 * would throw. Positions and boundary values arriving as VInt2 or raw floats are in thousandths of
 * a world unit and are divided by 1000 before use. isPlayingCinema, set by play, blocks boundary
 * writes, and isLockMainCmr, set by lockCamera, blocks offset changes. The blur runs as a timer
 * callback that rewrites the volume parameters on each tick until quitBlur cancels it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Scene;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using LdtkMap; 

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;


/// <summary>
/// Singleton that holds all camera state for the scene, so every caller shares the same follow
/// target, trigger registry, timers and blur state.
/// </summary>
public class CameraMgr : Singleton<CameraMgr>
{
    /// <summary>
    /// Stored only by SetUIMapRenderCamera; nothing else in this class reads it.
    /// </summary>
    public Camera uiMapRenderCamera = null;

    // 镜头组件
    public ProCamera2D proCmr2dCore;
    /// <summary>
    /// 平时镜头速度 xSoothness:x方向上跟随速度, ySoothness:y方向上跟随速度 
    /// </summary>
    private float defaultSoothnessX = 0.3f;
    /// <summary>
    /// Restored by play's finish callback and by quitQuickFall, so it is the value the camera
    /// returns to after temporary vertical smoothness changes.
    /// </summary>
    private float defaultSoothnessY = 0.12f;
    /// <summary>
    /// 电影中速度 xSoothness:x方向上跟随速度
    /// </summary>
    private float movieSoothnessX = 0.15f;

    /// <summary>
    /// 横向视距偏移
    /// </summary>
    private float defaultOffsetVal = 0.02f; // 视距变化
    /// <summary>
    /// Magnitude of the full look-ahead offset (±0.135) that cameraVisionOffsetSpread and
    /// cameraVisionOffsetOnStop apply; setCameraVisionDirection compares the current OffsetX
    /// against it.
    /// </summary>
    private float defaultOffsetValX = 0.135f; // 限制视距

    /// <summary>
    /// Applied as OffsetX/OffsetY whenever a follow target is added; it starts as zero and is not
    /// reassigned here.
    /// </summary>
    private Vector2 defaultOffset = Vector2.zero;

    /// <summary>
    /// Written by cleanTargets and cancelCameraVisionDirection to clear both offsets.
    /// </summary>
    private Vector2 zeroOffset = Vector2.zero;

    /// <summary>
    /// 是否锁定镜头
    /// </summary>
    public bool isLockMainCmr = false;

    /// <summary>
    /// 是否播放过场动画
    /// </summary>
    public bool isPlayingCinema = false;

    // 相机追踪目标缓存
    private Transform targetTrans = null;

    /// <summary>
    /// Applied to OffsetY by standUpCameraOffsetY; watchDownOffsetValY below is its counterpart for
    /// watchDownCameraOffsetY.
    /// </summary>
    private float defaultOffsetValY;
    private float watchDownOffsetValY;

    /// <summary>
    /// zoomTrigger计数
    /// </summary>
    public int curTriggerCount;

    /// <summary>
    /// Maps the random 5-digit ids returned by createZoomTrigger to the instantiated trigger
    /// objects; every bulk enable, disable, lock and unlock walks this dictionary.
    /// </summary>
    private Dictionary<int, GameObject> zoomTriggerDic = new Dictionary<int, GameObject>();

    /// <summary>
    /// Zoom reached by the previous cinematic target, so each new target's zoom can be given
    /// relative to it; reset to 1 when a cinematic finishes.
    /// </summary>
    private float lastCinemaZoom = 1;

    /// <summary>
    /// 镜头偏移回归原点计时器编号 
    /// </summary>
    private int cameraOffsetSpreadTimerIdxx = -1;

    /// <summary>
    /// 镜头边界锁定解除计时器编号 
    /// </summary>
    private int cameraBoundrySetTimerIdxx = -1;
////////////////////

    /// <summary>
    /// 兼容设备像素点，设置为屏幕的正中间
    /// </summary>
    public float defaultSize = 0;

    /// <summary>
    /// While true, setCameraBoundingOndDir ignores left and right updates; stopBoundarySetTimer
    /// clears it.
    /// </summary>
    private bool lockHorBoundry = false; // 锁定横向边界时为true

    #region Blur

    // 中心
    private float _centerX = 0.5f;

    /// <summary>
    /// Blur centre in viewport fractions (0 to 1); playBlur's tick overwrites both while a follow
    /// object is set.
    /// </summary>
    private float _centerY = 0.5f;

    // 强度（左右模糊次数，经过模拟选择>=1的第一位整数）
    private int _blurStrength = 1;

    /// <summary>
    /// Current blur radius, stepped from 0 up to the requested maximum and back down by playBlur's
    /// tick.
    /// </summary>
    private float _blurRange;

    /// <summary>
    /// Ticks spent ramping the blur in; at 0.05 s a tick, 10 steps give a 0.5 s ramp.
    /// </summary>
    private int _enterStep = 10;

    /// <summary>
    /// Ticks spent ramping out: 8 × 0.05 s gives 0.4 s.
    /// </summary>
    private int _exitStep = 8;

    /// <summary>
    /// Id of the running blur timer, -1 when none; playBlur refuses to start a second blur while it
    /// is 0 or above.
    /// </summary>
    private int _blurTimeoutId = -1;

    /// <summary>
    /// Callback stored by playBlur and invoked by quitBlur only if a blur timer was still running.
    /// </summary>
    private VoidCallback _callback;
    
    /// <summary>
    /// Cached CustomBlurProcess taken from the volume stack on first use by setBlurVolume or
    /// quitBlur.
    /// </summary>
    private CustomBlurProcess cbp = null;

    /// <summary>
    /// Start time of the current blur; the tick measures elapsed wall-clock milliseconds from it to
    /// pick the blur phase.
    /// </summary>
    private DateTime _starttime;

    /// <summary>
    /// Offset in thousandths added to the followed element's position to get the blur centre.
    /// </summary>
    private VInt2 followOffset = VInt2.zero;

    /// <summary>
    /// Element whose position, plus followOffset, becomes the blur centre on each tick; null leaves
    /// the centre where it was.
    /// </summary>
    private BaseLgcElement followObjectTrans = null;

    /// <summary>
    /// Upper limit playBlur applies to the requested range.
    /// </summary>
    private static float MAX_BLUR_RANGE = 5;

    /// <summary>
    /// playBlur clamps the requested strength into [MIN_BLUR_STRENGTH, MAX_BLUR_STRENGTH], that is
    /// 2 to 3; a request of 5 becomes 3 and a request of 1 becomes 2.
    /// </summary>
    private static int MAX_BLUR_STRENGTH = 3;

    /// <summary>
    /// Strength written to the volume while no blur is running; it is lower than MIN_BLUR_STRENGTH,
    /// so an active blur never runs at this value.
    /// </summary>
    private static int BASE_BLUR_STRENGTH = 1;
    private static int MIN_BLUR_STRENGTH = 2;

    #endregion
    ////////////////////
    public void SetUIMapRenderCamera(Camera camera)
    {
        // Only stores the reference; this class never reads it back.
        uiMapRenderCamera = camera;
    }

    #region 初始化、辅助工具相关
    /// <summary>
    /// 初始化主相机
    /// 1、挂载proCamera2D
    /// 2、挂载proCamera2DPixelPerfect
    /// </summary>
    public void setMainCameraAttr()
    {
        // Order matters here: ProCamera2D must exist before setCameraBoundingShape, which returns
        // early when proCmr2dCore is null, and the pixel-perfect resize runs before setBaseSize
        // may override the orthographic size.
        Transform mainCameraTrans = Camera.main.transform;
        Camera.main.orthographic = true;
        // Assumes the main camera carries URP's additional camera data; the blur volume set later
        // only shows with post-processing enabled.
        Camera.main.GetComponent<UniversalAdditionalCameraData>().renderPostProcessing = true;

        //挂载ProCamera
        if (!mainCameraTrans.TryGetComponent<ProCamera2D>(out proCmr2dCore))
        {
            proCmr2dCore = Camera.main.gameObject.AddComponent<ProCamera2D>();
        }

        // Clears targets left over from a previous scene so that only targets added afterwards are
        // followed.
        proCmr2dCore.RemoveAllCameraTargets(0);

        proCmr2dCore.CenterTargetOnStart = true;		// 需要者其他脚本激活

        // 当镜头跟踪动画需求较多时启用类module方法处理
        proCmr2dCore.HorizontalFollowSmoothness = defaultSoothnessX;
        proCmr2dCore.VerticalFollowSmoothness = defaultSoothnessY;
        proCmr2dCore.VerticalFollowSmoothness = 0.12f;
        
        //挂载ProCamera2DPixelPerfect
        ProCamera2DPixelPerfect pixel;
        if (!mainCameraTrans.TryGetComponent<ProCamera2DPixelPerfect>(out pixel))
        {
            pixel = mainCameraTrans.gameObject.AddComponent<ProCamera2DPixelPerfect>();
        }

        // 16 pixels per unit with a 480×320 target viewport; ResizeCameraToPixelPerfect then
        // derives the orthographic size from these values.
        pixel.PixelsPerUnit = 16f;
        pixel.ViewportAutoScale = AutoScaleMode.Round;
        pixel.TargetViewportSizeInPixels = new Vector2(480, 320);
        pixel.ResizeCameraToPixelPerfect();

        // 设置基础拉近大小
        setBaseSize();

        // 增加编辑器Timeline组件，点击播放
        addCinemachine();

        // Initial bounds come from the currently loaded map's extents, already in world units, so
        // MapMgr must have its map data before this call.
        setCameraBoundingShape(Singleton<MapMgr>.Instance.maxX, Singleton<MapMgr>.Instance.maxY,
            Singleton<MapMgr>.Instance.minX, Singleton<MapMgr>.Instance.minY);

        Singleton<CameraCutGameObject>.Instance.Init();

    }

    public void resetCameraBoundries()
    {
        // MapMgr extents are in world units, so they are multiplied by 1000 here because
        // setCameraBoundingOndDir divides by 1000 (for example maxY 12.5 → 12500 → 12.5).
        // Direction 0 is top and 1 is bottom; left and right stay untouched.
        setCameraBoundingOndDir(Singleton<MapMgr>.Instance.maxY * 1000, 0, false);
        setCameraBoundingOndDir(Singleton<MapMgr>.Instance.minY * 1000, 1, false);
    }

    public void setBaseSize()
    {

        // Does nothing unless the map config gives a positive camera size and at most one zoom
        // trigger is counted, so an active zoom zone is not overridden.
        if (Singleton<MapMgr>.Instance.curMapCfg.cameraSize > 0 && curTriggerCount <= 1)
        {
            // Once defaultSize is cached, later calls simply restore it.
            if (defaultSize != 0)
            {
                Camera.main.orthographicSize = defaultSize;
            }
            else
            {
                
                ProCamera2DCinematics pcc = addCinemachine();
                // On the first pass the screen-derived size falls back to the map's cameraSize
                // when CameraFix returns 0; the result is cached as defaultSize.
                float scrP = Singleton<CameraFix>.Instance.countScreenPixel();
                if (scrP == 0)
                {
                    scrP =   Singleton<MapMgr>.Instance.curMapCfg.cameraSize;
                }

                if (defaultSize == 0)
                {
                    defaultSize = scrP;
                }
                // A running cinematic keeps its own zoom, so the size is applied only when none is
                // playing; the map's cameraSize is picked because the guard above ensures it is
                // positive.
                if (pcc == null || !pcc.IsPlaying)
                {
                    Camera.main.orthographicSize = Singleton<MapMgr>.Instance.curMapCfg.cameraSize != 0 ? Singleton<MapMgr>.Instance.curMapCfg.cameraSize : scrP;
                }
                
            }

            
        }
    }

    public void resetDefaultCameraSize()
    {
        // A zero defaultSize means setBaseSize has not cached a size yet, so the current size is
        // left unchanged.
        if (defaultSize != 0)
        {
            Camera.main.orthographicSize = defaultSize;
        }
    }

    public void resetCameraSizeByScreenPixel()
    {

        // Unlike resetDefaultCameraSize, this recomputes the size from CameraFix each call and
        // does not update defaultSize.
        float scrP = Singleton<CameraFix>.Instance.countScreenPixel();
        Camera.main.orthographicSize = scrP;

    }

    /// <summary>
    /// 设置相机镜头 追踪对象
    /// </summary>
    /// <param name="playerTrans"></param>
    public void setCameraMainTarget(Transform playerTrans)
    {

        // Cached so that resetCameraTarget, setCameraToTarget and setCameraOffset can find the
        // player again after targets are cleared.
        targetTrans = playerTrans;
        
        // Influence 1 on both axes with a duration of 0 adds the target at full weight
        // immediately; the map config supplies the target offset. Existing targets are not
        // removed, which is why resetCameraTarget checks for the transform before calling this.
        proCmr2dCore.AddCameraTarget(targetTrans, 1, 1, 0,
            Singleton<MapMgr>.Instance.curMapCfg.defaultOffset);
        proCmr2dCore.OffsetX = defaultOffset.x;
        proCmr2dCore.OffsetY = defaultOffset.y;

        // Snaps instead of smoothing, so the camera does not glide across the map to a newly set
        // target.
        setCameraToTarget();
    }

    /// <summary>
    /// 临时镜头锚点 追踪新建临时物体
    /// </summary>
    /// <param name="pos"></param>
    public void setCameraShadowTarget(VInt2 pos)
    {
        // A bare object serves as an anchor at the given point; pos.vec3 is the VInt2's
        // world-space vector.
        var go = new GameObject();
        go.transform.position = pos.vec3;

        proCmr2dCore.AddCameraTarget(go.transform, 1, 1, 0,
            Singleton<MapMgr>.Instance.curMapCfg.defaultOffset);
        proCmr2dCore.OffsetX = defaultOffset.x;
        proCmr2dCore.OffsetY = defaultOffset.y;
        setCameraToTarget();
        // Horizontal bounds are recomputed for the anchor's position so the camera can reach it.
        Singleton<MapMgr>.Instance.setCameraHorBoundriesByPos(pos);
    }

    public void resetCameraTarget()
    {
        // Unity's bool conversion makes a destroyed transform count as false, so nothing happens
        // after the player object is gone.
        if (targetTrans)
        {
            // Returns when the player is already a target; otherwise re-adding it through
            // setCameraMainTarget also resets offsets and snaps the camera.
            for (int i = 0; i < proCmr2dCore.CameraTargets.Count; i++)
            {
                CameraTarget ct = proCmr2dCore.CameraTargets[i];
                if (ct.TargetTransform == targetTrans)
                {
                    return;
                }
            }

            setCameraMainTarget(targetTrans);
        }
    }

    /// <summary>
    /// 清楚镜头追踪对象
    /// </summary>
    public void cleanTargets()
    {
        // Also zeroes both offsets so the look-ahead of the previous target does not carry over to
        // the next one.
        proCmr2dCore.RemoveAllCameraTargets(0);
        proCmr2dCore.OffsetX = zeroOffset.x;
        proCmr2dCore.OffsetY = zeroOffset.y;
    }

    /// <summary>
    /// 判定人物死亡，相机定位到人物本身位置
    /// </summary>
    public void setCameraToTarget()
    {
        if (targetTrans)
        {
            // Goes through ProCamera2D instead of writing the transform, so the library's internal
            // position stays consistent with the jump.
            proCmr2dCore.MoveCameraInstantlyToPosition(targetTrans.position);
        }
    }

    public void setCameraToTargetImmediatly()
    {
        if (targetTrans)
        {
            // Writes the transform directly and keeps the current z, so the camera stays in front
            // of the 2D plane; ProCamera2D is bypassed.
            Camera.main.transform.position = new Vector3(targetTrans.position.x, targetTrans.position.y, Camera.main.transform.position.z);
        }
    }

    public void setCameraToTargetHor()
    {
        if (targetTrans)
        {
            // Moves only along x, keeping the camera's current height.
            proCmr2dCore.MoveCameraInstantlyToPosition(new Vector2(targetTrans.position.x, Camera.main.transform.position.y));
        }
    }

    /// <summary>
    /// 设置相机边界 
    /// Bottom、Left、Right类型，需要距离最靠近player的边缘（且顺序为Bottom,Left,Right）；
    /// 只有Top类型方向，需要检查是否超过默认边界偏移距离
    /// </summary>
    public void setCameraBoundingShape(float? maxX, float? maxY, float? minX, float? minY)
    {

        // While a cinematic is playing its bounds are left as they are; play widens them for the
        // cinematic target.
        if (isPlayingCinema)
        {
            return;
        }
        ProCamera2DNumericBoundaries pcbdro;
        if (!Camera.main.transform.TryGetComponent<ProCamera2DNumericBoundaries>(out pcbdro))
        {
            // The boundaries component is only added once ProCamera2D has been set up.
            if (proCmr2dCore == null)
            {
                return;
            }
            pcbdro = Camera.main.transform.gameObject.AddComponent<ProCamera2DNumericBoundaries>();
        }

        // A soft margin of 0.1 with softness 0.1 lets the camera ease into the limits instead of
        // stopping hard.
        pcbdro.UseSoftBoundaries = true;
        pcbdro.SoftAreaSize = 0.1f;
        pcbdro.Softness = 0.1f;
        pcbdro.UseTopBoundary = true;

        // The casts from float? require every argument to have a value; a null argument throws.
        pcbdro.TopBoundary = (float)maxY;

        pcbdro.UseBottomBoundary = true;
        pcbdro.BottomBoundary = (float)minY;
        pcbdro.UseLeftBoundary = true;
        pcbdro.LeftBoundary = (float)minX;
        pcbdro.UseRightBoundary = true;
        pcbdro.RightBoundary = (float)maxX;
    }
    /// <summary>
    /// 单一方向设置边界/可见范围
    /// </summary>
    /// <param name="val"></param>
    /// <param name="dir"></param>
    public void setCameraBoundingOndDir(float val, byte dir, bool notCurrently = false)
    {
        // Besides the cinematic guard, updates apply only in the world state and only while a main
        // camera exists.
        if (isPlayingCinema)
        {
            return;
        }

        if (!(Singleton<StateManager>.Instance.currState is SttWorld) || Camera.main == null)
        {
            return;
        }

        ProCamera2DNumericBoundaries pcbdro;
        if (!Camera.main.transform.TryGetComponent<ProCamera2DNumericBoundaries>(out pcbdro))
        {
            if (proCmr2dCore == null)
            {
                return;
            }
            pcbdro = Camera.main.transform.gameObject.AddComponent<ProCamera2DNumericBoundaries>();
        }
    
        // val is in thousandths, hence the division by 1000. dir 0 is top, 1 bottom, 2 left and 3
        // right; any other value changes nothing. Top and bottom also switch their boundary on,
        // while left and right only move theirs.
        switch (dir)
        {
            case 0: // UpBoundary
                pcbdro.UseTopBoundary = true;
                pcbdro.TopBoundary = val / 1000;
             
                break;
            case 1: // DownBoundary
                pcbdro.UseBottomBoundary = true;
                pcbdro.BottomBoundary = val / 1000;
              
                break;
            case 2:  // LeftBoundary
                // A locked horizontal boundary makes left and right writes return without effect
                // until stopBoundarySetTimer clears the lock.
                if (lockHorBoundry)
                {
                    return;
                }

                pcbdro.LeftBoundary = val / 1000;
              
                break;
            case 3: // RightBoundary
                if (lockHorBoundry)
                {
                    return;
                }

                pcbdro.RightBoundary = val / 1000;
              
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// 锁定镜头底部边界方法
    /// </summary>
    public void lockCameraBottomEdge()
    {
        // Without a room for the player there is no edge to lock to, so the bottom boundary is
        // left as it is.
        Room room = Singleton<MapMgr>.Instance.getRoleRoom();
        if (room == null)
        {
            return;
        }

        // room.edge.y is passed as it is, so it is read as thousandths and divided by 1000.
        setCameraBoundingOndDir(room.edge.y, 1);
    }

    /// <summary>
    /// 停止水平镜头边界设置定时
    /// </summary>
    public void stopBoundarySetTimer()
    {
        // The id is reset to -1 so that a later stop call does not remove a timer that has since
        // been reused; the horizontal lock is released either way.
        if (cameraBoundrySetTimerIdxx != -1)
        {
            TimerUtil.RemoveTimeOut(cameraBoundrySetTimerIdxx);
            cameraBoundrySetTimerIdxx = -1;
        }
        lockHorBoundry = false;
    }
    #endregion

    #region 震动相关

    /// <summary>
    /// 设置主镜头的摇晃组件
    /// </summary>
    public void setMainCameraShake()
    {
        // Only ensures the shake component exists; the component is never configured here.
        ProCamera2DShake pcshk;
        if (!Camera.main.transform.TryGetComponent<ProCamera2DShake>(out pcshk))
        {
            if (proCmr2dCore == null)
            {
                return;
            }
            pcshk = Camera.main.transform.gameObject.AddComponent<ProCamera2DShake>();
        }

    }

    public void shakeCamera(Vector2 strength, float duration = 0.2f, int vibrato = 5, float randomness = 0.1f, float initialAngle = 45f, Vector3 rotation = default(Vector3), float smoothness = 0.01f, bool ignoreTimeScale = false)
    {
        // The player's screen-shake setting can turn off every shake made through this method.
        if (!Singleton<SystemSettingMgr>.Instance.shakeScreen)
        {
            return;
        }

        ProCamera2DShake pcshk;
        if (!Camera.main.transform.TryGetComponent<ProCamera2DShake>(out pcshk))
        {
            if (proCmr2dCore == null)
            {
                return;
            }
            pcshk = Camera.main.transform.gameObject.AddComponent<ProCamera2DShake>();
        }

        // 添加额外容器
        if (proCmr2dCore.transform.parent == null)
        {
            GameObject go = new GameObject("ProCamera2DShakeContainer");
            Transform trans = go.transform;
            proCmr2dCore.transform.SetParent(trans);
            pcshk._shakeParent = trans;
        }

        // On completion the camera is unparented before DontDestroyOnLoad, because Unity applies
        // that only to root objects; then the temporary container is destroyed.
        pcshk.OnShakeCompleted = () =>
        {
            if (proCmr2dCore.transform.parent != null)
            {
                proCmr2dCore.transform.SetParent(null);
                GameObject.DontDestroyOnLoad(proCmr2dCore.gameObject);
                GameObject.Destroy(pcshk._shakeParent.gameObject);
            }
        };

        pcshk.Shake(duration, strength, vibrato, randomness, initialAngle, rotation, smoothness, ignoreTimeScale);

    }

    public void stopShake()
    {
        ProCamera2DShake pcshk;
        if (!Camera.main.transform.TryGetComponent<ProCamera2DShake>(out pcshk))
        {
            if (proCmr2dCore == null)
            {
                return;
            }
            pcshk = Camera.main.transform.gameObject.AddComponent<ProCamera2DShake>();
        }

        // Installs the same cleanup handler as shakeCamera before stopping, so the container is
        // removed when the shake ends this way too.
        pcshk.OnShakeCompleted = () =>
        {
            if (proCmr2dCore.transform.parent != null)
            {
                proCmr2dCore.transform.SetParent(null);
                GameObject.DontDestroyOnLoad(proCmr2dCore.gameObject);
                GameObject.Destroy(pcshk._shakeParent.gameObject);
            }
        };

        pcshk.StopShaking();
    }
    #endregion

    #region 视距偏移
    /// <summary>
    /// 镜头偏移(似乎存在累加效果)
    /// </summary>
    public void setCameraOffset(Vector3 offsetVal)
    {
        // Replaces the registered player target's offset outright instead of adding to it;
        // targetTrans must currently be a camera target.
        proCmr2dCore.GetCameraTarget(targetTrans).TargetOffset = offsetVal;

    }

    /// <summary>
    /// 设置镜头横向偏移方向
    /// </summary>
    /// <param name="isRight"></param>
    public void setCameraVisionDirection(bool isRight)
    {
        // 电影特殊帧
        if (isLockMainCmr)
        {
            return;
        }

        // Example: facing right while OffsetX is 0.135 gives 0.02 × 0.135 > 0 and |0.135| is not
        // below 0.135, so the offset stays. Turning left gives a negative product, so OffsetX
        // becomes -0.02 and the view recentres before cameraVisionOffsetSpread widens it again.
        float targetOffset = isRight ? defaultOffsetVal : -defaultOffsetVal;

        if (targetOffset * proCmr2dCore.OffsetX <= 0 || Mathf.Abs(proCmr2dCore.OffsetX) < defaultOffsetValX)
        {
            proCmr2dCore.OffsetX = targetOffset;
        }
    }
    /// <summary>
    /// 延时进行镜头偏移平滑 
    /// </summary>
    public void setCameraOffsetSpreadTimer()
    {
        // Debounce: each call cancels the pending timer, so the spread fires 0.3 s after the last
        // call, not after the first.
        if (cameraOffsetSpreadTimerIdxx >= 0)
        {
            TimerUtil.RemoveTimeOut(cameraOffsetSpreadTimerIdxx);
            cameraOffsetSpreadTimerIdxx = -1;
        }

        cameraOffsetSpreadTimerIdxx = TimerUtil.SetTimeOut(0.3f, () =>
        {
            cameraVisionOffsetSpread();
            // Clears the id once the timer fires so a later call does not try to remove a finished
            // timer.
            cameraOffsetSpreadTimerIdxx = -1;
        });
    }

    public void cameraVisionOffsetSpread()
    {
        LgcPlayer player = LogicScene.Instance.self;

        // Only widens the look-ahead while the player is still moving; if the player stopped
        // within the 0.3 s delay, the offset stays small.
        if (!(player.currBehavior is BhvMove))
        {
            return;
        }

        proCmr2dCore.OffsetX = player.faceRight ? defaultOffsetValX : -defaultOffsetValX;
    }

    public void cameraVisionOffsetOnStop()
    {
        LgcPlayer player = LogicScene.Instance.self;
        // Same widening as the spread, but with no movement check, for when the player stops.
        proCmr2dCore.OffsetX = player.faceRight ? defaultOffsetValX : -defaultOffsetValX;
    }

    /// <summary>
    /// 蹲视角偏移
    /// </summary>
    public void watchDownCameraOffsetY()
    {
        if (proCmr2dCore == null)
        {
            return;
        }
        proCmr2dCore.OffsetY = watchDownOffsetValY;
    }

    /// <summary>
    /// 其他动作视角偏移
    /// </summary>
    public void standUpCameraOffsetY()
    {
        if (proCmr2dCore == null)
        {
            return;
        }
        proCmr2dCore.OffsetY = defaultOffsetValY;
    }

    /// <summary>
    /// 其他动作视角偏移  测试用
    /// </summary>
    public void cancelCameraVisionDirection()
    {
        proCmr2dCore.OffsetX = zeroOffset.x;
        proCmr2dCore.OffsetY = zeroOffset.y;
    }

    /// <summary>
    /// 设置镜头垂直偏移方向
    /// 极寒测试
    /// </summary>
    /// <param name="isUp"></param>
    public void setCameraVisionVertical(bool isUp)
    {
        // 电影特殊帧
        if (isLockMainCmr)
        {
            return;
        }

        // Looking up shifts twice as far as looking down, relative to defaultOffset.y.
        proCmr2dCore.OffsetY = isUp ? 2 * defaultOffset.y : -defaultOffset.y;
    }
    #endregion
    #region 镜头无成就缩放
    
    public int createZoomTrigger(string desc, Vector3 pos)
    {
        // The prefab is loaded from the configured trigger path, and every trigger is a new
        // instance of it.
        string insPath = LdtkMap.Tools.zoomTriggerPath();
        // 创建临时物体
        GameObject srcObj = ResCenter.Instance.Load<GameObject>(insPath + ".prefab");

        GameObject collsTrigger = GameObject.Instantiate(srcObj);
        // A return value of 0 signals failure; real ids are never 0 because they are drawn from
        // 10000 upward.
        if (collsTrigger == null)
        {
            return 0;
        }

        ProCamera2DTriggerZoom distTrigCore = collsTrigger.GetComponent<ProCamera2DTriggerZoom>();

        zoomTriggerParams outParam;
        // When desc cannot be unpacked, the instance keeps the prefab's settings and is still
        // placed and registered.
        if (LdtkMap.CameraUtils.unpackZoomTriggerParams(desc, out outParam))
        {
            collsTrigger.transform.localScale = outParam.localScale;
            distTrigCore.UpdateInterval = outParam.UpdateInterval;
            distTrigCore.TriggerShape = outParam.TriggerShape;
            distTrigCore.TargetZoom = outParam.TargetZoom;
            distTrigCore.ZoomSmoothness = outParam.ZoomSmoothness;
            distTrigCore.ExclusiveInfluencePercentage = outParam.ExclusiveInfluencePercentage;
            distTrigCore.ResetSizeOnExit = outParam.ResetSizeOnExit;
            distTrigCore.ResetSizeSmoothness = outParam.ResetSizeSmoothness;

            // 只是变化镜头大小
            if (outParam.justZoom)
            {
                // A pure zoom trigger moves its first child to the anchor position from the
                // description.
                collsTrigger.transform.GetChild(0).localPosition = outParam.anchorPos;
            }
            else // 镜头锚定
            {
                CameraTargetSet cts;
                if (collsTrigger.transform.TryGetComponent<CameraTargetSet>(out cts))
                {
                    // A trigger that is not a pure zoom keeps its CameraTargetSet component but
                    // marks it inactive.
                    cts.isActived = false;
                }

            }
        }

        // zoomTrigger物体对齐到镜头
        collsTrigger.transform.parent = Singleton<MapMgr>.Instance.mapRoot.transform;
        // The trigger goes under the map root so it belongs to the map's hierarchy; its position
        // is set in world space after parenting.
        collsTrigger.transform.position = pos;

        // 查找数组中的扩展空位
        int idx = Random.Range(10000, 99999);
        // Unity's integer Random.Range excludes the upper bound, so ids lie in 10000–99998;
        // drawing repeats until an unused id is found.
        while (true)
        {
            if (!zoomTriggerDic.ContainsKey(idx))
            {
                break;
            }
            idx = Random.Range(10000, 99999);
        }
        zoomTriggerDic.Add(idx, collsTrigger);
        return idx;
    }

    public int createZoomTrigger(string desc, VInt2 pos)
    {
        // VInt2 coordinates are thousandths, so (1500, -2000) is placed at (1.5, -2, 0).
        return createZoomTrigger(desc, new Vector3( pos.x / 1000f, pos.y / 1000f, 0));
    }
    
    public void deleteZoomTriggerByID(int id)
    {
        // Unknown ids are ignored, so deleting twice does nothing the second time.
        if (zoomTriggerDic.ContainsKey(id))
        {
            GameObject.Destroy(zoomTriggerDic[id]);
            zoomTriggerDic[id] = null;
            zoomTriggerDic.Remove(id);
        }
    }

    public void enableZoomTriggerByID(int id)
    {
        if (zoomTriggerDic.ContainsKey(id))
        {
            // isEnable records the caller's intent, which enableAllZoomTriggers consults later;
            // SetActive applies it now.
            zoomTriggerDic[id].GetComponent<ProCamera2DTriggerZoom>().isEnable = true;
            zoomTriggerDic[id].gameObject.SetActive(true);
        }
    }

    public void disableZoomTriggerByID(int id)
    {
        if (zoomTriggerDic.ContainsKey(id))
        {
            // Clearing isEnable keeps this trigger off even when enableAllZoomTriggers later runs.
            zoomTriggerDic[id].GetComponent<ProCamera2DTriggerZoom>().isEnable = false;
            zoomTriggerDic[id].gameObject.SetActive(false);
        }
    }
    public void deleteAllZoomTriggers()
    {
        // Destroys every registered trigger object, then drops all ids; ids handed out earlier
        // become unknown.
        for (int i = 0; i < zoomTriggerDic.Count; i++)
        {
            GameObject.Destroy(zoomTriggerDic.ElementAt(i).Value);
        }
        zoomTriggerDic.Clear();
    }

    public void disableAllZoomTriggers()
    {
        for (int i = 0; i < zoomTriggerDic.Count; i++)
        {
            // Only deactivates objects and leaves isEnable alone, so enableAllZoomTriggers can
            // restore exactly the ones that were enabled.
            zoomTriggerDic.ElementAt(i).Value.SetActive(false);
        }
    }

    public void enableAllZoomTriggers()
    {
        for (int i = 0; i < zoomTriggerDic.Count; i++)
        {
            var curObj = zoomTriggerDic.ElementAt(i);
            // Triggers switched off by id stay off; only those whose isEnable is set come back.
            if(curObj.Value.GetComponent<ProCamera2DTriggerZoom>().isEnable)
                curObj.Value.SetActive(true);
        }
    }

    /// <summary>
    /// 上锁 
    /// </summary>
    public void lockCamera(VInt2 pos)
    {
        // Converts thousandths to world units and keeps the camera's current z so the 2D view is
        // not moved in depth.
        lockCamera(new Vector3(pos.x / 1000f, pos.y / 1000f, Camera.main.transform.position.z));
    }

    public void lockCamera( Vector3 pos)
    {
        // isLockMainCmr makes the offset setters return early, and isLock stops ProCamera2D from
        // moving the camera; all zoom triggers are deactivated so they cannot zoom the locked
        // view.
        isLockMainCmr = true;
        proCmr2dCore.isLock = true;
        Camera.main.transform.position = pos;

        for (int i = 0; i < zoomTriggerDic.Count; i++)
        {
            zoomTriggerDic.ElementAt(i).Value.SetActive(false);
        }
    }

    /// <summary>
    /// 锁定镜头位置解除 
    /// </summary>
    public void unlockCamera()
    {
        isLockMainCmr = false;
        proCmr2dCore.isLock = false;

        // Activates every registered trigger object without checking isEnable.
        for (int i = 0; i < zoomTriggerDic.Count; i++)
        {
            zoomTriggerDic.ElementAt(i).Value.SetActive(true);
        }
    }
    #endregion

    #region 镜头通用切镜头脚本Timeline
    public ProCamera2DCinematics addCinemachine()
    {
        // Every cinematic method goes through here; it returns null without a main camera and
        // otherwise creates the component on first use.
        if (Camera.main == null)
        {
            return null;
        }

        var cameraTrans = Camera.main.transform;
        ProCamera2DCinematics pcc;
        if (!cameraTrans.TryGetComponent<ProCamera2DCinematics>(out pcc))
        {
            pcc = cameraTrans.gameObject.AddComponent<ProCamera2DCinematics>();
            // Defaults applied only when the component is first created: no letterbox, and numeric
            // boundaries stay in use.
            pcc.UseLetterbox = false;
            pcc.UseNumericBoundaries = true;
        }

        return pcc;
    }

    /// <summary>
    /// 添加镜头目标锚点
    /// </summary>
    /// <param name="descs">事件配置描述集</param>
    /// <returns>总时间</returns>
    public float addCinemachineTargets(Transform target, string descs)
    {
        if (addCinemachine() == null)
        {
            return 0;
        }

        // descs uses underscores: move time, hold time, final zoom, ease type byte, then optional
        // offset x and y. For example "1.5_0.5_1.2_2_0_1" moves in 1.5 s to zoom 1.2 with ease 2
        // and offset (0, 1), and returns 1.5. With fewer than 6 parts the map's default offset is
        // used; fewer than 4 parts would index past the array.
        string[] item = descs.Split('_');
        Vector3 pos = Vector3.zero;
        pos.x = Singleton<MapMgr>.Instance.curMapCfg.defaultOffset.x;
        pos.y = Singleton<MapMgr>.Instance.curMapCfg.defaultOffset.y;
        if (item.Length >= 6)
        {
            // Parsed with the invariant culture so a dot is always read as the decimal separator,
            // whatever the device locale.
            pos.x = Convert.ToSingle(item[4], CultureInfo.InvariantCulture);
            pos.y = Convert.ToSingle(item[5], CultureInfo.InvariantCulture);
        }

        addCinemachineTarget(target, pos, Convert.ToSingle(item[0], CultureInfo.InvariantCulture), Convert.ToSingle(item[1], CultureInfo.InvariantCulture), Convert.ToSingle(item[2], CultureInfo.InvariantCulture), Convert.ToByte(item[3]));

        // Returns only the first field, the move time, and not the full duration.
        return Convert.ToSingle(item[0], CultureInfo.InvariantCulture);
    }

    public void setCinemachineEndParams(float time = 1, byte easetype = 0)
    {
        ProCamera2DCinematics pcc = addCinemachine();
        if (pcc == null)
        {
            return;
        }
        pcc.EndDuration = time;
        pcc.EndEaseType = (EaseType)easetype;

        // Puts the player back as a follow target if the cinematic setup removed it, so following
        // resumes once the end phase completes.
        resetCameraTarget();
    }

    public void addCinemachineTarget(Transform target, Vector3 offset, float movetime = 1, float holdtime = 1, float finalzoom = 1, byte easetype = 0)
    {
        ProCamera2DCinematics pcc = addCinemachine();
        if (pcc == null)
        {
            return;
        }
        
        // Zoom is passed relative to the previous target: finalzoom 1.5 after 1 gives 1.5, and a
        // following finalzoom 1.2 gives 1.2 / 1.5 = 0.8.
        float zoomnow = finalzoom / lastCinemaZoom;
        
        pcc.AddCinematicTarget(target, offset, movetime, 0, zoomnow, (EaseType)easetype, "", "", -1);

        lastCinemaZoom = finalzoom;
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="target"></param>
    public void play(Transform target, string descs, VoidCallback onComplete, bool islast = false)
    {
        ProCamera2DCinematics pcc = addCinemachine();
        // A running cinematic is never interrupted or restarted; the new request is dropped.
        if (pcc == null || pcc.IsPlaying)
        {
            return;
        }
        isPlayingCinema = true;
        ProCamera2DNumericBoundaries pcbdro;
        if (Camera.main.transform.TryGetComponent<ProCamera2DNumericBoundaries>(out pcbdro))
        {
            // Bounds only widen: the left edge moves down and the right edge moves up to include
            // the target's horizontal span, treated as thousandths (x left, y right).
            Vector2 lefts = Singleton<MapMgr>.Instance.getCameraHorBoundriesByPos(new VInt2((Vector2)target.position));

            if (pcbdro.LeftBoundary > lefts.x / 1000)
            {
                pcbdro.LeftBoundary = lefts.x / 1000;
            }

            if (pcbdro.RightBoundary < lefts.y / 1000)
            {
                pcbdro.RightBoundary = lefts.y / 1000;
            }
        }

        // Order matters: triggers are disabled so they cannot fight the zoom, then the target list
        // is cleared and the cinematic target made the follow target, then old cinematic steps are
        // cleared before the new one is added.
        disableAllZoomTriggers();
        cleanTargets();
        proCmr2dCore.AddCameraTarget(target, 1, 1, 0,
            Singleton<MapMgr>.Instance.curMapCfg.defaultOffset);

        pcc.clear();
        
        addCinemachineTargets(target, descs);

        // Restores state play changed: relative zoom base, zoom triggers, both follow smoothness
        // values and use of numeric boundaries; then the caller's callback runs.
        VoidCallback onCinemaFinish = () => {
            Debug.LogWarning("镜头动画结束... ");
            lastCinemaZoom = 1;
            enableAllZoomTriggers();
            proCmr2dCore.HorizontalFollowSmoothness = defaultSoothnessX;
            proCmr2dCore.VerticalFollowSmoothness = defaultSoothnessY;
            pcbdro.UseNumericBoundaries = true;
            if (onComplete != null)
            {
                onComplete();
            }
;        };
        // Previous listeners are cleared first so an earlier cinematic's finish handler does not
        // run again.
        pcc.deleteCallback();
        pcc.OnCinematicFinished.AddListener(onCinemaFinish.Invoke);
       
        //这一段一动，镜头就不正常了！！！
        proCmr2dCore.HorizontalFollowSmoothness = movieSoothnessX;
        pcc.Play();
    }

    /// <summary>
    /// 获取镜头动画总时间
    /// </summary>
    public float getCinematicTotalTime()
    {
        ProCamera2DCinematics pcc = addCinemachine();
        if (pcc == null)
        {
            return 0;
        }
        float sumduration = 0f;
        foreach (CinematicTarget ct in pcc.CinematicTargets)
        {
            // Total time is each target's ease-in plus hold, plus the end duration.
            sumduration += ct.EaseInDuration + ct.HoldDuration;
        }
        sumduration += pcc.EndDuration;
        return sumduration;
    }

    public void clearCinemachine()
    {
        ProCamera2DCinematics pcc = addCinemachine();
        if(pcc == null)
        {
            return;
        }
        pcc.clear();
    }

    public bool isPlaying()
    {
        // Goes through addCinemachine, so the component is created if it is missing.
        return addCinemachine().IsPlaying;
    }

    public void stopCinema()
    {
        ProCamera2DCinematics pcc = addCinemachine();
        if (pcc == null)
        {
            return;
        }
        pcc.Stop();
    }

    public void stopCameraActions()
    {
        // Stops both the shake and the cinematic.
        stopShake();
        stopCinema();
    }

    #endregion

    #region 移动镜头
    public void preMoveCamera(VInt2 pos)
    {
        // Anchors the camera at pos through a temporary target; afterMoveCamera restores the
        // player target and horizontal bounds.
        cleanTargets();
        setCameraShadowTarget(pos);
    }

    public void afterMoveCamera()
    {
        cleanTargets();

        // Bounds are restored before the player target comes back, so snapping to the player
        // happens inside them.
        Singleton<MapMgr>.Instance.setCameraHorBoundries(true);
        resetCameraTarget();
    }
#endregion

    #region 镜头震动
    public void enterQuickFall()
    {
        if (proCmr2dCore == null)
        {
            return;
        }
        // 0.06 is half the 0.12 default, so the camera tightens its vertical follow during a fast
        // fall; quitQuickFall restores it.
        proCmr2dCore.VerticalFollowSmoothness = 0.06f;
    }

    public void quitQuickFall()
    {
        if (proCmr2dCore == null)
        {
            return;
        }
        proCmr2dCore.VerticalFollowSmoothness = defaultSoothnessY;
    }

    #endregion

    #region 测试模糊方法

    /// <summary>
    /// 测试模糊处理 跟随角色位置
    /// </summary>
    /// <param name="strength">强度（左右模糊次数，经过模拟选择>=1的第一位整数）</param>
    /// <param name="maxrange">模糊范围外圈最大值（目前不能超过4） </param>
    /// <param name="staytime">模糊持续时间（小于0为一直存在，知道quitBlur(_callback=null)）</param>
    /// <param name="call">模糊方法结束且相应保持时间小于0的时候触发的回调函数（目前只有模糊恢复完全才会触发）</param>
    public void followPlayerTest(int strength = 3, float maxrange = 4, float staytime = 1,VoidCallback call = null)
    {
        // Follows the local player with a (0, 3) world-unit offset, so the blur centres above the
        // character.
        followTargetTest(LogicScene.Instance.self.id, 0, 3,strength, maxrange, staytime, call);
    }

    /// <summary>
    /// 测试模糊处理 跟随ID具体物体
    /// </summary>
    /// <param name="id">物体ID</param>
    /// <param name="offsetX">目标x偏移</param>
    /// <param name="offsetY">目标y偏移</param>
    /// <param name="strength">强度（左右模糊次数，经过模拟选择>=1的第一位整数）</param>
    /// <param name="maxrange">模糊范围外圈最大值（目前不能超过4）</param>
    /// <param name="staytime">模糊持续时间（小于0为一直存在，知道quitBlur(_callback=null)）</param>
    /// <param name="call">模糊方法结束且相应保持时间小于0的时候触发的回调函数（目前只有模糊恢复完全才会触发）</param>
    
    public void followTargetTest(int id, float offsetX, float offsetY,int strength = 3, float maxrange = 4, float staytime = 1, VoidCallback call = null)
    {
        BaseLgcElement bse = LogicScene.Instance.GetBySid(id);
        // Offsets are converted to thousandths and floored: 0.0015 becomes 1 and -0.0015 becomes
        // -2.
        VInt2 offset = new VInt2(Mathf.FloorToInt(offsetX * 1000), Mathf.FloorToInt(offsetY * 1000));
        if (bse != null)
        {
            playFollowBlur(bse, offset,strength, maxrange, staytime,call);
        }
        
    }

    /// <summary>
    /// 测试模糊处理 跟随BaseLogic
    /// </summary>
    /// <param name="follow">BaseLogic</param>
    /// <param name="strength">强度（左右模糊次数，经过模拟选择>=1的第一位整数）</param>
    /// <param name="maxrange">模糊范围外圈最大值（目前不能超过4）</param>
    /// <param name="staytime">模糊持续时间（小于0为一直存在，知道quitBlur(_callback=null)）</param>
    /// <param name="call">模糊方法结束且相应保持时间小于0的时候触发的回调函数（目前只有模糊恢复完全才会触发）</param>
    
    public void playFollowBlur(object follow, VInt2 offset, int strength = 3, float maxrange = 4, float staytime = 1, VoidCallback call = null)
    {
        // Any object that is not a BaseLgcElement leaves the follow target null, so the blur
        // centre stays where it was.
        followObjectTrans = follow as BaseLgcElement;
        followOffset = offset;
        
        playBlur(strength, maxrange, staytime,call);
    }

    /// <summary>
    /// 测试模糊
    /// </summary>
    /// <param name="strength">强度（左右模糊次数，经过模拟选择>=1的第一位整数）</param>
    /// <param name="maxrange">模糊范围外圈最大值</param>
    /// <param name="staytime">模糊持续时间（小于0为一直存在，知道quitBlur(_callback=null)）</param>
    /// <param name="call">模糊方法结束且相应保持时间小于0的时候触发的回调函数（目前只有模糊恢复完全才会触发）</param>
    public void playBlur(int strength = 3, float maxrange = 4, float staytime = 1,VoidCallback call = null)
    {
        // Only one blur can run; a call made while the timer id is set is ignored, and its
        // callback is never stored.
        if (_blurTimeoutId >= 0)
        {
            return;
        }
        _blurRange = 0;
        _blurStrength = BASE_BLUR_STRENGTH;
        _callback = call;
        if (strength < MIN_BLUR_STRENGTH) {
            strength = MIN_BLUR_STRENGTH;
        }
        else if(strength > MAX_BLUR_STRENGTH) {
            strength = MAX_BLUR_STRENGTH;
        }
        _blurStrength = strength;
        // Only an upper limit is applied; a negative range is passed through.
        if (maxrange > MAX_BLUR_RANGE)
        {
            maxrange = MAX_BLUR_RANGE;
        }
        _starttime = DateTime.Now;
        // Enter takes 10 × 0.05 = 0.5 s and exit 8 × 0.05 = 0.4 s. With staytime 1, the exit ramp
        // starts after 1500 ms and the blur resets after 1900 ms.
        float enterTime = _enterStep * 0.05f; 
        float exitTime = _exitStep * 0.05f;
        _blurTimeoutId = TimerUtil.SetTimeOut(0.05f, () =>
        {
            double elapsed = (DateTime.Now - _starttime).TotalMilliseconds;
            var flag = false;
            
            // Phases are checked latest first: after enter, stay and exit the blur resets and is
            // flagged to quit; after enter and stay it ramps down by maxrange / 8 per tick (0.5
            // for range 4). A non-positive staytime skips both, so the blur holds at maxrange
            // until quitBlur.
            if (staytime > 0 && elapsed > Mathf.FloorToInt(((enterTime) + (exitTime) + staytime) * 1000))
            {
                _blurRange = 0;
                _blurStrength = BASE_BLUR_STRENGTH;
                flag = true;
            }
           
            else if (staytime > 0 && elapsed > Mathf.FloorToInt(((enterTime) + staytime) * 1000))
            {
                _blurRange -= maxrange / _exitStep;
                if (_blurRange < 0)
                {
                    _blurRange = 0;
                }
            }
            else if (elapsed < Mathf.FloorToInt((enterTime) * 1000))
            {
                // Ramps up by maxrange / 10 per tick (0.4 for range 4); the next branch pins it to
                // maxrange after the 0.5 s ramp.
                _blurRange += maxrange / _enterStep;

            }
            else
            {
                _blurRange = maxrange;
            }
            
            if (followObjectTrans != null)
            {

                // Converts the followed position to screen pixels, then to fractions rounded to
                // two places: x = 960 on a 1920-wide screen gives 0.5.
                var center = Camera.main.WorldToScreenPoint((followObjectTrans.pos + followOffset).vec3);


                var xPercent = (float)Math.Round(center.x / Screen.width, 2);
                var yPercent = (float)Math.Round(center.y / Screen.height, 2);
                _centerX = xPercent;
                _centerY = yPercent;

            }
            
            // The volume is updated before quitBlur, so the reset values are written even on the
            // final tick.
            setBlurVolume();

            if (flag)
            {
                quitBlur();
            }
        }, -1);
    }

    /// <summary>
    /// 结束模糊 执行回调函数
    /// </summary>
    public void quitBlur()
    {
        // Clears the follow target first, so nothing is followed afterwards even if no blur timer
        // was running.
        followObjectTrans = null;
        followOffset = VInt2.zero;
        //补充表现 设置模糊范围为0，设置模糊强度为1（初始强度）
        if (_blurTimeoutId >= 0)
        {
            // The callback fires only while a blur timer is active, whether the blur ended on its
            // own or was stopped early.
            if (_callback != null)
            {
                _callback();
            }
            TimerUtil.RemoveTimeOut(_blurTimeoutId);
            _blurTimeoutId = -1;

        }
        _blurRange = 0;
        _blurStrength = BASE_BLUR_STRENGTH;
        // setBlurVolume switches the effect on while it writes the idle values, so isOpen is
        // turned off afterwards.
        setBlurVolume();

        if (cbp == null)
        {
            VolumeStack stack = UnityEngine.Rendering.VolumeManager.instance.stack;
            cbp = stack.GetComponent<CustomBlurProcess>();
        }
        //补充恢复
        if (cbp != null && cbp.isOpen.value)
        {
            cbp.isOpen = new BoolParameter(false, false);
        }
    }

    /// <summary>
    /// 设置后渲染volume参数
    /// </summary>
    private void setBlurVolume()
    {
        // The component is looked up on the volume stack once and cached; if none is found,
        // nothing is written and the lookup repeats on the next call.
        if (cbp == null)
        {
            VolumeStack stack = UnityEngine.Rendering.VolumeManager.instance.stack;
            cbp = stack.GetComponent<CustomBlurProcess>();
        }
        if (cbp != null)
        {
            if (!cbp.isOpen.value)
            {
                cbp.isOpen = new BoolParameter(true, false);
            }
            // Fresh parameter objects are assigned on every call, carrying the current radius,
            // strength and centre.
            cbp.blurRange = new FloatParameter(_blurRange, false);
            cbp.blurTimes = new IntParameter(_blurStrength, false);
            cbp.centerX = new FloatParameter(_centerX, false);
            cbp.centerY = new FloatParameter(_centerY, false);
        }
    }
        #endregion
}
