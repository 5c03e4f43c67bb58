/*
 * Runs scripted courtyard events: each public entry point stores the caller's completion callback
 * from its message parameters, runs a walk, a dialogue phrase or a pickup, and invokes that
 * callback when it ends so the multiplexed sequence can continue. MurraySale shows the sprite,
 * switches off its zone and starts a coroutine that walks and shrinks it until it arrives.
 * ForegroundStartPhrase locks input and fades out, and ForegroundEndPhrase undoes the plane offset
 * and input lock. The walk and the phrase share mvCallback, while the pickup uses mvCallback2.
 */
using UnityEngine;
using System.Collections;

public class PatioAMux : MonoBehaviour {

	public tk2dAnimatedSprite mMurray; // Animación de Murray el mendigo
	public Vector3 mMurrayDestination = Vector3.zero; // Posición a la que va Murray
	public float mMurraySpeed = 200.0f; // Velocidad de Murray el mendigo cuando anda
	/// <summary>
	/// Scale change per second; negative values shrink Murray as he walks away.
	/// </summary>
	public float mScaleSpeed = -0.5f;
	public Transform mFadePlane;
	MultiplexedAnimation.Callback mvCallback; // Callback para multiplexar animaciones
	MultiplexedAnimation.Callback mvCallback2; // Callback para multiplexar animaciones
	
//===============================================================================================
	
	// Murray sale andando del patio
	public void MurraySale(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		mMurray.renderer.enabled = true;

		// Hides and turns off Murray's zone while he leaves.
		IZonesManager.SetZoneVisibility("MurrayPatioA", false);
		IZonesManager.SetZoneStatus("MurrayPatioA", false);

		mMurray.Play("MurrayAndaE");

		StartCoroutine("MoveMurray");
	}

	//===============================================================================================

	// Mueve a Murray través de la habitación    
	IEnumerator MoveMurray() {
		// The loop below runs while this movement's Update returns true, moving Murray toward
		// mMurrayDestination at mMurraySpeed.
		ObjectMovement om = new ObjectMovement(mMurray.transform,mMurrayDestination, mMurraySpeed, 0.0f, false);
		float startTime = Time.time;
		float tmpScale = 0.0f;

		float startScale = mMurray.transform.localScale.x;
		
		SoundReference.Play("Pasos");
		
		while (om.Update()) {
			// Example: startScale 1.0 and mScaleSpeed -0.5 give 0.6 after 0.8 s; at 1.2 s the
			// value is 0.4, below 0.5, so the last applied scale is kept.
			tmpScale = startScale + mScaleSpeed * (Time.time - startTime);
			if (tmpScale >= 0.5f) {
				mMurray.transform.localScale = new Vector3(tmpScale, tmpScale, 1.0f);
			}
			yield return null;
		}

		SoundReference.Stop("Pasos");

		// Hidden on arrival, before completion is signalled.
		mMurray.renderer.enabled = false;
		
		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}

	//===============================================================================================

	public void ForegroundStartPhrase(MessageInfo.MessageParameters parameters){
		
		mvCallback = parameters.mCallback;
		// Paired with the Pop in ForegroundEndPhrase.
		InputManager.Push(InputManager.LOCK_ACTION);
		SecondaryCamera.sInstance.FadeOut(0.0f);
		GameManager.sInstance.mNoAutoFadeIn = true;
		// Shifted 8.1 on z; ForegroundEndPhrase subtracts the same amount.
		mFadePlane.position += new Vector3(0,0,8.1f);
		// ForegroundEndPhrase is passed as the delegate for when this phrase ends.
		DialogAction.ShowForegroundPhrase(6437124L,new DialogAction.PhraseDelegate(ForegroundEndPhrase),false);
		float duration = DialogAction.GetPhraseLength(6437124L);
		StartCoroutine("FadeCoroutine", duration);
	}

	//===============================================================================================
	IEnumerator FadeCoroutine(float duration){
		// Fixed 7 s wait, then a fade-in lasting the phrase length minus 3 s; a 12 s phrase fades
		// in over 9 s.
		yield return new WaitForSeconds(7.0f);
		SecondaryCamera.sInstance.FadeIn(duration - 3);
	}
	//===============================================================================================
	
	public void ForegroundEndPhrase(){
		mFadePlane.position -= new Vector3(0,0,8.1f);
		InputManager.Pop();
		mvCallback.Invoke();
	}

	//===============================================================================================
	public void RandalRecibeMedallon(MessageInfo.MessageParameters parameters){

		mvCallback2 = parameters.mCallback;
		// Switched with false here and back with true in PickupMoment.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		// PickupMoment and PickupSound are handed to PickUp as its callbacks.
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP,PickupMoment,PickupSound);
	}
	//===============================================================================================
	public void PickupMoment(){
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
		mvCallback2.Invoke();
	}
	//===============================================================================================
	public void PickupSound(){
		IZonesManager.SetZoneVisibility("MedallonTioCaja_6", false);
		SoundReference.Play("Coger");
	}
}
