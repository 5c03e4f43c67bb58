/*
 * Plays the bed sprite animation and a fade transition, then resumes the caller's callback stored
 * in mvCallback. StartBedAnimation shifts the character 1500 units in z, shows mCama, waits for
 * input lock 7 to clear, then plays the clip. On completion the screen fades out, the character is
 * shifted back and turned, zone "Sally_Cama_5" is enabled and shown, and the screen fades in
 * before the callback runs. RunRandalDresses enters that same fade-out path directly.
 */
using UnityEngine;
using System.Collections;

public class RandalBedroomAnimations_5 : MonoBehaviour 
{
	public tk2dAnimatedSprite mCama;
	private MultiplexedAnimation.Callback mvCallback;

	public void StartBedAnimation (MessageInfo.MessageParameters parameters) 
	{
		// Moves the character 1500 units in z while the bed sprite plays;
		// BedAnimationFadeOutEndCallback subtracts the same 1500.
		CharacterController2D.GetCharacter().transform.position += new Vector3(0, 0, 1500);
		
		mvCallback = parameters.mCallback;
		
		mCama.renderer.enabled = true;
		StartCoroutine("WaitForFade");
	}
	
	IEnumerator WaitForFade()
	{
		// Polls each frame until lock 7 is released, then takes lock 1 and waits 1.5 s before
		// playing.
		while(InputManager.IsLocked(7))
		{
			yield return null;
		}

		InputManager.Lock(1);
	
		yield return new WaitForSeconds(1.5f);
			
		mCama.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(BedAnimationEvent);
		mCama.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(BedAnimationComplete);
		mCama.Play();
	}
	
	public void BedAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("susto"))
		{
			SoundReference.Play("RandalSusto", null);
		}
	}
	
	public void BedAnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Fades out over 1.5 s; the restore step runs only once the fade has finished.
		SecondaryCamera.sInstance.FadeOut(1.5f, BedAnimationFadeOutEndCallback);
	}
	
	public void BedAnimationFadeOutEndCallback()
	{
		mCama.renderer.enabled = false;
		CharacterController2D.GetCharacter().transform.position -= new Vector3(0, 0, 1500);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, false);
		
		IZonesManager.SetZoneStatus("Sally_Cama_5", true);
		IZonesManager.SetZoneVisibility("Sally_Cama_5", true);
		
		// Fades in over 1 s and only then hands control back through mvCallback.
		SecondaryCamera.sInstance.FadeIn(1.0f, BedAnimationEndCallback);
	}
	
	public void BedAnimationEndCallback()
	{
		mvCallback();
	}
	
	public void RunRandalDresses(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		SecondaryCamera.sInstance.FadeOut(1.5f, BedAnimationFadeOutEndCallback);
	}
}
