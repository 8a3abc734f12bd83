/*
 * Base class for a UI piece built around one GameObject. The owner hands the instantiated object
 * to SetUIGameObject once; it shows the object, caches its RectTransform and UICache, then calls
 * OnUIResLoaded and InitLanguage in that order. Subclasses override the empty virtual hooks for
 * showing, fading, ticking and input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    public class BaseSubUI
    {
        public RectTransform rootTransform { get; private set; }

        public GameObject rootGameObject { get; private set; }

        public UIScene rootScene;

        private bool _isShow;

        public bool isShow
        {
            get => _isShow;
            // Requires SetUIGameObject to have run, because rootGameObject is used directly.
            // OnReappear is called only when the piece is shown, not when it is hidden.
            set
            {
                _isShow = value;
                rootGameObject.SetActive(_isShow);
                if (_isShow)
                {
                    OnReappear();
                }
            }
        }

        /// <summary>
        /// ui的资源地址，如果为空则表明由父UI创建
        /// </summary> 
        public virtual string PrefabPath => "";

        protected virtual UICache uiCache { get; private set; }

        public virtual void InitFade(FadeState state)
        {
        }

        /// <summary>
        /// 逐帧每0.01运行一次的Fade曲线处理函数
        /// </summary>
        /// <returns>如果是停止状态，则返回true</returns>
        public virtual bool DoFade(FadeState state, float delta)
        {
            return true;
        }

        internal void SetUIGameObject(GameObject go)
        {
            // A second call only logs an error and keeps the first object.
            if (rootGameObject != null)
            {
                Debug.LogError("invoke SetUIGameObject method repeat");
                return;
            }

            rootGameObject = go;
            rootGameObject.SetActive(true);
            // Null when the object's transform isn't a RectTransform.
            rootTransform = go.transform as RectTransform;
            uiCache = go.GetComponent<UICache>();
            // Subclass hooks run after the fields are set, so they can use rootTransform and
            // uiCache.
            OnUIResLoaded();
            InitLanguage();
        }

        /// <summary>
        /// ui资源加载完成初始化之后,相关组件的初始化
        /// </summary>
        protected virtual void OnUIResLoaded()
        {
        }

        public virtual void InitLanguage()
        {
        }

        public virtual void OnReappear()
        {
        }

        public virtual void OnClose()
        {
        }

        public virtual void Tick(float delta)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        /// <summary>
        /// 处理按键的按下事件
        /// </summary>
        public virtual void HandleInput(KeyCode code)
        {
        }

        /// <summary>
        /// 处理按键的松开事件
        /// </summary>
        public virtual void HandleRelease(KeyCode code)
        {
        }

        public virtual void OnSortingOrderChange()
        {
        }
        
        public virtual void OnResume()
        {
        }
    }
}
