/*
 * A right walk state that, once idle with no event, goes to the right-to-front turn. It flips the
 * sprite on entry and back on exit, and reports direction 6.
 */
using UnityEngine;

public class WalkRightState : AnimationState2D {
	public WalkRightState(string name, tk2dAnimatedSprite animSprite, AnimationConditionCheck acc, CharacterAnimationManager cam) : base(name, animSprite, acc, cam) {
		mDirectionNumber = 6;
	}
	
	public override int Update(CharacterAnimationManager.EventMode lastEvent) {
		int retval = base.Update(lastEvent);
		
		if(lastEvent == CharacterAnimationManager.EventMode.NONE
		   && mpACC.NotMoving()) {
			retval = mCAM.kRight2Front;
		}
		
		return retval;
	}
	
	public override void OnEnter(int lastDirection, CharacterAnimationManager.EventMode lastEvent) {
		base.OnEnter(lastDirection, lastEvent);
		
		mSprite.FlipX();
	}
	
	public override int OnExit() {
		base.OnExit();
		
		mSprite.FlipX();
		
		return mDirectionNumber;
	}
}
