/*
 * Handles the bunk-bed sequence for the player. RunEnterPrison and PrepareRandalBed both disable
 * and hide the character and show the mRandalSaltaLitera sprite in its place. Only RunEnterPrison
 * also gives the measure-tape item and stores the callback. RunRandalWakeUp plays the jump clip on
 * that sprite; its end handler hides the sprite, re-enables the character and calls the callback
 * stored by RunRandalWakeUp.
 */
using System;
using UnityEngine;

public class EnterPrison : MonoBehaviour
{
	public tk2dAnimatedSprite mRandalSaltaLitera;

	public int mMeasureTapeInventoryObjectID;

	public string mRandalSaltaLiteraAnimationName = string.Empty;

	private MultiplexedAnimation.Callback mvCallback;

	public void RunEnterPrison(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalSaltaLitera.renderer.enabled = true;
		// Notifications are switched off around CarryObject so the item is added silently, then
		// switched back on.
		Inventory.GetInstance().SetNotificationStatus(false);
		Inventory.GetInstance().CarryObject(mMeasureTapeInventoryObjectID);
		Inventory.GetInstance().SetNotificationStatus(true);
		// This handler plays no animation, so it reports completion at once.
		mvCallback();
	}

	public void PrepareRandalBed(MessageInfo.MessageParameters parameters)
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalSaltaLitera.renderer.enabled = true;
		// The callback is called directly rather than stored, so mvCallback keeps whatever an
		// earlier handler left in it.
		parameters.mCallback();
	}

	public void RunRandalWakeUp(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mRandalSaltaLitera.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RandalSaltaLiteraAnimationEventCallback);
		mRandalSaltaLitera.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalSaltaLiteraAnimationEndCallback);
		mRandalSaltaLitera.Play(mRandalSaltaLiteraAnimationName);
	}

	public void RandalSaltaLiteraAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("saltoLitera"))
		{
			SoundReference.Play("RandalSaltaLitera");
		}
		else if (frame.eventInfo.Equals("tocaSuelo"))
		{
			SoundReference.Play("RandalCaeSueloLitera");
		}
	}

	public void RandalSaltaLiteraAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalSaltaLitera.renderer.enabled = false;
		mRandalSaltaLitera.animationCompleteDelegate = null;
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback();
	}
}
