/*
 * Drives a phone-call cutscene for the player in message-triggered steps. SuenaMovil rings and
 * calls back after mRingSeconds. IniciarTelefono walks the player to a fixed point and swaps in
 * the phone clip. ColgarTelefono plays the reverse clip, restores the player, walks to a second
 * point and turns back-left. Each step keeps its own callback field, and SetVisibility switches
 * between the clip sprite and the renderers under mArmPupped.
 */
using UnityEngine;
using System.Collections;

public class MovilRecepcion3 : MonoBehaviour 
{
	public string mAnimationName = "RandalMovil";
	public tk2dAnimatedSprite mAnimation;
	public Transform mArmPupped;
	public string mRandalPhoneID = "Randal_MobilePhoneRecepcion3";
	public float mRingSeconds = 1;
	
	private MultiplexedAnimation.Callback mvCallback;
	private MultiplexedAnimation.Callback mvRingCallback;
	private MultiplexedAnimation.Callback mvEndCallback;
		
	public void SuenaMovil(MessageInfo.MessageParameters parameters)
	{
		SoundReference.Play ("Telefono");
		mvRingCallback = parameters.mCallback;
		StartCoroutine(LetItRing());
	}
			
	IEnumerator LetItRing()
	{
		// With the default mRingSeconds of 1, the callback fires one second after ringing starts;
		// the ring sound is stopped only by the 'stopTelephone' frame event.
		yield return new WaitForSeconds(mRingSeconds);
		mvRingCallback.Invoke();
	}	
	
	public void IniciarTelefono(MessageInfo.MessageParameters parameters)
	{		
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
				
		// ReachDestination ignores the cancelled flag, so the phone clip starts even if the walk
		// was cut short.
		CharacterController2D.GetCharacter().ForceDestination(new Vector3(-12.40866f, -266.0f, 0.0f), false, false, ReachDestination);		
	}
	
	public void ReachDestination (bool cancelled)
	{
		StartCoroutine(SwitchToMobile());
	}
	
	IEnumerator SwitchToMobile()
	{
		yield return new WaitForSeconds(0.1f);
		//Parar weon
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetSwitchLock(true);
		
		IZonesManager.SetZoneVisibility(mRandalPhoneID, true);
		IZonesManager.SetZoneStatus(mRandalPhoneID, true);
		
		// Clip sprite on and mArmPupped renderers off while the clip plays.
		SetVisibility(true, false);
		mAnimation.Play (mAnimationName);
		mAnimation.animationCompleteDelegate = EndAnimationCallback;
		mAnimation.animationEventDelegate = AnimationEvents;
	}
	
	public void AnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if (frame.eventInfo == "stopTelephone")
		{
			SoundReference.Stop("Telefono");
		}
	}
	
	public void EndAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		// mArmPupped stays visible after the clip until ColgarTelefono hides it again.
		SetVisibility(false, true);
		mvCallback();
	}
	
	public void ColgarTelefono(MessageInfo.MessageParameters parameters)
	{
		mvEndCallback = parameters.mCallback;
		
		SetVisibility(true, false);
		// Plays mAnimationName plus 'Inv', which is 'RandalMovilInv' with the default name;
		// AnimationEvents stays hooked from the first clip.
		mAnimation.Play (mAnimationName+"Inv");
		mAnimation.animationCompleteDelegate = EndInvAnimationCallback;
		// The switch lock is released as the reverse clip starts, before the player is restored.
		CharacterController2D.GetCharacter().SetSwitchLock(false);
	}
	
	public void EndInvAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine(ThirdCoroutine());
	}
	IEnumerator ThirdCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		IZonesManager.SetZoneStatus(mRandalPhoneID, false);
		IZonesManager.SetZoneVisibility(mRandalPhoneID, false);
		
		SetVisibility(false, false);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		// One frame passes between re-enabling the player and the second ForceDestination.
		yield return null;
		CharacterController2D.GetCharacter().ForceDestination(new Vector3(75.3f, -152.7f, 0.0f), false, false, ReachDestination2);		
	}
	public void ReachDestination2 (bool cancelled)
	{
		StartCoroutine(LookTo());
	}
	IEnumerator LookTo()
	{
				CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, false);
				yield return new WaitForSeconds(0.1f);
				
				CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		
		yield return null;
		mvEndCallback();
	}
	// tuerce sprite normal o el body del puppet
	public void SetVisibility (bool animationVisibility, bool puppet)
	{
		mAnimation.renderer.enabled = animationVisibility;
		// Every Renderer under mArmPupped, including any on mArmPupped itself, gets the puppet
		// flag.
		foreach(Renderer renderer in mArmPupped.GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = puppet;
		}
	}
}
