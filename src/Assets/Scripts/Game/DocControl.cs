/*
 * Drives three scripted Doc animations on one tk2d sprite: appearing, taking out the plutonium and
 * handing it over. Each entry method stores the caller's callback, shows the sprite, hooks a
 * frame-event handler for sound cues and a completion handler, and plays a clip. The completion
 * handler hides the sprite, enables the static interactive zone that stands in for that pose, then
 * invokes and clears the stored callback. Only one callback is held, so a sequence started before
 * the previous one completes replaces the earlier callback.
 */
using UnityEngine;
using System;

public class DocControl : MonoBehaviour {
	public tk2dAnimatedSprite mDocSprite;
	
	/// <summary>
	/// Callback of the sequence in progress; set by each entry method and cleared after its
	/// completion handler invokes it.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback = null;
	
	public void DocAparece(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		
		mDocSprite.renderer.enabled = true;
		SoundReference.Play("ApareceDoc");
		mDocSprite.Play();
		mDocSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(DocRunningEvent);
		mDocSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(DocRunningComplete);	
	}
	
	public void DocRunningEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr){	
		if(frame.eventInfo.Equals("frenada")) {
			SoundReference.Play("FrenadaDoc");
		}
	}
	
	public void DocRunningComplete(tk2dAnimatedSprite sprite, int id){
		mDocSprite.renderer.enabled = false;
		IZonesManager.SetZoneVisibility("Doc Brown_3", true);
		IZonesManager.SetZoneStatus("Doc Brown_3", true);
		
		mvCallback();
		mvCallback = null;
	}
	
	public void SacarPlutonio(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		
		// The idle Doc Brown_3 zone is disabled and hidden while the animated sprite is shown, and
		// DocPlutonioComplete brings up Doc Brown_Plutonio3 in its place.
		IZonesManager.SetZoneVisibility("Doc Brown_3", false);
		IZonesManager.SetZoneStatus("Doc Brown_3", false);
		
		mDocSprite.renderer.enabled = true;
		
		mDocSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(DocPlutonioEvent);
		mDocSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(DocPlutonioComplete);	
		mDocSprite.Play("DocPlutonioSacar");
	}	
	
	public void DocPlutonioEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr){
		if(frame.eventInfo.Equals("sacaPlutonio")) {
			SoundReference.Play("SacarPlutonio");
		}
	}
		
	public void DocPlutonioComplete(tk2dAnimatedSprite sprite, int id) {
		mDocSprite.renderer.enabled = false;
		IZonesManager.SetZoneVisibility("Doc Brown_Plutonio3", true);
		IZonesManager.SetZoneStatus("Doc Brown_Plutonio3", true);
		
		mvCallback();
		mvCallback = null;
	}
	
	public void DocDarPlutonio(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		
		mDocSprite.renderer.enabled = true;
		IZonesManager.SetZoneVisibility("Doc Brown_Plutonio3", false);
		IZonesManager.SetZoneStatus("Doc Brown_Plutonio3", false);
		
		mDocSprite.Play("DocPlutonioDar");
		mDocSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(DarPlutonioComplete);	
		mDocSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(DocEvents);
	}
	
	public void DocEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		if(frame.eventInfo == "plutonioDar") {
			SoundReference.Play("Coger");
			
			// On the plutonioDar frame the player character takes the item: puppet mode is
			// switched off for the pick-up animation, and PickupCallback, passed to PickUp,
			// switches it back on.
			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, PickupCallback); 
		}
	}	
	
	public void PickupCallback() {
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
	}
	
	public void DarPlutonioComplete(tk2dAnimatedSprite sprite, int id) {
		mDocSprite.renderer.enabled = false;
		IZonesManager.SetZoneVisibility("Doc Brown_3", true);
		IZonesManager.SetZoneStatus("Doc Brown_3", true);
		
		// Besides restoring the Doc Brown_3 zone, this completion also changes forbidden area 7 to
		// true before the callback runs.
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(7, true);
		
		mvCallback();
		mvCallback = null;
	}
}
