/*
 * Builds a map of rooms from configuration, tracks where the player and camera are within it, and
 * clears it down again. createMap picks one level id at random from the map config and fills
 * curMapCfg. It loads saved routes and standing positions, then either rebuilds the room tree from
 * a saved preorder/inorder string or generates a new one. Rooms are instantiated by preorder
 * traversal, and afterCreateMap adds the filler, per-room cullings, background, camera detector
 * and a position-save timer. During play, savePlayerPos and checkCameraPosition keep
 * curRoleRoomIdx and curCameraRoomIdx pointing into curRooms, drive the fall state and set the
 * camera's horizontal bounds from neighbouring room edges.
 */
using LdtkMap;
using Scene;
using System;
using System.Collections.Generic;
using Google.Protobuf;
using ThinkingAnalytics;
using UnityEngine;
 
public class MapMgr : Singleton<MapMgr>
{
    /// <summary>
    /// Parent of every room object. createMap and createMapFiller return early without it, and
    /// resetMapLayer destroys all of its children.
    /// </summary>
    public GameObject mapRoot;
    /// <summary>
    /// World-unit bounding box of the built rooms. checkAndSetMapEdge treats -1000 as "not yet
    /// set", so the first room's edges are taken as they are.
    /// </summary>
    public float maxX = -1000, maxY = -1000, minX = -1000, minY = -1000;
    /// <summary>
    /// countMapSize rejects a bounding box wider or taller than this. resetMapParams zeroes it and
    /// getCurMapCfg restores 10000 before rooms are built.
    /// </summary>
    public Vector2 maxMapSize = Vector2.one * 10000;
    public List<LdtkMap.EntityInfo> lstEntities = new List<LdtkMap.EntityInfo>();
    public List<LdtkMap.EntityInfo> anchorEntities = new List<LdtkMap.EntityInfo>();
    /// <summary>
    /// Objects parented to the main camera rather than mapRoot, so resetMapLayer's child sweep
    /// misses them and cleanMainCameraStuff destroys them instead.
    /// </summary>
    public List<GameObject> cameraStuff = new List<GameObject>();
    public bool checkUnused = true;
    /// <summary>
    /// A room's position in this list is the index held by curDetectedRoomID, curCameraRoomIdx and
    /// curRoleRoomIdx, and the bit number used by hasHorRooms, hasVerRooms and hasBottomRooms.
    /// </summary>
    public List<Room> curRooms = new List<Room>(30);
    /// <summary>
    /// Index of the room that getPointRoom matched last; it is tested first on the next lookup so
    /// the common case avoids a full scan.
    /// </summary>
    int curDetectedRoomID = -1;
    public int curCameraRoomIdx = -1;
    public List<VInt2> shadowPoints = new List<VInt2>(40);
    /// <summary>
    /// Id of the repeating save timer, or -1 when none is running.
    /// </summary>
    public int posSavingTimerID = -1;
    public short curRoleRoomIdx = -1;
    public Dictionary<int, int> fallTimerId = new Dictionary<int, int>(5);
    /// <summary>
    /// Moment savePlayerPos first found the player outside every room; later calls compare the
    /// elapsed time with FALL_TIME.
    /// </summary>
    public System.DateTime fallOutTime = System.DateTime.Now;
    public Dictionary<string, Dictionary<string, int>> layerSortings = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>
    /// Replaced with a fresh instance on each createMap; a non-null previous value is what sets
    /// isEnteringNextMap.
    /// </summary>
    public mapInfoCfg curMapCfg { get; private set; }
    public string mapStyle { get; private set; }
    public UnityEngine.Vector2 mapSize { get; private set; }

    SpriteRenderer fill;
    public GameObject curParallaxBg;
    public GameObject defaultWater;

    public bool isWholeMapExist;
    /// <summary>
    /// When true, setMapRouteDeserializeProto keeps the in-memory isPlayerInjured instead of taking
    /// the saved one.
    /// </summary>
    public bool isEnteringNextMap;

    /// <summary>
    /// Parsed from the "a:b" shadow_desc text in createMap; left unchanged when the text has no
    /// colon or not exactly two parts.
    /// </summary>
    public bool needShadow;
    public bool needSelfShadow;

    public string mainDir;

    public virtual VInt2 lastPlayerStandPos
    {
        get
        {
            return _LastPos;
        }
        set
        {
            _LastPos = value;
        }
    }
    private VInt2 _LastPos;
    public VInt2 playerPosTemp;

    /// <summary>
    /// InLevel while the player is inside a room, OutRange after leaving all rooms, Fall once
    /// FallOut has been triggered; FallInjured stops savePlayerPos from resetting the camera.
    /// </summary>
    public LdtkMap.FallStep fallSteps;

    /// <summary>
    /// Map id as text mapped to "preorder!!!inorder" route text, persisted under CREATED_MAP so
    /// revisiting a map rebuilds the same tree.
    /// </summary>
    public Dictionary<string, string> createdMap;
    /// <summary>
    /// Last standing position per curMapCfg.treeId as text, persisted under STANDING_POS.
    /// </summary>
    public Dictionary<string, VInt2> savedPos;
    public bool isPlayerInjured;

