// Stand-in for UnityEngine.Cursor (Unity engine): remembers what is set on it.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        internal static Texture2D texture;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; }
    }

    // Stand-in for UnityEngine.CursorMode.
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }
}
