/*
 * Scales a transform evenly in x and y, from its current x scale toward a target, at a speed that
 * grows linearly with time. The caller calls Update each frame until it returns false.
 */
using UnityEngine;

public class ObjectScale {
	public float mStartSpeed;
	private float mvAcceleration;
	public float mDestination;
	public Transform mTransform;
	private float mvSpeed;
	private float mvStartTime;
	private float mvStartScale;
	private float mvDirection;

	public ObjectScale(Transform t, float destination, float speed, float acceleration)
	{
		mTransform = t;
		mvStartScale = t.localScale.x;
		mDestination = destination;
		mStartSpeed = mvSpeed = speed;
		mvAcceleration = acceleration;
		mvDirection 		= Mathf.Sign(destination - mvStartScale);
		mvStartTime 		= Time.time;
	}

	public bool Update()
	{
		if(mTransform.localScale.x == mDestination)
			return false;

		float deltaTime 	= Time.time - mvStartTime;
		mvSpeed 			= mStartSpeed+deltaTime*mvAcceleration;
		// From start 1 toward 2 with speed 1 and acceleration 0, the scale is 1.5 after 0.5
		// seconds.
		float scale 		= mvStartScale + deltaTime*mvSpeed*mvDirection;

		// Once the target is passed, the scale snaps to it and false is returned.
		bool scaling = (mDestination - scale)*mvDirection > 0;
		if(!scaling)
			scale = mDestination;

		mTransform.localScale = new Vector3(scale, scale, mTransform.localScale.z);
		return scaling;
	}
}
