/*
 * A plain record of one savegame; ProcessLoadedDictionary copies mStateValues into
 * SaveGameManager's state dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveGameData
{
	public double mDate;
	public Vector3 mCharacterPosition;
	public int mMonday;
	public string mLevel = string.Empty;
	public string mInventory = string.Empty;
	public string mTrackInfo = string.Empty;
	public float mTrackTime;
	public Vector2 mCamPosition;
	public string mVariables = string.Empty;
	public List<KeyValuePair<string, string>> mStateValues = new List<KeyValuePair<string, string>>();
}
