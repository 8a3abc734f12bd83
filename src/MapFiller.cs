using UnityEngine;

/// <summary>
/// Sits on the map fill prefab, the sprite that covers everything around the rooms. It makes the
/// culling quads that mark where the fill must not show: FillMesh builds its masking mesh from
/// their corners.
/// </summary>
public class MapFiller : MonoBehaviour
{
    /// <summary>
    /// A new unit quad scaled to size, its centre at its position. The caller parents and places
    /// it; its corners are then at plus and minus half of size around that point.
    /// </summary>
    public GameObject getInsideMapCulling(Vector2 size)
    {
        GameObject culling = new GameObject("InsideMapCulling");
        culling.transform.localScale = new Vector3(size.x, size.y, 1f);
        return culling;
    }
}
