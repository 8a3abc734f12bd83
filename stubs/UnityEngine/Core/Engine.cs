// Stand-in for the Unity engine's player loop (Unity engine): registry, life cycle, coroutines, Invoke, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class Invocation
        {
            internal string method;
            internal double due;
            internal int frame;
        }

        private sealed class PendingOperation
        {
            internal AsyncOperation op;
            internal Action run;
            internal int frame;
        }

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        // A copy of behaviours to walk while they change, made anew only after they have changed.
        private static MonoBehaviour[] behavioursCopy = new MonoBehaviour[0];
        private static bool behavioursChanged;
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<PendingOperation> operations = new List<PendingOperation>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static double fixedAccumulator;

        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- registry ----

        internal static void Register(GameObject go) { gameObjects.Add(go); }

        private static MonoBehaviour[] Behaviours()
        {
            if (behavioursChanged)
            {
                behavioursCopy = behaviours.ToArray();
                behavioursChanged = false;
            }
            return behavioursCopy;
        }

        internal static void AttachTransform(GameObject go, Transform t)
        {
            t.go = go;
            go.trans = t;
            go.components.Insert(0, t);
        }

        // Live scene objects (not assets), in creation order.
        internal static List<GameObject> AllGameObjects()
        {
            return gameObjects.FindAll(g => !g.destroyed && !IsAsset(g));
        }

        internal static bool IsAsset(GameObject go) { return go.trans.root.go.isAsset; }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject g in gameObjects)
            {
                if (g.destroyed || g.trans.parentTrans != null) continue;
                if (g.trans == t) return i;
                i++;
            }
            return -1;
        }

        internal static GameObject FindGameObject(string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in AllGameObjects())
            {
                if (!g.activeInHierarchy) continue;
                Transform t = g.trans;
                bool match = true;
                for (int i = parts.Length - 1; i >= 0; i--)
                {
                    if (t == null || t.go.name != parts[i]) { match = false; break; }
                    t = t.parentTrans;
                }
                if (match && (!rooted || t == null)) return g;
            }
            return null;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo cand in t.GetMethods(AllInstance))
                    if (cand.Name == name && cand.GetParameters().Length <= 1 && !cand.IsGenericMethodDefinition)
                    {
                        if (m == null || cand.GetParameters().Length == 0) m = cand;
                    }
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        internal static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Run(m, mb, null);
        }

        private static object Run(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static void CallIEnumeratorMessage(MonoBehaviour mb, string message)
        {
            object r = Call(mb, message);
            if (r is IEnumerator e && mb.go != null && mb.go.activeInHierarchy) StartCoroutine(mb, e);
        }

        internal static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.destroyed) Call(mb, message);
        }

        // ---- life cycle ----

        internal static Component AddComponent(GameObject go, Type type, bool fill, int depth)
        {
            if (go == null || go.destroyed) return null;
            if (type == typeof(RectTransform))
            {
                if (!(go.trans is RectTransform)) ConvertToRect(go);
                return go.trans;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return go.trans;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
                throw new ArgumentException("AddComponent: " + type + " is not a component that can be added");
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && !HasComponent(go, r) && !r.IsAbstract) AddComponent(go, r, fill, depth);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) { behaviours.Add(mb); behavioursChanged = true; }
            // With fill set, empty serialized reference fields get blank placeholder objects and
            // assets through FillFields. Unity's AddComponent never does this, and such fields
            // stay null there.
            if (fill) FillFields(c, depth);
            if (mb != null && go.activeInHierarchy) AwakeAndEnable(mb);
            return c;
        }

        private static bool HasComponent(GameObject go, Type type)
        {
            foreach (Component c in go.components)
                if (type.IsInstanceOfType(c)) return true;
            return false;
        }

        private static void ConvertToRect(GameObject go)
        {
            Transform old = go.trans;
            RectTransform rt = new RectTransform();
            rt.CopyFrom(old);
            rt.go = go;
            rt.parentTrans = old.parentTrans;
            if (old.parentTrans != null)
            {
                int i = old.parentTrans.children.IndexOf(old);
                old.parentTrans.children[i] = rt;
            }
            rt.localPosition = old.localPos;
            foreach (Transform child in old.children)
            {
                child.parentTrans = rt;
                rt.children.Add(child);
            }
            go.components[0] = rt;
            go.trans = rt;
            old.destroyed = true;
        }

        private static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy) return;
            if (mb.enabledFlag && !mb.enableCalled)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        // The object has just become active in the hierarchy: Awake/OnEnable down its tree.
        internal static void Activate(GameObject go)
        {
            if (IsAsset(go)) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) AwakeAndEnable(mb);
            }
            foreach (Transform child in go.trans.children.ToArray())
                if (child.go.activeSelfFlag && !child.destroyed && go.activeInHierarchy) Activate(child.go);
        }

        // The object has just become inactive in the hierarchy: OnDisable down its tree, coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                StopAll(mb);
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.trans.children.ToArray())
                if (child.go.activeSelfFlag) Deactivate(child.go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed || mb.go == null || !mb.go.activeInHierarchy) return;
            if (mb.enabledFlag && !mb.enableCalled)
            {
                if (!mb.awoken) { AwakeAndEnable(mb); return; }
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabledFlag && mb.enableCalled)
            {
                mb.enableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, t <= 0f ? double.MinValue : Time.timeValue + t));
        }

        private static void RunPendingDestroys()
        {
            if (pendingDestroys.Count == 0) return;
            List<KeyValuePair<Object, double>> due = pendingDestroys.FindAll(p => p.Value <= Time.timeValue + 1e-5);
            pendingDestroys.RemoveAll(p => p.Value <= Time.timeValue + 1e-5);
            foreach (KeyValuePair<Object, double> p in due)
                if (!p.Key.destroyed) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Transform t && !(obj.destroyed))
            {
                if (t.go != null && t.go.trans == t)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
            }
            obj.OnDestroyed();
            obj.destroyed = true;
        }

        internal static void TearDown(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            if (go.trans.parentTrans != null)
            {
                go.trans.parentTrans.children.Remove(go.trans);
                go.trans.parentTrans = null;
            }
            DestroyTree(go);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.trans.children.ToArray()) DestroyTree(child.go);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    StopAll(mb);
                    mb.invocations.Clear();
                    if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                    { behaviours.Remove(mb); behavioursChanged = true; }
                }
                c.destroyed = true;
            }
            gameObjects.Remove(go);
            go.destroyed = true;
        }

        internal static void TearDown(Component c)
        {
            GameObject go = c.go;
            if (c is MonoBehaviour mb)
            {
                StopAll(mb);
                mb.invocations.Clear();
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
                { behaviours.Remove(mb); behavioursChanged = true; }
            }
            if (go != null) go.components.Remove(c);
        }

        // ---- cloning ----

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if ((object)srcGo == null && original is Component comp) srcGo = comp.go;
            if ((object)srcGo == null)
            {
                Object copy = original.CloneObject();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = BuildClone(srcGo, null, map);
            root.activeSelfFlag = false;
            root.name = srcGo.name + "(Clone)";
            CopyAllFields(map);
            if (parent != null) root.trans.SetParent(parent, worldPositionStays);
            if (position.HasValue) root.trans.position = position.Value;
            if (rotation.HasValue) root.trans.rotation = rotation.Value;
            root.activeSelfFlag = srcGo.activeSelfFlag;
            if (root.activeInHierarchy) Activate(root);
            return map[original];
        }

        private static GameObject BuildClone(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, src.trans is RectTransform, src.placeholder);
            dst.activeSelfFlag = src.activeSelfFlag;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.trans.CopyFrom(src.trans);
            if (parent != null)
            {
                dst.trans.parentTrans = parent;
                parent.children.Add(dst.trans);
            }
            map[src] = dst;
            map[src.trans] = dst.trans;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                if (n is MonoBehaviour mb) { behaviours.Add(mb); behavioursChanged = true; }
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                map[c] = n;
            }
            foreach (Transform child in src.trans.children) BuildClone(child.go, dst.trans, map);
            return dst;
        }

        private static void CopyAllFields(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Assembly stubs = typeof(Object).Assembly;
            for (Type t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (f.IsStatic || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !IsSerialized(f)) continue;
                    object v = f.GetValue(src);
                    if (v == null) continue;
                    object fresh = f.GetValue(dst);
                    object copy = CopyValue(v, fresh, map, engineType);
                    if (f.IsInitOnly && !f.FieldType.IsValueType)
                    {
                        if (fresh == null) f.SetValue(dst, copy);
                        continue;
                    }
                    f.SetValue(dst, copy);
                }
            }
        }

        private static object CopyValue(object v, object fresh, Dictionary<Object, Object> map, bool engineType)
        {
            Type vt = v.GetType();
            if (vt.IsValueType)
                return !engineType && vt.IsDefined(typeof(SerializableAttribute), false) ? CopyStruct(v, map) : v;
            if (v is string) return v;
            if (v is Object o)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            if (v is Array arr)
            {
                // This is a shallow copy: class elements stay shared with the original and struct
                // elements are kept as they are, with only references into the cloned hierarchy
                // redirected. Unity's Instantiate gives the clone its own copies of serializable
                // elements.
                Array a = (Array)arr.Clone();
                for (int i = 0; i < a.Length; i++)
                    if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) a.SetValue(m, i);
                return a;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList list = (IList)Activator.CreateInstance(vt);
                // Struct elements go through CopyValue, so the game's serializable structs are
                // copied field by field, but class elements other than Unity objects stay shared
                // with the original rather than copied as Unity's Instantiate would.
                foreach (object e in src)
                    list.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e != null && e.GetType().IsValueType ? CopyValue(e, null, map, engineType) : e);
                return list;
            }
            if (engineType && v is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in dict)
                    copy[e.Key] = e.Value is Object eo && map.TryGetValue(eo, out Object m) ? m : e.Value;
                return copy;
            }
            if (fresh != null) return fresh;
            if (!engineType && vt.IsDefined(typeof(SerializableAttribute), false))
                return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
            // A game class not marked Serializable, or a class of an engine type, ends up shared
            // with the original here when the fresh clone holds no value. Unity does not serialize
            // a class without Serializable, so its clone keeps only what construction gave it.
            return v;
        }

        // A serializable struct of the game's (a list element or a field) is copied with its own
        // serialized fields copied the same way, so the references it holds point into the clone.
        private static object CopyStruct(object boxed, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in boxed.GetType().GetFields(AllInstance))
            {
                if (!IsSerialized(f) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                object v = f.GetValue(boxed);
                if (v != null) f.SetValue(boxed, CopyValue(v, null, map, false));
            }
            return boxed;
        }

        // ---- placeholders ----

        private const int PlaceholderDepth = 3;
        private const int PlaceholderCount = 64;

        internal static GameObject NewPlaceholderChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, true, true);
            child.trans.parentTrans = parent.trans;
            parent.trans.children.Add(child.trans);
            return child;
        }

        internal static GameObject NewPlaceholderAsset(string name)
        {
            GameObject go = new GameObject(name, true, true);
            go.isAsset = true;
            return go;
        }

        internal static Component AddPlaceholderComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
                return null;
            return AddComponent(go, type, true, 0);
        }

        // The component types whose fields are being filled; a type met again inside itself stays blank.
        private static readonly HashSet<Type> filling = new HashSet<Type>();

        private static void FillFields(Component c, int depth, bool described = false)
        {
            if (depth >= PlaceholderDepth || !filling.Add(c.GetType())) return;
            try
            {
                FillDeclaredFields(c, depth, described);
            }
            finally
            {
                filling.Remove(c.GetType());
            }
        }

        // A described component of a view: what its description left empty is filled as on a placeholder.
        internal static void FillBlankFields(Component c)
        {
            FillFields(c, 0, true);
        }

        // Empty fields get blank placeholders; so do the empty elements of a described component's
        // lists and arrays, which are made 64 long.
        private static void FillDeclaredFields(Component c, int depth, bool described)
        {
            for (Type t = c.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (!IsSerialized(f)) continue;
                    object old = f.GetValue(c);
                    if (old != null && !described) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (old == null) value = MakePlaceholder(ft, f.Name, c.go, depth);
                    }
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        Type et = ft.GetElementType();
                        Array a = Array.CreateInstance(et, Math.Max(PlaceholderCount, old == null ? 0 : ((Array)old).Length));
                        if (old != null) Array.Copy((Array)old, a, ((Array)old).Length);
                        for (int i = 0; i < a.Length; i++)
                            if (a.GetValue(i) == null) a.SetValue(MakePlaceholder(et, f.Name, c.go, depth), i);
                        value = a;
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                    {
                        Type et = ft.GetGenericArguments()[0];
                        IList list = (IList)old ?? (IList)Activator.CreateInstance(ft);
                        while (list.Count < PlaceholderCount) list.Add(null);
                        for (int i = 0; i < list.Count; i++)
                            if (list[i] == null) list[i] = MakePlaceholder(et, f.Name, c.go, depth);
                        value = list;
                    }
                    if (value != null) f.SetValue(c, value);
                }
            }
        }

        private static object MakePlaceholder(Type type, string name, GameObject owner, int depth)
        {
            if (type.IsAbstract || type.IsInterface) return null;
            if (type == typeof(GameObject)) return NewPlaceholderChild(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = NewPlaceholderChild(owner, name);
                return AddComponent(child, type, true, depth + 1);
            }
            return NewAsset(type, name);
        }

        // A blank asset of the asked type, named after its path.
        internal static Object NewAsset(Type type, string name)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return NewPlaceholderAsset(name);
            if (typeof(Component).IsAssignableFrom(type))
                return NewPlaceholderAsset(name).GetComponent(type);
            if (type.IsAbstract || type.IsInterface) return null;
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            Finish(co);
        }

        private static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.coroutines.ToArray()) Finish(co);
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            co.waitingOn = null;
            co.owner.coroutines.Remove(co);
            coroutines.Remove(co);
        }

        // Runs the coroutine until its next yield.
        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = y;
                co.waitFrame = Time.frameCount;
                co.waitStart = Time.timeValue;
                return;
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (co.waitFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds s) return Time.timeValue + 1e-5 >= co.waitStart + s.seconds;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            // Any other yield, including null and WaitForFixedUpdate, resumes after Update on a
            // later frame. Unity resumes WaitForFixedUpdate after the fixed step instead.
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed || co.owner.go == null || !co.owner.go.activeInHierarchy) continue;
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            Invocation inv = new Invocation();
            inv.method = method;
            inv.due = Time.timeValue + time;
            inv.frame = Time.frameCount;
            mb.invocations.Add(inv);
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.destroyed || mb.invocations.Count == 0) continue;
                foreach (Invocation inv in mb.invocations.ToArray())
                {
                    if (mb.destroyed) break;
                    if (!mb.invocations.Contains(inv) || inv.frame >= Time.frameCount || Time.timeValue + 1e-5 < inv.due) continue;
                    mb.invocations.Remove(inv);
                    MethodInfo m = FindMethod(mb.GetType(), inv.method);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
                    else if (m.GetParameters().Length == 0) Run(m, mb, null);
                }
            }
        }

        // ---- async operations ----

        internal static void AddOperation(AsyncOperation op, Action run)
        {
            PendingOperation p = new PendingOperation();
            p.op = op;
            p.run = run;
            p.frame = Time.frameCount;
            operations.Add(p);
        }

        private static void RunOperations()
        {
            foreach (PendingOperation p in operations.ToArray())
            {
                if (p.frame >= Time.frameCount) continue;
                operations.Remove(p);
                if (p.run != null) p.run();
                p.op.Finish();
            }
        }

        // ---- the frame ----

        // Which of the frame messages (FixedUpdate, Update, LateUpdate) a behaviour type has, by bit.
        private static readonly Dictionary<Type, int> frameMessages = new Dictionary<Type, int>();
        private static readonly string[] frameMessageNames = { "FixedUpdate", "Update", "LateUpdate" };

        private static bool HasFrameMessage(Type type, string message)
        {
            int mask;
            if (!frameMessages.TryGetValue(type, out mask))
            {
                for (int i = 0; i < frameMessageNames.Length; i++)
                    if (FindMethod(type, frameMessageNames[i]) != null) mask |= 1 << i;
                frameMessages[type] = mask;
            }
            return (mask & (1 << Array.IndexOf(frameMessageNames, message))) != 0;
        }

        private static void ForEachLive(string message, bool needStarted)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                // A started behaviour without the message is passed over before its hierarchy is walked.
                if (mb.destroyed || !mb.enabledFlag || mb.go == null || (mb.started && !HasFrameMessage(mb.GetType(), message))) continue;
                if (!mb.go.activeInHierarchy) continue;
                if (!mb.started)
                {
                    if (!needStarted) continue;
                    mb.started = true;
                    CallIEnumeratorMessage(mb, "Start");
                    if (mb.destroyed || !mb.isActiveAndEnabled) continue;
                }
                Call(mb, message);
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || mb.destroyed || !mb.enabledFlag || mb.go == null || !mb.go.activeInHierarchy) continue;
                mb.started = true;
                CallIEnumeratorMessage(mb, "Start");
            }
        }

        internal static void Step()
        {
            Time.BeginFrame();
            Screen.ApplyResolution();
            RunPendingDestroys();
            SceneManager.RunPendingLoad();
            EngineHost.RaiseFrameStarting();
            RunOperations();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            int guard = 0;
            // At most 10 fixed steps run per frame, and the rest stays in the accumulator for
            // later frames: with deltaTime 0.5 and fixedDeltaTime 0.02, 25 steps are owed, 10 run
            // and 0.3 carries over. Unity limits this catch-up through Time.maximumDeltaTime
            // instead.
            while (fixedAccumulator + 1e-9 >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && guard++ < 10)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Time.fixedTimeValue += Time.fixedDeltaTime;
                ForEachLive("FixedUpdate", false);
                Time.inFixedStep = false;
            }
            ForEachLive("Update", true);
            RunInvokes();
            RunCoroutines(false);
            RunPendingDestroys();
            ForEachLive("LateUpdate", false);
            RunCoroutines(true);
            RunPendingDestroys();
        }

        // Tests: everything goes, silently; the clock starts again.
        internal static void Reset()
        {
            foreach (GameObject g in gameObjects.ToArray())
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            gameObjects.Clear();
            behaviours.Clear();
            behavioursChanged = true;
            coroutines.Clear();
            pendingDestroys.Clear();
            operations.Clear();
            fixedAccumulator = 0;
            Time.ResetClock();
        }
    }
}
