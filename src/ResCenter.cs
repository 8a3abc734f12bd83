/*
 * Loads assets from asset bundles listed in a bundle info file, or from Resources, depending on
 * Global.USE_BUNDLE_RES, and caches them by the Resources-relative path callers pass. GameObjects
 * are handed out through one ResPool per path, which recycles inactive clones; each clone carries
 * a ResInfo holding its pool id, so UnLoad can send it back. Synchronous loads go through DoLoad
 * and LoadAllRef. Asynchronous requests are queued by AddToWaitAsyncLoad and worked off one entry
 * at a time by the DoAsyncLoad coroutine, which runs only after Init. DeepUnLoad drops everything
 * not marked global and bumps a generation counter, so an async load already in flight throws away
 * its result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Text;

public class ResCenter
{
    private static bool hasInit;
    private static ResCenter _inst;
    /// <summary>
    /// Created on first access together with a DontDestroyOnLoad "AssetCenter" object whose
    /// transform parents idle pooled clones.
    /// </summary>
    public static ResCenter Instance
    {
        get
        {
            if (!hasInit)
            {
                hasInit = true;
                _inst = new ResCenter();
                GameObject go = new GameObject("AssetCenter");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _inst.root = go.transform;
            }
            return _inst;
        }
    }


    public Transform root;
    private List<ResPool> listPool = new List<ResPool>();
    private Dictionary<string, ResPool> dictPool = new Dictionary<string, ResPool>();
    private Dictionary<int, ResPool> dictPoolId = new Dictionary<int, ResPool>();
    /// <summary>
    /// Keys are caller paths without the Assets/Resources/ prefix.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> dictObjPool = new Dictionary<string, UnityEngine.Object>(271);
    /// <summary>
    /// Cache keys removed by DeepUnLoad; keys loaded with isGlobal set are not recorded.
    /// </summary>
    private List<string> listNotGlobalObj = new List<string>(271);

    /// <summary>
    /// Per bundle slot, the full asset path stored in it; its hash also names the bundle file.
    /// </summary>
    private string[] arrPrefabPath;
    private AssetBundle[] arrLoadedBundle;
    /// <summary>
    /// Element 0 is the asset's own bundle slot, the rest are slots it depends on.
    /// </summary>
    private Dictionary<string, int[]> dictBundleRef = new Dictionary<string, int[]>();
    private string bundleRoot;
    private int idGen;
    /// <summary>
    /// Bumped by each DeepUnLoad; DoAsyncLoad compares it across a load to detect an unload.
    /// </summary>
    private int unloadGen;
    /// <summary>
    /// Slot and request of the async bundle load in flight, exposed so LoadAllRef can reuse it.
    /// </summary>
    private int pendingBundleIndex = -1;
    private AssetBundleCreateRequest pendingBundleReq;

    private List<string> listWaitAsyncLoadResourcesPath = new List<string>();
    /// <summary>
    /// Bundle-mode queue of slots, processed from the front; the next two lists run in parallel,
    /// pairing a top-level slot with the path to cache its asset under.
    /// </summary>
    private List<int> listWaitAsyncLoadBundleIndex = new List<int>();
    private List<int> listWaitAsyncLoadBundleObjIndex = new List<int>();
    private List<string> listWaitAsyncLoadBundleObjPath = new List<string>();

    private WaitForSeconds waitOneSecond = new WaitForSeconds(1);
    private WaitForSeconds waitTenMillisecond = new WaitForSeconds(0.01f);
    private WaitForSeconds waitOneMillisecond = new WaitForSeconds(0.001f);

    private StringBuilder sbPath = new StringBuilder(200);
    private static string PREFAB_ROOT = "Assets/Resources/";

    private ResCenter()
    {

        // In Resources mode no bundle info is read and the bundle arrays stay null.
        if (!Global.USE_BUNDLE_RES)
        {
            return;
        }

        dictBundleRef.Clear();
        bundleRoot = FileUtils.GetAssetRoot() + "/OriginalFile/";
        string bundleInfoPath = FileUtils.GetAssetRoot() + "/OriginalFile/_bundle_info.bt";
        // Prefers the info file in the asset root and falls back to the original asset root.
        if (!File.Exists(bundleInfoPath))
        {
            bundleInfoPath = FileUtils.GetOrignalAssetRoot() + "/OriginalFile/_bundle_info.bt";
        }
        ByteArray ba = new ByteArray(File.ReadAllBytes(bundleInfoPath));

        // Layout: a count, then per entry its path, a ref count, its own slot, and refCount-1
        // dependency slots.
        int count = ba.Read_int();
        arrPrefabPath = new string[count];
        arrLoadedBundle = new AssetBundle[count];
        for (int i = 0; i < count; i++)
        {
            string prefabPath = ba.Read_string();

            int refCount = ba.Read_int();
            int myIndex = ba.Read_int();
            // Slots come from the file, so entries may appear in any order.
            arrPrefabPath[myIndex] = prefabPath;
            int[] arrIndex = new int[refCount];
            arrIndex[0] = myIndex;
            for (int j = 1; j < refCount; j++)
            {
                arrIndex[j] = ba.Read_int();
            }
            dictBundleRef.Add(prefabPath, arrIndex);
        }

    }

    public void Init(MonoBehaviour mono)
    {
        // Queued async requests make no progress until this coroutine is running.
        mono.StartCoroutine(DoAsyncLoad());
    }

    /// <summary>
    /// Returns a pooled instance, not the prefab itself.
    /// </summary>
    public GameObject LoadUI(string path)
    {
        return Load<GameObject>(path);
    }


    /// <summary>
    /// Warms the cache without instantiating; for GameObjects it also creates the pool, marked
    /// global when isGlobal is set so DeepUnLoad keeps it.
    /// </summary>
    public void Preload<T>(string path, bool isGlobal = false) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        if (typeof(T) == typeof(GameObject))
        {
            ResPool pool;
            if (!dictPool.TryGetValue(path, out pool))
            {
                UnityEngine.Object obj;
                if (!dictObjPool.TryGetValue(path, out obj))
                {
                    obj = DoLoad<T>(path, isGlobal);
                }
                if (obj == null)
                {
                    return;
                }
                pool = ResPool.Create(path, obj, isGlobal);
                ++idGen;
                pool.id = idGen;
                listPool.Add(pool);

                dictPool.Add(path, pool);
                dictPoolId.Add(idGen, pool);
            }
        }
        else
        {
            if (!dictObjPool.ContainsKey(path))
            {
                DoLoad<T>(path, isGlobal);
            }
        }
    }

    /// <summary>
    /// GameObjects come back as a clone from the path's pool; other types return the shared cached
    /// asset itself.
    /// </summary>
    public T Load<T>(string path) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        if (typeof(T) == typeof(GameObject))
        {
            ResPool pool;
            if (!dictPool.TryGetValue(path, out pool))
            {
                UnityEngine.Object obj;
                if (!dictObjPool.TryGetValue(path, out obj))
                {
                    obj = DoLoad<T>(path, false);
                }
                if (obj == null)
                {
                    return null;
                }
                // Pools made here are not global, so DeepUnLoad removes them.
                pool = ResPool.Create(path, obj);
                ++idGen;
                pool.id = idGen;
                listPool.Add(pool);

                dictPool.Add(path, pool);
                dictPoolId.Add(idGen, pool);
            }
            GameObject newGO = (GameObject)pool.GetNew();

            return newGO as T;
        }
        else
        {
            UnityEngine.Object obj;
            if (!dictObjPool.TryGetValue(path, out obj))
            {
                obj = DoLoad<T>(path, false);
            }
            return obj as T;
        }
    }

    /// <summary>
    /// Caches the result under path and, unless isGlobal, records it for DeepUnLoad; an existing
    /// cache entry is never replaced.
    /// </summary>
    private T DoLoad<T>(string path, bool isGlobal) where T : UnityEngine.Object
    {
        if (path == null)
        {
            return null;
        }
        if (Global.USE_BUNDLE_RES)
        {
            string fullPath = PREFAB_ROOT + path;
            int[] arr;
            if (dictBundleRef.TryGetValue(fullPath, out arr))
            {
                // Every bundle in the chain is loaded before the asset is read from its own bundle
                // in slot arr[0].
                LoadAllRef(arr);
                UnityEngine.Object obj = arrLoadedBundle[arr[0]].LoadAsset<T>(arrPrefabPath[arr[0]]);
                if (obj != null)
                {
                    if (!dictObjPool.ContainsKey(path))
                    {
                        dictObjPool.Add(path, obj);
                        if (!isGlobal)
                        {
                            listNotGlobalObj.Add(path);
                        }
                    }
                }
                return obj as T;
            }
            else if (!fullPath.StartsWith("Assets/Resources/Default"))
            {
                // In bundle mode, paths absent from the bundle info end here unless they lie under
                // Assets/Resources/Default, which fall through to Resources.
                return null;
            }
        }
        // Resources paths carry no extension: "UI/Main.prefab" becomes "UI/Main"; a dot at
        // position 0 is left in place.
        int lastDotIndex = path.LastIndexOf('.');
        T obj2 = Resources.Load<T>(lastDotIndex > 0 ? path.Substring(0, lastDotIndex) : path);
        if (!dictObjPool.ContainsKey(path))
        {
            dictObjPool.Add(path, obj2);
            if (!isGlobal)
            {
                listNotGlobalObj.Add(path);
            }
        }
        return obj2;
    }

    /// <summary>
    /// Returns every T in the path's own bundle or Resources folder; nothing is cached.
    /// </summary>
    public T[] LoadAll<T>(string path) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        if (Global.USE_BUNDLE_RES)
        {
            string fullPath = PREFAB_ROOT + path;
            int[] arr;
            if (dictBundleRef.TryGetValue(fullPath, out arr))
            {
                LoadAllRef(arr);
                return arrLoadedBundle[arr[0]].LoadAllAssets<T>();
            }
        }
        int lastDotIndex = path.LastIndexOf('.');
        return Resources.LoadAll<T>(lastDotIndex > 0 ? path.Substring(0, lastDotIndex) : path);
    }


    /// <summary>
    /// Synchronously loads each listed slot that is still empty.
    /// </summary>
    private void LoadAllRef(int[] arrRef)
    {
        for (int i = 0; i < arrRef.Length; i++)
        {
            int index = arrRef[i];
            AssetBundle bundle = arrLoadedBundle[index];
            if (bundle != null)
            {
                continue;
            }
            // When the coroutine is loading this very slot, its request's assetBundle is taken
            // instead of reading the file a second time.
            if (index == pendingBundleIndex && pendingBundleReq != null)
            {
                bundle = pendingBundleReq.assetBundle;
                if (bundle != null)
                {
                    arrLoadedBundle[index] = bundle;
                    continue;
                }
            }
            // Bundle files are named by the hash of the asset path: bundleRoot/<hash>.ab, else
            // <original root>/ab/<hash>.ab.
            Hash128 hash = Hash128.Compute(arrPrefabPath[index]);

            sbPath.Clear();
            sbPath.Append(bundleRoot);
            sbPath.Append(hash);
            sbPath.Append(".ab");
            string path = sbPath.ToString();

            if (!System.IO.File.Exists(path))
            {
                sbPath.Clear();
                sbPath.Append(FileUtils.GetOrignalAssetRoot());
                sbPath.Append("/ab/");
                sbPath.Append(hash);
                sbPath.Append(".ab");

                path = sbPath.ToString();
            }

            byte[] bt = System.IO.File.ReadAllBytes(path);
            // The same EncodeDecodeKit.XOR step runs on this buffer here and in DoAsyncLoad before
            // the bytes are loaded.
            EncodeDecodeKit.XOR(bt, 32);
            bundle = AssetBundle.LoadFromMemory(bt);
            arrLoadedBundle[index] = bundle;


        }
    }

    /// <summary>
    /// Only queues the path; the asset appears in the cache once DoAsyncLoad reaches it.
    /// </summary>
    public void PreloadAsync(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        AddToWaitAsyncLoad(path);
    }

    /// <summary>
    /// Never waits: returns a clone or cached asset if the path is already cached, otherwise queues
    /// it and returns null, so callers ask again later.
    /// </summary>
    public T LoadAsync<T>(string path) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        if (typeof(T) == typeof(GameObject))
        {
            ResPool pool;
            if (dictPool.TryGetValue(path, out pool))
            {
                return (T)pool.GetNew();
            }
            UnityEngine.Object obj;
            if (dictObjPool.TryGetValue(path, out obj))
            {
                pool = ResPool.Create(path, obj);
                ++idGen;
                pool.id = idGen;
                listPool.Add(pool);

                dictPool.Add(path, pool);
                dictPoolId.Add(idGen, pool);
                return (T)pool.GetNew();
            }
        }
        else
        {
            UnityEngine.Object obj;
            if (dictObjPool.TryGetValue(path, out obj))
            {
                return obj as T;
            }
        }

        //加载数据
        AddToWaitAsyncLoad(path);

        return null;
    }

    /// <summary>
    /// Handles one queue entry per pass, waiting a second while idle and 10 ms after each finished
    /// entry.
    /// </summary>
    private System.Collections.IEnumerator DoAsyncLoad()
    {
        while (true)
        {
            if (Global.USE_BUNDLE_RES)
            {
                if (listWaitAsyncLoadBundleIndex.Count == 0)
                {
                    yield return waitOneSecond;
                    continue;
                }

                // Only the head is used; it is removed at the end unless a check below finds the
                // queue has changed.
                int index = listWaitAsyncLoadBundleIndex[0];
                // A synchronous LoadAllRef may already have filled this slot, so the bundle is not
                // read again and a requested asset is taken from the loaded bundle.
                if (arrLoadedBundle[index] != null)
                {
                    listWaitAsyncLoadBundleIndex.RemoveAt(0);
                    int key = listWaitAsyncLoadBundleObjIndex.IndexOf(index);
                    if (key >= 0)
                    {
                        UnityEngine.Object obj = arrLoadedBundle[index].LoadAsset(arrPrefabPath[index]);
                        string objPath = listWaitAsyncLoadBundleObjPath[key];
                        if (obj != null && !dictObjPool.ContainsKey(objPath))
                        {
                            dictObjPool.Add(objPath, obj);
                            listNotGlobalObj.Add(objPath);
                        }
                        listWaitAsyncLoadBundleObjIndex.RemoveAt(key);
                        listWaitAsyncLoadBundleObjPath.RemoveAt(key);
                    }
                    continue;
                }


                Hash128 hash = Hash128.Compute(arrPrefabPath[index]);

                sbPath.Clear();
                sbPath.Append(bundleRoot);
                sbPath.Append(hash);
                sbPath.Append(".ab");
                string path = sbPath.ToString();

                if (!System.IO.File.Exists(path))
                {
                    sbPath.Clear();
                    sbPath.Append(FileUtils.GetOrignalAssetRoot());
                    sbPath.Append("/ab/");
                    sbPath.Append(hash);
                    sbPath.Append(".ab");

                    path = sbPath.ToString();
                }

                var task = System.IO.File.ReadAllBytesAsync(path);
                yield return task;
                var bt = task.Result;

                EncodeDecodeKit.XOR(bt, 32);

                yield return waitOneMillisecond;


                // The queue may have been cleared during the wait, for example by DeepUnLoad, so
                // work stops unless this slot is still the head.
                if (listWaitAsyncLoadBundleIndex.Count == 0)
                {
                    continue;
                }
                if (index != listWaitAsyncLoadBundleIndex[0])
                {
                    continue;
                }
                // A synchronous load may have filled the slot meanwhile; the bytes just read are
                // dropped.
                if (arrLoadedBundle[index] != null)
                {
                    listWaitAsyncLoadBundleIndex.RemoveAt(0);
                    continue;
                }


                // Records the generation and publishes the request so LoadAllRef can pick up this
                // load instead of starting its own.
                int gen = unloadGen;
                AssetBundleCreateRequest req = AssetBundle.LoadFromMemoryAsync(bt);
                pendingBundleIndex = index;
                pendingBundleReq = req;
                yield return req;
                pendingBundleReq = null;
                AssetBundle bundle = req.assetBundle;
                // An unload happened during the load: the new bundle is unloaded unless it already
                // sits in the slot, and the queue, already cleared, is left alone.
                if (gen != unloadGen)
                {
                    if (bundle != null && arrLoadedBundle[index] != bundle)
                    {
                        bundle.Unload(false);
                    }
                    continue;
                }

                if (bundle != null)
                {
                    arrLoadedBundle[index] = bundle;
                    // Only top-level entries have a path in the parallel lists; dependency slots
                    // just stay loaded.
                    int key = listWaitAsyncLoadBundleObjIndex.IndexOf(index);
                    if (key >= 0)
                    {
                        yield return waitOneMillisecond;
                        if (listWaitAsyncLoadBundleIndex.Count == 0)
                        {
                            continue;
                        }
                        if (index != listWaitAsyncLoadBundleIndex[0])
                        {
                            continue;
                        }
                        // The asset name is the full path stored for the slot; the asset is cached
                        // as non-global under the caller's short path.
                        UnityEngine.Object obj = bundle.LoadAsset(arrPrefabPath[index]);
                        string objPath = listWaitAsyncLoadBundleObjPath[key];
                        if (obj != null && !dictObjPool.ContainsKey(objPath))
                        {
                            dictObjPool.Add(objPath, obj);
                            listNotGlobalObj.Add(objPath);
                        }
                        if (listWaitAsyncLoadBundleObjIndex.Count > 0)
                        {
                            listWaitAsyncLoadBundleObjIndex.RemoveAt(key);
                            listWaitAsyncLoadBundleObjPath.RemoveAt(key);
                        }

                    }
                }
                // Also reached when the bundle came back null, so that slot leaves the queue
                // rather than being retried.
                listWaitAsyncLoadBundleIndex.RemoveAt(0);
                yield return waitTenMillisecond;
            }
            else
            {
                // Resources mode loads synchronously, one path per pass.
                if (listWaitAsyncLoadResourcesPath.Count == 0)
                {
                    yield return waitOneSecond;
                    continue;
                }
                string path = listWaitAsyncLoadResourcesPath[0];
                int lastDotIndex = path.LastIndexOf('.');
                UnityEngine.Object obj = Resources.Load<UnityEngine.Object>(lastDotIndex > 0 ? path.Substring(0, lastDotIndex) : path);
                if (listWaitAsyncLoadResourcesPath.Count == 0)
                {
                    continue;
                }
                if (path != listWaitAsyncLoadResourcesPath[0])
                {
                    continue;
                }
                if (obj != null && !dictObjPool.ContainsKey(path))
                {
                    dictObjPool.Add(path, obj);
                    listNotGlobalObj.Add(path);
                }
                listWaitAsyncLoadResourcesPath.RemoveAt(0);
                yield return waitTenMillisecond;
            }
        }
    }
    /// <summary>
    /// Nothing is queued for cached paths, nor in bundle mode for paths missing from the bundle
    /// info.
    /// </summary>
    private void AddToWaitAsyncLoad(string path)
    {
        if (dictObjPool.ContainsKey(path))
        {
            return;
        }
        if (Global.USE_BUNDLE_RES)
        {
            string fullPath = PREFAB_ROOT + path;
            int[] arr;
            if (dictBundleRef.TryGetValue(fullPath, out arr))
            {
                // Walks from the end so dependencies are queued ahead of the own bundle: {5, 2, 9}
                // queues 9, 2, then 5.
                for (int i = arr.Length - 1; i >= 0; i--)
                {
                    // Loaded dependencies are skipped, but the own slot is queued even when
                    // loaded, so the coroutine still loads and caches the asset.
                    int index = arr[i];
                    if (arrLoadedBundle[index] != null && i != 0)
                    {
                        continue;
                    }
                    // A slot already waiting is not queued twice.
                    if (listWaitAsyncLoadBundleIndex.Contains(index))
                    {
                        continue;
                    }
                    listWaitAsyncLoadBundleIndex.Add(index);
                    if (i == 0)
                    {
                        //最顶层的prefab
                        listWaitAsyncLoadBundleObjIndex.Add(index);
                        listWaitAsyncLoadBundleObjPath.Add(path);
                    }
                }
                return;
            }
        }
        else if (!listWaitAsyncLoadResourcesPath.Contains(path) && !dictObjPool.ContainsKey(path))
        {
            listWaitAsyncLoadResourcesPath.Add(path);
        }
    }


    /// <summary>
    /// Returns the clone to the pool named by its ResInfo; if that pool is gone, as after
    /// DeepUnLoad, the object is destroyed.
    /// </summary>
    public void UnLoad(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        ResInfo info = obj.GetComponent<ResInfo>();
        ResPool pool;
        if (dictPoolId.TryGetValue(info.poolId, out pool))
        {
            pool.UnLoad(obj);
            return;
        }

        UnityEngine.Object.Destroy(obj);
    }


    /// <summary>
    /// Same per element, then empties the caller's list.
    /// </summary>
    public void UnLoad(ref List<GameObject> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            ResInfo info = list[i].GetComponent<ResInfo>();
            ResPool pool;
            if (dictPoolId.TryGetValue(info.poolId, out pool))
            {
                pool.UnLoad(list[i]);
            }
            else
            {
                UnityEngine.Object.Destroy(list[i]);
            }
        }
        list.Clear();
    }

    public void DeepUnLoad()
    {
        // Non-global pools destroy their idle clones, leave both lookups and go to
        // ResPool.listCache for reuse; i steps back after each removal so no pool is skipped.
        for (int i = 0; i < listPool.Count; i++)
        {
            ResPool pool = listPool[i];
            if (pool.isGlobal)
            {
                continue;
            }
            pool.DeepUnload();

            dictPool.Remove(pool.path);
            dictPoolId.Remove(pool.id);

            listPool.RemoveAt(i);
            ResPool.listCache.Add(pool);
            --i;
        }

        // Only recorded non-global entries leave the cache; global assets stay.
        for (int i = 0; i < listNotGlobalObj.Count; i++)
        {
            dictObjPool.Remove(listNotGlobalObj[i]);
        }
        listNotGlobalObj.Clear();

        if(Global.USE_BUNDLE_RES)
        {
            // Slots are emptied and every bundle unloaded with false, which leaves objects already
            // loaded from them alive.
            Array.Clear(arrLoadedBundle, 0, arrLoadedBundle.Length);
            AssetBundle.UnloadAllAssetBundles(false);
        }

        listWaitAsyncLoadResourcesPath.Clear();
        listWaitAsyncLoadBundleIndex.Clear();
        listWaitAsyncLoadBundleObjIndex.Clear();
        listWaitAsyncLoadBundleObjPath.Clear();
        // Tells DoAsyncLoad that any bundle it is loading now belongs to an old generation.
        ++unloadGen;
    }
}

/// <summary>
/// Added to each new clone by ResPool.GetNew so ResCenter.UnLoad can find the clone's pool by id.
/// </summary>
public class ResInfo : MonoBehaviour
{
    public int poolId;

}

/// <summary>
/// Holds clones of one original; after DeepUnLoad the pool object is recycled through listCache.
/// </summary>
public class ResPool
{
    public bool isGlobal;
    public int id;
    /// <summary>
    /// Set by DeepUnload; clones returned after that are destroyed instead of kept.
    /// </summary>
    private bool deepUnload;
    public string path;
    public UnityEngine.Object original;
    public static List<ResPool> listCache = new List<ResPool>();

    /// <summary>
    /// Idle, inactive clones, reused last in, first out.
    /// </summary>
    List<UnityEngine.Object> listClone = new List<UnityEngine.Object>();

    private ResPool()
    {
    }


    /// <summary>
    /// Reuses the most recently returned clone, reactivated and still parented under ResCenter's
    /// root; otherwise instantiates original and stamps its ResInfo with this pool's id. Returns
    /// null once original has been dropped.
    /// </summary>
    public UnityEngine.Object GetNew()
    {
        if (original == null)
        {
            return null;
        }
        int countClone = listClone.Count;
        if (countClone > 0)
        {
            GameObject goClone = (GameObject)listClone[countClone - 1];
            listClone.RemoveAt(countClone - 1);
            goClone.SetActive(true);
            return goClone;
        }

        GameObject go = (GameObject)UnityEngine.Object.Instantiate(original);
        ResInfo info = go.GetComponent<ResInfo>();
        if (info == null)
        {
            info = go.AddComponent<ResInfo>();
        }

        info.poolId = id;
        return go;
    }

    /// <summary>
    /// The clone is kept inactive under ResCenter's root until GetNew hands it out again.
    /// </summary>
    public void UnLoad(GameObject go)
    {
        if (deepUnload)
        {
            UnityEngine.Object.Destroy(go);
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(ResCenter.Instance.root);

        listClone.Add(go);
    }

    /// <summary>
    /// A recycled pool's clone list is already empty because DeepUnload cleared it; the caller
    /// assigns id.
    /// </summary>
    public static ResPool Create(string path, UnityEngine.Object original, bool isGlobal = false)
    {
        ResPool pool;
        if (listCache.Count > 0)
        {
            int index = listCache.Count - 1;
            pool = listCache[index];
            listCache.RemoveAt(index);
        }
        else
        {
            pool = new ResPool();
        }
        pool.path = path;
        pool.original = original;
        pool.isGlobal = isGlobal;
        pool.deepUnload = false;
        return pool;
    }

    /// <summary>
    /// Afterwards GetNew returns null and UnLoad destroys any clone handed back.
    /// </summary>
    public void DeepUnload()
    {
        deepUnload = true;
        original = null;
        for (int i = 0; i < listClone.Count; i++)
        {
            UnityEngine.Object.Destroy(listClone[i]);
        }
        listClone.Clear();
    }

}
