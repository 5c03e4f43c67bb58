/*
 * Plays a door-knock cinematic in which the character's head is reparented and posed over a sprite
 * clip. Animation events drive the door sprite, the head's visibility and spoken phrases, and
 * completion changes level. CinematicAnimationClassStartup must run first to cache the sprite.
 * PlayAnimationClass locks input, makes the door collider solid, enables a navmesh polygon and
 * repositions this object. It then sets up eyelids, pupils and mouth, detaches the object from its
 * parent and shifts that parent in x. Phrases triggered by event 6 swap the closed-mouth index,
 * and a coroutine hides them after the text or audio length.
 */
using UnityEngine;
using System.Collections;

public class RandalPuertaAnimationClass : AnimationClass
{
	//----------------------------------------------
	// PUBLIC MEMBERS
	//----------------------------------------------
	public const string kAnimationName = "RandalPuerta";
	public const float kMutedDoorSpeed = 1.75f;

	public tk2dAnimatedSprite mPuertaSprite = null;
	public BodyExpression mBodyExpression = null;
	public Transform mHead = null;
	public EyelidControl mEyeLidControl = null;
	public EyebrowControl mEyebrowControl = null;
	public MouthControl mMouthControl = null;
	public PupilControl mPupilsControl = null;
	public Transform mPupilsTarget = null;
	public NPC mMarconi = null;
	public AudioClip mKnock = null;
	public AudioSource mDoorAudioSource;
	public AudioClip mMarconiAudioTrack;
	public AudioClip mCloseDoorSound;
	public Transform mDoor = null;

	public Vector3 mRelocatedPosition = Vector3.zero;
	public Vector3 mHeadRelocation = Vector3.zero;
	public float mHeadRotation = 8.835873f;
	public Vector2 mEyelidValues = Vector2.zero;
	public string mRellanoLevelName = "rellanoCine";
	public float mCorrectXToTalk = 10.0f;
	public int mDoorLinkPolygon = 16;

	//----------------------------------------------
	// PRIVATE MEMBERS
	//----------------------------------------------
	private CharacterCinematicControl.Callback mvCallback = null;
	private tk2dAnimatedSprite mvSprite = null;
	/// <summary>
	/// Closed-mouth index saved before the switch to "N"; it is restored while a phrase is spoken.
	/// </summary>
	private int mNormalMouth = 0;
	/// <summary>
	/// Index of the "N" entry in the mouth animations, used as the closed mouth between phrases.
	/// </summary>
	private int mNewStaticMouth = 0;
	/// <summary>
	/// A value of -1 means no phrase text is currently on screen.
	/// </summary>
	private int mvAssignedTextID = -1;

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
		// Carefully lock without mutual interaction
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		InputManager.Lock(InputManager.LOCK_ACTION);

		// Door collider stops being a trigger
		this.mDoor.collider.isTrigger = false;

		// Play animation
		this.mvCallback = callback;
		NavMeshStructure.SetPolygonStatus(this.mDoorLinkPolygon, true);
		
		this.transform.localPosition = this.mRelocatedPosition;
		this.mvSprite.animationEventDelegate = EventCallback;
		this.mvSprite.animationCompleteDelegate = CompleteCallback;
		this.mvSprite.Play(kAnimationName);
		
		// Controlar el flip
		this.mBodyExpression.SetDirection(CharacterAnimationManager.LookDirection.FRONT_LEFT);
		
		this.mHead.parent = this.transform;
		this.mHead.localPosition = this.mHeadRelocation;
		Vector3 currentHeadAngle = this.mHead.localRotation.eulerAngles;
		// Keeps the head's x and y rotation and sets only z, to mHeadRotation degrees.
		this.mHead.localRotation = Quaternion.Euler(currentHeadAngle.x, currentHeadAngle.y, this.mHeadRotation);
		this.mEyeLidControl.SetTopEyelid(this.mEyelidValues.x);
		this.mEyeLidControl.SetBottomEyelid(this.mEyelidValues.y);
		
		this.mPupilsControl.mRadius = 17.0f;
		this.mPupilsControl.SetPositionLeft(new Vector2(-17.4f, -4.1f));
		this.mPupilsControl.SetPositionRight(new Vector2(-24.52f, -3.83f));
		this.mMouthControl.SetSprite("N");
		this.mNormalMouth = this.mMouthControl.mClosedMouth;
		CharacterController2D.sInstance.SetCurrentBodyExpression(false);
		
		// Scans every mouth animation. If "N" appears more than once the last index wins, and if
		// it is absent both fields keep their previous values.
		for (int iAnimation = 0; iAnimation < this.mMouthControl.mAnimations.Length; ++iAnimation) 
		{
			if (this.mMouthControl.mAnimations[iAnimation] == "N") 
			{
				this.mNewStaticMouth = iAnimation;
				this.mMouthControl.mClosedMouth = iAnimation;
			}
		}

