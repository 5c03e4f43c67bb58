/*
 * Shakes the camera vertically at random intervals of mMinRandom to mMaxRandom seconds. For the
 * length of each shake it sets a game variable and plays a sound, then fades the sound out.
 */
using UnityEngine;
using System.Collections;

public class VibracionDespachoMurray : MonoBehaviour {

	public Transform mCamera = null;
	public AudioSource mAudioSource = null;
	public float mMinRandom = 5.0f; 
	public float mMaxRandom = 8.0f;
	public float mVibrationLength = 2.0f;
	public float mStopTime = 2.0f;
	public float mA = 1.0f;
	public float mW = 1.0f;
	public string mVariableName = "vibracion_metro";

	private float mOriginalVolume = 0.5f;

	void Awake () {
		StartCoroutine("UpdateCoroutine");
		mOriginalVolume = mAudioSource.volume;
	}
	
	private IEnumerator UpdateCoroutine () {
		// Only y is rewritten each frame, so the camera's x and z stay at the values read here.
		Vector3 position = mCamera.position;
		float baseY = position.y;



		while(true){			
			yield return new WaitForSeconds(Random.Range(mMinRandom, mMaxRandom));
		
			float startTime = Time.time;
			float elapsedTime = 0f;

			GameData.SetVariable( mVariableName );

			// A new shake cancels any fade still running from the previous one before restarting
			// the sound from 4.2 s.
			StopCoroutine( "FadeOut" );
			mAudioSource.Play();
			mAudioSource.volume = mOriginalVolume*SoundReference.GetVolume(SoundReference.SourceType.FX);
			mAudioSource.time = 4.2f;

			while(elapsedTime < mVibrationLength){
				position.y = baseY + Mathf.Sin(mW*elapsedTime)*mA;
				mCamera.position = position;
				yield return null;
				elapsedTime = Time.time - startTime;
			}

			StartCoroutine( "FadeOut" );

			GameData.UnsetVariable( mVariableName );
		}
	}

	IEnumerator FadeOut(){
		float volume = mAudioSource.volume;
		while( volume > 0 ){
			// Volume falls 0.1 per second, so a fade from 0.5 takes 5 s. The original volume is
			// restored only after Stop.
			volume -= Time.deltaTime * 0.1f;
			if( volume < 0 ){
				volume = 0;
			}
			mAudioSource.volume = volume;
			yield return null;
		}
		mAudioSource.Stop();
		mAudioSource.volume = mOriginalVolume;
	}
}
