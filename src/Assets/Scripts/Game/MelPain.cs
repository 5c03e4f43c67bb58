/*
 * Switches Mel between three interactive zones and two tk2d sprites for the pain scenes.
 * RunMelSeriousPain plays a named clip with table-hit sounds in place of the puppet zone and
 * restores the puppet zone when the clip completes, invoking the callback only then; the other
 * three entry methods swap zones, start or stop the pain sprite and invoke their callback
 * immediately.
 */
using UnityEngine;
using System;

public class MelPain : MonoBehaviour {
	public tk2dAnimatedSprite mMelSeriousPainAnimatedSprite;
	public tk2dAnimatedSprite mMelPainAnimatedSprite;
	public InteractiveZone mMelPainNPC;
	public InteractiveZone mMelPuppetPainNPC;
	public InteractiveZone mMelSeriousPain;
	public string mMelSeriousPainAnimationName = string.Empty;
	
	/// <summary>
	/// Held only for the serious-pain clip, whose completion handler invokes it.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback;
	
	//--------------------------------------
	public void RunMelSeriousPain(MessageInfo.MessageParameters parameters)	{
		mvCallback = parameters.mCallback;
		
		mMelPuppetPainNPC.SetVisibility(false);
		mMelPuppetPainNPC.SetStatus(false);
		mMelSeriousPain.SetVisibility(true);
		mMelSeriousPain.SetStatus(true);
		
		mMelSeriousPainAnimatedSprite.renderer.enabled = true;
		mMelSeriousPainAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(MelSeriousPainAnimationEventCallback);
		mMelSeriousPainAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(MelSeriousPainAnimationEndCallback);
		mMelSeriousPainAnimatedSprite.Play(mMelSeriousPainAnimationName);
		
	}

	public void MelSeriousPainAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
		// Both table-hit frame events play the same sound.
		if(frame.eventInfo.Equals("golpeMesa1")) {
			SoundReference.Play("golpeMesa");
		} else if(frame.eventInfo.Equals("golpeMesa2")) {
			SoundReference.Play("golpeMesa");
		}
	}	
	
	public void MelSeriousPainAnimationEndCallback(tk2dAnimatedSprite sprite, int id) {
		// Delegates are cleared first so later plays of this sprite do not re-run these handlers.
		mMelSeriousPainAnimatedSprite.animationCompleteDelegate = null;
		mMelSeriousPainAnimatedSprite.animationEventDelegate = null;
		
		mMelSeriousPainAnimatedSprite.renderer.enabled = false;
		
		mMelPuppetPainNPC.SetVisibility(true);
		mMelPuppetPainNPC.SetStatus(true);
		mMelSeriousPain.SetVisibility(false);
		mMelSeriousPain.SetStatus(false);
		
		mvCallback();
	}	
	
	//--------------------------------------
	public void RunMelChangesToPainPuppet(MessageInfo.MessageParameters parameters)	{
		// The pain sprite is stopped and hidden only if it is visible, then its zone gives way to
		// the puppet zone.
		if(mMelPainAnimatedSprite.renderer.enabled == true) {
			mMelPainAnimatedSprite.Stop();
			mMelPainAnimatedSprite.renderer.enabled = false;
		}
		
		mMelPainNPC.SetStatus(false);
		mMelPainNPC.SetVisibility(false);
		
		mMelPuppetPainNPC.SetStatus(true);
		mMelPuppetPainNPC.SetVisibility(true);
		parameters.mCallback();		
	}	

	//--------------------------------------
	public void RunMelChangesToPain(MessageInfo.MessageParameters parameters)	{
		mMelPuppetPainNPC.SetStatus(false);
		mMelPuppetPainNPC.SetVisibility(false);
		
		mMelPainNPC.SetStatus(true);
		mMelPainNPC.SetVisibility(true);
		
		// The pain sprite is played with no clip name, unlike the serious-pain sprite.
		mMelPainAnimatedSprite.renderer.enabled = true;
		mMelPainAnimatedSprite.Play();
		
		parameters.mCallback();		
	}
	
	//--------------------------------------
	public void RunDisableMelPain(MessageInfo.MessageParameters parameters)	{
		// Same stop-and-hide as RunMelChangesToPainPuppet, but the puppet zone is left as it was.
		if(mMelPainAnimatedSprite.renderer.enabled == true) {
			mMelPainAnimatedSprite.Stop();
            mMelPainAnimatedSprite.renderer.enabled = false;
		}
		
		mMelPainNPC.SetStatus(false);
		mMelPainNPC.SetVisibility(false);
		parameters.mCallback();		
	}
}
