/*
 * Clothing action, tost and sprite types. The action saves and loads exactly the base IAtlasAction
 * layout.
 */
using System;

[Serializable]
public class ClothesAction : IAtlasAction
{
    public override void Save(ByteArray ba)
    {
        base.Save(ba);
    }

    public override void Load(ByteArray ba, int version)
    {
        base.Load(ba, version);
    }
}

[Serializable]
public class ClothesTost : ITost
{
}

[Serializable]
public class ClothesSprite : ISprite
{
}
