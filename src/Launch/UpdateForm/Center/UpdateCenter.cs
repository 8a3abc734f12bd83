/*
 * Component that opens the update form on Start and keeps one persistent [UpdateEventRoot] object
 * with update handlers attached; static helpers instantiate and parent prefabs.
 */
using Launch.UpdateForm.Form;
using UI;
using UnityEngine;

namespace Launch.UpdateForm.Center
{
    public class UpdateCenter : MonoBehaviour
    {
        public static Transform UIRootTrans = null;


        public const string MyMsgBoxUIPath = "Default/UI/UIMsgBoxForm";
        public const string MyUpdateNoticeUIPath = "Default/UI/UIUpdateNoticeForm";
        public const string GameUIRootName = "UIRoot";
        private void Start()
        {

            UIManager.Instance.FindOrOpenScene<UIUpdateForm>(true, false);

            RegisterUpdateEventFunc();
        }

        public static GameObject LoadPrefabFromResources(string path, string goName)
        {
            GameObject result = Object.Instantiate(Resources.Load(path)) as GameObject;
            result.name = goName;
            return result;
        }

        /// <summary>
        /// Resets the local transform after parenting, so the child sits at the parent's origin
        /// with the parent's orientation and scale instead of its previous world placement.
        /// </summary>
        public static void AddChild(GameObject parent, GameObject child)
        {
            child.transform.SetParent(parent.transform);
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = Vector3.one;
        }

        private void RegisterUpdateEventFunc()
        {
            // Handlers are attached only when the root is first created, so running Start again in
            // later scenes does not subscribe them twice.
            if (GameObject.Find("[UpdateEventRoot]") == null)
            {
                GameObject gameObject = new GameObject("[UpdateEventRoot]");
                Object.DontDestroyOnLoad(gameObject);
                gameObject.AddComponent<RootScript>();
                RootScript.UpdateEventLisenter += Code.Logic.UpdateSystem.Instance.Update;
                RootScript.UpdateEventLisenter += Update.Common.MyTween.Update;
            }
        }
    }
}
