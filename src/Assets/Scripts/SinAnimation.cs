/*
 * Oscillates position, local scale or local Euler rotation as A*sin(w*t)+x0, where t is the time
 * since the coroutine started. Start records x0 from the first enabled axis and launches one
 * endless coroutine for the chosen mode. That coroutine writes the value into every axis enabled
 * in mAxis every mUpdateRate seconds.
 */
using UnityEngine;
using System.Collections;

public class SinAnimation : MonoBehaviour
{
	public Mode mMode = Mode.SCALE;
	public float w = 1.0f;
	public float A = 1.0f;
	/// <summary>
	/// With several axes enabled, all of them oscillate around this single value. For example, a
	/// scale of (2,1,1) with all axes on becomes (2+s, 2+s, 2+s), where s = A*sin(w*t).
	/// </summary>
	float x0 = 1.0f;
	public bool[] mAxis = { true, true, true };
	public float mUpdateRate = 0.04f;

	public enum Mode
	{
		SCALE,
		MOVE,
		ROTATE
	}

	void Start()
	{
		InitX0();

		switch ( mMode )
		{
			case Mode.MOVE:
				StartCoroutine( "MoveCoroutine" );
				break;
			case Mode.SCALE:
				StartCoroutine( "ScaleCoroutine" );
				break;
			case Mode.ROTATE:
				StartCoroutine( "RotateCoroutine" );
				break;
		}
	}

	void InitX0()
	{
		switch ( mMode )
		{
			case Mode.MOVE:
				if ( mAxis[ 0 ] )
					x0 = transform.position.x;
				else if ( mAxis[ 1 ] )
					x0 = transform.position.y;
				else
					x0 = transform.position.z;
				break;
			case Mode.SCALE:
				if ( mAxis[ 0 ] )
					x0 = transform.localScale.x;
				else if ( mAxis[ 1 ] )
					x0 = transform.localScale.y;
				else
					x0 = transform.localScale.z;
				break;
			case Mode.ROTATE:
				if ( mAxis[ 0 ] )
					x0 = transform.localRotation.eulerAngles.x;
				else if ( mAxis[ 1 ] )
					x0 = transform.localRotation.eulerAngles.y;
				else
					x0 = transform.localRotation.eulerAngles.z;
				break;
		}
	}

	IEnumerator MoveCoroutine()
	{
		float startTime = Time.time;
		Vector3 vector = transform.position;
		while ( true )
		{
			float tmpValue = A * Mathf.Sin( ( Time.time - startTime ) * w ) + x0;
			vector.x = mAxis[ 0 ] ? tmpValue : vector.x;
			vector.y = mAxis[ 1 ] ? tmpValue : vector.y;
			vector.z = mAxis[ 2 ] ? tmpValue : vector.z;
			transform.position = vector;
			// The default 0.04 gives 25 updates per second; since the sine uses real elapsed time,
			// a late update doesn't shift the phase.
			yield return new WaitForSeconds( mUpdateRate );
		}
	}

	IEnumerator ScaleCoroutine()
	{
		float startTime = Time.time;
		Vector3 vector = transform.localScale;
		while ( true )
		{
			float tmpValue = A * Mathf.Sin( ( Time.time - startTime ) * w ) + x0;
			vector.x = mAxis[ 0 ] ? tmpValue : vector.x;
			vector.y = mAxis[ 1 ] ? tmpValue : vector.y;
			vector.z = mAxis[ 2 ] ? tmpValue : vector.z;
			transform.localScale = vector;
			yield return new WaitForSeconds( mUpdateRate );
		}
	}

	IEnumerator RotateCoroutine()
	{
		float startTime = Time.time;
		Vector3 vector = transform.localRotation.eulerAngles;
		while ( true )
		{
			float tmpValue = A * Mathf.Sin( ( Time.time - startTime ) * w ) + x0;
			vector.x = mAxis[ 0 ] ? tmpValue : vector.x;
			vector.y = mAxis[ 1 ] ? tmpValue : vector.y;
			vector.z = mAxis[ 2 ] ? tmpValue : vector.z;
			transform.localRotation = Quaternion.Euler( vector );
			yield return new WaitForSeconds( mUpdateRate );
		}
	}
}
