/*
 * Plays a four-scene cutscene in which each scene's tk2d animation-complete callback hides that
 * scene's sprites and starts the next scene's coroutine. RunController starts the chain. The
 * ball's second clip in scene 2 raises a "crash" frame event that shakes the camera. At the end of
 * scene 4 the screen fades out, the code waits, then it sets a game flag and changes level.
 * mvOriginalCameraPosition is captured in scene 1 and restored in scene 3, and CameraShake changes
 * mVibrationDecay in place.
 */
using UnityEngine;
using System.Collections;

public class AnimacionesBolaMundo : MonoBehaviour 
{
	public AudioSource mBolaAudio;
	public AudioSource mPuertaAudio;
	
	public GameObject mBackground1;
	public tk2dSprite mBola1;
	public tk2dAnimatedSprite mRandal1;
	public tk2dAnimatedSprite mMurray1;
	
	public GameObject mBackground2;
	public tk2dAnimatedSprite mBola2;
	public tk2dAnimatedSprite mRandal2;
	public tk2dAnimatedSprite mMurray2;
	
	public GameObject mBackground3;
	public tk2dAnimatedSprite mSceneAnimation3;
	
	public GameObject mBackground4;
	public tk2dAnimatedSprite mBola4;
	public tk2dAnimatedSprite mRandal4;
	public tk2dAnimatedSprite mMurray4;

	public AudioClip mOST;
	public AudioClip mFX;
	
	/// <summary>
	/// Zoom that scene 1 eases toward, over the length of Murray's clip minus 0.4 s.
	/// </summary>
	public float mTargetZoomScene1 = 250.0f;

	public Vector3 mGlobeTarget2 = Vector3.zero;
	public float mTargetGlobeSize2 = 1.0f;
	public Vector3 mRandalTarget2 = Vector3.zero;
	public float mRandalTargetScale2 = 1.0f;
	public Vector3 mMurrayTarget2 = Vector3.zero;
	public float mMurrayTargetScale2 = 1.0f;
	public float mBackgroundTargetScale2 = 0.5f;
	public float mCameraZoom2 = 250.65f;
	public Vector3 mCameraPosition2 = new Vector3(-68.8f, -10.2f,0.0f);
	
	/// <summary>
	/// Shake tuning: W is the sine frequency in radians per second, A is the roll amplitude in
	/// degrees, PositionA is the vertical amplitude, and both amplitudes are divided by Decay,
	/// which CameraShake lowers each frame and never resets.
	/// </summary>
	public float mVibrationW = 1.0f;
	public float mVibrationA = 1.0f;
	public float mVibrationPositionA = 1.0f;
	public float mVibrationDecay = 1.0f;
	
	public float mStartZoomScene4 = 337.0f;
	public Vector3 mGlobeTarget4 = Vector3.zero;
	public float mTargetGlobeSize = 1.0f;
	public Vector3 mRandalTarget4 = Vector3.zero;
	public float mRandalTargetScale4 = 1.0f;
	public Vector3 mMurrayTarget4 = Vector3.zero;
	public float mMurrayTargetScale4 = 1.0f;
	
	/// <summary>
	/// Camera position taken in scene 1 after the 0.2 s wait, and put back on the cinematic camera
	/// in scene 3.
	/// </summary>
	private Vector3 mvOriginalCameraPosition = Vector3.zero;
	
	/// <summary>
	/// The coroutine is started by name, so it can be stopped with
	/// StopCoroutine("Scene1Coroutine").
	/// </summary>
	public void RunController(MessageInfo.MessageParameters parameters)
	{
		StartCoroutine("Scene1Coroutine");
	}

