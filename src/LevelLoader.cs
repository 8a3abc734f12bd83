/*
 * Builds map rooms one tree node at a time. createNewRoomNode gathers a node's candidate level
 * entries, marks those whose index already exists in the map, shuffles them and calls
 * tryCreateNewRoom, which walks the candidates by preLevelIdx and hands each to tryCreateRoom.
 * tryCreateRoom matches an unused connector of the previous room with an opposite connector of the
 * same count on the candidate, and positions the candidate with preCalculatingRoomPos. It rejects
 * overlaps and map-edge overflow, then instantiates the room through LevelFactory and registers it
 * with MapMgr. blockConnectorOnLevel seals a room's leftover openings with Block rooms, and
 * insertSpreadPathNode splices Connect nodes into the MapTree when generation stalls; all per-node
 * state sits in the singleton's fields, which reset() clears.
 */
using System.Collections.Generic;
using UnityEngine;
using LDtkUnity;
using LdtkMap;
using SimpleJSON;


public class LevelLoader : Singleton<LevelLoader>
{
    /// <summary>
    /// Candidate level entries for the current tree node, read by index through preLevelIdx.
    /// </summary>
    private JSONArray pathes = new JSONArray();
    /// <summary>
    /// Assigning clears usedPathes and rewinds preLevelIdx, so usedPathes must be filled after an
    /// assignment, never before.
    /// </summary>
    public JSONArray Pathes
    {
        get { return pathes; }
        set
        {
            pathes = value;
            usedPathes.Clear();
            preLevelIdx = 0;
        }
    }
    /// <summary>
    /// Candidates whose _idx already exists in the map; they become the fallback list once every
    /// entry in Pathes has failed.
    /// </summary>
    public JSONArray usedPathes = new JSONArray();
    /// <summary>
    /// Set once the fallback to usedPathes has started; it blocks a second fallback and turns off
    /// the already-created check in tryCreateRoom.
    /// </summary>
    private bool useAllPathes = false;
    /// <summary>
    /// Room type shown in log messages; tryCreateRoom overwrites it with each candidate's own
    /// _roomType.
    /// </summary>
    private string _roomType;

    /// <summary>
    /// Room made by the last successful tryCreateRoom; createNewRoomNode hands it back through its
    /// out parameter.
    /// </summary>
    private Room _curSingleLevel;
    /// <summary>
    /// Room the new one must attach to; when null, tryCreateRoom places the room without matching
    /// any connector.
    /// </summary>
    private Room _lastSingleLevel;

    /// <summary>
    /// Level entry of a following fixed room; when set, a candidate must have a connector on a side
    /// mapped from one of this room's other sides.
    /// </summary>
    public JSONObject nextCertainRoom;
    /// <summary>
    /// Index in Pathes of the candidate being tried.
    /// </summary>
    private int preLevelIdx;
    private MapTreeNode _curTreeNode;
    private connector forbidDir;
    /// <summary>
    /// Clears the per-node state; the Pathes and usedPathes arrays are emptied in place rather than
    /// replaced.
    /// </summary>
    public void reset()
    {
        if(pathes) pathes.Clear();
        if(usedPathes) usedPathes.Clear();
        _roomType = null;
        _curSingleLevel = null;
        _lastSingleLevel = null;
        nextCertainRoom = null;
        _curTreeNode = null;
        preLevelIdx = 0;
        useAllPathes = false;
    }
    /// <summary>
    /// Returns false without touching any state when the node has no baseDsc, and false after reset
    /// when it has no candidate paths; otherwise returns whether a room was placed, with that room
    /// in curroom.
    /// </summary>
    public bool createNewRoomNode(MapTreeNode dt, Room parentroom, out Room curroom)
    {
        curroom = null;
        if (dt.Data.baseDsc.Length <= 0) return false;

        reset();
        this._curTreeNode = dt;
        int forbidLen;
        // Only forbidDir is kept from this lookup; forbidLen is discarded.
        MapTree.Instance.findCloseCrossingNode(this._curTreeNode, out forbidLen, out forbidDir);

        // Assigned through the property so usedPathes is emptied before the loop below refills it.
        Pathes = dt.getVarialblePathes();

        if(Pathes.Count == 0)
        {
            return false;
        };
        
        //记录已使用房间
        for(int i = 0; i < Pathes.Count; i++)
        {
            JSONObject obj = (JSONObject)Pathes[i];
            string idx = (string)obj["_idx"];
            if (MapMgr.Instance.checkIsCreatedByIdx(idx))
            {
                usedPathes.Add(obj);
            };
        };
        // Both lists are shuffled so the candidate order, and the fallback order, change between
        // runs.
        if (usedPathes.Count > 1)
        {
            usedPathes.RandomSort();
        };

        Pathes.RandomSort();
       
        _roomType = dt.Data.roomType;

        // The parent room is the one the new room must connect to.
        _lastSingleLevel = parentroom;
        // Tries candidates in order until one is placed or all have failed.
        tryCreateNewRoom();

        curroom = _curSingleLevel;
        return curroom != null;
    }

