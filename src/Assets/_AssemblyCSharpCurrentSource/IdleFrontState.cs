/*
 * A front-facing idle state that stays on itself while the character rests and asks for the second
 * front idle state after ten seconds without leaving.
 */
using UnityEngine;

public class IdleFrontState : AnimationState2D {
	public const float kMaxFirstIdleTime = 10f;
	private float mvStartTime;
	
	public IdleFrontState(string name, tk2dAnimatedSprite animSprite, AnimationConditionCheck acc, CharacterAnimationManager cam) : base(name, animSprite, acc, cam) {
		mDirectionNumber = 0;
		mvStartTime = Time.time;
	}
	
	public override int Update(CharacterAnimationManager.EventMode lastEvent) {
		int retval = base.Update(lastEvent);
		
		// Here && binds before ||. The state holds when there is no event and no movement, or when
		// the base already chose this state. For example, if it was entered at t=3, then at t=13.5
		// the 10.5 s elapsed exceed kMaxFirstIdleTime.
		if(lastEvent == CharacterAnimationManager.EventMode.NONE && mpACC.NotMoving() || retval == mAnimationID) {
			if(Time.time - mvStartTime > kMaxFirstIdleTime)
				retval = mCAM.kSecondIdleFront;
			else
				retval = mAnimationID;
		}
		
		return retval;
	}
	
	public override void OnEnter(int lastDirection, CharacterAnimationManager.EventMode lastEvent) {
		mvStartTime = Time.time;
		
		base.OnEnter(lastDirection, lastEvent);
	}
	
	public override int OnExit() {
		base.OnExit();
		
		return mDirectionNumber;
	}
}
