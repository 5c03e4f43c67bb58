/*
 * Drives the car off when KramerArranca is called. It swaps the sprite from mKramerA to mKramerB,
 * then a coroutine moves and rotates the car every frame until it passes mDestination. It then
 * hides the "coche_kramer_3" zone and calls the stored callback.
 */
using UnityEngine;
using System.Collections;

public class CocheKramer : MonoBehaviour 
{
	public tk2dSprite mKramerA = null;
	public tk2dSprite mKramerB = null;
	public Transform mCarTransform = null;
	public AudioSource mAudioSource = null;

	public Vector3 mDestination = Vector3.zero;
	public float mAccel = 100.0f;
	public float mAccel2 = 10.0f;
	public float mRotationModifier = 0.015f;
	private MultiplexedAnimation.Callback mvCallback;

	public void KramerArranca (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		StartCoroutine("KramerCarMovement");
	}

	IEnumerator KramerCarMovement()
	{
		mKramerB.renderer.enabled = true;
		mKramerA.renderer.enabled = false;
		Vector3 startPosition = mCarTransform.position;

		// Puts the destination on the car's z, so the direction vector and the pass test only use
		// x and y.
		mDestination.z = mCarTransform.position.z;
		Vector3 startDirection = mDestination - mCarTransform.position;
		startDirection.Normalize();
		Vector3 tmpDirection = startDirection;

		float startTime = Time.time;
		float elapsedTime = 0.0f;

		float speed = 0.0f;
		float rotationSpeed = 0.0f;
		Vector3 startRotation = mCarTransform.localRotation.eulerAngles;
		Vector3 tmpRotation = startRotation;
		// The dot product goes negative once the direction to the destination points against the
		// start direction, which means the car has gone past it.
		while(Vector3.Dot(startDirection, tmpDirection) >= 0.0f)
		{
			tmpRotation.z = startRotation.z + rotationSpeed * elapsedTime;
			mCarTransform.localRotation = Quaternion.Euler(tmpRotation);
			mCarTransform.position = startPosition + startDirection * speed * elapsedTime;
			yield return null;
			elapsedTime = Time.time - startTime;
			// With mAccel 100 and 1 s elapsed, speed = 100 + 50 = 150. Position is start + dir *
			// speed * t, which is 150 units. The z rotation is 0.015 * 150 * 1 = 2.25 degrees.
			speed = mAccel * elapsedTime + 0.5f * mAccel * elapsedTime * elapsedTime;
			rotationSpeed = mRotationModifier * speed;
			tmpDirection = mDestination - mCarTransform.position;
			tmpDirection.Normalize();
		}

		IZonesManager.SetZoneVisibility("coche_kramer_3", false);
		mvCallback();
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(mDestination, 50.0f);
	}
}
