/*
 * Loads a JSON array of room groups from the configured file once. It then copies the group whose
 * _MapStyle matches the chosen style into styleLevels, an object mapping each room type to an
 * array of rooms. Query methods filter one type's array, every room of the style, or an array the
 * caller passes, and keep the rooms that pass one of the filter delegates. Those delegates read
 * each room's _dirConnectors, _path and _idx fields. MapStyle has to be set before type, name or
 * index lookups, since they read styleLevels, which starts empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using Object = System.Object;

namespace LdtkMap
{
    public class MapTopology : Singleton<MapTopology>
    {
        #region style 

        /// <summary>
        /// Current style name, compared against each group's _MapStyle entry when MapStyle is set.
        /// </summary>
        String _MapStyle;

        /// <summary>
        /// Reads the file only while allLevels is empty, so repeated calls do not reparse it. A
        /// null path only logs an error and leaves allLevels empty.
        /// </summary>
        public void init()
        {
            if (allLevels.Count <= 0)
            {
                string cfpath = Tools.configFiguredPath();
                if (cfpath != null)
                {
                    string classifyMapLevelStr = File.ReadAllText(cfpath);
                    // The parsed root is cast to JSONArray, so the file must hold an array at its
                    // top level.
                    allLevels = (JSONArray)JSONArray.Parse((classifyMapLevelStr));
                }
                else
                {
                    Debug.LogError($"DID NOT FIND MAP CONFIG ${cfpath}");
                }
            }
        }
        
        public string MapStyle
        {
            get => _MapStyle;
            // Runs init, then tries loading again if allLevels is still empty, this time checking
            // File.Exists first. The first group whose _MapStyle equals the new value becomes
            // styleLevels. If no group matches, styleLevels keeps whatever group it held before.
            set
            {
                init();
                _MapStyle = value;
                if (allLevels.Count <= 0)
                {
                    string path = Tools.configFiguredPath();
                    if (File.Exists(path))
                    {
                        string classifyMapLevelStr = File.ReadAllText(path);
                        allLevels = (JSONArray)JSONArray.Parse((classifyMapLevelStr));
                        Debug.LogError($"Map style count : {allLevels.Count}");
                    }
                    else
                    {
                        Debug.LogError($"DID NOT FIND MAP CONFIG ${path}");
                    }
                }

                foreach (var levelContainer in allLevels)
                {
                    JSONObject styleLevelSet = (JSONObject)levelContainer;
                    JSONString defaultVal = new JSONString("");
                    // A group without a _MapStyle key yields defaultVal, so it matches only an
                    // empty style name.
                    var tmpStyle = styleLevelSet.AsObject.GetValueOrDefault("_MapStyle",defaultVal);
                    if (tmpStyle.Value == _MapStyle)
                    {
                        styleLevels = styleLevelSet;
                        break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Top-level config array with one object per style group; an empty array means the config
        /// has not been loaded yet.
        /// </summary>
        public JSONArray allLevels = new JSONArray();
        
        /// <summary>
        /// The selected style group: each room type key holds an array of room objects.
        /// </summary>
        public JSONObject styleLevels = new JSONObject();
        
        // 获取匹配房间
        public JSONArray getAllRoomByType(string t)
        {
            // When type t is absent, the new empty array is returned in its place, so callers
            // never get null.
            JSONArray jArr = new JSONArray();
            jArr = (JSONArray)styleLevels.GetValueOrDefault(t, jArr);
            return jArr;
        }
        
        // Every room of the current style: the connector filters' source when none is given.
        JSONArray getStyleRooms()
        {
            // Flattens every type's array into one new array in type order, so a room listed under
            // two types appears twice.
            JSONArray rooms = new JSONArray();
            foreach (var roomTyped in styleLevels)
            {
                foreach (var styledRoom in roomTyped.Value)
                {
                    rooms.Add(styledRoom.Value);
                }
            }
            return rooms;
        }

        // 节点获取“兼容匹配”可连接房间，需要房间可以被随机colInfo->dir方向 插入colInfo->count的外口
        // colInfo `0,0` 房间左边的一个接口
        public JSONArray getUnexceptbleRoom(connector con, JSONArray srclvls = null)
        {
            // A null or empty source falls back to every room of the current style, so an empty
            // filtered group widens the search instead of returning nothing.
            if (srclvls == null || srclvls.Count == 0)
            {
                srclvls = getStyleRooms();
            }
            // Keeps the rooms for which unexceptbleFilter holds, collected into a new array in
            // source order.
            JSONArray detectedValues = new JSONArray();
            foreach (var e in srclvls)
            {
                JSONObject room = (JSONObject)e.Value;
                if (unexceptbleFilter(room, con))
                {
                    detectedValues.Add(room);
                }
            }

            return detectedValues;
        }
        
        // 节点获取匹配的匹配房间树节点需要的房间
        // information `0,0` 房间左边的一个接口
        public JSONArray getAllMatchRoom(connector con, JSONArray srclvls = null)
        {
            // Same fallback as the other connector queries: a null or empty source becomes every
            // room of the style.
            if (srclvls == null || srclvls.Count == 0)
            {
                srclvls = getStyleRooms();
            }
            // Keeps rooms whose con._dir side holds at most one connector, and that connector's
            // _count equals con._count; a side with no connectors is rejected.
            JSONArray detectedValues = new JSONArray();
            foreach (var e in srclvls)
            {
                JSONObject room = (JSONObject)e.Value;
                if (connectorFilter(room, con))
                {
                    detectedValues.Add(room);
                }
            }

            return detectedValues;
        }

        //匹配出口(2方向都有)
        public JSONArray getPassRoom(connector con, JSONArray srclvls = null)
        {
            if (srclvls == null || srclvls.Count == 0)
            {
                srclvls = getStyleRooms();
            }
            // Keeps rooms whose con._dir side and the side Tools.CONNECTOR_MAP pairs with it each
            // hold one connector of con's count.
            JSONArray detectedValues = new JSONArray();
            foreach (var e in srclvls)
            {
                JSONObject room = (JSONObject)e.Value;
                if(passFilter(room,con))
                {
                    detectedValues.Add(room);
                }
            }
                
            return detectedValues;
        }

        /// <summary>
        /// Returns the first room of type tp whose _path contains lname, or null. Because the match
        /// is a substring test, a short name can match a longer path listed earlier.
        /// </summary>
        public JSONObject getStyledLevelFileDataByName(string tp, string lname)
        {
            JSONArray clusterDatas = getAllRoomByType(tp);
            foreach (var e in clusterDatas)
            {
                JSONObject room = (JSONObject)e.Value;
                if (nameFilter(room, lname))
                {
                    return room;
                }
            }

            return null;
        }

        //从样式获取对应房间
        public JSONArray getStyledLevelFileDataByIdxArea(string tp, int[] idxArea)
        {
            JSONArray clusterDatas = getAllRoomByType(tp);
            // An empty idxArea means no range was given, so the whole type array comes back
            // unfiltered.
            if (idxArea.Length == 0)
            {
                return clusterDatas;
            }
            // With one value, a room's _idx must equal it; with two, _idx must lie in the
            // inclusive range, e.g. {3,7} keeps 3 through 7.
            JSONArray detetedValues = new JSONArray();
            foreach (var e in clusterDatas)
            {
                JSONObject room = (JSONObject)e.Value;
                if (idxAreaFilter(room, idxArea))
                {
                    detetedValues.Add(room);
                }
            }

            return detetedValues;
        }

        public JSONObject getLevelFileDataByName(string lname)
        {
            // Searches every type array of the style in order and returns the first room whose
            // _path contains lname, or null.
            foreach (var roomTyped in styleLevels)
            {
                foreach (var room in roomTyped.Value)
                {
                    JSONObject r = (JSONObject)room.Value;
                    if (nameFilter(r, lname))
                    {
                        return r;
                    }
                }
            }

            return null;
        }

        public JSONObject getLevelFileDataByIdx(string idx)
        {
            // Same walk as the name lookup but needs an exact _idx string match, so "07" and "7"
            // differ.
            foreach (var roomTyped in styleLevels)
            {
                foreach (var room in roomTyped.Value)
                {
                    JSONObject r = (JSONObject)room.Value;
                    if (idxFilter(r, idx))
                    {
                        return r;
                    }
                }
            }

            return null;
        }

        //组内按外口数量完全匹配
        public JSONArray getNumMatchConInGroup(JSONArray jarr, int count)
        {
            // An empty group is returned as the same object. Otherwise a new array holds the rooms
            // with exactly count open connectors.
            if (jarr.Count == 0)
            {
                return jarr;
            }
            JSONArray detectedValues = new JSONArray();
            foreach (var e in jarr)
            {
                JSONObject room = (JSONObject)e.Value;
                if (connectorNumFilter(room, count))
                {
                    detectedValues.Add(room);
                }
            }

            return detectedValues;
        }

        //组内按外口数量不少于count匹配
        public JSONArray getNumLessConInGroup(JSONArray jarr, int count)
        {
            // Keeps rooms whose connector total is at least count, e.g. count 2 keeps a room with
            // three connectors; an empty group comes back unchanged.
            if (jarr.Count == 0)
            {
                return jarr;
            }
            JSONArray detectedValues = new JSONArray();
            foreach (var e in jarr)
            {
                JSONObject room = (JSONObject)e.Value;
                if (connectorNumLessFilter(room, count))
                {
                    detectedValues.Add(room);
                }
            }

            return detectedValues;
        }


        #region conn comparer
        public levelFileFilter<connector> connectorFilter = delegate(JSONObject lvlObj, connector con)
        {
            // Reads the connector list on con's side; more than one connector there disqualifies
            // the room outright.
            var c = lvlObj["_dirConnectors"].AsObject[con._dir].AsArray;
            if (c.Count > 1)
            {
                return false;
            }
            foreach (var cc in c)
            {
                JSONObject icon = (JSONObject)cc.Value;
                if (icon["_count"].AsInt == con._count)
                {
                    return true;
                }
            }
            return false;
        };
        
        public levelFileFilter<connector> unexceptbleFilter = delegate(JSONObject lvlObj, connector con)
        {
            // A room with no entry for con's side passes. Otherwise it is rejected only when some
            // connector on that side has con's count.
            JSONObject c = lvlObj["_dirConnectors"].AsObject;

            if (c[con._dir] == null)
            {
                return true;
            }
            foreach (var cc in c[con._dir].AsArray)
            {
                JSONObject icon =(JSONObject) cc.Value;
                if (icon["_count"].AsInt == con._count)
                {
                    return false;
                }
            }
            return true;
        };
        
        public levelFileFilter<connector> passFilter = delegate(JSONObject lvlObj, connector con)
        {
            var c = lvlObj["_dirConnectors"].AsObject;
            var up = c[con._dir].AsArray;
            // CONNECTOR_MAP gives the side paired with con._dir, so the filter checks both the
            // requested side and its pair.
            var down = c[Tools.CONNECTOR_MAP[con._dir]].AsArray;
            // Rejects when either side holds several connectors; otherwise the single entries
            // are compared.
            if (up.Count > 1 || down.Count > 1)
            {
                return false;
            }

            return up[0]["_count"].AsInt == con._count && down[0]["_count"].AsInt == con._count;
        };
        #endregion

        #region compares
        //名字过滤
        public levelFileFilter<string> nameFilter = delegate(JSONObject lvlObj, string name)
        {
            return ((string)lvlObj["_path"]).Contains(name);
        };
        
        public levelFileFilter<string> idxFilter = delegate(JSONObject lvlObj, string idx)
        {
            return ((string)lvlObj["_idx"]).Equals(idx);
        };

        //id段
        public levelFileFilter<int[]> idxAreaFilter = delegate(JSONObject lvlObj, int[] idxArea)
        {
            // _idx is stored as a string and parsed here; a non-numeric _idx makes int.Parse throw
            // FormatException.
            var idxnumber = int.Parse((string)lvlObj["_idx"]);
            
            // One value means an exact match; otherwise only the first two entries are read, as an
            // inclusive lower and upper bound.
            if (idxArea.Length == 1)
            {
                return idxnumber.Equals(idxArea[0]);
            }
            return idxnumber >= idxArea[0] && idxnumber <= idxArea[1];
        };

        //房间外口数量过滤
        public levelFileFilter<int> connectorNumFilter = delegate(JSONObject lvlObj, int count)
        {
            // Counts connectors on all sides whose _count is above zero, so a connector with
            // _count 0 is skipped; e.g. counts 2, 0 and 1 give 2.
            var d = lvlObj["_dirConnectors"].AsObject;
            int foundNum = 0;
            foreach (var dd in d)
            {
                foreach (var ddd in dd.Value.AsArray)
                {
                    foundNum += int.Parse(ddd.Value["_count"]) > 0 ? 1 : 0;
                }
            }

            return foundNum == count;
        };
        
        //房间外口数量严格_以上, 用来限制可以封死房间
        public levelFileFilter<int> connectorNumLessFilter = delegate(JSONObject lvlObj, int count)
        {
            // Counts every connector entry whatever its _count, unlike the exact filter, and
            // passes when the total reaches count.
            var d = lvlObj["_dirConnectors"].AsObject;
            int foundNum = 0;
            foreach (var dd in d)
            {
                foundNum += dd.Value.AsArray.Count;
            }
            return foundNum >= count;
        };
        #endregion
        
        /// <summary>
        /// Shared shape for the room filters: a room object and a criterion in, whether to keep the
        /// room out.
        /// </summary>
        public delegate bool levelFileFilter<T>(JSONObject lvl, T val);
        
    }
}
