/*
 * Base class for UI screens. A manager hands it the loaded root object through SetUIGameObject,
 * calls _Tick every frame, forwards input, and calls Close or SetReappear. Each of these calls is
 * passed on to the BaseSubUI children in listSub; ticks, fades, key events and pointer-up reach
 * only shown children, while close, language, sorting and resume reach all of them. A fade runs
 * through the fadeState setter, InitFade and repeated DoFade calls until the scene and every shown
 * child report that they are done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;
namespace UI
{
    /// <summary>
    /// UI基础类，所有UI都必须继承自此类，不要直接继承MonoBehaviour
    /// </summary>
    public class UIScene
    {
		internal int sceneId;
		/// <summary>
		/// This backing field is set only through the fadeState setter, and it is cleared back to
		/// None by _Tick or Close.
		/// </summary>
		private FadeState _fadeState;

		public Canvas canvas {
			get;
			private set;
		}

		/// <summary>
		/// Counts _Tick calls since the last load or reappear, and both of those reset it to 0.
		/// </summary>
		public int tickCount {
			get;
			private set;
		}

		/// <summary>
		/// 根节点对象引用，getter返回类型定义为RectTransform
		/// </summary>
		internal RectTransform _rootTransform {
			get {
				return rootTransform;
			}
		}

		/// <summary>
		/// 根节点对象引用，getter返回类型定义为RectTransform
		/// </summary>
		protected RectTransform rootTransform {
			get;
			private set;
		}

		/// <summary>
		/// 根节点对象引用，外界应尽量少用此对象进行场景拼装等操作
		/// </summary>
		protected GameObject rootGameObject {
			get;
			private set;
		}

		/// <summary>
		/// 是否已经加载完毕
		/// </summary>
		protected bool HasLoaded {
			get;
			private set;
		}

		/// <summary>
		/// 是否已经关闭
		/// </summary>
		public bool HasClosed {
			get;
			internal set;
		}

		/// <summary>
		/// 场景prefab资源路径，默认为空
		/// </summary>
		public virtual string PrefabPath {
			get {
				return "";
			}
		}

		/// <summary>
		/// 场景分组
		/// </summary>
		public virtual SceneGroup Group{
			get {
				return SceneGroup.FIRST;
			}
		}

		/// <summary>
		/// 是否是全屏ui
		/// </summary>
		public virtual bool isFullScreen{
			get {
				return true;
			}
		}

		/// <summary>
		/// 是否拦截事件
		/// </summary>
		public virtual bool InterruptEvent
		{
			get
			{
				// The FIRST, SECOND and POP groups block events; every other group lets them
				// through unless a subclass overrides this.
				return Group == SceneGroup.FIRST || Group == SceneGroup.SECOND || Group == SceneGroup.POP;
			}
		}

		/// <summary>
		/// 是否暂停游戏
		/// </summary>
		public virtual bool PauseGame
		{
			get
			{
				return Group == SceneGroup.FIRST || Group == SceneGroup.SECOND || Group == SceneGroup.POP;
			}
		}

		/// <summary>
		/// 关闭时是否销毁
		/// </summary>
		public virtual bool DestroyWhenClose
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// 该界面的cache节点
		/// </summary>
		protected virtual UICache uiCache {
			// Comes from the UICache component on the root, and is null when the root has no such
			// component.
			get;
			private set;
		}

		protected virtual void OnUIResLoaded()
		{
		}

		protected virtual void OnReappear()
		{
		}

		protected virtual void OnClose()
		{
		}

		public void Close()
		{
			// Repeated calls return here, so the callbacks and manager removal run only once per
			// open.
			if (HasClosed)
				return;

			HasClosed = true;
            // Clearing the fade stops _Tick from running DoFade on a closed scene.
            _fadeState = FadeState.None;
			OnClose();
            // Children get OnClose whether or not they are shown.
            for (int i = 0; i < listSub.Count; i++)
            {
                listSub[i].OnClose();
            }

            if (DestroyWhenClose)
            {
				GameObject.DestroyImmediate(rootGameObject);
                // The child list is cleared only when the root is destroyed; a kept scene keeps
                // its children for SetReappear.
                listSub.Clear();
            }
            else
            {
				// A scene that is kept is hidden by zero scale, and SetReappear sets the scale
				// back to one.
				rootTransform.localScale = Vector3.zero;
            }
			
            UIManager.Instance.RemoveFromOpen(this);
		}

		protected List<BaseSubUI> listSub = new List<BaseSubUI>();
		public FadeState fadeState
		{
			get
			{
				return _fadeState;
			}
			set
			{
				// While a fade is running, any new value is ignored, even None, so only _Tick or
				// Close can end a fade.
				if (_fadeState != FadeState.None)
				{
					return;
				}
				_fadeState = value;
				// The scene's InitFade runs first, then InitFade for the children that are shown
				// at this moment.
				InitFade(_fadeState);

                for (int i = 0; i < listSub.Count; i++)
                {
                    if (listSub[i].isShow)
                    {
                        listSub[i].InitFade(_fadeState);
                    }
                }
			}
		}
		
		protected virtual void InitFade(FadeState state)
		{
		}
		
		/// <summary>
		/// 开始淡出
		/// </summary>
		/// <param name="state"></param>
		/// <param name="delta"></param>
		protected virtual bool DoFade(FadeState state, float delta)
		{
			return true;
		}
		
		/// <summary>
		/// Ticks the outer.
		/// </summary>
		/// <param name="delta">距离上次tick的毫秒，可自定义</param>
		internal void _Tick(float delta)
		{
			if (fadeState != FadeState.None)
			{
				// The results are combined, so the fade ends only when the scene and every shown
				// child return true; the default DoFade returns true, so a fade with no overrides
				// ends on its first tick.
				bool success = DoFade(fadeState, delta);
                
				for (int i = 0; i < listSub.Count; i++)
				{
                    if(listSub[i].isShow)
                    {
						// The &= operator does not short-circuit, so each shown child still
						// advances its fade after another part has returned false.
						success &= listSub[i].DoFade(fadeState, delta);
					}
				}

				if (success)
					_fadeState = FadeState.None;
			}
            // The count goes up before Tick, so the first Tick after loading sees 1.
            tickCount++;
            Tick(delta);
            for (int i = 0; i < listSub.Count; i++)
            {
                if(listSub[i].isShow)
                {
                    listSub[i].Tick(delta);
                }
            }
		}

		public virtual void InitLanguage()
		{
		}

		internal void InitSubLanguage()
		{
            for (int i = 0; i < listSub.Count; i++)
            {
                listSub[i].InitLanguage();
            }
		}

        /// <summary>
        /// Drag and pointer-down events reach only the scene, while pointer-up also reaches the
        /// shown children.
        /// </summary>
        internal void _OnBeginDrag(PointerEventData eventData)
        {
            OnBeginDrag(eventData);
        }

        internal void _OnDrag(PointerEventData eventData)
        {
            OnDrag(eventData);
        }

        internal void _OnEndDrag(PointerEventData eventData)
        {
            OnEndDrag(eventData);
        }

        internal void _OnPointerUp(PointerEventData eventData)
        {
            OnPointerUp(eventData);
            for (int i = 0; i < listSub.Count; i++)
            {
                if (listSub[i].isShow)
                {
                    listSub[i].OnPointerUp(eventData);
                }
            }
        }

        internal void _OnPointerDown(PointerEventData eventData)
        {
            OnPointerDown(eventData);
        }

		/// <summary>
		/// 所有业务皆在此函数中处理，传入参数为距离上次tick的时间（秒），可自定义ticks的频率
		/// </summary>
		protected virtual void Tick(float delta){}
        
		protected virtual void OnBeginDrag (PointerEventData eventData)
		{
		}

		protected virtual void OnDrag (PointerEventData eventData)
		{
		}

		protected virtual void OnEndDrag (PointerEventData eventData)
		{
		}

		protected virtual void OnPointerUp(PointerEventData eventData)
		{
		}

		protected virtual void OnPointerDown(PointerEventData eventData)
		{
		}

		internal void _HandlePress(KeyCode code)
		{
			HandlePress (code);
			for (int i = 0; i < listSub.Count; i++)
			{
                if(listSub[i].isShow)
                {
                	// A key press is sent to the child's HandleInput, while a key release goes to
                	// the child's HandleRelease.
                	listSub[i].HandleInput(code);
                }
				
			}
		}

		protected virtual void HandlePress(KeyCode code)
		{
		}
  
		internal void _HandleRelease(KeyCode code)
		{
			HandleRelease (code);
			for (int i = 0; i < listSub.Count; i++)
			{
                if(listSub[i].isShow)
                {
                    listSub[i].HandleRelease(code);
                }
			}
		}

		protected virtual void HandleRelease(KeyCode code)
		{
		}

		internal virtual void _OnSortingOrderChange()
		{
			OnSortingOrderChange();
		    for (var i = 0; i < listSub.Count; i++)
		    {
			    // Sorting-order changes reach every child, including hidden ones, so their
			    // renderers can follow the canvas.
			    listSub[i].OnSortingOrderChange();
		    }	
		}

		protected virtual void OnSortingOrderChange()
		{
		}

		/// <summary>
		/// 后退上级回调
		/// </summary>
		internal virtual void _OnResume()
		{
			OnResume();
			for (int i = 0; i < listSub.Count; i++)
			{
				listSub[i].OnResume();
			}
		}

		protected virtual void OnResume()
		{
		}

        internal void SetUIGameObject(GameObject go)
        {
			// A second call logs an error and keeps the first object.
			if (rootGameObject != null)
			{
				Debug.LogError("invoke SetUIGameObject method repeat");
				return;
			}
			rootGameObject = go;
			rootGameObject.SetActive(true);
			rootTransform = go.transform as RectTransform;
            // Anchors 0 to 1 with zero offsets stretch the root to fill its parent.
            rootTransform.anchorMin = Vector3.zero;
            rootTransform.anchorMax = Vector3.one;
            rootTransform.localPosition = Vector3.zero;
            rootTransform.localScale = Vector3.one;
            rootTransform.anchoredPosition = Vector2.zero;
			rootTransform.offsetMin = rootTransform.offsetMax = Vector2.zero;
			// An existing Canvas and GraphicRaycaster are reused, otherwise they are added, so the
			// root can draw and receive clicks.
			canvas = go.GetComponent<Canvas>();
			if(canvas == null)
            {
				canvas = go.AddComponent<Canvas>();
            }

			if(go.GetComponent<GraphicRaycaster>() == null)
            {
				go.AddComponent<GraphicRaycaster>();
            }
			uiCache = go.GetComponent<UICache>();
			HasLoaded = true;
			HasClosed = false;
            tickCount = 0;
			// OnUIResLoaded runs before InitLanguage, so subclasses can cache child references
			// before text is applied.
			OnUIResLoaded();
			InitLanguage();		
        }

		public static void AlignSortingOrderWithScene(Transform transform, UIScene scene, int addNum=0)
		{
			var quads = transform.GetComponentsInChildren<ParticleSystem>();
			foreach (var quad in quads)
			{
				var quadRender = quad.GetComponent<Renderer>();
				if (quadRender != null)
				{
					// Example: a canvas sorting order of 100 with addNum 2 puts particles at 102,
					// which draws them above the canvas.
					quadRender.sortingOrder = scene.canvas.sortingOrder + addNum;
				}
			}

			var meshRenders = transform.GetComponentsInChildren<MeshRenderer>();
			foreach (var meshrender in meshRenders)
			{
				meshrender.sortingOrder = scene.canvas.sortingOrder + addNum;
			}
		}

		public bool AddClickListener(string path, UnityEngine.Events.UnityAction clickedHandler, UnityEngine.Events.UnityAction<bool> toggleHandler)
		{
			// The path is resolved with Transform.Find relative to the root.
			var trans = rootTransform.Find(path);
			if (trans == null)
			{
				return false;
			}
			var button = trans.GetComponent<Button>();
			// A Button takes priority; a Toggle is tried only when there is no Button and
			// toggleHandler is not null, and false means no match.
			if (button)
			{
				button.onClick.AddListener(clickedHandler);
				return true;
			}
			else if (toggleHandler != null)
			{
				var toggle = trans.GetComponent<Toggle>();
				if (toggle != null)
				{
					toggle.onValueChanged.AddListener(toggleHandler);
					return true;
				}
			}
			return false;
		}

		public void RemoveClickListener(string path, UnityEngine.Events.UnityAction clickedHandler, UnityEngine.Events.UnityAction<bool> toggleHandler)
		{
			// The lookup is the same as in AddClickListener, so pass the same handlers to remove
			// them.
			var trans = rootTransform.Find(path);
			if (trans == null)
			{
				return ;
			}
			var button = trans.GetComponent<Button>();
			if (button)
			{
				button.onClick.RemoveListener(clickedHandler);
				return;
			}
			else if (toggleHandler != null)
			{
				var toggle = trans.GetComponent<Toggle>();
				if (toggle != null)
				{
					toggle.onValueChanged.RemoveListener(toggleHandler);
					return;
				}
			}
		}

		public Rect GetComponentRect(string path)
		{
			var trans = rootTransform.Find(path);
			if (trans == null)
			{
				// A missing path is logged and gives Rect.zero, and the conversion into root space
				// is done by UIManager.
				Debug.LogError("GetComponentRect fail:" + path);
				return Rect.zero;
			}
			return UIManager.Instance.GetRectInRoot(trans as RectTransform);
		}

		public GameObject GetComponentGo(string path)
		{
			var trans = rootTransform.Find(path);
			if (trans == null)
			{
				return null;
			}
			return trans.gameObject;
		}

		protected void AddSubUI(BaseSubUI subUI, Transform parent)
        {
			// rootScene is set before loading, so the child's own setup callbacks can already
			// reach this scene.
			subUI.rootScene = this;
            GameObject go = ResCenter.Instance.LoadUI(subUI.PrefabPath);

            RectTransform rt = go.transform as RectTransform;
            rt.SetParent(parent);
            rt.anchorMin = Vector3.zero;
            rt.anchorMax = Vector3.one;
            rt.localPosition = Vector3.zero;
            rt.localScale = Vector3.one;
            rt.anchoredPosition3D = Vector3.zero;
            // A zero sizeDelta with stretched anchors makes the child fill its parent.
            rt.sizeDelta = Vector2.zero;
            rt.offsetMin = rt.offsetMax = Vector2.zero;

			// The child's setup callbacks run here, before it is added to listSub, so it receives
			// no forwarded calls until this method returns.
			subUI.SetUIGameObject(go);
			listSub.Add(subUI);
        }
		
		internal void SetReappear()
		{
			// This undoes the zero scale that Close applies to a scene kept alive by
			// DestroyWhenClose returning false.
			rootTransform.localScale = Vector3.one;
			HasLoaded = true;
			HasClosed = false;
            tickCount = 0;
			OnReappear();

            for (int i = 0; i < listSub.Count; i++)
            {
                // Only children that are shown get OnReappear.
                if(listSub[i].isShow)
                {
                    listSub[i].OnReappear();
                }
            }
		}
    }
}
