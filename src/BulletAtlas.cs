/*
 * Atlas for bullets that prefixes image and normal-map paths with the Bullet folder and otherwise
 * keeps base behavior.
 */
using System;

[Serializable]
public class BulletAtlas : IAtlas
{
    public override string GetResPath(int index)
    {
        return "Bullet/" + packageImage[index];
    }

    public override string GetNormalMapPath(int index)
    {
        if (!CheckNormalMap(index)) return string.Empty;

        return "Bullet/" + normalMaps[index];
    }
}
