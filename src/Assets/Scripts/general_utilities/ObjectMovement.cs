/*
 * Moves a transform along a straight line toward a destination with linearly growing speed; the
 * caller calls Update or UpdateWithZ each frame until it returns false. Each position is computed
 * from the start position and elapsed time, not by adding per-frame steps. The move ends by
 * snapping to the destination once the transform has passed it.
 */
using UnityEngine;

public class ObjectMovement {
	public float mStartSpeed;
	private float mvAcceleration;
	public Vector3 mDestination = Vector3.zero;
	public Vector3 mDirection;
	public Transform mTransform;
	private float mvSpeed;
	private float mvStartTime;
	private Vector3 mvStartDirection = Vector3.zero;
	private Vector3 mvStartPosition = Vector3.zero;

	public ObjectMovement(	Transform t, Vector3 destination, float speed, float acceleration,
							bool includeZAxis = false)
	{
		mTransform = t;
		mvStartPosition = t.position;
		mDestination = destination;
		mStartSpeed = mvSpeed = speed;
		mvAcceleration = acceleration;
		// Unless includeZAxis is set, z is dropped before normalizing, so the movement never
		// changes the transform's z. If start and destination are the same, the direction is zero
		// and Update returns false on its first call.
		mvStartDirection 	= destination - t.position;
		if(!includeZAxis)
			mvStartDirection.z = 0;
		mvStartDirection.Normalize();
		mDirection 			= mvStartDirection;
		mvStartTime 		= Time.time;
	}

	public bool Update()
	{
		// Unity's Vector3 == allows a tiny tolerance, so a transform that has already been snapped
		// stops here.
		if(mTransform.position == mDestination)
			return false;

		float deltaTime 	= Time.time - mvStartTime;
		mvSpeed 			= mStartSpeed+deltaTime*mvAcceleration;
		// The offset is t*(v0 + a*t), so acceleration counts fully rather than halved. Example: v0
		// 100, a 40, t 0.5 gives speed 120 and offset 60.
		mTransform.position = mvStartPosition + deltaTime*mvSpeed*mvStartDirection;

		mDirection 			= mDestination - mTransform.position;
		mDirection.z = 0;
		mDirection.Normalize();
		// A negative dot product means the destination now lies behind the start direction, so it
		// was overshot this frame.
		if(Vector3.Dot(mvStartDirection, mDirection) < 0)
		{
			mTransform.position = mDestination;
			return false;
		}
		return true;
	}
	
	public bool UpdateWithZ()
	{
		if(mTransform.position == mDestination)
			return false;

		float deltaTime 	= Time.time - mvStartTime;
		mvSpeed 			= mStartSpeed+deltaTime*mvAcceleration;
		mTransform.position = mvStartPosition + deltaTime*mvSpeed*mvStartDirection;
		// Same as Update, but z stays in the direction check, so a move built with includeZAxis
		// also detects overshoot along z.
		mDirection 			= mDestination - mTransform.position;
		mDirection.Normalize();
		if(Vector3.Dot(mvStartDirection, mDirection) < 0)
		{
			mTransform.position = mDestination;
			return false;
		}
		return true;
	}
}
