/*
 * Plays a phone-call cutscene once: it rings, hides the player, plays mAnimation, runs event
 * mEventNr, then plays the "Inv" form of the clip, restores the player and returns control.
 * mExecuting is set here and never cleared, so any later request only invokes its callback at
 * once.
 */
using UnityEngine;
using System.Collections;

public class RandalMovilCallejonBar_4 : MonoBehaviour
{
	public tk2dAnimatedSprite mAnimation;
	public Transform		  mArmPupped;
	public string			  mAnimationName = "RandalMovil";
	public int				  mEventNr = 701554;
	public AudioSource		  mTelephoneAudioSource;
	private MultiplexedAnimation.Callback mvCallback = null;
	private bool 			  mExecuting = false;
	
	public void RunConversacionSallyTlf(MessageInfo.MessageParameters parameters)
	{
		if(mExecuting == true)
		{
			parameters.mCallback();
			return;
		}
				
		mExecuting = true;
		mvCallback = parameters.mCallback;
		
		StartCoroutine("FirstCoroutine");
	}
	
	/// <summary>
	/// Input stays locked from here until ThirdCoroutine; the ring plays for 2 s before the player
	/// is swapped for the cutscene sprites.
	/// </summary>
	IEnumerator FirstCoroutine()
	{
		InputManager.Push(InputManager.LOCK_ACTION);
		
		SoundReference.Play("telefono");
		
		yield return new WaitForSeconds(2f);
		
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetSwitchLock(true);
		
		IZonesManager.SetZoneVisibility("Randal_MobilePhoneCallejonBar4", true);
		IZonesManager.SetZoneStatus("Randal_MobilePhoneCallejonBar4", true);
	
		SetVisibility(true, false);
		
		mAnimation.Play(mAnimationName);
		mAnimation.animationCompleteDelegate = EndAnimationCallback;
		mAnimation.animationEventDelegate = AnimationEvents;
	}

	public void AnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if(frame.eventInfo == "stopTelephone")
		{
			SoundReference.Stop("telefono");
		}
	}
	
	/// <summary>
	/// Between the two clips the arm puppet shows instead of mAnimation, and the sound system is
	/// paused and a music cue started while the event runs.
	/// </summary>
	public void EndAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		SetVisibility(false, true);
		
		SoundSystem.GetInstance().Pause();
	
		SoundReference.Play("MusicaChungaSally");
		
		Persistence.GetEvent(mEventNr).ExecuteActions(IEvent.EventMode.NORMAL, FinishedEvent);
	}

	public void FinishedEvent(bool cancelled)
	{
		SetVisibility(true, false);
		
		mAnimation.Play(mAnimationName + "Inv");
		mAnimation.animationCompleteDelegate = EndInvAnimationCallback;
		
		CharacterController2D.GetCharacter().SetSwitchLock(false);
	}
	
	public void EndInvAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("ThirdCoroutine");
	}

	/// <summary>
	/// Waits 0.1 s after the reverse clip, then hides the zone and both visuals and re-enables the
	/// player. It pops input twice, 0.8 s apart, before returning control.
	/// </summary>
	IEnumerator ThirdCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
	
		IZonesManager.SetZoneStatus("Randal_MobilePhoneCallejonBar4", false);
		IZonesManager.SetZoneVisibility("Randal_MobilePhoneCallejonBar4", false);
		
		SetVisibility(false, false);
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
	
		InputManager.Pop();
		
		yield return new WaitForSeconds(0.8f);
		
		InputManager.Pop();
		
		mvCallback();
	}

	/// <summary>
	/// Toggles mAnimation's renderer and every renderer under mArmPupped independently, so either,
	/// both or neither can show.
	/// </summary>
	public void SetVisibility(bool animationVisibility, bool puppet)
	{
 	    mAnimation.renderer.enabled = animationVisibility;
		
		Renderer[] matchingRenderers = mArmPupped.GetComponentsInChildren<Renderer>();
		
		for(int i=matchingRenderers.Length-1; i>=0; --i)
		{
			matchingRenderers[i].enabled = puppet;
		}
	}
}
