/*
 * Runs one fixed collision query through MapManager every frame, using hard-coded integer
 * positions and ignoring the returned point; drawBox outlines a grid cell in magenta debug lines.
 */
using UnityEngine;
using Scene;

public class CollisionTest : MonoBehaviour
{
    public float raycastDistance = 10f;
    public int numSegments = 24;
    public float angleStep = 15f;

      private void drawBox(VInt2 pos)
    {
        // Scales the cell by 1000, so cell (3,4) gets corner (3000,4000), and the four lines trace
        // the square to (4000,5000).
        pos*=1000;
        Debug.DrawLine(pos.vec3, new VInt2(pos.x+1000, pos.y).vec3, Color.magenta);
        Debug.DrawLine(pos.vec3, new VInt2(pos.x , pos.y+1000).vec3, Color.magenta);
        Debug.DrawLine(new VInt2(pos.x , pos.y+1000).vec3, new VInt2(pos.x+1000, pos.y+1000).vec3, Color.magenta);
        Debug.DrawLine(new VInt2(pos.x+1000, pos.y).vec3, new VInt2(pos.x+1000, pos.y+1000).vec3, Color.magenta);
    }

    void Start()
    {
        
    }
    void Update()
    {
        VInt2 t;
        Singleton<MapManager>.Instance.CheckCollide(new VInt2(157307, 35990), new VInt2(1400, 2500), new VInt2(156682, 34940),out t, false);
    }
}
