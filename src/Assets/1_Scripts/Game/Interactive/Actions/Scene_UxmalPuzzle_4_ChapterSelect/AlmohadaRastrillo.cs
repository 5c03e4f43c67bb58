/*
 * Plays a scripted animation in which the player character is hidden and stood in for by the
 * mRandalRastrilloAlmohada sprite. Its "rastrillo" frame event starts a second sprite,
 * mRastrilloAlmohada, whose "fundaCogida" event swaps the mAlmohada zone for mAlmohadaSinFunda.
 * Only the first sprite's completion restores the character and invokes the callback stored from
 * the message, so the caller's sequence waits on that clip and not on the second one.
 */
using System;
using UnityEngine;

public class AlmohadaRastrillo : MonoBehaviour
{
	public tk2dAnimatedSprite mRandalRastrilloAlmohada;

	public tk2dAnimatedSprite mRastrilloAlmohada;

	public InteractiveZone mAlmohada;

	public InteractiveZone mAlmohadaSinFunda;

	/// <summary>
	/// Set by RunRandalCogeAlmohadaRastrillo and invoked only from
	/// RandalCogeAlmohadaRastrilloAnimationEndCallback.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public void RunRandalCogeAlmohadaRastrillo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalRastrilloAlmohada.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalCogeAlmohadaRastrilloAnimationEndCallback);
		mRandalRastrilloAlmohada.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RandalCogeAlmohadaRastrilloAnimationEventsCallback);
		mRandalRastrilloAlmohada.renderer.enabled = true;
		mRandalRastrilloAlmohada.Play();
	}

	public void RandalCogeAlmohadaRastrilloAnimationEventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("rastrillo"))
		{
			RastrilloAnimation();
		}
		else if (frame.eventInfo.Equals("Coger"))
		{
			SoundReference.Play("Coger");
		}
	}

	public void RandalCogeAlmohadaRastrilloAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Delegates are cleared before calling back, so a later Play on this sprite does not fire
		// these handlers again.
		mRandalRastrilloAlmohada.animationCompleteDelegate = null;
		mRandalRastrilloAlmohada.animationEventDelegate = null;
		mRandalRastrilloAlmohada.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback();
	}

	public void RastrilloAnimation()
	{
		mRastrilloAlmohada.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RastrilloAnimationEndCallback);
		mRastrilloAlmohada.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RastrilloAnimationEventsCallback);
		mRastrilloAlmohada.renderer.enabled = true;
		mRastrilloAlmohada.Play();
	}

	public void RastrilloAnimationEventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("fundaCogida"))
		{
			// The two zones are toggled in opposite directions, so exactly one pillow version is
			// enabled and visible from this frame on.
			mAlmohada.SetStatus(false);
			mAlmohada.SetVisibility(false);
			mAlmohadaSinFunda.SetStatus(true);
			mAlmohadaSinFunda.SetVisibility(true);
			SoundReference.Play("CogerFundaRastrillo");
		}
	}

	public void RastrilloAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Cleanup for the second sprite only; it does not touch the character or the stored
		// callback.
		mRastrilloAlmohada.animationCompleteDelegate = null;
		mRastrilloAlmohada.animationEventDelegate = null;
		mRastrilloAlmohada.renderer.enabled = false;
	}
}
