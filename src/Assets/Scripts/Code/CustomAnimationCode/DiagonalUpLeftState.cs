/*
 * Up-left diagonal walk state. The base transitions apply, and when the character stops with no
 * pending event it returns the flipped back standing state. Direction number 3 is passed on at
 * exit.
 */
using UnityEngine;

public class DiagonalUpLeftState : AnimationState2D
{
	public DiagonalUpLeftState(string name,tk2dAnimatedSprite animSprite,AnimationConditionCheck acc,CharacterAnimationManager cam) : base(name,animSprite,acc,cam)
	{
		mDirectionNumber = 3;
	}

	public override int Update(CharacterAnimationManager.EventMode lastEvent)
	{
		int returningValue = base.Update(lastEvent);
		if (lastEvent == CharacterAnimationManager.EventMode.NONE)
		{
			if (mpACC.NotMoving())
				returningValue = mCAM.kStandingBackFlip;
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
