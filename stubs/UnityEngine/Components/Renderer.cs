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

        // A renderer that was given no material gets its own blank one on first read.
        public Material material
        {
            get => m_Material ?? (m_Material = new Material((Shader)null));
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
