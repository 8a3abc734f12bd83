// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI).
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; its life-cycle methods are virtual, as in the engine.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;

        /// <summary>True once the component has been destroyed.</summary>
        public bool IsDestroyed() => this == null;
    }
}
