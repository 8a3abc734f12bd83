// Stand-in for UnityEngine.Material (Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps its shader and the properties set on it; a property never set reads as zero or null.
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        // The renderer that made this material as its own copy, if one did.
        internal Renderer owner;

        Material() { }

        public Material(Shader shader) { this.shader = shader; }

        internal Material(Material source)
        {
            shader = source.shader;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }

        internal override Object CloneObject()
        {
            Material copy = new Material(this);
            copy.name = name;
            return copy;
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        // An int is kept as a float property, as the engine keeps it.
        public void SetInt(string name, int value) { floats[name] = value; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        // A colour is kept as a vector property, as the engine keeps it.
        public void SetColor(string name, Color value) { vectors[name] = value; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero;
    }
}
