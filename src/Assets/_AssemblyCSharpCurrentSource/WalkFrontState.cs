/*
 * A front-facing walk state that hands over to standing front once there is no event and the
 * character stops moving. Otherwise it keeps the base's choice, and it reports direction 0 on
 * exit.
 */
using UnityEngine;

public class WalkFrontState : AnimationState2D {
	public WalkFrontState(string name, tk2dAnimatedSprite animSprite, AnimationConditionCheck acc, CharacterAnimationManager cam) : base(name, animSprite, acc, cam) {
		mDirectionNumber = 0;
	}
	
	public override int Update(CharacterAnimationManager.EventMode lastEvent) {
		int retval = base.Update(lastEvent);
		
		if(lastEvent == CharacterAnimationManager.EventMode.NONE
		   && mpACC.NotMoving()) {
			retval = mCAM.kStandingFront;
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
