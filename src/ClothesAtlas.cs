/*
 * Atlas for clothing that prefixes image paths with the Clothes folder and makes loading create
 * clothing actions and sprites. Normal maps fall back to the base method, which returns an empty
 * path.
 */
using System;

[Serializable]
public class ClothesAtlas : IAtlas
{
    public override string GetResPath(int index)
    {
        return "Clothes/" + packageImage[index];
    }

    public override void CreateActions(int length)
    {
        actions = new ClothesAction[length];
    }

    public override IAtlasAction CreateAction()
    {
        return new ClothesAction();
    }

    public override ISprite CreateSprite()
    {
        return new ClothesSprite();
    }

    public override void CreateSprites(int length)
    {
        sprites = new ClothesSprite[length];
    }
}
