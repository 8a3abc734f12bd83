/*
 * Gives scene behaviors a guarded lifecycle: Start runs OnStart only once until End or SetRestart
 * clears the started flag, and Update reaches OnUpdate only while the behavior is unfinished. End
 * sets finished and calls OnEnd only if Start ran. Create takes the first cached instance whose
 * runtime type equals T exactly, removing it from listCache, or builds a new one, then binds the
 * element and clears both flags.
 */
using System.Collections.Generic;

namespace Scene {
    internal abstract class BaseBehavior {
        public bool finished { get; protected set; }
        protected BaseLgcElement element;
        protected bool hasStart;
        public void Update(int delta) {
            if (finished) {
                return;
            }
            OnUpdate(delta);
        }

        protected virtual void OnUpdate(int delta) { }

        public void SetRestart() {
            hasStart = false;
            finished = false;
        }

        public void Start(BaseBehavior lastBehavior) {
            if (!hasStart) {
                hasStart = true;
                OnStart(lastBehavior);
            }
        }

        protected virtual void OnStart(BaseBehavior lastBehavior) { }

        public void End() {
            if (hasStart) {
                hasStart = false;
                finished = true;
                OnEnd();
            }
        }

        protected virtual void OnEnd() { }

        /// <summary>
        /// Recycle pool that Create only takes from; types are matched exactly, so a subclass
        /// instance never serves a request for its base type.
        /// </summary>
        public static List<BaseBehavior> listCache = new List<BaseBehavior>();

        public virtual void OnRecycle() {
            element = null;
        }
        public static T Create<T>(BaseLgcElement element) where T : BaseBehavior,new() {
            T behavior = null;
            var type = typeof(T);
            for (int i = 0; i < listCache.Count; i++) {
                if (listCache[i].GetType() == type) {
                    behavior = listCache[i] as T;
                    listCache.RemoveAt(i);
                    break;
                }
            }
            if (behavior == null) {
                behavior = new T();
            }
            behavior.element = element;
            behavior.hasStart = false;
            behavior.finished = false;
            return behavior;
        }
    }
}
