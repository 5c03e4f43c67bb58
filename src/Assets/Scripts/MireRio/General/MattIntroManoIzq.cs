/*
 * Plays a left-hand gesture on the arms together with an eyebrow animation and arm-bound
 * keyframes. Text "0" plays forward, "1" reversed, and "2" plays forward, waits vector1.x seconds,
 * then reverses. The reversed eyebrows lead the reversed arms slightly. Completion of a clip
 * hooked to AnimationCompleteDelegate calls the inherited mvCallback.
 */
using UnityEngine;
using System.Collections;

public class MattIntroManoIzq : CustomCinematicAnimation {
	
	public string mAnimName = "GA";
	public string mEyebrowsAnimName = "CejasA";
	
	public CinematicInterface.KeyframeData mKeyframeData;
	
	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback){
		// Stops a pending FullPlayCoroutine, started by name, so its delayed reverse cannot
		// overlap this Play.
		StopCoroutine("FullPlayCoroutine");
		
		base.Play(parameters, endCallback);
		
		if(mParameters.text == "0"){
			mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
			mBodyParts.mEyebrowControl.Play(mEyebrowsAnimName);
			// The final flag plays the keyframes in reverse, matching the Inv clips.
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false);
		}else if(mParameters.text == "1"){
			mBodyParts.mArmsControl.Play(mAnimName + "Inv", new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
			mBodyParts.mEyebrowControl.Play(mEyebrowsAnimName + "Inv");
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), true);
		}else if(mParameters.text == "2"){
			StartCoroutine("FullPlayCoroutine", mParameters.vector1.x);
		}
	}
	
	IEnumerator FullPlayCoroutine(float delay){
		mBodyParts.mArmsControl.Play(mAnimName, null, null);
		mBodyParts.mEyebrowControl.Play(mEyebrowsAnimName);
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false);
		// Eyebrows start reversing 0.05 s before the arms. With a delay of 1.0, the eyebrows
		// switch at 0.95 s and the arms at 1.0 s.
		yield return new WaitForSeconds(delay - 0.05f);
		mBodyParts.mEyebrowControl.Play(mEyebrowsAnimName + "Inv");
		yield return new WaitForSeconds(0.05f);
		
		mBodyParts.mArmsControl.Play(mAnimName + "Inv", new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), true);
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId){
		
	}
	
	
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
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
