/*
 * Plays a character pickup animation chosen by a "height side hand" word triple, with the
 * character's fast puppet mode switched off meanwhile. An optional fourth word is either a delay
 * in seconds or a sound code that SoundCallback plays when the pickup reports. A timer drives
 * completion, not the animation: EndCallback turns fast puppet mode back on and then notifies the
 * caller.
 */
using UnityEngine;

public class MuxPickup : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	/// <summary>
	/// Sound code held until the pickup's sound callback; it is emptied once played, so it plays at
	/// most once.
	/// </summary>
	protected string mSoundCodeToPlay = string.Empty;
	
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		string[] pickupInformation = parameters.Split(new char[] { ' ' });
		mpCallback = callback;
		
		// Fewer than three words cannot name a pickup mode, so the end path runs at once, which
		// still turns the puppet switch back on.
		if(pickupInformation.Length < 3) {
			EndCallback();
			return;
		}
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().PickUp(GetPickupMode(pickupInformation),
				null, new Controller2D.PickupCallback(SoundCallback));
		// Default wait before completion when no numeric last word is given.
		float delay = 0.5f;
		
		// Only the last word is checked: "low front left 1.2" waits 1.2 seconds, while "low front
		// left clank" keeps the 0.5 second wait and plays clank.
		if(pickupInformation.Length > 3) {
			float d = 0.0f;
			if(float.TryParse(pickupInformation[pickupInformation.Length - 1], out d)) {
				delay = d;
			}
			else {
				mSoundCodeToPlay = pickupInformation[pickupInformation.Length - 1];
			}
		}
		
		GameData.AddDelayedCallback( 
			new GameData.DelayedCallback(EndCallback), delay);
	}
	
	public void SoundCallback()
	{
		if(mSoundCodeToPlay.Length > 0) {
			SoundReference.Play(mSoundCodeToPlay);
			mSoundCodeToPlay = string.Empty;
		}
	}
	
	public void EndCallback() 
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		
		if(mpCallback == null) {
			return;
		}
		mpCallback();
	}
	
	/// <summary>
	/// Matches height (high, medium, low), side (back, front) and hand (left, right)
	/// case-insensitively. Any unmatched word leaves the default HIGH_BACK_LEFT_PICKUP. Needs at
	/// least three entries.
	/// </summary>
	protected CharacterAnimationManager.EventMode GetPickupMode(string[] parameters)
	{
		CharacterAnimationManager.EventMode mode = CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP;
		
		if(parameters[0].ToLower() == "high") {
			if(parameters[1].ToLower() == "back") {
				if(parameters[2].ToLower() == "left") {
					mode = CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP;
				}
				else if(parameters[2].ToLower() == "right") {
					mode = CharacterAnimationManager.EventMode.HIGH_BACK_RIGHT_PICKUP;
				}
			}
			else if(parameters[1].ToLower() == "front") {
				if(parameters[2].ToLower() == "left") {
					mode = CharacterAnimationManager.EventMode.HIGH_FRONT_LEFT_PICKUP;
				}
				else if(parameters[2].ToLower() == "right") {
					mode = CharacterAnimationManager.EventMode.HIGH_FRONT_RIGHT_PICKUP;
				}
			}
		}
		else if(parameters[0].ToLower() == "medium") {
			if(parameters[1].ToLower() == "back") {
				if(parameters[2].ToLower() == "left") {
					mode = CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP;
				}
				else if(parameters[2].ToLower() == "right") {
					mode = CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP;
				}	
			}
			else if(parameters[1].ToLower() == "front") {
				if(parameters[2].ToLower() == "left") {
					mode = CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP;
				}
				else if(parameters[2].ToLower() == "right") {
					mode = CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP;
				}	
			}
		}
		else if(parameters[0].ToLower() == "low") {
			if(parameters[1].ToLower() == "back") {
				if(parameters[2].ToLower() == "left") {
					mode = CharacterAnimationManager.EventMode.LOW_BACK_LEFT_PICKUP;
				}
				else if(parameters[2].ToLower() == "right") {
					mode = CharacterAnimationManager.EventMode.LOW_BACK_RIGHT_PICKUP;
				}	
			}
			else if(parameters[1].ToLower() == "front") {
				if(parameters[2].ToLower() == "left") {
					mode = CharacterAnimationManager.EventMode.LOW_FRONT_LEFT_PICKUP;
				}
				else if(parameters[2].ToLower() == "right") {
					mode = CharacterAnimationManager.EventMode.LOW_FRONT_RIGHT_PICKUP;
				}	
			}
		}
		
		return mode;
	}
}
