/*
 * Sprite type that WeaponAtlas creates when loading its sprites.
 */
using System;

[Serializable]
public class WeaponSprite : ISprite
{
}
