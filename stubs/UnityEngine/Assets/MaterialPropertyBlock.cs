// Stand-in for UnityEngine.MaterialPropertyBlock (Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    // Per-renderer overrides; a renderer keeps a copy of the block given to SetPropertyBlock.
    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public void SetColor(string name, Color value) { colors[name] = value; }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            floats.Clear(); vectors.Clear(); colors.Clear();
            if (other == null) return;
            foreach (var kv in other.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in other.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in other.colors) colors[kv.Key] = kv.Value;
        }
    }
}
