/*
 * Loads and caches the sprites of each atlas so its resources are loaded only once. The first
 * GetSprite call for an atlas builds the sprite array and stores it in dictSprite. Later calls for
 * the same atlas index straight into the cached array.
 */
namespace Scene
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    internal class ElementSpriteCache : Singleton<ElementSpriteCache>
    {
        private Dictionary<IAtlas, Sprite[]> dictSprite = new Dictionary<IAtlas, Sprite[]>();

        public Sprite GetSprite(IAtlas atlas, int index)
        {
            // A missing atlas, or one with no package images, returns null and caches nothing.
            if ((atlas == null) || (atlas.packageImage.Length == 0))
            {
                return null;
            }
            Sprite[] result;
            if (this.dictSprite.TryGetValue(atlas, out result))
            {
                return result[index];
            }
            // With several package images, the sprites of each image are appended in image order.
            // For example, images holding 3 and 4 sprites fill indexes 0-2 and then 3-6.
            int length = atlas.packageImage.Length;
            if (length == 1)
            {
                result = ResCenter.Instance.LoadAll<Sprite>(atlas.GetResPath(0));
            }
            else
            {
                // The combined array is sized from atlas.sprites rather than from the loaded
                // counts.
                result = new Sprite[atlas.sprites.Length];
                int offset = 0;
                for (int i = 0; i < length; i++)
                {
                    Sprite[] spriteArray = ResCenter.Instance.LoadAll<Sprite>(atlas.GetResPath(i));
                    spriteArray.CopyTo(result, offset);
                    offset += spriteArray.Length;
                }
            }
            this.dictSprite.Add(atlas, result);
            return result[index];
        }
    }
}
