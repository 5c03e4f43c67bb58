/*
 * Spins and grows this object, together with a secondary transform, once Run enables the
 * component. Start disables it so nothing moves before then.
 */
using UnityEngine;

public class RotateScaleSphere : MonoBehaviour {
	public Transform mSecondaryObject = null;
	public float mRotationSpeed = 1.0f;
	public Vector3 mRotationAxisInfluence = new Vector3(0,0,1);
	public float mScaleSpeed = 1.0f;
	
	private Vector3 mvCurrentRotationVector = Vector3.zero;
	
	void Start () {
		mvCurrentRotationVector = transform.localRotation.eulerAngles;
		this.enabled = false;
	}
	
	public void Run () {
		this.enabled = true;
	}
	
	void Update () {
		// Angles accumulate in the stored Euler vector; e.g. speed 90 with influence (0,0,1) adds
		// 90 degrees per second about z.
		float v = Time.deltaTime*mRotationSpeed;
		mvCurrentRotationVector.x += mRotationAxisInfluence.x*v;
		mvCurrentRotationVector.y += mRotationAxisInfluence.y*v;
		mvCurrentRotationVector.z += mRotationAxisInfluence.z*v;
		
		transform.localRotation = Quaternion.Euler(mvCurrentRotationVector);
		
		// Both transforms grow by mScaleSpeed per second on every axis, with no upper limit.
		Vector3 scale = Vector3.one*mScaleSpeed*Time.deltaTime;
		transform.localScale += scale;
		mSecondaryObject.localScale += scale;
	}
}
