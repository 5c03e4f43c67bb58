/*
 * Plays a close-up: the "Mel" zone is swapped for "Mel_PPNPC1", the first arm clip plays, and
 * phrase 115937 is shown. When the arm clip ends, the second clip follows after
 * mDelaySecondArmAnimation seconds. When the phrase ends, the zones swap back and the stored
 * callback runs.
 */
using UnityEngine;
using System.Collections;

public class MelRingCloseUp : AnimationClass {
	public tk2dAnimatedSprite mArm;
	public CharacterCinematicControl.Callback mpCallback;
	public float mDelaySecondArmAnimation = 3.0f;
	
	// Use this for initialization
	void Awake () {
		
	}
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		SoundReference.Play("MelAnillo");
		
		IZonesManager.SetZoneVisibility( "Mel", false );
		IZonesManager.SetZoneStatus( "Mel", false );
		IZonesManager.SetZoneVisibility( "Mel_PPNPC1", true );
		IZonesManager.SetZoneStatus( "Mel_PPNPC1", true );
		// Stored so PhraseEnd, run by the dialog system, can finish the cinematic.
		mpCallback = callback;
		mArm.Play("MelAnilloBrazo0");
		mArm.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(Animation0Completed);
		AudioSource audioSource = null;
		DialogAction.ShowPhrase(115937, true, true, ref audioSource, PhraseEnd, false, true, true, false, 0.1f, true);
	}
	
	public void Animation0Completed(tk2dAnimatedSprite sprite, int id)
	{
		// Cleared before the second clip so its completion does not restart the delay.
		mArm.animationCompleteDelegate = null;
		StartCoroutine("DelaySecondAnimation");
	}
	
	IEnumerator DelaySecondAnimation()
	{
		yield return new WaitForSeconds(mDelaySecondArmAnimation);
		mArm.Play("MelAnilloBrazo1");
	}
	
	public void PhraseEnd()
	{
		IZonesManager.SetZoneVisibility( "Mel_PPNPC1", false );
		IZonesManager.SetZoneStatus( "Mel_PPNPC1", false );
		IZonesManager.SetZoneVisibility( "Mel", true );
		IZonesManager.SetZoneStatus( "Mel", true );
		mpCallback();
	}
	
}
