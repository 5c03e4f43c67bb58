/*
 * Drives the alley intro. Awake switches music, hides the player character, prepares the camera
 * and starts First, which plays a Randal phrase and opens dialog 700. That dialog's message
 * handlers run Matt's get-up and arm gestures through the multiplexer callback and start Matt's
 * walk, the wallet drop and the wallet videos. After the last video, Randal carries object 140 and
 * End runs the camera climb alongside a scripted exchange. The logo and level change follow only
 * once both have finished. The flags mvLockAnim, mvLockPhrase and mLockCameraTravelling gate
 * coroutines and are cleared by callbacks.
 */
using UnityEngine;
using System.Collections;

public class CallejonBarIntroScript : MonoBehaviour 
{
	// Constants
	
	public const float kDefaultFadeIn = 1f;
	public const float kDefaultFadeOut = 1f;
	
	
	// External references
	
	public CharacterController2D mRandalController;
	public CharacterCinematicInterface mRandal;
	public CharacterCinematicInterface mMattVomit;
	public CharacterCinematicInterface mMattTalk;
	public MoveObject mMattBrocha;
	public tk2dAnimatedSprite mMattCarteraBrocha;
	public CharacterCinematicInterface mSally;
	public tk2dAnimatedSprite mMattGiro;	
	public tk2dAnimatedSprite mMattCarteraCae;	
	public Transform mMattCarteraCaeBG;
	
	public KeyableController mRandalPP;
	public Transform mRandalPPBG;
	
	public KeyableController mCarteraC;
	
	public KeyableController mCarteraD;
	public Transform mRandalCarteraDBG;
	public Transform mRandalEyes;
	
	public MoveObject mMattPuerta;
	
	public KeyableController mRandalFront;	
	public tk2dAnimatedSprite mRandalMira;
	public tk2dAnimatedSprite mRandalMiraArriba;
	

	public AudioSource mThunderSource;
	public AudioSource mDonkeyAudioSource;	
	
	public NPC mRandalNPC;

	public Camera mTheaterCamera;
	public LogoAnimation mLogoAnimation;

	
	// Internal attributes
	
	CallejonBarCamera mvCallejonBarCamera;
	int mvSelectedOptions = 0;
	float mvMattTalkZPosition;	
	bool mvLockAnim = true;
	bool mvLockPhrase;
	MultiplexedAnimation.Callback mMuxCallback;
	public Vector3 kCameraCloseUp = new Vector3(2211.776f, 17.85986f, -2.7545f);
	bool mLockCameraTravelling = false;
	
	
	// Private methods
	
	void Awake()
	{
		if (SoundSystem.sInstance != null)
		{
			// The playback time is saved and restored around the track change, so the next track
			// continues from the same point.
			float t = SoundSystem.sInstance.audio.time;		
			SoundSystem.sInstance.MusicEvent(AudioSetup.GetNextTrack(), 0.0f, 0.2f, false, false, true);
			SoundSystem.sInstance.audio.time = t;
		}
		
		mRandalController.SetStatus(false);
		mRandalController.SetRendererStatus(false);
		
		// Expects a CallejonBarCamera in the scene; Startup has to run before End calls Run on it.
		mvCallejonBarCamera = FindObjectOfType(typeof(CallejonBarCamera)) as CallejonBarCamera;
		mvCallejonBarCamera.Startup();		
				
		Inventory.SetCustomLock("Callejon");

		StartCoroutine("First");		
	}
	
	
	/// <summary>
	/// The wait is the talk duration minus mShorten; with a 3 second line and 0.5 shorten, that is
	/// 2.5 seconds. The loop checks the skip button each frame and cancels the speech when it is
	/// pressed.
	/// </summary>
	IEnumerator TalkSkipEnabled(SkipCoroutineParameters p)
	{
		float duration = p.mCharacter.Talk(p.mPhrase, p.mCallback) - p.mShorten;
		float startTime = Time.time;
		bool cancelled = false;
		
		while (Time.time - startTime < duration && !cancelled)
		{
			yield return null;
			if (InputManager.IsLeftButtonPressed(InputManager.LOCK_SKIP))
			{
        		p.mCharacter.CancelSpeak();
				yield break;
			}
		}
	}
	
	
	/// <summary>
	/// Bundles the arguments because starting a coroutine by name passes a single object.
	/// </summary>
	public class SkipCoroutineParameters
	{
		public SkipCoroutineParameters(CharacterCinematicInterface character, int phrase, MouthControl.EndCallback callback = null, float shorten = 0f)
		{
			mCharacter = character;
			mPhrase = phrase;
			mCallback = callback;
			mShorten = shorten;
		}
		
