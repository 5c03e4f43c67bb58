/*
 * Runs the character's fence-jump cutscene as an AnimationClass and picks one of two outcomes from
 * the GameData puzzle variable. Without that variable, the attempt clip plays while a coroutine
 * shows two phrases. Between them it waits for the clip's completion handler to raise a flag, and
 * it frees input at the end. With the variable, the camera moves in cinematic mode and the jump
 * clip plays, with frame events for sounds and for opening a door. On completion the screen fades
 * and the next level loads after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class RandalVallaMetro : AnimationClass
{
	public const string kPuzzleVariable = "PuzzleBettyPegamento";
	public const string kRandalVallaAnimationName = "SaltoValla";
	public const string kRandalIntentoVallaAnimationName = "IntentoSaltoValla";

	public Renderer mRandalRenderer;
	public tk2dAnimatedSprite mDoorSprite;
	public tk2dAnimatedSprite mMurrayDoor;
	public Vector3 mSpriteOffset = Vector3.zero;
	public float mScale = 0.6364801f;
	public string mNextLevel = "DespachoMurrayInterrogatorio";
	public float mDelayForBettyComplaint = 0.5f;
	public float mMurrayPhraseDelay = 0.4f;

	private tk2dAnimatedSprite mvSprite;
	private CharacterCinematicControl.Callback mvCallback;
	/// <summary>
	/// Raised by CompleteIntentoCallback, then polled and reset by IntentoCoroutine; this is how
	/// the second phrase waits for the attempt clip to end.
	/// </summary>
	private bool mAnimationCompleted;

	/// <summary>
	/// Must run before PlayAnimationClass, which uses the cached sprite.
	/// </summary>
	public void CinematicAnimationClassStartup()
	{
		mvSprite = GetComponent<tk2dAnimatedSprite>();
	}

	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		InputManager.Lock(0);
		mvCallback = callback;
		mvSprite.transform.localScale = new Vector3(mScale, mScale, mScale);
		if (!GameData.IsSetVariable(kPuzzleVariable))
		{
			mvSprite.Play(kRandalIntentoVallaAnimationName);
			mvSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteIntentoCallback);
			CharacterController2D.sInstance.SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
			StartCoroutine("IntentoCoroutine");
		}
		else
		{
			Camera2D.sInstance.mBounds.y = 1103f;
			Camera2D.sInstance.SwitchToCinematic();
			CinematicCamera.sInstance.MoveWithEasing(new Vector3(1103f, 0f, -10f), 2f, Vector2.zero, 0.1f, 0.7f, null);
			mvSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteCallback);
			mvSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(EventCallback);
			mvSprite.Play(kRandalVallaAnimationName);
			// Added on every play, so each call shifts the object by mSpriteOffset again.
			transform.position += mSpriteOffset;
		}
	}

	private IEnumerator IntentoCoroutine()
	{
		yield return new WaitForSeconds(mDelayForBettyComplaint);
		AudioSource source = null;
		// The y component of the returned vector is waited as the phrase duration. Its x, cast to
		// int, is passed with false to TextUI.SetStatusSingle after that wait.
		Vector2 phraseValues = DialogAction.ShowPhrase(112606L, true, true, ref source, null, false, true, true, false, 0.1f, true);
		yield return new WaitForSeconds(phraseValues.y);
		
		TextUI.sInstance.SetStatusSingle(false, (int)phraseValues.x, true, true);
		while (!mAnimationCompleted)
		{
			yield return null;
		}
		mAnimationCompleted = false;
		CharacterController2D.sInstance.SwitchToTalk(IEvent.EventMode.TALK, null, null);
		yield return new WaitForSeconds(0.1f);
		phraseValues = DialogAction.ShowPhrase(112607L, true, true, ref source, null, false, true, true, false, 0.1f, true);
		yield return new WaitForSeconds(phraseValues.y);
		
		TextUI.sInstance.SetStatusSingle(false, (int)phraseValues.x, true, true);
		CharacterController2D.sInstance.SwitchToTalk(IEvent.EventMode.TALK, null, null);
		yield return new WaitForSeconds(0.1f);
		InputManager.FreeLock();
	}

	public void EventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		string eventInfo = frame.eventInfo;
		if (eventInfo == "saltar")
		{
			SoundReference.Play("SaltaMetro");
		}
		else if (eventInfo == "caer")
		{
			SoundReference.Play("CaerMetro");
		}
		else
		{
			mDoorSprite.Play();
			mMurrayDoor.Play();
			SoundReference.Play("PuertaMurray");
			StartCoroutine("MoveMurray");
			StartCoroutine("MurrayTalk");
		}
	}

	private IEnumerator MurrayTalk()
	{
		yield return new WaitForSeconds(mMurrayPhraseDelay);
		AudioSource source = null;
		Vector2 parameters = DialogAction.ShowPhrase(112609L, true, true, ref source, null, false, true, true, false, 0.1f, true);
		yield return new WaitForSeconds(parameters.y);
		
	}

	/// <summary>
	/// Moves the Murray door sprite along z at 10 units per second until z is no more than 814.
	/// Starting from 824 this takes about one second, and a start at or below 814 ends at once.
	/// </summary>
	private IEnumerator MoveMurray()
	{
		Vector3 position = mMurrayDoor.transform.position;
		while (position.z > 814f)
		{
			position.z -= Time.deltaTime * 10f;
			mMurrayDoor.transform.position = position;
			yield return null;
		}
	}

	/// <summary>
	/// Invokes the optional callback before fading; FinishCoroutine then loads mNextLevel after one
	/// second, the same length as the fade.
	/// </summary>
	public void CompleteCallback(tk2dAnimatedSprite sprite, int id)
	{
		if (mvCallback != null)
		{
			mvCallback();
		}
		SecondaryCamera.sInstance.FadeOut(1f, null);
		StartCoroutine("FinishCoroutine");
	}

	private IEnumerator FinishCoroutine()
	{
		yield return new WaitForSeconds(1f);
		GameData.GetInstance().LoadLevel(mNextLevel, false);
	}

	/// <summary>
	/// Swaps the cutscene sprite back for the character's renderer and raises the flag that
	/// IntentoCoroutine is polling.
	/// </summary>
	public void CompleteIntentoCallback(tk2dAnimatedSprite sprite, int id)
	{
		if (mvCallback != null)
		{
			mvCallback();
		}
		mRandalRenderer.enabled = true;
		mvSprite.renderer.enabled = false;
		mAnimationCompleted = true;
	}
}
