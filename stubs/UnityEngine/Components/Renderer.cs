// Stand-in for UnityEngine.Renderer (Unity engine).
namespace UnityEngine
{
    // Draws nothing; keeps what is set on it.
    public class Renderer : Component
    {
        Material m_Material;
        int m_SortingLayerID;
        readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;

        // Reading it gives this renderer its own copy of the material it was given (a blank one if
        // none), made on the first read, so other renderers sharing the material keep theirs.
        public Material material
        {
            get
            {
                if (m_Material == null || m_Material.owner != this)
                {
                    Material copy = m_Material == null ? new Material((Shader)null) : new Material(m_Material);
                    if (m_Material != null) copy.name = m_Material.name + " (Instance)";
                    copy.owner = this;
                    m_Material = copy;
                }
                return m_Material;
            }
            set => m_Material = value;
        }

        public int sortingLayerID
        {
            get => m_SortingLayerID;
            set => m_SortingLayerID = value;
        }

        // A name no sorting layer has leaves the renderer on Default.
        public string sortingLayerName
        {
            get => SortingLayer.IDToName(m_SortingLayerID);
            set => m_SortingLayerID = SortingLayer.NameToID(value);
        }

        public int sortingOrder { get; set; }

        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyFrom(m_Block);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_Block.CopyFrom(properties);
    }
}
