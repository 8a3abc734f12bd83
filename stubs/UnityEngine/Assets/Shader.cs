// Stand-in for UnityEngine.Shader (Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    // Compiles nothing; global values set on it are kept.
    public class Shader : Object
    {
        static readonly Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();

        Shader() { }

        public static void SetGlobalVector(string name, Vector4 value) { globalVectors[name] = value; }
    }
}
