/*
 * Loads the burn texture once and caches its size; hasInit is set before loading, so a failed load
 * is not retried.
 */
using UnityEngine;

internal static class ShaderUtil
{
    public static float burnMapWidth;
    public static float burnMapHeight;
    static bool hasInit;
    public static void Init()
    {
        if (hasInit)
        {
            return;
        }
        hasInit = true;
        var texture = ResCenter.Instance.Load<Texture2D>("Texture/burn.png");
        burnMapWidth = texture.width;
        burnMapHeight = texture.height;
    }
}
