using System.Text;

// One entry of the hint book: a mission of a day and its hints, unlocked one by one
public class HintConfig
{
	public int mDay;
	public int mMission;
	public string mHeader;
	public string mShortDescription;
	public string[] mHints;
	public int mUnlockedLevel;

	// Mission done, as the game's events mark it: variable HINT_<day>_<mission>
	public static bool GetStatus(int day, int mission)
	{
		return GameData.IsSetVariable(HintsSystem.kDonePrefix + "_" + day + "_" + mission);
	}

	public static int GetUnlockLevel(int day, int mission)
	{
		return SaveGameManager.GetInt(GetUnlockLevelKey(day, mission), 0);
	}

	protected static string GetUnlockLevelKey(int day, int mission)
	{
		return HintsSystem.kUnlockLevelPrefix + "_" + day + "_" + mission;
	}

	public void IncrementHintLevel()
	{
		mUnlockedLevel++;
		SaveGameManager.SetInt(GetUnlockLevelKey(mDay, mMission), mUnlockedLevel);
	}

	public bool AllHintsActive()
	{
		return mUnlockedLevel >= mHints.Length;
	}

	public string GetActiveHints()
	{
		StringBuilder lHints = new StringBuilder();
		for (int i = 0; i < mUnlockedLevel && i < mHints.Length; i++)
		{
			if (i > 0)
			{
				lHints.Append('\n');
			}
			lHints.Append(mHints[i]);
		}

		return lHints.ToString();
	}
}
