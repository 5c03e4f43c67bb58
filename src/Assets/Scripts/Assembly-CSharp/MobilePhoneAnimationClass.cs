/*
 * Runs a phone-call cinematic: a sprite clip under locked input, then a dialog, then a handoff of
 * the chosen phrase to RandalMobileController. CinematicAnimationClassStartup must run first,
 * because it caches the sprite, the starting position and scale, and starts the controller.
 * PlayAnimationClass stores the caller's callback and moves and scales the object. An animation
 * event moves it again, and the completion callback swaps the action lock for the dialog lock and
 * opens the dialog. EndCallback restores the saved position, shows the other sprite, re-enables
 * the character and frees input.
 */
using UnityEngine;

public class MobilePhoneAnimationClass : AnimationClass
{
	//----------------------------------------------
	// PUBLIC MEMBERS
	//----------------------------------------------
	public const string kAnimationString = "RandalMovil";

	public int mDialogID = 44;
	public Vector3 mFirstPosition = Vector3.zero;
	public float mFirstScale = 0.6829953f;
	public Vector3 mSecondPosition = Vector3.zero;
	public tk2dAnimatedSprite mRandalSprite = null;
	public RandalMobileController mRandalMobileController;

	//----------------------------------------------
	// PRIVATE MEMBERS
	//----------------------------------------------
	private Vector3 mOriginalLocalPosition = Vector3.zero;
	/// <summary>
	/// Only the x scale is saved; EventCallback applies it to both x and y.
	/// </summary>
	private float mOriginalScale = 0.6f;
	private tk2dAnimatedSprite mvSprite = null;
	private CharacterCinematicControl.Callback mvCallback = null;

	//----------------------------------------------
	// INITIALIZATION
	//----------------------------------------------
	public void CinematicAnimationClassStartup()
	{
		this.mvSprite = this.GetComponent<tk2dAnimatedSprite>();
		this.mOriginalLocalPosition = this.transform.localPosition;
		this.mOriginalScale = this.transform.localScale.x;
		this.mRandalMobileController.Startup();
	}

	//----------------------------------------------
	// EXECUTION
	//----------------------------------------------
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null) 
	{
		// Lock input
		InputManager.Lock(InputManager.LOCK_ACTION);

		// Play animation
		this.mvCallback = callback;
		// Both delegates are set before Play so that this clip's events and its completion reach
		// this class.
		this.mvSprite.animationCompleteDelegate = CompleteFirstCallback;
		this.mvSprite.animationEventDelegate = EventCallback;
		this.mvSprite.Play(kAnimationString);
		
		this.transform.localPosition = this.mFirstPosition;
		// Scale is uniform in x and y with z kept at 1, for example 0.6829953 on both axes by
		// default.
		this.transform.localScale = new Vector3(this.mFirstScale, this.mFirstScale, 1.0f);
		CharacterController2D.GetCharacter().CancelPath();
		CharacterController2D.sInstance.SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);		
	}

	//----------------------------------------------
	// ANIMATION CALLBACK
	//----------------------------------------------
	public void EventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Reacts to any event frame of the clip, since no event value is checked.
		this.transform.localPosition = this.mSecondPosition;
		this.transform.localScale = new Vector3(this.mOriginalScale, this.mOriginalScale, 1.0f);
	}

	//----------------------------------------------
	// CALLBACK
	//----------------------------------------------
	public void CompleteFirstCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Free mouse
		InputManager.FreeLock();
		// Run dialog
		InputManager.Lock(InputManager.LOCK_DIALOG);
		DialogManager.ShowDialog(this.mDialogID, true, EndDialogCallback);

		this.mRandalMobileController.gameObject.SetActive(true);

		// Only the renderer is turned off; the sprite's GameObject stays active.
		this.mvSprite.renderer.enabled = false;
	}

	public void EndDialogCallback(int selected)
	{
		// The index chosen in the dialog selects the phrase whose id, code and emotion drive both
		// the dialog action and the controller below.
		XMLTextReader.Phrase phrase = DialogManager.GetInstance().GetDialog(this.mDialogID).GetSelectedPhrase(selected);

		// Execute action
		DialogAction answer = new DialogAction(phrase.mID, phrase.mCode, false, true);
		answer.mSendAudioToCharacter = false;
		answer.mRaiseAsNewSpeaker = false;
		answer.Execute(IEvent.EventMode.NORMAL, -1);

		this.mRandalMobileController.Run(ClipRetriever.GetAudioClip(phrase.mCode), phrase.mEmotion);

	}

	public void EndCallback(tk2dAnimatedSprite sprite, int id)
	{
		if (this.mvCallback != null)
		{
			this.mvCallback();
		}

		this.transform.localPosition = this.mOriginalLocalPosition;

		this.mRandalSprite.renderer.enabled = true;
		this.mvSprite.renderer.enabled = false;

		CharacterController2D.GetCharacter().SetStatus(true);

		InputManager.FreeLock();
	}
}
