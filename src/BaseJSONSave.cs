/*
 * Stores simple values as a JSON object in a per-Steam-user folder under FileUtils.WritablePath.
 * fileName must be set before init, which either reads the file once and parses it or creates an
 * empty file and object. setValue and getValue then work in memory, and save writes the whole
 * object back as text.
 */
using System;
using System.IO;
using SimpleJSON;
using Steamworks;
using UnityEngine;

public class BaseJSONSave
{
	private JSONObject saveData;
	public string fileName;

	public void init()
	{
		// Returns at once if data is already loaded, so a repeat call keeps unsaved changes.
		if (saveData != null)
		{
			return;
		}
		string userId = SteamUser.GetSteamID().ToString();
		if (userId == null)
		{
			userId = "defaultUser";
		}
		string folder = FileUtils.WritablePath + userId;
		if (!Directory.Exists(folder))
		{
			Directory.CreateDirectory(folder);
			Debug.Log("Folder created at " + folder);
		}
		string path = folder + "/" + fileName;
		if (File.Exists(path))
		{
			// The cast fails if the file's root is not a JSON object.
			saveData = (JSONObject)JSON.Parse(File.ReadAllText(path));
			return;
		}
		// Only an empty file is created here; nothing is written until save.
		File.Create(path).Dispose();
		saveData = new JSONObject();
	}

	public void save()
	{
		File.WriteAllText(BaseSave.getBasePath() + fileName, saveData.ToString());
	}

	public void cleanData()
	{
		saveData.Clear();
	}

	public void setValue<T>(string key, T val, bool saveImmediatly)
	{
		bool supported = true;
		if (!saveData.HasKey(key))
		{
			saveData.Add(key, (JSONNode)null);
		}
		// Only string, int, float, double, byte and bool are stored; any other type logs an error
		// and skips the immediate save.
		if (typeof(T) == typeof(string))
		{
			saveData[key] = new JSONString((string)(object)val);
		}
		else if (typeof(T) == typeof(int))
		{
			saveData[key] = new JSONNumber((int)(object)val);
		}
		else if (typeof(T) == typeof(float))
		{
			saveData[key] = new JSONNumber((float)(object)val);
		}
		else if (typeof(T) == typeof(double))
		{
			saveData[key] = new JSONNumber((double)(object)val);
		}
		else if (typeof(T) == typeof(byte))
		{
			saveData[key] = new JSONNumber((byte)(object)val);
		}
		else if (typeof(T) == typeof(bool))
		{
			saveData[key] = new JSONBool((bool)(object)val);
		}
		else
		{
			supported = false;
			Debug.LogError(string.Format("Saving type is not supported. {0}", typeof(T)));
		}
		if (saveImmediatly && supported)
		{
			save();
		}
	}

	public bool getValue<T>(string key, out T val)
	{
		// A missing key and an unsupported type both return false, with val left at its default.
		val = default(T);
		if (!saveData.HasKey(key))
		{
			return false;
		}
		if (typeof(T) == typeof(string))
		{
			// Convert.ChangeType boxes the read value so it can be cast back to T.
			val = (T)Convert.ChangeType(saveData[key].Value, typeof(T));
			return true;
		}
		if (typeof(T) == typeof(int))
		{
			val = (T)Convert.ChangeType(saveData[key].AsInt, typeof(T));
			return true;
		}
		if (typeof(T) == typeof(float))
		{
			val = (T)Convert.ChangeType(saveData[key].AsFloat, typeof(T));
			return true;
		}
		if (typeof(T) == typeof(double))
		{
			val = (T)Convert.ChangeType(saveData[key].AsDouble, typeof(T));
			return true;
		}
		if (typeof(T) == typeof(byte))
		{
			val = (T)Convert.ChangeType(saveData[key].AsByte, typeof(T));
			return true;
		}
		if (typeof(T) == typeof(bool))
		{
			val = (T)Convert.ChangeType(saveData[key].AsBool, typeof(T));
			return true;
		}
		Debug.LogError(string.Format("Saving type is not supported. {0}", typeof(T)));
		return false;
	}
}
