// Stand-in for UnityEngine.LayerMask (Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The engine's built-in layers and the ones the game names, as a project's settings list them.
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Player", 8 }, { "Monster", 9 },
        };

        // -1 when no layer has that name.
        public static int NameToLayer(string layerName) =>
            layerName != null && layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }
}
