using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 视差背景管理
/// </summary>
public class ParallaxBGMgr : Singleton<ParallaxBGMgr>
{
    private GameObject initedBg;
    private List<ParallaxBackground> listLayer = new List<ParallaxBackground>();
    private List<Vector3> listStartPos = new List<Vector3>();

    /// <summary>
    /// Places each parallax layer of the map's background as if the camera had come to where it is
    /// now from the map's bottom-left corner (minX, minY). A layer moves its parallax multiplier
    /// times the camera's movement, so it is set that many times the camera's offset from the
    /// corner away from where the prefab put it, and the same spot of a map always shows the same
    /// part of the background, wherever the player came in. A second call for the same background
    /// starts again from the prefab's positions. Does nothing without a background or a camera.
    /// </summary>
    public void initParallaxBgPos()
    {
        GameObject bg = MapMgr.Instance.curParallaxBg;
        Camera camera = Camera.main;
        if (bg == null || camera == null)
        {
            return;
        }

        if (bg != initedBg)
        {
            initedBg = bg;
            listLayer.Clear();
            listStartPos.Clear();
            foreach (ParallaxBackground layer in bg.GetComponentsInChildren<ParallaxBackground>(true))
            {
                listLayer.Add(layer);
                listStartPos.Add(layer.transform.localPosition);
            }
        }

        Vector3 cameraOffset = camera.transform.position - new Vector3(MapMgr.Instance.minX, MapMgr.Instance.minY, 0);
        for (int i = 0; i < listLayer.Count; i++)
        {
            if (listLayer[i] == null)
            {
                continue;
            }

            Vector2 multiplier = listLayer[i].getParallaxParams();
            Transform trans = listLayer[i].transform;
            trans.localPosition = listStartPos[i];
            trans.position += new Vector3(cameraOffset.x * multiplier.x, cameraOffset.y * multiplier.y, 0);
        }
    }
}
