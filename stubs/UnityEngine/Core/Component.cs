// Stand-in for UnityEngine.Component (Unity engine): a part attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        /// <summary>
        /// Gives null when the component has no GameObject. In Unity every live component has one,
        /// and reading transform on a destroyed component throws.
        /// </summary>
        public Transform transform { get { return go == null ? null : go.trans; } }

        public override string name
        {
            get { return go == null ? base.name : go.name; }
            set { if (go != null) go.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public Component GetComponent(Type type) { return go.GetComponent(type); }

        public Component GetComponent(string type) { return go.GetComponent(type); }

        public bool TryGetComponent<T>(out T component) { return go.TryGetComponent(out component); }

        public bool TryGetComponent(Type type, out Component component) { return go.TryGetComponent(type, out component); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return go.GetComponentInChildren(type, includeInactive); }

        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        public void GetComponentsInChildren<T>(List<T> results) { go.GetComponentsInChildren(results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }

        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        public T GetComponentInParent<T>(bool includeInactive) { return go.GetComponentInParent<T>(includeInactive); }

        internal override void OnDestroyed() { Engine.TearDown(this); }
    }

    // Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled.
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
    }
}
