/*
 * A short turn from walking left to standing front. It ends when the clip reports completion or,
 * while idle, after kAnimLength seconds, whichever comes first.
 */
using UnityEngine;

public class Left2FrontState : AnimationState2D {
	public const float kAnimLength = 0.2f;
	public float mStartTime;
	private bool mvFinishedAnimation;
	
	public Left2FrontState(string name, tk2dAnimatedSprite animSprite, AnimationConditionCheck acc, CharacterAnimationManager cam) : base(name, animSprite, acc, cam) {
		mDirectionNumber = 2;
	}
	
	public void AnimationEndDelegate(tk2dAnimatedSprite sprit, int clipID) {
		mvFinishedAnimation = true;
	}
	
	public override int Update(CharacterAnimationManager.EventMode lastEvent) {
		int retval = base.Update(lastEvent);
		
		// A finished clip takes priority over any event, so a completed turn always settles on
		// standing front.
		if(mvFinishedAnimation)
			return mCAM.kStandingFront;
		
		if(lastEvent == CharacterAnimationManager.EventMode.NONE
		   && mpACC.NotMoving()) {
			retval = mAnimationID; //keeps animation playing until done
			// For example, if the state was entered at t=2.0, an idle Update at t=2.2 returns
			// standing front even if the clip has not yet completed.
			if(Time.time - mStartTime >= kAnimLength)
				retval = mCAM.kStandingFront;
		}
		
		return retval;
	}
	
	public override void OnEnter(int lastDirection, CharacterAnimationManager.EventMode lastEvent) {
		base.OnEnter(lastDirection, lastEvent);
		mStartTime = Time.time;
		mvFinishedAnimation = false;
		
		// The delegate is installed on each entry and replaces whatever completion handler the
		// sprite had before.
		mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationEndDelegate);
	}
	
	public override int OnExit() {
		base.OnExit();
		return mDirectionNumber;
	}
}
