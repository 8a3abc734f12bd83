// Stand-in for UnityEngine.ComputeShader (Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    // Runs no kernel: Dispatch leaves the bound textures as they are. Values bound to it are kept.
    public class ComputeShader : Object
    {
        readonly List<string> kernels = new List<string>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Vector4[]> vectorArrays = new Dictionary<string, Vector4[]>();
        readonly Dictionary<(int, string), Texture> textures = new Dictionary<(int, string), Texture>();

        ComputeShader() { }

        public int FindKernel(string name)
        {
            // A name not seen before gets the next free index here, where Unity throws for a
            // kernel the shader does not have.
            int i = kernels.IndexOf(name);
            if (i < 0) { kernels.Add(name); i = kernels.Count - 1; }
            return i;
        }

        public void SetTexture(int kernelIndex, string name, Texture texture) { textures[(kernelIndex, name)] = texture; }
        public void SetInt(string name, int val) { ints[name] = val; }
        public void SetVector(string name, Vector4 val) { vectors[name] = val; }
        public void SetVectorArray(string name, Vector4[] values) { vectorArrays[name] = (Vector4[])values.Clone(); }

        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }
    }
}
