/*
 * Chains a facial gesture with a spoken line. Play starts an eyebrow clip and moves the top
 * eyelid. When the eyebrow clip completes, the mouth changes and the arms clip starts, so the arms
 * never start before the eyebrows finish. Arms frame events, keyed by eventInt, change the mouth,
 * expression, eyebrows and eyelid, and make Randal speak phrase mPhraseID. Completion of the arms
 * clip runs the end callback.
 */
using UnityEngine;

public class RandalIntroGestoE : CustomCinematicAnimation
{	
	public string mAnimName = "GestoE";
	public string mEyebrowAnimName = "CejasA";
	public string m2ndEyebrowAnimName = "CejasB";
	public string mMouth1 = "bocas 01";
	public string mMouth2 = "bocas 08";
	public string mMouth3 = "bocas 11";
	public string mMouthNormal = "boca";
	public string mMouthHappyNormal = "bocas 12";
	/// <summary>
	/// The phrase id that the eventInt 2 frame passes to Talk.
	/// </summary>
	public int mPhraseID;

	public override void Play (CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
	{
		StopAllCoroutines();
		base.Play (parameters, endCallback);

		mBodyParts.mEyebrowControl.Play( mEyebrowAnimName, EyebrowAnimationEventDelegate, EyebrowAnimationCompleteDelegate );
		mBodyParts.mEyelidControl.MoveTopEyelid( 0.6f, 6 );
	}
	
	public void EyebrowAnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{
		// Only eventInt 1 in the eyebrow clip changes the mouth; other values do nothing.
		if(frame.eventInt == 1)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth1 );
		}
	}
	
	public void EyebrowAnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		mBodyParts.mMouthControl.SetSprite( mMouth2 );
		mBodyParts.mArmsControl.Play(  mAnimName, AnimationEventDelegate, AnimationCompleteDelegate );
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{
		// eventInt 0 moves to the happy state: happy mouth, CONTENTO expression, the eyebrow
		// clip's "Inv" variant and a further eyelid move.
		if(frame.eventInt == 0)
		{
			mBodyParts.mMouthControl.SetSprite( mMouthHappyNormal );
			mBodyParts.mMouthControl.SetExpression(FacialExpression.Expressions.CONTENTO);
			// This eyebrow play passes no delegates, unlike the one in Play.
			mBodyParts.mEyebrowControl.Play( mEyebrowAnimName + "Inv" );
			mBodyParts.mEyelidControl.MoveTopEyelid( 0.75f, 8 );
		}
		else if(frame.eventInt == 1)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth3 );
			mBodyParts.mEyebrowControl.Play( m2ndEyebrowAnimName );
		}
		else if(frame.eventInt == 2)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth2 );
			
			//Talk
			CharacterCinematicInterfaceManager.GetCharacter("Randal").Talk(mPhraseID);
		}
	}
	
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{		
		if(mvCallback != null)
			mvCallback();
	}
}
