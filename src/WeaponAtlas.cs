/*
 * Atlas for weapons: it prefixes paths with Weapon/ and creates weapon-typed actions and sprites
 * during Load.
 */
using System;

[Serializable]
public class WeaponAtlas : IAtlas
{
	public override string GetResPath(int index)
	{
		return "Weapon/" + packageImage[index];
	}

	public override string GetNormalMapPath(int index)
	{
		if (!CheckNormalMap(index))
		{
			return string.Empty;
		}
		return "Weapon/" + normalMaps[index];
	}

	public WeaponAction GetWeaponAction(int id)
	{
		for (int i = 0; i < actions.Length; i++)
		{
			// Unlike GetAction, no type filter applies here, and -1 returns the first action.
			WeaponAction action = actions[i] as WeaponAction;
			if (id == -1 || action.id == id)
			{
				return action;
			}
		}
		return null;
	}

	public override IAtlasAction CreateAction()
	{
		return new WeaponAction();
	}

	/// <summary>
	/// Must stay paired with CreateAction, since storing a non-WeaponAction in this array throws.
	/// </summary>
	public override void CreateActions(int length)
	{
		actions = new WeaponAction[length];
	}

	public override ISprite CreateSprite()
	{
		return new WeaponSprite();
	}

	public override void CreateSprites(int length)
	{
		sprites = new WeaponSprite[length];
	}
}
