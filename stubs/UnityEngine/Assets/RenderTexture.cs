// Stand-in for UnityEngine.RenderTexture (Unity engine).
namespace UnityEngine
{
    // Nothing renders into it; its pixels stay clear unless Graphics copies into it.
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        RenderTexture() : this(1, 1, 0, RenderTextureFormat.ARGB32) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            Allocate(width, height);
        }

        public bool enableRandomWrite { get; set; }

        public bool Create() => true;

        public void Release() { }
    }
}
