/*
 * Helpers for Unity layers and sorting: bit tests between a layer index and a layer mask, layer
 * indices looked up by name, recursive layer assignment down a transform hierarchy, and an
 * extension method that moves the particle and mesh renderers under a transform to a named sorting
 * layer.
 */
using UnityEngine;

internal static class LayerUtil
{
    public static bool IsContainLayer(int layer, int mask)
    {
        // Shift binds tighter than &, so this tests bit number layer of mask; layer 3 with mask 10
        // gives 8 & 10 = 8, so true.
        return (1 << layer & mask) != 0;
    }

    public static int LayerToMask(int layer)
    {
        return 1 << layer;
    }

    /// <summary>
    /// Looked up once when the class initializes; LayerMask.NameToLayer yields -1 when the project
    /// defines no layer of that name.
    /// </summary>
    public readonly static int Player = LayerMask.NameToLayer("Player");
    public readonly static int Monster = LayerMask.NameToLayer("Monster");

    public static void SetToLayer(Transform transform, int layer, bool recursion)
    {
        if (transform == null)
            return;
        transform.gameObject.layer = layer;
        if (!recursion)
            return;
        // Depth-first over every descendant, with each child getting the same layer and recursion
        // still on.
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            SetToLayer(transform.GetChild(i), layer, recursion);
        }
    }

    public const string SortingDefault = "Default";
    public const string SortingBuilding = "building";
    public const string SortingBuildingEffect = "building_effect";
    public const string SortingPlayer = "player";
    public const string SortingPlayerEffect = "player_effect";
    public const string SortingMonster = "monster";
    public const string SortingMonsterEffect = "monster_effect";
    public const string SortingItem = "item";
    public const string SortingEffect = "effect";
    public const string SortingMonsterSkillEffect = "monster_skill_effect";
    public const string SortingPlayerSkillEffect = "player_skill_effect";
    public const string SortingSoulTree = "soul_tree";

    public static void SetSortingLayer(this Transform root, string layer, int sortingOrder = -1)
    {
        // GetComponentsInChildren includes root itself but skips inactive objects, so disabled
        // children keep their old sorting.
        var psrs = root.GetComponentsInChildren<ParticleSystem>();
        foreach (var psr in psrs)
        {
            var r = psr.GetComponent<Renderer>();
            if (r != null)
            {
                r.sortingLayerName = layer;
                // A negative sortingOrder, the default, leaves each renderer's order as it was and
                // changes only its sorting layer.
                if (sortingOrder >= 0)
                {
                    r.sortingOrder = sortingOrder;
                }
            }
        }
        var mrs = root.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < mrs.Length; i++)
        {
            mrs[i].sortingLayerName = layer;
            if (sortingOrder >= 0)
            {
                mrs[i].sortingOrder = sortingOrder;
            }
        }
    }
}
