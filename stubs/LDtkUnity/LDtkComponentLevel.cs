// Stand-in for LDtkUnity.LDtkComponentLevel (LDtkUnity importer): an imported level's identifier and world border.
using UnityEngine;

namespace LDtkUnity
{
    public class LDtkComponentLevel : MonoBehaviour
    {
        public string Identifier { get; set; } = "";

        /// <summary>The level's area in world units.</summary>
        public Rect BorderRect { get; set; }
    }
}
