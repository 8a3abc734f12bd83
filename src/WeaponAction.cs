/*
 * Action type that WeaponAtlas creates for its weapon action arrays.
 */
using System;

[Serializable]
public class WeaponAction : IAtlasAction
{
}
