/*
 * Rocks this object about z, with a rattle sound, while the player holds inventory object 114 and
 * the checked variable is set, then swings it back to its rest angle. VideoBolaMundo instead cuts
 * all sound, stops the rocking and plays a video, passing control to the caller's callback when
 * the video ends.
 */
using UnityEngine;
using System.Collections;

public class VibracionBola : MonoBehaviour {

	// Sound references
	public AudioSource mMetroAudio = null;

	private float mvStartTime = 0.0f;
	private Transform mvTransform = null;
	private bool mCoroutineRunning = false;
	private MultiplexedAnimation.Callback mvCallback = null;

	public float W = 1.0f;
	public float H = 1.0f;
	public float mMinRotacionZ = 1.0f;
	public string mVariableCheck = string.Empty;

	float mvStartVolume = 1.0f;


	// Use this for initialization
	void Start () {
		mvTransform = transform;
		mvStartVolume = audio.volume;
	}
	
	// Update is called once per frame
	void Update () {
		// mCoroutineRunning keeps Update from starting a second coroutine while one is running.
		if( !mCoroutineRunning &&
		    Inventory.GetInstance().GotObject(114) /*Vibrador*/ &&
		    GameData.IsSetVariable( mVariableCheck ) ){
			StartCoroutine("VibrateCoroutine");
		}
	}

	IEnumerator VibrateCoroutine(){
		mCoroutineRunning = true;
		audio.volume = mvStartVolume*SoundReference.GetVolume(SoundReference.SourceType.FX);
		audio.PlayOneShot(SoundReference.GetSound("traqueteo"));
		float tmpValue = mvTransform.localRotation.eulerAngles.z;
		while (GameData.IsSetVariable( mVariableCheck )){
			// Example: W 1, H 1 and mMinRotacionZ 1 give a z angle between 0 and 2 degrees, with a
			// period of about 6.28 s.
			tmpValue = Mathf.Sin( W * ( Time.time - mvStartTime ) ) * H + mMinRotacionZ;
			mvTransform.localRotation = Quaternion.Euler( new Vector3( mvTransform.localRotation.x ,
			                                                           mvTransform.localRotation.y , 
			                                                           tmpValue ) );
			yield return null;
		}

		// Once the variable clears, the angle falls back toward mMinRotacionZ from whichever side
		// it is on. Speed starts at 1.4 and grows by 9.8 per second, added in two halves around
		// each step, until the angle crosses the rest angle and is snapped to exactly
		// mMinRotacionZ.
		bool sign = tmpValue - mMinRotacionZ >= 0;
		bool tmpSign = sign;
		float speed = 1.4f;
		if( tmpValue != mMinRotacionZ ){
			while ( sign == tmpSign){
				speed += 9.8f * Time.deltaTime * 0.5f;
				tmpValue += (sign?-1.0f:1.0f) * Time.deltaTime * speed;
				speed += 9.8f * Time.deltaTime * 0.5f;

				mvTransform.localRotation = Quaternion.Euler( new Vector3( mvTransform.localRotation.x ,
				                                                           mvTransform.localRotation.y , 
				                                                           tmpValue ) );
				tmpSign = tmpValue - mMinRotacionZ >= 0;
				yield return null;
			}
			mvTransform.localRotation = Quaternion.Euler( new Vector3( mvTransform.localRotation.x ,
			                                                           mvTransform.localRotation.y , 
			                                                           mMinRotacionZ ) );
		}
		mCoroutineRunning = false;
	}

	public void VideoBolaMundo (MessageInfo.MessageParameters parameters){
		mvCallback = parameters.mCallback;
		// StopAllCoroutines skips the reset of mCoroutineRunning, so the flag stays true and
		// Update does not restart the rocking.
		StopAllCoroutines();
		
		SoundSystem.Stop(true);
		audio.enabled = false;
		mMetroAudio.enabled = false;
		SecondaryCamera.sInstance.FadeOut(0, null);
		VideoPlayer.PlayVideo("BolaMundo", new VideoPlayer.VideoCallback(VideoEnd), 0.05f, true);
	}
	
	public void VideoEnd(){
		mvCallback();
	}

}
