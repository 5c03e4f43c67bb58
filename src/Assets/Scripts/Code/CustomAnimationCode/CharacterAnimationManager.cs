/*
 * Owns one character's animation state machine. The constructor builds all states, and each frame
 * UpdateAnimation asks the current state for the next id and swaps states through OnExit and
 * OnEnter. SendEvent queues a one-frame event, such as a pickup or a talk pose. PlayAnimation
 * suspends the state machine to play a clip directly. The machine resumes when tk2d reports the
 * clip complete or when FinishAnimation is called, and an optional callback then runs once. The
 * numbers assigned to the k fields are defaults that StartStates overwrites.
 */
using UnityEngine;
using System.Collections;

public class CharacterAnimationManager
{
	public enum EventMode
	{
		NONE,
		LOW_FRONT_LEFT_PICKUP,
		LOW_FRONT_RIGHT_PICKUP,
		LOW_BACK_LEFT_PICKUP,
		LOW_BACK_RIGHT_PICKUP,
		HIGH_FRONT_LEFT_PICKUP,
		HIGH_FRONT_RIGHT_PICKUP,
		HIGH_BACK_LEFT_PICKUP,
		HIGH_BACK_RIGHT_PICKUP,
		TALK_LOOK_FRONT_LEFT,
		TALK_LOOK_FRONT_RIGHT,
		TALK_LOOK_BACK_LEFT,
		TALK_LOOK_BACK_RIGHT,
		MED_BACK_RIGHT_PICKUP,
		MED_FRONT_RIGHT_PICKUP,	
		MED_BACK_LEFT_PICKUP,
		MED_FRONT_LEFT_PICKUP
		
	}
	
	public enum LookDirection
	{
		BACK_LEFT,
		BACK_RIGHT,
		FRONT_LEFT,
		FRONT_RIGHT,
	}
	
	public delegate void AnimationCompleteCallback();
	
	/// <summary>
	/// While this is false, UpdateAnimation does nothing. PlayAnimation clears it and
	/// ReEnableCallback sets it again.
	/// </summary>
	public bool mEnabled = true;
	
	public tk2dAnimatedSprite mAnimatedSprite;
	public Controller2D mController;
	
	public AnimationState2D   mCurrentState;
	
	public int mCurrentStateId = -1;
	
	/// <summary>
	/// States keyed by clip id, filled by StartStates.
	/// </summary>
	public Hashtable mHash;
	
	public int kFrontWalk = 1;
	public int kBackWalk;
	
	public int kSideWalkR = 2;
	public int kSideWalkL = 2;
	
	public int kStandingFront = 3;
	public int kSecondIdleFront;
	public int kSecondIdleBack;
	public int kSecondIdleFrontFlip;
	public int kSecondIdleBackFlip;
	
	public int kStandingBack = 4;
	public int kStandingBackFlip = 4;
	
	public int kDownLeft = 6;
	public int kDownRight = 6;
	public int kUpLeft = 6;
	public int kUpRight = 6;
	
	public int kRight2Front = 7;
	public int kIdleFrontFlip = 8;
	public int kLeft2Front = 7;
	public int kPickup = 7;
	
	protected int   				     mpLastDirection;
	protected EventMode				     mpLastEvent;
	/// <summary>
	/// Set when PlayAnimation flipped the sprite, so that the completion handler flips it back
	/// once.
	/// </summary>
	protected bool					     mpFlipPending;
	
	private AnimationCompleteCallback    mvAnimCompleteCallback;

	public CharacterAnimationManager(tk2dAnimatedSprite sprite,Controller2D controller)
	{
		mAnimatedSprite = sprite;
		// The controller must be assigned before the condition checker is built, because the
		// checker's constructor reads it.
		mController  = controller;

		AnimationConditionCheck acc = new AnimationConditionCheck(this);
		mCurrentState =  AnimationState2D.StartStates(mAnimatedSprite,ref mHash,acc,this);
		mCurrentStateId = mCurrentState.mAnimationID;
	}
	
	public void SendEvent(EventMode mode)
	{
		// Only the latest event before the next UpdateAnimation is kept; an earlier one is
		// overwritten.
		mpLastEvent = mode;
	}
	
	public void UpdateAnimation()
	{
		if (!mEnabled)
			return;

		//Control the animation state
		int state = mCurrentState.Update(mpLastEvent);
		// On a change, the old state's OnExit result is passed to the new state's OnEnter. The
		// returned id must be a key in mHash, or the lookup gives null.
		if (state != mCurrentStateId)
		{
			int direction = mCurrentState.OnExit();
			mCurrentState = (AnimationState2D)mHash[state];
			mCurrentState.OnEnter(direction,mpLastEvent);
			mCurrentStateId = mCurrentState.mAnimationID;
		}
		
		// The event is cleared after every update, whether or not the state changed, so each event
		// is seen by one update only.
		mpLastEvent = EventMode.NONE;
	}
	
	public void PlayAnimation(tk2dSpriteAnimationClip animation, AnimationCompleteCallback callback = null)
	{
		// This overload starts the clip at time 0 and leaves the flip flag as it is.
		mEnabled = false;
		mAnimatedSprite.Play(animation, 0f);
		mAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(ReEnableCallback);
		mvAnimCompleteCallback = callback;
	}
	
