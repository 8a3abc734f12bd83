// Stand-in for UnityEngine.AssetBundle (Unity engine): bundles hold nothing; each asset is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        internal AssetBundle() { }

        private static AssetBundle Open(string name)
        {
            AssetBundle b = new AssetBundle();
            b.name = name;
            loaded.Add(b);
            return b;
        }

        public static AssetBundle LoadFromFile(string path) { return Open(System.IO.Path.GetFileName(path)); }

        public static AssetBundle LoadFromMemory(byte[] binary) { return Open("memory"); }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest req = new AssetBundleCreateRequest();
            Engine.AddOperation(req, null, () => req.bundle = LoadFromFile(path));
            return req;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            AssetBundleCreateRequest req = new AssetBundleCreateRequest();
            Engine.AddOperation(req, null, () => req.bundle = LoadFromMemory(binary));
            return req;
        }

        public Object LoadAsset(string name) { return Resources.Placeholder(name, typeof(Object)); }

        public Object LoadAsset(string name, Type type) { return Resources.Placeholder(name, type); }

        public T LoadAsset<T>(string name) where T : Object { return (T)Resources.Placeholder(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest req = new AssetBundleRequest();
            Engine.AddOperation(req, null, () => req.assetValue = Resources.Placeholder(name, type));
            return req;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            destroyed = true;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in loaded.ToArray()) b.Unload(unloadAllObjects);
        }
    }

    // Stand-in for UnityEngine.AssetBundleCreateRequest.
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;

        public AssetBundle assetBundle { get { return bundle; } }
    }

    // Stand-in for UnityEngine.AssetBundleRequest.
    public class AssetBundleRequest : ResourceRequest
    {
        public new Object asset { get { return assetValue; } }
    }
}
