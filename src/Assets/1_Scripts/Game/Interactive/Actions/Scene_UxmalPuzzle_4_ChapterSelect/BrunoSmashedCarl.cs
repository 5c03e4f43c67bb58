/*
 * Plays a scripted crush as a message action. RunBrunoSmashesCarl stores the action's callback,
 * hides the standing Bruno, Carl, upper bunk and first pillow zones, shows the animated sprite and
 * plays its clip. Frame events along the clip play sounds and swap the whole bunk for its crushed
 * zone. When the clip ends, the sprite is hidden, the aftermath zones are shown and the stored
 * callback is called. RunCheckCarlNotSaved is separate: it may play a cry from two game flags,
 * then calls back at once.
 */
using System;
using UnityEngine;

public class BrunoSmashedCarl : MonoBehaviour
{
	public tk2dAnimatedSprite mBrunoSmashesCarl;

	public InteractiveZone mLiteraSuperior;

	public InteractiveZone mBruno;

	public InteractiveZone mCarl;

	public InteractiveZone mTrappedCarlFeet;

	public InteractiveZone mPillow1;

	public InteractiveZone mPillow2;

	public InteractiveZone mLitera;

	public InteractiveZone mLiteraMachacada;

	public string mBrunoSmashesCarlAnimationName = string.Empty;

	public string mBrunoSmashesCarlBackAnimationName = string.Empty;

	/// <summary>
	/// Callback of the running action, held from RunBrunoSmashesCarl until the clip's end calls it.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public void RunBrunoSmashesCarl(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mBruno.SetStatus(false);
		mBruno.SetVisibility(false);
		mCarl.SetStatus(false);
		mCarl.SetVisibility(false);
		mLiteraSuperior.SetStatus(false);
		mLiteraSuperior.SetVisibility(false);
		mBrunoSmashesCarl.renderer.enabled = true;
		mPillow1.SetStatus(false);
		mPillow1.SetVisibility(false);
		mBrunoSmashesCarl.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(BrunoSmashesCarlAnimationEventCallback);
		mBrunoSmashesCarl.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(BrunoSmashesCarlAnimationEndCallback);
		mBrunoSmashesCarl.Play(mBrunoSmashesCarlAnimationName);
	}

	public void BrunoSmashesCarlAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// The bunk swap happens at the "literaAplastada" frame, mid-clip, not at the end. Frames
		// with any other eventInfo do nothing.
		if (frame.eventInfo.Equals("brunoFuerza"))
		{
			SoundReference.Play("BrunoFuerza");
		}
		else if (frame.eventInfo.Equals("literaAplastada"))
		{
			SoundReference.Play("AplastarLitera");
			SoundReference.Play("CarlAplastado");
			mLitera.SetStatus(false);
			mLitera.SetVisibility(false);
			mLiteraMachacada.SetStatus(true);
			mLiteraMachacada.SetVisibility(true);
		}
	}

	public void BrunoSmashesCarlAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Cleared first so that a later clip on this sprite does not call back into this action
		// again.
		mBrunoSmashesCarl.animationCompleteDelegate = null;
		mBrunoSmashesCarl.renderer.enabled = false;
		mBruno.SetStatus(true);
		mBruno.SetVisibility(true);
		mTrappedCarlFeet.SetStatus(true);
		mTrappedCarlFeet.SetVisibility(true);
		mPillow2.SetStatus(true);
		mPillow2.SetVisibility(true);
		SoundReference.Play("CarlAuxilio");
		mvCallback();
	}

	public void RunCheckCarlNotSaved(MessageInfo.MessageParameters parameters)
	{
		// The cry plays only when "BrunoMachacaCarl_6" is set and "CarlLiberado_6" is not. Either
		// way the action completes at once.
		if (!GameData.IsSetVariable("CarlLiberado_6") && GameData.IsSetVariable("BrunoMachacaCarl_6"))
		{
			SoundReference.Play("CarlAuxilio");
		}
		parameters.mCallback();
	}
}
