/*
 * Plays Sally's drink gesture. Text "0" plays the forward clip, using the "Llena" variant when
 * vector2.y is 1, and text "1" plays the reversed clip. Text "2" runs both in a coroutine: forward
 * with no completion delegate, then a wait of vector1.x seconds, then reversed. Frame events play
 * sounds and swap the mouth. The end callback runs on completion of any clip started with
 * AnimationCompleteDelegate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SallyIntroDrink : CustomCinematicAnimation 
{
	public CinematicInterface.KeyframeData mKeyframeData;
	public string mAnimName = "GestoC";
	public string mNormalMouthSprite = "boca";
	public string mDrinkMouthSprite = "boca 05";
	public string mFullBeerSuffix = "Llena";

	public override void Play(CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
	{
		// Stops a FullPlayCoroutine still waiting from an earlier play, so its reversed clip
		// cannot start over this one.
		StopCoroutine("FullPlayCoroutine");
		base.Play (parameters, endCallback);
		
		if(mParameters.text == "0")
		{
			// This path reads the full-glass flag from vector2.y, while the text "2" path reads it
			// from vector2.x.
			string beerSuffix = ((mParameters.vector2.y == 1) ? mFullBeerSuffix : string.Empty);
			mBodyParts.mArmsControl.Play( mAnimName + beerSuffix, AnimationEventDelegate, AnimationCompleteDelegate );
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>(), false);
		}
		else if(mParameters.text == "1")
		{
			mBodyParts.mArmsControl.Play( mAnimName + "Inv", AnimationEventDelegate, AnimationCompleteDelegate );
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>(), true);
		}
		else if(mParameters.text == "2")
		{
			// StartCoroutine by name passes a single argument, so the delay and the full-glass
			// flag are packed into one Vector2.
			StartCoroutine("FullPlayCoroutine", new Vector2(mParameters.vector1.x, mParameters.vector2.x) );
		}
	}
	
	IEnumerator FullPlayCoroutine(Vector2 p)
	{
		float delay = p.x;
		bool fullGlass = p.y == 1;
		if(fullGlass)
		{
			// No completion delegate is passed here, so the forward clip's end does not run the
			// end callback; only the reversed clip's end does.
			mBodyParts.mArmsControl.Play( mAnimName + mFullBeerSuffix, AnimationEventDelegate, null );
		}
		else
		{
			mBodyParts.mArmsControl.Play( mAnimName, AnimationEventDelegate, null );
		}
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>(), false);
		
		// The delay counts from the start of the forward clip. A delay shorter than that clip
		// starts the reversed clip before the forward one ends.
		yield return new WaitForSeconds(delay);
		mBodyParts.mArmsControl.Play( mAnimName + "Inv", AnimationEventDelegate, AnimationCompleteDelegate );
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>(), true);
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{
		// Each sound's volume comes from its config and is set before PlayOneShot.
		if(frame.eventInfo == "beber")
		{
			SoundReference.SoundConfigs sc = SoundReference.GetConfig("beber");
			audio.volume = sc.Volume;
			audio.PlayOneShot(SoundReference.GetSound("beber"));
		}
		else if(frame.eventInfo == "dejarJarra")
		{
			SoundReference.SoundConfigs sc = SoundReference.GetConfig("dejarJarra");
			audio.volume = sc.Volume;
			audio.PlayOneShot(SoundReference.GetSound("dejarJarra"));
		}
		
		// eventInt 1 restores the normal mouth and 2 sets the drinking mouth. Any other value
		// leaves the mouth unchanged.
		if(frame.eventInt == 1)
		{
			mBodyParts.mMouthControl.SetSprite( mNormalMouthSprite );
		}
		else if(frame.eventInt == 2)
		{
			mBodyParts.mMouthControl.SetSprite( mDrinkMouthSprite );
		}
	}

	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		if(mvCallback != null)
			mvCallback();
	}
	
	public override CinematicInterface.KeyframeData GetKeyframeData ()
	{
		return mKeyframeData;
	}
	
	public override void SetKeyframeData (CinematicInterface.KeyframeData data)
	{
		mKeyframeData = data;
	}
}
