/*
 * Plays two one-shot cutscene clips on their own tk2d sprites in place of the player character.
 * Each Run method stores the caller's completion callback, turns off and hides the character from
 * CharacterController2D, wires the sprite's event and completion delegates, then starts the clip
 * by its configured name. While a clip plays, its frame events trigger sounds and, for the card
 * clip, switch on the two InteractiveZones. The completion handler detaches the completion
 * delegate, hides the sprite, restores the character and invokes the stored callback. Both
 * sequences share one callback field, so starting one while the other runs replaces the first
 * caller's callback.
 */
using System;
using UnityEngine;
 
public class CinematicAnimations_BarToilet_5 : MonoBehaviour
{
	public tk2dAnimatedSprite mRandalCatchesPlastifiedCardAnimatedSprite;
	public tk2dAnimatedSprite mRandalPickupCondomsAnimatedSprite;
	public InteractiveZone mManchaA;
	public InteractiveZone mManchaB;

	public string mRandalCatchesPlastifiedCardAnimationName = string.Empty;
	public string mRandalPickupCondomsAnimationName = string.Empty;

	/// <summary>
	/// Completion callback of whichever sequence started last; both end handlers call it without a
	/// null check, so callers must pass one in the parameters.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public void RunRandalCatchesPlastifiedCard(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalCatchesPlastifiedCardAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalCatchesPlastifiedCardAnimationEndCallback);
		mRandalCatchesPlastifiedCardAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RandalCatchesPlastifiedCardAnimationEventCallback);
		mRandalCatchesPlastifiedCardAnimatedSprite.renderer.enabled = true;
		mRandalCatchesPlastifiedCardAnimatedSprite.Play(mRandalCatchesPlastifiedCardAnimationName);
	}

	/// <summary>
	/// Matches the frame's eventInfo against a fixed set of labels. manchaA and manchaB enable and
	/// show their zone, and manchaB also plays a sound. Every other matching label only plays a
	/// sound, and unknown labels do nothing.
	/// </summary>
	private void RandalCatchesPlastifiedCardAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("manchaA"))
		{
			mManchaA.SetStatus(true);
			mManchaA.SetVisibility(true);
		}
		else if (frame.eventInfo.Equals("manchaB"))
		{
			SoundReference.Play("SalpiconSuelo");
			mManchaB.SetStatus(true);
			mManchaB.SetVisibility(true);
		}
		else if (frame.eventInfo.Equals("sacudida"))
		{
			SoundReference.Play("sacudidaTarjeta");
		}
		else if( frame.eventInfo == "ponerGuante")
		{
			SoundReference.Play("Poner guante");
		}
		else if( frame.eventInfo == "rebuscando")
		{
			SoundReference.Play("Rebuscar vomito");
		}
		else if( frame.eventInfo == "salpicon")
		{
			SoundReference.Play("Salpicon");
		}
		else if( frame.eventInfo == "quitarGuante")
		{
			SoundReference.Play("Quitar guante");
		}
		else if( frame.eventInfo == "salpiconGuante")
		{
			SoundReference.Play("Salpicon guante");
		}
		else if( frame.eventInfo == "guardaTarjeta")
		{
			SoundReference.Play("guardaTarjeta");
		}
		else if( frame.eventInfo == "sacarTarjeta")
		{
			SoundReference.Play("SacarTarjeta");
		}
	}

	/// <summary>
	/// Clearing the completion delegate first means a later Play on this sprite will not re-enter
	/// this handler unless RunRandalCatchesPlastifiedCard wires it again.
	/// </summary>
	private void RandalCatchesPlastifiedCardAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalCatchesPlastifiedCardAnimatedSprite.animationCompleteDelegate = null;
		mRandalCatchesPlastifiedCardAnimatedSprite.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		mvCallback();
	}

	public void RunRandalCatchesCondomsAnimation(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalPickupCondomsAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RunRandalCatchesCondomsAnimationEndCallback);
		mRandalPickupCondomsAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RunRandalCatchesCondomsAnimationEventCallback);
		mRandalPickupCondomsAnimatedSprite.renderer.enabled = true;
		mRandalPickupCondomsAnimatedSprite.Play(mRandalPickupCondomsAnimationName);
	}

	/// <summary>
	/// Starts the Destornillador sound on one label and stops it on the other, so the sound covers
	/// only the frames between those two events.
	/// </summary>
	public void RunRandalCatchesCondomsAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "destornillador")
		{
			SoundReference.Play("Destornillador");
		}
		else if (frame.eventInfo == "finDestornillador")
		{
			SoundReference.Stop("Destornillador");
		}
	}

	public void RunRandalCatchesCondomsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalPickupCondomsAnimatedSprite.animationCompleteDelegate = null;
		mRandalPickupCondomsAnimatedSprite.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback();
	}
}
