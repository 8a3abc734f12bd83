/*
 * Describes an atlas of images, normal maps, actions and sprites, and writes or reads it in a
 * fixed binary order through ByteArray. Load builds elements through the virtual Create methods,
 * so a subclass can supply its own array and element types, and it passes the version it reads
 * first to each action's Load.
 */
using System;

[Serializable]
public class IAtlas
{
	public int version;
	public int layer;
	public int orderInLayer;
	public bool oldLoad;

	public string[] packageImage = new string[0];
	public string[] normalMaps = new string[0];
	public IAtlasAction[] actions = new IAtlasAction[0];
	public ISprite[] sprites = new ISprite[0];

	public virtual string GetResPath(int index)
	{
		return "";
	}

	public virtual string GetNormalMapPath(int index)
	{
		return "";
	}

	public bool CheckNormalMap(int index)
	{
		if (normalMaps == null)
		{
			return false;
		}
		if (index < 0)
		{
			return false;
		}
		if (index >= normalMaps.Length)
		{
			return false;
		}
		return true;
	}

	public virtual IAtlasAction GetAction(ActionType type, int id)
	{
		for (int i = 0; i < actions.Length; i++)
		{
			IAtlasAction action = actions[i];
			if (action.type == type)
			{
				// An id of -1 matches the first action of the given type.
				if (id == -1 || action.id == id)
				{
					return action;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Order: version, counted image names, counted normal maps, counted actions, counted sprites,
	/// then layer and orderInLayer; Load must read in exactly this order.
	/// </summary>
	public void Save(ByteArray ba)
	{
		ba.Write(version);
		ba.Write(packageImage.Length);
		for (int i = 0; i < packageImage.Length; i++)
		{
			ba.Write(packageImage[i]);
		}
		ba.Write(normalMaps.Length);
		for (int i = 0; i < normalMaps.Length; i++)
		{
			ba.Write(normalMaps[i]);
		}
		ba.Write(actions.Length);
		for (int i = 0; i < actions.Length; i++)
		{
			actions[i].Save(ba);
		}
		ba.Write(sprites.Length);
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i].Save(ba);
		}
		ba.Write(layer);
		ba.Write(orderInLayer);
	}

	public void Load(ByteArray ba)
	{
		version = ba.Read_int();
		packageImage = new string[ba.Read_int()];
		for (int i = 0; i < packageImage.Length; i++)
		{
			packageImage[i] = ba.Read_string();
		}
		normalMaps = new string[ba.Read_int()];
		for (int i = 0; i < normalMaps.Length; i++)
		{
			normalMaps[i] = ba.Read_string();
		}
		// The array is sized before its elements are created so a subclass can use a typed array.
		CreateActions(ba.Read_int());
		for (int i = 0; i < actions.Length; i++)
		{
			actions[i] = CreateAction();
			actions[i].Load(ba, version);
		}
		CreateSprites(ba.Read_int());
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i] = CreateSprite();
			sprites[i].Load(ba);
		}
		layer = ba.Read_int();
		orderInLayer = ba.Read_int();
	}

	public virtual void CreateActions(int length)
	{
		actions = new IAtlasAction[length];
	}

	public virtual IAtlasAction CreateAction()
	{
		return new IAtlasAction();
	}

	public virtual void CreateSprites(int length)
	{
		sprites = new ISprite[length];
	}

	public virtual ISprite CreateSprite()
	{
		return new ISprite();
	}
}
