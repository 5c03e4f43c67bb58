/*
 * A portal that carries the player between an upper and a lower end: it hides the character
 * controller, plays mRandalSprite's clip, and moves the sprite through mLadderMovementKeyframes on
 * every frame event while the cinematic camera eases to the other end. mvIsUp records the current
 * end; EndCallback flips it, places and scales the controller, and sets the cursor rotation. The
 * first use before Monday 2 runs a scripted event and zone changes instead. After a normal click,
 * CheckDoubleClick lets a quick second click, or a skip at any time, jump to the end through a
 * short fade.
 */
using UnityEngine;
using System.Collections;

public class EscaleraIncendiosControl : Portal 
{
	public tk2dAnimatedSprite mRandalSprite;

	public string mAnimationName = "Ladder";

	public Vector3[] mLadderMovementKeyframes;

	/// <summary>
	/// True at the upper end; WaitForRandal clears it when the character starts below mYDelimiter.
	/// </summary>
	private bool mvIsUp = true;

	public Texture2D mCursorUp;
	public Texture2D mCursorDown;

	public CharacterController2D mCharacterController2D;

	public Vector3 mCharacterControllerLowerPosition = Vector3.zero;
	public Vector3 mCharacterControllerHigherPosition = Vector3.zero;
	
	public Vector3 mCharacterControllerLowerScale = Vector3.one;
	public Vector3 mCharacterControllerHigherScale = Vector3.one;

	public float mFadeLength = 1f;

	public AudioClip mStreetMusic;
	public float mAmbientargetVolume = 0.25f;

	public AudioClip mLadderStepsA;
	public AudioClip mLadderStepsB;
	
	/// <summary>
	/// Alternates between the two step clips on each step event.
	/// </summary>
	public bool mLastStepA = false;

	/// <summary>
	/// Base step volume captured at Startup and multiplied by the FX volume on each step, so
	/// repeated steps do not compound the scaling.
	/// </summary>
	private float mvStepsVolume = 1f;

	public string mLadderIsUsedVariable = "escalera_incendios_usada";
	public int mFirstUseActionID = 8016401;
	public int mFirstUseSecondActionID = 8016402;
	public string mGatoApestosoID = "Gato Apestoso_Escalera";
	public Vector3 mGatoApestosoSecondaryPosition = new Vector3(241.8f, 372.3f, 0f);
	public Transform mGatoTransform;

	public Vector3 kCameraTargetDown = new Vector3(0f, 60f, -10f);
	public Vector3 kCameraTargetUp = new Vector3(0f, 989f, -10f);

	public int[] mArrowText = {845, 846};
	
	public Vector2 mBounds = Vector2.zero;
	
	public float mYDelimiter;
	
	/// <summary>
	/// True while a move runs; FastSkip does nothing without it, and CheckDoubleClick waits on it.
	/// </summary>
	private bool mvStarted = false;

	public override void Startup()
	{
		base.Startup();
		mvStepsVolume = mRandalSprite.audio.volume;
		StartCoroutine("WaitForRandal");
	}
	
	IEnumerator WaitForRandal()
	{
		yield return new WaitForSeconds(0.3f);
		
		// Starting below mYDelimiter means the lower end: the cursor flips and the sprite is
		// placed at the second-to-last keyframe.
		if(CharacterController2D.GetCharacter().transform.position.y < mYDelimiter)
		{
			mvIsUp = false;
			
			mCursorRotation = -120.0f;
			mRandalSprite.transform.position = mLadderMovementKeyframes[mLadderMovementKeyframes.Length - 2];
		}
	}

	void OnDrawGizmosSelected()
	{
		// Editor-only guide lines: mBounds.x and mBounds.y in the default colour, mYDelimiter in
		// blue.
		Gizmos.DrawLine(new Vector3(-1000, mBounds.x, 0), new Vector3(1000, mBounds.x, 0));
		Gizmos.DrawLine(new Vector3(-1000, mBounds.y, 0), new Vector3(1000, mBounds.y, 0));
		
		Gizmos.color = Color.blue;
		
		Gizmos.DrawLine(new Vector3(-1000, mYDelimiter, 0), new Vector3(1000, mYDelimiter, 0));
	}

