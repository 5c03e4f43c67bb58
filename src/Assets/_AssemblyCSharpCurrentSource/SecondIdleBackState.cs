/*
 * Plays the second back idle clip through once and then returns to standing back. While the clip
 * runs with no event and no movement, the state keeps asking for itself.
 */
using UnityEngine;

public class SecondIdleBackState : AnimationState2D {
	
	private bool mvFinishedAnimation;
	
	public SecondIdleBackState(string name, tk2dAnimatedSprite animSprite, AnimationConditionCheck acc, CharacterAnimationManager cam) : base(name, animSprite, acc, cam) {
		mDirectionNumber = 4;
	}
	
	public override int Update(CharacterAnimationManager.EventMode lastEvent) {
		int retval = base.Update(lastEvent);
		
		// When any event is present, the base's choice is returned unchanged, so input can cut the
		// clip short.
		if(lastEvent == CharacterAnimationManager.EventMode.NONE) {
			
			if(mvFinishedAnimation)
				retval = mCAM.kStandingBack;
			
			else if(mpACC.NotMoving())
				retval = mAnimationID;
		}
		
		return retval;
	}
	
	public override void OnEnter(int lastDirection, CharacterAnimationManager.EventMode lastEvent) {
		// The flag is reset on each entry so that a completion from an earlier visit does not end
		// this one at once.
		mvFinishedAnimation = false;
		
		mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteDelegate);
		
		base.OnEnter(lastDirection, lastEvent);
	}
	
	public void CompleteDelegate(tk2dAnimatedSprite sprite, int id) {
		mvFinishedAnimation = true;
	}
	
	public override int OnExit() {
		base.OnExit();
		
		return mDirectionNumber;
	}
}
