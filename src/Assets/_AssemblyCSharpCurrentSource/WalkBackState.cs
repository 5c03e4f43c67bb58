/*
 * A back-facing walk state that hands over to standing back once there is no event and the
 * character stops moving. Otherwise it keeps the base's choice, and it reports direction 4 on
 * exit.
 */
using UnityEngine;

public class WalkBackState : AnimationState2D {
	public WalkBackState(string name, tk2dAnimatedSprite animSprite, AnimationConditionCheck acc, CharacterAnimationManager cam) : base(name, animSprite, acc, cam) {
		mDirectionNumber = 4;
	}
	
	public override int Update(CharacterAnimationManager.EventMode lastEvent) {
		int retval = base.Update(lastEvent);
		
		if(lastEvent == CharacterAnimationManager.EventMode.NONE
		   && mpACC.NotMoving()) {
			retval = mCAM.kStandingBack;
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
