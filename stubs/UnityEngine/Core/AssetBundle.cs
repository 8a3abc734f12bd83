// Stand-in for UnityEngine.AssetBundle (Unity engine): bundles hold nothing; each asset is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        internal AssetBundle() { }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            AssetBundle b = new AssetBundle();
            b.name = "bundle";
            loaded.Add(b);
            return b;
        }

        // The bundle comes on the next frame.
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            AssetBundleCreateRequest req = new AssetBundleCreateRequest();
            Engine.AddOperation(req, () => req.bundle = LoadFromMemory(binary));
            return req;
        }

        public Object LoadAsset(string name) { return Resources.Placeholder(name, typeof(Object)); }

        public T LoadAsset<T>(string name) where T : Object { return (T)Resources.Placeholder(name, typeof(T)); }

        // The bundle's assets: one placeholder, named after the bundle.
        public T[] LoadAllAssets<T>() where T : Object { return new T[] { (T)Resources.Placeholder(name, typeof(T)) }; }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in loaded) b.destroyed = true;
            loaded.Clear();
        }
    }

    // Stand-in for UnityEngine.AssetBundleCreateRequest.
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;

        public AssetBundle assetBundle { get { return bundle; } }
    }
}
