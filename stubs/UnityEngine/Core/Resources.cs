// Stand-in for UnityEngine.Resources (Unity engine): no assets here, each load gives a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // A placeholder of the asked type named after the path; the same one for the same path.
        internal static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + "|" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o != null) return o;
            string name = path;
            int slash = name.LastIndexOf('/');
            if (slash >= 0) name = name.Substring(slash + 1);
            o = Engine.NewAsset(type, name);
            cache[key] = o;
            return o;
        }

        public static Object Load(string path) { return Placeholder(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Placeholder(path, typeof(T)); }

        // A folder's assets: one placeholder, named after the folder.
        public static T[] LoadAll<T>(string path) where T : Object { return new T[] { (T)Placeholder(path, typeof(T)) }; }

        internal static void ResetCache() { cache.Clear(); }
    }
}
