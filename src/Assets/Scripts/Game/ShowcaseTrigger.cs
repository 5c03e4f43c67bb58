/*
 * Raises the showcase once both huellaHAL and ADNHAL are set, then opens access to HAL_2;
 * otherwise the callback runs at once. The coroutine moves mShowcase toward mDestination at mSpeed
 * units per second, then swaps zones, speaks a phrase and waits its length before invoking the
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class ShowcaseTrigger : MonoBehaviour {
	public Transform mShowcase;
	public Vector3 mDestination = new Vector3(1452, 780, 0);
	public float mSpeed = 100.0f; 
	
	public void RunGetUpShowcase(MessageInfo.MessageParameters parameters) {	
		if(GameData.IsSetVariable("huellaHAL") && 
		   GameData.IsSetVariable("ADNHAL")){
			StartCoroutine("GetUpShowcaseCoroutine", parameters);
		} else {
			parameters.mCallback();	
		}
	}
	
	IEnumerator GetUpShowcaseCoroutine(MessageInfo.MessageParameters parameters) {			
		AudioSource audioSource = null;
		
		// Direction is flattened to the XY plane, so the showcase keeps its starting z.
		Vector3 originalDirection = mDestination - mShowcase.position;
		originalDirection.z = 0.0f;
		originalDirection.Normalize();

		Vector3 tmpDirection = originalDirection;	
		Vector3 startPosition = mShowcase.position;
		float elapsedTime = 0.0f;
		float startTime = Time.time;
		
		SoundReference.Play("CRISTAL SUBE");
		
		// Stops once the direction to the target reverses, meaning the showcase has passed it; the
		// position is not snapped, so it can end up to one frame's movement beyond mDestination.
		// With 200 units to go at speed 100 this takes about 2 s.
		while(Vector3.Dot(originalDirection, tmpDirection) >= 0.0f) {
			elapsedTime = Time.time - startTime;
			
			mShowcase.position = startPosition + mSpeed * elapsedTime * originalDirection;
			
			tmpDirection = mDestination - mShowcase.position;
			tmpDirection.z = 0.0f;
			tmpDirection.Normalize();
			
			yield return null;
		}
		
		IZonesManager.GetIZonesManager().GetZone("vitrina_comics2").SetStatus(false);
		IZonesManager.GetIZonesManager().GetZone("vitrina_comics2").SetVisibility(false);
		IZonesManager.GetIZonesManager().GetZone("HAL_2").collider.enabled = true;
		IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").SetStatus(true);
		IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").SetVisibility(true);

		Vector2 phraseInfo = DialogAction.ShowPhrase(2263595L, true, true, ref audioSource, null, false, false, true, false, 0.1f, true);
		yield return new WaitForSeconds(phraseInfo.y);
		
		parameters.mCallback();
	}
	
	void OnDrawGizmosSelected() {
		Gizmos.DrawWireSphere(mDestination, 50.0f);
		if(mShowcase != null) {
			Gizmos.DrawLine(mShowcase.position, mDestination);
		}
	}
}
