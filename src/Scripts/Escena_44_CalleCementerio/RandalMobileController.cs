/*
 * Prepares and drives a talking mobile-phone figure. Startup initialises its child
 * facial-expression, arms and eyebrow components and then deactivates the object. Run sets the
 * expression and sends the clip to the mouth, and starts a coroutine only when a clip is given.
 */
using UnityEngine;
using System.Collections;

public class RandalMobileController : MonoBehaviour {

	public Transform mHeadTransform;
	public Transform mArmTransform;
	public Transform mHeadPivot;
	public Transform mArmPivot;
	public float mMinRotation = 0f;
	public float mMaxRotation = 1f;

	public void Startup()
	{
		FacialExpression faceExp = GetComponentInChildren<FacialExpression>();
		faceExp.Startup();
		
		ArmsControl mobileArms = GetComponentInChildren<ArmsControl>();
		mobileArms.Startup();

		EyebrowControl eyebrows = GetComponentInChildren<EyebrowControl>();
		eyebrows.Startup();

		// The object is left inactive after setup, so it must be activated again before Run can
		// start a coroutine on it.
		gameObject.SetActive(false);

	}

	public void Run(AudioClip clip,FacialExpression.Expressions expression)
	{
		FacialExpression faceExp = GetComponentInChildren<FacialExpression>();
		faceExp.SetExpression(expression);
		faceExp.SendMouthAudio(clip);
		if(clip != null)
		{
			StartCoroutine("RunCoroutine",clip.length);
		}
	}

	IEnumerator RunCoroutine()
	{

		yield return null;
	}
}
