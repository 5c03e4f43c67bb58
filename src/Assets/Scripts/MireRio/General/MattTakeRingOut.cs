/*
 * Plays a rummaging arms gesture with a tongue mouth and sound. Frame events start the character's
 * line and turn the head. The inherited mvCallback runs once both the arms clip and the talk have
 * ended.
 */
using UnityEngine;

public class MattTakeRingOut : CustomCinematicAnimation {
	
	public string mAnimName = "GestoA";
	
	public string mMouthNormalSprite = "boca";
	public string mMouthTongueSprite = "boca 07";
	
	public float mRotationSpeed = 5;
	public float mTargetRotation = 0;
	
	public string mMattCharString = "Matt2";
	
	public int mPhraseId;
	
	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback){
		base.Play(parameters, endCallback);
		
		mBodyParts.mMouthControl.SetSprite(mMouthTongueSprite);
		mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
		SoundReference.Play("RebuscarAnillo");
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId){
		// eventInt 0 restores the mouth and starts talking; eventInt 1 rotates the head to
		// mTargetRotation.
		if(frame.eventInt == 0){
			mBodyParts.mMouthControl.SetSprite(mMouthNormalSprite);
			CharacterCinematicInterfaceManager.GetCharacter(mMattCharString).Talk(mPhraseId, FinishTalkCallback);
		}else if(frame.eventInt == 1){
			mBodyParts.mHeadController.MatchRotation(mTargetRotation, mRotationSpeed, null);
		}
	}
	
	/// <summary>
	/// Set by whichever of the clip and the talk finishes first. The second finisher resets it and
	/// calls mvCallback, in either order.
	/// </summary>
	bool mPrecedenceLock;
	
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
		if(!mPrecedenceLock){
			mPrecedenceLock = true;
			return;
		}
		
		mPrecedenceLock = false;
		if(mvCallback != null){
			mvCallback();
		}
	}
	
	public void FinishTalkCallback(){
		if(!mPrecedenceLock){
			mPrecedenceLock = true;
			return;
		}
		
		mPrecedenceLock = false;
		if(mvCallback != null){
			mvCallback();
		}
	}
}
