/*
 * Keeps nine system settings as indexes into per-slot option tables. initSettingParams builds
 * attrParams (values) and attrNames (T.t labels) once, in slot order from 0 (language) to 8
 * (movie). curSettingIdxVal holds the chosen index for each slot. onSettingChange steps one index
 * and applies the value to audio, camera or language. readSettings and setDefaultSetting turn the
 * indexes back into typed fields, and loadSavedSettings copies a saved index list in and applies
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SystemSettingMgr : Singleton<SystemSettingMgr>
{
	private const int SETTING_COUNT = 9;

	private bool isInit;

	public bool needSetLan;

	public float musicVolume;

	public float effctVolume;

	public float hitReactionVolume;

	public bool isWindowMode;

	public VInt2 curResolution;

	public int tipsQualityFilter;

	public bool ignoreMovie;

	public string[] attrTitle;

	public LanguageType curLanguage = LanguageType.CN;

	public bool shakeScreen = true;

	public List<object[]> attrParams = new List<object[]>();

	public List<string[]> attrNames = new List<string[]>();

	/// <summary>
	/// Holds the option index for each slot, not the value; the value is attrParams[slot][index].
	/// </summary>
	public int[] curSettingIdxVal = new int[9];

	/// <summary>
	/// Default index per slot; for example, slot 1 index 2 gives music volume 0.5f and slot 4 index
	/// 1 gives 1920x1080.
	/// </summary>
	private int[] defaultVal = new int[9] { 0, 2, 2, 1, 1, 1, 2, 0, 0 };

	private object[] defaultLanguage = new object[4]
	{
		LanguageType.CN,
		LanguageType.EN,
		LanguageType.DE,
		LanguageType.JP
	};

	public int curSettingIndex;

	public void initSettingParams()
	{
		// Without this guard a second call would append nine more entries, and readSettings, which
		// needs a count of exactly nine, would stop assigning fields.
		if (!isInit)
		{
			attrTitle = new string[9]
			{
				T.t("setting_language"),
				T.t("setting_music"),
				T.t("setting_effect"),
				T.t("setting_window"),
				T.t("setting_resolution"),
				T.t("setting_shake"),
				T.t("setting_hitres"),
				T.t("setting_tips"),
				T.t("setting_movie")
			};
			// Each Add on attrParams is paired with one on attrNames, so entry i of both lists
			// describes slot i and has the same length.
			attrParams.Add(defaultLanguage);
			attrNames.Add(new string[4] { T.t("language_cn"), T.t("language_en"), T.t("language_de"), T.t("language_jp") });
			attrParams.Add(new object[4] { 0f, 0.2f, 0.5f, 1f });
			attrNames.Add(new string[4]
			{
				T.t("setting_close"),
				T.t("setting_volume_low"),
				T.t("setting_volume_mid"),
				T.t("setting_volume_high")
			});
			attrParams.Add(new object[4] { 0f, 0.2f, 0.5f, 1f });
			attrNames.Add(new string[4]
			{
				T.t("setting_close"),
				T.t("setting_volume_low"),
				T.t("setting_volume_mid"),
				T.t("setting_volume_high")
			});
			attrParams.Add(new object[2] { false, true });
			attrNames.Add(new string[2]
			{
				T.t("setting_close"),
				T.t("setting_open")
			});
			attrParams.Add(new object[6]
			{
				new VInt2(2560, 1440),
				new VInt2(1920, 1080),
				new VInt2(1600, 900),
				new VInt2(1366, 768),
				new VInt2(1280, 800),
				new VInt2(1280, 720)
			});
			attrNames.Add(new string[6] { "2560*1440", "1920*1080", "1600*900", "1366*768", "1280*800", "1280*720" });
			attrParams.Add(new object[2] { false, true });
			attrNames.Add(new string[2]
			{
				T.t("setting_close"),
				T.t("setting_open")
			});
			attrParams.Add(new object[3] { 0f, 0.5f, 1f });
			attrNames.Add(new string[3]
			{
				T.t("setting_close"),
				T.t("setting_weak"),
				T.t("setting_strong")
			});
			attrParams.Add(new object[5] { 0, 1, 2, 3, 4 });
			attrNames.Add(new string[5]
			{
				T.t("setting_tips0"),
				T.t("setting_tips1"),
				T.t("setting_tips2"),
				T.t("setting_tips3"),
				T.t("setting_tips4")
			});
			attrParams.Add(new object[2] { false, true });
			attrNames.Add(new string[2]
			{
				T.t("keep_movie"),
				T.t("skip_movie")
			});
			isInit = true;
		}
	}

	public bool settingCanChange(int settingIdx, int changeVal)
	{
		// Tests the new index, not the sum of values; e.g. music at index 3 with +1 gives 4, which
		// is not below length 4, so false.
		if (settingIdx < 0 || settingIdx >= curSettingIdxVal.Length)
		{
			return false;
		}
		int num = curSettingIdxVal[settingIdx];
		return 0 <= num + changeVal && num + changeVal < attrParams[settingIdx].Length;
	}

	public int getSettingValIdxByID(int idx)
	{
		return curSettingIdxVal[idx];
	}

	public bool setLanguageById(int idx)
	{
		// An out-of-range id falls back to index 0, the first language.
		if (idx < 0 || idx >= attrParams[0].Length)
		{
			idx = 0;
		}
		curSettingIdxVal[0] = idx;
		curLanguage = (LanguageType)attrParams[0][curSettingIdxVal[0]];
		if (T.SetLanguage(curLanguage))
		{
			UI.UIManager.Instance.ResetLanguage();
			return true;
		}
		return false;
	}

	public string getLanguage()
	{
		string[] obj = new string[4] { "zh", "en", "de", "jp" };
		int i = curSettingIdxVal[0];
		return obj[i];
	}

	/// <summary>
	/// Returns true only when the language slot moves and T.SetLanguage accepts it; other slots
	/// apply their value and return false even though the index changed.
	/// </summary>
	public bool onSettingChange(int settingIdx, int changeVal)
	{
		if (!settingCanChange(settingIdx, changeVal))
		{
			return false;
		}
		// The index moves before the switch, so the local getData reads the new option.
		curSettingIdxVal[settingIdx] += changeVal;
		switch (settingIdx)
		{
		case 0:
			curLanguage = (LanguageType)getData(0);
			if (T.SetLanguage(curLanguage))
			{
				UI.UIManager.Instance.ResetLanguage();
				return true;
			}
			break;
		case 1:
			musicVolume = (float)getData(1);
			Singleton<AudioUtil>.Instance.musicVolume = musicVolume;
			break;
		case 2:
			effctVolume = (float)getData(2);
			Singleton<AudioUtil>.Instance.effectVolume = effctVolume;
			break;
		case 3:
			isWindowMode = (bool)getData(3);
			LdtkMap.CameraUtils.setFullscreen(!isWindowMode);
			break;
		case 4:
			curResolution = (VInt2)getData(4);
			// Fullscreen follows the isWindowMode last set through slot 3.
			LdtkMap.CameraUtils.setResolution(curResolution.x, curResolution.y, !isWindowMode);
			break;
		case 5:
			// Slots 5 to 8 only store the value; nothing outside this class is told.
			shakeScreen = (bool)getData(5);
			break;
		case 6:
			hitReactionVolume = (float)getData(6);
			break;
		case 7:
			tipsQualityFilter = (int)getData(7);
			break;
		case 8:
			ignoreMovie = (bool)getData(8);
			break;
		}
		object getData(int i)
		{
			return attrParams[i][curSettingIdxVal[i]];
		}
		return false;
	}

	public List<int> getCurSettings()
	{
		return new List<int>(curSettingIdxVal);
	}

	public void giveupSystemSettingChanging()
	{
		// Discards unsaved changes by reloading the index list held in the current save.
		loadSavedSettings(GameSaveMgr.Instance.curSystemOption.curSetting);
	}

	public void saveSystemSetting()
	{
		GameSaveMgr.Instance.saveSys(null);
	}

	public void loadSavedSettings(List<int> savedData)
	{
		if (!isInit)
		{
			initSettingParams();
		}
		int[] array = savedData.ToArray();
		// Copies savedData.Count indexes. A shorter list leaves later slots as they were, and more
		// than nine makes Array.Copy throw.
		Array.Copy(array, curSettingIdxVal, array.Length);
		// The copied indexes become typed fields here before being pushed to language, audio and
		// camera.
		readSettings();
		if (T.SetLanguage(curLanguage))
		{
			UI.UIManager.Instance.ResetLanguage();
		}
		Singleton<AudioUtil>.Instance.musicVolume = musicVolume;
		Singleton<AudioUtil>.Instance.effectVolume = effctVolume;
		LdtkMap.CameraUtils.setFullscreen(!isWindowMode);
		LdtkMap.CameraUtils.setResolution(curResolution.x, curResolution.y, !isWindowMode);
	}

	public void readSettings()
	{
		object getData(int i)
		{
			// Returns null for an unusable slot. An index past the table end is reset in place to
			// 0, so a stale saved index falls back to the first option.
			if (i < 0 || i >= attrParams.Count || attrParams[i] == null || i >= curSettingIdxVal.Length || curSettingIdxVal[i] < 0)
			{
				return null;
			}
			if (curSettingIdxVal[i] >= attrParams[i].Length)
			{
				curSettingIdxVal[i] = 0;
			}
			return attrParams[i][curSettingIdxVal[i]];
		}
		if (!isInit)
		{
			initSettingParams();
		}
		// Fields are assigned only when all nine tables exist.
		if (attrParams.Count == 9)
		{
			curLanguage = (LanguageType)getData(0);
			musicVolume = (float)getData(1);
			effctVolume = (float)getData(2);
			isWindowMode = (bool)getData(3);
			curResolution = (VInt2)getData(4);
			shakeScreen = (bool)getData(5);
			hitReactionVolume = (float)getData(6);
			tipsQualityFilter = (int)getData(7);
			ignoreMovie = (bool)getData(8);
		}
	}

	public void readLanguage()
	{
		// GetInt yields 0 when the key is absent, which keeps the current language. A positive n
		// sets curLanguage to n and the slot-0 index to n - 1.
		int @int = PlayerPrefs.GetInt("currLanguage");
		if (@int > 0)
		{
			if ((int)curLanguage != @int)
			{
				curLanguage = (LanguageType)@int;
				curSettingIdxVal[0] = @int - 1;
			}
		}
	}

	public void setDefaultSetting()
	{
		object getData(int i)
		{
			if (i < 0 || i >= attrParams.Count || attrParams[i] == null || i >= curSettingIdxVal.Length || curSettingIdxVal[i] < 0)
			{
				return null;
			}
			if (curSettingIdxVal[i] >= attrParams[i].Length)
			{
				curSettingIdxVal[i] = 0;
			}
			return attrParams[i][curSettingIdxVal[i]];
		}
		if (!isInit)
		{
			initSettingParams();
		}
		// Every slot goes back to defaultVal, then each value is applied the way onSettingChange
		// applies it.
		for (int i = 0; i < 9; i++)
		{
			curSettingIdxVal[i] = defaultVal[i];
		}
		curLanguage = (LanguageType)getData(0);
		if (T.SetLanguage(curLanguage))
		{
			UI.UIManager.Instance.ResetLanguage();
		}
		musicVolume = (float)getData(1);
		Singleton<AudioUtil>.Instance.musicVolume = musicVolume;
		effctVolume = (float)getData(2);
		Singleton<AudioUtil>.Instance.effectVolume = effctVolume;
		isWindowMode = (bool)getData(3);
		LdtkMap.CameraUtils.setFullscreen(!isWindowMode);
		curResolution = (VInt2)getData(4);
		LdtkMap.CameraUtils.setResolution(curResolution.x, curResolution.y, !isWindowMode);
		shakeScreen = (bool)getData(5);
		hitReactionVolume = (float)getData(6);
		tipsQualityFilter = (int)getData(7);
		ignoreMovie = (bool)getData(8);
	}

	public void reinitial()
	{
		// Both tables are rebuilt, so every T.t label is fetched again; the chosen indexes in
		// curSettingIdxVal are kept.
		isInit = false;
		attrParams.Clear();
		attrNames.Clear();
		initSettingParams();
	}
}
