/*
 * Shows a spinning loading indicator. Awake stores the most recently awakened instance as
 * sInstance and hides the mesh. ShowLoadAnimation shows the mesh and turns it about z at
 * mAnimationSpeed degrees per second for mAnimationTime seconds. It then resets the rotation and
 * hides the mesh, optionally locking input for that time.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{
	public static Loading sInstance = null;

	public float mAnimationTime 	= 1f;
	public float mAnimationSpeed 	=  1f;

	MeshRenderer meshRenderer;
	
	void Awake()
	{
		sInstance 			= this;
		meshRenderer 		= this.GetComponent<MeshRenderer>();
		meshRenderer.enabled = false;
	}
	
	public static void ShowLoadAnimation(bool lockInput)
	{
		if(sInstance == null) 
			return;
		
		// Does nothing if no instance has awakened; each call starts another coroutine, so
		// overlapping calls spin together.
		sInstance.StartCoroutine("ShowAnimation", lockInput);
	}
	
	IEnumerator ShowAnimation( bool lockInput )
	{
		if(lockInput) InputManager.Lock(2);		// prevent touches to advance (before being removed) it's removed after the loading screen is shown

		float startTime 			= Time.time;
		Vector3 eulerAngles 		= transform.localRotation.eulerAngles;
		meshRenderer.enabled 		= true;
		while((Time.time - startTime) < mAnimationTime)
		{
			eulerAngles.z += mAnimationSpeed * Time.deltaTime;
			transform.localRotation 	= Quaternion.Euler(eulerAngles);
			yield return null;
		}
		
		transform.localRotation 	= Quaternion.identity;
		meshRenderer.enabled 		= false;

		// Released only when this call took the lock.
		if(lockInput) InputManager.FreeLock();
	}
}
