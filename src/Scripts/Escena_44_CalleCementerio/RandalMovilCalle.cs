/*
 * Plays a phone-call cutscene. The player character is walked to mTargetPosition and replaced by a
 * phone animation. A stored event runs between the forward and reverse animations. Afterwards the
 * player, sound, input and the other character's lock are restored, and the caller's callback
 * runs. While mExecuting is set, a repeat request is answered at once through its own callback.
 */
using System.Collections;
using UnityEngine;

public class RandalMovilCalle : MonoBehaviour
{
	public tk2dAnimatedSprite mAnimation;
	public string mAnimationName = "RandalMovil";
	public Transform mArmPupped;
	public Vector2 mTargetPosition = new Vector2(1331.3f, -122f);
	public AudioSource mTelephoneAudioSource;
	public int mEventNr = 80117201;
	public VagabundoPssst mVagabundoPssst;
	private MultiplexedAnimation.Callback mvCallback;
	private bool mExecuting;


	/// <summary>
	/// Does nothing but acknowledge the message, so a sequence can call it as a no-op step.
	/// </summary>
	public void ClearActions(MessageInfo.MessageParameters parameters)
	{
		parameters.mCallback();
	}

	public void RunConversacionKramerTlf(MessageInfo.MessageParameters parameters)
	{
		if(mExecuting)
		{
			parameters.mCallback();
			return;
		}
		mExecuting = true;
		mvCallback = parameters.mCallback;
		StartCoroutine("FirstCoroutine");
	}

	IEnumerator FirstCoroutine()
	{
		// Stops the other character's periodic phrase for the whole call; ThirdCoroutine releases
		// it.
		mVagabundoPssst.SetLock(true);
		// Input is locked here and popped in ThirdCoroutine.
		InputManager.Push(InputManager.LOCK_ACTION);
		SoundReference.Play("telefono");
		CharacterController2D.GetCharacter().ForceDestination(mTargetPosition,false,false);
		Transform randal = CharacterController2D.GetCharacter().transform;
		Vector2 diff = mTargetPosition - new Vector2(randal.position.x,randal.position.y);
		// Polls each frame until the player is within 0.1 units of the target (squared distance
		// 0.01); an offset of 0.05 in x gives 0.0025 and exits.
		while(diff.sqrMagnitude > 0.01f)
		{
			yield return null;
			diff = mTargetPosition - new Vector2(randal.position.x,randal.position.y);
		}
		// CancelPath ends any movement still pending once the target is reached.
		CharacterController2D.GetCharacter().CancelPath();
		yield return new WaitForSeconds(0.2f);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetSwitchLock(true);

		IZonesManager.SetZoneVisibility("Randal_MobilePhoneCalle", true);
		IZonesManager.SetZoneStatus("Randal_MobilePhoneCalle", true);
		SetVisibility(true,false);
		mAnimation.Play(mAnimationName);
		mAnimation.animationCompleteDelegate = EndAnimationCallback;
		mAnimation.animationEventDelegate = AnimationEvents;
	}

	public void AnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if(frame.eventInfo == "stopTelephone") {
			SoundReference.Stop ("telefono");
		}
	}
	
	/// <summary>
	/// The animation is hidden and the puppet shown while the event's actions run, with the current
	/// sound paused and the call music playing.
	/// </summary>
	public void EndAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		SetVisibility(false,true);
		SoundSystem.GetInstance().Pause();
		SoundReference.Play("MusicaKramer");
		// FinishedEvent receives the cancelled flag but plays the reverse animation either way.
		Persistence.GetEvent(mEventNr).ExecuteActions(IEvent.EventMode.NORMAL,FinishedEvent);
	}

	public void FinishedEvent(bool cancelled)
	{
		SetVisibility(true,false);
		// The reverse clip is the forward name plus "Inv", e.g. "RandalMovilInv" with the default
		// name.
		mAnimation.Play(mAnimationName+"Inv");
		mAnimation.animationCompleteDelegate = EndInvAnimationCallback;
		CharacterController2D.GetCharacter().SetSwitchLock(false);
	}
	
	
	public void EndInvAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("ThirdCoroutine");
	}

	IEnumerator ThirdCoroutine()
	{
		// Short pause after the reverse clip, then the phone zone, animation and puppet are hidden
		// and the player, sound and input are restored.
		yield return new WaitForSeconds(0.1f);
		IZonesManager.SetZoneStatus("Randal_MobilePhoneCalle", false);
		IZonesManager.SetZoneVisibility("Randal_MobilePhoneCalle", false);
		SetVisibility(false,false);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		SoundReference.Stop("MusicaKramer");
		SoundSystem.GetInstance().Resume();
		InputManager.Pop();
		// A second input pop follows after 0.8 seconds, before the lock is lifted and the caller
		// is notified.
		yield return new WaitForSeconds(0.8f);
		InputManager.Pop();
		mVagabundoPssst.SetLock(false);
		mvCallback();

	}

	/// <summary>
	/// Sets the animation renderer and every renderer under mArmPupped separately; the cutscene
	/// uses (true,false), (false,true) and finally (false,false).
	/// </summary>
	public void SetVisibility(bool animationVisibility,bool puppet)
	{
		mAnimation.renderer.enabled = animationVisibility;
		Renderer[] rends = mArmPupped.GetComponentsInChildren<Renderer>();
		for(int i=(rends.Length-1);i>=0;i--)
		{
			rends[i].enabled = puppet;
		}
	}
}
