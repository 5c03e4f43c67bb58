/*
 * Down-right diagonal walk state, shown as a horizontally flipped clip. OnEnter flips the sprite
 * after the clip starts and OnExit flips it back, so the flip lasts only as long as the state.
 * Stopping with no pending event returns the flipped front idle.
 */
using UnityEngine;

public class DiagonalDownRightState : AnimationState2D
{
	public DiagonalDownRightState(string name,tk2dAnimatedSprite animSprite,AnimationConditionCheck acc,CharacterAnimationManager cam) : base(name,animSprite,acc,cam)
	{
		mDirectionNumber = 7;
	}

	public override int Update(CharacterAnimationManager.EventMode lastEvent)
	{
		int returningValue = base.Update(lastEvent);
		if (lastEvent == CharacterAnimationManager.EventMode.NONE)
		{
			if (mpACC.NotMoving())
				returningValue = mCAM.kIdleFrontFlip;
		} 
		return returningValue;
	}
	
	public override void OnEnter(int lastDirection,CharacterAnimationManager.EventMode lastEvent)
	{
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
