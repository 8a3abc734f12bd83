using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 镜头外的Spine动画停止更新
/// Spine objects given to AddCullSpine animate only while they are near the main camera's view:
/// every CULL_INTERVAL seconds each one's skeletons are switched on inside the view plus
/// CULL_MARGIN and off outside it. Objects already destroyed drop out of the list.
/// </summary>
public class CameraCutGameObject : Singleton<CameraCutGameObject>
{
    // World units kept around the view, so a skeleton is animating again before it shows at the
    // edge.
    const float CULL_MARGIN = 4f;
    const float CULL_INTERVAL = 0.1f;

    private List<GameObject> listCull = new List<GameObject>();
    private bool isPause;
    private int cullTimerId = -1;

    /// <summary>
    /// Starts the culling passes; a second call restarts them rather than adding another.
    /// </summary>
    public void Init()
    {
        if (cullTimerId != -1)
        {
            TimerUtil.RemoveTimeOut(cullTimerId);
        }
        cullTimerId = TimerUtil.SetTimeOut(CULL_INTERVAL, Cull, -1);
    }

    public void AddCullSpine(GameObject go)
    {
        if (go != null && !listCull.Contains(go))
        {
            listCull.Add(go);
        }
    }

    public void ClearCull()
    {
        listCull.Clear();
    }

    /// <summary>
    /// Stops the passes, leaving every skeleton as the last pass set it, until Resume.
    /// </summary>
    public void Pause()
    {
        isPause = true;
    }

    public void Resume()
    {
        isPause = false;
    }

    private void Cull()
    {
        Camera camera = Camera.main;
        if (isPause || camera == null || Screen.height <= 0)
        {
            return;
        }

        Vector3 center = camera.transform.position;
        float halfHeight = camera.orthographicSize + CULL_MARGIN;
        float halfWidth = camera.orthographicSize * Screen.width / Screen.height + CULL_MARGIN;
        for (int i = listCull.Count - 1; i >= 0; i--)
        {
            GameObject go = listCull[i];
            if (go == null)
            {
                listCull.RemoveAt(i);
                continue;
            }

            Vector3 pos = go.transform.position;
            bool inView = Mathf.Abs(pos.x - center.x) <= halfWidth && Mathf.Abs(pos.y - center.y) <= halfHeight;
            SkeletonAnimation[] skeletons = go.GetComponentsInChildren<SkeletonAnimation>(true);
            for (int j = 0; j < skeletons.Length; j++)
            {
                skeletons[j].enabled = inView;
            }
        }
    }
}
