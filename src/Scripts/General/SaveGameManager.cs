/*
 * Keeps one shared dictionary of string game states, creating the singleton component when none is
 * set, with typed getters and setters that store ints as decimal text, bools as "1" or "0" and
 * vectors in SaveGameWriter's format. Savegames are written and read as "name.xml" through
 * SaveGameWriter and SaveGameReader, in the savegame folder or, for the name "autosave", in the
 * autosave folder. Manual saves are indexed in a text file of "name;monday;date" lines, which
 * GetSavegameList parses and EraseGame and WriteSavegameListAdd rewrite in full; each save's
 * screenshot is "name.png" beside it.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class SaveGameManager : MonoBehaviour
{
	public const string kAutoSaveName = "autosave";
	public const string kSavegameListFile = "savegames.txt";
	public const char kDelimiter = ';';

	// Singleton
	public static SaveGameManager sInstance = null;

	// Game states (key / value), written into every savegame
	protected Dictionary<string, string> mpStates = new Dictionary<string, string>();

	/// <summary>
	/// Every static accessor below goes through this, so the first state access can create the
	/// GameObject, which then survives level loads.
	/// </summary>
	public static SaveGameManager GetInstance()
	{
		if (sInstance == null)
		{
			GameObject lObject = new GameObject("SaveGameManager");
			sInstance = lObject.AddComponent<SaveGameManager>();
			DontDestroyOnLoad(lObject);
		}

		return sInstance;
	}

	#region States

	public static bool ContainsKey(string key)
	{
		return GetInstance().mpStates.ContainsKey(key);
	}

	public static void RemoveKey(string key)
	{
		GetInstance().mpStates.Remove(key);
	}

	public static void Unset(string key)
	{
		RemoveKey(key);
	}

	public static void CleanStates()
	{
		GetInstance().mpStates.Clear();
	}

	public static void Clear()
	{
		CleanStates();
	}

	public static Dictionary<string, string> GetDictonary()
	{
		return GetInstance().mpStates;
	}

	/// <summary>
	/// Merges rather than replaces: keys missing from the loaded list keep their current values,
	/// and a later duplicate key overwrites an earlier one.
	/// </summary>
	public void ProcessLoadedDictionary(List<KeyValuePair<string, string>> states)
	{
		for (int i = 0; i < states.Count; i++)
		{
			mpStates[states[i].Key] = states[i].Value;
		}
	}

	/// <summary>
	/// A missing key gives the empty string, which GetInt, GetBool and GetVector3 each turn into
	/// their own default.
	/// </summary>
	public static string GetString(string key)
	{
		string v;
		if (GetInstance().mpStates.TryGetValue(key, out v))
		{
			return v;
		}

		return string.Empty;
	}

	public static void SetString(string key, string v)
	{
		GetInstance().mpStates[key] = v;
	}

	/// <summary>
	/// Any text that isn't an integer, such as a missing key's empty string or "1.5", gives
	/// defaultValue.
	/// </summary>
	public static int GetInt(string key, int defaultValue = 0)
	{
		int v;
		if (int.TryParse(GetString(key), out v))
		{
			return v;
		}

		return defaultValue;
	}

	public static void SetInt(string key, int v)
	{
		SetString(key, v.ToString());
	}

	public static bool GetBool(string key)
	{
		// Only the exact text "1" is true, so "true" or "2" read as false.
		return GetString(key) == "1";
	}

	public static void SetBool(string key, bool v)
	{
		SetString(key, v ? "1" : "0");
	}

	public static Vector3 GetVector3(string key)
	{
		string lValue = GetString(key);
		if (lValue == string.Empty)
		{
			return Vector3.zero;
		}

		return SaveGameReader.ParseVector3(lValue);
	}

	public static void SetVector3(string key, Vector3 v)
	{
		SetString(key, SaveGameWriter.GetVector3String(v));
	}

	#endregion

	#region Savegames

	public static string GetCurrentTimeStamp()
	{
		// Whole seconds since the Unix epoch in UTC, truncated, so 90.9 seconds past it gives
		// "90".
		return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
	}

	public static void SaveGame(string name)
	{
		SaveGameWriter.WriteSaveGame(CommonIO.GetSaveGamePath(), name);
	}

	public void AutoSave()
	{
		SaveGameWriter.WriteSaveGame(CommonIO.GetAutoSaveGamePath(), kAutoSaveName);
	}

	public static SaveGameData LoadGame(string name)
	{
		return SaveGameReader.ReadSaveGame(GetPath(name) + name + ".xml");
	}

	public static SaveGameData LoadGameFromString(string data)
	{
		return SaveGameReader.ReadSaveGameFromString(data);
	}

	/// <summary>
	/// File.Delete skips files that don't exist; the index is rewritten even when no entry has that
	/// name, as for the autosave.
	/// </summary>
	public static void EraseGame(string name)
	{
		File.Delete(GetPath(name) + name + ".xml");
		File.Delete(GetPath(name) + name + ".png");

		List<SavedGameButton.SaveGameButtonInfo> lList = new List<SavedGameButton.SaveGameButtonInfo>(GetSavegameList());
		lList.RemoveAll(delegate(SavedGameButton.SaveGameButtonInfo info) { return info.mName == name; });
		WriteSavegameList(lList);
	}

	// The autosave has its own folder and no place in the list of savegames
	protected static string GetPath(string name)
	{
		if (name == kAutoSaveName)
		{
			return CommonIO.GetAutoSaveGamePath();
		}

		return CommonIO.GetSaveGamePath();
	}

	/// <summary>
	/// An entry with the same name is replaced in place, keeping its position; otherwise the entry
	/// is appended.
	/// </summary>
	public static void WriteSavegameListAdd(SavedGameButton.SaveGameButtonInfo info)
	{
		if (info.mName == kAutoSaveName)
		{
			return;
		}

		List<SavedGameButton.SaveGameButtonInfo> lList = new List<SavedGameButton.SaveGameButtonInfo>(GetSavegameList());
		int lIndex = lList.FindIndex(delegate(SavedGameButton.SaveGameButtonInfo i) { return i.mName == info.mName; });
		if (lIndex >= 0)
		{
			lList[lIndex] = info;
		}
		else
		{
			lList.Add(info);
		}

		WriteSavegameList(lList);
	}

	protected static void WriteSavegameList(List<SavedGameButton.SaveGameButtonInfo> list)
	{
		string[] lLines = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			// Name "slot1" with mMonday 3 gives "slot1;3;" then the date in kDateFormat; the
			// invariant culture lets it parse back under any locale.
			lLines[i] = list[i].mName + kDelimiter + list[i].mMonday + kDelimiter +
				list[i].mDate.ToString(SaveGameWriter.kDateFormat, CultureInfo.InvariantCulture);
		}

		File.WriteAllLines(CommonIO.GetSaveGamePath() + kSavegameListFile, lLines);
	}

	public static SavedGameButton.SaveGameButtonInfo[] GetSavegameList()
	{
		string lPath = CommonIO.GetSaveGamePath() + kSavegameListFile;
		if (!File.Exists(lPath))
		{
			return new SavedGameButton.SaveGameButtonInfo[0];
		}

		string[] lLines = File.ReadAllLines(lPath);
		SavedGameButton.SaveGameButtonInfo[] lList = new SavedGameButton.SaveGameButtonInfo[lLines.Length];
		for (int i = 0; i < lLines.Length; i++)
		{
			// Fields go by position; int.Parse and ParseExact throw on malformed text, so one bad
			// line fails the whole list.
			string[] lParts = lLines[i].Split(kDelimiter);
			lList[i] = new SavedGameButton.SaveGameButtonInfo(int.Parse(lParts[1]), lParts[0],
				DateTime.ParseExact(lParts[2], SaveGameWriter.kDateFormat, CultureInfo.InvariantCulture));
		}

		return lList;
	}

	/// <summary>
	/// The array runs parallel to GetSavegameList; an entry stays null when its png is missing.
	/// </summary>
	public static Texture2D[] GetSaveGameScreenShots()
	{
		SavedGameButton.SaveGameButtonInfo[] lList = GetSavegameList();
		Texture2D[] lScreenShots = new Texture2D[lList.Length];
		for (int i = 0; i < lList.Length; i++)
		{
			string lPath = CommonIO.GetSaveGamePath() + lList[i].mName + ".png";
			if (File.Exists(lPath))
			{
				lScreenShots[i] = new Texture2D(2, 2);
				lScreenShots[i].LoadImage(File.ReadAllBytes(lPath));
			}
		}

		return lScreenShots;
	}

	#endregion
}
