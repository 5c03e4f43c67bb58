/*
 * Plays a surprise gesture in two halves with a spoken line between them. Play starts the forward
 * arms clip, the eyebrow clip and the keyframes, and frame events set mouth sprites. When the
 * forward clip completes, Randal says mClipID. When the talk ends, TalkCallback plays the reversed
 * arms and eyebrow clips, sets the SORPRESA expression and replays the keyframes with the flag
 * true. Completion of the reversed clip runs the end callback.
 */
using UnityEngine;

public class RandalIntroSurprise : CustomCinematicAnimation
{	
	public CinematicInterface.KeyframeData mKeyframeData;
	public string mAnimName = "GestoF";
	public string mMouth0 = "bocas 07";
	public string mMouth1 = "bocas 06";
	public string mMouth2 = "bocas 01";
	public string mMouth3 = "bocas 03";
	public string mMouth4 = "bocas 08";
	public string mEyebrowAnim = "CejasC";
	/// <summary>
	/// The id passed to Talk once the first half completes.
	/// </summary>
	public int mClipID;

	public override void Play (CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
	{
		StopCoroutine("FullPlayCoroutine");
		base.Play (parameters, endCallback);
		
		mBodyParts.mArmsControl.Play( mAnimName, FirstAnimationEventDelegate, FirstAnimationCompleteDelegate );
		mBodyParts.mEyebrowControl.Play( mEyebrowAnim );
		PlayKeyframes( mKeyframeData, mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>(), false );
	}
	
	public void FirstAnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{
		// eventInt 1 to 4 select mMouth0 to mMouth3. Any other value leaves the mouth unchanged.
		if(frame.eventInt == 1)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth0 );
		}
		else if(frame.eventInt == 2)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth1 );
		}
	
		if(frame.eventInt == 3)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth2 );
		}
		else if(frame.eventInt == 4)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth3 );
		}
	}
	
	public void FirstAnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		//Talk
		CharacterCinematicInterfaceManager.GetCharacter("Randal").Talk(mClipID, new MouthControl.EndCallback(TalkCallback));
	}
	
	public void TalkCallback()
	{
		mBodyParts.mArmsControl.Play( mAnimName + "Inv", SecondAnimationEventDelegate, SecondAnimationCompleteDelegate );
		mBodyParts.mMouthControl.SetSprite( mMouth2 );
		mBodyParts.mEyebrowControl.Play( mEyebrowAnim + "Inv" );
		mBodyParts.mMouthControl.SetExpression(FacialExpression.Expressions.SORPRESA);
		
		// The same keyframe data as in Play, with the flag set to true for the "Inv" clip.
		PlayKeyframes( mKeyframeData, mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>(), true );
	}
	
	public void SecondAnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{
		if(frame.eventInt == 1)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth1 );
		}
		else if(frame.eventInt == 2)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth0 );
		}
	
		// In the second half eventInt 3 changes nothing, and eventInt 4 sets mMouth4.
		if(frame.eventInt == 3)
		{
		}
		else if(frame.eventInt == 4)
		{
			mBodyParts.mMouthControl.SetSprite( mMouth4 );
		}
	}
	
	public void SecondAnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{		
		// Runs only after the reversed clip completes, not after the forward one.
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
