/*
 * Holds one map's minimap data: its ids, the mask texture and integer lists for rendered maps and
 * weak transport doors, plus a set of mask cell pairs. It converts that data to and from the
 * protobuf message miniMap. The constructor starts every array empty and also asks the Map
 * singleton to set up its icons. InitMask is a separate step that loads the mask texture through
 * ResCenter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniMap
{
public class MiniMapData  
{
    public int mapID;
    public int mapGroupID;
    public Texture2D maskImage;
    public int[] weakTransDoor;
    public int[] rendingMap;
    public int[] rendeedMap;
    public IconsPos[] poss;
    /// <summary>
    /// Keys are int arrays, and arrays compare by reference, so two separate arrays holding the
    /// same pair are both kept. Each entry is read as an [x, y] pair, so it needs at least two
    /// elements.
    /// </summary>
    public HashSet<int[]> maskData;
    
    #region 保存自动生成小地图所需要的数据

    public MiniMapData()
    {
        rendingMap = Array.Empty<int>();
        weakTransDoor = Array.Empty<int>();
        rendeedMap = Array.Empty<int>();
        // Gives poss one slot but puts nothing in it.
        poss = new IconsPos[1];
        Singleton<Map>.Instance.InitIcons();
        maskData = new HashSet<int[]>();
    }
    public void InitMask()
    {
        maskImage =  ResCenter.Instance.Load<Texture2D>("ui/atlas/Map/Mask.png");
    }
    #endregion

    #region protobuf

    public miniMap SerializeProto()
    {
        var dataProto = new  miniMap();
            
        dataProto.MapID = mapID;
        dataProto.MapGroupID = mapGroupID;
        // Each list on the new message is cleared before it is filled, so the message holds only
        // the current arrays.
        dataProto.RendeedMap.Clear();
        for (int i = 0; i < rendeedMap.Length; i++)
        {
            dataProto.RendeedMap.Add(rendeedMap[i]);
        }
        dataProto.WeakTransDoor.Clear();
        for (int i = 0; i < weakTransDoor.Length; i++)
        {
            dataProto.WeakTransDoor.Add(weakTransDoor[i]);
        }
        dataProto.MaskData.Clear();
        foreach (var data in maskData)
        {
            // Only the first two elements of each mask entry are written out as a vint2.
            dataProto.MaskData.Add(new vint2() {X = data[0],Y = data[1]});
        }

        return dataProto;
    }

    public void DeserializeProto(miniMap data)
    {
        mapID = data.MapID;
        mapGroupID = data.MapGroupID;
        var count = data.RendeedMap.Count;
        // The arrays are replaced at the message's sizes, so an empty message list gives an empty
        // array and never null.
        rendingMap = new int[count];
        for (int i = 0; i < count; i++)
        {
            var map = data.RendeedMap[i];
            rendingMap[i] = map;
        }

        var length = data.WeakTransDoor.Count;
        weakTransDoor = new int[length];
        for (int i = 0; i < weakTransDoor.Length; i++)
        {
            weakTransDoor[i] = data.WeakTransDoor[i];
        }

        // Reused set is cleared first, so mask cells from any earlier load are dropped and not
        // merged.
        maskData.Clear();
        for (int i = 0; i < data.MaskData.Count; i++)
        {
            var vint2 = data.MaskData[i];
            var p = new int[] {vint2.X, vint2.Y};
            maskData.Add(p);
        }
    }

    #endregion
}
}
