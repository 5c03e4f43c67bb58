/*
 * Back-facing idle state that moves to the second back idle after more than ten seconds of
 * standing, timed from its latest OnEnter. Walking, or an event that leads to another state,
 * passes straight through from the base Update.
 */
using UnityEngine;

public class IdleBackState : AnimationState2D 
{	
	public const float kMaxFirstIdleTime = 10;
	
	private float	   mvStartTime;
	private int		   mvLastDirection = -1;
	
	public IdleBackState(string name,tk2dAnimatedSprite animSprite,AnimationConditionCheck acc,CharacterAnimationManager cam) : base(name,animSprite,acc,cam)
	{
		mDirectionNumber = 4;
	}

	public override int Update(CharacterAnimationManager.EventMode lastEvent)
	{
		int returningValue = base.Update (lastEvent);
		// TALK_LOOK_BACK_RIGHT maps to this state's own id, so it keeps this state and the timer
		// keeps running.
		if ( (lastEvent == CharacterAnimationManager.EventMode.NONE && mpACC.NotMoving()) || returningValue == mAnimationID)
		{
			if (Time.time - mvStartTime > kMaxFirstIdleTime)
				returningValue = mCAM.kSecondIdleBack;
			else
				returningValue = mAnimationID;
		}
	
		return returningValue;
	}
	
	public override void OnEnter(int lastDirection,CharacterAnimationManager.EventMode lastEvent)
	{
		mvStartTime = Time.time;
		base.OnEnter(lastDirection,lastEvent);
		mvLastDirection = lastDirection;
	}
	
	public override int OnExit()
	{
		base.OnExit();
		return mDirectionNumber;
	}
}
