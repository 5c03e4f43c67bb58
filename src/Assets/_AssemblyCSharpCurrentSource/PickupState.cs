/*
 * Plays one of twelve pickup animations, chosen from the entering event by height (high, medium,
 * low), facing (front, back) and side (left, right), and holds a super lock on input while it
 * runs. Left and right share one clip per height and facing, and the left case plays it mirrored
 * with FlipX, which OnExit undoes. The frame-event delegate triggers the pickup sound and restores
 * footsteps. The completion delegate sets a flag that the next Update turns into a standing or
 * idle state.
 */
using UnityEngine;

public class PickupState : AnimationState2D {
	
	/// <summary>
	/// Set by the completion delegate and consumed by the next Update.
	/// </summary>
	private bool mvAnimationCompleted;
	/// <summary>
	/// The event that entered the state. Update, OnExit and GetLookDirection all map from it.
	/// </summary>
	private CharacterAnimationManager.EventMode mvCapturedEvent;
	
	/// <summary>
	/// Uses the parameterless base constructor and sets the shared fields directly, taking the
	/// state's ID from the LF_Pickup clip.
	/// </summary>
	public PickupState(string name, tk2dAnimatedSprite animSprite, AnimationConditionCheck acc, CharacterAnimationManager cam) : base() {
		
		mCAM = cam;
		mDirectionNumber = 1;
		
		//Use front low pickup clip
		mAnimationID = animSprite.GetClipIdByName("LF_Pickup");
		
		mSprite = animSprite;
		mpACC = acc;
	}

	public override int Update(CharacterAnimationManager.EventMode lastEvent) {
		// Until the clip completes, the state keeps asking for itself whatever the input is.
		int retval = mAnimationID;
		
		if(mvAnimationCompleted) {
			
			// Cleared here so the follow-up state is reported only once, on the first Update after
			// completion.
			mvAnimationCompleted = false;
			
			// At every height, back left goes to the flipped back stand, back right to the back
			// stand, front left to the front stand, and front right to the flipped front idle.
			switch(mvCapturedEvent) {
				case CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP: 	retval = mCAM.kStandingBackFlip; break;
				case CharacterAnimationManager.EventMode.HIGH_BACK_RIGHT_PICKUP: 	retval = mCAM.kStandingBack; break;
				case CharacterAnimationManager.EventMode.HIGH_FRONT_LEFT_PICKUP: 	retval = mCAM.kStandingFront; break;
				case CharacterAnimationManager.EventMode.HIGH_FRONT_RIGHT_PICKUP: 	retval = mCAM.kIdleFrontFlip; break;
				
				case CharacterAnimationManager.EventMode.LOW_BACK_LEFT_PICKUP: 		retval = mCAM.kStandingBackFlip; break;
				case CharacterAnimationManager.EventMode.LOW_BACK_RIGHT_PICKUP: 	retval = mCAM.kStandingBack; break;
				case CharacterAnimationManager.EventMode.LOW_FRONT_LEFT_PICKUP: 	retval = mCAM.kStandingFront; break;
				case CharacterAnimationManager.EventMode.LOW_FRONT_RIGHT_PICKUP: 	retval = mCAM.kIdleFrontFlip; break;
				
				case CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP: 		retval = mCAM.kStandingBackFlip; break;
				case CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP: 	retval = mCAM.kStandingBack; break;
				case CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP: 	retval = mCAM.kStandingFront; break;
				case CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP: 	retval = mCAM.kIdleFrontFlip; break;
				
				// Reached only when the state was entered by an event other than the twelve
				// pickups.
				default:															Debug.Log ("This shouldn't happen...");
																					retval = mCAM.kUpLeft; break;
			}
		}
		
		return retval;
		
	}
	
	public override void OnEnter(int lastDirection, CharacterAnimationManager.EventMode lastEvent) {
		// Paired with FreeSuperLock under the same key in OnExit.
		InputManager.SuperLock("PickupLock");
		
		mSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate);
		mvAnimationCompleted = false;
		
		// Any other event matches no case, so no clip starts and the sprite is not flipped.
		switch(lastEvent) {
			case CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP: 	mSprite.Play("HB_Pickup");
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.HIGH_BACK_RIGHT_PICKUP: 	mSprite.Play("HB_Pickup"); break;
			case CharacterAnimationManager.EventMode.HIGH_FRONT_LEFT_PICKUP: 	mSprite.Play("HF_Pickup");
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.HIGH_FRONT_RIGHT_PICKUP: 	mSprite.Play("HF_Pickup"); break;
			
			case CharacterAnimationManager.EventMode.LOW_BACK_LEFT_PICKUP: 		mSprite.Play("LB_Pickup");
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.LOW_BACK_RIGHT_PICKUP: 	mSprite.Play("LB_Pickup"); break;
			case CharacterAnimationManager.EventMode.LOW_FRONT_LEFT_PICKUP: 	mSprite.Play("LF_Pickup");
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.LOW_FRONT_RIGHT_PICKUP: 	mSprite.Play("LF_Pickup"); break;
			
			case CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP: 		mSprite.Play("MB_Pickup");
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP: 	mSprite.Play("MB_Pickup"); break;
			case CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP: 	mSprite.Play("MF_Pickup");
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP: 	mSprite.Play("MF_Pickup"); break;
		}
		
