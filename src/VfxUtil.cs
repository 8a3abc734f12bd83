/*
 * Spawns effect objects through ResCenter, places them under a parent and tracks each with an id
 * and a remaining lifetime. Four parallel lists hold the tracking data and always share length and
 * order. Tick counts down non-UI effects and UnscaleTick counts down UI ones. An effect that
 * expires or is recycled is removed from every list and unloaded. Ids come from a static counter
 * starting at 1, so 0 marks a failed spawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

class VfxUtil : Singleton<VfxUtil>
{
    /// <summary>
    /// Shared by every instance and never reset, so ids are not reused.
    /// </summary>
    private static int idGen = 1;
    List<int> listId = new List<int>();
    List<GameObject> listGo = new List<GameObject>();
    List<float> listTime = new List<float>();
    List<bool> listIsUI = new List<bool>();

    public void Tick(float delta)
    {
        for (int i = 0; i < listId.Count; i++)
        {
            if (!listIsUI[i])
            {
                listTime[i] -= delta;
                if (listTime[i] <= 0)
                {
                    DelVfx(i);
                    // At most one effect is removed per call. Entries after it are not counted
                    // down on this tick.
                    break;
                }
            }
        }
    }
    //unscaledDeltaTime
    public void UnscaleTick(float delta)
    {
        for (int i = 0; i < listId.Count; i++)
        {
            if (listIsUI[i])
            {
                listTime[i] -= delta;
                if (listTime[i] <= 0)
                {
                    DelVfx(i);
                    // This has the same one-removal limit as Tick, applied to UI effects only.
                    break;
                }
            }
        }
    }

    public GameObject GetVfx(int id) { 
        for (int i = 0; i < listId.Count; i++)
        {
            if (listId[i] == id)
            {
                return listGo[i];
            }
        }
        return null;
    }

    public void ShowVfx(string path, Vector3 pos)
    {
        // Uses no parent, unit scale, no rotation and a five-second life. The empty layer leaves
        // the sorting layer untouched.
        ShowVfx(path, null, pos, Vector3.one, Vector3.zero, 5, false, "");
    }

    public int ShowVfx(string path, Transform parent, Vector3 pos, Vector3 scale, Vector3 rotation, float recycleTime, bool mirror = false, string layer = "effect", bool isUI = false, int sortingOrder = -1, bool async = true)
    {
        // A non-positive lifetime or a missing path returns 0 without loading anything.
        if (recycleTime <= 0 || string.IsNullOrEmpty(path)) return 0;

        // Both branches make the same Load call.
        GameObject go = async ? ResCenter.Instance.Load<GameObject>(path) : ResCenter.Instance.Load<GameObject>(path); ;
        if(go == null) 
            return 0;
        go.transform.SetParent(parent);
        go.transform.localPosition = pos;
        // Mirroring negates the x scale, so (1,1,1) becomes (-1,1,1).
        scale.x = mirror ? -scale.x : scale.x;
        go.transform.localScale = scale;
        go.transform.localRotation = Quaternion.Euler(rotation);
        if (!string.IsNullOrEmpty(layer))
        {
            go.transform.SetSortingLayer(layer, sortingOrder);
        }

        int id = idGen++;
        listId.Add(id);
        listGo.Add(go);
        listTime.Add(recycleTime);
        listIsUI.Add(isUI);
        return id;
    }
    void SetLayer(Transform root, int layer)
    {
        // Sets the layer on root and, by recursion, on every descendant.
        root.gameObject.layer = layer;
        for (int i = 0, count = root.childCount; i < count; i++)
        {
            SetLayer(root.GetChild(i), layer);
        }
    }

    public void RecycleVfx(int id)
    {
        for (int i = 0; i < listId.Count; i++)
        {
            if (listId[i] == id)
            {
                DelVfx(i);
                break;
            }
        }
    }

    private void DelVfx(int index)
    {
        // The entry is removed from all four lists before unloading. An object that is already
        // null only loses its entry.
        var go = listGo[index];
        listId.RemoveAt(index);
        listGo.RemoveAt(index);
        listTime.RemoveAt(index);
        listIsUI.RemoveAt(index);
        if (go != null)
        {
            go.transform.SetParent(null);
            ResCenter.Instance.UnLoad(go);
        }
    }
}