	public override bool LeftClickDown(IEvent.EventMode eventMode)
	{
		// Drop, look and talk are not handled, so the click is reported as unused.
		if(eventMode == IEvent.EventMode.DROP || eventMode == IEvent.EventMode.LOOK || eventMode == IEvent.EventMode.TALK)
			return false;
	
		// The first-use sequence plays once, only while the variable is unset and the Monday
		// number is below 2; setting the variable afterwards sends every later click to the normal
		// path.
		if(!GameData.IsSetVariable(mLadderIsUsedVariable) &&
			GameData.GetMondayNumber() < 2)
		{
			FirstUse();
			GameData.SetVariable(mLadderIsUsedVariable);
		}
		else
		{
			mvStarted = true;
			InputManager.Push(1);
			if(mvIsUp)
			{
				MoveDown();
			}
			else
			{
				MoveUp();
			}
			
			StartCoroutine("CheckDoubleClick");
		}
		return true;
	}
	
	private void FirstUse()
	{
		InputManager.Push(1);
			
		mvStarted = true;
		
		MoveDown();
		// Must come after MoveDown, which sets EndCallback; this replaces it so the first use
		// finishes in FirstUseMoveDownCallback instead.
		mRandalSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(FirstUseMoveDownCallback);
		
		IZonesManager.GetIZonesManager().GetZone(mGatoApestosoID).SetStatus(true);
		IZonesManager.GetIZonesManager().GetZone("Gato Apestoso_PosicionInicial").SetStatus(false);
	}
	
	public void FirstUseMoveDownCallback(tk2dAnimatedSprite sprite, int id)
	{
		// EndCallback never runs on this path, so the state flip and placement at the lower end
		// are done here.
		mvIsUp = !mvIsUp;
		mCharacterController2D.SetPosition(mCharacterControllerLowerPosition);
		mCharacterController2D.transform.localScale = mCharacterControllerLowerScale;
		mCharacterController2D.SetRendererStatus(true);
		
		mRandalSprite.renderer.enabled = false;
		
		Debug.Log("[ERROR] TODO: fix this angle");
		mCursorRotation = -120.0f;
		
		// FirstUseFreeCallback runs when the event's actions end, releasing the controller,
		// clearing mvStarted and popping input.
		Persistence.GetEvent(mFirstUseSecondActionID).ExecuteActions(IEvent.EventMode.NORMAL,
			FirstUseFreeCallback, this);
		
		SpeakingEntityListener.SNewSpeaker(mGatoTransform);
	}
	
	public void FirstUseFreeCallback(bool aborted)
	{
		mCharacterController2D.FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		mvStarted = false;
		
		InputManager.Pop();
	}
	
	IEnumerator CheckDoubleClick()
	{
		float startTime = Time.time;
		// Yields once before polling, so the frame of the starting click is not examined.
		yield return null;

		// For 0.3 s, a left click or a skip triggers FastSkip; after that only a skip does, until
		// the move ends.
		while((Time.time-startTime) < 0.3f)
		{
			if(InputManager.IsLeftButtonPressed(InputManager.LOCK_ACTION) || InputManager.IsSkipScenePressed(InputManager.LOCK_ACTION))
			{
				FastSkip();
				break;
			}

			yield return null;
		}
		
		while(mvStarted)
		{
			if(InputManager.IsSkipScenePressed(InputManager.LOCK_ACTION))
			{
				FastSkip();
				break;
			}
			
			yield return null;
		}

		InputManager.Pop();
	}

	private void MoveDown()
	{
		mCharacterController2D.SetRendererStatus(false);
		mRandalSprite.renderer.enabled = true;
		
		mRandalSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(EndCallback);
		mRandalSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(EventCallback);
		mRandalSprite.Play(mAnimationName);

		Camera2D.sInstance.mCinematicCamera.MoveWithEasing(kCameraTargetUp, 7.5f, mBounds, 1f, 1f, null);
	}

	private void MoveUp()
	{
		if(!mvIsUp)
		{
			mCharacterController2D.SetRendererStatus(false);
			mRandalSprite.renderer.enabled = true;
		}

		mRandalSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(EndCallback);
		mRandalSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(EventCallback);
		// The reverse clip is the base name plus "Inv", e.g. "LadderInv".
		mRandalSprite.Play(mAnimationName + "Inv");

		Camera2D.sInstance.mCinematicCamera.MoveWithEasing(kCameraTargetDown, 7.5f, mBounds, 1f, 1f, null);
	}
	
	public void EventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		// Frames with eventInt 1 are step frames and play the next of the two step clips.
		if(frame.eventInt == 1)
		{
			if(mLastStepA)
			{
				mRandalSprite.audio.clip = mLadderStepsA;
				mRandalSprite.audio.loop = false;
				mRandalSprite.audio.volume = mvStepsVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
				mRandalSprite.audio.Play();
			}
			else
			{
				mRandalSprite.audio.clip = mLadderStepsB;
				mRandalSprite.audio.loop = false;
				mRandalSprite.audio.volume = mvStepsVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
				mRandalSprite.audio.Play();
			}
			
			mLastStepA = !mLastStepA;
		}
	
