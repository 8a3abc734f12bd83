/*
 * Finds a grid path between two positions given in thousandths of a world unit, running A* over
 * cells 1000 units wide. findPath snaps both points to cell corners, expands the eight neighbours
 * of the current cell into an open list sorted by f, records each new cell's parent in
 * relationMap, and walks those parents back from the target. The open, closed, path, visited-bit
 * and parent collections are instance state that findPath clears once its early checks pass, so
 * two searches must not run at the same time. getNextPos wraps findPath to give the next step.
 */
using System.Collections.Generic;
using LDtkUnity;

namespace LdtkMap
{
    public class AStarMgr : Singleton<AStarMgr>
    {
        /// <summary>
        /// Kept in ascending f order by findIdx, so index 0 is always the next cell to expand; the
        /// capacity is only an initial size.
        /// </summary>
        private List<AStarNode> openList = new List<AStarNode>(OPEN_SIZE);

        /// <summary>
        /// Expanded nodes; in this file only its count is read, for the SAFE_SIZE limit.
        /// </summary>
        private List<AStarNode> closeList = new List<AStarNode>(CLOSE_SIZE);

        /// <summary>
        /// Reused buffer that findPath returns, so a caller's list is overwritten by the next
        /// search that finds a path.
        /// </summary>
        private List<AStarNode> path = new List<AStarNode>(CLOSE_SIZE);

        // 检查列表的长度
        private const int CHECKED_LIST_LEN = 786432;

        // 检查列表中存储的偏移量，用来防止数组超出边界
        private const int CHECKED_INDEX_OFFSET = 11796480;

        /// <summary>
        /// Visited-cell bitset holding 30 flags per int, written only through CheckedOrAdd.
        /// </summary>
        private int[] checkedList = new int[CHECKED_LIST_LEN];

        /// <summary>
        /// Maps each cell added to the open list to the cell it was reached from; findPath follows
        /// it backwards to rebuild the route.
        /// </summary>
        private Dictionary<VInt2, VInt2> relationMap = new Dictionary<VInt2, VInt2>();

        private static readonly byte OPEN_SIZE = 120;

        private static readonly byte CLOSE_SIZE = 50;
        
        // 保险措施，防止搜索的节点过多
        private static readonly byte SAFE_SIZE = 150;

        private VInt2 inStartPos; // 最初输入的起点位置（非格子）

        /// <summary>
        /// Heuristic distances in FindNearlyToOpenList are measured to this unsnapped point, and
        /// findPath writes it as the last path entry.
        /// </summary>
        private VInt2 inEndPos; // 最初输入的终点位置（非格子）

        // 是否存在联系
        public bool inRelation(VInt2 key)
        {
            // Scans every key with ==, so the cost grows with the number of cells recorded in this
            // search.
            Dictionary<VInt2, VInt2>.Enumerator enumerator = relationMap.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (key == enumerator.Current.Key)
                {
                    return true;
                }
            }

            return false;
        }

        // 是否已经检查过这个坐标位置并记录检查结果
        public bool CheckedOrAdd(VInt2 pos)
        {
            // Example: pos (2000, 3000) gives 20000 + 3 + 11796480 = 11816483, then bit 23 of word
            // 393882.
            int index = pos.x * 10 + pos.y / 1000 + CHECKED_INDEX_OFFSET;
            int bitOffset = index % 30;
            bitOffset = 1 << bitOffset;
            index /= 30;
            if ((checkedList[index] & bitOffset) > 0)
            {
                return true;
            }

            // The first call for a position sets its bit and returns false; every later call in
            // the same search returns true.
            checkedList[index] |= bitOffset;
            return false;
        }

        /// <summary>
        /// Returns the index after every node whose f is less than or equal to the given f, so
        /// equal-f nodes stay in arrival order. Example: f values [3,5,5,8] with f=5 narrow to
        /// num=1, r=3, and the scan returns 3.
        /// </summary>
        private int findIdx(int f)
        {
            if (openList.Count > 0)
            {
                int num = 0;
                int r = openList.Count - 1;
                do
                {
                    int mid = (num + r) / 2;
                    if (openList[mid].f <= f)
                    {
                        num = mid;
                    }
                    else if (openList[mid].f > f)
                    {
                        r = mid;
                    }
                } while (Tools.getAbs(num - r) > 2);
                for (int i = num; i <= r; i++)
                {
                    if (openList[i].f > f)
                    {
                        return i;
                    }
                }
            }

            // Empty list, or no node with a larger f: the new node is appended.
            return openList.Count;
        }

