/*
 * Builds and runs one persistent UI root that hosts panels (UIScene objects).
 * CreateUIRootStructure adds an overlay camera stacked on the main camera, an EventSystem, a
 * scaled canvas and seven group roots. FindOrOpenScene reuses an open panel, revives a cached one
 * or loads a new one, and RemoveFromOpen returns closed panels to the cache unless they are
 * destroyed on close. Three counters track full-screen, event-interrupting and game-pausing panels
 * in visible groups; they set the main camera's culling mask and Time.timeScale. Pointer and drag
 * events go to panels from the top sorting order down until one interrupts events, and LateUpdate
 * ticks every opened panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.Universal;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

namespace UI
{
    /// <summary>
    /// Implements the pointer and drag handler interfaces so it can pass those events on to opened
    /// panels, topmost first.
    /// </summary>
    public class UIManager : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
    {
        /// <summary>
        /// Creates the "[UIRoot]" object on first access and keeps it across scene loads. The
        /// static uiLayer is assigned only here, and every object built later takes its layer from
        /// it.
        /// </summary>
        public static UIManager Instance
        {
            get
            {
                if (_inst == null)
                {
                    GameObject gameObject = new GameObject("[UIRoot]");
                    uiLayer = LayerMask.NameToLayer("UI");
                    gameObject.layer = uiLayer;

                    DontDestroyOnLoad(gameObject);
                    gameObject.transform.localPosition = Vector3.zero;

                    _inst = gameObject.AddComponent<UIManager>();
                }
                return _inst;
            }
        }

        public RectTransform rootTrans { get; private set; }
        public RectTransform cellCacheRootTrans { get; private set; }
        public Camera uiCamera { get; private set; }
        /// <summary>
        /// Measured once in LateUpdate from the canvas size after the scaler has run.
        /// </summary>
        public Vector2 fullScreenSize { get; private set; }
        public Vector2 fullEqualRatioSize { get; private set; }
        /// <summary>
        /// Converts screen pixels to reference units on the 1080-high axis; set by
        /// UpdateResolution.
        /// </summary>
        public float ratioWithScreen { get; private set; }
        public Vector2 halfScreenSize { get; private set; }
        /// <summary>
        /// Entering or leaving zero triggers side effects. Going from 0 to 1 adds an open-UI input
        /// to the logic frame. Going from 1 to 0 raises onAllFullScreenUIClose. Going from 2 to 1
        /// does neither.
        /// </summary>
        public int fullScreenUICount
        {
            get { return _fullScreenUICount; }
            private set
            {
                bool hasOpenFullUI = _fullScreenUICount == 0 && value > 0;
                bool hasCloseAllFullUI = _fullScreenUICount > 0 && value == 0;
                _fullScreenUICount = value;

                // A mask of 0 stops the main camera drawing any world layer while a full-screen
                // panel is counted. The stacked UI camera keeps its own mask, so the UI is still
                // drawn.
                Camera.main.cullingMask = _fullScreenUICount > 0 ? 0 : -1;

                if (hasCloseAllFullUI && onAllFullScreenUIClose != null)
                    onAllFullScreenUIClose();

                if (hasOpenFullUI)
                    Singleton<Scene.LogicScene>.Instance.newFrame.AddOpenUIInput();
            }
        }
        /// <summary>
        /// Game time is frozen while any counted panel pauses the game. Only the first pause adds
        /// an open-UI input.
        /// </summary>
        public int pauseGameUICount
        {
            get { return _pauseGameUICount; }
            private set
            {
                if (_pauseGameUICount == 0 && value > 0)
                    Singleton<Scene.LogicScene>.Instance.newFrame.AddOpenUIInput();

                _pauseGameUICount = value;
                // Panels keep ticking while the time scale is 0, because LateUpdate measures time
                // with realtimeSinceStartup.
                Time.timeScale = _pauseGameUICount > 0 ? 0 : 1;
            }
        }
        public int interruptEventUICount { get; private set; }
        /// <summary>
        /// Mouse position relative to the screen centre, in reference units. For a 1280x720 screen
        /// the ratio is 1.5, so the pixel (1280,720) maps to (960,540). With no mouse the result is
        /// zero, which is the same value as the centre.
        /// </summary>
        public Vector2 uiMousePosition
        {
            get
            {
                Mouse mouse = Mouse.current;
                if (mouse == null)
                    return Vector2.zero;

                return (mouse.position.ReadValue() - halfScreenSize) * ratioWithScreen;
            }
        }

        /// <summary>
        /// Called from LateUpdate with Screen.width and Screen.height. The z of the Vector3 is
        /// dropped when it is stored as a Vector2.
        /// </summary>
        public void UpdateResolution(int w, int h)
        {
            halfScreenSize = new Vector3(w * 0.5f, h * 0.5f);
            ratioWithScreen = DEF_UI_SIZE.y / h;
        }

        /// <summary>
        /// Runs once; later calls return at once. Camera.main must exist and carry URP camera data.
        /// AddVignetteImage, HideGroup, ShowGroup and opening panels all rely on the objects built
        /// here.
        /// </summary>
        public void CreateUIRootStructure()
        {
            if (hasCreate)
                return;
            hasCreate = true;

            uiCamera = this.gameObject.AddComponent<Camera>();
            var cam = uiCamera.GetUniversalAdditionalCameraData();
            // Selects the renderer at index 1 of the pipeline asset's renderer list.
            cam.SetRenderer(1);
            cam.renderType = CameraRenderType.Overlay;
            cam.renderShadows = false;
            uiCamera.useOcclusionCulling = false;
            uiCamera.cullingMask = LayerMask.NameToLayer("UI");
            // Stacking the overlay camera on the main camera makes the UI render over the world
            // image.
            Camera.main.GetUniversalAdditionalCameraData().cameraStack.Add(uiCamera);

            uiCamera.orthographic = true;
            uiCamera.orthographicSize = 5;
            uiCamera.depth = 10;
            uiCamera.clearFlags = CameraClearFlags.Depth;
            // This bit mask, built from the layer index, is what the camera keeps, because it is
            // assigned last.
            uiCamera.cullingMask = 1 << uiLayer;
            uiCamera.allowMSAA = false;

            // Cell缓存节点
            GameObject tempGO = new GameObject("CellCache");
            tempGO.layer = uiLayer;
            // The object is inactive, so anything parked under cellCacheRootTrans is neither
            // rendered nor updated.
            tempGO.SetActive(false);
            cellCacheRootTrans = tempGO.AddComponent<RectTransform>();
            cellCacheRootTrans.SetParent(transform);
            cellCacheRootTrans.localPosition = Vector3.zero;
            cellCacheRootTrans.localScale = Vector3.one;

            // "[Groups]" carries the input system, the raycaster and the canvas that every panel
            // group sits in. The canvas is drawn by uiCamera.
            tempGO = new GameObject("[Groups]");
            tempGO.transform.SetParent(transform);
            tempGO.AddComponent<EventSystem>();
            tempGO.AddComponent<InputSystemUIInputModule>();
            var canvas = tempGO.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = uiCamera;
            tempGO.AddComponent<UnityEngine.UI.GraphicRaycaster>();
            var scaler = tempGO.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = DEF_UI_SIZE;
            // Expand keeps the whole 1920x1080 reference visible and grows the canvas on the
            // longer axis. One side of rootTrans.sizeDelta therefore matches the reference, which
            // LateUpdate waits for.
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

            rootTrans = tempGO.transform as RectTransform;

            // One root per SceneGroup value, so arrSceneGroupRoot[(int)group] is that group's
            // parent. Each root is stretched to fill the canvas.
            int count = 7;
            arrSceneGroupRoot = new RectTransform[count];
            for (int i = 0; i < count; i++)
            {
                tempGO = new GameObject(((SceneGroup)i).ToString());
                tempGO.layer = uiLayer;
                RectTransform groupTrans = tempGO.AddComponent<RectTransform>();
                groupTrans.SetParent(rootTrans);
                groupTrans.localPosition = Vector3.zero;
                groupTrans.localScale = Vector3.one;
                groupTrans.anchorMin = Vector2.zero;
                groupTrans.anchorMax = Vector2.one;
                groupTrans.sizeDelta = Vector2.zero;
                groupTrans.anchoredPosition3D = Vector3.zero;
                arrSceneGroupRoot[i] = groupTrans;
            }

            // All flags start false, meaning every group is visible.
            arrGroupHideState = new bool[count];
        }

        /// <summary>
        /// 增加铺满屏幕的背景图，置于所有分组之下
        /// </summary>
        public void AddVignetteImage(Sprite sprite)
        {
            // The flag is set before the null check, so a call with a null sprite also uses up the
            // single attempt. Requires rootTrans from CreateUIRootStructure.
            if (hasAddVignetteImage)
                return;
            hasAddVignetteImage = true;

            if (sprite == null)
            {
                Debug.LogError("AddVignetteImage:sprite is null");
                return;
            }

            GameObject tempGO = new GameObject("VignetteImage");
            tempGO.layer = uiLayer;
            RectTransform imgTrans = tempGO.AddComponent<RectTransform>();
            imgTrans.SetParent(rootTrans);
            imgTrans.SetAsFirstSibling();
            imgTrans.localPosition = Vector3.zero;
            imgTrans.localScale = Vector3.one;
            imgTrans.anchorMin = Vector2.zero;
            imgTrans.anchorMax = Vector2.one;
            imgTrans.sizeDelta = Vector2.zero;
            imgTrans.anchoredPosition3D = Vector3.zero;
            var img = tempGO.AddComponent<Image>();
            // Not a raycast target, so it never blocks clicks or shows up in RaycastAll results.
            img.raycastTarget = false;
            img.sprite = sprite;
            var canvas = tempGO.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            // A nested canvas at -99 draws below group 0, whose panel orders start at 0.
            canvas.sortingOrder = -99;
        }

        /// <summary>
        /// 适配刘海屏机型
        /// </summary>
        private void AdaptBangsScreen()
        {
            // Insets every group root by the margin on the left and right. A margin of 80 gives
            // offsetMin (80,0) and offsetMax (-80,0). With 0 the groups keep filling the canvas.
            int height = GetBangsHight();
            var offset = new Vector2(height, 0);

            for (int i = 0; i < arrSceneGroupRoot.Length; i++)
            {
                arrSceneGroupRoot[i].offsetMin = offset;
                arrSceneGroupRoot[i].offsetMax = -offset;
            }
        }

        /// <summary>
        /// 刘海屏适配的边距，返回值非0是刘海屏
        /// </summary>
        int GetBangsHight()
        {
            // Returns 0, so AdaptBangsScreen leaves the groups full size.
            return 0;
        }

        /// <summary>
        /// 刘海屏遮挡物（2个黑色的条位于左右屏幕两边）
        /// </summary>
        private void AddBangsBorder(int bangsHeight)
        {
            // Full-canvas container with its own canvas at order 10000. That is above group
            // panels, whose order is group*1000 + sibling*50.
            var borderGO = new GameObject("BangsBorder");
            borderGO.layer = uiLayer;
            var borderTrans = borderGO.AddComponent<RectTransform>();
            borderTrans.SetParent(rootTrans);
            borderTrans.localPosition = Vector3.zero;
            borderTrans.localScale = Vector3.one;
            borderTrans.anchorMin = Vector2.zero;
            borderTrans.anchorMax = Vector2.one;
            borderTrans.sizeDelta = Vector2.zero;
            borderTrans.anchoredPosition3D = Vector3.zero;
            borderTrans.offsetMin = borderTrans.offsetMax = Vector2.zero;

            var gLeft = new GameObject("L");
            var gRight = new GameObject("R");
            gLeft.layer = gRight.layer = uiLayer;
            var trLeft = gLeft.AddComponent<RectTransform>();
            var trRight = gRight.AddComponent<RectTransform>();
            trLeft.SetParent(borderTrans);
            trRight.SetParent(borderTrans);
            trLeft.localPosition = trRight.localPosition = Vector3.zero;
            trLeft.localScale = trRight.localScale = Vector3.one;
            trLeft.pivot = Vector2.zero;
            trRight.pivot = Vector2.one;

            trLeft.anchorMin = Vector2.zero;
            // The left bar is anchored to the left edge and the right bar to the right edge. Both
            // span the full height, and their width comes from sizeDelta.x.
            trLeft.anchorMax = Vector2.up;
            trRight.anchorMin = Vector2.right;
            trRight.anchorMax = Vector2.one;

            trLeft.offsetMin = trLeft.offsetMax = trRight.offsetMin = trRight.offsetMax = Vector2.zero;
            // The anchors collapse horizontally, so sizeDelta.x is the bar width in canvas units.
            trLeft.sizeDelta = trRight.sizeDelta = Vector2.right * bangsHeight;

            var canvas = borderGO.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 10000;
            var imgLeft = gLeft.AddComponent<Image>();
            var imgRight = gRight.AddComponent<Image>();
            imgLeft.color = imgRight.color = Color.black;
        }

        void LateUpdate()
        {
            // Waits until the scaler has resized the root, then runs the one-time setup and fires
            // onInitFinish once.
            if (!hasSetSizeDelta && rootTrans != null)
            {
                // 监听渲染目标的创建
                if (Mathf.Abs(rootTrans.sizeDelta.x - DEF_UI_SIZE.x) < 0.1f ||
                    Mathf.Abs(rootTrans.sizeDelta.y - DEF_UI_SIZE.y) < 0.1f)
                {
                    hasSetSizeDelta = true;
                    fullScreenSize = rootTrans.sizeDelta;
                    // 保持UI等比缩放的边长
                    if ((fullScreenSize.x / fullScreenSize.y) > (DEF_UI_SIZE.x / DEF_UI_SIZE.y))
                        fullEqualRatioSize = new Vector2(fullScreenSize.x, (fullScreenSize.x / DEF_UI_SIZE.x) * DEF_UI_SIZE.y);
                    else
                        fullEqualRatioSize = new Vector2((fullScreenSize.y / DEF_UI_SIZE.y) * DEF_UI_SIZE.x, fullScreenSize.y);
                    UpdateResolution(Screen.width, Screen.height);

                    AdaptBangsScreen();

                    if (onInitFinish != null)
                        onInitFinish();
                    // Cleared after the call, so handlers added after setup are never invoked.
                    onInitFinish = null;
                }
            }

            // Resetting the cache means isPointerOverUI raycasts at most once per frame.
            overState = -1;
            // Real time is used. The first frame yields 0, and a 0.3 s stall is clamped to 0.05 s.
            float deltaTime = lastUpdateTime == 0 ? 0 : Time.realtimeSinceStartup - lastUpdateTime;
            deltaTime = deltaTime > 0.05f ? 0.05f : deltaTime;
            lastUpdateTime = Time.realtimeSinceStartup;

            // Ticks in list order, which is ascending sorting order. The count is reread on every
            // pass.
            for (int i = 0; i < listOpenedScene.Count; i++)
                listOpenedScene[i]._Tick(deltaTime);

            // A click recorded in OnPointerUp stays readable until this manager's next LateUpdate.
            lastClickGameObject = null;
        }

        int overState = -1;   // -1为初始化 0为否 1为是
        // 鼠标指针是否在UI上
        public bool isPointerOverUI
        {
            // Without a mouse it returns false and leaves the cache unset, so the next read tries
            // again. A hit from any registered raycaster counts.
            get
            {
                if (overState == -1)
                {
                    Mouse mouse = Mouse.current;
                    if (mouse == null)
                        return false;

                    overState = 0;
                    if (EventSystem.current != null)
                    {
                        PointerEventData eventData = new PointerEventData(EventSystem.current);
                        eventData.position = mouse.position.ReadValue();
                        List<RaycastResult> list = new List<RaycastResult>();
                        EventSystem.current.RaycastAll(eventData, list);
                        if (list.Count > 0)
                            overState = 1;
                    }
                }
                return overState == 1;
            }
        }

        /// <summary>
        /// Reads the shared list filled by GetOverUITargets.
        /// </summary>
        public int GetOverUICount(Vector2 pos)
        {
            GetOverUITargets(pos);
            return list.Count;
        }

        PointerEventData eventData;
        List<RaycastResult> list;
        /// <summary>
        /// Reuses one PointerEventData and one list. The returned list is cleared by the next call,
        /// so callers must copy any results they keep. Needs EventSystem.current.
        /// </summary>
        public List<RaycastResult> GetOverUITargets(Vector2 pos)
        {
            if (eventData == null)
                eventData = new PointerEventData(EventSystem.current);
            eventData.pressPosition = pos;
            eventData.position = pos;

            if (list == null)
                list = new List<RaycastResult>();
            list.Clear();
            EventSystem.current.RaycastAll(eventData, list);

            return list;
        }

        public GameObject lastClickGameObject { get; private set; }
        /// <summary>
        /// Walks from the end of the list, which holds the highest sorting order, down to lower
        /// panels. It stops after the first panel that interrupts events.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            for (int i = listOpenedScene.Count - 1; i >= 0; i--)
            {
                // A handler may close panels and shrink the list, so the index is checked again
                // before use.
                if (i >= listOpenedScene.Count)
                    break;

                // The flag is read before the call, because the handler may close or change the
                // panel.
                bool interruptEvent = listOpenedScene[i].InterruptEvent;
                listOpenedScene[i]._OnBeginDrag(eventData);
                if (interruptEvent)
                    break;
            }
        }
        /// <summary>
        /// Forwarded in the same top-down, stop-at-interrupt order as OnBeginDrag.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            for (int i = listOpenedScene.Count - 1; i >= 0; i--)
            {
                if (i >= listOpenedScene.Count)
                    break;

                bool interruptEvent = listOpenedScene[i].InterruptEvent;
                listOpenedScene[i]._OnDrag(eventData);
                if (interruptEvent)
                    break;
            }
        }
        /// <summary>
        /// Forwarded in the same top-down order; a panel that interrupts events stops it.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            for (int i = listOpenedScene.Count - 1; i >= 0; i--)
            {
                if (i >= listOpenedScene.Count)
                    break;

                bool interruptEvent = listOpenedScene[i].InterruptEvent;
                listOpenedScene[i]._OnEndDrag(eventData);
                if (interruptEvent)
                    break;
            }
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            // Records a click only when the pointer is released without dragging and the press
            // still counts as a click.
            if (!eventData.dragging && eventData.eligibleForClick)
            {
                lastClickGameObject = eventData.pointerEnter;
            }

            for (int i = listOpenedScene.Count - 1; i >= 0; i--)
            {
                if (i >= listOpenedScene.Count)
                    break;

                bool interruptEvent = listOpenedScene[i].InterruptEvent;
                listOpenedScene[i]._OnPointerUp(eventData);
                if (interruptEvent)
                    break;
            }
        }
        /// <summary>
        /// Forwarded top-down like the other pointer events.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            for (int i = listOpenedScene.Count - 1; i >= 0; i--)
            {
                if (i >= listOpenedScene.Count)
                    break;

                bool interruptEvent = listOpenedScene[i].InterruptEvent;
                listOpenedScene[i]._OnPointerDown(eventData);
                if (interruptEvent)
                    break;
            }
        }

        /// <summary>
        /// Searches only opened panels. LoadUIGameObject uses it to map a new id to its panel.
        /// </summary>
        private UIScene FindScene(int sceneId)
        {
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i].sceneId == sceneId)
                    return listOpenedScene[i];
            }
            return null;
        }

        /// <summary>
        /// Returns the first match in ascending sorting order. The is-test also matches subclasses
        /// of T.
        /// </summary>
        public T FindScene<T>() where T : UIScene
        {
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i] is T)
                {
                    return listOpenedScene[i] as T;
                }
            }

            return null;
        }
        private T FindSceneFromCache<T>() where T : UIScene
        {
            for (int i = 0; i < listCachedScene.Count; i++)
            {
                if (listCachedScene[i] is T)
                    return listCachedScene[i] as T;
            }

            return null;
        }

        /// <summary>
        /// Tries three sources in order. An open panel is brought to the top of its group with no
        /// counter change. A cached panel is moved back to the opened list and counted. Otherwise a
        /// new panel is created, given an id, loaded and counted. closeGroupOther closes the other
        /// panels of the same group first.
        /// </summary>
        public T FindOrOpenScene<T>(bool sync = true, bool closeGroupOther = false) where T : UIScene, new()
        {
            // 优先从已经打开的找
            T findScene = FindScene<T>();
            if (findScene != null)
            {
                if (closeGroupOther)
                    CloseAllExcept<T>(findScene.Group);

                // The panel becomes the last child of its group root. ResetGroupOrder turns that
                // sibling index into the highest order in the group.
                findScene._rootTransform.SetAsLastSibling();
                ResetGroupOrder(findScene.Group);
                return findScene;
            }
            
            // 缓存找
            findScene = FindSceneFromCache<T>();
            if (findScene != null)
            {
                if (closeGroupOther)
                    CloseAllExcept<T>(findScene.Group);

                listOpenedScene.Add(findScene);
                listCachedScene.Remove(findScene);
                findScene._rootTransform.SetAsLastSibling();
                findScene.SetReappear();
                ResetGroupOrder(findScene.Group);
                // A hidden group's panels are counted by ShowGroup.
                if (!arrGroupHideState[(int)findScene.Group])
                {
                    if (findScene.isFullScreen)
                        fullScreenUICount++;
                    if (findScene.InterruptEvent)
                        interruptEventUICount++;
                    if (findScene.PauseGame)
                        pauseGameUICount++;
                }

                return findScene;
            }
            
            // 重新加载
            findScene = new T();

            if (closeGroupOther)
                CloseAllExcept<T>(findScene.Group);

            // The static counter only grows, so ids are not reused while the process runs.
            findScene.sceneId = soleSceneId++;
            // The panel must be in the list before loading, because LoadUIGameObject finds it by
            // id.
            listOpenedScene.Add(findScene);
            LoadUIGameObject(findScene.PrefabPath, findScene.sceneId, sync);
            // Runs after LoadUIGameObject has parented the object and handed it to the panel.
            ResetGroupOrder(findScene.Group);

            if (!arrGroupHideState[(int)findScene.Group])
            {
                if (findScene.isFullScreen)
                    fullScreenUICount++;

                if (findScene.InterruptEvent)
                    interruptEventUICount++;

                if (findScene.PauseGame)
                    pauseGameUICount++;
            }

            return findScene;
        }
        /// <summary>
        /// Moves the panel to the cache unless DestroyWhenClose is set. It then reduces the
        /// counters and may resume the panel below.
        /// </summary>
        internal void RemoveFromOpen(UIScene scene)
        {
            listOpenedScene.Remove(scene);

            if (!scene.DestroyWhenClose)
            {
                listCachedScene.Add(scene);
            }

            // The counters drop only while the group root object still exists and the group is
            // not hidden, since a hidden group's panels are not counted until ShowGroup.
            if (arrSceneGroupRoot[(int)scene.Group] && !arrGroupHideState[(int)scene.Group])
            {
                if (scene.isFullScreen)
                    fullScreenUICount--;
                if (scene.InterruptEvent)
                    interruptEventUICount--;
                if (scene.PauseGame)
                    pauseGameUICount--;
            }

            if (!scene.InterruptEvent)
                return;

            var interScene = GetTopInterruptEventUI();
            // Resumes the highest remaining panel that interrupts events, but only if it has
            // ticked more than twice.
            if (interScene != null && interScene.tickCount > 2)
                interScene._OnResume();
        }
        /// <summary>
        /// Closes only the first matching panel in ascending order.
        /// </summary>
        public void CloseScene<T>() where T : UIScene
        {
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i] is T)
                {
                    listOpenedScene[i].Close();
                    break;
                }
            }
        }
        /// <summary>
        /// An empty groups array closes nothing.
        /// </summary>
        public void CloseScene(params SceneGroup[] groups)
        {
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                bool isNeed = false;
                for (int j = 0; j < groups.Length; j++)
                {
                    if (groups[j] == listOpenedScene[i].Group)
                    {
                        isNeed = true;
                    }
                }
                if (isNeed)
                {
                    listOpenedScene[i].Close();
                    // Stepping back keeps the next entry from being skipped when Close removes the
                    // panel from listOpenedScene, as RemoveFromOpen does.
                    i--;
                }
            }
        }
        /// <summary>
        /// The loop ends only when Close takes each panel out of listOpenedScene.
        /// </summary>
        public void CloseAll()
        {
            while (listOpenedScene.Count > 0)
            {
                listOpenedScene[0].Close();
            }
        }

        /// <summary>
        /// Keeps every panel of type T, including subclasses, and closes the rest of the group.
        /// </summary>
        public void CloseAllExcept<T>(SceneGroup group) where T : UIScene
        {
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i].Group == group && (!(listOpenedScene[i] is T)))
                {
                    listOpenedScene[i].Close();
                    i--;
                }
            }
        }

        /// <summary>
        /// Order is group*1000 + sibling index*50; group 2 at sibling 3 gives 2150. From sibling
        /// index 20 on, a panel reaches the next group's base. Only panels whose order actually
        /// changes get _OnSortingOrderChange.
        /// </summary>
        private void ResetGroupOrder(SceneGroup group)
        {
            var groupOrderPerUI = (int)group * 1000;

            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i].Group == group)
                {
                    listOpenedScene[i].canvas.overrideSorting = true;
                    var sortingOrder = groupOrderPerUI + listOpenedScene[i]._rootTransform.GetSiblingIndex() * 50;
                    if (listOpenedScene[i].canvas.sortingOrder != sortingOrder)
                    {
                        listOpenedScene[i].canvas.sortingOrder = groupOrderPerUI + listOpenedScene[i]._rootTransform.GetSiblingIndex() * 50;
                        listOpenedScene[i]._OnSortingOrderChange();
                    }
                }
            }

            // The whole list is re-sorted after the orders change.
            SortOpenedScene();
        }

        /// <summary>
        /// Does nothing if the group is already hidden. It removes the group's panels from the
        /// counters before deactivating the root. The panels stay in listOpenedScene and are still
        /// ticked by LateUpdate.
        /// </summary>
        public void HideGroup(SceneGroup group)
        {
            if (arrGroupHideState[(int)group])
                return;
            arrGroupHideState[(int)group] = true;

            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i].Group == group)
                {
                    if (listOpenedScene[i].isFullScreen)
                        fullScreenUICount--;
                    if (listOpenedScene[i].InterruptEvent)
                        interruptEventUICount--;
                    if (listOpenedScene[i].PauseGame)
                        pauseGameUICount--;
                }
            }

            arrSceneGroupRoot[(int)group].gameObject.SetActive(false);
        }
        /// <summary>
        /// The mirror of HideGroup: it adds the group's panels back to the counters.
        /// </summary>
        public void ShowGroup(SceneGroup group)
        {
            if (!arrGroupHideState[(int)group])
                return;
            arrGroupHideState[(int)group] = false;

            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i].Group == group)
                {
                    if (listOpenedScene[i].isFullScreen)
                        fullScreenUICount++;
                    if (listOpenedScene[i].InterruptEvent)
                        interruptEventUICount++;
                    if (listOpenedScene[i].PauseGame)
                        pauseGameUICount++;
                }
            }

            arrSceneGroupRoot[(int)group].gameObject.SetActive(true);
        }

        /// <summary>
        /// Counts panels whether or not their group is hidden.
        /// </summary>
        public int GetOpenedSceneCount(SceneGroup group)
        {
            int result = 0;
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i].Group == group)
                    result++;
            }
            return result;
        }

        /// <summary>
        /// 对OpenedScene的结果进行排序
        /// </summary>
        private void SortOpenedScene()
        {
            //冒泡排序
            for (int i = listOpenedScene.Count - 1; i > 0; i--)
            {
                for (int j = 0; j < i; j++)
                {
                    if (listOpenedScene[j].canvas.sortingOrder > listOpenedScene[j + 1].canvas.sortingOrder)
                    {
                        var temp = listOpenedScene[j];
                        listOpenedScene[j] = listOpenedScene[j + 1];
                        listOpenedScene[j + 1] = temp;
                    }
                }
            }
        }

        public void PrintUIStructure()
        {
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                // Logs the index, root transform, interrupt flag and sorting order of each opened
                // panel.
                Debug.LogError(i + "," + listOpenedScene[i]._rootTransform + "," + listOpenedScene[i].InterruptEvent + "," + listOpenedScene[i].canvas.sortingOrder);
            }
        }

        /// <summary>
        /// Optional custom loader; when uiLoader is set, it receives the path unchanged.
        /// </summary>
        public delegate GameObject dlgtLoadUIPrefab(string path);


        /// <summary>
        /// 加载UI的GameObject并挂到所属分组下
        /// </summary>
        private void LoadUIGameObject(string resourcePath, int sceneId, bool sync)
        {
            // Both branches load and instantiate at once.
            GameObject go = null;
            if (uiLoader != null)
            {
                go = uiLoader(resourcePath);
            }
            else
            {
                int lastDotIndex = resourcePath.LastIndexOf('.');
                // Resources.Load takes paths without an extension, so "UI/Bag.prefab" becomes
                // "UI/Bag". A dot at index 0 is not stripped.
                if (lastDotIndex > 0) resourcePath = resourcePath.Substring(0, lastDotIndex);
                go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(resourcePath));
            }
            var uiScene = FindScene(sceneId);
            // SetParent keeps the world position while moving the object under its group root.
            go.transform.SetParent(arrSceneGroupRoot[(int)uiScene.Group]);
            uiScene.SetUIGameObject(go);
        }

        /// <summary>
        /// Cached panels are refreshed as well, so a revived panel shows the current language.
        /// </summary>
        public void ResetLanguage()
        {
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                listOpenedScene[i].InitLanguage();
                listOpenedScene[i].InitSubLanguage();
            }

            for (int i = 0; i < listCachedScene.Count; i++)
            {
                listCachedScene[i].InitLanguage();
                listCachedScene[i].InitSubLanguage();
            }
        }

        /// <summary>
        /// 将屏幕空间的一个点转换成根节点下的一个本地坐标
        /// </summary>
        /// <param name="screenPoint">屏幕空间下的一个点</param>
        public Vector2 ScreenToUIPoint(Vector2 screenPoint)
        {
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rootTrans,
                screenPoint, uiCamera, out pos);
            return pos;
        }

        /// <summary>
        /// 获得任意一个RectTransform在根节点坐标系下的矩形
        /// </summary>
        public Rect GetRectInRoot(RectTransform rectTrans)
        {
            var worldPos = RectTransformUtility.WorldToScreenPoint(uiCamera, rectTrans.position);

            // rect.position is the lower-left offset from the pivot, so the result's position is
            // the lower-left corner. The size is in rectTrans's own units and is not rescaled to
            // the root.
            return new Rect
            {
                position = ScreenToUIPoint(worldPos) + rectTrans.rect.position,
                size = rectTrans.rect.size,
            };
        }

        /// <summary>
        /// 是不是最上层的拦截消息的UI
        /// </summary>
        public bool IsTopInterruptEventUI(UIScene scene)
        {
            // True unless another panel that interrupts events has a strictly higher order. Ties
            // count as top, and the scene itself need not interrupt events.
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i].InterruptEvent &&
                        listOpenedScene[i].canvas.sortingOrder > scene.canvas.sortingOrder)
                    return false;
            }
            return true;
        }

        public UIScene GetTopInterruptEventUI()
        {
            UIScene s = null;
            int order = int.MinValue;
            for (int i = 0; i < listOpenedScene.Count; i++)
            {
                var us = listOpenedScene[i];
                // On equal orders the earlier panel in the list wins. Returns null when no panel
                // interrupts events.
                if (us.InterruptEvent && us.canvas.sortingOrder > order)
                {
                    order = us.canvas.sortingOrder;
                    s = us;
                }
            }
            return s;
        }

        /// <summary>
        /// 界面是否打开（已在打开列表中且未被缩放为0）
        /// </summary>
        public bool IsOpenUI<T>() where T : UIScene
        {
            var scene = FindScene<T>();
            // Cached panels are not in the opened list, so they count as closed.
            return scene != null && scene._rootTransform.localScale != Vector3.zero;
        }

        public bool HasInterruptEventUI()
        {
            // Includes panels in hidden groups, unlike interruptEventUICount.
            for(int i = 0; i < listOpenedScene.Count; i++)
            {
                if (listOpenedScene[i].InterruptEvent)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Closed panels that were not destroyed, kept so FindOrOpenScene can revive them.
        /// </summary>
        private List<UIScene> listCachedScene = new List<UIScene>();
        /// <summary>
        /// Opened panels, kept in ascending sorting order by SortOpenedScene.
        /// </summary>
        private List<UIScene> listOpenedScene = new List<UIScene>();

        /// <summary>
        /// Reference resolution for the canvas scaler and the size calculations.
        /// </summary>
        public static readonly Vector2 DEF_UI_SIZE = new Vector2(1920f, 1080f);

        static int soleSceneId = 0;

        static UIManager _inst;

        public dlgtLoadUIPrefab uiLoader;

        private static int uiLayer;
        /// <summary>
        /// Indexed by (int)SceneGroup; filled by CreateUIRootStructure.
        /// </summary>
        private RectTransform[] arrSceneGroupRoot;
        private bool[] arrGroupHideState;
        private bool hasCreate = false;
        private bool hasSetSizeDelta = false;

        public Action onAllFullScreenUIClose;

        public VoidCallback onInitFinish;

        int _fullScreenUICount = 0;
        int _pauseGameUICount = 0;

        bool hasAddVignetteImage = false;

        /// <summary>
        /// 0 until the first LateUpdate; LateUpdate treats 0 as no previous frame.
        /// </summary>
        float lastUpdateTime;
    }
}
