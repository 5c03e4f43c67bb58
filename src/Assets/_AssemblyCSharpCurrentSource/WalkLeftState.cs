/*
 * A left walk state that, once there is no event and no movement, goes to the left-to-front turn
 * rather than straight to standing. It reports direction 2 on exit.
 */
using UnityEngine;

public class WalkLeftState : AnimationState2D {
	public WalkLeftState(string name, tk2dAnimatedSprite animSprite, AnimationConditionCheck acc, CharacterAnimationManager cam) : base(name, animSprite, acc, cam) {
		mDirectionNumber = 2;
	}
	
	public override int Update(CharacterAnimationManager.EventMode lastEvent) {
		int retval = base.Update(lastEvent);
		
		if(lastEvent == CharacterAnimationManager.EventMode.NONE
		   && mpACC.NotMoving()) {
			retval = mCAM.kLeft2Front;
		}
		
		return retval;
	}
	
	public override void OnEnter(int lastDirection, CharacterAnimationManager.EventMode lastEvent) {
		base.OnEnter(lastDirection, lastEvent);
	}
	
	public override int OnExit() {
		base.OnExit();
		
		return mDirectionNumber;
	}
}
