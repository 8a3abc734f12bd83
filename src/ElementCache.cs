using UnityEngine;

/// <summary>
/// Sits on the root of every scene element prefab and holds its renderers, set in the prefab: the
/// body, the shadow drawn from the body's sprite, and the weapon, which only the player prefab
/// needs.
/// </summary>
public class ElementCache : MonoBehaviour
{
    public SpriteRenderer renderer;
    public SpriteRenderer shadowRenderer;
    public SpriteRenderer weaponRenderer;
}
