using UnityEngine;

// A door: a click walks the player to it and loads mNextLevel. The next level places the player
// at the spawn point kept for the level he comes from (SpawnPointData), or, back from the metro,
// for the ID of the door he took into it (GetLastPortal).
public class Portal : InteractiveZone
{
	public string mNextLevel = string.Empty;
	public float mCursorRotation = 0.0f;
	public AudioClip mOpenSound;
	public AudioClip mCloseSound;

	// The door being gone through; GameData plays its sounds and clears it once the level is loaded.
	public static Portal sLastUsedPortal = null;

	// ID of the last door gone through, kept across levels.
	protected static string sLastPortal = string.Empty;

	public static string GetLastPortal()
	{
		return sLastPortal;
	}

	public static void UnSetLastPortal()
	{
		sLastPortal = string.Empty;
	}

	public override bool LeftClickDown(IEvent.EventMode eventMode = IEvent.EventMode.NORMAL)
	{
		if (!mStatus) return false;
		// The door's own events go first (a locked door, a remark).
		if (base.LeftClickDown(eventMode)) return true;

		if (mGoToPick)
		{
			CharacterAction getCloser = new CharacterAction(mGoToPickPosition, CharacterAction.Mode.GETCLOSER, true);
			getCloser.EndCallback = Enter;
			getCloser.Execute(IEvent.EventMode.USE, -1, this);
		}
		else
		{
			Enter();
		}
		return true;
	}

	public void Enter()
	{
		sLastUsedPortal = this;
		sLastPortal = mID;
		GameData.ChangeLevel(mNextLevel, true);
	}
}
