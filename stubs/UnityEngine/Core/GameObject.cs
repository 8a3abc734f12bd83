// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, hierarchy search.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform trans;
        internal bool activeSelfFlag = true;
        internal bool keptOnLoad;
        // Stands for a view whose content is missing (a loaded prefab, its copies and their children).
        internal bool placeholder;
        // A loaded prefab: not in the scene, never active, never updated.
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = false;
            if (components != null)
                foreach (Type t in components)
                    if (t == typeof(RectTransform)) rect = true;
            Engine.AttachTransform(this, rect ? new RectTransform() : new Transform());
            Engine.Register(this);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool placeholder)
        {
            this.name = name;
            this.placeholder = placeholder;
            Engine.AttachTransform(this, rect ? new RectTransform() : new Transform());
            Engine.Register(this);
        }

        public Transform transform { get { return trans; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || Engine.IsAsset(this)) return false;
                for (Transform t = trans; t != null; t = t.parentTrans)
                    if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }

        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws for a tag not defined
        /// in the project's tag list; CompareTag below likewise only compares strings, where Unity
        /// reports an undefined tag as an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return Engine.AddComponent(this, type, false, 0);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            // On a placeholder view this stub adds and returns a component of the asked type,
            // while Unity gives null when no such component is found.
            if (placeholder) return Engine.AddPlaceholderComponent(this, type);
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = default(T);
            foreach (Component c in components)
                if (c is T t) { component = t; return true; }
            return false;
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = null;
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) { component = c; return true; }
            return false;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component found = FindInChildren(this, type, includeInactive);
            if (found == null && placeholder) return Engine.AddPlaceholderComponent(this, type);
            return found;
        }

        private static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return null;
            foreach (Component c in go.components)
                if (type.IsInstanceOfType(c)) return c;
            foreach (Transform child in go.trans.children)
            {
                Component c = FindInChildren(child.go, type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, results);
            // A placeholder view that has none gets one, as GetComponentInChildren gives it.
            if (results.Count == 0 && placeholder && Engine.AddPlaceholderComponent(this, typeof(T)) is T added) results.Add(added);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(this, includeInactive, list);
            list = list.FindAll(c => type.IsInstanceOfType(c));
            if (list.Count == 0 && placeholder && Engine.AddPlaceholderComponent(this, type) is Component added) list.Add(added);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) results.Add(t);
            foreach (Transform child in go.trans.children)
                CollectInChildren(child.go, includeInactive, results);
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (Transform t = trans; t != null; t = t.parentTrans)
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                foreach (Component c in t.go.components)
                    if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            return Engine.FindGameObject(name);
        }

        internal override void OnDestroyed() { Engine.TearDown(this); }

    }
}