	IEnumerator Scene1Coroutine()
	{
		SoundSystem.GetInstance().PlayMusic(mOST, 0);
		
		// Keeps the ball sound object alive through the GameData.ChangeLevel call at the end of
		// the cutscene.
		DontDestroyOnLoad(mBolaAudio.gameObject);
		mBolaAudio.clip = mFX;
		// Playback starts 0.2 s into the clip.
		mBolaAudio.time = 0.2f;
		mBolaAudio.volume = SoundReference.GetVolume(SoundReference.SourceType.FX);
		mBolaAudio.Play();

		yield return new WaitForSeconds(0.2f);
		mvOriginalCameraPosition = Camera2D.sInstance.transform.position;
		
		mRandal1.Play();
		mMurray1.Play();
		// Only Murray's clip end moves the cutscene on to scene 2, so Randal's clip length does
		// not affect timing.
		mMurray1.animationCompleteDelegate = Scene1Complete;

		Camera2D.sInstance.SwitchToCinematic();
		// Clip length in seconds is frames divided by fps, e.g. 48 frames at 24 fps gives 2 s, so
		// the zoom runs for 1.6 s.
		float length = mMurray1.CurrentClip.frames.Length / mMurray1.CurrentClip.fps;
		CinematicCamera.sInstance.ZoomEasing(mTargetZoomScene1, length - 0.4f, 0.2f, 0.2f);
	}
	
	public void Scene1Complete(tk2dAnimatedSprite sprite, int id)
	{
		// Only the two characters are hidden; mBola1 and mBackground1 stay on screen, and scene 2
		// shrinks mBackground1.
		mRandal1.renderer.enabled = false;
		mMurray1.renderer.enabled = false;
		
		StartCoroutine("Scene2Coroutine");
	}

	IEnumerator Scene2Coroutine()
	{	
		// Resets the zoom and then jumps straight to the scene 2 framing, both with zero duration.
		CinematicCamera.sInstance.RestoreZoom(0.0f);
		CinematicCamera.sInstance.Zoom(mCameraZoom2, 0.0f);
		CinematicCamera.sInstance.transform.position = mCameraPosition2;
		
		mRandal2.renderer.enabled = true;
		mMurray2.renderer.enabled = true;
		
		mRandal2.Play();
		mMurray2.Play();
		mBola2.Play();
		mBola2.animationCompleteDelegate = Scene2BallFirstAnimationComplete;

		float startScaleRandal = mRandal2.transform.localScale.x;
		float startScaleMurray = mMurray2.transform.localScale.x;
		float startScaleBola = mBola2.transform.localScale.x;
		Vector3 startPositionRandal = mRandal2.transform.localPosition;
		Vector3 startPositionMurray = mMurray2.transform.localPosition;
		Vector3 startPositionBola = mBola2.transform.localPosition;
		
		// The background, characters and globe move over the length of the ball's first clip,
		// which also triggers the switch to its second clip.
		float zoomLength = mBola2.CurrentClip.frames.Length / mBola2.CurrentClip.fps;
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		
		float startBGScale = mBackground1.transform.localScale.x;
		float tmpFloat = 0.0f;
		// The fraction only reaches values below 1 because the loop exits as soon as elapsed time
		// reaches zoomLength, so each object stops just short of its exact target.
		float timeFraction = elapsedTime / zoomLength;
		
		while(elapsedTime < zoomLength)
		{
			timeFraction = elapsedTime / zoomLength;
			
			tmpFloat = Mathf.Lerp(startBGScale, mBackgroundTargetScale2, timeFraction);
			mBackground1.transform.localScale =  new Vector3(tmpFloat, tmpFloat, 1);
			
			tmpFloat = Mathf.Lerp(startScaleRandal, mRandalTargetScale2, timeFraction);
			mRandal2.transform.localScale = new Vector3(tmpFloat,tmpFloat,1);			
			mRandal2.transform.localPosition = Vector3.Lerp(startPositionRandal, mRandalTarget2, timeFraction);
			
			
			tmpFloat = Mathf.Lerp(startScaleMurray, mMurrayTargetScale2, timeFraction);
			mMurray2.transform.localScale = new Vector3(tmpFloat, tmpFloat,1);
			mMurray2.transform.localPosition = Vector3.Lerp(startPositionMurray, mMurrayTarget2, timeFraction);
			
			tmpFloat = Mathf.Lerp(startScaleBola, mTargetGlobeSize2, timeFraction);
			mBola2.transform.localScale = new Vector3(tmpFloat, tmpFloat,1);
			mBola2.transform.localPosition = Vector3.Lerp(startPositionBola, mGlobeTarget2, timeFraction);
	
			yield return null;
			// Progress is based on Time.time, so the motion keeps to real time whatever the frame
			// rate.
			elapsedTime = Time.time - startTime;
		}
	}

