// Stand-in for UnityEngine.Graphics (Unity engine).
namespace UnityEngine
{
    public static class Graphics
    {
        // Copies src into dst, scaling to dst's size (nearest pixel).
        public static bool ConvertTexture(Texture src, Texture dst)
        {
            if (src == null || dst == null || src.m_Pixels == null || dst.m_Pixels == null)
                return false;
            for (int y = 0; y < dst.height; y++)
                for (int x = 0; x < dst.width; x++)
                    dst.m_Pixels[y * dst.width + x] =
                        src.m_Pixels[(y * src.height / dst.height) * src.width + x * src.width / dst.width];
            return true;
        }
    }
}
