/*
 * Runs the metro scene with Murray and Randal: Run opens the broken-door zone and Murray's panting
 * zone, then either returns control at once or plays Randal's animation and starts a timed
 * coroutine. That coroutine shows one phrase and waits out its timing. It then sets a progress
 * variable, stops both characters' audio and changes level through a fake portal.
 */
using UnityEngine;
using System.Collections;

public class MetroTrasBola : MonoBehaviour {

	#region Members
	public Transform mRandal = null;
	public AudioSource mRandalAudio = null;
	public Transform mMurray = null;
	public AudioSource mMurrayAudio = null;
	public Portal mFakeDoor = null;
	public string mLevel = "metro";
	public string mVariable = "despacho_murray_visitado";
	public float mFadeOutScene = 1.0f;
	public float mFadeInNextScene = 1.0f;
	public float mPreBettyPhrase = 1;
	public int mBettyPhraseId = 1122624;
	public float mPostBettyPhraseTime = 1.0f;
	#endregion // Members

	public void Run(MessageInfo.MessageParameters parameters){
		AmbientSoundSystem.sInstance.audio.mute = true;
		IZonesManager.SetZoneVisibility("metro_puerta_rota", true);
		IZonesManager.SetZoneStatus("metro_puerta_rota", true);
		InteractiveZone.SetZoneStatus("murray_jadea_metro1", true);
		InteractiveZone.SetZoneVisibility("murray_jadea_metro1", true);
		mMurray.GetComponent<tk2dAnimatedSprite>().Play();

		// Checking Length first keeps the index read in range. A second parameter of "1" skips
		// Randal and the phrase and hands control straight back through the callback.
		if(parameters.mParameters.Length > 1 && parameters.mParameters[1] == "1"){
			SoundSystem.GetInstance().Play();
			parameters.mCallback();
		}
		else{
			mRandal.gameObject.SetActive(true);
			mRandal.GetComponent<tk2dAnimatedSprite>().Play();
			// Input stays locked for the whole coroutine, up to the level change.
			InputManager.Lock(InputManager.LOCK_ACTION);
			StartCoroutine("PlayCoroutine");
		}
	}

	IEnumerator PlayCoroutine(){
		Cursor.SetInstanceLockedStatus(false, true);
		Inventory.SetInstanceLockedStatus(false, true);
		// Phrase
		yield return new WaitForSeconds( mPreBettyPhrase );

		AudioSource audioSource = null;
		Vector2 phraseInfo = DialogAction.ShowPhrase( mBettyPhraseId, true, true, ref audioSource );

		// Waits for the y component of the value ShowPhrase returns, then for the extra
		// post-phrase delay.
		yield return new WaitForSeconds( phraseInfo.y );

		yield return new WaitForSeconds( mPostBettyPhraseTime );

		GameData.SetVariable(mVariable);

		mRandalAudio.Stop();
		mMurrayAudio.Stop();

		// Assigned before ChangeLevel is called, so the level change starts with the fake door as
		// the last used portal.
		Portal.sLastUsedPortal = mFakeDoor;
		GameData.ChangeLevel(mLevel, true, new InputAction(false), 0.0f, new Vector2(mFadeOutScene, mFadeInNextScene));
	}
}
