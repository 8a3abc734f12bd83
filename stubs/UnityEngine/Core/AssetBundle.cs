// Stand-in for UnityEngine.AssetBundle (Unity engine): a bundle holds a readable description of its assets (AssetDescription), or nothing: then each asset is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        private AssetDescription description;

        internal AssetBundle() { }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            AssetBundle b = new AssetBundle();
            b.name = "bundle";
            b.description = AssetDescription.Parse(binary);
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

        public Object LoadAsset(string name) { return LoadAsset<Object>(name); }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (description != null) return (T)description.Load(name, typeof(T));
            return (T)Resources.Placeholder(name, typeof(T));
        }

        // The bundle's assets as described, else one placeholder named after the bundle.
        public T[] LoadAllAssets<T>() where T : Object
        {
            if (description != null) return Array.ConvertAll(description.LoadAll(typeof(T)), o => (T)o);
            return new T[] { (T)Resources.Placeholder(name, typeof(T)) };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            destroyed = true;
            loaded.Remove(this);
        }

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