	public void PlayAnimation(string clipName, AnimationCompleteCallback callback = null, bool flip = false)
	{	
		mpFlipPending = flip;
		
		mEnabled = false;
		
		// The flip is applied before the clip starts and is undone in ReEnableCallback.
		if(flip)
			mAnimatedSprite.FlipX();
		mAnimatedSprite.Play(clipName);
		mAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(ReEnableCallback);	
		mvAnimCompleteCallback = callback;
	}
	
	public void FinishAnimation()
	{
		// Runs the completion handling at once with the current clip id, as if the clip had ended.
		ReEnableCallback(mAnimatedSprite, mAnimatedSprite.clipId);
	}
	
	public void ReEnableCallback(tk2dAnimatedSprite sprite, int id)
	{
		//Flip the sprite back in case of a flip
		if (mpFlipPending)
		{
			mpFlipPending = false;
			mAnimatedSprite.FlipX();
		}
		mEnabled = true;
	
		//If there is a callback call it, once
		if (mvAnimCompleteCallback != null)
		{
			// The callback is cleared before it is invoked, so a callback that calls PlayAnimation
			// again can register a new callback without having it wiped.
			AnimationCompleteCallback callback = mvAnimCompleteCallback;
			mvAnimCompleteCallback = null;
			callback();
		}
	}

	/// <summary>
	/// Maps the exact type of the current state to a facing. Unlisted states such as WalkFrontState
	/// or the second back idles give FRONT_RIGHT; the pickup state reports its own facing.
	/// </summary>
	public LookDirection GetLookingDirection()
	{
		if (mCurrentState.GetType() == typeof(IdleBackState) ||
			mCurrentState.GetType() == typeof(DiagonalUpRightState) ||
			mCurrentState.GetType() == typeof(WalkBackState))
			return LookDirection.BACK_RIGHT;
		
		if (mCurrentState.GetType() == typeof(IdleBackFlipState) ||
			mCurrentState.GetType() == typeof(DiagonalUpLeftState))
			return LookDirection.BACK_LEFT;
		
		if (mCurrentState.GetType() == typeof(IdleFrontState) ||
			mCurrentState.GetType() == typeof(DiagonalDownLeftState) ||
			mCurrentState.GetType() == typeof(WalkLeftState))
			return LookDirection.FRONT_LEFT;		
			
		if (mCurrentState.GetType() == typeof(IdleFrontStateFlip) ||
			mCurrentState.GetType() == typeof(DiagonalDownRightState) ||
			mCurrentState.GetType() == typeof(WalkRightState))
			return LookDirection.FRONT_RIGHT;
		
		if (mCurrentState.GetType() == typeof(SecondIdleFrontState))
			return LookDirection.FRONT_LEFT;
		
		if (mCurrentState.GetType() == typeof(SecondIdleFrontStateFlip))
			return LookDirection.FRONT_RIGHT;

		if (mCurrentState.GetType() == typeof(PickupState))
			return ((PickupState)mCurrentState).GetLookDirection();
		
		return LookDirection.FRONT_RIGHT;
	}
	
	public void SetTalkMode(LookDirection postTalkState)
	{
		// Uses the current state's direction number directly rather than the value returned by
		// OnExit.
		int controlValue = mCurrentState.mDirectionNumber;
		//Inmediately terminate any event
		mCurrentState.OnExit();

		switch (postTalkState)
		{
			case LookDirection.BACK_LEFT:
				mCurrentState = (AnimationState2D) mHash[kStandingBackFlip];
				break;
			case LookDirection.BACK_RIGHT:
				mCurrentState = (AnimationState2D) mHash[kStandingBack];
				break;
			case LookDirection.FRONT_LEFT:
				mCurrentState = (AnimationState2D) mHash[kStandingFront];
				break;
			case LookDirection.FRONT_RIGHT:
				mCurrentState = (AnimationState2D) mHash[kIdleFrontFlip];
				break;
		}
	
		// Any queued event is dropped. Right after OnEnter starts the standing clip, the clip is
		// stopped and the renderer is hidden; nothing in this class enables the renderer again.
		mpLastEvent = EventMode.NONE;
		mCurrentState.OnEnter(controlValue,EventMode.NONE);
		
		mAnimatedSprite.Stop();
		mAnimatedSprite.renderer.enabled = false;
	}
	
	
	/// <summary>
	/// Scans the table for the key whose state plays a clip with the same name. With no match it
	/// returns 0, which cannot be told apart from a state whose id is 0.
	/// </summary>
	public int GetStateEquivalent(AnimationState2D state)
	{
		foreach (DictionaryEntry e in mHash)
		{
			if (((AnimationState2D)e.Value).GetAnimationName() == state.GetAnimationName())
				return (int)e.Key;
		}

		return 0;
	}
	
	public AnimationState2D GetCurrentState()
	{
		return mCurrentState;
	}
	
	public void SetStartState(int state)
	{
		// Forces a transition the same way UpdateAnimation does, passing any queued event to
		// OnEnter without clearing it.
		int direction = mCurrentState.OnExit();
		mCurrentState = (AnimationState2D)mHash[state];
		mCurrentState.OnEnter(direction,mpLastEvent);
		mCurrentStateId = mCurrentState.mAnimationID;
	
	} 
}