		public CharacterCinematicInterface mCharacter;
		public int mPhrase;
		public MouthControl.EndCallback mCallback;
		public float mShorten;
	}
	
	
	/// <summary>
	/// Passed as the end callback of gesture animations, releasing FinishArmsUp and FinishArmsDown.
	/// </summary>
	public void Unlock()
	{
		mvLockAnim = false;
	}
	
	
	/// <summary>
	/// Passed to ShowPhrase as its end callback, releasing the wait loops in PlayRandal and
	/// PlayRandalNoSkip.
	/// </summary>
	public void UnlockPhrase()
	{
		mvLockPhrase = false;
	}
	
	
	IEnumerator First()
	{
		yield return null;
		
		while (SecondaryCamera.sInstance == null)
			yield return null;
		
		Inventory.SetInstanceLockedStatus(false, true);
		Cursor.SetInstanceStatus(false);		
		
		CharacterController2D.sInstance.SetStatus(false);
		InputManager.Lock(1);
		
		mMattBrocha.gameObject.SetActive(false);
		mMattGiro.renderer.enabled = false;
		mMattTalk.mBodyParts.mPupilControl.NewSpeaker(mRandalEyes);

		// The talking puppet's z is saved and moved to 3000 until the turn animation ends;
		// MattGiroCoroutine restores the saved z.
		Vector3 mattPosition = mMattTalk.transform.position;		
		mvMattTalkZPosition = mattPosition.z;
		mattPosition.z = 3000.0f;
		mMattTalk.transform.position = mattPosition;

		yield return new WaitForSeconds(kDefaultFadeOut);

		// Yielding on the nested coroutine blocks First until the phrase ends.
		yield return StartCoroutine("PlayRandal", -104101);		
		yield return new WaitForSeconds(0.5f);
		DialogManager.ShowDialog(700, true);
	}


