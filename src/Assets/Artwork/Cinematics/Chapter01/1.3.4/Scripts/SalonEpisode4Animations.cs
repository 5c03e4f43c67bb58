/*
 * Handles cinematic steps in the salon. Matt's head raise and lower clips trade the interactive
 * and cinematic Matt zones. A magnet pickup runs in five stages: A, B, C and E play on
 * mRandalSprite through AnimationPrepare, and D plays on mRandalPerchaLargaSprite. Each stage
 * hides the door sprite, disables the player and shifts the player 1000 on z.
 * ImanCompleteAnimation undoes all of this and then calls the stored callback. Frame events on the
 * stage clips start the magnet's own clips and sounds.
 */
using UnityEngine;
using Keyframing;

public class SalonEpisode4Animations : MonoBehaviour {
	
	public tk2dAnimatedSprite mMattSprite;
	public tk2dSprite mDoorSprite;
	
	public tk2dAnimatedSprite mRandalSprite;
	public tk2dAnimatedSprite mRandalPerchaLargaSprite;
	public tk2dAnimatedSprite mMagnetSprite;
	
	MultiplexedAnimation.Callback mvCallback;
	
	public string mMattID = "Matt_Sofa4";
	public string mMattCinematicID = "Matt_Salon4";
	
	/// <summary>
	/// Disables and hides the player, then completes at once.
	/// </summary>
	public void RunDisableRandalAnimation(MessageInfo.MessageParameters parameters) {
		CharacterController2D.GetCharacter().SetStatus(false);
					CharacterController2D.GetCharacter().SetVisiblity(false);
		parameters.mCallback();
	}
	
	public void MattLevantaCabeza(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		mMattSprite.animationCompleteDelegate = SubirCompleteAnimation;
		mMattSprite.Play("MattBajonSubir");
	}
	
	public void SubirCompleteAnimation(tk2dAnimatedSprite sprite, int id) {
		IZonesManager.SetZoneVisibility(mMattID , true);
		IZonesManager.SetZoneStatus(mMattID, true);
		
		IZonesManager.SetZoneVisibility(mMattCinematicID, false);
		IZonesManager.SetZoneStatus(mMattCinematicID, false);
		mvCallback();
	}
	
	public void MattAgacha(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		
		// The zones are swapped before the clip so the cinematic Matt shows while lowering.
		IZonesManager.SetZoneVisibility(mMattID , false);
		IZonesManager.SetZoneStatus(mMattID, false);
		
		IZonesManager.SetZoneVisibility(mMattCinematicID, true);
		IZonesManager.SetZoneStatus(mMattCinematicID, true);
		
		mMattSprite.animationCompleteDelegate = BajarCompleteAnimation;
		mMattSprite.Play("MattBajonSubirInv");
	}
	
	public void BajarCompleteAnimation(tk2dAnimatedSprite sprite, int id) {
		// The callback fires as the gesture clip starts, without waiting for it to end.
		mMattSprite.Play("MattBajonGesto");
		mvCallback();
	}
	
	public void PlayImanA(MessageInfo.MessageParameters parameters) {
		AnimationPrepare(parameters);
		mRandalSprite.Play("CogerImanA");
	}
	
	public void PlayImanB(MessageInfo.MessageParameters parameters) {
		AnimationPrepare(parameters);
		mRandalSprite.Play("CogerImanB");
		// Only stages B and D attach ImanEvents; A, C and E leave the sprite's event delegate as
		// it is.
		mRandalSprite.animationEventDelegate = ImanEvents;
	}
	
	/// <summary>
	/// Handles only the first event of a stage clip. Whatever that event's name, the raising
	/// sprite's delegate is then switched to ImanSpriteEvents for later events. imanVibrar starts
	/// the magnet's vibration; imanCoger starts the second vibration and hooks the magnet's own
	/// completion and events.
	/// </summary>
	public void ImanEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo == "imanVibrar"){
			mMagnetSprite.Play ("CogerImanVibracion");
		}else if(frame.eventInfo == "imanCoger"){
			mMagnetSprite.Play ("CogerImanVibracion2");
			mMagnetSprite.animationCompleteDelegate = MagnetComplete;
			mMagnetSprite.animationEventDelegate = ImanSpriteEvents;
		}
		// Any sprite other than mRandalSprite is treated as the long-pole sprite.
		if(sprite==mRandalSprite){
			mRandalSprite.animationEventDelegate = ImanSpriteEvents;
		}else{
			mRandalPerchaLargaSprite.animationEventDelegate = ImanSpriteEvents;
		}
	}

	public void ImanSpriteEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo == "deslizarIman"){
			SoundReference.Play ("IMAN SE DESLIZA");
		}else if(frame.eventInfo == "golpearIman"){
			SoundReference.Play ("COGER IMAN");
			// Clearing both delegates means later events on those sprites do nothing. The magnet's
			// own delegate is left attached.
			mRandalSprite.animationEventDelegate = null;
			mRandalPerchaLargaSprite.animationEventDelegate = null;
		}
	}
	
	public void MagnetComplete(tk2dAnimatedSprite sprite, int id) {
		// Hides the magnet zone once its last clip ends.
		mMagnetSprite.animationCompleteDelegate = null;
		IZonesManager.SetZoneVisibility("iman_4", false);
		IZonesManager.SetZoneStatus("iman_4", false);
	}
	
	public void PlayImanC(MessageInfo.MessageParameters parameters) {
		AnimationPrepare(parameters);
		mRandalSprite.Play("CogerImanC");
	}
	
	public void PlayImanD(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		mRandalPerchaLargaSprite.animationCompleteDelegate = ImanCompleteAnimation;
		mRandalPerchaLargaSprite.renderer.enabled = true;
		mDoorSprite.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetStatus(false);
		// ImanCompleteAnimation subtracts the same 1000, so each stage must be matched by exactly
		// one completion or the offset builds up.
		CharacterController2D.GetCharacter().transform.position += new Vector3(0,0,1000);
		
		mRandalPerchaLargaSprite.Play("CogerImanD");
		mRandalPerchaLargaSprite.animationEventDelegate = ImanEvents;
	}
	
	public void PlayImanE(MessageInfo.MessageParameters parameters) {
		AnimationPrepare(parameters);
		mRandalSprite.Play("CogerImanE");
	}
	
	public void AnimationPrepare(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		mRandalSprite.animationCompleteDelegate = ImanCompleteAnimation;
		mRandalSprite.renderer.enabled = true;
		mDoorSprite.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().transform.position += new Vector3(0,0,1000);
	}
	
	public void ImanCompleteAnimation(tk2dAnimatedSprite sprite, int id) {
		mDoorSprite.renderer.enabled = true;
		mRandalSprite.renderer.enabled = false;
		// Both sprites are hidden because a stage may have run on either one.
		mRandalPerchaLargaSprite.renderer.enabled = false;
		CharacterController2D.GetCharacter().transform.position -= new Vector3(0,0,1000);
		CharacterController2D.GetCharacter().SetStatus(true);
		mvCallback();
	}
}
