// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Life-cycle state the engine keeps for each script.
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invocations = new List<Engine.Invocation>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) return null;
            object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
            return r is IEnumerator e ? StartCoroutine(e) : null;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Engine.StopCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.routine == routine) Engine.StopCoroutine(this, c);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.methodName == methodName) Engine.StopCoroutine(this, c);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) Engine.StopCoroutine(this, c);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { invocations.Clear(); }

        public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }

        public bool IsInvoking() { return invocations.Count > 0; }

        public bool IsInvoking(string methodName) { return invocations.Exists(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
