/*
 * Runs a timed level intro: Awake rescales the camera, sets up the secondary camera and sound, and
 * starts TimedExecution. TimedExecution shows a phrase over music, hides it, starts the
 * "ManotazoSally" video, then stops the music and plays mBoton. When the video calls Delegate2,
 * TimedExecution2 saves Monday as 5 and loads mLevelName. The shared SoundSystem.sInstance is used
 * when it exists; otherwise the assigned mSoundSystem is started up.
 */
using UnityEngine;
using System.Collections;

public class StartupDespertadorSally : MonoBehaviour 
{
	public SecondaryCamera mSecondCamera;
	public float mBaseOrthoSize = 82.4f;
	public float mBaseAspectRatio = 2.383838f;
	
	public tk2dTextMesh mTextPrefab;
	public int mLevelText;
	
	public string mLevelName = string.Empty;
	
	public AudioClip mMusic;
	public SoundSystem mSoundSystem;
	public AudioClip mBoton;
	
	public delegate void Callback();

	void Awake() 
	{
		// Multiplies the size by mBaseAspectRatio / current aspect to keep the horizontal extent
		// fixed, e.g. at 16:9 (1.778) a size of 82.4 becomes 82.4 / 1.778 * 2.384 ≈ 110.5.
		camera.orthographicSize = camera.orthographicSize / camera.aspect * mBaseAspectRatio;
		mSecondCamera.Startup(mBaseOrthoSize, camera.orthographicSize, camera);
		mSecondCamera.SetFadeValue(1f);

		if(SoundSystem.sInstance)
			mSoundSystem = SoundSystem.sInstance;
		else
			mSoundSystem.Startup();

		StartCoroutine("TimedExecution");
	}

	IEnumerator TimedExecution()
	{
		// Waits 1.5 s and then one more frame before reading the phrase.
		yield return new WaitForSeconds(1.5f);
		yield return null;

		XMLTextReader.Phrase p;
		p = XMLTextReader.GetPhrase(mLevelText);
		
		if(p == null)
		{
			Debug.Log("Error finding phrase");
		}
			
		mTextPrefab.text = p.mText;
		mTextPrefab.Commit();

		mSoundSystem.Unlock();
		mSoundSystem.PlayMusicOnceFade(0.2f, mMusic, null);
		yield return new WaitForSeconds(6f);
		
		mTextPrefab.renderer.enabled = false;
		
		yield return new WaitForSeconds(0.2f);
		
		// PlayVideo returns at once, so this coroutine carries on: 0.7 s later it stops the music
		// and plays mBoton, while Delegate2 fires separately when the video ends.
		VideoPlayer.PlayVideo("ManotazoSally", Delegate2, 0f, true);
		
		yield return new WaitForSeconds(0.7f);
		
		mSoundSystem.Unlock();
		mSoundSystem.StopMusic(false);
		
		audio.clip = mBoton;
		audio.volume = audio.volume * SoundReference.GetVolume(SoundReference.SourceType.FX);
		audio.Play();
	}

	public void Delegate2()
	{
		StartCoroutine("TimedExecution2");
	}
	
	IEnumerator TimedExecution2()
	{
		// Uses GameData.ChangeLevel when a GameData instance exists, otherwise Unity's LoadLevel
		// directly; both paths save the same Monday value first.
		yield return new WaitForSeconds(0.7f);
		
		if(GameData.GetInstance() != null)
		{
			SaveGameManager.SetInt("Monday", 5);
			GameData.ChangeLevel(mLevelName, false, null, 0);
		}
		else
		{
			SaveGameManager.SetInt("Monday", 5);
			Application.LoadLevel(mLevelName);
		}
	}
}
