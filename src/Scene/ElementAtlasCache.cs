/*
 * Loads atlas objects from files and keeps one instance per relative path, so a later request for
 * the same path reuses the loaded atlas instead of reading the file again.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Scene
{
    /// <summary>
    /// 复制的逻辑 但能进来的文件目录不一样
    /// </summary>
    internal class ElementAtlasCache : Singleton<ElementAtlasCache>
    {
        protected static BinaryFormatter actorAtlasFormatter = new BinaryFormatter();
        private Dictionary<string, IAtlas> dictAtlas = new Dictionary<string, IAtlas>();

        public T GetAtlas<T>(string path) where T : IAtlas, new()
        {
            if (string.IsNullOrEmpty(path))
            {
                return default(T);
            }
            IAtlas atlas;
            // A cached entry of a different atlas type yields default rather than a second load
            // under the same key.
            if (dictAtlas.TryGetValue(path, out atlas))
            {
                return atlas is T ? (T)atlas : default(T);
            }
            // Paths are resolved under the asset root first; the streaming-assets fallback below
            // applies only on iOS.
            string file = FileUtils.GetAssetRoot() + "/" + path;

            if (Application.platform == RuntimePlatform.IPhonePlayer &&
                !File.Exists(file))//ios在assetroot找不到时从streamingAssets读取
            {
                file = Application.streamingAssetsPath + "/" + path;
            }
            T atlasT = new T();
            var byteArray = new ByteArray(file);
            atlasT.Load(byteArray);
            dictAtlas.Add(path, atlasT);
            return atlasT;
        }
    }
}