		mvCapturedEvent = lastEvent;
		mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate);
	}

	/// <summary>
	/// Returns 3 for back left, 5 for back right, 1 for front left and 7 for front right, or -1 for
	/// any other event. The left cases also flip the sprite back.
	/// </summary>
	public override int OnExit() {
		int retval = -1;
		InputManager.FreeSuperLock("PickupLock");
		base.OnExit();
		
		switch(mvCapturedEvent) {
			case CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP: 	retval = 3;
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.HIGH_BACK_RIGHT_PICKUP: 	retval = 5; break;
			case CharacterAnimationManager.EventMode.HIGH_FRONT_LEFT_PICKUP: 	retval = 1;
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.HIGH_FRONT_RIGHT_PICKUP: 	retval = 7; break;
			
			case CharacterAnimationManager.EventMode.LOW_BACK_LEFT_PICKUP: 	retval = 3;
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.LOW_BACK_RIGHT_PICKUP: 	retval = 5; break;
			case CharacterAnimationManager.EventMode.LOW_FRONT_LEFT_PICKUP: 	retval = 1;
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.LOW_FRONT_RIGHT_PICKUP: 	retval = 7; break;
			
			case CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP: 	retval = 3;
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP: 	retval = 5; break;
			case CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP: 	retval = 1;
																				mSprite.FlipX();
																				break;
			case CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP: 	retval = 7; break;
		}
		
		return retval;
	}
	
	/// <summary>
	/// Only the clip's first frame event is handled, because the delegate removes itself whatever
	/// that event was. The sound plays only when that event is Pickup and nothing is currently
	/// picked up.
	/// </summary>
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId) {
		if(frame.eventInfo == "Pickup" && !Pickable.GetCurrentPickedUp()) {
			CharacterController2D.GetCharacter().SoundPickupCallbackMethod();
		}
		
		mSprite.animationEventDelegate = null;
		
		// Footsteps are restored on that first event, whether or not it was the pickup frame.
		CharacterController2D.GetCharacter().GetComponent<FootstepListener>().Restore();
	}
	
	/// <summary>
	/// Unregisters itself so the flag is set once per entry, and then runs the character's
	/// PickupCallbackMethod.
	/// </summary>
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		mSprite.animationCompleteDelegate = null;
		mvAnimationCompleted = true;
		
		CharacterController2D.GetCharacter().PickupCallbackMethod();
	}
	
	/// <summary>
	/// Maps the captured event to facing and side, ignoring height. Any event outside the twelve
	/// pickups yields BACK_LEFT.
	/// </summary>
	public CharacterAnimationManager.LookDirection GetLookDirection() {
		
		CharacterAnimationManager.LookDirection retval = CharacterAnimationManager.LookDirection.BACK_LEFT;
		switch(mvCapturedEvent) {
			case CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP: retval = CharacterAnimationManager.LookDirection.BACK_LEFT; break;
			case CharacterAnimationManager.EventMode.HIGH_BACK_RIGHT_PICKUP: retval = CharacterAnimationManager.LookDirection.BACK_RIGHT; break;
			
			case CharacterAnimationManager.EventMode.HIGH_FRONT_LEFT_PICKUP: retval = CharacterAnimationManager.LookDirection.FRONT_LEFT; break;
			case CharacterAnimationManager.EventMode.HIGH_FRONT_RIGHT_PICKUP: retval = CharacterAnimationManager.LookDirection.FRONT_RIGHT; break;
			
			case CharacterAnimationManager.EventMode.LOW_BACK_LEFT_PICKUP: retval = CharacterAnimationManager.LookDirection.BACK_LEFT; break;
			case CharacterAnimationManager.EventMode.LOW_BACK_RIGHT_PICKUP: retval = CharacterAnimationManager.LookDirection.BACK_RIGHT; break;
			
			case CharacterAnimationManager.EventMode.LOW_FRONT_LEFT_PICKUP: retval = CharacterAnimationManager.LookDirection.FRONT_LEFT; break;
			case CharacterAnimationManager.EventMode.LOW_FRONT_RIGHT_PICKUP: retval = CharacterAnimationManager.LookDirection.FRONT_RIGHT; break;
			
			case CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP: retval = CharacterAnimationManager.LookDirection.BACK_LEFT; break;
			case CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP: retval = CharacterAnimationManager.LookDirection.BACK_RIGHT; break;
			
			case CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP: retval = CharacterAnimationManager.LookDirection.FRONT_LEFT; break;
			case CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP: retval = CharacterAnimationManager.LookDirection.FRONT_RIGHT; break;
		}
		return retval;
	}
}
