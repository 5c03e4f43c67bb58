/*
 * Base class of the character animation state machine. Each state wraps one clip of a tk2d
 * animated sprite, identified by its clip id, and Update returns the id of the state that should
 * run next. When an event is pending, the next state is chosen by the event; otherwise it is
 * chosen by the movement sector from AnimationConditionCheck. Subclasses refine this, for example
 * by returning an idle state when the character stops. StartStates builds every state once, stores
 * each in a table keyed by clip id, and writes each id into the manager's k fields, which serve as
 * transition targets.
 */
using UnityEngine;
using System.Collections;

public class AnimationState2D
{
	public tk2dAnimatedSprite mSprite;
	/// <summary>
	/// Number this state hands to the next state through OnExit and OnEnter; it stays 0 unless a
	/// subclass sets it.
	/// </summary>
	public int				  mDirectionNumber;
	public CharacterAnimationManager mCAM;
	
	protected int   		  mpQueuedAnimation = -1;
	protected AnimationConditionCheck mpACC;
	
	/// <summary>
	/// Clip id of this state's animation and also its key in the manager's table. It stays -1
	/// unless the naming constructor resolves it.
	/// </summary>
	public int				  mAnimationID = -1;

	public AnimationState2D()
	{}

	public AnimationState2D(string name,tk2dAnimatedSprite animSprite,AnimationConditionCheck acc,CharacterAnimationManager cam)
	{
		mCAM = cam;
		mSprite = animSprite;
		// The clip name is resolved to an id once, here. That id is both the clip played on enter
		// and the key used to look up this state.
		mAnimationID = animSprite.GetClipIdByName(name);
		mpACC = acc;
	}

	/// <summary>
	/// The eight sector tests together cover every angle, so the no-event path always returns one
	/// of the eight walk or diagonal ids, even when the character is standing still. States that
	/// should stay idle override this.
	/// </summary>
	public virtual int Update(CharacterAnimationManager.EventMode lastEvent)
	{
	    //Assume there's no state change
		int returningState = mAnimationID;

		if (lastEvent != CharacterAnimationManager.EventMode.NONE)
			returningState = GetStateByEvent(lastEvent);
		else
		{
			// The sectors do not overlap, so the order of these tests does not change the result.
			if (mpACC.IsMovingBack())
				returningState = mCAM.kBackWalk;
			else if (mpACC.IsMovingFront())
				returningState = mCAM.kFrontWalk;
			else if (mpACC.IsMovingLeft())
				returningState = mCAM.kSideWalkL;
			else if (mpACC.IsMovingRight())
				returningState = mCAM.kSideWalkR;
			else if (mpACC.IsMovingDiagonalDL())
				returningState = mCAM.kDownLeft;
			else if (mpACC.IsMovingDiagonalDR())
				returningState = mCAM.kDownRight;
			else if (mpACC.IsMovingDiagonalUL())
				returningState = mCAM.kUpLeft;
			else if (mpACC.IsMovingDiagonalUR())
				returningState = mCAM.kUpRight;
		}		
		
		return returningState;
	}
	
	public string GetAnimationName()
	{
		// Looks up the clip name in the sprite's clip list by id.
		return mSprite.anim.clips[mAnimationID].name;
	}
	
	/// <summary>
	/// Every pickup event maps to the single pickup state. The four talk-look events map to the
	/// standing state that faces that way; for example, TALK_LOOK_BACK_LEFT gives
	/// kStandingBackFlip. NONE, or any value not listed, keeps the current id.
	/// </summary>
	protected  int GetStateByEvent(CharacterAnimationManager.EventMode lastEvent)
	{
	    //Assume there's no state change
		int returningState = mAnimationID;

		switch (lastEvent)
		{
			case CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP:
				returningState = mCAM.kPickup;
				break;		
			case CharacterAnimationManager.EventMode.HIGH_BACK_RIGHT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.HIGH_FRONT_LEFT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.HIGH_FRONT_RIGHT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.LOW_BACK_LEFT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.LOW_BACK_RIGHT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.LOW_FRONT_LEFT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.LOW_FRONT_RIGHT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP:
				returningState = mCAM.kPickup;
				break;	
			case CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP:
				returningState = mCAM.kPickup;
				break;			
			case CharacterAnimationManager.EventMode.TALK_LOOK_FRONT_LEFT:
				returningState = mCAM.kStandingFront;
				break;			
			case CharacterAnimationManager.EventMode.TALK_LOOK_FRONT_RIGHT:
				returningState = mCAM.kIdleFrontFlip;
				break;		
			case CharacterAnimationManager.EventMode.TALK_LOOK_BACK_LEFT:
				returningState = mCAM.kStandingBackFlip;
				break;	
			case CharacterAnimationManager.EventMode.TALK_LOOK_BACK_RIGHT:
				returningState = mCAM.kStandingBack;
				break;			
		}
		
		
		return returningState;
	}

