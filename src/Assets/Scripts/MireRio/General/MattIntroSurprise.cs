/*
 * Poses a surprised face and closed hand, then after timed pauses moves the pupils and plays the
 * ring-stowing arms clip. A frame event on that clip starts the character's line. The inherited
 * mvCallback runs only after both the clip and the talk have finished, in either order.
 */
using UnityEngine;
using System.Collections;

public class MattIntroSurprise : CustomCinematicAnimation {
	
	public string mAnimName = "GuardaAnillo";
	public string mClosedHandSprite = "gesto03";
	
	public string mMouthNormalSprite = "boca";
	public string mMouthSurpriseSprite = "boca 02";
	public string mEyebrowsSurpriseSprite = "cejasB 01";
	
	public string mMattCharString = "Matt2";
	
	public Transform mPupilsTransform;
	
	public int mPhraseId;
	
	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback){
		base.Play(parameters, endCallback);
		
		mBodyParts.mMouthControl.SetSprite(mMouthSurpriseSprite);
		mBodyParts.mEyelidControl.SetTopEyelid(0.0f);
		mBodyParts.mEyebrowControl.GetComponent<tk2dAnimatedSprite>().SetSprite(mEyebrowsSurpriseSprite);
		mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>().SetSprite(mClosedHandSprite);
		
		StartCoroutine("TimedExecution");
	}
	
	IEnumerator TimedExecution(){
		// After 0.8 s the pupils are released from any fixed target before moving on a circle. The
		// arms clip starts 2 s later, 2.8 s after Play.
		yield return new WaitForSeconds(0.8f);
		mBodyParts.mPupilControl.FixedTarget(false, null);
		mBodyParts.mPupilControl.MoveCircle(35, -65);
		yield return new WaitForSeconds(2.0f);
		mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId){
		if(frame.eventInfo == "audioGuardarAnillo"){
			SoundReference.Play("GuardaAnillo");
		}else if(frame.eventInt == 0){
			CharacterCinematicInterfaceManager.GetCharacter(mMattCharString).Talk(mPhraseId, FinishTalkCallback);
		}
	}
	
	/// <summary>
	/// Two-party gate: the first finisher, clip or talk, only sets the flag; the second clears it
	/// and calls mvCallback, so the next Play starts with it false.
	/// </summary>
	bool mOtherFinished;
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
		if(!mOtherFinished){
			mOtherFinished = true;
			return;
		}
			mOtherFinished = false;
		
			if(mvCallback != null){
			mvCallback();
		}
	}
	
	public void FinishTalkCallback(){
		if(!mOtherFinished){
			mOtherFinished = true;
			return;
		}
			mOtherFinished = false;
		
			if(mvCallback != null){
			mvCallback();
		}
	}
}
