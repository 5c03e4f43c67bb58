/*
 * Plays the intro for the current Monday: picks that Monday's phrase from mLevelText and shows it
 * over music, then fades in and plays mSprite, whose event stops the music and plays mBoton. It
 * then fades out, destroys the sound system's object, and changes level. With GameData it saves
 * the Monday number and loads that Monday's entry in mFirstLevelName. Without GameData it saves 1
 * and loads the next build index.
 */
using UnityEngine;
using System.Collections;

public class StartupDespertador : MonoBehaviour
{
	public SecondaryCamera mSecondCamera;
	public float mBaseOrthoSize = 82.4f;
	public float mBaseAspectRatio = 2.383838f;
	
	public tk2dAnimatedSprite mSprite;
	public Vector3 mArmDestination = new Vector3(-410.6887f ,-0.8408f, 281f);
	
	public tk2dTextMesh mTextPrefab;
	public int[] mLevelText;
	
	public string[] mFirstLevelName;
	
	public AudioClip mMusic;
	public SoundSystem mSoundSystem;
	public AudioClip mBoton;
	
	public string mNextLevel = "dormitorioRandal";
	
	public float mMondayTime = 4f;
	
	public long mLastLevelText = 8100110882;
	
	public delegate void Callback();

	void Awake() 
	{
		// When the screen aspect equals mBaseAspectRatio (2.384) the size is unchanged; wider
		// screens get a smaller size and narrower ones a larger size.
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
		yield return null;
		
		// Defaults to Monday 1 when GameData reports 0 or less; the Monday number minus one
		// indexes both mLevelText and mFirstLevelName, so each array needs one entry per Monday.
		int currentMonday = 1;
		
		Vector3 newPosition = (SecondaryCamera.sInstance.camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0)));
		newPosition.z = -9f;
		
		if(GameData.GetMondayNumber() > 0)
		{
			currentMonday = GameData.GetMondayNumber();
		}
		
		XMLTextReader.Phrase p;

		// An entry equal to 8 is not looked up itself; mLastLevelText is used in its place.
		if(mLevelText[currentMonday-1] != 8)
		{
			p = XMLTextReader.GetPhrase(mLevelText[currentMonday-1]);
		}
		else
		{
			p = XMLTextReader.GetPhrase(mLastLevelText);
		}
		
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
		
		SecondaryCamera.sInstance.FadeIn(0.9f, null);
		
		yield return new WaitForSeconds(0.5f);
		
		// The sprite's event callback, not this coroutine, stops the music and plays the button
		// sound.
		mSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(ManoEventCallback);
		mSprite.Play();
		
		yield return new WaitForSeconds(1f);
		
		SecondaryCamera.sInstance.FadeOut(1f, null);
		
		yield return new WaitForSeconds(1.2f);
		
		// The sound system's object is destroyed immediately, before the level change below.
		DestroyImmediate(mSoundSystem.gameObject);
		
		if(GameData.GetInstance() != null)
		{
			SaveGameManager.SetInt("Monday", currentMonday);
			GameData.ChangeLevel(mFirstLevelName[currentMonday-1], false, null, 0);
		}
		else
		{
			// Without GameData, Monday is saved as 1 whatever currentMonday was, and the next
			// build index loads.
			SaveGameManager.SetInt("Monday", 1);
			Application.LoadLevel(Application.loadedLevel+1);
		}
	}
	
	public void ManoEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip animation, tk2dSpriteAnimationFrame frame, int clip)
	{
		// Only frames with eventInt 0 act: the music is stopped and mBoton plays once at the
		// FX-scaled volume.
		if(frame.eventInt == 0)
		{
			mSoundSystem.Unlock();
			mSoundSystem.StopMusic(false);
			
			audio.volume = audio.volume * SoundReference.GetVolume(SoundReference.SourceType.FX);
			audio.PlayOneShot(mBoton);
		}
	}
}
