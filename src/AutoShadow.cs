/*
 * Builds 2D shadow casters from the outline of a tilemap's composite collider. Generate removes
 * tiles whose first realval is not 1, rebuilds the collider geometry and raises a flag. The next
 * FixedUpdate reads the collider paths and uses a point-in-polygon test to work out which paths
 * sit inside which. It then joins each outer outline with its hole paths into one bridged path.
 * addShadows makes a ShadowCaster2D GameObject for each path that must be drawn, writes the shape
 * into the caster through reflection, builds its mesh, records the results on the Room two levels
 * up and destroys this GameObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LDtkUnity;
using Spine;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using Debug = UnityEngine.Debug;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// Relationship of one collider path to the others, indexed by path number. Because it is a struct,
/// its add methods must be called on the array element itself (result[i].addChild), otherwise only
/// a copy would change.
/// </summary>
public struct polygonRelation
{
    /// <summary>
    /// -2 means not yet resolved, -1 means an outermost outline, and any other value is the index
    /// of the enclosing path chosen as its direct parent.
    /// </summary>
    public int trueParent;
    public int polygonLevel;
    /// <summary>
    /// children and parents stay null until the first add, so readers must check for null before
    /// using Count.
    /// </summary>
    public List<int> children;
    public List<int> parents;
    public void setTrueParent(int parent) {
        trueParent = parent;
    }
    /// <summary>
    /// Creates the list on first use and ignores an index that is already present, so repeated pair
    /// tests never add the same child twice.
    /// </summary>
    public void addChild(int child) {
        if (children == null) {
            children = new List<int>();
        }
        if (children.Contains(child) == false) {
            children.Add(child);
        }
    }

    public void addParent(int parent)
    {
        if (parents == null)
        {
            parents = new List<int>();
        }
        if (parents.Contains(parent) == false)
        {
            parents.Add(parent);
        }
    }
}
public class AutoShadow : MonoBehaviour
{
    /// <summary>
    /// Set by Generate after the collider is rebuilt and cleared by FixedUpdate before it builds
    /// the shadows, so the shadow pass runs once per Generate call.
    /// </summary>
    private bool canAddShadow = false;
    /// <summary>
    /// Static, so one switch covers every instance; while it is false, Generate returns at once and
    /// no shadows are made.
    /// </summary>
    private static bool isShadowOn = true;
    private bool selfShadows = false;
    CompositeCollider2D tilemapCollider;////地块阴影生成所用到的碰撞体
    Tilemap tilemapBase;////基础地块

    /// <summary>
    /// These reflection handles are resolved once, when the type is first used, and are shared by
    /// every addShadows call to reach the caster's private state.
    /// </summary>
    private static readonly FieldInfo meshField = typeof(ShadowCaster2D).GetField("m_Mesh", BindingFlags.NonPublic | BindingFlags.Instance);
    private static readonly FieldInfo shapePathField = typeof(ShadowCaster2D).GetField("m_ShapePath", BindingFlags.NonPublic | BindingFlags.Instance);
    private static readonly FieldInfo shapePathHash = typeof(ShadowCaster2D).GetField("m_ShapePathHash", BindingFlags.NonPublic | BindingFlags.Instance);
    private static readonly FieldInfo sortingLayers = typeof(ShadowCaster2D).GetField("m_ApplyToSortingLayers", BindingFlags.NonPublic | BindingFlags.Instance);
    /// <summary>
    /// Gets the static GenerateShadowMesh method from the ShadowUtility type inside the URP
    /// assembly. addShadows invokes it with the caster's own mesh and shape path.
    /// </summary>
    private static readonly MethodInfo generateShadowMeshMethod = typeof(ShadowCaster2D).Assembly.GetType("UnityEngine.Rendering.Universal.ShadowUtility").GetMethod("GenerateShadowMesh", BindingFlags.Static | BindingFlags.Public);
    /// <summary>
    /// Starts from a fixed seed. For each vertex it multiplies the running value by a fixed prime
    /// and XORs in the vertex hash, so both the coordinates and their order change the result.
    /// unchecked lets the multiplication wrap, and a null path returns 0.
    /// </summary>
    public static int GetShapePathHash(Vector3[] path)
    {
        unchecked
        {
            int hash = (int)2166136261;
            if (path != null)
            {
                foreach (Vector3 v in path)
                    hash = (hash * 16777619) ^ v.GetHashCode();
            }
            else
            {
                hash = 0;
            }
            return hash;
        }
    }

    /// <summary>
    /// Needs a CompositeCollider2D and a Tilemap on the same GameObject and returns silently
    /// without the collider. Each grid's pos is treated as a tilemap cell at z 0.
    /// </summary>
    public void Generate(List<LdtkMap.Grid> grids)
    {
        if (!isShadowOn) return;
        if (!this.TryGetComponent<CompositeCollider2D>(out this.tilemapCollider)) return;////获取合并碰撞体
        tilemapCollider = this.GetComponent<CompositeCollider2D>();
        tilemapBase = this.GetComponent<Tilemap>();

        for (int i = 0; i < grids.Count; i++)
        {
            // Reads realval[0], so every grid must carry at least one value; any cell whose value
            // is not 1 loses its tile.
            if (grids[i].realval[0] != 1)
            {
                tilemapBase.SetTile(new Vector3Int(grids[i].pos.x, grids[i].pos.y, 0), null);
            }
        }


        // The tiles are refreshed and the geometry is rebuilt here, so the collider paths already
        // match the tiles that were removed above when FixedUpdate reads them.
        tilemapBase.RefreshAllTiles();////刷新地块
        tilemapCollider.GenerateGeometry();////重新生成碰撞体

        //得到碰撞器数据后AddShadow
        canAddShadow = true;////FixedUpdate更新后生成合并后的碰撞体
    }

    /// <summary>
    /// Copies every collider path, then for each pair (i, j) tests one vertex: j's first point
    /// inside i makes j a child of i, and otherwise i's first point inside j makes j a parent of i.
    /// Example: outline A holds hole B, and B holds island C. C gets parents {A, B}, B gets A as
    /// its only parent, and A has none, so A resolves to -1 and B to A. In the second pass C picks
    /// B, because B is the parent whose own trueParent is not -1.
    /// </summary>
    public polygonRelation[] getPologonsRelationship()
    {
        polygonRelation[] result = new polygonRelation[tilemapCollider.pathCount];
        List<UnityEngine.Vector2[]> pathes = new List<UnityEngine.Vector2[]>();
        for (int i = 0; i < tilemapCollider.pathCount; i++)
        {
            result[i] = new polygonRelation();
            UnityEngine.Vector2[] pathPoints = new UnityEngine.Vector2[tilemapCollider.GetPathPointCount(i)];
            tilemapCollider.GetPath(i, pathPoints);
            pathes.Add(pathPoints);
        }

        for (int i = 0; i < result.Length; i++)
        {
            // Every path starts unresolved at -2 before the edge and parent checks.
            result[i].trueParent = -2;

            // The edge mark lasts only when the path has more than one parent; with no parents it
            // becomes -1 anyway, and with exactly one parent that parent replaces it below.
            if (IsPolygonOnEdge(pathes[i])) 
            {
                result[i].trueParent = -1;
            }

            for (int j = 0; j < result.Length; j++)
            {
                if (i != j)
                {
                    // The else-if keeps another path from being recorded as both child and parent
                    // of the same path.
                    if (IsPointInPolygon(pathes[i], pathes[j][0]))
                    {
                        result[i].addChild(j);
                    }
                    else if (IsPointInPolygon(pathes[j], pathes[i][0]))
                    {
                        result[i].addParent(j);
                    }
                }
            }

            if (result[i].parents == null || result[i].parents.Count == 0)
            {
                result[i].trueParent = -1;
            }
            else if(result[i].parents.Count == 1)
            {
                result[i].trueParent = (result[i].parents)[0];
            }
        }//end of for


        for (int i = 0; i < result.Length; i++)
        {

            if (result[i].trueParent == -2)
            {
                if (result[i].parents == null || result[i].parents.Count > 1)
                {
                    for (int j = 0; j < result[i].parents.Count; j++)
                    {
                        // The loop does not break, so when several parents qualify the last one in
                        // the list wins.
                        if (result[result[i].parents[j]].trueParent != -1)
                        {
                            result[i].trueParent = result[i].parents[j];
                        }
                    }
                }
            }

        }

        return result;
    }

    /// <summary>
    /// Finds the smallest x starting from vertex 0. It then collects the vertices whose floored x
    /// equals that column and sorts them by floored y, highest first, so [0] is the top-left and
    /// the last item is the bottom-left. Example: column points (0,1), (0,3), (0,2) come back as
    /// (0,3), (0,2), (0,1).
    /// </summary>
    public UnityEngine.Vector2[] getLeftPoints(UnityEngine.Vector2[] pathes) {
        UnityEngine.Vector2 realLeft = pathes[0];
        List<UnityEngine.Vector2> temp = new List<UnityEngine.Vector2>();
        for (int j = 1; j < pathes.Length; j++)
        {
            if (pathes[j].x < realLeft.x)
            {
                realLeft = pathes[j];
            }

        }
        for (int j = 1; j < pathes.Length; j++)
        {
            if (Mathf.FloorToInt(pathes[j].x) == Mathf.FloorToInt(realLeft.x))
            {
                temp.Add(pathes[j]);
            }
        }
        temp.Sort((a, b) => Mathf.FloorToInt(b.y) - Mathf.FloorToInt(a.y));
        return temp.ToArray();
    }

    /// <summary>
    /// Rotates the path so that pos comes first and appends that first point again to close the
    /// loop, giving length n + 1. Example: [a,b,c,d] with pos c becomes [c,d,a,b,c]. pos must match
    /// a vertex exactly, or the method returns null.
    /// </summary>
    public UnityEngine.Vector2[] sortPathByPos(UnityEngine.Vector2[] pathes,UnityEngine.Vector2 pos) {
        int idx = -1;
        for (int j = 0; j < pathes.Length; j++)
        {
            if (pathes[j] == pos)
            {
                idx = j;
                break;
            }
        }
        if (idx >= 0)
        {
            UnityEngine.Vector2[] paths = new UnityEngine.Vector2[pathes.Length + 1];
            Array.Copy(pathes, idx, paths, 0, pathes.Length - idx);
            Array.Copy(pathes, 0, paths, pathes.Length - idx, idx);
            paths[paths.Length - 1] = paths[0];
            return paths;
        }
        return null;

    }

    /// <summary>
    /// Joins two paths that are already rotated and closed: all of A, then all of B, then A's first
    /// point again. The walk goes round A, crosses to B's start, goes round B, returns to B's start
    /// and crosses back to A, so one path carries both outlines linked by a bridge edge. Example:
    /// two 5-point closed paths give 11 points.
    /// </summary>
    public UnityEngine.Vector2[] doCombine(UnityEngine.Vector2[] pA, UnityEngine.Vector2[] pB) {
        //combine points
        UnityEngine.Vector2[] combinePointsPath = new UnityEngine.Vector2[pA.Length + pB.Length + 1];
        for (int j = 0; j < pA.Length + pB.Length; j++)
        {
            if (j < pA.Length)
            {
                combinePointsPath[j] = pA[j];
            }
            else
            {
                combinePointsPath[j] = pB[j - pA.Length];
            }
        }
        combinePointsPath[pA.Length + pB.Length] = pA[0];
        return combinePointsPath;
    }

    /// <summary>
    /// Chooses where each path is cut by comparing their top-left points. If A's top-left is
    /// higher, A starts at its bottom-left and B at its top-left; otherwise B starts at its
    /// bottom-left and A at its top-left. Example: A top-left (2,8) and B top-left (2,5) make A
    /// start from its lowest left point. Both cut points must be exact vertices, or sortPathByPos
    /// returns null.
    /// </summary>
    public UnityEngine.Vector2[] combineTwoPathes(UnityEngine.Vector2[] pA, UnityEngine.Vector2[] pB) {
        //get left bottom
        UnityEngine.Vector2[] leftPs_A = getLeftPoints(pA);
        UnityEngine.Vector2[] leftPs_B = getLeftPoints(pB);
        UnityEngine.Vector2 leftPoint_A = leftPs_A[0];
        UnityEngine.Vector2 leftPoint_B = leftPs_B[0];
        if (leftPoint_A.y > leftPoint_B.y) {
            leftPoint_A = leftPs_A[leftPs_A.Length - 1];
        } else
        {
            leftPoint_B = leftPs_B[leftPs_B.Length - 1];
        }
        //sort
        //(path[l]=0,path[path.length-1]=path[0])
        pA = sortPathByPos(pA, leftPoint_A);
        pB = sortPathByPos(pB, leftPoint_B);
        return doCombine(pA, pB);
    }

    /// <summary>
    /// Rotates the path to start at the lowest vertex of its leftmost column and closes it.
    /// </summary>
    public UnityEngine.Vector2[] sortByLeftBottomPos(UnityEngine.Vector2[] path) {
        UnityEngine.Vector2[] leftPs = getLeftPoints(path);
        UnityEngine.Vector2 inner = leftPs[leftPs.Length - 1];
        return sortPathByPos(path, inner);
    }

    /// <summary>
    /// Cuts each path at its bottom-left point and joins them, so the parent outline and the child
    /// hole become one path for a single caster.
    /// </summary>
    public UnityEngine.Vector2[] setSubArea(UnityEngine.Vector2[] parent, UnityEngine.Vector2[] child)
    {
        parent = sortByLeftBottomPos(parent);
        child = sortByLeftBottomPos(child);
        return doCombine(parent, child);
    }

    /// <summary>
    /// When prePathes is given, its index i must match collider path i. When needDraw is null,
    /// every collider path gets a caster.
    /// </summary>
    public void addShadows(List<UnityEngine.Vector2[]> prePathes = null,bool[] needDraw = null)
    {
        List<VInt2> corners = new List<VInt2>();
        //the tilemap parent grid
        Room pr = this.gameObject.transform.parent.parent.GetComponent<Room>();
        //获取采样点路径属性
        for (int i = 0; i < tilemapCollider.pathCount; i++)
        {
            if (needDraw == null || needDraw[i])
            {
                UnityEngine.Vector2[] pathPoints;
                if (prePathes != null)
                {
                    pathPoints = prePathes[i];
                }
                else
                {
                    pathPoints = new UnityEngine.Vector2[tilemapCollider.GetPathPointCount(i)];
                    tilemapCollider.GetPath(i, pathPoints);
                }
                GameObject shadowRoot = new GameObject("shadow_caster_" + i.ToString());
                shadowRoot.name = "shadow";
                // The caster is put under this object's parent at the local origin, so it stays
                // alive when this GameObject is destroyed at the end and shares the parent's
                // coordinate space.
                shadowRoot.transform.parent = this.gameObject.transform.parent;
                shadowRoot.transform.localPosition = UnityEngine.Vector2.zero;
                ShadowCaster2D shadow = shadowRoot.AddComponent<ShadowCaster2D>();
                shadow.selfShadows = MapMgr.Instance.needSelfShadow;

                Vector3[] verticePosition = new Vector3[pathPoints.Length];

                for (int j = 0; j < verticePosition.Length; j++)
                {
                    verticePosition[j] = (Vector3)pathPoints[j];
                    // Corners from every drawn path go into one list, each vertex turned into a
                    // VInt2 and passed through the Room's convertPosition.
                    corners.Add(pr.convertPosition(new VInt2(verticePosition[j])));
                }
                //赋值Shadow2d的相关字段
                shapePathHash.SetValue(shadow, GetShapePathHash(verticePosition));
                shapePathField.SetValue(shadow, verticePosition);
                meshField.SetValue(shadow, new Mesh());
                // Each layer name is resolved to its sorting-layer ID, so the caster affects only
                // these listed layers.
                sortingLayers.SetValue(shadow, new int[] { SortingLayer.NameToID("wall"), SortingLayer.NameToID("farbackground"), SortingLayer.NameToID("farbackground_lit"), SortingLayer.NameToID("background_lit"), SortingLayer.NameToID("background"), SortingLayer.NameToID("building"), SortingLayer.NameToID("Default") });
                //调用生成阴影的相关方法方法
                generateShadowMeshMethod.Invoke(shadow, new object[] { meshField.GetValue(shadow), shapePathField.GetValue(shadow) });
                ((UnityEngine.Component)this.gameObject.transform.parent.parent).GetComponent<Room>().shadows.Add(shadowRoot);
            }
        }
        // Replaces the Room's shadowCorners with the corners of the paths drawn in this pass.
        pr.shadowCorners = corners.ToArray();
        // Removing this object also removes this component, so FixedUpdate cannot run the shadow
        // pass again.
        Destroy(this.gameObject);//生成阴影后销毁本脚本所依附的对象
    }

    /// <summary>
    /// Runs the shadow pass on the first fixed step after Generate has rebuilt the collider. Outer
    /// outlines with holes are swapped for bridged paths, while holes cut straight into an outer
    /// outline get no caster of their own.
    /// </summary>
    void FixedUpdate()
    {
        if (canAddShadow)
        {
            //采样获取各个路径的父子关系
            polygonRelation[] polygons = getPologonsRelationship();
            bool[] needDraw = new bool[polygons.Length];
            List<UnityEngine.Vector2[]> pathes = new List<UnityEngine.Vector2[]>();
            if (polygons.Length == tilemapCollider.pathCount)
            {
                //依次读取各个路径的顶点
                for (int i = 0; i < tilemapCollider.pathCount; i++)
                {
                    // Each path is drawn unless the branch below marks it as a hole. Indices
                    // without a change keep their original path, so pathes and needDraw stay
                    // aligned with the collider's path numbers.
                    needDraw[i] = true;
                    //顶点数量
                    UnityEngine.Vector2[] pathPoints = new UnityEngine.Vector2[tilemapCollider.GetPathPointCount(i)];
                    tilemapCollider.GetPath(i, pathPoints);
                    pathes.Add(pathPoints);

                    //若其为外部轮廓且其存在子区域
                    if (polygons[i].trueParent == -1 && polygons[i].children != null)
                    {
                        UnityEngine.Vector2[] pathSelf = new UnityEngine.Vector2[tilemapCollider.GetPathPointCount(i)];
                        UnityEngine.Vector2[] pathChildA = new UnityEngine.Vector2[0];
                        UnityEngine.Vector2[] pathChildB = new UnityEngine.Vector2[0];
                        //顶点数量
                        tilemapCollider.GetPath(i, pathSelf);

                        // With several children, only direct holes are used, meaning children that
                        // have a single parent. The first becomes A, the second becomes B, and any
                        // further ones are merged into B one after another.
                        if (polygons[i].children.Count > 1)
                        {
                            //当子区域数量超过1个时，检查所有子区域，若为独立区域，则选择第一项填充，若共有两个独立区域，则合并填充
                            for (int j = 0; j < polygons[i].children.Count; j++)
                            {
                                if (polygons[polygons[i].children[j]].parents.Count == 1)
                                {
                                    if (pathChildA.Length == 0)
                                    {
                                        pathChildA = new UnityEngine.Vector2[tilemapCollider.GetPathPointCount(polygons[i].children[j])];
                                        tilemapCollider.GetPath(polygons[i].children[j], pathChildA);
                                    }
                                    else if (pathChildB.Length == 0)
                                    {
                                        pathChildB = new UnityEngine.Vector2[tilemapCollider.GetPathPointCount(polygons[i].children[j])];
                                        tilemapCollider.GetPath(polygons[i].children[j], pathChildB);
                                    }
                                    else
                                    {
                                        UnityEngine.Vector2[] pathChildC = new UnityEngine.Vector2[tilemapCollider.GetPathPointCount(polygons[i].children[j])];
                                        tilemapCollider.GetPath(polygons[i].children[j], pathChildC);
                                        pathChildB = combineTwoPathes(pathChildB, pathChildC);
                                    }
                                }
                            }

                        }
                        else
                        {
                            // With exactly one child, it is used as the hole whether or not it has
                            // other parents.
                            pathChildA = new UnityEngine.Vector2[tilemapCollider.GetPathPointCount(polygons[i].children[0])];
                            tilemapCollider.GetPath(polygons[i].children[0], pathChildA);
                        }
                        // The product is nonzero only when both A and B were filled, so two or
                        // more holes are first joined together and then joined to the outline.
                        if (pathChildA.Length * pathChildB.Length != 0)
                        {
                            //combine
                            UnityEngine.Vector2[] combinePointsPath = combineTwoPathes(pathChildA, pathChildB);
                            //setArea
                            UnityEngine.Vector2[] combinePointsArea = setSubArea(pathSelf, combinePointsPath);
                            //assign
                            pathes[i] = combinePointsArea;

                        }
                        else if (pathChildA.Length != 0)
                        {
                            UnityEngine.Vector2[] combinePointsArea = setSubArea(pathSelf, pathChildA);
                            //assign
                            pathes[i] = combinePointsArea;
                        }

                    }
                    else if (polygons[i].trueParent != -1)
                    {
                        // A path whose parent is an outer outline is already cut into that
                        // outline's bridged path, so it is not drawn. Deeper paths, such as an
                        // island inside a hole, get their own caster.
                        if (polygons[polygons[i].trueParent].trueParent == -1)
                        {
                            needDraw[i] = false;
                        }
                        else
                        {
                            needDraw[i] = true;
                        }
                    }



                }
            }
            // The flag is cleared before building, so a later fixed step does not repeat the work.
            canAddShadow = false;
            // An empty list makes addShadows read the paths directly from the collider and draw
            // all of them.
            addShadows(pathes.Count > 0 ? pathes : null, pathes.Count > 0 ? needDraw : null);
        }
    }


    /// <summary>
    /// Returns true when any vertex has a floored x or y equal to 0 or 63. Example: (63.0, 10.5)
    /// returns true.
    /// </summary>
    public bool IsPolygonOnEdge(UnityEngine.Vector2[] vertices) {
        for (int i = 0; i < vertices.Length; i++)
        {
            int vx = Mathf.FloorToInt(vertices[i].x);
            int vy = Mathf.FloorToInt(vertices[i].y);
            if (vx == 0 || vy == 0 || vx == 63 || vy == 63)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Even-odd ray cast along +x, where j trails i so that every edge is visited, including the
    /// one that closes the last vertex back to the first. Example: for the square
    /// (0,0),(4,0),(4,4),(0,4) and the point (1,2), only the edge at x = 4 lies to the right,
    /// giving one crossing, so the point is inside.
    /// </summary>
    public bool IsPointInPolygon(UnityEngine.Vector2[] vertices,UnityEngine.Vector2 point)
    {
        int verticesCount = vertices.Length;
        bool result = false;

        for (int i = 0, j = verticesCount - 1; i < verticesCount; j = i++)
        {
            // The straddle test runs first; when it passes, the two y values differ, so the
            // division below never divides by zero.
            if ((vertices[i].y > point.y) != (vertices[j].y > point.y) &&
                 point.x < ((vertices[j].x - vertices[i].x) * (point.y - vertices[i].y) / (vertices[j].y - vertices[i].y) + vertices[i].x))
            {
                result = !result;
            }
        }

        return result;
    }
}
