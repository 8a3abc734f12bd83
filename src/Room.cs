/*
 * Builds and queries one level room loaded from LDtk. init sets materials, sorting layers and a
 * room-sized trigger, and it parses the connector entities. After the transform is placed,
 * onCreatingFinish records the room's integer origin and edges, collects spawn points and gives
 * each collider cell a world position. Positions are mostly integers in thousandths of a world
 * unit, so one grid cell spans 1000, and the ground data is a flat byte array stored top row
 * first. Queries map world or local positions to that array and may pass the lookup to a
 * neighbouring room found through MapMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using LDtkUnity;
using LdtkMap;
using UnityEngine.Tilemaps;
using UnityEngine.U2D;
using System.IO;
using Grid = LdtkMap.Grid;

public class Room : MonoBehaviour
{
    /// <summary>
    /// Entities found by findEntities for this room only; the same entries are also added to
    /// MapMgr's global list.
    /// </summary>
    public List<EntityInfo> entList = new List<EntityInfo>();
    public string _roomName;
    public MapTreeNode _baseTreeNode;
    public MapTreeNodeData _baseData;
    public int _roomIdx;
    public string _roomType;
    public LDtkFields _levelStatus;
    public Dictionary<string, string> _PathDic;
    /// <summary>
    /// Connector lists keyed by the direction letters parsed in splitConnectorDirString, for
    /// example "n" or "e".
    /// </summary>
    public Dictionary<string, List<sideConnector>> _dirConnectors;
    public Vector2 _borderSize;
    /// <summary>
    /// Room size in thousandths of a unit, floored. For example, a 20 x 15.5 room gives (20000,
    /// 15500).
    /// </summary>
    public VInt2 _intBorderSize;
    /// <summary>
    /// Room size in whole cells, floored. The same 20 x 15.5 room gives (20, 15).
    /// </summary>
    VInt2 _borderSizeInt;
    /// <summary>
    /// Total cell count, width times height in whole cells. getCoordid uses it to flip rows so that
    /// y counts up from the bottom.
    /// </summary>
    int _borderSizeXMultipY;
    /// <summary>
    /// World position of the room's bottom-left corner in thousandths. It is only valid after
    /// onCreatingFinish.
    /// </summary>
    public VInt2 _intPosition;
    public List<Grid> collideGrids = new List<Grid>();
    /// <summary>
    /// One byte per cell, row-major, top row first. Tools.getGroundInfo unpacks each byte into the
    /// ground type and the ladder value.
    /// </summary>
    public byte[] _groundIntGrids;
    public string[] entTileList;
    public bool cutTop = true;
    public bool cutBottom = true;
    public bool cutLeft = true;
    public bool cutRight = true;
    /// <summary>
    /// Scratch grid that the grid-info lookups fill and return.
    /// </summary>
    public Grid curDetectGrid;
    public bool isActed = false;
    /// <summary>
    /// Shared result buffer for getOrthCrossingIntGrid and getInViewShadowCorner. Each call clears
    /// it, so callers must copy a result they want to keep before calling either method again.
    /// </summary>
    private List<VInt2> lstVI2s=new List<VInt2>();
    public List<GameObject> shadows = new List<GameObject>();
    public VInt2[] shadowCorners;
    /// <summary>
    /// Room bounds in world thousandths: x is top (exclusive), y is bottom, z is left and w is
    /// right (exclusive).
    /// </summary>
    public Vector4 edge = Vector4.zero;
    public bool hasWater = false;
    public bool hasAbyss = false;
    
    public void init()
    {
        // _PathDic must already be assigned before init runs, because the child loop below calls
        // ContainsKey on it.
        _dirConnectors = new Dictionary<string, List<sideConnector>>();
        _levelStatus = this.gameObject.GetComponent<LDtkFields>();
        _roomType =_levelStatus.GetValueAsString("RoomType");
        _borderSize = this.gameObject.GetComponent<LDtkComponentLevel>().BorderRect.size;
        // Scaling by 1000 before flooring keeps fractional sizes. A width of 20.5 becomes 20500
        // here but 20 in _borderSizeInt.
        _intBorderSize = (_borderSize * 1000).floorVector2();
        _borderSizeInt = _borderSize.floorVector2();
        _borderSizeXMultipY = _borderSizeInt.x * _borderSizeInt.y;
        exchangeDefaultMaterial();
        addTriggerToLevel();

        foreach (Transform t in transform)
        {
            // Children named with Behind_Wall get a fill shader later instead of a normal-mapped
            // material.
            bool skipEmptyCollider = t.name.Contains("Behind_Wall");
            if (t.name.Contains("Connectors"))//找到链接点
            {
                setConnectors(t);
            }


            //替换渲染器
            if (t.name.Contains("BehindLit"))
            {
                foreach (var item in t.GetComponentsInChildren<TilemapRenderer>())
                {
                    item.sortingLayerID = SortingLayer.NameToID("background_lit");
                }
            } else if (t.name.Contains("Behind"))
            {
                foreach (var item in t.GetComponentsInChildren<TilemapRenderer>())
                {
                    item.sortingLayerID = SortingLayer.NameToID("background");
                }
            }


            if (t.name.Contains("FrontLit"))
            {
                foreach (var item in t.GetComponentsInChildren<TilemapRenderer>())
                {
                    item.sortingLayerID = SortingLayer.NameToID("foreground_lit");
                }
            } else if (t.name.Contains("Front"))
            {
                foreach (var item in t.GetComponentsInChildren<TilemapRenderer>())
                {
                    item.sortingLayerID = SortingLayer.NameToID("foreground");
                }
            }

            // An exact name match, so "Behind_Wall" and similar names do not land on the wall
            // layer.
            if (t.name.Equals("Wall"))
            {
                foreach (var item in t.GetComponentsInChildren<TilemapRenderer>())
                {
                    item.sortingLayerID = SortingLayer.NameToID("wall");
                }
            }

            if (_PathDic.ContainsKey(t.name))
            {
                if (Application.isPlaying)
                {
                    // The material key is the file name up to its first dot plus "_n". For
                    // example, "Tiles/cave.png" gives "cave_n".
                    var mtrName = Path.GetFileName(_PathDic[t.name]).Split('.')[0] + "_n";
                    if (t.name.Contains("Behind"))//更换材质
                    {
                        // Behind_Wall children get a new instance of the normal fill shader. Other
                        // Behind layers get the normal-map material that NormalMapCreator returns
                        // for the key. Either way the normal map texture is still looked up by the
                        // same key.
                        Material matr = skipEmptyCollider ? new Material(ResCenter.Instance.Load<Shader>("MapMaterial/Fill/Behind_Wall_Normal.shader")) : Singleton<NormalMapCreator>.Instance.getNormalMapMtrByResName(mtrName);
                        Texture2D normalMapTex = Singleton<NormalMapCreator>.Instance.getNormalMapByResName(mtrName);
                        // When no material is available, the renderers keep whatever
                        // exchangeDefaultMaterial assigned.
                        if (matr)
                        {
                            foreach (var item in t.GetComponentsInChildren<Renderer>())
                            {
                                item.material = matr;
                                if (normalMapTex)
                                {
                                    item.material.SetTexture("_NormalMap",normalMapTex);
                                }
                                if (Singleton<MapMgr>.Instance.curMapCfg.shaderParams != null&& Singleton<MapMgr>.Instance.curMapCfg.shaderParams.Length>0)
                                {
                                    Singleton<NormalMapCreator>.Instance.setMapShaderParams(item.material, Singleton<MapMgr>.Instance.curMapCfg.shaderParams);
                                }
                            }
                        }
                    }
                }
            } else if (skipEmptyCollider)
            {
                if (Application.isPlaying)
                {
                    foreach (var item in t.GetComponentsInChildren<Renderer>())
                    {
                        // A new Material is created for each renderer, so these renderers do not
                        // share an instance.
                        Material matr = new Material(ResCenter.Instance.Load<Shader>("MapMaterial/Fill/Behind_Wall.shader"));
                        item.material = matr;
                    }
                }
            }

            //layerSorting
            if (Singleton<MapMgr>.Instance.layerSortings.ContainsKey(Singleton<MapMgr>.Instance.mapStyle) && Singleton<MapMgr>.Instance.layerSortings[Singleton<MapMgr>.Instance.mapStyle].ContainsKey(t.name))
            {
                // The configured index maps to a block of ten orders below zero. Index 0 gives -10
                // and index 2 gives -30. Each renderer under the child then takes the next lower
                // order (-30, -31, -32…), and its name is suffixed with the layer and the order.
                int offset = Singleton<MapMgr>.Instance.layerSortings[Singleton<MapMgr>.Instance.mapStyle][t.name];
                offset = (offset + 1) * -10;
                int count = 0;
                foreach (var item in t.GetComponentsInChildren<TilemapRenderer>())
                {
                    item.sortingOrder = offset - count;
                    count++;
                    item.transform.name = $"{item.transform.name}_{SortingLayer.IDToName(item.sortingLayerID)}_{item.sortingOrder}";
                }
            }
        }
    }

    public void unInit()
    {
        _levelStatus = null;
        _dirConnectors.Clear();
    }

    public void addShadowCastToWall(Transform wallTrans)
    {
        // Returns without adding shadows when the wall has no composite collider.
        CompositeCollider2D coll = wallTrans.GetComponentInChildren<CompositeCollider2D>();
        if (coll == null)
        {
            return;
        }
        // Generate receives the raw collideGrids. calculatingColliderWpos, which onCreatingFinish
        // calls after this, fills in their world positions.
        coll.gameObject.AddComponent<AutoShadow>().Generate(collideGrids);
    }

    public void deleteUnusedLayer()
    {
        foreach (Transform t in transform)
        {
            // Without shadows, objects with a Rigidbody2D under grid layers are removed.
            if (t.GetComponent<UnityEngine.Grid>() != null && !Singleton<MapMgr>.Instance.needShadow)
            {
                deleteRigidBody2DLayer(t);
            }

            // findEntities reads LogicPosition children, so onCreatingFinish must collect entities
            // before this removal. Destroy takes effect at the end of the frame.
            if (t.name.Contains("LogicPosition"))
            {
                Destroy(t.gameObject);
            }

            // Any child with a SpriteRenderer goes here, including the "defaultBG" object that
            // setDefaultBG creates.
            if (t.GetComponent<SpriteRenderer>() != null)
            {
                Destroy(t.gameObject);
            }

            if (t.name.Contains("Tile"))
            {
                Destroy(t.gameObject);
            }

        }
    }

    public void onCreatingFinish()
    {
        // Converts the placed transform to world thousandths. For example, a room at (10, 5) gives
        // (10000, 5000). With a 20 x 15 size the edges become top 20000, bottom 5000, left 10000
        // and right 30000.
        _intPosition = ((Vector2)(transform.position * 1000)).floorVector2();
        edge.x = _intPosition.y + _intBorderSize.y;
        edge.y = _intPosition.y;
        edge.z = _intPosition.x;
        edge.w = _intPosition.x + _intBorderSize.x;
        foreach (Transform t in transform)
        {
            if (t.name.Contains("LogicPosition"))
            {
                findEntities(t);
            }
            if (t.name.Equals("Wall"))
            {
                if (Singleton<MapMgr>.Instance.needShadow)
                {
                    addShadowCastToWall(t);
                }
            }
        }

        // Tile-defined enemies are added only to the global list, not to entList. Malformed
        // strings yield EntityInfo.nil and are skipped.
        if (entTileList != null)
        {
            for (int i = 0; i < entTileList.Length; i++)
            {
                EntityInfo ent = createEntByTiles(entTileList[i]);
                if (!ent.Equals(EntityInfo.nil))
                {
                    Singleton<MapMgr>.Instance.lstEntities.Add(ent);
                }
            }
        }
        // Runs last because it needs _intPosition, which is set at the top of this method.
        calculatingColliderWpos();
    }

    public Vector2[] getCornerPosition()
    {
        // Corners run clockwise from the bottom-left, in world units: bottom-left, top-left,
        // top-right, bottom-right.
        Vector2[] result = new Vector2[4];
        result[0] = new Vector2(gameObject.transform.position.x,gameObject.transform.position.y);
        result[1] = new Vector2(gameObject.transform.position.x,gameObject.transform.position.y+_borderSize.y);
        result[2] = new Vector2(gameObject.transform.position.x + _borderSize.x,gameObject.transform.position.y+_borderSize.y);
        result[3] = new Vector2(gameObject.transform.position.x + _borderSize.x,gameObject.transform.position.y);
        return result;
    }

    /// <summary>
    /// Splits a direction string into one connector per direction letter. Each letter starts a new
    /// key, and the characters that follow it up to the next letter form its count. For example,
    /// "n2e3" gives n→2 and e→3, and "nw2" gives n→1 and w→2. A letter with no count defaults to 1.
    /// An empty string yields one connector under the key "".
    /// </summary>
    void splitConnectorDirString(string dir, Vector2 pos)
    {
        void addConnector(string cd, string cr)
        {
            sideConnector sn = new sideConnector();
            // int.Parse throws when the characters collected after a letter are not a number.
            sn._count = int.Parse(cr.Length > 0 ? cr : "1");
            sn._position = pos;
            sn._used = false;
            sn._user = connectorUser.None;
            //        dic key  (组合方向) ,     dic value     _list<sideConnector>  组合方向可连接格数集合
            if (_dirConnectors.TryGetValue(cd, out List<sideConnector> lists))
            {
                lists.Add(sn);
            } else
            {
                lists = new List<sideConnector>();
                lists.Add(sn);
                _dirConnectors.Add(cd, lists);
            }
        }
        dir = dir.ToLower();
        string k = "";
        string v = "";
        string s = "nswe";//分割字母
        for (int i = 0; i < dir.Length; i++)//便利方向集合 例如 n w 1 2 3
        {
            string c = dir.Substring(i, 1);
            if (s.IndexOf(c) >= 0)
            {
                if (k.Length > 0)
                {
                    addConnector(k, v);
                    k = "";
                    v = "";
                }
                k += c;
            } else
            {
                v += c;
            }
        }
        // Flushes the last key, which the loop only writes out when a further letter appears.
        addConnector(k, v);
    }

    public void setComposeColliderPolygon(Transform t)
    {
        doSthToMono<CompositeCollider2D> method = new doSthToMono<CompositeCollider2D>(
            (ct) =>
            {
                ct.geometryType = CompositeCollider2D.GeometryType.Polygons;
            }
        );
        t.doSthToMonoRecycle(method);
    }

    public void deleteRigidBody2DLayer(Transform t)
    {
        doSthToMono<Rigidbody2D> method = new doSthToMono<Rigidbody2D>(
            (ct) =>
            {
                Destroy(ct.gameObject);
            }
        );
        t.doSthToMonoRecycle(method);
    }

    void setConnectors(Transform connectors)
    {
        doSthToMono<Transform> method = new doSthToMono<Transform>(
            (_c) =>
            {
                // Transforms without LDtkFields or a "Dir" value are ignored. The connector
                // position is the local position rounded to whole cells.
                LDtkFields fds = _c.GetComponent<LDtkFields>();
                if (fds == null) return;
                var val = fds.GetString("Dir");
                if (val == null) return;
                splitConnectorDirString(val,
                        new Vector2(Mathf.RoundToInt(_c.localPosition.x), Mathf.RoundToInt(_c.localPosition.y)));
            }
        );
        connectors.doSthToMonoRecycle(method);
    }

    public void setDefaultBG()
    {
        // Does nothing when the current map style has no defaultBG sprite.
        Sprite sp = ResCenter.Instance.Load<Sprite>("MapEditor/" + Singleton<MapMgr>.Instance.mapStyle + "/defaultBG.png");
        if (sp==null)
        {
            return;
        }
        GameObject dbg = new GameObject();
        dbg.name = "defaultBG";
        SpriteRenderer sr_dbg= dbg.AddComponent<SpriteRenderer>();
        sr_dbg.sprite = sp;
        sr_dbg.drawMode = SpriteDrawMode.Tiled;
        sr_dbg.sortingLayerID = SortingLayer.NameToID("background");
        // Order -30 on the background layer, drawn tiled across the whole room size.
        sr_dbg.sortingOrder = -30;
        sr_dbg.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        sr_dbg.size = _borderSize;
        dbg.transform.localScale = new Vector3(1,1,1);
        dbg.transform.parent = transform;
        // Placed at half the room size. A 20 x 15 room gives (10, 7.5).
        dbg.transform.localPosition = (_borderSize/2);
    }

    void exchangeDefaultMaterial()
    {
        // Runs only in play mode, so editor previews keep their original materials.
        if (!Application.isPlaying)
        {
            return;
        }
        Material material = ResCenter.Instance.Load<Material>("MapMaterial/tile.mat");

        Material materialGrass = ResCenter.Instance.Load<Material>("MapMaterial/Ground/grass.mat");


        Material materialWater = ResCenter.Instance.Load<Material>("MapMaterial/tile_water.mat");

        TilemapRenderer tr;

        // The root's own TilemapRenderer is handled separately here. The same rules are then
        // applied to the renderers reached through doSthToMonoRecycle.
        if (transform.TryGetComponent<TilemapRenderer>(out tr))
        {
            //修改材质
            bool isGrassMaterial = tr.transform.parent.name.IndexOf("Decorate") > -1 || tr.transform.parent.name.IndexOf("decorate") > -1;
            // The material is chosen by the parent's name: "Decorate" or "decorate" gives grass,
            // and "Water" or "water" overrides both.
            tr.material = isGrassMaterial ? materialGrass : material;

            bool isWater = tr.transform.parent.name.IndexOf("Water") > -1 || tr.transform.parent.name.IndexOf("water") > -1;
            if (isWater)
            {
                tr.material = materialWater;
            }
        }

        doSthToMono<TilemapRenderer> method = new doSthToMono<TilemapRenderer>(
            (ct) =>
            {
                //修改材质
                bool isGrassMaterial = ct.transform.parent.name.IndexOf("Decorate") > -1 || ct.transform.parent.name.IndexOf("decorate") > -1;
                ct.material = isGrassMaterial ? materialGrass : material;

                bool isWater = ct.transform.parent.name.IndexOf("Water") > -1 || ct.transform.parent.name.IndexOf("water") > -1;
                if (isWater)
                {
                    ct.material = materialWater;
                }
            }
        );
        transform.doSthToMonoRecycle(method);
    }

    void addTriggerToLevel()
    {
        // The trigger is a rectangle from (0, 0) to the border size in local units, so it covers
        // exactly the room.
        PolygonCollider2D polygon = gameObject.AddComponent<PolygonCollider2D>();
        polygon.isTrigger = true;
        List<Vector2> p = new List<Vector2>();
        p.Add(new Vector2(0, 0));
        p.Add(new Vector2(_borderSize.x, 0));
        p.Add(new Vector2(_borderSize.x, _borderSize.y));
        p.Add(new Vector2(0, _borderSize.y));
        polygon.SetPath(0, p);
    }

    public void flipRenderLayer()
    {
        foreach (Transform t in transform)
        {
            foreach (Renderer item in t.GetComponentsInChildren<Renderer>())
            {
                // Mirrors each renderer horizontally and shifts it by the room width, so the
                // mirrored content still spans 0 to the width.
                item.transform.localScale = new Vector3(-1, 1, 1);
                item.transform.localPosition = new Vector3(_borderSize.x,0,0);
            }
        }
    }

    /// <summary>
    /// Tests a world position in thousandths against the edges. Left and bottom are inclusive;
    /// right and top are exclusive. With the edges above, x = 30000 is outside and x = 29999 is
    /// inside.
    /// </summary>
    public bool checkPoint(VInt2 pos)
    {
        int x = pos.x;
        int y = pos.y;
        if (x < edge.z)
        {
            return false;
        }
        if (y < edge.y)
        {
            return false;
        }
        if (x >= edge.w)
        {
            return false;
        }
        if (y >= edge.x)
        {
            return false;
        }
        return true;
    }

    public bool checkPoint(int x, int y)
    {
        if (x < edge.z)
        {
            return false;
        }
        if (y < edge.y)
        {
            return false;
        }
        if (x >= edge.w)
        {
            return false;
        }
        if (y >= edge.x)
        {
            return false;
        }
        return true;
    }

    public bool checkLocalPoint(VInt2 pos)
    {
        // The same half-open test in room-local thousandths, where 0 is the room's bottom-left.
        return pos.x >= 0 && pos.y >= 0 && pos.x < _intBorderSize.x && pos.y < _intBorderSize.y;
    }

    public bool checkLocalPoint(int x, int y)
    {
        return x >= 0 && y >= 0 && x < _intBorderSize.x && y < _intBorderSize.y;
    }

    /// <summary>
    /// Tests only the horizontal range (left inclusive, right exclusive) and ignores y.
    /// </summary>
    public bool checkVerPoint(VInt2 pos)
    { 
        int x = pos.x;
        if( x < edge.z || x >= edge.w)
        {
            return false;
        }
        return true;
    }

    public bool checkVerPoint(int x, int y)
    {
        if (x < edge.z || x >= edge.w)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Tests only the vertical range (bottom inclusive, top exclusive) and ignores x.
    /// </summary>
    public bool checkHorPoint(VInt2 pos)
    {
        int y = pos.y;
        if (y < edge.y || y >= edge.x)
        {
            return false;
        }
        return true;
    }

    public bool checkHorPoint(int x, int y)
    {
        if (y < edge.y || y >= edge.x)
        {
            return false;
        }
        return true;
    }

    public byte getIntGridValueByWorldPos(VInt2 p,out HitInfo hit)
    {
        // The index is computed before the bounds check, and checkPoint then returns 0 with a
        // default hit for outside points. Element 0 is the ground type and element 1 the ladder
        // value.
        int co = getCoordidByWorldPos(p);

        hit = new HitInfo();
        if (!checkPoint(p))
        {
            return 0;
        }
        byte[] ground = Tools.getGroundInfo(_groundIntGrids[co]);
        hit.longType = ground[0];
        hit.ladder = ground[1];

        return hit.longType;
    }

    public byte getIntGridValueByPos(VInt2 p,out HitInfo hit)
    {
        // Takes local thousandths. Index -1 means outside the room, which gives 0 and a default
        // hit.
        int co = getCoordidByPosValue(p.x, p.y);
        hit = new HitInfo();
        if (co == -1)
        {
            return 0;
        }
        byte[] ground = Tools.getGroundInfo(_groundIntGrids[co]) ;

        hit.longType = ground[0];
        hit.ladder = ground[1];

        return hit.longType;
    }

    public byte[] getLevelGridValueByWorldPos(VInt2 wpos)
    {
        return getLevelGridValueByPos(convertInversePosition(wpos));
    }

    public byte[] getLevelGridValueByPos(VInt2 pos)
    {
        // Returns null instead of data when the local position is outside the room.
        int co = getCoordidByPosValue(pos.x,pos.y);
        if(co == -1)
        {
            return null;
        }
        byte[] ground = Tools.getGroundInfo(_groundIntGrids[co]);
        return ground;
    }

    /// <summary>
    /// 通过具体世界坐标拿格子信息
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public Grid getGridInfoByPos(VInt2 pos)
    {
        // Local positions outside this room are converted to world space and resolved by the room
        // that contains them. When no room does, the cleared grid is returned.
        curDetectGrid.clear();
        if (!checkLocalPoint(pos))
        {
            VInt2 p = convertPosition(pos);//不在本房间，所在场景坐标
            Room room = Singleton<MapMgr>.Instance.getPointRoom(p);
            if (room)
            {
                return room.getGridInfoByWorldPos(p);
            }
            return curDetectGrid;//如果无房间，不经过本地坐标系,直接返回
        }
        int xOffset = pos.x / 1000;    //除以1000，因为1000是世界坐标，例如(0-1000）0/1000=0  1故而用格子可以省略后续运算存储，直接就进入下一个格子内计算、格子的分割区间在0-1000处
        int yOffset = pos.y / 1000;
        // Row index H-1-y flips the bottom-up y into the top-first array. For example, local
        // (3500, 1200) is cell (3, 1), and grid.pos becomes the cell's bottom-left, origin +
        // (3000, 1000).
        int va = (_intBorderSize.y / 1000 - 1 - yOffset)
            * (_intBorderSize.x / 1000) + xOffset;
        curDetectGrid.clear();
        curDetectGrid.pos = convertPosition(xOffset * 1000, yOffset * 1000);
        curDetectGrid.val = Tools.getGroundInfo(_groundIntGrids[va]);
        return curDetectGrid;
    }

    public Grid getGridInfoByWorldPos(VInt2 wpos)
    {
        // No bounds check here. The position must lie inside this room, as it does when
        // getGridInfoByPos forwards a point that getPointRoom resolved to this room.
        VInt2 cp = convertInversePosition(wpos);
        int xOffset = cp.x / 1000;
        int yOffset = cp.y / 1000;
        int va = (_intBorderSize.y / 1000 - 1 - yOffset) * (_intBorderSize.x / 1000) + xOffset;
        curDetectGrid.clear();
        curDetectGrid.pos = convertPosition(xOffset * 1000, yOffset * 1000);
        curDetectGrid.val = Tools.getGroundInfo(_groundIntGrids[va]);
        return curDetectGrid;
    }

    public byte getGroundValueByPos(VInt2 p)
    {
        int co = getCoordidByPosValue(p.x, p.y);
        if (co == -1 )
        {
            return 0;
        }
        return Tools.getGroundInfo(_groundIntGrids[co])[0];
    }

    /// <summary>
    /// 判断落点 1.是否处于地边  2.是否满足身高空间需求
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool canStandPos(VInt2 pos)
    {
        // Converts to local thousandths. Integer division truncates toward zero, so small negative
        // offsets map to cell 0.
        pos.x -= _intPosition.x;
        pos.y -= _intPosition.y;
        int xSpace = pos.x / 1000;
        int ySpace = pos.y / 1000;
        // The cell directly below must be ground type 1 or 2. The cell at the position and the
        // three above it must all be type 0, four empty cells of headroom. For example, cell (3,
        // 2) needs (3, 1) solid and (3, 2) through (3, 5) empty.
        if (!countPosGrounds(xSpace,ySpace - 1))
        {
            return false;
        }
        for (int i = 0; i < 4; i++)
        {
            if (!countPosSpace(xSpace, ySpace + i,0))
            {
                return false;
            }
        }
        return true;
    }

    public bool onAir(VInt2 pos)
    {
        pos.x -= _intPosition.x;
        pos.y -= _intPosition.y;
        int xSpace = pos.x / 1000;
        int ySpace = pos.y / 1000;
        // Checks rows ySpace down to 1; row 0 is never tested. For cell row 3, rows 3, 2 and 1
        // must be empty. A position in row 0 or below returns true.
        for (int i = 0; i < ySpace; i++)
        {
            if (!countPosSpace(xSpace, ySpace-i, 0))
            {
                return false;
            }
        }
        return true;
    }

    bool countPosSpace(int x, int y,int val)
    {
        int co = getCoordid(x, y);
        // Only the flat index is bounded. Any index outside the array counts as not matching.
        if (co < 0 ||co >= _groundIntGrids.Length )
        {
            return false;
        }
        return Tools.getGroundInfo(_groundIntGrids[co])[0] == val;
    }

    bool countPosGrounds(int x,int y)
    {
        int co = getCoordid(x, y);
        if (co < 0 || co >= _groundIntGrids.Length)
        {
            return false;
        }
        // Types 1 and 2 both count as standable ground.
        return Tools.getGroundInfo(_groundIntGrids[co])[0] == 1 || Tools.getGroundInfo(_groundIntGrids[co])[0] == 2;
    }


    public byte getGroundValueByWorldPos(VInt2 p)
    {
        return getGroundValueByPos(convertInversePosition(p));
    }



    public int getCoordidByWorldPos(VInt2 p)
    {
        return getCoordidByPos(convertInversePosition(p));
    }

    public int getCoordidByPos(VInt2 p)
    {
        int xVal = p.x;
        int yVal = p.y;
        if (!checkLocalPoint(xVal,yVal))
        {
            // Returns -1 when outside. Otherwise thousandths become whole cells before indexing.
            return -1;
        }
        xVal /= 1000;
        yVal /= 1000;
        return getCoordid(xVal, yVal);
    }

    public int getCoordidByPosValue(int xVal,int yVal)
    {
        if (!checkLocalPoint(xVal, yVal))
        {
            return -1;
        }
        xVal /= 1000;
        yVal /= 1000;
        return getCoordid(xVal, yVal);
    }



    public int getCoordid(int x, int y)
    {
        // Equals (H - 1 - y) * W + x, so row 0 is the bottom row. With W = 20 and H = 15, cell (3,
        // 0) gives 300 - 20 + 3 = 283, and cell (3, 14) gives 3.
        return _borderSizeXMultipY - _borderSizeInt.x * (1 + y) + x;
    }

    public VInt2 convertInversePosition(VInt2 p)
    {
        // World thousandths minus the room origin gives local thousandths. convertPosition does
        // the reverse.
        return new VInt2(p.x - _intPosition.x, p.y - _intPosition.y);
    }

    public VInt2 convertInversePosition(int x,int y)
    {
        return new VInt2(x - _intPosition.x, y - _intPosition.y);
    }

    public VInt2 convertPosition(VInt2 p)
    {
        return convertPosition(p.x, p.y);
    }

    public VInt2 convertPosition(int x, int y)
    {
        return new VInt2(x + _intPosition.x, y + _intPosition.y);
    }


    /// <summary>
    /// 动态格子生成实体
    /// </summary>
    /// <param name="tileinfo"></param>
    /// <returns></returns>
    public EntityInfo createEntByTiles(string tileinfo)//例如 "18_14_7"
    {
        EntityInfo ent = new EntityInfo();//声明实体结构
        ent.pointType = PointType.Enemy;
        ent._roomName = _roomName;
        ent.levelIdx = _roomIdx;
        string[] vals = tileinfo.Split('_');//通过切割tileinfo字符串例如分 离到 18 14 7
        // The string must have exactly three non-empty parts; otherwise nil is returned. Parts
        // that are not numbers make int.Parse throw.
        if (vals.Length != 3 || vals[0].Length * vals[1].Length * vals[2].Length == 0)//如果分离为0
        {
            return EntityInfo.nil;
        }
        // The tile row counts from the top, so it is flipped. "18_14_7" in a room 15 cells high
        // gives local (18, 0) with logic ID 7.
        ent.localPos = new Vector2(int.Parse(vals[0]), _borderSize.y - 1 - int.Parse(vals[1]));
        ent.worldPos = transform.TransformPoint(ent.localPos);
        ent.logicID = int.Parse(vals[2]);//敌人id
        return ent;
    }

    public void findEntities(Transform t)
    {
        // GetComponentsInChildren also returns a component on t itself.
        foreach (LDtkFields sub in t.GetComponentsInChildren<LDtkFields>())
        {
            EntityInfo ent = new EntityInfo();
            ent._roomName = _roomName;
            ent.levelIdx = _roomIdx;
            ent.worldPos = sub.transform.position;
            ent.localPos = sub.transform.localPosition;
            ent.pointType = sub.GetEnum<PointType>("PointType");
            if (ent.pointType != PointType.Anchor)
            {
                // Defaults to 1 and stays 1 when LogicID is missing or not an integer. The error
                // is logged, but the entity is still registered.
                ent.logicID = 1;
                string val = sub.GetValueAsString("LogicID");
                int va;
                if (val != null && val.Length > 0 && int.TryParse(val, out va))
                {
                    ent.logicID = int.Parse(val);
                }
                else
                {
                    Debug.LogError(" logicID error !!!  RoomID:" + _roomName + " Val:" + val);
                }
                entList.Add(ent);
                Singleton<MapMgr>.Instance.lstEntities.Add(ent);
            }
            else
            {
                // Points with PointType Anchor are kept as anchors, not spawned entities.
                Singleton<MapMgr>.Instance.anchorEntities.Add(ent);
            }
        }
    }

    public List<EntityInfo> getEntities()
    {
        // Returns the live list, not a copy.
        return entList;
    }

    /// <summary>
    /// 地砖的采样方法(结果包括from,to,不包括其他房间，不包括其他地图)
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="check"></param>
    /// <returns></returns>
    public List<VInt2> getOrthCrossingIntGrid(VInt2 from, VInt2 to,IniGridGetRule check)
    {
        lstVI2s.Clear();
        // Steps one cell at a time toward to on each axis that differs. The sample count comes
        // from the cell-coordinate difference, so the path is meant to run along one row or one
        // column.
        int xChange = to.x == from.x ? 0 : to.x > from.x ? 1000 : -1000;//验证起点和终点正负值，到底是横着走还是竖着走。
        int yChange = to.y == from.y ? 0 : to.y > from.y ? 1000 : -1000;
        // For example, from (2500, 3000) to (6500, 3000): |6 + 3 - 2 - 3| + 1 = 5 samples at x =
        // 2500, 3500, …, 6500.
        int count = Tools.getAbs(to.x/1000 + to.y/1000 - from.x/1000 - from.y/1000) + 1;//终点和起点差值,加一格，加起点终点格子
        int p_x = from.x;
        int p_y = from.y; 
        int p_i_x;
        int p_i_y;
        VInt2 positionTest = VInt2.zero;
        for (int i = 0; i < count; i++)//从起点到终点、第几个格子
        {
            p_i_x = p_x + xChange * i;//间隔坐标
            p_i_y = p_y + yChange * i;
            positionTest = positionTest.Copy(p_i_x, p_i_y);
            byte val = 0;
            int co = getCoordidByPosValue(p_i_x, p_i_y);//找到符合该格子信息的基础数据，自解析
            if (co >= 0 && co < _groundIntGrids.Length)
            {
                val = Tools.getGroundInfo(_groundIntGrids[co])[0];
            } else//应该是找到房间外的格子范围
            {
                VInt2 pc = convertPosition(positionTest);
                Room room = Singleton<MapMgr>.Instance.getPointRoom(pc);
                if (room)
                {
                    val = room.getGroundValueByWorldPos(pc);
                } else
                {
                    val = (byte)((pc.y >_intPosition.y) ? 1 : 0);//如果房间全部超出视线
                }
            }
            // Only positions whose ground type passes the caller's rule are kept. The result is
            // the shared buffer.
            if (check(val))
            {
                lstVI2s.Add(positionTest);
            }
        }
        return lstVI2s;
    }

    public List<VInt2> getWorldOrthCrossingIntGrid(VInt2 from, VInt2 to, IniGridGetRule check)
    {
        return getOrthCrossingIntGrid(convertInversePosition(from), convertInversePosition(to), check);
    }

    public void calculatingColliderWpos()
    {
        Grid tg;
        for (int i = 0; i < collideGrids.Count; i++)
        {
            // Grid is copied field by field and written back, because a list element cannot be
            // changed in place. wpos is the cell position times 1000 plus the room origin, in
            // world thousandths.
            tg.realval = collideGrids[i].realval;
            tg.val = collideGrids[i].val;
            tg.pos = collideGrids[i].pos;
            tg.hasSide = collideGrids[i].hasSide;
            tg.wpos = convertPosition(collideGrids[i].pos*1000);
            tg.groundinfo = collideGrids[i].groundinfo;
            collideGrids[i] = tg;
        }
    }

    public List<Grid> getCollideGrids()
    {
        return collideGrids;
    }

    public connector getConnectorByUser(connectorUser t)
    {
        // Returns the first connector found for the user, in dictionary enumeration order, as its
        // direction key and count. Returns null when none matches.
        foreach (var item in _dirConnectors)
        {
            foreach (var _sub in item.Value)
            {
                if (_sub._user == t)
                {
                    return new connector() { _dir=item.Key,_count= _sub._count};
                }
            }
        }
        return null;
    }

    public void roomActivted(bool act)
    {
        // The shadow-corner queries return null while this flag is false.
        isActed = act;
    }

    public void setShadowsEnable(bool usingShadow)
    {
        for (int i = 0; i < shadows.Count; i++)
        {
            // Every object in shadows must carry a ShadowCaster2D.
            shadows[i].GetComponent<UnityEngine.Rendering.Universal.ShadowCaster2D>().castsShadows = usingShadow;
        }
    }
    public void onEnterRoom()
    {
    }

    public VInt2[] getShadowCorner()
    {
        if (!isActed)
        {
            return null;
        }
        return shadowCorners;
    }

    public List<VInt2> getInViewShadowCorner()
    {
        if (isActed && shadowCorners != null)
        {
            lstVI2s.Clear();
            VInt2 tv = VInt2.zero;
            Vector2 pos = Vector2.zero;
            for (int i = 0; i < shadowCorners.Length; i++)
            {
                tv = tv.Copy(shadowCorners[i].x, shadowCorners[i].y);
                // Corners are stored in thousandths and divided back to world units for the
                // camera. Only corners strictly inside the viewport (0 to 1 exclusive) are kept.
                pos.x = tv.x / 1000.0f;
                pos.y = tv.y / 1000.0f;
                // Requires a main camera. The result reuses the shared buffer, so it overwrites
                // any earlier getOrthCrossingIntGrid result.
                pos = Camera.main.WorldToViewportPoint(pos);
                if (pos.x > 0 && pos.x < 1 && pos.y > 0 && pos.y < 1)
                {
                    lstVI2s.Add(tv);
                }
            }
            return lstVI2s;
        }
        return null;
    }
}
