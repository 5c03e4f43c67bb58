/*
 * Plays the arms clip forward ("0"), reversed ("1"), or forward then reversed after a delay ("2"),
 * and calls the inherited mvCallback when a reversed or single clip completes.
 */
using UnityEngine;
using System.Collections;

public class MattIntroHombros : CustomCinematicAnimation {
	
	public string mAnimName = "GC";
	
	
	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback){
		// Cancels an earlier timed run so its delayed reverse cannot fire after a new Play.
		StopCoroutine("FullPlayCoroutine");
		
		base.Play(parameters, endCallback);
		
		if(mParameters.text == "0"){
			mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
		}else if(mParameters.text == "1"){
			mBodyParts.mArmsControl.Play(mAnimName + "Inv", new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
			
		}else if(mParameters.text == "2"){
			StartCoroutine("FullPlayCoroutine", mParameters.vector1.x);
		}
	}
	
	IEnumerator FullPlayCoroutine(float delay){
		// Null delegates mean this forward clip never finishes the cinematic; only the reverse
		// after the delay does.
		mBodyParts.mArmsControl.Play(mAnimName, null, null);
		
		
		yield return new WaitForSeconds(delay);
		
		
		mBodyParts.mArmsControl.Play(mAnimName + "Inv", new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
		
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId){
		
	}
	
	
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
			if(mvCallback != null){
			mvCallback();
		}
	}
}
