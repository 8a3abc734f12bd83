// Stand-in for UnityEngine.Texture2D (Unity engine).
using System;

namespace UnityEngine
{
    // Pixels live in memory; Apply uploads nothing. A loaded placeholder is 1x1 and clear.
    public class Texture2D : Texture
    {
        Texture2D() : this(1, 1) { }

        internal Texture2D(int width, int height) { Allocate(width, height); }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public Color[] GetPixels() => (Color[])m_Pixels.Clone();

        public void Apply() { }

        // Copies the given area of the active render texture into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            if (src == null)
                return;
            int x0 = (int)source.x, y0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= src.width || sy >= src.height) continue;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height)
                        throw new ArgumentException("ReadPixels called to read pixels from outside the texture bounds.");
                    m_Pixels[dy * width + dx] = src.m_Pixels[sy * src.width + sx];
                }
            }
        }
    }
}
