/*
 * Actor-specific atlas types. ActorAtlas resolves image and normal-map paths under the Actor
 * folder and, through its factory overrides, makes loading build ActorAction and ActorSprite
 * objects. ActorAction extends the base action record with a length-prefixed list of combine ids.
 */
using System;
using Scene;

[Serializable]
public class ActorAtlas : IAtlas
{
    public override string GetResPath(int index)
    {
        return "Actor/" + packageImage[index];
    }

    public override string GetNormalMapPath(int index)
    {
        // Returns an empty string when the index has no usable normal map, so callers can test for
        // emptiness.
        if (!CheckNormalMap(index)) return string.Empty;

        return "Actor/" + normalMaps[index];
    }

    public override void CreateActions(int length)
    {
        actions = new ActorAction[length];
    }

    public override IAtlasAction CreateAction()
    {
        return new ActorAction();
    }

    public override ISprite CreateSprite()
    {
        return new ActorSprite();
    }

    public override void CreateSprites(int length)
    {
        sprites = new ActorSprite[length];
    }
}

[Serializable]
public class ActorAction : IAtlasAction
{
    public int[] combines = Array.Empty<int>();

    public override void Save(ByteArray ba)
    {
        base.Save(ba);

        // Combines are written after all base fields as a count followed by the ints, and Load
        // reads them back in that same order.
        ba.Write(combines.Length);
        for (var i = 0; i < combines.Length; i++) ba.Write(combines[i]);
    }

    public override void Load(ByteArray ba, int version)
    {
        base.Load(ba, version);

        combines = new int[ba.Read_int()];
        for (var i = 0; i < combines.Length; i++) combines[i] = ba.Read_int();
    }
}

[Serializable]
public class ActorTost : ITost
{
}

[Serializable]
public class ActorSprite : ISprite
{
}
