// Stand-in for the 2D lights, shadow casters and camera data of UnityEngine.Rendering.Universal (Unity URP): they keep their values and render nothing.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public enum CameraRenderType
    {
        Base,
        Overlay,
    }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        int rendererIndex;

        public CameraRenderType renderType { get; set; }

        public bool renderShadows { get; set; } = true;

        public bool renderPostProcessing { get; set; }

        /// <summary>The overlay cameras drawn after this base camera.</summary>
        public List<Camera> cameraStack { get; } = new List<Camera>();

        public void SetRenderer(int index) { rendererIndex = index; }
    }

    public static class CameraExtensions
    {
        /// <summary>The camera's additional data, added on first use.</summary>
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            return camera.TryGetComponent(out UniversalAdditionalCameraData data) ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }

    public class Light2D : Behaviour
    {
        public enum LightType
        {
            Parametric,
            Freeform,
            Sprite,
            Point,
            Global,
        }

        public LightType lightType { get; set; } = LightType.Point;

        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public float pointLightInnerRadius { get; set; }

        public float pointLightOuterRadius { get; set; } = 1f;
    }

    /// <summary>
    /// Keeps its settings. The private fields are the ones the game sets by reflection (shape
    /// path, its hash, the mesh, the sorting layers it shadows).
    /// </summary>
    public class ShadowCaster2D : Behaviour
    {
        Mesh m_Mesh;
        Vector3[] m_ShapePath;
        int m_ShapePathHash;
        int[] m_ApplyToSortingLayers;

        public bool castsShadows { get; set; } = true;

        public bool selfShadows { get; set; }
    }

    /// <summary>Reached by reflection from the game: builds a caster's shadow mesh from its path.</summary>
    internal static class ShadowUtility
    {
        public static void GenerateShadowMesh(Mesh mesh, Vector3[] shapePath)
        {
            mesh.vertices = shapePath;
        }
    }
}