	public void MattLevantarse(MessageInfo.MessageParameters parameters)
	{
		mMattVomit.gameObject.SetActive(false);
		mMattGiro.renderer.enabled = true;
		mMattGiro.animationCompleteDelegate = GiroEndCallback;				
		mMattGiro.Play("Giro");
		mMuxCallback = parameters.mCallback;
	}
	
	
	public void GiroEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// The delegate is cleared so a later play of this sprite does not start the coroutine
		// again.
		mMattGiro.animationCompleteDelegate = null;
		StartCoroutine("MattGiroCoroutine");
	}


    IEnumerator MattGiroCoroutine()
    {
        mMattGiro.gameObject.SetActive(false);

        Vector3 mattPosition = mMattTalk.transform.position;
        mattPosition.z = mvMattTalkZPosition;
        mMattTalk.transform.position = mattPosition;

		yield return null;

        CinematicInterface.PlayParameters p;
        p = new CinematicInterface.PlayParameters();
        p.text = "A";
        p.vector1 = new Vector3(0f, 1f, 1f);
        mvLockAnim = true;

        mMuxCallback();
    }


	public void MattLevantarBrazos(MessageInfo.MessageParameters parameters)
	{		
		CinematicInterface.PlayParameters p = new CinematicInterface.PlayParameters();
		p.text = "Abrazo";
		p.vector1 = new Vector3(0f, 1f, 1f);		
		mvLockAnim = true;
		// Unlock runs when the gesture ends; the coroutine below waits on mvLockAnim and then
		// resumes the multiplexer.
		mMattTalk.Play("MattCallejonGestures", p, Unlock);
		mMuxCallback = parameters.mCallback;
		StartCoroutine("FinishArmsUp");
	}
	
	
	IEnumerator FinishArmsUp()
	{
		while (mvLockAnim)
			yield return null;
		
		mMuxCallback();
	}


	public void MattBajarBrazos(MessageInfo.MessageParameters parameters)
	{
		CinematicInterface.PlayParameters p = new CinematicInterface.PlayParameters();
		p.text = "Abrazo";
		p.vector1 = new Vector3(-1f, 1f, 2f);
		mvLockAnim = true;
		mMuxCallback = parameters.mCallback;
		mMattTalk.Play("MattCallejonGestures", p, Unlock);
		StartCoroutine("FinishArmsDown");
	}
	
	
	IEnumerator FinishArmsDown()
	{
		while (mvLockAnim)
			yield return null;
		
		mMuxCallback();
	}
	
	
	public void MattVolverBar (MessageInfo.MessageParameters parameters)
	{
		// The callback runs with the character's switch lock set, and the lock is released right
		// after.
		CharacterController2D.GetCharacter().SetSwitchLock(true);
		parameters.mCallback();
		CharacterController2D.GetCharacter().SetSwitchLock(false);

		MattStartWalk();
	}

	public void MattStartWalk()
	{
		StartCoroutine("MattStartWalkCoroutine");
	}
	
	
	IEnumerator MattStartWalkCoroutine()
	{		
		mMattTalk.transform.position = new Vector3(-1500f, -550f, 2000f);		
		mMattBrocha.gameObject.SetActive(true);
		float time = mMattBrocha.Move(null);
		mMattBrocha.GetComponent<tk2dAnimatedSprite>().Play();
		mMattCarteraBrocha.Play();
		SoundReference.Play("pasosMatt");
		// The wallet drops at 76% of the walk's duration, as in the other cinematic.
		yield return new WaitForSeconds(time * 0.76f);
		mMattCarteraBrocha.animationCompleteDelegate = CarteraCaeCallback;		
		mMattCarteraBrocha.Play("CarteraCae");
		mMattCarteraBrocha.transform.parent = null;
	}
	
	
	public void CarteraCaeCallback(tk2dAnimatedSprite sprite, int id)
	{
		SoundReference.Stop("pasosMatt");
		mMattCarteraBrocha.animationCompleteDelegate = null;
		mMattCarteraBrocha.gameObject.SetActive(false);
		mMattBrocha.gameObject.SetActive(false);
		// When this video ends, CarteraSueloCallback starts Matt's exit and the Randal close-up.
		VideoPlayer.PlayVideo("CaeCartera", CarteraSueloCallback, 0f);
		IZonesManager.SetZoneVisibility("cartera_matt_intro_suelo",true);
		IZonesManager.SetZoneStatus("cartera_matt_intro_suelo",true);
	}

	
	public void CarteraSueloCallback()
	{
		mMattCarteraCae.animationCompleteDelegate = null;
		mMattPuerta.gameObject.SetActive(true);		
		mMattPuerta.GetComponent<tk2dAnimatedSprite>().Play();
		mMattPuerta.GetComponent<tk2dAnimatedSprite>().animationCompleteDelegate = MattDesaparece;		
		mRandalNPC.transform.position += new Vector3(0f, 0f, 1000f);
		mRandalMira.gameObject.SetActive(true);
		mRandalMira.Play();
		
		StartCoroutine("CarteraSueloCallbackCt");		
	}
	
	
	public void MattDesaparece(tk2dAnimatedSprite sprite, int id)
	{
		mMattPuerta.gameObject.SetActive(false);		
	}
	
	
	IEnumerator CarteraSueloCallbackCt()
	{		
		// The unskippable phrase variant blocks until the phrase ends, then switches backgrounds
		// and starts the close-up animation.
		yield return StartCoroutine("PlayRandalNoSkip", -104145);
		
		mMattCarteraCaeBG.gameObject.SetActive(false);
		mRandalCarteraDBG.gameObject.SetActive(true);
		mMattCarteraCae.gameObject.SetActive(false);		
		mRandalPP.gameObject.SetActive(true); 
		
		mRandalPP.Play(RandalPPCallback);
	}
	
	
	public void RandalPPCallback()
	{
		VideoPlayer.PlayVideo("RobaCartera", CarteraDCallback, 0f);
		mRandalMira.gameObject.SetActive(false);	
		mRandalMiraArriba.gameObject.SetActive(true);
		mMattPuerta.gameObject.SetActive(false);
		IZonesManager.SetZoneVisibility("cartera_matt_intro_suelo",false);
		IZonesManager.SetZoneStatus("cartera_matt_intro_suelo",false);
	}
	
	
	public void CarteraDCallback()
	{
		// Notifications are off only while object 140 is added, so the pickup shows none.
		Inventory.GetInstance().SetNotificationStatus(false);
		Inventory.GetInstance().CarryObject(140);
		Inventory.GetInstance().SetNotificationStatus(true);
		
		StartCoroutine("End");
	}

	
	/// <summary>
	/// The camera climb runs in parallel with the talk lines. mLockCameraTravelling stays true
	/// until the last phrase ends, so WaitForLogo waits for whichever of the two finishes later.
	/// </summary>
	IEnumerator End()
	{
		SoundReference.Play("tormenta");		
		mRandalMiraArriba.Play();
		yield return new WaitForSeconds(1.2f);		
		mvCallejonBarCamera.Run(CameraCallback);
		mLockCameraTravelling = true;
		yield return new WaitForSeconds(2f);
		SoundReference.Play("burroA");
		yield return new WaitForSeconds(3.5f);
		mMattTalk.transform.position = new Vector3(-1500f, -1550f, 2000f);		
		// Talk returns the line's length, which is used as the wait before the next line.
		yield return new WaitForSeconds(mMattTalk.Talk(-104146));
		yield return new WaitForSeconds(mMattTalk.Talk(-104147));
		yield return new WaitForSeconds(mSally.Talk(-104148));
		SoundReference.Play("burroB");
		yield return new WaitForSeconds(mMattTalk.Talk(-104149));
		yield return StartCoroutine("PlayRandal", -104150);
		
		mLockCameraTravelling = false;
	}


	public void CameraCallback()
	{
		StartCoroutine("WaitForLogo");
	}
	
	IEnumerator WaitForLogo()
	{		
		while (mLockCameraTravelling)
			yield return null;
				
		yield return new WaitForSeconds(0.8f);
		SoundReference.Play("tormenta");
		mLogoAnimation.Execute(FinalCallback);
	}
	
	
	public void FinalCallback()
	{	
		GameData.ChangeLevel("despertador", false);
	}


	IEnumerator PlayRandal(int id)
	{
		AudioSource audioSource = null;
		mvLockPhrase = true;
		// Differs from PlayRandalNoSkip in the sixth argument, true here, and the last value, 0.1
		// instead of 0.
		DialogAction.ShowPhrase(id, true, true, ref audioSource, UnlockPhrase, true, false, true, false, 0.1f); 
		while (mvLockPhrase)
			yield return null;
	}
	
	IEnumerator PlayRandalNoSkip(int id)
	{
		AudioSource audioSource = null;
		mvLockPhrase = true;
		DialogAction.ShowPhrase(id, true, true, ref audioSource, UnlockPhrase,false, false, true, false, 0f);
		while (mvLockPhrase)
			yield return null;
	}
	
	
	/// <summary>
	/// Checks Option0 to Option3 in order and unsets only the first one found. Example: with
	/// Option1 and Option3 set, it returns 1 and Option3 stays. With none set it returns 0, just as
	/// for Option0.
	/// </summary>
	int GetSelectedOption()
	{
		int ret = 0;
		
		if (GameData.IsSetVariable("Option0"))
		{
			ret = 0;
			GameData.UnsetVariable("Option0");
		}
		else if (GameData.IsSetVariable("Option1"))
		{
			ret = 1;
			GameData.UnsetVariable("Option1");
		}
		else if (GameData.IsSetVariable("Option2"))
		{
			ret = 2;
			GameData.UnsetVariable("Option2");
		}
		else if (GameData.IsSetVariable("Option3"))
		{
			ret = 3;
			GameData.UnsetVariable("Option3");
		}
		
		return ret;
	}
}