        private bool inOpenList(VInt2 pos)
        {
            List<AStarNode>.Enumerator enumerator = openList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.pos == pos)
                {
                    return true;
                }
            }

            return false;
        }

        private bool inCloseList(VInt2 pos)
        {
            List<AStarNode>.Enumerator enumerator = closeList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.pos == pos)
                {
                    return true;
                }
            }

            return false;
        }

        // 通过坐标获得是否可以通行的信息
        public bool getAStarNodeByPos(VInt2 pos, out AStarNode node)
        {
            node = default(AStarNode);
            // Positions outside the game zone count as impassable.
            if (!Singleton<MapMgr>.Instance.checkPointInGameZone(pos))
            {
                return false;
            }

            Grid? gridInfo = Singleton<MapDetector>.Instance.getGroundInfoByWorldPos(pos);
            if (gridInfo.HasValue)
            {
                // Only the first value of the ground grid decides whether the cell is blocked;
                // with no ground info the cell is also treated as blocked.
                if (Tools.isOnlyWallBlock(gridInfo.Value.val[0]))
                {
                    return false;
                }

                node = new AStarNode(pos.x, pos.y);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a node marked as passable without checking the map.
        /// </summary>
        public AStarNode getCertainAStarNodeByPos(VInt2 pos)
        {
            return new AStarNode(pos.x, pos.y).setPass();
        }

        /// <summary>
        /// 获得下一个网格点位置
        /// </summary>
        /// <param name="startPos">起点，外部传入的原始位置点</param>
        /// <param name="endPos">终点，外部传入的原始位置点</param>
        /// <returns></returns>
        public VInt2 getNextPos(VInt2 startPos, VInt2 endPos)
        {
            // Returns the first path entry that differs from startPos, or startPos itself when
            // there is no path. Because findPath puts inStartPos first, this is normally the
            // second entry.
            List<AStarNode> path = findPath(startPos, endPos);
            if (path == null)
            {
                return startPos;
            }

            for (int i = 0; i < path.Count; i++)
            {
                if (path[i].pos != startPos)
                {
                    return path[i].pos;
                }
            }

            return startPos;
        }

        /// <summary>
        /// 寻找路径
        /// </summary>
        /// <param name="startPos">起点，外部传入的原始位置点</param>
        /// <param name="endPos">终点，外部传入的原始位置点</param>
        public List<AStarNode> findPath(VInt2 startPos, VInt2 endPos)
        {
            // Searches only while the world state is active.
            if (!(Singleton<StateManager>.Instance.currState is SttWorld))
            {
                return null;
            }

            UnityEngine.Vector3 startPosPersent =
                new UnityEngine.Vector3(startPos.x / 1000f, startPos.y / 1000f, 0);
            startPosPersent = UnityEngine.Camera.main.WorldToViewportPoint(startPosPersent);
            // Viewport coordinates 0 to 1 cover the screen, so a start point more than half a
            // screen beyond any edge gets no path.
            if (startPosPersent.x < -0.5f || startPosPersent.x > 1.5f ||
                startPosPersent.y < -0.5f || startPosPersent.y > 1.5f)
            {
                return null;
            }
            
            closeList.Clear();
            openList.Clear();
            System.Array.Clear(checkedList, 0, checkedList.Length);
            relationMap.Clear();
            inStartPos = startPos;
            inEndPos = endPos;
            // 寻路算法使用的格子位置
            startPos = new VInt2(startPos.x - (startPos.x % 1000 + 1000) % 1000,
                startPos.y - (startPos.y % 1000 + 1000) % 1000);
            // Both coordinates round down to a multiple of 1000, negatives included: x = -1500
            // gives (-500 + 1000) % 1000 = 500, so the result is -2000; x = 2300 gives 2000.
            endPos = new VInt2(endPos.x - (endPos.x % 1000 + 1000) % 1000,
                endPos.y - (endPos.y % 1000 + 1000) % 1000);
            // Start and end in the same cell: null, and getNextPos then stays at startPos.
            if (startPos == endPos)
            {
                return null;
            }

            if (!Singleton<MapMgr>.Instance.checkPointInGameZone(startPos) ||
                !Singleton<MapMgr>.Instance.checkPointInGameZone(endPos))
            {
                return null;
            }

            // destination is the node being expanded, starting at the start cell; target is only
            // compared by position.
            if (!getAStarNodeByPos(startPos, out var destination) ||
                !getAStarNodeByPos(endPos, out var target))
            {
                return null;
            }

            closeList.Add(destination);
            do
            {
                // Gives up once open and closed nodes together exceed 150, which bounds the work
                // per call.
                if (openList.Count + closeList.Count > SAFE_SIZE)
                {
                    return null;
                }

                // Orthogonal steps cost 1000 and diagonal steps 1400, roughly 1000 times the
                // square root of 2.
                FindNearlyToOpenList(destination.pos.x - 1000, destination.pos.y, 1000, destination, target);
                FindNearlyToOpenList(destination.pos.x + 1000, destination.pos.y, 1000, destination, target);
                FindNearlyToOpenList(destination.pos.x, destination.pos.y + 1000, 1000, destination, target);
                FindNearlyToOpenList(destination.pos.x, destination.pos.y - 1000, 1000, destination, target);
                FindNearlyToOpenList(destination.pos.x - 1000, destination.pos.y - 1000, 1400, destination,
                    target);
                FindNearlyToOpenList(destination.pos.x + 1000, destination.pos.y - 1000, 1400, destination,
                    target);
                FindNearlyToOpenList(destination.pos.x - 1000, destination.pos.y + 1000, 1400, destination,
                    target);
                FindNearlyToOpenList(destination.pos.x + 1000, destination.pos.y + 1000, 1400, destination,
                    target);
                // Every reachable cell has already been visited, so the target can't be reached.
                if (openList.Count == 0)
                {
                    return null;
                }

                // The open list is sorted, so index 0 holds the lowest f.
                closeList.Add(openList[0]);
                destination = openList[0];
                openList.RemoveAt(0);
            } while (!(destination.pos == target.pos));

            path.Clear();
            // Rebuilds the route from the target back to the start through relationMap.
            path.Add(destination.setPass());
            VInt2 pos = destination.pos;
            do
            {
                // A cell with no recorded parent ends the walk early.
                if (!inRelation(pos))
                {
                    break;
                }

                VInt2 vInt = relationMap[pos];
                path.Add(new AStarNode(vInt).setPass());
                pos = vInt;
            } while (!(pos == startPos));

            // After reversing, the list runs from start to end; its ends are then replaced by the
            // unsnapped input points, so only inner entries are cell corners.
            path.Reverse();
            path[0] = new AStarNode(inStartPos).setPass();
            path[path.Count - 1] = new AStarNode(inEndPos).setPass();
            return path;
        }

        /// <summary>
        /// Adds the cell at (x, y) to the open list with parent father and step cost g, unless it
        /// was already visited or is impassable. Either way the cell is marked visited, so it is
        /// never added twice and relationMap.Add gets each key once.
        /// </summary>
        private void FindNearlyToOpenList(int x, int y, int g, AStarNode father, AStarNode end)
        {
            VInt2 vInt = new VInt2(x, y);
            if (CheckedOrAdd(vInt))
            {
                return;
            }

            if (!getAStarNodeByPos(vInt, out var aStarNode))
            {
                return;
            }

            aStarNode.g = father.g + g;
            // Manhattan distance to the unsnapped end: node (3000, 1000) with end (5300, 2000)
            // gives 2300 + 1000 = 3300.
            aStarNode.h = Tools.getAbs(inEndPos.x - aStarNode.pos.x) + Tools.getAbs(inEndPos.y - aStarNode.pos.y);
            int abs = Tools.getAbs(inEndPos.x - aStarNode.pos.x);
            int abs2 = Tools.getAbs(inEndPos.y - aStarNode.pos.y);
            aStarNode.ah = abs * abs + abs2 * abs2;
            // f = g + Manhattan h decides the node's place in the open list.
            aStarNode.f = aStarNode.g + aStarNode.h;
            int insertIdx = findIdx(aStarNode.f);
            openList.Insert(insertIdx, aStarNode);
            relationMap.Add(vInt, father.pos);
        }
    }
}