    /// <summary>
    /// Tears the map down in order: the existence flag, the room tree and loader, camera zoom
    /// triggers, the scene objects, the cached bounds and indices, and finally the objects hung on
    /// the camera.
    /// </summary>
    public void reset()
    {
        isWholeMapExist = false;

        MapTree.Instance.Clear();

        LevelLoader.Instance.reset();

        CameraMgr.Instance.deleteAllZoomTriggers();
        resetMapLayer();
        resetMapParams();

        cleanMainCameraStuff();
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so destroyed objects are still in the
    /// hierarchy for the rest of this frame; the fields are nulled at once so the create methods
    /// see them as gone.
    /// </summary>
    public void resetMapLayer()
    {
        if (null != curParallaxBg)
        {
            GameObject.Destroy(curParallaxBg.gameObject);
            curParallaxBg = null;
        }

        if (null != defaultWater)
        {
            GameObject.Destroy(defaultWater.gameObject);
            defaultWater = null;
        }

        if (null != fill)
        {
            GameObject.Destroy(fill.gameObject);
            fill = null;
        }

        if (null != mapRoot)
        {
            // Enumerating mapRoot.transform while destroying its children works because Destroy is
            // deferred and does not detach them during the loop.
            foreach (var roomGO in mapRoot.transform)
                GameObject.Destroy(((UnityEngine.Transform)roomGO).gameObject);
        }
    }

    /// <summary>
    /// Leaves maxMapSize at zero, so any countMapSize call with a positive extent fails until
    /// getCurMapCfg sets it back.
    /// </summary>
    public void resetMapParams()
    {
        mapStyle = null;
        mainDir = null;
        mapSize = UnityEngine.Vector2.zero;
        maxMapSize = UnityEngine.Vector2.zero;
        maxX = -1000.0f;
        maxY = -1000.0f;
        minX = -1000.0f;
        minY = -1000.0f;
        curRooms.Clear();
        anchorEntities.Clear();
        lstEntities.Clear();
        curDetectedRoomID = -1;
        curCameraRoomIdx = -1;
        lastPlayerStandPos = VInt2.zero; //逻辑层使用带小数的一直会在切换图时不回调逻辑
        posSavingTimerID = -1;
        playerPosTemp = VInt2.zero;
        curRoleRoomIdx = -1;

        isPlayerInjured = false;
    }

    /// <summary>
    /// The null test skips entries that were already destroyed elsewhere; the list is emptied
    /// either way.
    /// </summary>
    public void cleanMainCameraStuff()
    {
        foreach (var stuff in cameraStuff)
        {
            if (stuff != null)
            {
                GameObject.Destroy(stuff);
            }
        }
        cameraStuff.Clear();
    }

    public void initMapLevelCfg()
    {
        MapTopology.Instance.init();
    }

    /// <summary>
    /// Grows the current bounding box to include the given rectangle. Example: with minX 0 and maxX
    /// 20, a room spanning 10..35 gives pending minX 0 and maxX 35. If countMapSize rejects the
    /// result, nothing is stored.
    /// </summary>
    public bool checkAndSetMapEdge(Vector2 maxPos, Vector2 minPos)
    {
        float penddingMaxX = maxX == -1000.0f || maxX < maxPos.x ? maxPos.x : maxX;
        float penddingMaxY = maxY == -1000.0f || maxY < maxPos.y ? maxPos.y : maxY;
        float penddingMinX = minX == -1000.0f || minX > minPos.x ? minPos.x : minX;
        float penddingMinY = minY == -1000.0f || minY > minPos.y ? minPos.y : minY;

        return countMapSize(penddingMaxX, penddingMaxY, penddingMinX, penddingMinY);
    }

    /// <summary>
    /// Linear scan comparing each built room's _roomName with idx.
    /// </summary>
    public bool checkIsCreatedByIdx(string idx)
    {
        for (int i = 0; i < curRooms.Count; ++i)
        {
            if (curRooms[i]._roomName.Equals(idx))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the extent before committing, so a rejected box leaves all four edges and mapSize
    /// unchanged.
    /// </summary>
    public bool countMapSize(float imaxX, float imaxY, float iminX, float iminY)
    {
        if ((float)(imaxX - iminX) > maxMapSize.x || (float)(imaxY - iminY) > maxMapSize.y)
        {
            return false;
        }

        maxX = imaxX;
        minX = iminX;
        maxY = imaxY;
        minY = iminY;

        mapSize = new UnityEngine.Vector2((float)(maxX - minX), (float)(maxY - minY));
        return true;
    }

    /// <summary>
    /// VInt2 coordinates are in thousandths of a world unit, so each edge is scaled by 1000; with
    /// maxX 12.5 a point at x 12500 is inside and 12501 is out. The bounds are inclusive.
    /// </summary>
    public bool checkPointInGameZone(VInt2 p)
    {
        if (p.x > maxX * 1000 || p.x < minX * 1000)
        {
            return false;
        }
        if (p.y > maxY * 1000 || p.y < minY * 1000)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// fill must exist already (see createMapFiller). It is padded 300 on each axis and centred on
    /// the box midpoint; bounds 0..100 on x give width 400 centred at x 50.
    /// </summary>
    public void setMapFill()
    {
        fill.size = mapSize + new Vector2(300.0f, 300.0f);
        fill.transform.localPosition = new Vector2((float)(maxX + minX) / 2f, (float)(maxY + minY) / 2f);
    }

    /// <summary>
    /// Needs curMapCfg already set for the fill colour. The position is placed at the world origin
    /// before setMapFill writes the final local position.
    /// </summary>
    public void createMapFiller()
    {
        if (null == mapRoot)
            return;
        var go = UnityEngine.GameObject.Instantiate<UnityEngine.GameObject>(ResCenter.Instance.Load<UnityEngine.GameObject>("MapEditor/mapFiller.prefab"));

        var sr = go.GetComponent<SpriteRenderer>();
        sr.color = curMapCfg.defaultFillColor;

        go.transform.parent = mapRoot.transform;
        go.transform.position = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
        fill = go.GetComponent<SpriteRenderer>();

        setMapFill();
    }

    public void addNewRoom(Room room)
    {
        curRooms.Add(room);
    }

    /// <summary>
    /// Mirrors the style into MapTopology so both stay in step.
    /// </summary>
    public void setMapStyle(string t = "base")
    {
        mapStyle = t;
        MapTopology.Instance.MapStyle = t;
    }

    public void explainMapDescrption(int id)
    {
        MapTree.Instance.createMapTree(id);
    }

    /// <summary>
    /// For each room it strips layers and attaches a culling box, anchored at the room's local
    /// origin and sized from its border; then it collects all culling vertices and reports the new
    /// map. fill must exist first, which afterCreateMap ensures by calling createMapFiller
    /// beforehand.
    /// </summary>
    public void completeCreatingRooms()
    {
        FillMesh.Instance.Clear();
        foreach (var room in curRooms)
        {
            room.deleteUnusedLayer();

            UnityEngine.Vector2 cullingOffset = UnityEngine.Vector2.zero;
            UnityEngine.Vector2 cullingSize = room._borderSize;
            if (room.cutTop)
            {
                // cutTop stretches the box 300 units upward.
                cullingSize += new UnityEngine.Vector2(0.0f, 300.0f);
            }
            if (room.cutBottom)
            {
                // cutBottom stretches the box down to world y 0. Example: a room at y 40 with
                // border (50,20) gets size (50,60) and local centre (25,30)+(0,-40) = (25,-10),
                // spanning local y -40..20.
                cullingSize += new UnityEngine.Vector2(0.0f, room.transform.position.y);
                cullingOffset -= new UnityEngine.Vector2(0.0f, room.transform.position.y);
            }

            var culling = ((UnityEngine.Component)fill).GetComponent<MapFiller>().getInsideMapCulling(cullingSize);
            culling.transform.parent = room.transform;
            culling.transform.localPosition = cullingSize / 2.0f + (room.cutBottom ? cullingOffset : UnityEngine.Vector2.zero);
            FillMesh.Instance.cullings.Add(culling);
        }
        // Runs once after every room has added its culling so the vertex set covers them all.
        FillMesh.Instance.getAllVert();

        // Reports the map id, its theme and GetMapLevel(0) through both the account analytics and
        // a ThinkingAnalytics event.
        AccountAnalysis.Instance.onEnterNewMap(curMapCfg.mapId, Cfgmap.Get(curMapCfg.mapId).theme, ((SingletonDataPool<DplPlayer>.Instance).GetMapLevel(0)));
        var dicObj = new Dictionary<string, object>();
        dicObj.Add("createdMap", curMapCfg.mapId);
        dicObj.Add("Hard", SingletonDataPool<DplPlayer>.Instance.GetMapLevel(0));
        ThinkingAnalyticsAPI.Track("Map_creating_success", dicObj, System.DateTime.Now);
    }

    public SpriteRenderer GetFiller()
    {
        return fill;
    }

    /// <summary>
    /// Asks LevelLoader for each room's leftover connector and blocks it on the level when one
    /// exists.
    /// </summary>
    public void blockUnusedConnectors()
    {
        for (int i = 0; i < curRooms.Count; ++i)
        {
            var room = curRooms[i];
            if (LevelLoader.Instance.getUnusedConnector(room) != null)
            {
                LevelLoader.Instance.blockConnectorOnLevel(room);
            }
        }
    }

    /// <summary>
    /// Weather data is cleared on every call, even when no background is loaded, because this check
    /// comes after the clear.
    /// </summary>
    public void setBackground(string bgidx)
    {
        ParticleWeatherMgr.Instance.clearWeatherData();
        if (null != curParallaxBg || bgidx.Length <= 0)
        {
            return;
        }

        var parallaxbg = ResCenter.Instance.Load<UnityEngine.GameObject>(bgidx + ".prefab");
        if (parallaxbg == null)
        {
            return;
        }
        curParallaxBg = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(parallaxbg);
        // Parenting to the camera makes the background follow the view; it is listed in
        // cameraStuff so cleanup still finds it.
        curParallaxBg.transform.parent = Camera.main.transform;
        if (Cfgmap.Get(curMapCfg.mapId).bg_anchor_point == 1)
        {
            // Parenting keeps the world position, so reading position here gives the spawned
            // prefab position, which becomes the offset from the camera; anchor mode 1 replaces
            // the y with the map's minY.
            curParallaxBg.transform.localPosition = new UnityEngine.Vector2(curParallaxBg.transform.position.x, this.minY);
        }
        else
        {
            curParallaxBg.transform.localPosition = curParallaxBg.transform.position;
        }
        
        cameraStuff.Add(curParallaxBg);
        // Weather is chosen one second later; a negative weather id in the config picks a random
        // weather instead of a fixed one.
        TimerUtil.SetTimeOut(1f, () =>
        {
            if (curMapCfg.weather >= 0)
            {
                ParticleWeatherMgr.Instance.setWeatherById(curMapCfg.weather);
            }
            else
            {
                ParticleWeatherMgr.Instance.randomWeather();
            }
        });
    }

    /// <summary>
    /// Only one default water object exists at a time. It is placed at the camera's current x and
    /// keeps the prefab's y.
    /// </summary>
    public void setDefaultWater(string defaultWaterPath)
    {
        if (null != defaultWater || defaultWaterPath.Length <= 0)
        {
            return;
        }

        defaultWater = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(ResCenter.Instance.Load<UnityEngine.GameObject>(defaultWaterPath + ".prefab"));
        if (defaultWater == null)
        {
            return;
        }
        defaultWater.transform.parent = this.mapRoot.transform;
        defaultWater.transform.position = new UnityEngine.Vector2(Camera.main.transform.position.x, defaultWater.transform.position.y);
    }

    /// <summary>
    /// Tests the cached room first, then scans from index 0; a hit updates the cache, and a miss
    /// returns null and leaves the cache as it was.
    /// </summary>
    public Room getPointRoom(VInt2 p)
    {
        if (curDetectedRoomID >= 0 && curDetectedRoomID < curRooms.Count
            && curRooms[curDetectedRoomID].checkPoint(p))
        {
            return curRooms[curDetectedRoomID];
        }

        for (int i = 0; i < curRooms.Count; ++i)
        {
            if (curRooms[i].checkPoint(p))
            {
                curDetectedRoomID = i;
                return curRooms[i];
            }
        }

        return null;
    }

    public Room getPointRoom(int x, int y)
    {
        if (curDetectedRoomID >= 0 && curDetectedRoomID < curRooms.Count
            && curRooms[curDetectedRoomID].checkPoint(x, y))
        {
            return curRooms[curDetectedRoomID];
        }

        for (int i = 0; i < curRooms.Count; ++i)
        {
            // The cached room was already tested above, so the scan skips it.
            if (i != curDetectedRoomID && curRooms[i].checkPoint(x, y))
            {
                curDetectedRoomID = i;
                return curRooms[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every matching room as a bit mask, where room i sets bit i; rooms 0 and 2 matching
    /// gives ids 5. ids is 0 when nothing matches.
    /// </summary>
    public bool hasHorRooms(VInt2 pos, out int ids)
    {
        int roomIds = 0;
        for (int i = 0; i < curRooms.Count; ++i)
        {
            if (curRooms[i].checkHorPoint(pos.x, pos.y))
            {
                roomIds = roomIds | 1 << i;
            }
        }

        ids = roomIds;
        return roomIds > 0;
    }

    public bool hasVerRooms(VInt2 pos, out int ids)
    {
        int roomIds = 0;
        for (int i = 0; i < curRooms.Count; ++i)
        {
            if (curRooms[i].checkVerPoint(pos.x, pos.y))
            {
                roomIds = roomIds | 1 << i;
            }
        }

        ids = roomIds;
        return roomIds > 0;
    }

    public bool hasBottomRooms(VInt2 pos, out int ids)
    {
        int roomIds = 0;
        for (int i = 0; i < curRooms.Count; ++i)
        {
            // Beyond checkVerPoint, the room's _intPosition.y must lie below pos.y, so only rooms
            // underneath the probe point count.
            if (curRooms[i].checkVerPoint(pos.x, pos.y) && pos.y > curRooms[i]._intPosition.y)
            {
                roomIds = roomIds | 1 << i;
            }
        }

        ids = roomIds;
        return roomIds > 0;
    }

    /// <summary>
    /// Returns null instead of throwing when the index is -1, out of range, or the slot holds a
    /// destroyed room.
    /// </summary>
    public Room getCameraRoom()
    {
        if (curCameraRoomIdx >= 0 && curCameraRoomIdx < curRooms.Count
            && curRooms[curCameraRoomIdx] != null)
        {
            return curRooms[curCameraRoomIdx];
        }
        return null;
    }

    public Room getRoleRoom()
    {
        if (curRoleRoomIdx >= 0 && curRoleRoomIdx < curRooms.Count
            && curRooms[curRoleRoomIdx] != null)
        {
            return curRooms[curRoleRoomIdx];
        }

        return null;
    }

    /// <summary>
    /// Goes through getPointRoom, so it also updates the cached room index.
    /// </summary>
    public bool isOutRange(VInt2 pos)
    {
        return getPointRoom(pos) == null;
    }

    /// <summary>
    /// Called with the player's position. The first room containing it becomes the role room and
    /// the state returns to InLevel; outside all rooms it runs the fall sequence from InLevel to
    /// OutRange to Fall.
    /// </summary>
    public void savePlayerPos(VInt2 pos)
    {
        playerPosTemp = pos;
        for (short i = 0; i < curRooms.Count; ++i)
        {
            if (curRooms[i].checkPoint(playerPosTemp.x, playerPosTemp.y))
            {
                curRoleRoomIdx = i;
                if (!Singleton<Scene.LogicScene>.Instance.self.IsLanding()
                    && curRooms[i].onAir(pos) && (!hasBottomRooms(new VInt2(pos.x, curRooms[i]._intPosition.y), out var bottomIds)))
                {
                    CameraMgr.Instance.lockCameraBottomEdge();
                }
                else if (fallSteps != LdtkMap.FallStep.FallInjured)
                {
                    CameraMgr.Instance.resetCameraTarget();
                    CameraMgr.Instance.resetCameraBoundries();
                }
                fallSteps = LdtkMap.FallStep.InLevel;
                return;
            }
        }
        // Only the first call after leaving the rooms records the time, so fallOutTime marks when
        // the player left.
        if (fallSteps == LdtkMap.FallStep.InLevel)
        {
            fallOutTime = System.DateTime.Now;
            fallSteps = LdtkMap.FallStep.OutRange;
            //离开可行区域
            if (!hasBottomRooms(pos, out var ids))//掉出底端
            {
                //固定摄像机下方边缘
                CameraMgr.Instance.lockCameraBottomEdge();

                //固定摄像机目标
                CameraMgr.Instance.cleanTargets();
            }
        }
        else if (fallSteps == LdtkMap.FallStep.OutRange)
        {
            // Once OutRange has lasted longer than FALL_TIME milliseconds and there is still no
            // room below, the fall is triggered. After that the state is Fall, and neither branch
            // acts until the player is inside a room again.
            var ts = (System.DateTime.Now - fallOutTime);
            if (ts.TotalMilliseconds > LdtkMap.Tools.FALL_TIME)
            {
                if (!hasBottomRooms(pos, out var ids))
                {
                    Singleton<Scene.LogicScene>.Instance.self.FallOut();
                    fallSteps = LdtkMap.FallStep.Fall;
                }
            }
        }
    }

    /// <summary>
    /// Stores the last known position only when the role room says the player can stand there; the
    /// value goes into savedPos in memory.
    /// </summary>
    public void saveLastStandPos()
    {
        if (curRoleRoomIdx >= 0 && curRoleRoomIdx < curRooms.Count
            && curRooms[curRoleRoomIdx].canStandPos(playerPosTemp))
        {
            lastPlayerStandPos = playerPosTemp;
            saveStandingPos(lastPlayerStandPos);
        }
    }

    /// <summary>
    /// Cancels any earlier timer first so only one save timer is tracked, and keeps the id so
    /// removePosSavingTimer can stop it.
    /// </summary>
    public void setPosSavingTimer()
    {
        removePosSavingTimer();
        posSavingTimerID = TimerUtil.SetTimeOut(1, () =>
        {
            saveLastStandPos();
        }, -1, null);
    }

    public void removePosSavingTimer()
    {
        if (posSavingTimerID != -1)
        {
            TimerUtil.RemoveTimeOut(posSavingTimerID);
        }
        posSavingTimerID = -1;
    }

    /// <summary>
    /// Axis-aligned moves (dir.x or dir.y is zero) go through a single rayHit; other directions go
    /// to MapDetector.orderedRayHit. On an axis miss, prePos is the target newpos.
    /// </summary>
    public bool orderedRayHit(
            VInt2 pos,
            VInt2 newpos,
            VInt2 dir,
            VInt2 rect,
            Boolean platformFliter,
            out VInt2 prePos)

    {
        if (dir.x * dir.y == 0)//直线点检测
        {
            prePos = newpos;
            if (dir.y < 0)//纠正发射方向为轴方向时的误差,在引擎里,此刻应当将y纠正,发射线放在下方,并取x为射出去那侧,  y轴方向需要统一检测,应当将发射线射出去那一侧发射
            {
                // Downward rays first shift the origin with amendPosition using the same rect on
                // both sides, then align the target's x with the shifted origin so the ray stays
                // vertical.
                pos = Singleton<MapDetector>.Instance.amendPosition(pos, rect, rect);
                newpos.x = pos.x;
            }
            LdtkMap.HitInfo hiti;
            if (Singleton<MapDetector>.Instance.rayHit(pos, newpos, dir, rect, platformFliter, out hiti))
            {
                prePos = hiti.position;
                return true;
            }
            return false;
        }
        else
        {
            return Singleton<MapDetector>.Instance.orderedRayHit(pos, newpos, dir, rect, platformFliter, out prePos);
        }
    }

    public VInt2 amendPosition(VInt2 oldPos, VInt2 oldRect, VInt2 newRect)
    {
        return Singleton<MapDetector>.Instance.amendPosition(oldPos, oldRect, newRect);
    }

    /// <summary>
    /// idx must be a valid index. The bool cast uses Unity object truthiness, so a destroyed room
    /// yields an empty list.
    /// </summary>
    public List<LdtkMap.EntityInfo> getEntitiesByRoomId(int idx)
    {
        if ((bool)curRooms[idx])
        {
            return curRooms[idx].getEntities();
        }
        return new List<LdtkMap.EntityInfo>();
    }

    /// <summary>
    /// Returns a new list on each call, in lstEntities order; it is empty if nothing matches.
    /// </summary>
    public List<LdtkMap.EntityInfo> getEntitiesByType(LdtkMap.PointType ptype)
    {
        List<LdtkMap.EntityInfo> list = new List<LdtkMap.EntityInfo>();
        foreach (var e in lstEntities)
        {
            if (e.pointType == ptype)
            {
                list.Add(e);
            }
        }
        return list;
    }

    public List<LdtkMap.Grid> detectingArea(VInt2 pos, VInt2 rect)
    {
        return Singleton<MapDetector>.Instance.detectingArea(pos, rect);
    }

    public LdtkMap.Grid detectingArea(VInt2 pos, VInt2 rect, LdtkMap.GroundType type)
    {
        return Singleton<MapDetector>.Instance.detectingArea(pos, rect, type);
    }

    public bool isOnlyType(VInt2 pos, VInt2 rect, GroundType type)
    {
        return Singleton<MapDetector>.Instance.oneTypeDetectingArea(pos, rect, type);
    }

    public bool isBlock(VInt2 pos, VInt2 rect)
    {
        return Singleton<MapDetector>.Instance.isBlock(pos, rect);
    }
    public bool isWater(VInt2 pos, VInt2 rect, out VInt2 waterSurfacePos)
    {
        return Singleton<MapDetector>.Instance.isWater(pos, rect, out waterSurfacePos);
    }

    /// <summary>
    /// Same as orderedRayHit with a zero-sized rect and a direction taken from the two points. When
    /// pos equals newpos the direction is zero and the axis branch handles it.
    /// </summary>
    public bool straightRayhit(VInt2 pos, VInt2 newpos, Boolean platformFilter, out VInt2 prePos)
    {
        VInt2 dir = newpos - pos;
        if (dir.x * dir.y == 0)//直线点检测
        {
            prePos = newpos;
            if (dir.y < 0)//纠正发射方向为轴方向时的误差,在引擎里,此刻应当将y纠正,发射线放在下方,并取x为射出去那侧,  所有轴方向需要统一检测,应当将发射线射出去那一侧发射
            {
                pos = Singleton<MapDetector>.Instance.amendPosition(pos, VInt2.zero, VInt2.zero);
                newpos.x = pos.x;
            }
            LdtkMap.HitInfo hiti;
            if (Singleton<MapDetector>.Instance.rayHit(pos, newpos, newpos - pos, VInt2.zero, platformFilter, out hiti))
            {
                prePos = hiti.position;
                return true;
            }
            return false;
        }
        else
        {
            return Singleton<MapDetector>.Instance.straightRayhit(pos, newpos, platformFilter, out prePos);
        }
    }

    /// <summary>
    /// A null start node means the whole tree from its head; each node builds its own room object
    /// in preorder.
    /// </summary>
    public void startCreatingRoom(MapTreeNode hd)
    {
        boolCallBackWithMapTreeNode callBack = (nd) => { return nd.createSelfRoomMono(); };
        if (hd == null)
        {
            hd = MapTree.Instance.Head;
        }

        MapTree.Instance.preorder(hd, callBack);
    }


    /// <summary>
    /// curMapCfg must already exist. If no level config is found, it logs and returns null and the
    /// tree is left untouched. Saved routes are looked up by the outer mapId, not the level id, so
    /// a revisited map rebuilds its tree from the saved preorder and inorder strings.
    /// </summary>
    internal Cfgmap_level getCurMapCfg(int mapID)
    {
        maxMapSize = UnityEngine.Vector2.one * 10000;

        Cfgmap_level cfg = Cfgmap_level.Get(mapID);
        if (cfg == null)
        {
            Debug.LogError($"地图level配置未找到:{mapID}");
            return null;
        }
        curMapCfg.treeId = cfg.id;
        curMapCfg.desc = cfg.script;
        if (createdMap != null && createdMap.ContainsKey($"{curMapCfg.mapId}"))
        {
            string pre, ins;
            getSavedMapRouteInfo(createdMap[$"{curMapCfg.mapId}"], out pre, out ins);
            MapTree.Instance.Head = MapTree.Instance.buildTreeByData(pre, ins);
        }
        else
        {
            explainMapDescrption(cfg.id);
        }

        return cfg;
    }

    public void getMapRouteInfo(out string pre, out string ins)
    {
        pre = MapTree.Instance.getMapTreeStringPreorder();
        ins = MapTree.Instance.getMapTreeStringInorder();
    }

    /// <summary>
    /// On the home map, every other map's route is dropped unless home is already the only entry.
    /// For any map, an existing route is kept and never overwritten. Example: {"5","7"} on entering
    /// home is cleared and then the home route is added.
    /// </summary>
    public void saveCurMapRoute()
    {
        if (curMapCfg.mapId == Cfgglobal.HOME_MAP_ID)
        {
            if (createdMap.Count == 1 && createdMap.ContainsKey($"{curMapCfg.mapId}"))
            {
                return;
            }

            createdMap.Clear();
        }
        if (!createdMap.ContainsKey($"{curMapCfg.mapId}"))
        {
            string pre, ins;
            getMapRouteInfo(out pre, out ins);

            createdMap.Add($"{curMapCfg.mapId}", pre + "!!!" + ins);
        }
    }

    /// <summary>
    /// Both outputs stay null unless the text splits into exactly two parts on "!!!".
    /// </summary>
    public void getSavedMapRouteInfo(string savestr, out string pre, out string ins)
    {
        pre = null;
        ins = null;
        var data = savestr.Split("!!!");
        if (data.Length == 2)
        {
            pre = data[0];
            ins = data[1];
        }
    }

    public void getSavedMapNodeRouteInfo(SimpleMapTreeNode savedData, out MapTreeNode mapnode)
    {
        mapnode = MapTree.Instance.getSavedTreeCopy(savedData);
    }

    public void saveCreatedMap()
    {
        GameSaveMgr.Instance.setSavedObj("CREATED_MAP", getMapRouteSerializeProto(), false);
    }

    /// <summary>
    /// Unlike loadStadingPos, this re-reads the save on every call, replacing whatever is in
    /// memory.
    /// </summary>
    public void loadCreatedMap()
    {
        if (createdMap == null)
        {
            createdMap = new Dictionary<string, string>();
        }
        createdMap.Clear();

        byte[] obj;
        GameSaveMgr.Instance.getSavedObj("CREATED_MAP", out obj);
        if (obj == null || obj.Length == 0)
        {
            createdMap = new Dictionary<string, string>();
        }
        else
        {
            setMapRouteDeserializeProto(obj);
        }
    }

    public void cleanCreatedMap(bool save = true)
    {
        createdMap = new Dictionary<string, string>();
        GameSaveMgr.Instance.setSavedObj("CREATED_MAP", getMapRouteSerializeProto(), save);
    }

    public void saveStandingPos(VInt2 pos)
    {
        if (savedPos == null)
        {
            savedPos = new Dictionary<string, VInt2>();
        }
        if (savedPos.ContainsKey(curMapCfg.treeId.ToString()))
        {
            savedPos[curMapCfg.treeId.ToString()] = pos;
        }
        else
        {
            savedPos.Add($"{curMapCfg.treeId}", pos);
        }
    }

    /// <summary>
    /// Reads the save only while savedPos is null; later calls keep the in-memory positions.
    /// </summary>
    public void loadStadingPos()
    {
        if (savedPos != null)
            return;

        byte[] obj;
        GameSaveMgr.Instance.getSavedObj("STANDING_POS", out obj);
        if (obj == null || obj.Length == 0)
        {
            savedPos = new Dictionary<string, VInt2>();
        }
        else
        {
            setLastStandingPosDeserializeProto(obj);
        }
    }

    public void cleanStadingPos()
    {
        savedPos = new Dictionary<string, VInt2>();
        GameSaveMgr.Instance.setSavedObj("STANDING_POS", getLastStandingPosSerializeProto(), true);
    }

    /// <summary>
    /// savedPos must already be loaded; pos is zero when the tree id has no entry.
    /// </summary>
    public bool tryGetSavedStandingPos(out VInt2 pos)
    {
        pos = VInt2.zero;
        if (savedPos.TryGetValue(curMapCfg.treeId.ToString(), out pos))
        {
            return true;
        }
        return false;
    }

    internal void createMap(Cfgmap cfgmap, VoidCallback onComplete)
    {
        int[] levels = cfgmap.map_level;
        // Random.Range(0,1000) gives 0..999, reduced modulo the level count; with 3 levels a roll
        // of 500 selects index 2.
        int mapID = levels[UnityEngine.Random.Range(0, 1000) % (levels.Length)];
        isEnteringNextMap = curMapCfg != null;
        curMapCfg = new mapInfoCfg();
        curMapCfg.mapId = cfgmap.id;
        setMapStyle(cfgmap.style);
        curMapCfg.logic = 2;
        // Config colour components are 0..255 and are scaled to Unity's 0..1 range; camerasize is
        // divided by 1000.
        curMapCfg.defaultFillColor = new Color((float)cfgmap.fillcolor[0] / 255, (float)cfgmap.fillcolor[1] / 255, (float)cfgmap.fillcolor[2] / 255);
        curMapCfg.cameraSize = (float)cfgmap.camerasize / 1000;
        curMapCfg.shaderParams = cfgmap.shaderparams;
        curMapCfg.defaultOffset = new Vector2(cfgmap.decaultoffset[0], cfgmap.decaultoffset[1]);
        curMapCfg.bgidx = cfgmap.bgidx;
        curMapCfg.mtype = cfgmap.style;
        curMapCfg.weather = cfgmap.weather;

        if (cfgmap.shadow_desc != null && cfgmap.shadow_desc.Length > 0 && cfgmap.shadow_desc.Contains(':'))
        {
            string[] shadowDesc = cfgmap.shadow_desc.Split(':');
            if (shadowDesc.Length == 2)
            {
                // "1:0" gives needShadow true and needSelfShadow false; a part that is not numeric
                // makes int.Parse throw.
                needShadow = int.Parse(shadowDesc[0]) > 0;
                needSelfShadow = int.Parse(shadowDesc[1]) > 0;
            }
        }

        createMap(mapID, onComplete);
    }

    /// <summary>
    /// The order matters: createdMap must be loaded before getCurMapCfg looks up a saved route, and
    /// the rooms must exist before afterCreateMap works on them.
    /// </summary>
    internal void createMap(int mapID, VoidCallback onComplete)
    {
        if (null == mapRoot)
            return;

        loadCreatedMap();
        loadStadingPos();

        mainDir = "Maps/Resources/";
        Cfgmap_level cfgmap = getCurMapCfg(mapID);

        NormalMapCreator.Instance.createNormalMapMtrByStyle(curMapCfg.mtype);
        startCreatingRoom(null);

        afterCreateMap(cfgmap, onComplete);
    }

    /// <summary>
    /// Blocking connectors and creating the filler must come before completeCreatingRooms, which
    /// needs fill for the cullings. The flag and timer are set before onComplete runs, and parallax
    /// and water splash are set up after it returns.
    /// </summary>
    internal void afterCreateMap(Cfgmap_level cfgmap_Level, VoidCallback onComplete)
    {
        blockUnusedConnectors();
        createMapFiller();

        completeCreatingRooms();
        addCamareDetector();
        setBackground(curMapCfg.bgidx);

        isWholeMapExist = true;

        setPosSavingTimer();
        onComplete();

        ParallaxBGMgr.Instance.initParallaxBgPos();
        WaterEffectMgr.Instance.createWaterSplash();
    }

    /// <summary>
    /// Follows createMap with the same config mapping, but skips weather, shadows, loading saved
    /// routes, the filler and the background. getCurMapCfg still reuses a route if createdMap was
    /// filled earlier.
    /// </summary>
    public void createMapTest(int mapID, VoidCallback onComplete)
    {
        if (null == mapRoot)
            return;

        mainDir = "Maps/Resources/";

        Cfgmap cfg = Cfgmap.Get(mapID);
        int[] levels = cfg.map_level;
        int c_mapID = levels[UnityEngine.Random.Range(0, 1000) % (levels.Length)];
        curMapCfg = new mapInfoCfg();
        curMapCfg.mapId = cfg.id;
        setMapStyle(cfg.style);
        curMapCfg.logic = 2;
        curMapCfg.defaultFillColor = new Color((float)cfg.fillcolor[0] / 255, (float)cfg.fillcolor[1] / 255, (float)cfg.fillcolor[2] / 255);
        curMapCfg.cameraSize = (float)cfg.camerasize / 1000;
        curMapCfg.shaderParams = cfg.shaderparams;
        curMapCfg.defaultOffset = new Vector2(cfg.decaultoffset[0], cfg.decaultoffset[1]);
        curMapCfg.bgidx = cfg.bgidx;
        curMapCfg.mtype = cfg.style;

        getCurMapCfg(c_mapID);
        startCreatingRoom(null);
        blockUnusedConnectors();
        onComplete();
    }

    public void setShadowByTreeNode(MapTreeNode nd, bool enabled)
    {
        if (nd != null && nd.RoomMono != null)
        {
            nd.RoomMono.roomActivted(enabled);
        }
    }

    /// <summary>
    /// Deactivates every room, then reactivates the camera room and its parent and two children in
    /// the map tree. The room's _baseTreeNode must be non-null.
    /// </summary>
    public void roomDetect(int curCameraRoom)
    {
        if (curCameraRoom >= curRooms.Count || curRooms[curCameraRoom] == null)
        {
            return;
        }
        var crm = curRooms[curCameraRoom].GetComponent<Room>();

        for (int i = 0; i < curRooms.Count; ++i)
        {
            curRooms[i].roomActivted(false);
        }

        setShadowByTreeNode(crm._baseTreeNode, true);
        setShadowByTreeNode(crm._baseTreeNode.Parent, true);
        setShadowByTreeNode(crm._baseTreeNode.LChild, true);
        setShadowByTreeNode(crm._baseTreeNode.RChild, true);
    }

    /// <summary>
    /// Camera world position is scaled by 1000 to match VInt2 room coordinates. r._roomIdx is used
    /// as an index into curRooms, so it must equal the room's position in that list. The horizontal
    /// bounds are recomputed on each call that is not skipped for a cinema.
    /// </summary>
    public void checkCameraPosition()
    {
        if (Singleton<CameraMgr>.Instance.isPlayingCinema)
        {
            return;
        }

        int x = (int)(Camera.main.transform.position.x * 1000);
        int y = (int)(Camera.main.transform.position.y * 1000);

        Room r = getPointRoom(x, y);
        if (r != null)
        {
            if (curCameraRoomIdx == -1 || r._roomIdx != curCameraRoomIdx)
            {
                curCameraRoomIdx = r._roomIdx;
                roomDetect(curCameraRoomIdx);

                r.onEnterRoom();
            }
        }

        setCameraHorBoundries(false);
    }

    /// <summary>
    /// Stops any pending boundary timer, applies the whole map box, snaps the camera, then narrows
    /// the horizontal bounds around the player's room.
    /// </summary>
    public void setCameraAfterCreated()
    {
        CameraMgr.Instance.stopBoundarySetTimer();
        CameraMgr.Instance.setCameraBoundingShape(maxX, maxY, minX, minY);
        CameraMgr.Instance.setCameraToTargetImmediatly();//this can help camera post to the first point of TrackTarget

        setCameraHorBoundries(true);
    }

    /// <summary>
    /// Edges are read as x top, y bottom, z left, w right. It returns (left neighbour, right
    /// neighbour), with -1 where none is found. A room is a neighbour when it overlaps vertically
    /// and its facing edge is within 0.1; this room at 10..30 takes a room ending at 10.05 as its
    /// left neighbour.
    /// </summary>
    public VInt2 getNeighbRoom(int roomIdx)
    {
        VInt2 ids = new VInt2(-1, -1);
        if (roomIdx < 0 || roomIdx >= curRooms.Count)
        {
            return ids;
        }

        var thisEdges = curRooms[roomIdx].edge;

        bool checkWidth(float a, float b)
        {
            return Tools.getAbs(a - b) <= 0.1;
        }

        bool checkHeight(float yt, float by, float ycy, float ybyy)
        {
            return !(by >= ycy || ybyy >= yt);
        }

        for (int i = 0; i < curRooms.Count; ++i)
        {
            if (i != roomIdx)
            {
                var e = curRooms[i].edge;

                // Because of the else-if, a room matched as the left neighbour is not also tested
                // as the right one; a later match replaces an earlier one until both sides are
                // found.
                if (checkHeight(thisEdges.x, thisEdges.y, e.x, e.y))
                {
                    if (checkWidth(e.w, thisEdges.z))
                    {
                        ids.x = i;
                    }
                    else if (checkWidth(e.z, thisEdges.w))
                    {
                        ids.y = i;
                    }
                    if (ids.x != -1 && ids.y != -1)
                        return ids;
                }
            }
        }

        return ids;
    }

    /// <summary>
    /// Recomputes the role room when none is valid or resetPos is set. If no room contains the
    /// player, it keeps the previous index, or 0 if that was -1. Example: rooms 0..10, 10..20 and
    /// 20..30 of equal height with the player in the middle one give bounds 0 and 30.
    /// </summary>
    public void setCameraHorBoundries(bool resetPos = false)
    {
        if (curRooms == null || curRooms.Count <= 0)
        {
            return;
        }

        if (getRoleRoom() == null || resetPos)
        {
            var role = Singleton<LogicScene>.Instance.self;
            if (role == null)
            {
                return;
            }

            var p = role.pos;
            curRoleRoomIdx = (short)(curRoleRoomIdx == -1 ? 0 : curRoleRoomIdx);
            for (int i = 0; i < curRooms.Count; ++i)
            {
                if (p.x > curRooms[i].edge.z && p.x < curRooms[i].edge.w
                    && p.y > curRooms[i].edge.y && p.y < curRooms[i].edge.x)
                {
                    curRoleRoomIdx = (short)i;
                    break;
                }
            }
        }

        var idx = curRoleRoomIdx;

        var edgeNeighb = getNeighbRoom(idx);
        int leftIdx = edgeNeighb.x != -1 ? edgeNeighb.x : idx;
        int rightIdx = edgeNeighb.y != -1 ? edgeNeighb.y : idx;

        CameraMgr.Instance.setCameraBoundingOndDir(curRooms[leftIdx].edge.z, 2);//left
        CameraMgr.Instance.setCameraBoundingOndDir(curRooms[rightIdx].edge.w, 3);//right
    }

    /// <summary>
    /// Same as setCameraHorBoundries but for a given position, falling back to room 0 when no room
    /// contains it.
    /// </summary>
    public void setCameraHorBoundriesByPos(VInt2 pos)
    {
        short idx = 0;
        for (int i = 0; i < curRooms.Count; ++i)
        {
            if (pos.x > curRooms[i].edge.z && pos.x < curRooms[i].edge.w
                && pos.y > curRooms[i].edge.y && pos.y < curRooms[i].edge.x)
            {
                idx = (short)i;
                break;
            }
        }

        var edgeNeighb = getNeighbRoom(idx);
        int leftIdx = edgeNeighb.x != -1 ? edgeNeighb.x : idx;
        int rightIdx = edgeNeighb.y != -1 ? edgeNeighb.y : idx;

        CameraMgr.Instance.setCameraBoundingOndDir(curRooms[leftIdx].edge.z, 2);//left
        CameraMgr.Instance.setCameraBoundingOndDir(curRooms[rightIdx].edge.w, 3);//right
    }

    /// <summary>
    /// Returns (left bound, right bound) by the same rule without applying it to the camera.
    /// </summary>
    public UnityEngine.Vector2 getCameraHorBoundriesByPos(VInt2 pos)
    {
        short idx = 0;
        for (int i = 0; i < curRooms.Count; ++i)
        {
            if (pos.x > curRooms[i].edge.z && pos.x < curRooms[i].edge.w
                && pos.y > curRooms[i].edge.y && pos.y < curRooms[i].edge.x)
            {
                idx = (short)i;
                break;
            }
        }

        var edgeNeighb = getNeighbRoom(idx);
        int leftIdx = edgeNeighb.x != -1 ? edgeNeighb.x : idx;
        int rightIdx = edgeNeighb.y != -1 ? edgeNeighb.y : idx;

        return new UnityEngine.Vector2(curRooms[leftIdx].edge.z, curRooms[rightIdx].edge.w);
    }

    /// <summary>
    /// Adds RoomMgrMono to mapRoot only if it is not there yet, so repeated map builds do not stack
    /// components.
    /// </summary>
    public void addCamareDetector()
    {
        if (!mapRoot.TryGetComponent<RoomMgrMono>(out var mgr))
        {
            mgr = mapRoot.AddComponent<RoomMgrMono>();
        }
    }

    /// <summary>
    /// createdMap must be non-null; the injured flag is saved together with the routes.
    /// </summary>
    public byte[] getMapRouteSerializeProto()
    {
        savingMapInfo mapInfo = new savingMapInfo();
        mapInfo.CreatedMap.Clear();
        foreach (var item in createdMap.Keys)
        {
            mapInfo.CreatedMap.Add(item, createdMap[item]);
        }

        mapInfo.IsPlayerInjured = isPlayerInjured;

        return mapInfo.ToByteArray();
    }

    public void setMapRouteDeserializeProto(byte[] data)
    {
        savingMapInfo mapInfo = savingMapInfo.Parser.ParseFrom(data);

        if (createdMap == null)
            createdMap = new Dictionary<string, string>();

        createdMap.Clear();
        foreach (string item in mapInfo.CreatedMap.Keys)
        {
            createdMap.Add(item, mapInfo.CreatedMap[item]);
        }

        if (!isEnteringNextMap)
        {
            isPlayerInjured = mapInfo.IsPlayerInjured;
        }
    }

    /// <summary>
    /// savedPos must be non-null; each VInt2 is converted to its protobuf form.
    /// </summary>
    public byte[] getLastStandingPosSerializeProto()
    {
        savingLastPos posInfo = new savingLastPos();
        posInfo.SavedPos.Clear();
        foreach (var item in savedPos.Keys)
        {
            posInfo.SavedPos.Add(item, Singleton<BaseProtoSave>.Instance.transToProtoVint2(savedPos[item]));
        }

        return posInfo.ToByteArray();
    }

    public void setLastStandingPosDeserializeProto(byte[] data)
    {
        savingLastPos mapInfo = savingLastPos.Parser.ParseFrom(data);

        if (savedPos == null)
            savedPos = new Dictionary<string, VInt2>();

        savedPos.Clear();
        foreach (string item in mapInfo.SavedPos.Keys)
        {
            savedPos.Add(item, new VInt2(mapInfo.SavedPos[item].X, mapInfo.SavedPos[item].Y));
        }
    }

    /// <summary>
    /// Returns r != null, and r falls back to curRooms[0] when the player is outside every room, so
    /// the result reports whether a room is available. When the flag argument is true, the player
    /// is moved to the saved position if that lies inside a room; if no position is saved, to the
    /// first Anchor entity from Scene.MapManager; if the saved position is outside every room, the
    /// player is not moved.
    /// </summary>
    public bool checkPlayerPosSafety(bool needFix)
    {
        if (curRooms.Count == 0 || curRooms == null)
        {
            return false;
        }
        var r = getPointRoom(Singleton<Scene.LogicScene>.Instance.self.pos);
        if (r == null)
        {
            r = curRooms[0];
            if (needFix)
            {
                if (savedPos.ContainsKey(curMapCfg.treeId.ToString()))
                {
                    var lastPos = savedPos[curMapCfg.treeId.ToString()];
                    if (getPointRoom(lastPos) != null)
                        (Scene.LogicScene.Instance.self).ResetByLoading(lastPos);
                }
                else
                {
                    var newPos = Scene.MapManager.Instance.getEntitiesByType(LdtkMap.PointType.Anchor)[0].worldPos;
                    (Scene.LogicScene.Instance.self).ResetByLoading(new VInt2((UnityEngine.Vector2)newPos));
                }
            }
        }
        return r != null;
    }
}
