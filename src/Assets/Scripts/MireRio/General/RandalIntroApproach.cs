/*
 * Plays a gesture toward the ring and back. Text "forward" fixes the pupils on mRingTransform and
 * plays the arms clip with keyframes, and its completion calls the inherited mvCallback. Any other
 * text, or EndTalk, waits 0.7 s and plays the reversed clip. That completion frees the pupils,
 * points them at mMattTransform as the new speaker and calls mvCallback.
 */
using UnityEngine;
using System.Collections;

public class RandalIntroApproach : CustomCinematicAnimation {
	
	public string mAnimName = "GestoH";
	
	public string mEyebrowAnim = "CejasB";

	public float mSecondsToStart = 2.0f;
	
	public string mMouthSmile = "boca 08";
	public string mMouthAnimation = "HappyNeutral";
	public CinematicInterface.KeyframeData mKeyframeData;
	
	public Transform mRingTransform;
	public int mPhraseId;
	
	public Transform mMattTransform;
	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback){
		base.Play(parameters, endCallback);
		if(parameters.text == "forward"){
			StartCoroutine("DelayedStart");
		}else{
			StartCoroutine("DelayedRecover");
		}
		
	}
	
	IEnumerator DelayedStart(){
		mBodyParts.mPupilControl.FixedTarget(true, mRingTransform);
		// Waits one frame after fixing the pupil target before the arms clip and keyframes start.
		yield return null;
		mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(FirstAnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(FirstAnimationCompleteDelegate));
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false);
	}
	
	public void FirstAnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId){
		
	}
	
	
	public void FirstAnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
		mvCallback();
	}
	
	/// <summary>
	/// Public entry point to the return gesture: it starts the same 0.7 s delayed reverse used by
	/// non-forward Play.
	/// </summary>
	public void EndTalk(){
		StartCoroutine("DelayedRecover");
	}
	
	IEnumerator DelayedRecover(){
		yield return new WaitForSeconds(0.7f);
		mBodyParts.mArmsControl.Play(mAnimName + "Inv", new tk2dAnimatedSprite.AnimationEventDelegate(SecondAnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(SecondAnimationCompleteDelegate));
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), true);
	}
	
	public void SecondAnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId){
		
	}
	
	
	public void SecondAnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
		// Releases the ring target before handing the pupils to mMattTransform.
		mBodyParts.mPupilControl.FixedTarget(false, null);
		mBodyParts.mPupilControl.NewSpeaker(mMattTransform);
		
		if(mvCallback != null){
			mvCallback();
		}
	}
	
	public override CinematicInterface.KeyframeData GetKeyframeData (){
		return mKeyframeData;
	}
	public override void SetKeyframeData (CinematicInterface.KeyframeData data){
		mKeyframeData = data;
	}
}
