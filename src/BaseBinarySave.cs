/*
 * Keeps a keyed store of objects in a BinaryData record, which BaseSave writes to and reads from a
 * binary file, and adds play-time bookkeeping to each save made through this class. init loads the
 * named file or starts empty, and the get, set and delete methods work on the dictionary, saving
 * at once when asked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseBinarySave : BaseSave
{
	public void init(string filename)
	{
		fileName = filename;
		// Load reports false when there is no file name, user file or preset, and then a fresh
		// empty record is used.
		load(finish =>
		{
			if (!finish)
			{
				saveData = new BinaryData();
				saveData.playHours = 0f;
				saveData.playsec = 0f;
				saveData.data = new Dictionary<string, object>();
			}
		});
	}

	public void initEmpty(string filename)
	{
		fileName = filename;
		saveData = new BinaryData();
		saveData.playHours = 0f;
		saveData.playsec = 0f;
		saveData.data = new Dictionary<string, object>();
	}

	public BaseBinarySave copy(string filename)
	{
		BaseBinarySave result = new BaseBinarySave();
		result.initEmpty(filename);
		// BinaryData.copy builds a new dictionary, but the values in it are the same object
		// references as in this save.
		result.saveData = saveData.copy();
		return result;
	}

	public Dictionary<string, object> getAllData()
	{
		return saveData.data;
	}

	public void cleanData()
	{
		fileName = null;
		saveData.data.Clear();
	}

	public new void save(BoolCallback onComplete)
	{
		// Adds the time since markTime and then restarts it; e.g. 90 seconds adds 90 to playsec
		// and 0.025 to playHours.
		TimeSpan elapsed = DateTime.Now - saveData.markTime;
		float seconds = (float)elapsed.TotalSeconds;
		saveData.markTime = DateTime.Now;
		saveData.playHours += seconds / 3600f;
		saveData.playsec += seconds;
		base.save(onComplete);
	}

	public bool getSavedObj(string key, out byte[] obj)
	{
		if (saveData == null)
		{
			obj = null;
			bool ret = false;
			byte[] loaded = null;
			load(finish =>
			{
				if (finish)
				{
					ret = getSavedObj(key, out loaded);
				}
			});
			obj = loaded;
			return ret;
		}
		if (saveData.data.ContainsKey(key))
		{
			// A present key whose value is not a byte array still returns true, with obj set to
			// null.
			obj = saveData.data[key] as byte[];
			return true;
		}
		obj = null;
		return false;
	}

	public void setSavedObj<T>(string key, T obj, bool saveImmediatly)
	{
		saveData = saveData ?? new BinaryData();
		saveData.data = saveData.data ?? new Dictionary<string, object>();
		saveData.data[key] = obj;
		if (saveImmediatly)
		{
			save(finish => { });
		}
	}

	public void deleteSavedObj(string key, bool saveImmediatly)
	{
		if (saveData == null || !saveData.data.ContainsKey(key))
		{
			return;
		}
		saveData.data.Remove(key);
		if (saveImmediatly)
		{
			save(finish =>
			{
				if (finish)
				{
					Debug.LogWarning("Save after set value succ.");
				}
			});
		}
	}
}