    /// <summary>
    /// Returns the first connector not yet used, scanning sides in the dictionary's enumeration
    /// order and each side's list by index, or null when all are used. The result is a new
    /// connector carrying only side and count.
    /// </summary>
    public connector getUnusedConnector(Room slvl)
    {
        foreach (var item in slvl._dirConnectors)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                var sdc = item.Value[i];
                if (!sdc._used)
                {
                    return new connector() {_dir = item.Key, _count = sdc._count };
                }
            }
        };
        return null;
    }

    /// <summary>
    /// Same scan as getUnusedConnector but collects every unused opening; an empty list means the
    /// room has none.
    /// </summary>
    public List<connector> getUnusedConnectors(Room lvl)
    {
        List<connector> ret = new List<connector>();
        foreach (var item in lvl._dirConnectors)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                var sdc = item.Value[i];
                if (!sdc._used)
                {
                    ret.Add(new connector() { _dir = item.Key, _count = sdc._count });
                }
            }
        };
        return ret;
    }

    /// <summary>
    /// Finds the first unused connector on side dir whose count equals count. If none matches it
    /// returns 0, so callers then address the side's first entry.
    /// </summary>
    private int getUnusedConnectorIndex(Room lvl, string dir, int count)
    {
        var list = lvl._dirConnectors[dir];
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i]._used && list[i]._count == count)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// 连接器对比计算
    /// </summary>
    public Vector3 preCalculatingRoomPos(string dir, Vector3 lastRoomPos, Rect lastRect, Rect curRect, Vector2 lockPos, Vector2 keyPos)
    {
        // Places a room on side dir of the last room so the last room's lock point and the new
        // room's key point line up. For e and w the new room sits flush along a width and only y
        // is shifted; for n and s it is flush along a height and x is shifted. Example: last room
        // at (0,0), width 10, side e, lockPos.y 4, keyPos.y 1 gives (10,3). An unknown side
        // returns (0,0,0).
        Vector3 ret = new Vector3();
        switch (dir)
        {
            case "s":
                ret.x = lastRoomPos.x + lockPos.x - keyPos.x;
                ret.y = lastRoomPos.y - curRect.height;
                break;
            case "e":
                ret.x = lastRoomPos.x + lastRect.width;
                ret.y = lastRoomPos.y + lockPos.y - keyPos.y;
                break;
            case "n":
                ret.x = lastRoomPos.x + lockPos.x - keyPos.x;
                ret.y = lastRoomPos.y + lastRect.height;
                break;
            case "w":
                ret.x = lastRoomPos.x - curRect.width;
                ret.y = lastRoomPos.y + lockPos.y - keyPos.y;
                break;
        }
        return ret;
    }

    public bool isCurRoomCollideOthers(roomCollider _curCollider)
    {
        // Tests the candidate box against every room in MapMgr.curRooms, using each room's
        // transform position and LDtk BorderRect size, and returns true on the first overlap.
        for (int i = 0; i < MapMgr.Instance.curRooms.Count; i++)
        {
            Room room = MapMgr.Instance.curRooms[i];
            roomCollider _collider = new roomCollider()
            {
                p = room.gameObject.transform.position,
                r = room.gameObject.GetComponent<LDtkComponentLevel>().BorderRect.size
            };
            if (LdtkMap.Tools.isCollide(_collider, _curCollider))
                return true;
        }
        return false;
    }

    public void onCreatingError(ROOM_CREATE_ERROR ErrorType, string lpath)
    {
        // Logs the failure reason together with _roomType and the level path; error types not
        // listed log nothing.
        switch (ErrorType)
        {
            case ROOM_CREATE_ERROR.ROOM_OVERSIZE:
                Tools.showLog("房间大小超限 房间类型: " + _roomType + " 房间ID: " + lpath + " ");
                break;
            case ROOM_CREATE_ERROR.CONFLICT_MAIN_DIR:
                Tools.showLog("和地图主延申方向冲突 房间类型: " + _roomType + " 房间ID: " + lpath + " ");
                break;
            case ROOM_CREATE_ERROR.NO_UNUSED_CONNECTOR:
                Tools.showLog("上一个房间没有空闲连接器 房间类型: " + _roomType + " 房间ID: " + lpath + " ");
                break;
            case ROOM_CREATE_ERROR.NO_CONNECTOR_TYPE:
                Tools.showLog("没有对应连接器类型 房间类型: " + _roomType + " 房间ID: " + lpath + " ");
                break;
            case ROOM_CREATE_ERROR.NO_MATCH_CONNECTOR:
                Tools.showLog("连接器尺寸不符合 房间类型: " + _roomType + " 房间ID: " + lpath + " ");
                break;
            case ROOM_CREATE_ERROR.ROOM_COLLISION:
                Tools.showLog("发生碰撞 房间类型: " + _roomType + " 房间ID: " + lpath + " ");
                break;
            case ROOM_CREATE_ERROR.CAN_NOT_CONNECT_NEXT:
                Tools.showLog("无法连接至下一个固定房间 房间类型: " + _roomType + " 房间ID: " + lpath + " ");
                break;
            case ROOM_CREATE_ERROR.ALREADY_USED:
                Tools.showLog("该房间已使用 房间类型: " + _roomType + " 房间ID: " + lpath + " ");
                break;
            default:
                break;
        }
    }

    public void blockConnectorOnLevel(Room lvl)
    {
        // A null or empty sub-style gives no suffix, so Block rooms of the plain type are
        // searched; a sub-style X gives the type Block_X.
        string subStyleTag = (lvl._baseData.subStyle != null && lvl._baseData.subStyle.Length > 0) ? "_" + lvl._baseData.subStyle : "";

        // Each still-open connector of lvl gets a Block room: entries are tried in order, and one
        // is placed when its first connector on the opposite side has the same count.
        List<connector> connectors = getUnusedConnectors(lvl);

        foreach (var csc in connectors)
        {
            var matchConnector = Tools.getMatchConnector(csc);
            var bks = LdtkMap.MapTopology.Instance.getAllRoomByType("Block" + subStyleTag);
            // No Block rooms of this type ends the whole method, leaving every remaining opening
            // open.
            if(bks.Count <= 0)
            {
                Debug.LogError("未找到对应子风格的封堵接口,Block" + subStyleTag);
                return;
            }
            for(int i = 0; i < bks.Count; i++)
            {
                JSONObject jbk = (JSONObject)bks[i];
                // Only entry 0 on the matching side is checked, and only its count.
                if (jbk["_dirConnectors"][matchConnector._dir] == null)
                {
                    continue;
                }
                JSONObject jbkpos = (JSONObject)jbk["_dirConnectors"][matchConnector._dir][0].AsObject;
                if (jbkpos["_count"].AsInt != csc._count)
                {
                    continue;
                }
                string lpath = Tools.exchangeLdtklPath((string)jbk["_path"]);
                Rect size = Tools.getRectByString((string)jbk["_size"]);
                var curpos = lvl.gameObject.transform.position;
                // The lock point is the first free connector of that count on lvl's side, the same
                // entry later marked used with user Block.
                int blockLockIdx = getUnusedConnectorIndex(lvl, csc._dir, csc._count);
                var blockLockPos = lvl._dirConnectors[csc._dir][blockLockIdx]._position;
                var blockKeyPos = Tools.getPosByString((string)jbkpos["_pos"]);
                var blockpos = this.preCalculatingRoomPos(csc._dir, curpos, lvl.gameObject.GetComponent<LDtkComponentLevel>().BorderRect, size, blockLockPos, blockKeyPos);
                Room blockRoom = LevelFactory.Instance.createSingleLevel(lpath, jbk);
                // A block room with a different cutTop is skipped. It has already been created by
                // the factory at this point, so it is destroyed.
                if (lvl.cutTop != blockRoom.cutTop)
                {
                    UnityEngine.Object.Destroy(blockRoom.gameObject);
                    continue;
                };
                blockRoom.gameObject.transform.parent = MapMgr.Instance.mapRoot.transform;
                blockRoom.gameObject.transform.position = blockpos;

                lvl._dirConnectors[csc._dir][blockLockIdx]._used = true;
                lvl._dirConnectors[csc._dir][blockLockIdx]._user = connectorUser.Block;
                blockRoom._dirConnectors[matchConnector._dir][0]._used = true;
                blockRoom._dirConnectors[matchConnector._dir][0]._user = connectorUser.Parent;
                //检测并记录整个地图边界
                MapMgr.Instance.checkAndSetMapEdge(new Vector2(blockpos.x + size.width/2, blockpos.y + size.height/2), new Vector2(blockpos.x - size.width / 2, blockpos.y - size.height / 2));
                // The map edge above is taken as the block's centre plus and minus half its size;
                // the index equals the room count before adding, so indices follow creation order.
                blockRoom._roomIdx = MapMgr.Instance.curRooms.Count;
                blockRoom.onCreatingFinish();
                MapMgr.Instance.addNewRoom(blockRoom);
                // Only the first fitting block is used per opening. The break then moves on to the
                // next unused connector.
                break;
            }
        }
    }

    /// <summary>
    /// 插入延长节点(无房间可以生成时)
    /// </summary>
    public void insertSpreadPathNode(int len = 1)
    {
        // Works from the parent node, since the current node failed to produce a room. Candidates
        // are Connect rooms of the same sub-style, filtered by getNumMatchConInGroup with 2, then
        // split into three lists by MapTopology lookups against the parent room's first unused
        // connector.
        MapTreeNode node = this._curTreeNode.Parent;

        var connectorToSpread = LevelLoader.Instance.getUnusedConnector(node.RoomMono);
        MapTreeNodeData nextDt = MapTree.Instance.createNodeData("Connect");
        nextDt.subStyle = this._curTreeNode.Data.subStyle;
        nextDt.baseDsc = "spread";
        MapTreeNode spreadNode;
        string subStyleTag = (nextDt.subStyle != null && nextDt.subStyle.Length > 0) ? "_" + nextDt.subStyle : "";
        nextDt.roomType = "Connect" + subStyleTag;
        JSONArray varialblePathes = MapTopology.Instance.getStyledLevelFileDataByIdxArea(nextDt.roomType, new int[0]);
        varialblePathes = MapTopology.Instance.getNumMatchConInGroup(varialblePathes, 2);
        JSONArray havingPath = MapTopology.Instance.getAllMatchRoom(connectorToSpread, varialblePathes);
        JSONArray unexpectableRooms = MapTopology.Instance.getUnexceptbleRoom(connectorToSpread, varialblePathes);
        JSONArray passablePathes = MapTopology.Instance.getPassRoom(connectorToSpread, varialblePathes);

        TreeNodeType tt = this._curTreeNode.getTreeNodeType();
        switch (tt)
        {
            // As a left child, MapTree.InsertL places the spread node under the parent and it
            // receives the matching list.
            case TreeNodeType.LChild:
                this._curTreeNode.setTreeNodeType(TreeNodeType.LChild);
                spreadNode = MapTree.Instance.InsertL(nextDt, this._curTreeNode.Parent);
                spreadNode.pathes = havingPath;
                break;
            // As a right child, the spread node takes the current node's place as the parent's
            // right child and adopts the current node as its left child.
            case TreeNodeType.RChild:
                this._curTreeNode.setTreeNodeType(TreeNodeType.LChild);
                spreadNode = new MapTreeNode(nextDt);
                spreadNode.setTreeNodeType(TreeNodeType.RChild);
                this._curTreeNode.Parent.RChild = spreadNode;
                spreadNode.Parent = this._curTreeNode.Parent;
                spreadNode.LChild = _curTreeNode;
                spreadNode.pathes = havingPath;
                break;
            default:
                // For any other node type a bare node is made, so the inserts below still run
                // against it.
                spreadNode = new MapTreeNode();
                Debug.LogError("地图伸展错误，处理节点类型不为左右子节点。");
                break;
        }
        // Adds len nodes below the spread node, each with the passable list; a len of 0 adds none.
        for (int i = 0; i < len; i++)
        {
            var insertedNode = MapTree.Instance.InsertL(nextDt, spreadNode);
            insertedNode.pathes = passablePathes;
        }
        // One more node under the current parent gets the third list, and afterwards rooms are
        // built for the spread node and its descendants in preorder.
        var inserttedR = MapTree.Instance.InsertL(nextDt, this._curTreeNode.Parent);
        inserttedR.pathes = unexpectableRooms;

        //继续往当前节点添加节点
        MapTree.Instance.preorder(spreadNode, (MapTreeNode nd) => { return nd.createSelfRoomMono(); });
    }

    /// <summary>
    /// 尝试创建新房间
    ///     没有可创建的时候,创建已创建过的房间节点
    /// </summary>
    public void tryCreateNewRoom()
    {
        // Recurses once per failed candidate, so call depth grows with Pathes.Count; Pathes must
        // hold an entry at preLevelIdx, which createNewRoomNode ensures by returning early on an
        // empty list.
        JSONObject pathObj = (JSONObject)Pathes[preLevelIdx];
        if (tryCreateRoom(pathObj))
        {
            return;
        }

        preLevelIdx++;
        
        //超出范围，换成已使用的房间
        if (preLevelIdx >= Pathes.Count)
        {
            // Falls back to already-created rooms at most once, and only when MapMgr.checkUnused
            // is on and some exist.
            if(MapMgr.Instance.checkUnused && usedPathes.Count > 0 && !useAllPathes)
            {
                Debug.LogWarning(string.Format("缺少房间类型,map_level配置ID:{0} 房间类型: {1} 备选ID段:{2} 已使用房间:{3},房间总数:{4} 开始查找已使用房间",
                    MapMgr.Instance.curMapCfg.treeId, _curTreeNode.Data.roomType, _curTreeNode.Data.idxArea, usedPathes.Count, Pathes.Count));
                useAllPathes = true;
                // The clone is taken before the assignment because the Pathes setter clears
                // usedPathes.
                Pathes = (JSONArray)usedPathes.Clone();
                preLevelIdx = 0;
                tryCreateNewRoom();
                return;
            }
            
            //将树回溯到交叉节点
            string MutantPath = MapTree.Instance.findCrossingPath(_curTreeNode, out string lPath);
            // With nothing left to try, the chain from the crossing node down through the current
            // node is logged and the method returns with no room.
            Debug.LogError(string.Format("延展逻辑生成失败 跳出生成循环 map_level配置ID:{0}", MapMgr.Instance.curMapCfg.treeId));
            string[] lPathFormat = lPath.Replace("<-", "@").Split('@');
            string[] mPathFormat = MapTree.Instance.logChildPath(_curTreeNode).Replace("->", "@").Split('@');

            // Example: lPath A<-B<-C and child path X->Y give C->B->A->[[X]]->Y->, with the first
            // child-path entry bracketed.
            string loopPath = "";
            for (int i = 0; i < lPathFormat.Length; i++)
            {
                loopPath += lPathFormat[lPathFormat.Length - 1 - i] + "->";
            }
            for (int i = 0; i < mPathFormat.Length; i++)
            {
                loopPath += ((i == 0 ? "[["+ mPathFormat[i]+"]]" : mPathFormat[i]) + "->");
            }
            Debug.LogError(loopPath);
            
            return;
        }
        tryCreateNewRoom();

    }

    /// <summary>
    /// 尝试在地图中生成新房间并建立连接
    /// </summary>
    /// <param name="pobj">房间数据</param>
    public bool tryCreateRoom(JSONObject pobj)
    {
        // Returns true after a candidate is built, positioned and registered with MapMgr, and
        // false on any rejection, with the reason logged through onCreatingError.
        if (pobj == null) return false;

        _roomType = (string)pobj["_roomType"];

        string lpath = LdtkMap.Tools.exchangeLdtklPath((string)pobj["_path"]);
        if (lpath == null)
        {
            return false;
        }

        // Already-created rooms are skipped only when there is a choice, the type is not Block,
        // and the fallback to used rooms is not running.
        if (MapMgr.Instance.checkUnused && Pathes.Count > 1 && !_roomType.Equals("Block") && !useAllPathes)
        {
            string idx = (string)pobj["_idx"];
            if (MapMgr.Instance.checkIsCreatedByIdx(idx))
            {
                onCreatingError(ROOM_CREATE_ERROR.ALREADY_USED, lpath);
                return false;
            }
        };
        Rect ownRect = LdtkMap.Tools.getRectByString((string)pobj["_size"]);
         
        connector dir = null;
        connector dirMatchToLast = null;
        int lockIdx = 0;
        int keyIdx = 0;

        Vector3 pos = new Vector3();
        // Without a previous room there is no connector to match, so the loop is skipped.
        if (_lastSingleLevel != null)
        {
            dir = getUnusedConnector(_lastSingleLevel);
            if (dir == null)
            {
                onCreatingError(ROOM_CREATE_ERROR.NO_UNUSED_CONNECTOR, lpath);
                return false;
            }
            List<connector> cons = getUnusedConnectors(_lastSingleLevel);
            // Tries each open connector of the previous room. Every rejection clears dir and
            // dirMatchToLast before continuing, so after the loop they are non-null only if a
            // break accepted a connector.
            for (int i = 0; i < cons.Count; i++)
            {
                dir = cons[i];
                // The candidate must offer the opposite side.
                dirMatchToLast = LdtkMap.Tools.getMatchConnector(dir);
                JSONNode connectors = pobj["_dirConnectors"];
                if (connectors[dirMatchToLast._dir] == null)
                {
                    this.onCreatingError(ROOM_CREATE_ERROR.NO_MATCH_CONNECTOR, lpath);
                    dir = null;
                    dirMatchToLast = null;
                    continue;
                }

                Vector2? dirMatchKeyPos = null;
                int k = 0;
                // keyIdx records which entry on that side has the same count; the first match
                // wins.
                foreach (var dm in connectors[dirMatchToLast._dir])
                {
                    JSONObject kv = (JSONObject)dm.Value;
                    if (kv["_count"].AsInt == dir._count)
                    {
                        dirMatchKeyPos = LdtkMap.Tools.getPosByString((string)kv["_pos"]);
                        keyIdx = k;
                        break;
                    };
                    k++;
                }
                if (!dirMatchKeyPos.HasValue)
                {
                    this.onCreatingError(ROOM_CREATE_ERROR.NO_MATCH_CONNECTOR, lpath);
                    dir = null;
                    dirMatchToLast = null;
                    continue;
                };

                //如果有下一个房间且不可以通过
                if (nextCertainRoom != null)
                {
                    int unusedPathCount = 0;
                    // Counts candidate sides, looked up through CONNECTOR_MAP, for the next room's
                    // sides other than the one used here; zero means the next room could not be
                    // reached.
                    foreach (var kv in nextCertainRoom["_dirConnectors"].AsObject)
                    {
                        if (kv.Key != dir._dir)
                        {
                            unusedPathCount += pobj["_dirConnectors"][Tools.CONNECTOR_MAP[kv.Key]] != null ? 1 : 0;
                        }
                    }
                    if (unusedPathCount == 0)
                    {
                        this.onCreatingError(ROOM_CREATE_ERROR.CAN_NOT_CONNECT_NEXT, lpath);
                        dir = null;
                        dirMatchToLast = null;
                        continue;
                    };
                }

                List<string> exceptableDirctions = new List<string>();
                foreach (var dirs in connectors.Keys)
                {
                    if (dirs != dirMatchToLast._dir || connectors[dirs].AsArray.Count > 1)
                    {
                        exceptableDirctions.Add(dirs);
                    }
                }
                //计算新位置
                Vector3 curpos = _lastSingleLevel.gameObject.transform.position;
                // The first free connector of matching size on the side is used as the lock
                // position, and the same entry is marked used below.
                lockIdx = getUnusedConnectorIndex(_lastSingleLevel, dir._dir, dir._count);
                Vector2 lockPos = _lastSingleLevel._dirConnectors[dir._dir][lockIdx]._position;
                pos = preCalculatingRoomPos(dir._dir, curpos, _lastSingleLevel.gameObject.GetComponent<LDtkComponentLevel>().BorderRect, 
                    ownRect, lockPos, dirMatchKeyPos.Value);

                var curCollider = new roomCollider()
                {
                    p = pos,
                    r = new Vector2(ownRect.width, ownRect.height)
                };

                // The box uses the computed position and the candidate's own size from _size.
                if(isCurRoomCollideOthers(curCollider))
                {
                    onCreatingError(ROOM_CREATE_ERROR.ROOM_COLLISION, lpath);
                    dir = null;
                    dirMatchToLast = null;
                    continue;
                };
     
                //检测并记录整个地图边界
                if (MapMgr.Instance.checkAndSetMapEdge(new Vector2(pos.x + ownRect.width, pos.y + ownRect.height), new Vector2(pos.x, pos.y)))
                {
                    // A true result from checkAndSetMapEdge accepts this connector; false is
                    // treated as exceeding the map's maximum size.
                    break;
                }
                else
                {
                    //尺寸溢出最大值
                    onCreatingError(ROOM_CREATE_ERROR.ROOM_OVERSIZE, lpath);
                    dir = null;
                    dirMatchToLast = null;
                    continue;
                };
            }
            if (dir == null || dirMatchToLast == null)
            {
                onCreatingError(ROOM_CREATE_ERROR.NO_UNUSED_CONNECTOR, lpath);
                return false;
            }
        };
        // The room is instantiated only after a connector and position have been accepted.
        _curSingleLevel = LevelFactory.Instance.createSingleLevel(lpath, pobj);
        _curSingleLevel._baseTreeNode = this._curTreeNode;
        _curSingleLevel._baseData = _curTreeNode.Data;
        _curSingleLevel.gameObject.transform.parent = MapMgr.Instance.mapRoot.transform;

        Tools.showLog("成功创建房间，Path:" + lpath);
        // The first Start room, made while the map is still empty, is anchored at the origin.
        if (_curSingleLevel._roomType == LdtkMap.RoomType.Start.ToString() && MapMgr.Instance.curRooms.Count == 0)
        {
            pos = new UnityEngine.Vector2(0, 0);
            MapMgr.Instance.checkAndSetMapEdge(new Vector2(pos.x + ownRect.width, pos.y + ownRect.height), new Vector2(pos.x, pos.y));
        }
        else
        {
            if (_lastSingleLevel != null)
            {
                _curSingleLevel._dirConnectors[dirMatchToLast._dir][keyIdx]._used = true;
                _curSingleLevel._dirConnectors[dirMatchToLast._dir][keyIdx]._user = connectorUser.Parent;
                _lastSingleLevel._dirConnectors[dir._dir][lockIdx]._used = true;
                // The previous room's connector records whether the new room is its left or right
                // child; any type other than LChild counts as Rchild.
                _lastSingleLevel._dirConnectors[dir._dir][lockIdx]._user = _curTreeNode.getTreeNodeType() == TreeNodeType.LChild ? connectorUser.Lchild : connectorUser.Rchild;

            }
            else
            {
                // A room with no previous room, other than the first Start, goes 100 units right
                // of the current maxX; with maxX 500 it lands at x 600, and the edge is recorded
                // with a further 100 of margin.
                pos = new Vector2(0 + MapMgr.Instance.maxX + 100, 0);
                MapMgr.Instance.checkAndSetMapEdge(new Vector2(pos.x + 100 + ownRect.width, pos.y + ownRect.height), new Vector2(pos.x, pos.y));
            }
        }
        _curSingleLevel.gameObject.transform.position = pos;
        // The index is the room count before adding, so indices follow creation order.
        _curSingleLevel._roomIdx = MapMgr.Instance.curRooms.Count;
        _curSingleLevel.onCreatingFinish();
        MapMgr.Instance.addNewRoom(_curSingleLevel);
        return true; 
    }

}
