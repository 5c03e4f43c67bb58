/*
 * Animates a ladder dropping and bouncing to rest. Play starts Execute and NailFall together.
 * Execute makes the cat jump, then moves the ladder and hook down with growing speed to
 * mMinimumPoint. It plays mLadderAudioClip and launches HookFall, then bounces the ladder up and
 * lets it settle at mEndPoint. NailFall moves the nail toward positions chosen by its sprite's
 * animation events. SetExecuted puts everything straight into the final state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LadderFreeFall : MonoBehaviour
{
	public Transform mHook;
	public Transform mNail;
	public Vector3[] mNailFramePositions;
	public AudioClip mLadderAudioClip;
	public LadderCat mLadderCat;
	
	public float mAcceleration = -1050.0f;
	public float mReboundSpeed = 350.0f;
	public Vector3 mStartPoint = Vector3.zero;
	public Vector3 mEndPoint = Vector3.zero;
	public Vector3 mMinimumPoint = Vector3.zero;
	public Vector3 mHookDestination = Vector3.zero;
	
	private Transform mvTransform;
	private Vector3 mvDirection = Vector3.down;
	private float mvLadderVolume = 1.0f;
	
	private Vector3 mNailVelocity = Vector3.zero;
	private int mLastNailFrame = 0;
	
	void Awake()
	{
		// Only the magnitudes of the start-to-end direction are kept, so the sign of motion comes
		// from the speed: a negative mAcceleration moves toward lower x and y.
		mvDirection = (mEndPoint - mStartPoint).normalized;
		mvDirection.x = Mathf.Abs(mvDirection.x);
		mvDirection.y = Mathf.Abs(mvDirection.y);
		
		mvTransform = transform;
		mvLadderVolume = audio.volume;
	}
	
	public void SetExecuted()
	{
		mvTransform.position = new Vector3(mEndPoint.x, mEndPoint.y, mvTransform.position.z);
		
		Transform tmpTransform = mHook;
		// Hook and nail are parked far from every scene point rather than disabled.
		Vector3 tmpPosition = new Vector3(1000000.0f, 1000000.0f, 100000.0f);
		tmpTransform.position = tmpPosition;
		
		mNail.position = tmpPosition;
	}
	
	public void Play()
	{
		StartCoroutine("Execute");
		StartCoroutine("NailFall");
		mNail.GetComponent<tk2dAnimatedSprite>().animationEventDelegate = NailEventCallback;
		mNail.GetComponent<tk2dAnimatedSprite>().Play();
	}

	IEnumerator Execute()
	{
		float speed = 0.0f;
		float startTime = Time.time;
		Vector3 startPosition = mvTransform.position;
		Vector3 hookStartPosition = mHook.position;
		
		mLadderCat.Jump();
		
		while(mvTransform.position.y > mMinimumPoint.y)
		{
			float difference = Time.time - startTime;
			speed = mAcceleration * difference;
			
			// The offset is speed*t + 0.5*speed*t with speed = a*t, i.e. 1.5*a*t² along the
			// direction. With a = -1050 and t = 0.2 s, speed is -210 and the offset is -63 units.
			mvTransform.position = startPosition + (mvDirection * speed * difference) + (mvDirection * 0.5f * speed * difference);
			mHook.position = hookStartPosition + (mvDirection * speed * difference) + (mvDirection * 0.5f * speed * difference);	
			
			if(mvTransform.position.y < mMinimumPoint.y)
			{
				mvTransform.position = new Vector3(mMinimumPoint.x, mMinimumPoint.y, mvTransform.position.z);
			}
			
			yield return null;
		}
		
		audio.volume = mvLadderVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
		audio.PlayOneShot(mLadderAudioClip);
		
		// The hook keeps falling from the ladder's last speed while the ladder rebounds.
		StartCoroutine("HookFall", speed);
		
		speed = mReboundSpeed;
		startPosition = mvTransform.position;
		startTime = Time.time;
		// The rebound lasts until mReboundSpeed + a*t reaches zero, about 0.33 s with the defaults
		// 350 and -1050.
		while(speed > 0.0f)
		{
			float difference = Time.time - startTime;
			speed = mReboundSpeed + mAcceleration * difference;
			
			mvTransform.position = startPosition + (mvDirection * speed * difference) + (mvDirection * 0.5f * speed * difference);
			
			if(mvTransform.position.y < mEndPoint.y)
			{
				mvTransform.position = new Vector3(mEndPoint.x, mEndPoint.y, mvTransform.position.z);
			}
			yield return null;
		}
		
		// Falls again from the rebound height and clamps at mEndPoint, leaving the ladder at rest
		// there.
		startPosition = mvTransform.position;
		startTime = Time.time;
		while(mvTransform.position.y > mEndPoint.y)
		{
			float difference = Time.time - startTime;
			speed = mAcceleration * difference;
			
			mvTransform.position = startPosition + (mvDirection * speed * difference) + (mvDirection * 0.5f * speed * difference);
			
			if(mvTransform.position.y < mEndPoint.y)
			{
				mvTransform.position = new Vector3(mEndPoint.x, mEndPoint.y, mvTransform.position.z);
			}
			yield return null;
		}
	}
	
	IEnumerator HookFall(float speed)
	{
		Vector3 rotation = mHook.rotation.eulerAngles;
		Vector3 hookDirection = (mHookDestination - mHook.position).normalized;
		speed = Mathf.Abs(speed);
		while(mHookDestination.y < mHook.position.y)
		{
			// Speed grows by -mAcceleration per second and is added as a per-frame step, while the
			// z angle drops 200 degrees per second, until the hook is at or below
			// mHookDestination.y.
			speed += (Time.deltaTime * -mAcceleration);
			mHook.position = mHook.position + hookDirection * speed;
			rotation.z -= 200.0f * Time.deltaTime;
			mHook.rotation = Quaternion.Euler(rotation);
			yield return null;
		}
	}
	
	public void NailEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Each event advances to the next stored position (index 1 on the first event) and sets a
		// velocity of twelve times the remaining offset, enough to cover it in 1/12 s. Past the
		// array's end the velocity is left unchanged.
		mLastNailFrame++;
		if(mLastNailFrame < mNailFramePositions.Length)
		{
			mNailVelocity = (mNailFramePositions[mLastNailFrame] - mNail.position) * 12.0f;
		}
	}
	
	IEnumerator NailFall()
	{
		Vector3 tmpPosition = mNail.position;
		
		// Runs until the events have stepped through all of mNailFramePositions; before the first
		// event the velocity is zero, so the nail stays put.
		while(mLastNailFrame < mNailFramePositions.Length)
		{
			tmpPosition.x = mNail.position.x + mNailVelocity.x * Time.deltaTime;
			tmpPosition.y = mNail.position.y + mNailVelocity.y * Time.deltaTime;
			mNail.position = tmpPosition;
			
			yield return null;
		}
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(mStartPoint, 40.0f);
		Gizmos.DrawWireSphere(mEndPoint, 40.0f);
		Gizmos.DrawWireSphere(mMinimumPoint, 40.0f);
		
		Gizmos.DrawLine(mStartPoint, mEndPoint);
		Gizmos.DrawLine(mMinimumPoint, mEndPoint);
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(mHookDestination, 40.0f);
	}
}
