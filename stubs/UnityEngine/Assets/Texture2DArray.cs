// Stand-in for UnityEngine.Texture2DArray (Unity engine).
namespace UnityEngine
{
    // depth slices of width x height pixels, kept in memory.
    public class Texture2DArray : Texture
    {
        Color[][] slices;

        Texture2DArray() : this(1, 1, 1, TextureFormat.RGBA32, false, false) { }

        /// <summary>
        /// textureFormat, mipChain and linear are ignored here; Unity uses them to choose how the
        /// slices are stored.
        /// </summary>
        public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = width;
            m_Height = height;
            slices = new Color[depth][];
            for (int i = 0; i < depth; i++)
                slices[i] = new Color[width * height];
        }

        public void SetPixels(Color[] colors, int arrayElement)
        {
            if (colors.Length != width * height)
                throw new System.ArgumentException("Texture2DArray.SetPixels: size of data to be filled was larger than the size of data in the texture.");
            colors.CopyTo(slices[arrayElement], 0);
        }

        public void Apply() { }
    }
}
