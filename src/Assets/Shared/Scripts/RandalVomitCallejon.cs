using UnityEngine;
using System.Collections;

//
// This class is intended to control the 'vomiting' rotation movement exhibited
// in the Randal visit at the 'callejón 4' level.
//
// It supports two different behaviours:
// 1) Random rotations between the specified bounds. A speed is
// chosen randomly within the defined mMinSpeed and mMaxSpeed values.
// 2) Restore to 0 rotation angle, with defined restore speed and acceleration.
//

public class RandalVomitCallejon : MonoBehaviour
{
	public struct CoroutineParameters
	{
		public RestoreCallback	mCallback;
		public float 			mRestoreTime;
		public float			mAcceleration;
	}

	// Callback methods support
	public delegate void RestoreCallback();

	public float	mMaxRotation = 14.0f;
	public float	mMinRotation = 0.0f;

	public float	mMaxSpeed = 2.0f;
	public float	mMinSpeed = 1.0f;
	
	public float	mStopAccel	= 2.0f;
	
	public float	mRestoreTime = 1.0f;
	public float	mRestoreAccelTime = 0.5f;
	
	public float	mMinApproximation = 0.05f;

	private Transform	mTransform;
		
	// Use this for initialization
	void Start()
	{
		mTransform = transform;
		
		RandomMovement();
	}

	public void RandomMovement()
	{
		StopAllCoroutines();
		StartCoroutine("MoveCoroutine");
	}

	// The move coroutine is actually a infinite loop that handles the random movements,
	// thats why it must be stopped to switch away to the other behaviours.
	IEnumerator MoveCoroutine()
	{
		// First update
		yield return new WaitForSeconds(2.0f);
		
		// Determine the direction of movement
		bool		movingDown = true;
		Vector3		tmpEuler = mTransform.rotation.eulerAngles;
		float 		currentSpeed = Random.Range(mMinSpeed, mMaxSpeed);
		float 		targetRotation = Random.Range((mMaxRotation - mMinRotation) * 0.2f, mMaxRotation);
		float		tmpSpeed = 0.0f;
		
		if(targetRotation > tmpEuler.z)
		{
			movingDown = true;	
		}
		
		while(true)
		{
			if(movingDown)
			{
				// Check if target position has been reached
				if(tmpEuler.z > targetRotation)
				{
					// Slow down the rotation
					tmpSpeed = currentSpeed;
					currentSpeed -= mStopAccel * Time.deltaTime;	
					
					tmpEuler.z += (currentSpeed + tmpSpeed)*0.5f * Time.deltaTime;
					
					if(currentSpeed < 0.1f)
					{
						targetRotation = Random.Range(mMinRotation, ((mMaxRotation - mMinRotation) * 0.2f));														
						currentSpeed = Random.Range(mMinSpeed, mMaxSpeed);
						movingDown = false;	
					}
				}
				else
				{
					tmpEuler.z += currentSpeed * Time.deltaTime;
				}
			}
			else
			{
				// Check if target position has been reached
				if(tmpEuler.z < targetRotation)
				{
					// Slow down the rotation
					tmpSpeed = currentSpeed;
					currentSpeed -= mStopAccel * Time.deltaTime;	
				
					tmpEuler.z -= (currentSpeed + tmpSpeed)*0.5f * Time.deltaTime;
					
					if(currentSpeed < 0.1f)
					{
						targetRotation = Random.Range(((mMaxRotation - mMinRotation) * 0.2f), mMaxRotation);														
						currentSpeed = Random.Range(mMinSpeed, mMaxSpeed);
						movingDown = true;	
					}
				}
				else
				{
					tmpEuler.z -= currentSpeed * Time.deltaTime;
				}
			}
			
			mTransform.rotation = Quaternion.Euler(tmpEuler);
			
			yield return null;
		}
	}
		
	public void Restore(	RestoreCallback callback,
							float restoreTime = -1,
							float accel = -1 )
	{
		StopAllCoroutines();
		
		// Launch coroutine with the required parameters
		CoroutineParameters			coroutineParameters = new CoroutineParameters();
		
		coroutineParameters.mCallback = callback;
		coroutineParameters.mRestoreTime = restoreTime;
		coroutineParameters.mAcceleration = accel;
		
		StartCoroutine("RestoreCoroutine", coroutineParameters);
	}
	
	IEnumerator RestoreCoroutine(CoroutineParameters parameters)
	{
		// Take current time
		float		startTime = Time.time;
		Vector3		tmpEuler = mTransform.rotation.eulerAngles;
		float 		startPosition = tmpEuler.z;
		
		float		accelTime = (parameters.mAcceleration == -1) ? mRestoreAccelTime : parameters.mAcceleration;
		float		restoreTime = (parameters.mRestoreTime == -1) ? mRestoreTime : parameters.mRestoreTime;
				
		while(Mathf.Abs(tmpEuler.z) > mMinApproximation )
		{
			tmpEuler.z = Camera2D.Interpolate( accelTime,
											  restoreTime,
											  accelTime,
											  startPosition,
											  0.0f,
											  Time.time - startTime );
		
			mTransform.rotation = Quaternion.Euler(tmpEuler);
			
			yield return null;
		}

		tmpEuler.z = 0.0f;
		mTransform.rotation = Quaternion.Euler(tmpEuler);
		
		if(parameters.mCallback != null)
		{
			parameters.mCallback();
		}
	}
}
