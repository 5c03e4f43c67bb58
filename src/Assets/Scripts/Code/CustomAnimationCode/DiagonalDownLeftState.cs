/*
 * Down-left diagonal walk state. It keeps the base transitions, but when no event is pending and
 * the character has stopped, it returns the front standing state. It passes direction number 1 to
 * the next state on exit.
 */
using UnityEngine;

public class DiagonalDownLeftState : AnimationState2D
{
	public DiagonalDownLeftState(string name,tk2dAnimatedSprite animSprite,AnimationConditionCheck acc,CharacterAnimationManager cam) : base(name,animSprite,acc,cam)
	{
		mDirectionNumber = 1;
	}

	public override int Update(CharacterAnimationManager.EventMode lastEvent)
	{
		int returningValue = base.Update(lastEvent);
		if (lastEvent == CharacterAnimationManager.EventMode.NONE)
		{
			if (mpACC.NotMoving())
				returningValue = mCAM.kStandingFront;
		} 
		return returningValue;
	}
	
	public override void OnEnter(int lastDirection,CharacterAnimationManager.EventMode lastEvent)
	{
		base.OnEnter(lastDirection,lastEvent);
	}
	
	public override int OnExit()
	{
		base.OnExit();
		return mDirectionNumber;
	}
}
