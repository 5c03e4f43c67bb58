/*
 * Up-right diagonal walk state, shown flipped. The sprite is flipped after the clip starts and
 * flipped back on exit. Stopping with no pending event returns the back standing state, and
 * direction number 5 is passed on.
 */
using UnityEngine;

public class DiagonalUpRightState : AnimationState2D
{
	public DiagonalUpRightState(string name,tk2dAnimatedSprite animSprite,AnimationConditionCheck acc,CharacterAnimationManager cam) : base(name,animSprite,acc,cam)
	{
		mDirectionNumber = 5;
	}

	public override int Update(CharacterAnimationManager.EventMode lastEvent)
	{
		int returningValue = base.Update(lastEvent);
		if (lastEvent == CharacterAnimationManager.EventMode.NONE)
		{
			if (mpACC.NotMoving())
				returningValue = mCAM.kStandingBack;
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