	/// <summary>
	/// Starts this state's clip. Subclasses that flip the sprite do so after this call.
	/// </summary>
	public virtual void OnEnter(int lastDirection,CharacterAnimationManager.EventMode lastEvent)
	{
		mSprite.Play(mAnimationID);
	}

	/// <summary>
	/// Base states pass 0 to the next state; subclasses return their direction number.
	/// </summary>
	public virtual int OnExit()
	{
		return 0;
	}

	/// <summary>
	/// Replaces the caller's table with a new one, dropping any earlier states. Hashtable.Add
	/// throws on a repeated key, so every clip must resolve to a distinct id. The k fields are
	/// overwritten here before any Update runs.
	/// </summary>
	public static AnimationState2D StartStates(tk2dAnimatedSprite animSprite,ref Hashtable hash,AnimationConditionCheck acc,CharacterAnimationManager cam)
	{
		AnimationState2D CurrentState = null;
		
		hash = new Hashtable();

		// IdleFront is returned as the starting state. Its OnEnter is not called here, so this
		// method does not start its clip.
		AnimationState2D state = new IdleFrontState("IdleFront",animSprite,acc,cam);
		cam.kStandingFront = state.mAnimationID;
		CurrentState = state;
		hash.Add(state.mAnimationID,state);
		
		state = new IdleFrontStateFlip("IdleFrontFlip",animSprite,acc,cam);
		cam.kIdleFrontFlip = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new IdleBackState("IdleBack",animSprite,acc,cam);
		cam.kStandingBack = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new IdleBackFlipState("IdleBackFlip",animSprite,acc,cam);
		cam.kStandingBackFlip = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new WalkFrontState("WalkFront",animSprite,acc,cam);
		cam.kFrontWalk = state.mAnimationID;
		hash.Add(state.mAnimationID,state);

		state = new WalkBackState("WalkBack",animSprite,acc,cam);
		cam.kBackWalk = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new WalkLeftState("WalkLeft",animSprite,acc,cam);
		cam.kSideWalkL = state.mAnimationID;
		hash.Add(state.mAnimationID,state);

		state = new WalkRightState("WalkRight",animSprite,acc,cam);
		cam.kSideWalkR = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new DiagonalUpLeftState("DiagonalUpLeft",animSprite,acc,cam);
		cam.kUpLeft = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new DiagonalUpRightState("DiagonalUpRight",animSprite,acc,cam);
		cam.kUpRight = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new DiagonalDownLeftState("DiagonalDownLeft",animSprite,acc,cam);
		cam.kDownLeft = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new DiagonalDownRightState("DiagonalDownRight",animSprite,acc,cam);
		cam.kDownRight = state.mAnimationID;
		hash.Add(state.mAnimationID,state);

		state = new Right2FrontState("Right2Front",animSprite,acc,cam);
		cam.kRight2Front = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new Left2FrontState("Left2Front",animSprite,acc,cam);
		cam.kLeft2Front = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		// Unlike the others, this state is built with an empty name; cam.kPickup takes whatever id
		// the resulting state reports.
		state = new PickupState(string.Empty,animSprite,acc,cam);
		cam.kPickup = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new SecondIdleFrontState("SecondIdleFront",animSprite,acc,cam);
		cam.kSecondIdleFront = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new SecondIdleFrontStateFlip("SecondIdleFrontFlip",animSprite,acc,cam);
		cam.kSecondIdleFrontFlip= state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new SecondIdleBackState("SecondIdleBack",animSprite,acc,cam);
		cam.kSecondIdleBack = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		state = new SecondIdleBackStateFlip("SecondIdleBackFlip",animSprite,acc,cam);
		cam.kSecondIdleBackFlip = state.mAnimationID;
		hash.Add(state.mAnimationID,state);
		
		return CurrentState;
	}
}