	public void Scene2BallFirstAnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Rebinds the callbacks so the next completion goes to the scene 3 handler, and frame
		// events are only handled from the second clip on.
		mBola2.animationCompleteDelegate = Scene2BallSecondAnimationComplete;
		mBola2.animationEventDelegate = EventsDelegate;
		mBola2.Play("Metro_Esc2_Bola2");
	}

	public void EventsDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if(frame.eventInfo == "crash")
		{
			// The shake lasts five frames of the clip minus 0.1 s, e.g. at 25 fps 5 / 25 − 0.1 =
			// 0.1 s.
			float length = 5.0f / clip.fps;
			StartCoroutine("CameraShake", length-0.1f);
		}
	}

	public void Scene2BallSecondAnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		mRandal2.renderer.enabled = false;
		mMurray2.renderer.enabled = false;
		mBola2.renderer.enabled = false;

		StartCoroutine("Scene3Coroutine");
	}

	IEnumerator CameraShake(float remainingTime)
	{
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		Vector3 rotation = Camera2D.sInstance.transform.localRotation.eulerAngles;
		Vector3 originalRotation = rotation;
		Vector3 originalPosition = Camera2D.sInstance.transform.localPosition;
		Vector3 position = originalPosition;
		
		while(elapsedTime < remainingTime)
		{
			// Roll oscillates around the starting angle with amplitude mVibrationA /
			// mVibrationDecay.
			rotation.z = originalRotation.z + Mathf.Sin(elapsedTime*mVibrationW)*(mVibrationA/mVibrationDecay);
			Camera2D.sInstance.transform.localRotation = Quaternion.Euler(rotation);
			
			// The vertical bob uses the same frequency with a 0.1 rad phase lead.
			position.y = originalPosition.y + Mathf.Sin(elapsedTime*mVibrationW + 0.1f)*(mVibrationPositionA/mVibrationDecay);
			Camera2D.sInstance.transform.localPosition = position;
			
			// Each frame multiplies mVibrationDecay by (1 − 0.1·deltaTime), about 10% lower per
			// second, so the divided amplitudes rise and later shakes start from the lowered
			// value.
			mVibrationDecay -= mVibrationDecay * Time.deltaTime * 0.1f;
			yield return null;
			elapsedTime = Time.time - startTime;
		}
		
		// Records which side of the starting angle the shake ended on; the next loop runs until
		// rotation.z is on the other side.
		bool originalIsHigher = originalRotation.z - rotation.z >= 0 ? true : false;
		float direction = originalIsHigher ? 1 : -1;
		while(originalRotation.z - rotation.z >= 0 == originalIsHigher)
		{
			rotation.z = direction * Time.deltaTime * 5.0f;
			Camera2D.sInstance.transform.localRotation = Quaternion.Euler(rotation);
			yield return null;
		}
		
		// After settling, the camera gets back the exact position and rotation it had before the
		// shake.
		Camera2D.sInstance.transform.localPosition = originalPosition; 
		Camera2D.sInstance.transform.localRotation = Quaternion.Euler(originalRotation);
	}

	IEnumerator Scene3Coroutine()
	{
		// Scene 3 uses a fixed zoom of 384 and the camera position saved in scene 1.
		CinematicCamera.sInstance.Zoom(384, 0.0f);
		CinematicCamera.sInstance.transform.position = mvOriginalCameraPosition;
		
		mBackground3.SetActive(true);
		mSceneAnimation3.renderer.enabled = true;
		mSceneAnimation3.Play();
		mSceneAnimation3.animationCompleteDelegate = Scene3Complete;
		
		// The coroutine only sets up the scene; scene 3 moves on through the Scene3Complete
		// callback.
		yield return null;
	}

	public void Scene3Complete(tk2dAnimatedSprite clip, int id)
	{
		mSceneAnimation3.renderer.enabled = false;
		mBackground3.SetActive(false);
		mBola4.renderer.enabled = true;
		mRandal4.renderer.enabled = true;
		mBackground4.SetActive(true);
		mMurray4.renderer.enabled = true;
		
		StartCoroutine("Scene4Coroutine");
	}

	IEnumerator Scene4Coroutine()
	{	
		mBola4.Play();
		mRandal4.Play();
		mMurray4.Play();
		mBola4.animationCompleteDelegate = Scene4Complete;
		
		// Scene 4 timing follows the ball clip, which also ends the cutscene through
		// Scene4Complete.
		float length = mBola4.CurrentClip.frames.Length / mBola4.CurrentClip.fps;
		float startTime = Time.time;
		
		CinematicCamera.sInstance.Zoom(mStartZoomScene4, 0.0f);
		
		yield return null;
		// This runs one frame after startTime, so that frame's deltaTime is subtracted; e.g. a 3 s
		// clip at 0.016 s per frame gives 2.584 s.
		CinematicCamera.sInstance.RestoreZoomEasing(length - 0.4f - Time.deltaTime, 0.2f, 0.2f);
				
		float startScaleRandal = mRandal4.transform.localScale.x;
		float startScaleMurray = mMurray4.transform.localScale.x;
		float startScaleBola = mBola4.transform.localScale.x;
		Vector3 startPositionRandal = mRandal4.transform.localPosition;
		Vector3 startPositionMurray = mMurray4.transform.localPosition;
		Vector3 startPositionBola = mBola4.transform.localPosition;
		
		// Elapsed time counts from before the one-frame yield, so the lerp starts a little above 0
		// and stays in step with the clip.
		float elapsedTime = Time.time - startTime;
		float timeFraction = elapsedTime / length;
		while(elapsedTime < length)
		{
			timeFraction = elapsedTime / length;

			float tmpFloat = Mathf.Lerp(startScaleRandal, mRandalTargetScale4, timeFraction);
			mRandal4.transform.localScale = new Vector3(tmpFloat,tmpFloat,1);			
			mRandal4.transform.localPosition = Vector3.Lerp(startPositionRandal, mRandalTarget4, timeFraction);
			
			tmpFloat = Mathf.Lerp(startScaleMurray, mMurrayTargetScale4, timeFraction);
			mMurray4.transform.localScale = new Vector3(tmpFloat, tmpFloat, 1);
			mMurray4.transform.localPosition = Vector3.Lerp(startPositionMurray, mMurrayTarget4, timeFraction);
			
			tmpFloat = Mathf.Lerp(startScaleBola, mTargetGlobeSize, timeFraction);
			mBola4.transform.localScale = new Vector3(tmpFloat, tmpFloat, 1);
			mBola4.transform.localPosition = Vector3.Lerp(startPositionBola, mGlobeTarget4, timeFraction);
			yield return null;
			elapsedTime = Time.time - startTime; 
		}
	}

	public void Scene4Complete(tk2dAnimatedSprite clip, int id)
	{
		StartCoroutine("FadedScene");
	}

	IEnumerator FadedScene()
	{
		SecondaryCamera.sInstance.FadeOut(0.1f);

		yield return new WaitForSeconds(0.1f);

		// Only the length of this sound is used, as extra wait time before the level change.
		AudioClip puerta = SoundReference.GetSound("puerta");
		
		yield return new WaitForSeconds(puerta.length);
		yield return new WaitForSeconds(2.0f);

		ChangeLevel();
	}

	/**
	 * Cambia de nivel despues de la cartela
	 */
	public void ChangeLevel()
	{
		// The flag is set before ChangeLevel is called.
		GameData.SetVariable("despacho_murray_visitado");
		GameData.ChangeLevel("metro", false, null);
	}
}