		if(mvIsUp)
		{
			// Going down fades the music out and fades the ambient sound in to
			// mAmbientargetVolume; going up reverses this.
			if(frame.eventInfo == "FadeMusic")
			{
				SoundSystem.sInstance.FadeOut(mFadeLength, 0f);
				AmbientSoundSystem.sInstance.FadeIn(6f, mAmbientargetVolume, null, 0.02f);
			}
		
			mRandalSprite.transform.position = mLadderMovementKeyframes[frameNum];
		}
		else
		{
			if(frame.eventInfo == "FadeMusic")
			{
				SoundSystem.sInstance.FadeIn(mFadeLength, -1f, null);
				AmbientSoundSystem.sInstance.FadeOut(mFadeLength * 0.2f, 0f);
			}
		
			// Going up walks the keyframes backwards: with 10 keyframes, frame 0 uses index 9 and
			// frame 3 uses index 6.
			mRandalSprite.transform.position = mLadderMovementKeyframes[mLadderMovementKeyframes.Length - (1+frameNum)];
		}
	}
	
	public void EndCallback(tk2dAnimatedSprite sprite, int id)
	{
		InputManager.Pop();
		
		// mvIsUp flips only when the move ends; during the move it still names the starting end.
		mvIsUp = ! mvIsUp;
		
		if(! mvIsUp)
		{
			mCharacterController2D.SetPosition(mCharacterControllerLowerPosition);
			mCharacterController2D.transform.localScale = mCharacterControllerLowerScale;
			mCharacterController2D.SetRendererStatus(true);
			
			mRandalSprite.renderer.enabled = false;
			
			// Cursor rotation is -120 at the lower end and 60 at the upper end.
			mCursorRotation = -120.0f;
		}
		else
		{
			mCharacterController2D.SetPosition(mCharacterControllerHigherPosition);
			mCharacterController2D.transform.localScale = mCharacterControllerHigherScale;
			mCharacterController2D.SetRendererStatus(true);
			
			mRandalSprite.renderer.enabled = false;
		
			mCursorRotation = 60.0f;
		}
		
		mvStarted = false;
	}

	private void FastSkip()
	{
		if(!mvStarted)
		{
			return;
		}

		// Clears both delegates so no further frame events or completion reach this object;
		// FastSkipCoroutine calls EndCallback itself.
		mRandalSprite.animationCompleteDelegate = null;
		mRandalSprite.animationEventDelegate = null;
		
		mRandalSprite.Stop();
		mRandalSprite.SetFrame(mRandalSprite.CurrentClip.frames.Length);
		
		mCharacterController2D.SetRendererStatus(true);
		mRandalSprite.renderer.enabled = false;
		
		StartCoroutine("FastSkipCoroutine");
	}

	IEnumerator FastSkipCoroutine()
	{
		SecondaryCamera.sInstance.FadeOut(0.3f);
		yield return new WaitForSeconds(0.3f);
		
		// mvIsUp still holds the starting end here; each branch snaps the camera, sprite and sound
		// to the state a finished move would leave, then EndCallback flips the state.
		if(!mvIsUp)
		{
			Camera2D.sInstance.mCinematicCamera.SetPosition(kCameraTargetDown);
			mRandalSprite.transform.position = mLadderMovementKeyframes[0];
			SoundSystem.sInstance.FadeIn(0.2f, -1f, null);
			AmbientSoundSystem.sInstance.FadeOut(0.21f, 0f);
		}
		else
		{
			Camera2D.sInstance.mCinematicCamera.SetPosition(kCameraTargetUp);
			mRandalSprite.transform.position = mLadderMovementKeyframes[mLadderMovementKeyframes.Length - 2];
			SoundSystem.sInstance.FadeOut(0.2f, 0f);
			AmbientSoundSystem.sInstance.FadeIn(0.21f, mAmbientargetVolume, null, 0.2f);
		}
		
		EndCallback(null, -1);
		
		SecondaryCamera.sInstance.FadeIn(0.5f);
		yield return new WaitForSeconds(0.5f);
	}
	
	public override string GetHoverPhrase()
	{
		string phrase = string.Empty;
		
		// The upper end shows mArrowText[1], the lower end mArrowText[0].
		if(mvIsUp)
		{
			phrase = HoverTextReader.GetHoverPhrase(mArrowText[1]);
		}
		else
		{
			phrase = HoverTextReader.GetHoverPhrase(mArrowText[0]);
		}
		
		return phrase;
	}
}