		this.mHead.gameObject.SetActive(false);
		// The parent is read before detaching, so shifting it by mCorrectXToTalk (10 by default)
		// no longer moves this object.
		Transform parent = this.transform.parent;
		this.transform.parent = null;
		parent.position = new Vector3(parent.position.x+this.mCorrectXToTalk, parent.position.y, parent.position.z);
	}

	//----------------------------------------------
	// ANIMATION CALLBACK
	//----------------------------------------------
	public void EventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) 
	{
		// A "Knock" frame plays the knock sound, and its eventInt is still checked by the switch
		// below.
		if (frame.eventInfo == "Knock")
		{
			this.mDoorAudioSource.volume = SoundReference.GetVolume(SoundReference.SourceType.FX);
			this.mDoorAudioSource.PlayOneShot(this.mKnock);
		}

		// Ints 1 and 2, and unlisted values such as 5, do nothing.
		switch (frame.eventInt) 
		{
			case 0:
				this.mHead.gameObject.SetActive(false);
				this.mPuertaSprite.renderer.enabled = true;
				this.mPuertaSprite.Play("Puerta");
				break;
			case 1:
				break;
			case 2:
				break;
			case 3:
				this.mPuertaSprite.renderer.enabled = false;
				break;
			case 4:
				this.mHead.gameObject.SetActive(true);
				break;
			case 6:
				this.mMouthControl.mClosedMouth = this.mNormalMouth;
				// For event 6, the frame's float carries the phrase id, truncated to an int.
				this.ShowPhrase((int)frame.eventFloat, frame.eventInfo);
				break;
		}
	}

	/// <summary>
	/// Restores the between-phrase mouth, as HideTextCallback also does when it times out.
	/// </summary>
	public void PhraseEnd()
	{
		this.mMouthControl.mClosedMouth = this.mNewStaticMouth;
	}

	public void CompleteCallback(tk2dAnimatedSprite sprite, int id)
	{
		// The caller's callback runs before the closing sound, the level change and the music
		// event.
		if (this.mvCallback != null)
		{
			this.mvCallback();
		}

		this.mDoorAudioSource.volume = SoundReference.GetVolume(SoundReference.SourceType.FX);
		this.mDoorAudioSource.PlayOneShot(this.mCloseDoorSound);
		GameData.ChangeLevel(this.mRellanoLevelName);
		SoundSystem.sInstance.MusicEvent(this.mMarconiAudioTrack, 0.1f, 0.0f, true, true, true);

		GameObject temp = new GameObject("LastDoorSetter");
		LastDoorSetter doorSetter = temp.AddComponent<LastDoorSetter>();
        doorSetter.mName = "RandalHallDoor";
	}

	private void ShowPhrase(int textID, string textCode)
	{
		// Get text from SSTTT
		XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(textID);
		
		// Close previous text
		if (mvAssignedTextID != -1)
		{
			StopCoroutine("HideTextCallback");
			this.mMouthControl.mClosedMouth = this.mNewStaticMouth;
			TextUI.sInstance.SetStatusSingle(false, this.mvAssignedTextID, true, true);
			this.mvAssignedTextID = -1;
		}     

		// Get text information
		float textLength = TextUI.sInstance.ShowPhrase(phrase.mText, DialogAction.GetEntityPosition(phrase.mCharacter), ref mvAssignedTextID, DialogAction.GetEntityColor(phrase.mCharacter));
		AudioClip clip = ClipRetriever.GetAudioClip(phrase.mCode);

		// The text length is the default duration; an audio clip with a source replaces it with
		// the clip length, for example 3.4 s.
		if (clip != null)
		{
			AudioSource source = DialogAction.GetEntityAudioSource(phrase.mCharacter);

			if (source != null)
			{
				textLength = clip.length;

				// Randal's lines go through the head's FacialExpression; other speakers play on
				// their own source at voice volume.
				if (phrase.mCharacter.ToLower() == "randal")
				{
					this.mHead.GetComponent<FacialExpression>().SetExpression(phrase.mEmotion);
					this.mHead.GetComponent<FacialExpression>().SendMouthAudio(clip);
				}
				else
				{
					source.volume = SoundReference.GetVolume(SoundReference.SourceType.VOICE);
					source.clip = clip;
					source.Play();
				}
			}
		}

		StartCoroutine("HideTextCallback", textLength);
	}

	private IEnumerator HideTextCallback(float length)
	{
		yield return new WaitForSeconds(length);
		this.mMouthControl.mClosedMouth = this.mNewStaticMouth;
		TextUI.sInstance.SetStatusSingle(false, this.mvAssignedTextID, true, true);
		this.mvAssignedTextID = -1;
	}
}
