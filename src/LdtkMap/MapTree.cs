/*
 * Builds a binary tree of room nodes from level description strings. A node's left chain holds the
 * rooms that follow in sequence, and a right child starts a branch loaded from another level
 * config. Each node carries parsed description data, a cached list of candidate rooms from
 * MapTopology and, once placed, a Room created through LevelLoader. MapTree is a singleton that
 * owns the head and gives each new node an index from createCount, which createMapTree resets
 * before building. Trees can be saved as nested SimpleMapTreeNode copies and restored, or rebuilt
 * from preorder and inorder strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LdtkMap
{
    /// <summary>
    /// Parsed form of one description item such as "Type:range": roomType is the text before the
    /// colon, idxArea the text after it, baseDsc the raw text, and subStyle comes from the branch
    /// config.
    /// </summary>
    [System.Serializable]
    public struct MapTreeNodeData
    {
        public string baseDsc;
        public string roomType;
        public string idxArea;
        public string subStyle;
        

        public bool isNull()
        {
            // A missing, empty or bare ":" description counts as empty, and such children are not
            // counted when sizing connector needs.
            return baseDsc == null || baseDsc.Length == 0 || baseDsc==":";
        }
        
        public string toString()
        {
            // Gives only type and range; baseDsc and subStyle are left out.
            return roomType + " : " + idxArea;
        }

        public MapTreeNodeData clone()
        {
            MapTreeNodeData cloneData;
            // Copies each string and keeps null fields as null.
            cloneData.roomType = roomType == null ? null : String.Copy(roomType);
            cloneData.idxArea = idxArea == null ? null : String.Copy(idxArea);
            cloneData.baseDsc = baseDsc == null ? null : String.Copy(baseDsc);
            cloneData.subStyle = subStyle == null ? null : String.Copy(subStyle);

            return cloneData;
        }
        
    }

    
    
    /// <summary>
    /// One tree node. tType records whether it is the head, a left child or a right child, and
    /// findCloseCrossingNode relies on this to find where a branch starts.
    /// </summary>
    public class MapTreeNode
    {
        private MapTreeNodeData data;

        private Room lvlObj;
        private JSONArray lvlArr;
        private MapTreeNode parent;
        private MapTreeNode lChild;
        private MapTreeNode rChild;
        private TreeNodeType tType;

        /// <summary>
        /// Creation number drawn from MapTree.createCount; reading that property increments it, so
        /// each constructor consumes one number.
        /// </summary>
        public byte idx;
        
        //边连接树
        public MapTreeNode (MapTreeNodeData val,MapTreeNode lp,MapTreeNode rp)
        {
            data = val;
            lChild = lp;
            rChild = rp;
            parent = null;
            idx = MapTree.Instance.createCount;

        }
        
        //点连接点，上级再添加
        public MapTreeNode (MapTreeNode lp,MapTreeNode rp)
        {
            // Sets neither this node's Parent nor the children's Parent links; the caller has to
            // link them.
            data = new MapTreeNodeData();
            lChild = lp;
            rChild = rp;
            idx = MapTree.Instance.createCount;
        }
        //点连接点，上级再添加
        public MapTreeNode (MapTreeNodeData val)
        {
            data = val;
            lChild = null;
            rChild = null;
            idx = MapTree.Instance.createCount;

        }
        public MapTreeNode()
        {
            data = new MapTreeNodeData();
            lChild = null;
            rChild = null;
            idx = MapTree.Instance.createCount;
        }

        public void setTreeNodeType(TreeNodeType t)
        {
            tType = t;
        }

        public TreeNodeType getTreeNodeType()
        {
            return tType;
        }

        public bool isNull()
        {
            return data.isNull();
        }

        #region Cell
        
        public MapTreeNodeData Data
        {
            get => data;
            set => data = value;
        }

        public Room RoomMono
        {
            get => lvlObj;    
            set => lvlObj = value;
        }

        public MapTreeNode LChild
        {
            get => lChild;
            set => lChild = value;
        }

        public MapTreeNode RChild
        {
            get => rChild;
            set => rChild = value;
        }

        public MapTreeNode Parent
        {
            get => parent;
            set => parent = value;
        }

        public JSONArray pathes
        {
            get =>lvlArr;
            set => lvlArr= value;
        }

        #endregion
        /// <summary>
        /// Returns true at once when a Room already exists. Otherwise it asks LevelLoader to build
        /// one next to the parent's Room (null for the head or an unplaced parent), which is stored
        /// into lvlObj through the out argument.
        /// </summary>
        public bool createSelfRoomMono()
        {
            if (RoomMono != null)
            {
                return true;
            }

            Room p = parent != null ? parent.RoomMono : null;
            
            
            return Singleton<LevelLoader>.Instance.createNewRoomNode(this,p, out lvlObj);
        }
        
        
        //起始和叶子都得有一个下口
        public JSONArray getVarialblePathes()
        {
            // Candidates are cached in pathes. A non-empty cache is returned without requerying,
            // so Clear must run before the node can pick from fresh data.
            if (pathes != null && pathes.Count > 0)
            {
                return this.pathes;
            }

            // Required connector count: one entry connector for any non-Start room, plus one per
            // non-empty child. For example, a middle room with a left child and a right branch
            // needs 3, and a Start with one child needs 1.
            int i = Data.roomType.Equals("Start") ? 0 : 1;
            int j = 0;
            j += LChild != null && !LChild.Data.isNull() ? 1 : 0;
            j += RChild != null && !RChild.Data.isNull() ? 1 : 0;
            
            int[] idxArray = new int[]{};
            // "3-7" becomes {3,7} and "5" becomes {5}. An empty idxArea leaves the array empty, so
            // every room of the type qualifies.
            if (Data.idxArea.Contains("-"))
            {
                string[] tid = Data.idxArea.Split('-');
                idxArray = new int[tid.Length];
                idxArray[0] = int.Parse(tid[0]);
                idxArray[1] = int.Parse(tid[1]);
                
            }else if (Data.idxArea.Length > 0)
            {
                idxArray = new int[]{int.Parse(Data.idxArea)};
            }
            
            
            // Filters by type and index range first, then keeps the rooms with at least i+j
            // connectors.
            pathes = MapTopology.Instance.getStyledLevelFileDataByIdxArea(Data.roomType, idxArray);
            pathes = MapTopology.Instance.getNumLessConInGroup(pathes, i+j);
            
            // An empty result is logged with the tree config id and still returned. Since the
            // cache holds no rooms, the next call queries again.
            if (pathes.Count == 0)
            {
                Debug.LogError(
                    $"未找到符合{i+j}接口数量的{Data.roomType}类型房间,map_level配置ID:{MapMgr.Instance.curMapCfg.treeId},查询ldtk文件ID段:{Data.idxArea}" );
            }
            return pathes;
        }

        public void Clear()
        {
            // Drops the Room reference and empties the candidate array; the Room object itself is
            // only unreferenced here.
            this.lvlObj = null;
            if (pathes != null)
            {
                pathes.Clear();
                pathes = null;
            }
        }

        public SimpleMapTreeNode simpledMapTreeNode()
        {
            // A placed node keeps only the candidate whose _idx equals the Room's _roomName, as
            // JSON text; if none matches, the single slot stays null. An unplaced node keeps every
            // candidate as strings. Children are copied recursively.
            SimpleMapTreeNode simpleMapTreeNode = new SimpleMapTreeNode();
            simpleMapTreeNode.data = Data.clone();
            if (RoomMono != null)
            {
                simpleMapTreeNode.pathes = new string[1];
                for(int i=0;i<pathes.Count;i++)
                {
                    if ((string)pathes[i]["_idx"] == RoomMono._roomName)
                    {
                        simpleMapTreeNode.pathes[0] = pathes[i].ToString();
                        break;
                    }
                }
            }
            else
            {
                simpleMapTreeNode.pathes = ((JSONArray)pathes.Clone()
                    ).AsStringArray;
            }
            
            if (LChild != null )
            {
                simpleMapTreeNode.lChild = LChild.simpledMapTreeNode();
            }

            if (RChild != null )
            {
                simpleMapTreeNode.rChild = RChild.simpledMapTreeNode();
            }
            return simpleMapTreeNode;
        }
    }

    /// <summary>
    /// Serializable snapshot of a subtree, holding the data and the candidate rooms as JSON
    /// strings; getSavedTreeCopy parses it back into nodes.
    /// </summary>
    [System.Serializable]
    public class SimpleMapTreeNode
    {
        public MapTreeNodeData data;

        public string[] pathes; 
        public SimpleMapTreeNode lChild;
        public SimpleMapTreeNode rChild;
    }

    public class MapTree:Singleton<MapTree>
    {
        byte _createCount = 0;
        /// <summary>
        /// Reading increments before returning, so after a reset to 0 the first node created gets
        /// 1.
        /// </summary>
        public byte createCount
        {
            get
            {
                _createCount++;
                return _createCount;
            }
            set=>_createCount = value;
        }
        private MapTreeNode head;

        public MapTreeNode Head
        {
            get => head;
            set =>head = value;
        }
        
        public MapTree()
        {
            head = null;
        }


        // 创建HEAD节点， 参数为root的值
        public void createHead(MapTreeNodeData d)
        {
            // The head is marked Start and has no Parent, which is where upward walks stop.
            head = new MapTreeNode(d);
            head.setTreeNodeType(TreeNodeType.Start);
        }
        
        // 创建HEAD节点， 参数为root的值和左右两个子树
        public void createHead(MapTreeNodeData d, MapTreeNode lp, MapTreeNode rp)
        {
            head = new MapTreeNode(d,lp,rp);
            head.setTreeNodeType(TreeNodeType.Start);
        }

        // 判断一棵树是否为空树
        public bool isEmpty()
        {
            return head == null;
        }

        // 返回二叉树的根节点
        public MapTreeNode Root()
        {
            return head;
        }

        // 返回p的x左子树
        public MapTreeNode getLChild(MapTreeNode p)
        {
            return p.LChild;
        }

        // 返回p的右子树
        public MapTreeNode getRChild(MapTreeNode p)
        {
            return p.RChild;
        }

        // 插入左子树
        public MapTreeNode InsertL(MapTreeNodeData d, MapTreeNode p)
        {
            // Splices the new node between p and p's old left child, which moves down to become
            // the new node's left child; AddL instead refuses when p already has one.
            MapTreeNode newNode = new MapTreeNode(d);
            newNode.setTreeNodeType(TreeNodeType.LChild);
            newNode.LChild = p.LChild;
            newNode.Parent = p;
            // The moved child, if there is one, takes the new node as parent.
            if (newNode.LChild != null)
            {
                newNode.LChild.Parent = newNode;
            }
            p.LChild = newNode;
            return p.LChild;
        }

        // 插入p的右子树
        public MapTreeNode InsertR(MapTreeNodeData d, MapTreeNode p)
        {
            MapTreeNode newNode = new MapTreeNode(d);
            newNode.setTreeNodeType(TreeNodeType.RChild);
            newNode.RChild = p.RChild;
            newNode.Parent = p;
            if (newNode.RChild != null)
            {
                newNode.RChild.Parent = newNode;
            }
            p.RChild = newNode;
            return p.RChild;
        }

        // 添加左子树
        public MapTreeNode AddL(MapTreeNodeData d, MapTreeNode p)
        {
            // Returns null rather than replacing an existing left child.
            if (p.LChild != null)
            {
                return null;
            }

            MapTreeNode newNode = new MapTreeNode(d);
            newNode.setTreeNodeType(TreeNodeType.LChild);
            p.LChild = newNode;
            p.LChild.Parent = p;
            return p.LChild;
        }

        // 添加p的右子树
        public MapTreeNode AddR(MapTreeNodeData d, MapTreeNode p)
        {
            if (p.RChild != null)
            {
                return null;
            }

            MapTreeNode newNode = new MapTreeNode(d);
            newNode.setTreeNodeType(TreeNodeType.RChild);
            p.RChild = newNode;
            p.RChild.Parent = p;
            return p.RChild;
        }

        // 删除左子树
        public MapTreeNode DeleteL(MapTreeNode p)
        {
            // Detaches and returns the subtree; the child's Parent link still points at p.
            if (p == null || p.LChild == null)
            {
                return null;
            }

            MapTreeNode td = p.LChild;
            p.LChild = null;
            return td;
        }

        // 删除右子树
        public MapTreeNode DeleteR(MapTreeNode p)
        {
            if (p == null || p.RChild == null)
            {
                return null;
            }

            MapTreeNode td = p.RChild;
            p.RChild = null;
            return td;
        }

        //向下检索
        public MapTreeNode Search(MapTreeNode root, MapTreeNodeData value)
        {
            // Compares the whole MapTreeNodeData by value, so all four strings must be equal. The
            // left subtree is searched completely before the right, and the first match in that
            // order wins.
            MapTreeNode p = root;
            if (p != null) // 搜索条件  
            {
                if (p.Data.Equals(value))
                {
                    return p;
                }
                MapTreeNode found = null;
                // 向左走  
                if (p.LChild != null)
                {
                    found = Search(p.LChild, value);
                }
                // 向右走  
                if (found == null && p.RChild != null)
                {
                    found = Search(p.RChild, value);
                }
                return found;
            }

            return null;
        }

        //判断结点是否为叶子结点
        public bool IsLeaf(MapTreeNode p)
        {
            // A null node is not a leaf.
            if (p != null && p.RChild == null && p.LChild == null)
            {
                return true;
            }

            return false;
        }

        //先序遍历
        public void preorder(MapTreeNode ptr, CallBackWithMapTreeNode executing)
        {
            if (ptr == null)
            {
                return;
            }

            if (ptr != null)
            {
                executing(ptr);
                preorder(ptr.LChild, executing);
                preorder(ptr.RChild, executing);
            }
        }
        
        //先序遍历，布尔器限制型
        public void preorder(MapTreeNode ptr,boolCallBackWithMapTreeNode executing)
        {
            if (ptr == null)
            {
                return;
            }

            // When the callback returns false, that node's subtrees are skipped, so a caller can
            // prune a whole branch.
            if (ptr != null && executing(ptr))
            {
                preorder(ptr.LChild, executing);
                preorder(ptr.RChild, executing);
            }
        }

        // 中序遍历二叉树
        public void inorder(MapTreeNode ptr, CallBackWithMapTreeNode executing)
        {
            if (ptr == null)
            {
                return;
            }

            if (ptr != null)
            {
                inorder(ptr.LChild, executing);
                executing(ptr);
                inorder(ptr.RChild, executing);
            }
        }

        //后续遍历，常用于删除树
        public void postorder(MapTreeNode ptr, CallBackWithMapTreeNode executing)
        {
            if (ptr == null)
            {
                return;
            }

            if (ptr != null)
            {
                postorder(ptr.LChild, executing);
                postorder(ptr.RChild, executing);
                executing(ptr);
            }
        }
        
        //清树, 注意把mono房间也清除
        public void Clear()
        {
            if (isEmpty())
            {
                return;
            }
            // Post-order, so children are cleared before their parent detaches them. Setting nd to
            // null changes only the lambda's parameter, and head itself stays set, so isEmpty is
            // still false afterwards.
            CallBackWithMapTreeNode rec = (MapTreeNode nd) =>
            {
                nd.Clear();
                DeleteL(nd);
                DeleteR(nd);
                nd = null;
            };
            postorder(head, rec);
        }
        
        public MapTreeNodeData createNodeData(string desc)
        {
            MapTreeNodeData d = new MapTreeNodeData();
            d.baseDsc = desc;
            // "Room:3-7" gives roomType Room and idxArea 3-7; without a colon the whole text is
            // the type and idxArea is empty. Parts after a second colon are dropped.
            if (desc.Contains(":"))
            {
                string[] s = desc.Split(':');
                d.roomType = s[0];
                d.idxArea = s[1];
            }
            else
            {
                d.roomType = desc;
                d.idxArea = "";
            }
            return d;
        }

        public void createBranch(MapTreeNode p, string desc)
        {
            // Items are split on '|'. A plain item appends a left child and moves down to it,
            // while an item containing "---" holds a level config id whose description becomes a
            // right branch off the current node. For example, "A|B|---12|C" puts A and then B down
            // the left chain, hangs branch 12 off B's right, then adds C as B's left child.
            string[] subDataSrc = desc.Split('|');

            MapTreeNode thisNode = p;
            for (int i=0;i <subDataSrc.Length ;i ++)
            {
                if (subDataSrc[i].IndexOf("---") >= 0)//非左结点，创建分支
                {
                    // Removing "---" must leave only digits, or int.Parse throws.
                    int branchID = int.Parse(subDataSrc[i].Replace("---",""));
                    string remainingDesc;
                    MapTreeNodeData headData = createBranchHeadData(branchID, out remainingDesc);
                    headData.baseDsc = subDataSrc[i];
                    
                    
                    // AddR returns null when thisNode already has a right child, so each node can
                    // hold one branch.
                    MapTreeNode rnode = AddR(headData,thisNode);
                    
                    if (remainingDesc.Length > 0)
                    {
                        
                        // The branch's remaining items continue from the branch head, so nested
                        // branches recurse.
                        createBranch(rnode,remainingDesc);
                    }
                }
                else
                {
                    MapTreeNodeData d = createNodeData(subDataSrc[i]);
                    // Left-chain nodes inherit the sub-style of the node this call started from.
                    d.subStyle = p.Data.subStyle;
                    MapTreeNode ret = AddL(d,thisNode);
                    if (i + 1 <= subDataSrc.Length)
                    {
                        thisNode = ret;
                    }
                }
            }
        }

        public MapTreeNodeData createBranchHeadData(int branchID, out string dsc)
        {
            // The config's script is expanded by Tools.spreadLevelDescription. Its first '|' item
            // becomes the head data, and the rest, minus the leading '|', goes out through dsc.
            // For example, "Start|A|B" yields head Start and dsc "A|B"; with no '|', dsc is empty.
            Cfgmap_level cc = Cfgmap_level.Get(branchID);
            string desc = Tools.spreadLevelDescription(cc.script);

            int markNumInDsc = desc.IndexOf("|");
            MapTreeNodeData headData = createNodeData(markNumInDsc < 0 ? desc : desc.Substring(0, desc.IndexOf("|")));
            headData.subStyle = cc.substyle;
            dsc = markNumInDsc < 0 ? "" : desc.Remove(0, desc.IndexOf("|"));
            if (dsc.Length > 0 && dsc[0] == '|')
            {
                dsc = dsc.Remove(0, 1);
            }

            return headData;
        }
        

        public void createMapTree(int mainBranchId)
        {
            // Resetting the counter makes node indices start again at 1 for every new tree.
            _createCount = 0;
            MapTreeNodeData headData =  createBranchHeadData(mainBranchId, out string docs);
            this.createHead(headData);
            this.createBranch(head, docs);
        }


        #region 检索节点
        /// <summary>
        /// Walks up from p, counting parent hops in steps, until it reaches a right-child node or
        /// the head. For a right child, dir gets the parent Room's connector assigned to Rchild, or
        /// else one LevelLoader reports unused. For the head, dir gets the Room's Lchild connector.
        /// dir stays null when there is no Room or connector.
        /// </summary>
        public MapTreeNode findCloseCrossingNode(MapTreeNode p,out int steps,out connector dir)
        {
            MapTreeNode thisNode = p;
            steps = 0;
            dir = null;
            while (true)
            {
                // A right-child node marks where a branch left its parent, so the walk stops there
                // rather than at the head.
                if (thisNode.Parent == null || thisNode.getTreeNodeType() == TreeNodeType.RChild)
                {
                    if (thisNode.getTreeNodeType() == TreeNodeType.RChild && thisNode.Parent.RoomMono != null)
                    {
                        var nw = thisNode.Parent.RoomMono.getConnectorByUser(connectorUser.Rchild);
                        
                        //之前是被右键的好友标签没有让出来，或者是没有好友的时候的情况, 寻找一个不是Lchild的外口
                        if (nw == null)
                        {
                            nw = Singleton<LevelLoader>.Instance.getUnusedConnector(thisNode.Parent.RoomMono);
                        }
                        

                        if ( nw != null && nw._dir.Length > 0)
                        {
                            // Only side and count are copied into a new connector, so the caller
                            // gets its own object.
                            dir = new connector{_dir=nw._dir,_count=nw._count};
                        }
                    }
                    //处理没有回归情况，寻找起始右端外口
                    if (thisNode.Parent == null && thisNode.RoomMono != null)
                    {
                        var nw = thisNode.RoomMono.getConnectorByUser(connectorUser.Lchild);
                        if (nw != null && nw._dir.Length >0)
                        {
                            dir = new connector{_dir=nw._dir,_count=nw._count};;
                        }
                        break;
                    }
                    break;
                }
                steps += 1;
                thisNode = thisNode.Parent;
            }

            
            return thisNode;
        }

        public string findCrossingPath(MapTreeNode p, out string backPath)
        {
            // Walks to the head. Each node with a Room is added to backPath with "<-", and each
            // right-child node and the head go into the returned text with " - ". For example,
            // from a node under branch R of head S, it returns "R - S - ".
            MapTreeNode thisNode = p;
            string s = "";
            backPath = "";
            while (true)
            {
                if (thisNode.RoomMono != null)
                {
                    backPath += thisNode.Data.baseDsc + "<-";
                }
                if (thisNode.Parent == null || thisNode.getTreeNodeType() == TreeNodeType.RChild)
                {
                    s += thisNode.Data.baseDsc + " - ";
                    if (thisNode.Parent == null)
                    {
                        break;
                    }
                }
                thisNode = thisNode.Parent;
            }

            return s;
        }


        public string logChildPath(MapTreeNode p)
        {
            // Follows only left children from p, so right branches are left out, and the text ends
            // with "->".
            MapTreeNode thisNode = p;
            string s = "";
            while (true)
            {
                s += thisNode.Data.baseDsc + "->";
                if (thisNode.LChild == null)
                {
                    break;
                }
               
                thisNode = thisNode.LChild;
                
            }

            return s;
        }
        
        public string getMapTreeStringPreorder(MapTreeNode nd = null)
        {
            // Each node becomes "type:label:idx", where label is the placed room name or else
            // idxArea, and entries are joined with '|'.
            if (nd == null)
            {
                nd = this.Head;
            }

            string ret = "";
            CallBackWithMapTreeNode reccall = delegate(MapTreeNode node)
            {
                string tmp = (node.RoomMono == null ? node.Data.idxArea : node.RoomMono._roomName);
                tmp = $"{node.Data.roomType}:{tmp}:{node.idx}";
                
                if (ret.Length == 0)
                {
                    ret = tmp;
                }
                else
                {
                    ret = ret + "|" + tmp;
                }
            };
            preorder(nd,reccall);
            return ret;
        }
        
        public string getMapTreeStringInorder(MapTreeNode nd = null)
        {
            // Same entry format in in-order; together with the preorder string it gives
            // buildTreeByData enough to rebuild the shape.
            if (nd == null)
            {
                nd = this.Head;
            }

            string ret = "";
            CallBackWithMapTreeNode reccall = delegate(MapTreeNode node)
            {
                string tmp = (node.RoomMono == null ? node.Data.idxArea : node.RoomMono._roomName);
                tmp = $"{node.Data.roomType}:{tmp}:{node.idx}";
                
                if (ret.Length == 0)
                {
                    ret = tmp;
                }
                else
                {
                    ret = ret + "|" + tmp;
                }
            };
            inorder(nd,reccall);
            return ret;
        }
        
        //通过preorder和inorder生成树节点
        public MapTreeNode buildTreeByData(string preorderStr,string inorderStr)
        {
            string[] pres = preorderStr.Split('|');
            string[] ins = inorderStr.Split('|');
            // Maps each inorder entry to its position. The idx suffix keeps entries distinct,
            // since Dictionary.Add throws on a duplicate key.
            Dictionary<string, int> map = new Dictionary<string, int>();
            for (int i = 0; i < ins.Length; i++)
            {
                map.Add(ins[i],i);
            }
            return buildTreeHelper(pres, 0,pres.Length-1,ins,0,ins.Length-1,map);
        }
        
        public MapTreeNode buildTreeHelper(string[] pres,int pstart,int pend,
            string[] ins,int istart,int iend,Dictionary<string,int> map)
        {
            // The first preorder entry is the root, and its inorder position splits both ranges.
            // For example, pre A|B|C with in B|A|C gives leftLen 1, so B goes left and C goes
            // right.
            if (pend < pstart || iend < istart)
            {
                return null;
            }
            // Rebuilt nodes take only type and range from the text; the suffixes stay in baseDsc,
            // and child nodes get their tree node type from their side.
            MapTreeNode node = new MapTreeNode(createNodeData(pres[pstart]));
            int index = map[pres[pstart]];
            int leftLen = index - istart;//左节点长度
            /*************递归建立左右子树*************/
            node.LChild = buildTreeHelper(pres,pstart+1,pstart+leftLen,ins,istart,index-1,map);
            node.RChild = buildTreeHelper(pres,pstart+leftLen+1,pend,ins,index+1,iend,map);
            
            if (node.LChild != null)
            {
                node.LChild.Parent = node;
                node.LChild.setTreeNodeType(TreeNodeType.LChild);
            }

            if (node.RChild != null)
            {
                node.RChild.Parent = node;
                node.RChild.setTreeNodeType(TreeNodeType.RChild);
            }
            return node;
        }

        /// <summary>
        /// Needs a non-null Head; the snapshot covers the whole tree.
        /// </summary>
        public SimpleMapTreeNode getCurTreeCopy()
        {
            return Head.simpledMapTreeNode();
        }
        
        public MapTreeNode getSavedTreeCopy(SimpleMapTreeNode savedData)
        {
            // Rebuilds the nodes with fresh indices from createCount, parses each saved path back
            // into JSON, and restores parent links and child sides. The returned root has no Room,
            // and its tree node type is not set here.
            MapTreeNode curRoot = new MapTreeNode(savedData.data);
            curRoot.pathes = new JSONArray();
            for(int i=0;i<savedData.pathes.Length;i++) 
            {
                curRoot.pathes.Add(JSON.Parse(savedData.pathes[i]));
            }
            if (savedData.lChild != null)
            {
                curRoot.LChild = getSavedTreeCopy(savedData.lChild);
                curRoot.LChild.Parent = curRoot;
                curRoot.LChild.setTreeNodeType(TreeNodeType.LChild);
            }

            if (savedData.rChild != null)
            {
                curRoot.RChild = getSavedTreeCopy(savedData.rChild);
                curRoot.RChild.Parent = curRoot;
                curRoot.RChild.setTreeNodeType(TreeNodeType.RChild);
            }

            return curRoot;
        }
        #endregion
        
    }

    public class SubRoomChain
    {
        public VInt2 startPos;
        public int mapLevelID;

        public mapInfoCfg subConfig;

        public Transform subRoot;

        public SpriteRenderer subFill;
        
        public List<Room> subRooms;

        public MapTreeNode subHead;

    }
}
