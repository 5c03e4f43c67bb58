/*
 * Turns this GameObject about z in one of two coroutine modes. Both write mvLastRotation into the
 * Euler z every frame. One mode is an endless sway between a minimum and maximum that slows near
 * each end and pauses for a random time. The other is a single turn to a target angle that then
 * invokes a callback. Each start calls StopAllCoroutines, so only one mode runs at a time.
 * mvLastValidRotation holds the angle captured when the sway started, and StopSway can restore it.
 */
using UnityEngine;
using System.Collections;

public class HeadController : MonoBehaviour 
{
	
	public delegate void	Callback();
	
	/// <summary>
	/// Minimum and maximum seconds of the random pause at each end of a sway.
	/// </summary>
	public Vector2			mEndCicleMinMaxWait		= new Vector2(1.0f, 4.0f);
	/// <summary>
	/// Within this many degrees of a sway limit, speed drops by mDeceleration per second but never
	/// below mMinSpeed.
	/// </summary>
	public float			mDecelerationStart		= 0.5f;
	public float			mDeceleration			= 0.3f;
	public float			mMinSpeed				= 0.2f;
	
	public struct RotationParameters
	{
		public float		rotation;
		public float		speed;
		public Callback		callback;
	}
	
	private float			mvLastValidRotation;
	private float			mvLastRotation;
	
	
	
	#region Public methods
	public void		Startup()
	{
	}
	
	public void 	StartSway(float min, float max, float speed, bool startAtMin = false)
	{
		// eulerAngles z lies in 0 to 360, so values over 180 become negative: 350 turns into -10
		// and can be compared with limits such as -5 and 5. mvLastValidRotation keeps the unsigned
		// value.
		mvLastRotation		= mvLastValidRotation = transform.rotation.eulerAngles.z;
		
		if(mvLastRotation > 180.0f)
		{
			mvLastRotation -= 360.0f;
		}

		StopAllCoroutines();
		// StartCoroutine by name passes one argument, so min, max, speed and the start flag (1 or
		// 0) are packed into a Vector4.
		StartCoroutine("Sway", new Vector4(min, max, speed, startAtMin ? 1.0f : 0.0f));
	}
	
	public void 	StopSway(bool restoreHead = true)
	{
		if(restoreHead)
		{
			Vector3 rotation	= transform.rotation.eulerAngles;
			mvLastRotation		= rotation.z	= mvLastValidRotation;
			transform.rotation	= Quaternion.Euler(rotation);
		}

		StopAllCoroutines();
	}
	
	private IEnumerator Sway(Vector4 parameters)
	{
		Vector3 rotation = transform.rotation.eulerAngles;
		
		// A flag of 1 snaps the head to the minimum before the first leg.
		if(parameters.w == 1.0f)
		{
			mvLastRotation		= rotation.z	= parameters.x;
			transform.rotation	= Quaternion.Euler(rotation);
		}
		
		while(true)
		{
			float speed			= parameters.z;
			float prevSpeed;
			
			while(mvLastRotation < parameters.y)
			{
				// Near the limit, each step uses the average of the old and new speed. With speed
				// 1, deceleration 0.3 and deltaTime 0.1, the new speed is 0.97 and the step is
				// 0.0985 degrees.
				if(Mathf.Abs(parameters.y - mvLastRotation) < mDecelerationStart)
				{
					prevSpeed	= speed;
					speed		-= mDeceleration * Time.deltaTime;
					
					if(speed < mMinSpeed)
					{
						speed	= mMinSpeed;
					}
					
					mvLastRotation += (prevSpeed + speed) * 0.5f * Time.deltaTime;
				}
				else
				{	
					mvLastRotation	+= speed * Time.deltaTime;
				}
				
				rotation		= transform.rotation.eulerAngles;
				rotation.z		= mvLastRotation;
				transform.rotation	= Quaternion.Euler(rotation);
				
				yield return null;
			}
			
			yield return new WaitForSeconds(Random.Range(mEndCicleMinMaxWait.x, mEndCicleMinMaxWait.y));
	
			// Speed is reset on each leg so that deceleration starts fresh.
			speed			= parameters.z;
			
			while(mvLastRotation > parameters.x)
			{
				if(Mathf.Abs(parameters.x - mvLastRotation) < mDecelerationStart)
				{
					prevSpeed	= speed;
					speed		-= mDeceleration * Time.deltaTime;
					
					if(speed < mMinSpeed)
					{
						speed	= mMinSpeed;
					}
					
					mvLastRotation -= (prevSpeed + speed) * 0.5f * Time.deltaTime;
				}
				else
				{	
					mvLastRotation	-= speed * Time.deltaTime;
				}
				
				rotation		= transform.rotation.eulerAngles;
				rotation.z		= mvLastRotation;
				transform.rotation	= Quaternion.Euler(rotation);
				
				yield return null;
			}
			
			yield return new WaitForSeconds(Random.Range(mEndCicleMinMaxWait.x, mEndCicleMinMaxWait.y));
		}
	}
	
	public void 	MatchRotation(float rotation, float speed, Callback callback)
	{
		RotationParameters parameters	= new RotationParameters();
		
		parameters.callback			= callback;
		parameters.rotation			= rotation;
		parameters.speed			= speed;
		
		StopAllCoroutines();
		StartCoroutine("RotationTimed", parameters);
	}
	
	private IEnumerator RotationTimed(RotationParameters parameters)
	{
		float	speed	= parameters.speed;
		Vector3 rotation;
		
		// The direction is chosen once. Speed must be positive for the loop to reach the target,
		// and the last step may overshoot it.
		if(parameters.rotation < mvLastRotation)
		{	
			while(mvLastRotation > parameters.rotation)
			{
				mvLastRotation	-= speed * Time.deltaTime;
				
				rotation		= transform.rotation.eulerAngles;
				rotation.z		= mvLastRotation;
				transform.rotation	= Quaternion.Euler(rotation);
				
				yield return null;
			}
		}
		else
		{
			while(mvLastRotation < parameters.rotation)
			{
				mvLastRotation	+= speed * Time.deltaTime;
				
				rotation		= transform.rotation.eulerAngles;
				rotation.z		= mvLastRotation;
				transform.rotation	= Quaternion.Euler(rotation);
				
				yield return null;
			}
		}
		
		// Snaps the transform exactly to the target, correcting any overshoot, before the callback
		// runs.
		rotation		= transform.rotation.eulerAngles;
		rotation.z		= parameters.rotation;
		transform.rotation	= Quaternion.Euler(rotation);
		
		if(parameters.callback != null)
		{
			parameters.callback();
		}
	}
	
	public void 	SetRenderStatus(bool visible, bool full = false)
	{
		renderer.enabled		 = visible;
		
		if(full)
		{
			// GetComponentsInChildren also returns this object's own renderer.
			Renderer [] renderers	 = GetComponentsInChildren<Renderer>();
			
			for(int i = 0; i < renderers.Length; ++i)
			{
				renderers[i].enabled = visible;
			}
		}
	}
	#endregion
}
