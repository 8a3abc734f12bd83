// Stand-in for UnityEngine.Tilemaps.Tilemap, TilemapRenderer and TileBase (Unity 2D); they keep their tiles and draw nothing.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : Object
    {
    }

    public class Tilemap : Behaviour
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        /// <summary>A null tile clears the cell.</summary>
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
                tiles.Remove(position);
            else
                tiles[position] = tile;
        }

        public void RefreshAllTiles()
        {
        }
    }

    public class TilemapRenderer : Renderer
    {
    }
}
