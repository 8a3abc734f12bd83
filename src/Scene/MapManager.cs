/*
 * Scene-side facade over the LdtkMap MapMgr singleton. Init creates a persistent "[MapRoot]"
 * GameObject once and hands it to MapMgr, then resets MapMgr, loads its level config and builds
 * the map, passing the completion callback straight through. Most other methods forward collision,
 * terrain, room and entity queries to MapMgr, and a few turn its collections into arrays. The
 * current Cfgmap is kept public so other scene code can read the map's config.
 */
using LdtkMap;
using UnityEngine;
using Grid = LdtkMap.Grid;
using System.Collections.Generic;

namespace Scene {
    class MapManager : Singleton<MapManager>
    {
        VoidCallback onInitFinish;

        float waitTime;

        public Cfgmap cfgmap;

        GameObject mapRoot = null;

        public void Init(Cfgmap cfgmap, int levelID, VoidCallback onInitFinish)
        {
            this.cfgmap = cfgmap;
            this.onInitFinish = onInitFinish;
            this.waitTime = 1f;
            // The root is made only on the first Init and survives scene loads through
            // DontDestroyOnLoad. Later Inits reuse it and only rebuild the map content.
            if (mapRoot == null)
            {
                mapRoot = new GameObject();
                mapRoot.name = "[MapRoot]";
                mapRoot.transform.localPosition = Vector3.zero;

                GameObject.DontDestroyOnLoad(mapRoot);
                MapMgr.Instance.mapRoot = mapRoot;
            }

            // Order matters here: MapMgr is reset, its level config is loaded, and only then is
            // the map built for cfgmap.
            MapMgr.Instance.reset();
            MapMgr.Instance.initMapLevelCfg();
            MapMgr.Instance.createMap(cfgmap, onInitFinish);
        }

        public void Init(Cfgmap cfgmap, VoidCallback onInitFinish)
        {
            this.cfgmap = cfgmap;
            this.onInitFinish = onInitFinish;
            this.waitTime = 1f;
            if (mapRoot == null)
            {
                mapRoot = new GameObject();
                mapRoot.name = "[MapRoot]";
                mapRoot.transform.localPosition = Vector3.zero;

                GameObject.DontDestroyOnLoad(mapRoot);
                MapMgr.Instance.mapRoot = mapRoot;
            }

            MapMgr.Instance.reset();
            MapMgr.Instance.initMapLevelCfg();
            MapMgr.Instance.createMap(cfgmap, onInitFinish);
        }
        /// <summary> 碰撞检测 </summary>
        public bool CheckCollide(VInt2 oldPos, VInt2 cliderRect, VInt2 newPos, out VInt2 outPos, bool platformFliter = false)
        {
            // Draws the collider rectangle at its old position in white.
            Tools.drawRect(oldPos, cliderRect, Color.white);
            outPos = newPos;

            // The ray test gets the start, end and movement offset together with the collider
            // size. Its out value replaces the newPos preset just above.
            VInt2 offset = newPos - oldPos;
            return MapMgr.Instance.orderedRayHit(oldPos, newPos, offset, cliderRect, platformFliter, out outPos);
        }

        //强制碰撞器的左上角位置不变,使其尽量不碰撞右下角,并返回左上角实际可停留的位置
        public VInt2 AmendPosition(VInt2 oldPos, VInt2 oldRect, VInt2 newRect)
        {
            // A collider that does not grow in either dimension needs no correction. For example,
            // a rect going from (100, 200) to (100, 150) returns oldPos unchanged, and only a
            // growth in x or y reaches MapMgr.
            if (newRect.x <= oldRect.x && newRect.y <= oldRect.y) return oldPos;
            return MapMgr.Instance.amendPosition(oldPos, oldRect, newRect);
        }

        public void Reset()
        {
            MapMgr.Instance.reset();
        }

        public List<EntityInfo> getEntitiesByRoomId(int idx)
        {
            return MapMgr.Instance.getEntitiesByRoomId(idx);
        }
        public List<EntityInfo> getAllEntities()
        {
            return MapMgr.Instance.lstEntities;
        }

        public EntityInfo[] getEntitiesByType(PointType ptype)
        {
            if (ptype == PointType.Anchor) //锚点
            {
                // Anchor points come from MapMgr's separate anchor list, not from the per-type
                // lookup used for every other type.
                return MapMgr.Instance.anchorEntities.ToArray();
            }
            return MapMgr.Instance.getEntitiesByType(ptype).ToArray();
        }

        public Room[] getAllRooms()
        {
            return MapMgr.Instance.curRooms.ToArray();
        }
        public Room getRoomByWorldPos(VInt2 pos)
        {
            return MapMgr.Instance.getPointRoom(pos);
        }
        public List<Grid> detectingArea(VInt2 pos, VInt2 rect)
        {
            return MapMgr.Instance.detectingArea(pos, rect);
        }
        public Grid detectingArea(VInt2 pos, VInt2 rect, GroundType type)
        {
            return MapMgr.Instance.detectingArea(pos, rect, type);
        }
        public bool onlyPlatform(VInt2 pos, VInt2 rect)
        {
            // True only when the area holds nothing but the given ground type, as decided by
            // MapMgr.isOnlyType. onlyLadder works the same way for ladders.
            return MapMgr.Instance.isOnlyType(pos, rect, GroundType.Platform);
        }
        public bool onlyLadder(VInt2 pos, VInt2 rect)
        {
            return MapMgr.Instance.isOnlyType(pos, rect, GroundType.Ladder);
        }
        public bool isBlock(VInt2 pos, VInt2 rect)
        {
            return MapMgr.Instance.isBlock(pos, rect);
        }

        public bool isOutRange(VInt2 pos)
        {
            return MapMgr.Instance.isOutRange(pos);
        }
        
        public bool isWater(VInt2 pos, VInt2 rect, out VInt2 waterSurfacePos)
        {
            return MapMgr.Instance.isWater(pos, rect, out waterSurfacePos);
        }
        
        /// <summary>水平射线命中</summary>
        public bool straightRayhit(VInt2 pos, VInt2 newpos, bool platformFilter, out VInt2 prePos)
        {
            return MapMgr.Instance.straightRayhit(pos, newpos, platformFilter, out prePos);
        }
        
        public void saveCurMapRoute()
        {
            // Saves the route first and then the created map, both in MapMgr.
            MapMgr.Instance.saveCurMapRoute();
            MapMgr.Instance.saveCreatedMap();
        }

        public void cleanCreatedMap()
        {
            // Always passes true to MapMgr.cleanCreatedMap.
            MapMgr.Instance.cleanCreatedMap(true);
        }

        public void cleanSavedPos()
        {
            MapMgr.Instance.cleanStadingPos();
        }

        /// <summary> 检测Player的位置是否安全 </summary>
        public bool checkPlayerPosSafety(bool needfix)
        {
            return MapMgr.Instance.checkPlayerPosSafety(needfix);
        }
    }
}
