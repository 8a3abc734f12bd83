/*
 * Builds one flat mask mesh from a set of square objects. getAllVert turns each object in cullings
 * into the world-space corners of its unit square, shares vertices between squares whose corners
 * match, and adds two triangles per square. It also stores each square's top-right and bottom-left
 * corners, then calls createMeshRoot to wrap the lists in a Mesh under the map root.
 * createMeshRoot does nothing once meshRoot exists, so Clear, which destroys that object and
 * empties the lists, must run before a rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FillMesh : Singleton<FillMesh>
{
    public GameObject meshRoot;
    public Mesh        curMesh;
    public List<GameObject> cullings = new List<GameObject>();

    private List<Vector3> meshVerts = new List<Vector3>();

    private List<int> trianglesIdx = new List<int>();

    /// <summary>
    /// Corner order is top-left, top-right, bottom-right, bottom-left; the triangle pairs 0,1,2 and
    /// 2,3,0 depend on this order to wind clockwise.
    /// </summary>
    private static Vector2[] corners = new Vector2[] {
    new Vector2(-.5f, .5f),
    new Vector2(.5f, .5f),
    new Vector2(.5f, -.5f),
    new Vector2(-.5f, -.5f)
};
    private static Vector2[] dir = new Vector2[] {
    new Vector2(1, 0),
    new Vector2(0 ,-1),
    new Vector2(-1, 0),
    new Vector2(0, 1)
};
    /// <summary>
    /// One entry per culling object, filled by getAllVert: x,y hold the top-right corner and z,w
    /// the bottom-left corner in world space.
    /// </summary>
    public Vector4[] cullingVerts;
    public  Vector4[] defaultVerts = new Vector4[50]; 

    public void Clear()
    {   
        if (meshRoot != null){
            GameObject.Destroy(meshRoot);
            meshRoot = null;
        }
        meshVerts.Clear();
        cullings.Clear();
        trianglesIdx.Clear();
        cullingVerts = null;
        temp = Vector2.zero;
            for (int i = 0; i <defaultVerts.Length ; i++)
            {
                    defaultVerts[i] = Vector4.zero;
            }
    }

    public void getAllVert()
    {
        cullingVerts = new Vector4[cullings.Count];
        for (int i = 0; i< cullings.Count; i++){
            Vector4 vecFir = Vector4.zero;
            var temp_indexList = new int[4];
            for ( int j =0; j< corners.Length; j ++){
                // Assigning the result to a Vector2 drops the world z, and the vertex is rebuilt
                // with z = 0, so every square lies in one plane.
                temp = cullings[i].transform.TransformPoint(corners[j]);
                var temp_trans = new Vector3(temp.x, temp.y, 0);
              
                // A corner equal to one already stored reuses that index, so touching squares
                // share vertices.
                if(! meshVerts.Contains(temp_trans))
                {
                    meshVerts.Add(temp_trans);
                    temp_indexList[j] = meshVerts.Count -1;
                }else
                {
                    temp_indexList[j] = meshVerts.IndexOf(temp_trans);
                }
                //unity顶点顺时针计算
                if (j==1)//右上
                {
                        vecFir.x = temp.x;
                        vecFir.y = temp.y;
                }else if(j==3)//左下
                {
                        vecFir.z = temp.x;
                        vecFir.w = temp.y;
                }
            }
            //三角形有顺序，一定要顺时针计算的
            //0,1,2
            //2,3,0
            trianglesIdx.Add(temp_indexList[0]);
            trianglesIdx.Add(temp_indexList[1]);
            trianglesIdx.Add(temp_indexList[2]);

            trianglesIdx.Add(temp_indexList[2]);
            trianglesIdx.Add(temp_indexList[3]);
            trianglesIdx.Add(temp_indexList[0]);
            //右上和左下顶点
            cullingVerts[i] = vecFir;
        }
        createMeshRoot();
    }
    public void createMeshRoot()
    {
        if (meshRoot != null)
            return;
        meshRoot = new GameObject();
        meshRoot.transform.position = Vector3.zero;
        meshRoot.transform.parent = Singleton<MapMgr>.Instance.mapRoot.transform;
        MeshFilter m = meshRoot.AddComponent<MeshFilter>();
        MeshRenderer r = meshRoot.AddComponent<MeshRenderer>();
        r.material = new Material(ResCenter.Instance.Load<Shader>("MapMaterial/Fill/Masker.shader"));
        curMesh = new Mesh();
        curMesh.name = "TestMesh";
        curMesh.vertices = meshVerts.ToArray();
        
        curMesh.triangles = trianglesIdx.ToArray();
        m.mesh = curMesh;
    }
    /// <summary>
    /// Scratch corner shared by getAllVert iterations and reset by Clear.
    /// </summary>
    Vector2 temp;

    
}
