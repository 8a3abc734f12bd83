/*
 * Builds a random chain of rooms for a level and turns room data into scene objects.
 * getChainByLevelID places a Start room at the grid origin, and createPointRoom then walks from it
 * one free neighbouring cell at a time, recording rooms in createdRooms and roomsSequence until
 * the limit is reached, then adds an end room. getFinalPathStr joins each room's getDesc in walk
 * order into the returned string. createSingleLevel reads a room's binary description,
 * instantiates its prefab with a Room component and converts the ground grid into collision cells.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Text;
using LdtkMap;
using SimpleJSON;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// One chain node: pos is its grid cell, connectors holds the entry side in x and exit side in y as
/// direction indexes (-1 for Start's entry or the end room's exit), and ranges the inclusive id
/// range it offers.
/// </summary>
public struct pointRoom
{
    //房间网格坐标
    public VInt2 pos;
    //只会有两个连接点
    public VInt2 connectors;
    public string lvlType;
    public VInt2 ranges;

    public static pointRoom createNewPR(VInt2 pos, VInt2 cons, string t, VInt2 ranges)
    {
        return new pointRoom
        {
            pos = pos,
            connectors = cons,
            lvlType = t,
            ranges = ranges
        };
    }

    /// <summary>
    /// Rooms on the highest row get 50000 added to both bounds when needFloor is set, so range
    /// (3,5) there gives "|Battle2:1:50003-50005"; a Start room with range (12,12) gives
    /// "Start:1:12" with no leading bar.
    /// </summary>
    public string getDesc()
    {
        var r = ranges;
        
        if (Singleton<LevelFactory>.Instance.needFloor && pos.y == Singleton<LevelFactory>.Instance.getRoomHeight())
        {
            r = r + new VInt2(50000, 50000);
        }
        
        var resultRange = r.x.ToString();
        if (r.y > r.x)
        {
            resultRange = string.Format("{0}-{1}", resultRange, r.y);
        }
        return (lvlType == "Start" ? "" : "|") + lvlType + ":1:" + resultRange;
    }
}

public class LevelFactory : Singleton<LevelFactory>
{
    private static bool COUNT_ROOM_ON = true;


    /// <summary>
    /// dirIndex, dirMark and dirVecs share one index order: 0 east, 1 west, 2 north, 3 south.
    /// </summary>
    private Dictionary<string, int> dirIndex;
    //dir _dirConnectors
    private char[] dirMark;

    private VInt2[] dirVecs;
    /// <summary>
    /// Maps a direction to its opposite side, e.g. 0 (east) to 1 (west).
    /// </summary>
    private int[] matchCon;
    /// <summary>
    /// Keyed by entry-side letter then exit-side letter; the value picks the BattleN room type and
    /// the config's battleN range. All twelve pairs of different letters are present.
    /// </summary>
    private Dictionary<string, int> pathIds;
    //配置
    private Cfgmap_level curLvlCfg;
    //当前生成的房间
    private Dictionary<VInt2, pointRoom> createdRooms;
    //房间顺序
    private List<VInt2> roomsSequence;
    //当前通路方向，方向正负就是用当前方向的反方向作为新房间通路进行落房
    private int curDir;
    private int startDir;
    //本次取关数量
    private int roomLimit;
    //最高房间到1的距离
    private int roomHeight;
    //地图生长是否优先上下
    private int mainDir;
    //记录最后出的路径
    private string finalPath;
    public bool needFloor;
    /// <summary>
    /// Per chain position, how often each room type appeared across generated chains; filled by
    /// getFinalPathStr, cleared by startCount, logged by markDownRoomSituation.
    /// </summary>
    private List<Dictionary<string, int>> roomSituationCount;

    public LevelFactory()
    {
        dirIndex = new Dictionary<string, int>
        {
            { "e", 0 },
            { "w", 1 },
            { "n", 2 },
            { "s", 3 }
        };
        dirMark = new char[] { 'e', 'w', 'n', 's' };
        dirVecs = new VInt2[] { new VInt2(1, 0), new VInt2(-1, 0), new VInt2(0, 1), new VInt2(0, -1) };
        matchCon = new int[] { 1, 0, 3, 2 };
        pathIds = new Dictionary<string, int>
        {
            { "sn", 2 },
            { "se", 5 },
            { "sw", 8 },
            { "ns", 1 },
            { "nw", 6 },
            { "ne", 7 },
            { "we", 4 },
            { "wn", 6 },
            { "ws", 8 },
            { "ew", 3 },
            { "es", 5 },
            { "en", 7 }
        };
        createdRooms = new Dictionary<VInt2, pointRoom>();
        roomsSequence = new List<VInt2>();
        roomSituationCount = new List<Dictionary<string, int>>();
    }

    public void startCount()
    {
        roomSituationCount.Clear();
    }
    public void markDownRoomSituation()
    {
        
        // Logs one line per chain position, e.g. "0 : |Start:3" after three chains.
        for (int i =0; i< roomSituationCount.Count; i++ ) {
            var dstr = string.Format("{0} : ", i);
            foreach (var pair in roomSituationCount[i])
            {
                dstr += string.Format("|{0}:{1}", pair.Key, pair.Value);
            }
        Debug.Log(dstr);
        }

    }
    public int getRoomHeight()
    {
        return roomHeight;
    }

    //lastPos出房方向的1
    private void createPointRoom(VInt2 lastPos, int from = -1)
    {
        //通路落到的网格
        var pPos = lastPos + (from == -1 ? VInt2.zero : getDirVec(from));
        int rCount;
        int pCount;
        // The room pPos was stepped from is always among its occupied neighbours, so the entry
        // side can never be chosen as the exit.
        var surround = getOrthDirRooms(pPos, out rCount, out pCount);
        var nextPositions = new List<VInt2>();

        for (var i = 0; i < surround.Length; i++)
        {
            if (surround[i])
                continue;
            //取可用通路最小的
            var _p = getDirVec(i);
            // For each free neighbour, t counts the empty cells around it; the ascending sort puts
            // the most enclosed candidates first.
            int __, t;
            getOrthDirRooms(pPos + _p, out __, out t);
            nextPositions.Add(new VInt2(i, t));
        }
        nextPositions.Sort((a, b) => { return a.y - b.y; });
        // A walk boxed in by its own rooms stops here; getChainByLevelID then starts it again.
        if (nextPositions.Count == 0)
            return;
        curDir = getNextDir(nextPositions.ToArray()); //下一个方向

        //定房间
        var pathNodeStr = new StringBuilder();
        // Entry side is the opposite of travel: moving east (from 0) enters through 'w', and
        // leaving north gives key "wn", id 6, type Battle6 with the cfg.battle6 range.
        pathNodeStr.Append(dirMark[matchCon[from]]);
        pathNodeStr.Append(dirMark[curDir]);
        var curPathId = pathIds[pathNodeStr.ToString()];
        var curPathType = string.Format("Battle{0}", curPathId);
        var curBattleArea = getBattleArea(curLvlCfg, curPathId);
        if (pPos.y > roomHeight)
            roomHeight = pPos.y;

        //创建路径节点
        createdRooms.Add(pPos, pointRoom.createNewPR(pPos, new VInt2(matchCon[from], curDir), curPathType,
            new VInt2(curBattleArea[0], curBattleArea[1])));
        // The limit counts Start too: with 4, Start plus the first battle room leave 2, so the
        // walk recurses; after the second battle room 1 is left and the end room is placed.
        roomsSequence.Add(pPos);
        //调用关闭
        if (roomLimit - createdRooms.Count > 1)
        {
            createPointRoom(pPos, curDir);
        }
        else if (roomLimit - createdRooms.Count == 1)
        {
            //如果上一节点横着走并且总节点剩余一个的话一定要在这定通路
            var endPos = (pPos + getDirVec(curDir));
            // endPos is free because curDir was picked among empty neighbours, so the Add below
            // cannot collide.
            if (endPos.y > roomHeight)
                roomHeight = endPos.y;
            //落终点
            createdRooms.Add(endPos, createEndRoom(endPos, new VInt2(matchCon[curDir], -1)));
            roomsSequence.Add(endPos);
        }
    }

    private pointRoom createEndRoom(VInt2 pos, VInt2 con)
    {
        // The end room takes its type from the level file of end[0] and uses end[0]..end[1] as its
        // range.
        var reader = Singleton<MapTopology>.Instance.getLevelFileDataByIdx(curLvlCfg.end[0].ToString());
        return pointRoom.createNewPR(pos, con, reader["_roomType"], new VInt2(curLvlCfg.end[0], curLvlCfg.end[1]));
    }

    //根据房间节点生成路径
    private string getFinalPathStr()
    {
        // Appends to finalPath, which getChainByLevelID resets to empty before each walk.
        for (var i = 0; i < roomsSequence.Count; i++)
        {
            finalPath += createdRooms[roomsSequence[i]].getDesc();

            //计数

            if (COUNT_ROOM_ON)
            {
                if (roomSituationCount.Count <= i)
                {
                    roomSituationCount.Add(new Dictionary<string, int>());
                }
                if (!roomSituationCount[i].ContainsKey(createdRooms[roomsSequence[i]].lvlType))
                {
                    roomSituationCount[i].Add(createdRooms[roomsSequence[i]].lvlType, 0);
                }
                roomSituationCount[i][createdRooms[roomsSequence[i]].lvlType] ++;
            }
        }

        return finalPath;
    }

    private bool pointRoomExists(pointRoom p)
    {
        return pointRoomExists(p.pos);
    }

    private bool pointRoomExists(VInt2 p)
    {
        return createdRooms.ContainsKey(p);
    }

    private int getDirInts(string dir)
    {
        if (dir == null || dir.Length == 0)
            return -1;
        return getDirInts(dir[0]);
    }

    private int getDirInts(char dir)
    {
        switch (dir)
        {
            case 'e': return 0;
            case 'w': return 1;
            case 'n': return 2;
            case 's': return 3;
            default: return -1;
        }
    }

    //所有下地的地点
    //可行动方向
    private int getNextDir(VInt2[] situations)
    {
        // mainDir 2 or 3 is a one-shot north or south preference: the first matching candidate
        // after index 0 is taken and mainDir becomes -1, so later steps go random. mainDir 1
        // prefers a horizontal candidate after index 0 on every step.
        if (mainDir > 1)
        {
            //两条通路方向

            for (var i = 1; i < situations.Length; i++)
            {
                if (situations[i].x == mainDir)
                {
                    //标记一次性
                    mainDir = -1;
                    return situations[i].x;
                }
            }
            //寻找主动方向失败随机取方向
            return situations[UnityEngine.Random.Range(0, situations.Length)].x;
        }

        else if (mainDir == 1)
        {
            for (var i = 1; i < situations.Length; i++)
            {
                if (situations[i].x < 2)
                {
                    return situations[i].x;
                }
            }

            //寻找主动方向失败随机取方向
            return situations[UnityEngine.Random.Range(0, situations.Length)].x;
        }
        else
            return situations[UnityEngine.Random.Range(0, situations.Length)].x;
    }

    /// <summary>
    /// Occupancy of the east, west, north and south neighbours in direction order, with occupied
    /// and free counts as out values.
    /// </summary>
    private bool[] getOrthDirRooms(VInt2 p, out int roomCount, out int pathCount)
    {
        roomCount = 0;
        pathCount = 0;
        var r = new bool[4];
        r[0] = pointRoomExists(p + VInt2.right);
        r[1] = pointRoomExists(p + VInt2.left);
        r[2] = pointRoomExists(p + VInt2.up);
        r[3] = pointRoomExists(p + VInt2.down);
        for (var i = 0; i < r.Length; i++)
        {
            if (r[i])
                roomCount++;
            else
                pathCount++;
        }

        return r;
    }

    private VInt2 getDirVec(int dir)
    {
        return dirVecs[dir];
    }

    private int getMatchConnector(int basecon)
    {
        if (basecon < 0 || basecon > 3)
            return -1;
        return matchCon[basecon];
    }

    //取到上下两边的口出现的地点
    private bool[] getHeadLevelDirs(int[] lvls)
    {
        var r = new bool[4];
        for (var i = 0; i < lvls.Length; i++)
        {
            //base0
            var placeHolder = lvls[i];
            // The last decimal digit is the direction index, e.g. 23 marks index 3 (south).
            var dir = placeHolder % 10;
            r[dir] = true;
        }

        return r;
    }


    //拼接地图levelref
    private string getPathNode(string type, int from, int to = 0)
    {
        // getPathNode("Battle1", 3, 5) gives "Battle1:1:3-5"; when to is not above from, only from
        // is written.
        if (to > from)
        {
            return string.Format("{0}:1:{1}-{2}", type, from, to);
        }

        return string.Format("{0}:1:{1}", type, from);
    }

    private int[] getBattleArea(Cfgmap_level cfg, int id)
    {
        switch (id)
        {
            case 1: return cfg.battle1;
            case 2: return cfg.battle2;
            case 3: return cfg.battle3;
            case 4: return cfg.battle4;
            case 5: return cfg.battle5;
            case 6: return cfg.battle6;
            case 7: return cfg.battle7;
            case 8: return cfg.battle8;
            default: return null;
        }
    }

    /// <summary>
    /// Returns the chain string, or null when the config, its start or end entries, or the chosen
    /// start room's file is missing; count is the total room count including Start and the end
    /// room.
    /// </summary>
    public string getChainByLevelID(int levelid, int count)
    {
        roomLimit = count;
        var nextLvl = Cfgmap_level.Get(levelid);
        if (nextLvl == null)
        {
            Debug.LogError(string.Format("地图level配置未找到，LEVEL ID:{0}", levelid));
            return null;
        }
        else if (nextLvl.start == null || nextLvl.end == null)
        {
            Debug.LogError(string.Format("地图level配置错误，丢失关键节点，LEVEL ID:{0}", levelid));
            return null;
        }
        //配置
        curLvlCfg = nextLvl;
        mainDir = curLvlCfg.maindir;
        // needFloor keeps the vertical preference for the whole chain, while getNextDir clears
        // mainDir once it is used.
        needFloor = mainDir > 1;

        //当前生成的房间
        createdRooms.Clear();
        //房间顺序
        roomsSequence.Clear();

        //最终通路表达式
        finalPath = "";

        //随机起点//通过数据创建丢到创建的里面
        int _sid = UnityEngine.Random.Range(curLvlCfg.start[0], curLvlCfg.start[curLvlCfg.start.Length - 1] + 1);

        // Random.Range with int bounds excludes its maximum, so the +1 above lets the start id be
        // any value from the first to the last start entry inclusive.
        var startLvl = Singleton<MapTopology>.Instance.getLevelFileDataByIdx(_sid.ToString());
        if (startLvl == null)
        {
            Debug.LogError(string.Format("未找到对应起点，LEVEL ID:{0}", levelid));
            return null;
        }
        //入口房间上存在的方向
        //地形编辑器已经保证只有一个入口点了
        //存储一次入口，不做处理//因为已经确定好了其中一个出口点…………||不需要出口配置了只需要完成一条可行路径
        foreach (var _dir in startLvl["_dirConnectors"].AsObject)
        {
            // Only the start room's first connector is used as the direction the chain leaves in.
            startDir = dirIndex[_dir.Key];
            break;
        }

        curDir = startDir;
        //存储第一个房间节点
        //只生成一个 Start跟End 起始终止点不需要随机
        var startPoint = pointRoom.createNewPR(VInt2.zero, new VInt2(-1, curDir), "Start", new VInt2(_sid, _sid));
        roomHeight = 0;
        createdRooms.Add(VInt2.zero, startPoint);
        roomsSequence.Add(VInt2.zero);
        //随机落点岔路
        createPointRoom(VInt2.zero, curDir);
        // A walk that got boxed in stops short of the limit; the whole chain is then rebuilt from
        // a new random start, repeating until a walk completes.
        if (createdRooms.Count < roomLimit)
            return getChainByLevelID(levelid, count);
        //最终地图节点字符串拼接
        getFinalPathStr();

        return finalPath;
    }

    private byte resetWallVal(byte val)
    {
            return val;
    }

    private byte resetWallValLongTepe(long val)
    {
        return resetWallVal((byte)val);
    }

    //所有的层级描述数据
    public JSONObject readLevelJson(string path)
    {
        // A .json path is passed in but the binary .gd file is read; on iPhone, when it is not
        // under the asset root, the streaming assets copy is used.
        path = path.Replace(".json", ".gd");
        string filePath = FileUtils.GetAssetRoot() + path;
        if (Application.platform == RuntimePlatform.IPhonePlayer && !File.Exists(filePath)) {
            filePath = Application.streamingAssetsPath + path;
        }
        var s = File.Open(filePath, FileMode.Open);
        var result = (JSONObject)JSONObject.DeserializeBinary(new BinaryReader(s));
        s.Close();
        return result;
    }

    private bool isCollider(byte val){
        return val == 1 ||val == 2;
    }

    //创建完一个房间，丢到表现层
    public Room createSingleLevel(string path, JSONObject lvlobj = null)
    {
        // The description file is chosen by map style and the room's _idx; path only selects the
        // prefab.
        var innerPath = "/OriginalFile/MapDsc/" + Singleton<MapMgr>.Instance.mapStyle + "-" + (string)lvlobj["_idx"] +
                        ".json";
        var cacheLevelFile = readLevelJson(innerPath);
        if (cacheLevelFile == null)
            return null;
        var resPathDic = new Dictionary<string, string>();
        foreach (var p in cacheLevelFile["_resPathes"].AsObject)
        {
            if (p.Value != null)
                resPathDic.Add(p.Key, p.Value);
        }

        var groundInfos = cacheLevelFile["_groundInfo"].AsByteArray;
        // Only the first room of a map style that carries _Sorting fills that style's layer order,
        // mapping each layer name to its list position.
        if (!Singleton<MapMgr>.Instance.layerSortings.ContainsKey(Singleton<MapMgr>.Instance.mapStyle) &&
            cacheLevelFile.HasKey("_Sorting"))
        {
            var orders = new Dictionary<string, int>();
            for (var i = 0; i < cacheLevelFile["_Sorting"].AsArray.Count; i++)
            {
                orders.Add(cacheLevelFile["_Sorting"].AsArray[i], i);
            }

            Singleton<MapMgr>.Instance.layerSortings.Add(Singleton<MapMgr>.Instance.mapStyle, orders);
        }

        var entTiles = cacheLevelFile.HasKey("_entTiles") ? cacheLevelFile["_entTiles"].AsStringArray : null;
        //物理像素
        //物理格子
        var rGrids = new byte[groundInfos.Length];
        // Each packed ground byte splits into a grid value and a bit field; setGroundInfo later
        // packs the possibly changed value back with the same bits.
        var rGridBit = new byte[groundInfos.Length];
        //转换物理层数据
        for (var i = 0; i < groundInfos.Length; i++)
        {
            var realResult = LdtkMap.Tools.getGroundInfo(groundInfos[i]);
            rGrids[i] = realResult[0];
            rGridBit[i] = realResult[1];
        }

        //实例化场景
        GameObject l;
        // Outside play mode the prefab comes from Resources; at runtime ResCenter loads it with
        // the .ldtkl suffix.
        if (!Application.isPlaying)
        {
            l = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
        }
        else
        {
            l = UnityEngine.Object.Instantiate(ResCenter.Instance.Load<GameObject>(path + ".ldtkl"));
        }

        //设配置
        var r = l.AddComponent<Room>();
        r._PathDic = resPathDic;

        r.entTileList = entTiles;
        //是否有水面
        r.hasWater = cacheLevelFile["_hasWater"];
        r.init();
        // The room name is the text after the first "ID_", else after "Level_", up to any later
        // occurrence: "Maps/ID_12" gives "12".
        if (path.IndexOf("ID_") > -1)
        {
            r._roomName = path.Replace("ID_", "@").Split('@')[1];
        }
        else if (path.IndexOf("Level_") > -1)
        {
            r._roomName = path.Replace("Level_", "@").Split('@')[1];
        }

        //地图数据二次拷贝
        r._groundIntGrids = new byte[groundInfos.Length];
        //地形数据矩阵
        var t = new VInt2(Mathf.FloorToInt(r._borderSize.x), Mathf.FloorToInt(r._borderSize.y));
        // Cells outside the grid read as this value in the neighbour checks below.
        byte w = 1;
        LdtkMap.Grid gs = new LdtkMap.Grid();
        gs.hasSide = false;
        for (var i = 0; i < groundInfos.Length; i++)
        {
            var tv = resetWallValLongTepe(rGrids[i]);
            gs.hasSide = false;
            // Cells are stored row by row from row 0; with width 10, i = 25 is column 5, row 2.
            var gx = i % t.x;
            var gy = i / t.x;
            //数据表现层拷贝
            if (tv == 1)
            {

                // A cell of value 1 on an outer column or row clears that side's cut flag.
                if (gx == 0 && r.cutLeft) {r.cutLeft = false;}
                if (gx == t.x -1 && r.cutRight) {r.cutRight = false;}
                if (gy == 0 && r.cutTop) {r.cutTop = false;}
                if (gy == t.y- 1 && r.cutBottom) {r.cutBottom = false;}
            }
            if (tv == 1 || tv == 2)
            {
       
                byte above = w;
                byte left = w;
                byte down = w;
                byte up = w;
                byte left2 = w;
                // Despite their names, left and down are the previous and next column, above and
                // up the cells one and two rows back, and left2 one row on; past the grid edge
                // each reads as 1.
                left = (gx == 0) ? w : rGrids[i - 1];
                down = (gx == t.x - 1) ? w : rGrids[i + 1];
                above = (gy == 0) ? w : rGrids[i - (t.x)];
                up = (gy <= 1)? w: rGrids[i - t.x*2];
                left2 = (gy == t.y - 1)? w: rGrids[i + t.x];
                // hasSide is set when at least one direct neighbour is 0 and at least one is 1 or
                // 2, so the cell borders both open space and a collider.
                if (above * down * left2 * left == 0)
                {
                if (isCollider(above) || isCollider(left2) || isCollider(down) || isCollider(left))
                {
                    gs.hasSide = true;
                }
                }
                // Picks cells whose two rows back are empty and with exactly one side column
                // filled.
                if (above + up == 0 && left * down == 0 && (left+down) >0)
                {
                    //判断两边上方格子
                    bool judged = false;
                    if (left > 0)
                    {
                        
                        for (var k = 1; k <= 3; k++)
                        {
                            // With left filled, the next column is scanned one to three rows on;
                            // with width 10 and i = 25 that is cells 36, 46, 56. A 1 or 2 there,
                            // or leaving the array, keeps the value; otherwise 1 becomes 8 and 2
                            // becomes 10.
                            var ld = t.x * k + 1;
                            if (i + ld >= 0  && i + ld < rGrids.Length)
                            {
                                var t1 = resetWallValLongTepe(rGrids[i + ld]);
                                if (t1 == 1 || t1 == 2)
                                {
                                    judged = true;
                                    break;
                                }
                            }
                            else
                            {
                                judged = true;
                                break;
                            }
                        }
                        if (!judged)
                        {
                            tv = (tv == 1)? (byte)8 :(byte) 10;
                        }
                    }
                    else if (down > 0)
                    {
                        for (var k = 1; k <= 3; k++)
                        {
                            // Mirror case: the previous column is scanned one to three rows on,
                            // and an open run turns 1 into 7 and 2 into 9.
                            var ld = t.x * k - 1;
                            if (i + ld >= 0 && i + ld < rGrids.Length)
                            {
                                var t1 = resetWallValLongTepe(rGrids[i + ld]);
                                if (t1 == 1 || t1 == 2)
                                {
                                    judged = true;
                                    break;
                                }
                            }
                            else
                            {
                                judged = true;
                                break;
                            }
                        }

                        if (!judged)
                        {
                            tv = (tv == 1)? (byte)7 :(byte) 9;
                        }
                    }
                    
                }
                
            }

            var transifgroundinfo = LdtkMap.Tools.setGroundInfo(tv, rGridBit[i]);
            //地形顶层
            //物理地形
            if (transifgroundinfo > 0)
            {
                // realval keeps the pair as read and val the adjusted one; pos flips rows so data
                // row 0 gets the highest y.
                gs.realval =  new byte[]{rGrids[i], rGridBit[i]};
                gs.val =  new byte[]{tv, rGridBit[i]};
                gs.pos = new VInt2(gx,  t.y - 1 - gy);
                gs.wpos = VInt2.zero;
                gs.groundinfo = transifgroundinfo;
                r.collideGrids.Add(gs);
            }
            
            // Every cell gets its packed value here, while only nonzero ones became collision
            // entries.
            r._groundIntGrids[i] = transifgroundinfo;
        }

        return r;
    }
}
