/*
 * Writes a BinaryData record to a per-Steam-user file with BinaryFormatter and reads it back,
 * falling back to a backup or to a preset under the asset root. Subclasses share saveData and
 * fileName: load fills saveData and save writes it, both in the folder from getBasePath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using ThinkingAnalytics;
using UnityEngine;

public class BaseSave
{
	public BinaryData saveData;
	public string fileName;

	internal sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Accepts only non-delegate types from BinaryData's assembly or from the core library's
		/// System, System.Collections and System.Collections.Generic namespaces; anything else
		/// throws, and tryGetSaveData's catch handles it.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			bool allowed = type != null && !typeof(Delegate).IsAssignableFrom(type) && type.FullName != "System.DelegateSerializationHolder"
				&& (type.Assembly == typeof(BinaryData).Assembly || (type.Assembly == typeof(object).Assembly && (type.Namespace == "System" || type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic")));
			if (!allowed)
			{
				throw new SerializationException("Unsupported type in save data: " + typeName);
			}
			return type;
		}
	}

	public static BinaryData tryGetSaveData(string fn)
	{
		string path = getBasePath() + fn;
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Binder = new SaveDataBinder();
		// Returned unchanged if both the file and any backup fail, so callers get an empty record
		// rather than null.
		BinaryData ret = new BinaryData();
		FileStream fileStream = null;
		try
		{
			fileStream = File.Open(path, FileMode.Open);
			ret = (BinaryData)formatter.Deserialize(fileStream);
			fileStream.Close();
		}
		catch (Exception e)
		{
			if (fileStream != null)
			{
				fileStream.Close();
				// The file is deleted only when it was opened, so a failed open leaves it in
				// place.
				File.Delete(path);
			}
			// Whatever the backup callback deserialises before this method returns replaces ret.
			GameSaveMgr.Instance.tryGetBackupFileByFilename(fn, delegate (string backupPath)
			{
				fileStream = File.Open(backupPath, FileMode.Open);
				ret = (BinaryData)formatter.Deserialize(fileStream);
				fileStream.Close();
			});
			Dictionary<string, object> properties = new Dictionary<string, object>();
			properties.Add("error_data", e);
			properties.Add("path", path);
			ThinkingAnalyticsAPI.Track("BASE_SAVE_ERROR", properties, DateTime.Now, TimeZoneInfo.Utc, "");
		}
		return ret;
	}

	public static string getBasePath()
	{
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
		// The trailing slash lets callers append a file name directly.
		return folder + "/";
	}

	public void save(BoolCallback onComplete)
	{
		string path = getBasePath() + fileName;
		BinaryFormatter formatter = new BinaryFormatter();
		FileStream fileStream = File.Create(path);
		formatter.Serialize(fileStream, saveData);
		fileStream.Close();
		if (onComplete != null)
		{
			// Reports whether the file exists afterwards, not whether its contents are valid.
			onComplete(File.Exists(path));
		}
	}

	public void load(BoolCallback onComplete)
	{
		if (fileName == null)
		{
			saveData = new BinaryData();
			if (onComplete != null)
			{
				onComplete(false);
			}
			return;
		}
		// An existing user file reports true even if tryGetSaveData fell back to an empty record.
		if (File.Exists(getBasePath() + fileName))
		{
			saveData = tryGetSaveData(fileName);
			if (onComplete != null)
			{
				onComplete(true);
			}
			return;
		}
		if (fileName == GameSaveMgr.systemPath)
		{
			Singleton<SystemSettingMgr>.Instance.needSetLan = true;
		}
		string presetPath = FileUtils.GetAssetRoot() + "/OriginalFile/PreSaveData/" + fileName;
		if (File.Exists(presetPath))
		{
			BinaryFormatter formatter = new BinaryFormatter();
			FileStream fileStream = File.Open(presetPath, FileMode.Open);
			// A zero-length preset gives an empty record.
			saveData = fileStream.Length != 0L ? (BinaryData)formatter.Deserialize(fileStream) : new BinaryData();
			fileStream.Close();
			if (onComplete != null)
			{
				onComplete(true);
			}
			// Writes the preset into the user folder so the next load takes the user-file branch;
			// this calls BaseSave.save, so BaseBinarySave's play-time update does not run.
			save(null);
			return;
		}
		saveData = new BinaryData();
		if (onComplete != null)
		{
			onComplete(false);
		}
	}
}
