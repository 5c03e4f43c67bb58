/*
 * Slides the transform in a straight line toward mDestination, one step per frame inside a
 * coroutine, and fires the given callback once when it comes within range. Move starts the motion
 * and immediately returns an estimate of how long it will take.
 */
using System;
using System.Collections;
using UnityEngine;

public class MoveObject : MonoBehaviour
{
	public float mSpeed = 3f;

	public Vector3 mDestination = Vector3.zero;

	/// <summary>
	/// Compared with the squared distance, so the default 10 stops the motion about 3.16 units from
	/// the target.
	/// </summary>
	public float mMaxDistanceToTarget = 10f;

	private EndCallback mvCallback;

	public delegate void EndCallback();

	public float Move(EndCallback callback)
	{
		mvCallback = callback;
		// The destination takes the object's own depth, so the motion stays in its plane and the
		// duration ignores z.
		mDestination.z = transform.position.z;
		StartCoroutine("MoveCoroutine");
		// Estimated seconds: for example, a distance of 30 at the default speed of 3 gives 10.
		return Vector3.Distance(mDestination, transform.position) / mSpeed;
	}

	private IEnumerator MoveCoroutine()
	{
		Vector3 direction = mDestination - transform.position;
		direction.Normalize();
		while (Vector3.SqrMagnitude(transform.position - mDestination) > mMaxDistanceToTarget)
		{
			transform.position += direction * mSpeed * Time.deltaTime;
			yield return null;
		}
		if (mvCallback != null)
		{
			mvCallback();
			mvCallback = null;
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(transform.position, mDestination);
		Gizmos.DrawWireCube(mDestination, new Vector3(50f, 50f, 50f));
	}
}
