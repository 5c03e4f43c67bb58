/*
 * Plays a sit-on-sofa clip on the first call to PlayAnimationClass and the reverse clip on every
 * later call, switched by mFirstExecuted. After the sit clip, an NPC copy on the sofa takes the
 * player's position and scale and the sprite is hidden. After a random delay, an event's talk
 * actions run and then the first callback fires. The reverse path moves the player to the sofa
 * copy's parent position and plays the inverse clip. It then shows the player renderer and
 * releases the switch lock taken when sitting. Animation events switch the TV sounds on and off.
 */
using System.Collections;
using UnityEngine;

public class RandalSientaSofa : AnimationClass
{
	//----------------------------------------------
	// PUBLIC MEMBERS
	//----------------------------------------------
	public const string kRandalSientaAnimationName = "SentarseSofa";
	public const string kRandalSientaVariable = "RandalSentadoSofa";

	public float mMinRandomTime = 2.0f;
	public float mMaxRandomTime = 4.0f;
	public NPC mRandalSofa = null;
	public Renderer mRandalRenderer = null;
	public Transform mRandalSofaParent = null;
	public AudioSource mAudioSourceTV = null;
	//----------------------------------------------
	// PRIVATE MEMBERS
	//----------------------------------------------
	private tk2dAnimatedSprite mvSprite = null;
	private CharacterCinematicControl.Callback mvCallback = null;
	private bool mFirstExecuted = false;
	/// <summary>
	/// Kept separate so that the reverse call does not overwrite the first call's callback.
	/// </summary>
	private CharacterCinematicControl.Callback mvSecondCallback;

	//----------------------------------------------
	// INITIALIZATION
	//----------------------------------------------
	public void CinematicAnimationClassStartup()
	{
		this.mvSprite = this.GetComponent<tk2dAnimatedSprite>();
	}

	//----------------------------------------------
	// EXECUTION
	//----------------------------------------------
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null) 
	{
		// Once set, this flag is not cleared here, so every later call takes the reverse path.
		if (this.mFirstExecuted == true)
		{
			this.mvSecondCallback = callback;
			this.StartCoroutine("Inverse");
			return;
		}

		this.mvCallback = callback;

		this.mFirstExecuted = true;
		// Continue!
		this.mvSprite.animationCompleteDelegate = CompleteCallback;
		this.mvSprite.animationEventDelegate = RandalSientaAnimationEventCallback;
		this.mvSprite.Play(kRandalSientaAnimationName);
		
		CharacterController2D.sInstance.SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, false);
	}

	//----------------------------------------------
	// CALLBACK
	//----------------------------------------------
	public void RandalSientaAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) 
	{
		if (frame.eventInfo == "EncenderTele")
		{
			// TeleEncendida is passed as the callback so that the TV noise starts after the
			// switch-on sound.
			SoundReference.Play("TV - SWITCH ON", TeleEncendida);
		}
		else if (frame.eventInfo == "ApagarTele")
		{
			SoundReference.Stop("RuidoTV");
			SoundReference.Play("TV -SWITCH OFF");
		}
	}

	public void TeleEncendida()
	{
		SoundReference.Play("RuidoTV", null);
	}

	public void CompleteCallback(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetSwitchLock(true);
		this.mRandalSofa.gameObject.SetActive(true);
		this.mRandalSofa.SetVisibility(true);
		// The sofa NPC's parent copies the player's world position and scale so that it appears
		// where the clip ended.
		this.mRandalSofa.transform.parent.position = CharacterController2D.GetCharacter().transform.position;
		this.mRandalSofa.transform.parent.localScale = CharacterController2D.GetCharacter().transform.localScale;
		this.mvSprite.renderer.enabled = false;
		this.mvSprite.animationCompleteDelegate = null;
		this.StartCoroutine("SofaDialog");
	}

	private IEnumerator SofaDialog()
	{
		// Uses the float overload of Random.Range, giving a delay between 2 and 4 s by default.
		yield return new WaitForSeconds(Random.Range(this.mMinRandomTime, this.mMaxRandomTime));
		IEvent talk = Persistence.GetEvent(70162);
		talk.ExecuteActions(IEvent.EventMode.TALK, EventCallback);
	}

	public void EventCallback(bool aborted)
	{
		if (this.mvCallback != null)
		{
			this.mvCallback();
		}
	}

	private IEnumerator Inverse()
	{
		this.mRandalSofa.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().transform.position = this.mRandalSofa.transform.parent.position;

		yield return new WaitForSeconds(0.2f);

		this.mvSprite.renderer.enabled = true;
		this.mvSprite.animationCompleteDelegate = CompleteCallbackInv;
		this.mvSprite.Play("SentarseSofaInv");
	}

	public void CompleteCallbackInv(tk2dAnimatedSprite sprite, int id)
	{
		this.mRandalRenderer.enabled = true;
		this.mvSprite.renderer.enabled = false;

		if (this.mvSecondCallback != null)
		{
			this.mvSecondCallback();
		}

		// Releases the switch lock set in CompleteCallback.
		CharacterController2D.GetCharacter().SetSwitchLock(false);
	}
}
