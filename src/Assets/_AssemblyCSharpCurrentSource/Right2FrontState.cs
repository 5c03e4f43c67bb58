/*
 * A short turn from walking right to the flipped front idle. It ends when the clip completes or,
 * while idle, after kAnimLength seconds.
 */
using UnityEngine;

public class Right2FrontState : AnimationState2D {
	public const float kAnimLength = 0.3f;
	public float mStartTime;
	private bool mvFinishedAnimation;
	
	public Right2FrontState(string name, tk2dAnimatedSprite animSprite, AnimationConditionCheck acc, CharacterAnimationManager cam) : base(name, animSprite, acc, cam) {
		mDirectionNumber = 6;
	}
	
	public void AnimationEndDelegate(tk2dAnimatedSprite sprit, int clipID) {
		mvFinishedAnimation = true;
	}
	
	public override int Update(CharacterAnimationManager.EventMode lastEvent) {
		int retval = base.Update(lastEvent);
		
		// A finished clip takes priority over any event.
		if(mvFinishedAnimation)
			return mCAM.kIdleFrontFlip;
		
		if(lastEvent == CharacterAnimationManager.EventMode.NONE
		   && mpACC.NotMoving()) {
			retval = mAnimationID; //keeps animation playing until done
			// For example, if the state was entered at t=5.0, an idle Update at t=5.3 reaches 0.3
			// s and moves to the flipped front idle.
			if(Time.time - mStartTime >= kAnimLength) {
				retval = mCAM.kIdleFrontFlip;
			}
		}
		
		return retval;
	}
	
	public override void OnEnter(int lastDirection, CharacterAnimationManager.EventMode lastEvent) {
		base.OnEnter(lastDirection, lastEvent);
		
		// The sprite is flipped after base.OnEnter and flipped back in OnExit, so the mirrored
		// view lasts only while this state is active.
		mSprite.FlipX();
		
		mStartTime = Time.time;
		mvFinishedAnimation = false;
		
		mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationEndDelegate);
	}
	
	public override int OnExit() {
		base.OnExit();
		
		mSprite.FlipX();
		
		return mDirectionNumber;
	}
}
