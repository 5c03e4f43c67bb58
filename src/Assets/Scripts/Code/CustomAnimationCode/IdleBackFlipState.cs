/*
 * Flipped back-facing idle state that switches to the second flipped back idle after ten seconds
 * of standing. Entering resets the timer and flips the sprite after the clip starts; exiting flips
 * it back.
 */
using UnityEngine;

public class IdleBackFlipState : AnimationState2D 
{	
	public const float kMaxFirstIdleTime = 10;
	
	private float mvStartTime;
	
	public IdleBackFlipState(string name,tk2dAnimatedSprite animSprite,AnimationConditionCheck acc,CharacterAnimationManager cam) : base(name,animSprite,acc,cam)
	{
		mDirectionNumber = 4;
	}

	public override int Update(CharacterAnimationManager.EventMode lastEvent)
	{
		int returningValue = base.Update (lastEvent);
		// The timer applies when the character stands with no event, or when the event maps back
		// to this state, such as TALK_LOOK_BACK_LEFT. For example, if the state is entered at 100
		// and the character is still standing at 110.5, the second idle is returned.
		if ( (lastEvent == CharacterAnimationManager.EventMode.NONE && mpACC.NotMoving()) || returningValue == mAnimationID)
		{
			if (Time.time - mvStartTime > kMaxFirstIdleTime)
				returningValue = mCAM.kSecondIdleBackFlip;
			else
				returningValue = mAnimationID;
		}
	
		return returningValue;
	}
	
	public override void OnEnter(int lastDirection,CharacterAnimationManager.EventMode lastEvent)
	{
		mvStartTime = Time.time;
		base.OnEnter(lastDirection,lastEvent);
		mSprite.FlipX();
	}
	
	public override int OnExit()
	{
		base.OnExit();
		mSprite.FlipX();
		return mDirectionNumber;
	}
}
