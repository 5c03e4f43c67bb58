/*
 * Once GameData and the sound system exist, stops the current music and plays mSoundString. This
 * happens only if AnilloRecogido_4 is unset and either mVariable or the zone named mZone meets the
 * configured condition. Each check runs once, from a coroutine started in Awake.
 */
using UnityEngine;
using System.Collections;

public class RadioRestoreMusic : MonoBehaviour
{
	public bool mNegated = false;
	public string mZone = string.Empty;
	public bool mZoneIsActive = true;
	public string mVariable =  string.Empty;
	public string mSoundString = string.Empty;
	
	private void Awake()
	{
		StartCoroutine("WaitForSoundSystem");
	}
	
	IEnumerator WaitForSoundSystem()
	{
		while(GameData.GetInstance() == null)
		{
			yield return null;
		}
		yield return null;
		
		if(GameData.IsSetVariable("AnilloRecogido_4"))
		{
			yield break;
		}
		
		while(SoundSystem.sInstance == null || GameData.GetInstance() == null)
		{
			yield return null;
		}
		yield return null;
		
		if(!string.IsNullOrEmpty(this.mVariable))
		{
			bool isVariableSet = GameData.IsSetVariable(this.mVariable);
			// With mNegated false the sound plays only when the variable is set; with mNegated
			// true it plays only when the variable is unset.
			if(isVariableSet == this.mNegated)
			{
				yield break;
			}
		}
		else
		{
			InteractiveZone iz = IZonesManager.GetIZonesManager().GetZone(this.mZone);
			// The zone path is used only when mVariable is empty, and a missing zone ends the
			// coroutine silently.
			if(iz == null || iz.GetStatus() != this.mZoneIsActive)
			{
				yield break;
			}
		}
		yield return null;
		
		SoundSystem.GetInstance().StopMusic(false);
		SoundReference.Play(this.mSoundString);
	}
}
