// Stand-in for UnityEngine.SortingLayer (Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct SortingLayer
    {
        // The sorting layers the game names, back to front, as a project's settings list them;
        // "Default" has id 0 and the others their place in this list.
        static readonly string[] names =
        {
            "farbackground", "farbackground_lit", "background", "background_lit", "wall", "Default",
            "building", "building_effect", "soul_tree", "item", "monster", "monster_effect",
            "monster_skill_effect", "player", "player_effect", "player_skill_effect", "effect",
            "foreground", "foreground_lit",
        };

        static readonly Dictionary<string, int> ids = BuildIds();

        static Dictionary<string, int> BuildIds()
        {
            var d = new Dictionary<string, int>();
            for (int i = 0; i < names.Length; i++)
                d[names[i]] = names[i] == "Default" ? 0 : i + 1;
            return d;
        }

        // 0 (Default) for a name no layer has.
        public static int NameToID(string name) => name != null && ids.TryGetValue(name, out int id) ? id : 0;

        // "<unknown layer>" for an id no layer has.
        public static string IDToName(int id)
        {
            foreach (var kv in ids)
                if (kv.Value == id) return kv.Key;
            return "<unknown layer>";
        }
    }
}
