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
            if (type == null) type = typeof(Object);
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

        public static Object Load(string path, Type systemTypeInstance) { return Placeholder(path, systemTypeInstance); }

        public static T Load<T>(string path) where T : Object { return (T)Placeholder(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest req = new ResourceRequest();
            Engine.AddOperation(req, null, () => req.assetValue = Placeholder(path, type));
            return req;
        }

        // A folder's assets: one placeholder, named after the folder.
        public static T[] LoadAll<T>(string path) where T : Object { return new T[] { (T)Placeholder(path, typeof(T)) }; }

        public static Object[] LoadAll(string path) { return new Object[] { Placeholder(path, typeof(Object)) }; }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            Engine.AddOperation(op, null, null);
            return op;
        }

        internal static void ResetCache() { cache.Clear(); }
    }

    // Stand-in for UnityEngine.ResourceRequest.
    public class ResourceRequest : AsyncOperation
    {
        internal Object assetValue;

        public Object asset { get { return assetValue; } }
    }
}
