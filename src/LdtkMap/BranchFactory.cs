/*
 * Looks up every room of the given type in the map topology and returns the result of RandomSort
 * on it.
 */
using SimpleJSON;
using UnityEngine;

namespace LdtkMap
{
    public class BranchFactory:Singleton<BranchFactory>
    {
        public JSONArray getRoomPath(string t)
        {
            var clone = Singleton<MapTopology>.Instance.getAllRoomByType(t);
            return clone.RandomSort();
        }
    }
}
