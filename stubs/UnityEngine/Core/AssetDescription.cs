// Stand-in for the content of Unity's asset files (Unity engine): builds a bundle's assets from the readable description the data builder put in it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A description, one line each, '#' lines being comments:
    ///   NAME [active=false] [position=x,y[,z]] [scale=x,y,z] [size=w,h] [view]   an object; a line
    ///       indented deeper than an object line is its child
    ///   + TYPE [member=value ...]   a component of the object above it
    /// Each line at indentation 0 is one asset of the bundle: a prefab when it is asked for as a
    /// GameObject or a component, else a blank asset of the asked type with that name (the sprites of
    /// a sheet). A value is text (in "" when it holds spaces), a number, true/false, an enum member,
    /// numbers joined by commas (vectors, Rect x,y,w,h, Color r,g,b,a), or @PATH: the object at that
    /// path under the prefab's root (@ alone is the root), or its component of the member's type.
    /// member[i]=value sets one element of a list or array, and member[i].field=value (or
    /// member.field=value) a field of that element or value. A name the component has no field or
    /// property for goes to its SetValue(name, value) where it has one (LDtkFields). 'view' marks a
    /// screen whose content is only partly described: it and the objects under it get RectTransforms,
    /// and, like a blank placeholder, fill in what the code asks for and the description lacks.
    /// 'whole' under a view marks an object described whole: its components' lists keep the
    /// described length (its children are views again where they say so).
    /// </summary>
    internal sealed class AssetDescription
    {
        private sealed class Node
        {
            internal string name;
            internal int indent;
            internal bool view;
            internal readonly Dictionary<string, string> options = new Dictionary<string, string>();
            internal readonly List<KeyValuePair<string, List<string[]>>> components = new List<KeyValuePair<string, List<string[]>>>();
            internal readonly List<Node> children = new List<Node>();
        }

        private readonly List<Node> assets = new List<Node>();
        private readonly Dictionary<string, Object> built = new Dictionary<string, Object>();

        internal static AssetDescription Parse(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            AssetDescription d = new AssetDescription();
            List<Node> stack = new List<Node>();
            int lineNo = 0;
            foreach (string raw in Encoding.UTF8.GetString(bytes).Split('\n'))
            {
                lineNo++;
                string line = raw.TrimEnd('\r', ' ', '\t');
                string body = line.TrimStart(' ');
                if (body.Length == 0 || body.StartsWith("#")) continue;
                int indent = line.Length - body.Length;
                List<string> words = Split(body);
                if (words[0] == "+")
                {
                    if (stack.Count == 0 || words.Count < 2) throw new FormatException("line " + lineNo + ": a component needs an object and a type");
                    List<string[]> values = new List<string[]>();
                    for (int i = 2; i < words.Count; i++) values.Add(KeyValue(words[i], lineNo));
                    stack[stack.Count - 1].components.Add(new KeyValuePair<string, List<string[]>>(words[1], values));
                    continue;
                }
                while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent) stack.RemoveAt(stack.Count - 1);
                Node node = new Node();
                node.name = words[0];
                node.indent = indent;
                node.view = stack.Count > 0 && stack[stack.Count - 1].view;
                for (int i = 1; i < words.Count; i++)
                {
                    if (words[i] == "view") { node.view = true; continue; }
                    if (words[i] == "whole") { node.view = false; continue; }
                    string[] kv = KeyValue(words[i], lineNo);
                    node.options[kv[0]] = kv[1];
                }
                if (stack.Count == 0) d.assets.Add(node);
                else stack[stack.Count - 1].children.Add(node);
                stack.Add(node);
            }
            return d.assets.Count == 0 ? null : d;
        }

        private static string[] KeyValue(string word, int lineNo)
        {
            int eq = word.IndexOf('=');
            if (eq <= 0) throw new FormatException("line " + lineNo + ": '" + word + "' is not name=value");
            return new[] { word.Substring(0, eq), word.Substring(eq + 1) };
        }

        // Words split at spaces; "..." keeps spaces and loses its quotes.
        private static List<string> Split(string s)
        {
            List<string> words = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in s)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (c == ' ' && !quoted)
                {
                    if (any) words.Add(sb.ToString());
                    sb.Clear();
                    any = false;
                    continue;
                }
                sb.Append(c);
                any = true;
            }
            if (any) words.Add(sb.ToString());
            return words;
        }

        // The first asset of the asked type (by name when given); null when there is none.
        internal Object Load(string name, Type type)
        {
            Node node = assets[0];
            foreach (Node n in assets)
                if (n.name == name) node = n;
            return Get(node, type);
        }

        internal Object[] LoadAll(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (Node n in assets)
            {
                Object o = Get(n, type);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        private Object Get(Node node, Type type)
        {
            bool prefab = type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type);
            string key = (prefab ? "" : type.FullName) + "|" + node.name;
            Object o;
            if (!built.TryGetValue(key, out o) || o == null)
            {
                o = prefab ? BuildPrefab(node) : Engine.NewAsset(type, node.name);
                built[key] = o;
            }
            if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
            return o;
        }

        private static GameObject BuildPrefab(Node rootNode)
        {
            Dictionary<Node, GameObject> objects = new Dictionary<Node, GameObject>();
            GameObject root = BuildObject(rootNode, null, objects);
            root.isAsset = true;
            foreach (KeyValuePair<Node, GameObject> p in objects)
                foreach (KeyValuePair<string, List<string[]>> c in p.Key.components)
                {
                    Type type = FindComponentType(c.Key);
                    Component comp;
                    if (!p.Value.TryGetComponent(type, out comp)) comp = Engine.AddComponent(p.Value, type, false, 0);
                    foreach (string[] kv in c.Value) Assign(comp, kv[0], kv[1], root);
                    if (p.Key.view) Engine.FillBlankFields(comp);
                }
            return root;
        }

        private static GameObject BuildObject(Node node, Transform parent, Dictionary<Node, GameObject> objects)
        {
            GameObject go = new GameObject(node.name, node.view, node.view);
            objects[node] = go;
            if (parent != null)
            {
                go.trans.parentTrans = parent;
                parent.children.Add(go.trans);
            }
            foreach (KeyValuePair<string, string> o in node.options)
            {
                switch (o.Key)
                {
                    case "active": go.activeSelfFlag = bool.Parse(o.Value); break;
                    case "position": go.trans.localPosition = (Vector3)Convert(o.Value, typeof(Vector3), null, null); break;
                    case "scale": go.trans.localScale = (Vector3)Convert(o.Value, typeof(Vector3), null, null); break;
                    case "size": ((RectTransform)Engine.AddComponent(go, typeof(RectTransform), false, 0)).sizeDelta = (Vector2)Convert(o.Value, typeof(Vector2), null, null); break;
                    default: throw new FormatException(node.name + ": unknown option " + o.Key);
                }
            }
            foreach (Node child in node.children) BuildObject(child, go.trans, objects);
            return go;
        }

        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        private static Type FindComponentType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = Array.FindAll(e.Types, t => t != null); }
                foreach (Type t in all)
                    if ((t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t) && (found == null || t.FullName == name)) found = t;
            }
            if (found == null) throw new FormatException("no component type " + name);
            types[name] = found;
            return found;
        }

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static void Assign(Component comp, string member, string text, GameObject root)
        {
            Assign(comp, member, text, root, comp.gameObject);
        }

        // member may go on into a field of a list element or of a field's value: group[1].spines[0].
        private static void Assign(object target, string member, string text, GameObject root, GameObject owner)
        {
            string rest = null;
            int dot = member.IndexOf('.');
            if (dot > 0)
            {
                rest = member.Substring(dot + 1);
                member = member.Substring(0, dot);
            }
            int index = -1;
            int bracket = member.IndexOf('[');
            if (bracket > 0)
            {
                index = int.Parse(member.Substring(bracket + 1, member.Length - bracket - 2), CultureInfo.InvariantCulture);
                member = member.Substring(0, bracket);
            }
            FieldInfo f = null;
            PropertyInfo p = null;
            for (Type t = target.GetType(); t != null && f == null && p == null; t = t.BaseType)
            {
                f = t.GetField(member, Members | BindingFlags.DeclaredOnly);
                if (f == null) p = t.GetProperty(member, Members | BindingFlags.DeclaredOnly);
            }
            if (f == null && (p == null || !p.CanWrite))
            {
                MethodInfo set = target.GetType().GetMethod("SetValue", new[] { typeof(string), typeof(object) });
                if (set == null || index >= 0 || rest != null) throw new FormatException(target.GetType().Name + " has no member " + member);
                set.Invoke(target, new object[] { member, text });
                return;
            }
            Type type = f != null ? f.FieldType : p.PropertyType;
            object holder = f != null ? f.GetValue(target) : p.GetValue(target);
            if (index < 0)
            {
                object value = rest == null ? Convert(text, type, root, owner) : Into(holder, type, rest, text, root, owner);
                if (f != null) f.SetValue(target, value);
                else p.SetValue(target, value);
                return;
            }
            if (type.IsArray)
            {
                Array a = (Array)holder ?? Array.CreateInstance(type.GetElementType(), 0);
                if (a.Length <= index)
                {
                    Array longer = Array.CreateInstance(type.GetElementType(), index + 1);
                    Array.Copy(a, longer, a.Length);
                    a = longer;
                }
                Type element = type.GetElementType();
                a.SetValue(rest == null ? Convert(text, element, root, owner) : Into(a.GetValue(index), element, rest, text, root, owner), index);
                holder = a;
            }
            else
            {
                IList list = (IList)holder ?? (IList)Activator.CreateInstance(type);
                Type element = type.GetGenericArguments()[0];
                while (list.Count <= index) list.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
                list[index] = rest == null ? Convert(text, element, root, owner) : Into(list[index], element, rest, text, root, owner);
                holder = list;
            }
            if (f != null) f.SetValue(target, holder);
            else p.SetValue(target, holder);
        }

        // The value (a new one where there is none) with the rest of the member path set in it; a
        // struct comes back as the changed copy.
        private static object Into(object value, Type type, string rest, string text, GameObject root, GameObject owner)
        {
            if (value == null) value = Activator.CreateInstance(type);
            Assign(value, rest, text, root, owner);
            return value;
        }

        private static object Convert(string text, Type type, GameObject root, GameObject owner)
        {
            if (text.StartsWith("@") && typeof(Object).IsAssignableFrom(type))
            {
                Transform t = text.Length == 1 ? root.trans : FindUnder(root.trans, text.Substring(1));
                if (t == null) throw new FormatException(owner.name + ": no object " + text);
                if (type == typeof(GameObject) || type == typeof(Object)) return t.go;
                if (typeof(Transform).IsAssignableFrom(type)) return Engine.AddComponent(t.go, type, false, 0);
                return t.go.GetComponent(type) ?? Engine.AddComponent(t.go, type, true, 0);
            }
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            string[] parts = text.Split(',');
            float[] n = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++) n[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            float Part(int i) { return i < n.Length ? n[i] : 0f; }
            if (type == typeof(Vector2)) return new Vector2(Part(0), Part(1));
            if (type == typeof(Vector3)) return new Vector3(Part(0), Part(1), Part(2));
            if (type == typeof(Vector4)) return new Vector4(Part(0), Part(1), Part(2), Part(3));
            if (type == typeof(Vector2Int)) return new Vector2Int((int)Part(0), (int)Part(1));
            if (type == typeof(Rect)) return new Rect(Part(0), Part(1), Part(2), Part(3));
            if (type == typeof(Color)) return new Color(Part(0), Part(1), Part(2), n.Length > 3 ? n[3] : 1f);
            throw new FormatException("no value of type " + type.Name + " can be written as " + text);
        }

        // The path's objects by name only, so that looking adds nothing.
        private static Transform FindUnder(Transform t, string path)
        {
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.go.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }
}
