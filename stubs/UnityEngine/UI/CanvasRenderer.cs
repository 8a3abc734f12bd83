// Stand-in for UnityEngine.CanvasRenderer (Unity UI): keeps what it is given, draws nothing.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        Texture texture;
        Mesh mesh;

        public void SetTexture(Texture texture) { this.texture = texture; }

        public void SetMesh(Mesh mesh) { this.mesh = mesh; }

        public void Clear() { texture = null; mesh = null; }
    }
}
