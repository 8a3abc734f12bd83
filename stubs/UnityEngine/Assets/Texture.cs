// Stand-in for UnityEngine.Texture (Unity engine).
namespace UnityEngine
{
    // Keeps its size, sampling settings and (for textures with pixels) a plain pixel buffer.
    public class Texture : Object
    {
        internal int m_Width = 1;
        internal int m_Height = 1;
        // Row by row from the bottom left, as Unity orders pixels.
        internal Color[] m_Pixels;

        protected Texture() { }

        public int width => m_Width;
        public int height => m_Height;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;

        internal override Object CloneObject()
        {
            Texture copy = (Texture)base.CloneObject();
            if (m_Pixels != null) copy.m_Pixels = (Color[])m_Pixels.Clone();
            return copy;
        }

        internal void Allocate(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            m_Pixels = new Color[w * h];
        }
    }
}
