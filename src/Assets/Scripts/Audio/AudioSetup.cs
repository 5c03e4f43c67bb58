/*
 * Holds a music track list and per-level settings that say whether entering a level changes the
 * track. Static methods read them once Startup has registered the instance.
 */
using UnityEngine;

public class AudioSetup : MonoBehaviour
{
	
	public AudioClip[] mTracks;
	
	[System.Serializable]
	public class NextLevelConfig
	{
		public string mLevel = string.Empty;
		public bool mChangeTrack = false;
	}
	
	public NextLevelConfig[] mConfigs;
	
	protected int mCurrentTrack = 0;
	protected static AudioSetup sInstance = null;

	public void Startup()
	{
		sInstance = this;
	}
	
	public static AudioClip GetNextTrack()
	{
		if(sInstance == null || sInstance.mTracks == null || sInstance.mTracks.Length == 0) {
			return null;
		}
		// Advances before returning, so the first call yields the second track; with three tracks
		// the order is 1, 2, 0, 1.
		sInstance.mCurrentTrack = (sInstance.mCurrentTrack + 1) % sInstance.mTracks.Length;
		return sInstance.mTracks[sInstance.mCurrentTrack];
	}
	
	public static bool ChangeTrack(string levelName)
	{
		if(sInstance == null || sInstance.mConfigs == null || sInstance.mConfigs.Length == 0) {
			return false;
		}

		for(int i = 0; i < sInstance.mConfigs.Length; i++) {
			if(sInstance.mConfigs[i].mLevel == levelName) {
				return sInstance.mConfigs[i].mChangeTrack;
			}
		}
		
		return false;
	}
}
