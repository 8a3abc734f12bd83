// Stand-in for UnityEngine.Sprite (Unity engine).
namespace UnityEngine
{
    // A loaded placeholder shows the whole of a 1x1 texture, pivot in its centre, 100 pixels a unit.
    public class Sprite : Object
    {
        Sprite()
        {
            texture = new Texture2D(1, 1);
            rect = new Rect(0f, 0f, 1f, 1f);
            pivot = new Vector2(0.5f, 0.5f);
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // In pixels from the rect's bottom left corner.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
    }
}
