/*
 * Slides the object along x from its start position toward mEnd, stopping exactly at mEnd. Setup
 * sets the travel time, speed and direction, and Awake keeps Update off until Run turns it on,
 * either at once or after mStartDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class BackgroundMovement : MonoBehaviour
{
	public float mTime = 10.0f;
	public float mEnd = 100.0f;
	
	public float mStartDelay = 15.0f;

	private float mvSpeed = 10.0f;
	
	float mvBaseTime;
	
	bool mvLowerEnd;
	
	void Awake()
	{
		enabled = false;
	}

	public void Setup( float baseTime, float currentTime)
	{

		// Scales the duration by currentTime/baseTime, and each call scales it again: with mTime
		// 10, baseTime 10 and currentTime 5, mTime becomes 5, and a start at x 0 with mEnd 100
		// then gives a speed of 20 per second.
		mTime = mTime * ( currentTime / baseTime);
		
		mvSpeed = ( mEnd - transform.position.x) / mTime;
		
		mvLowerEnd = mEnd < transform.position.x;
	}
	
	public void Run()
	{
		
		if( mStartDelay == 0.0f)
		{
			enabled = true;
			return;
		} 
		
		StartCoroutine( "StartDelay");
	}
	
	IEnumerator StartDelay()
	{
		yield return new WaitForSeconds( mStartDelay);
		
		enabled = true;
	}
	
	
	void Update()
	{
		Vector3 position = transform.position;
		
		position.x = position.x + Time.deltaTime * mvSpeed;
		
		if( mvLowerEnd)
		{
			if( position.x < mEnd)
			{
				position.x = mEnd;
			}
		}
		else
		{
			if( position.x > mEnd)
			{
				position.x = mEnd;
			}
		}

		transform.position = position;
	}
	
	
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine( new Vector3( mEnd, -1000f, 0f), new Vector3( mEnd, 3000f, 0f));
	}
}
