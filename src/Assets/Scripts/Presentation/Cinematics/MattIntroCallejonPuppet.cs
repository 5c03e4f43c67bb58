/*
 * Plays a gesture clip on the arms control, named mBaseAnimName plus parameters.text, and picks
 * body, face and keyframe extras from vector components. mvCallback runs when the arms clip
 * completes, and a frame event can start the keyframes mid-clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MattIntroCallejonPuppet : CustomCinematicAnimation
{
	override public void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback)
	{
		string	animation = string.Empty;

		base.Play(parameters, endCallback);
		
		// For example, text "B" with vector1.x of -1 gives "GestoBInv".
		animation = mBaseAnimName + parameters.text;
		if(parameters.vector1.x == -1.0f)
		{
			animation = animation + "Inv";
		}
		
		// Text "C" always plays the reversed body clip after a short delay. Other text uses
		// vector1.z: 1 plays the body clip, 2 plays its "Inv" form, and any other value leaves the
		// body alone.
		if(parameters.text == "C")
		{
			StartCoroutine("DelayedPlay");
		}
		else
		{
			if(parameters.vector1.z == 1.0f)
			{
				mBodyParts.mBody.GetComponent<tk2dAnimatedSprite>().Play(mBodyAnim);
			}
			else if(parameters.vector1.z == 2.0f)
			{
				mBodyParts.mBody.GetComponent<tk2dAnimatedSprite>().Play(mBodyAnim + "Inv");
			}
		}

		// This check and the keyframe check below read mParameters, not the parameters argument.
		if(mParameters.vector2.x != 0.0f)
		{
			mBodyParts.mEyebrowControl.Play(mEyebrowAnim, null, null);
			mBodyParts.mEyelidControl.MoveBottomEyelid(0.0f, 0.0f);
			mBodyParts.mMouthControl.SetSprite(mSmile);
		}
		
		mBodyParts.mArmsControl.Play( animation, AnimationEventDelegate, AnimationCompleteDelegate );
		
		if(mParameters.vector1.y != 0.0f)
		{
			// Keyframes start only when vector1.y is nonzero; the flag passed is true for any
			// nonzero value except 1.
			PlayKeyframes( mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), !(mParameters.vector1.y == 1.0f), null );
		}
	}

	IEnumerator DelayedPlay()
	{
		yield return new WaitForSeconds(0.16666667f);

		mBodyParts.mBody.GetComponent<tk2dAnimatedSprite>().Play(mBodyAnim + "Inv");
	}

	public void AnimationEventDelegate( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId )
	{
		// Frames with eventInt 1 start the keyframes, passing true only when eventFloat is 1.
		if(frame.eventInt == 1)
		{
			PlayKeyframes( mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), (frame.eventFloat == 1.0f), null );
		}
	}
	
	public void AnimationCompleteDelegate( tk2dAnimatedSprite sprite, int clipId )
	{
		if(mvCallback != null)
			mvCallback();
	}
	
	override public CinematicInterface.KeyframeData GetKeyframeData()
	{
		return mKeyframeData;
	}
	
	override public void SetKeyframeData(CinematicInterface.KeyframeData data)
	{
		mKeyframeData = data;
	}
	
	public string						mBaseAnimName = "Gesto";
	public string						mEyebrowAnim = "Cejas";
	public string						mSmile = "boca 07";
	public string						mBodyAnim = "Cuerpo";
	public CinematicInterface.KeyframeData	mKeyframeData;
}
