/*
 * Places the top and bottom eyelids along local y by a normalised amount. 0 is the height recorded
 * in Startup; 1 is the top lid's lower limit or the bottom lid's upper limit. Set methods jump at
 * once and tell a PupilControl found under the parent how far the pupil may travel. Move methods
 * animate in a coroutine. UpdateEyelash switches between the open and closing lash sprites as the
 * top lid closes. SetLock blocks the Set and Move methods, Cancel and Flip. Startup must run
 * before any of them.
 */
using UnityEngine;
using System.Collections;

public class EyelidControl : MonoBehaviour {

	public Transform mTopTransform;
	public Transform mBottomTransform;


	
	/// <summary>
	/// Offsets from the original heights until Startup turns them into absolute positions.
	/// </summary>
	public float mTopLowerPosition = -6;
	public float mBottomHigherPosition = 12;
	public float mSpeed = 90.0f;

	public float mTopStart;
	public float mBottomStart;
	
	float mvTopOriginalPosition;
	float mvBottomOriginalPosition;

	public tk2dSprite mEyeLashTop;
	public tk2dSprite mEyeLashClosing;
	public float mEyelashClosingValidValue = 0.3f;

	bool mvWasTopActive;

	public class CoroutineParameters
	{
		public float mTargetPosition;
		public float mSpeed = 1.0f;
	}

	public void Startup ()
	{
		mvTopOriginalPosition = mTopTransform.localPosition.y;
		mvBottomOriginalPosition = mBottomTransform.localPosition.y;
		
		// Running Startup again would add the original height a second time.
		mTopLowerPosition += mvTopOriginalPosition;
		mBottomHigherPosition += mvBottomOriginalPosition;

		if(mTopStart != 0)
		{
			Vector3 position = mTopTransform.localPosition;
			// Example: original 2 and offset -6 give a limit of -4; mTopStart 0.5 then gives 0.5 *
			// (-4 - 2) + 2 = -1.
			position.y = mTopStart * (mTopLowerPosition - mvTopOriginalPosition) + mvTopOriginalPosition;
			mTopTransform.localPosition = position;
			UpdateEyelash();
		}
		if(mBottomStart != 0)
		{
			Vector3 position = mBottomTransform.localPosition;
			position.y = mBottomStart * (mBottomHigherPosition - mvBottomOriginalPosition) + mvBottomOriginalPosition;
			mBottomTransform.localPosition = position;
		}
		if(transform.parent != null)
		{
			mPupilControl = transform.parent.GetComponentInChildren<PupilControl>();
		}
	}

	PupilControl mPupilControl;

	bool mvLock;

	public void SetLock (bool state)
	{
		mvLock = state;
	}
	 
	public void SetTopEyelid (float targetPosition)
	{
		if(mvLock) return;

		Vector3 position = mTopTransform.localPosition;
		position.y = targetPosition * (mTopLowerPosition - mvTopOriginalPosition) + mvTopOriginalPosition;
		mTopTransform.localPosition = position;

		//if we have a pupil, we need to notify it :)
		if(mPupilControl != null)
		{
			// The more the top lid closes, the lower the pupil's upper limit: amount 0.4 gives
			// 0.5, and 0.9 or more gives 0.
			mPupilControl.SetYMaxLimit(Mathf.Max(0.9f - targetPosition, 0.0f));
		}
	}

	public void SetBottomEyelid (float targetPosition)
	{
		if(mvLock) return;

		Vector3 position = mBottomTransform.localPosition;
		position.y = targetPosition * (mBottomHigherPosition - mvBottomOriginalPosition) + mvBottomOriginalPosition;
		mBottomTransform.localPosition = position;

		//if we have a pupil, we need to notify it :)
		if(mPupilControl != null)
		{
			// Mirrors the top lid: amount 0.4 gives a lower limit of -0.5, capped at 0.
			mPupilControl.SetYMinLimit(Mathf.Min(-(0.9f - targetPosition), 0.0f));
		}
	}
	
	public void MoveTopEyelid (float targetPosition, float speed = 0)
	{
		if(mvLock) return;

		// A speed of 0 means mSpeed. The normalised target is turned into an absolute height here,
		// before the coroutine starts.
		if(speed == 0) speed = mSpeed;
		CoroutineParameters parameters = new CoroutineParameters();
		parameters.mSpeed = speed;
		parameters.mTargetPosition = targetPosition * (mTopLowerPosition - mvTopOriginalPosition) + mvTopOriginalPosition;
		StartCoroutine("MoveTop", parameters);
	}
	
	public void MoveBottomEyelid (float targetPosition, float speed = 0)
	{
		if(mvLock) return;

		if(speed == 0) speed = mSpeed;
		CoroutineParameters parameters = new CoroutineParameters();
		parameters.mSpeed = speed;
		parameters.mTargetPosition = targetPosition * (mBottomHigherPosition - mvBottomOriginalPosition) + mvBottomOriginalPosition;
		StartCoroutine("MoveBottom", parameters);
	}
	
	IEnumerator MoveTop(CoroutineParameters parameters)
	{
		float targetPosition = parameters.mTargetPosition;
		// Steps by speed * deltaTime until within 0.001. If a step moves the lid away from the
		// target, it has overshot and is snapped onto the target. At speed 90 and 60 fps each step
		// is 1.5.
		float speed = targetPosition > mTopTransform.localPosition.y ? parameters.mSpeed : -parameters.mSpeed;
		float distance = Mathf.Abs(targetPosition - mTopTransform.localPosition.y);
		float prevDistance = distance;
		while(distance > 0.001f)
		{
			mTopTransform.localPosition += new Vector3(0, speed * Time.deltaTime, 0);
			distance = Mathf.Abs(targetPosition - mTopTransform.localPosition.y);
			UpdateEyelash();
			if(distance > prevDistance)
			{
				Vector3 position = mTopTransform.localPosition;
				position.y = targetPosition;
				mTopTransform.localPosition = position;
				yield break;
			}
			yield return null;
			prevDistance = distance;
		}

		// targetPosition here is the absolute height, not the normalised amount.
		if(targetPosition == 0)
		{
			UpdateEyelash();
		}
	}

	public void UpdateEyelash ()
	{
		// Acts only when exactly one of the two lash renderers is on; mEyeLashClosing must be set
		// whenever mEyeLashTop is.
		if(mEyeLashTop == null || (mEyeLashTop.renderer.enabled == mEyeLashClosing.renderer.enabled)) return;

		
		// Closure fraction of the top lid. With original 2, limit -4 and y -1 it is 0.5, which is
		// above 0.3, so the closing lash shows.
		float currentPercent = Mathf.Abs((mvTopOriginalPosition - mTopTransform.localPosition.y)/(mTopLowerPosition - mvTopOriginalPosition));
		bool status = currentPercent < mEyelashClosingValidValue;
		mEyeLashTop.renderer.enabled = status;
		mEyeLashClosing.renderer.enabled = !status;
	}
	
	IEnumerator MoveBottom(CoroutineParameters parameters)
	{
		float targetPosition = parameters.mTargetPosition;
		float speed = targetPosition > mBottomTransform.localPosition.y ? parameters.mSpeed : -parameters.mSpeed;
		float distance = Mathf.Abs(targetPosition - mBottomTransform.localPosition.y);
		float prevDistance = distance;
		while(distance > 0.001f)
		{
			mBottomTransform.localPosition += new Vector3(0, speed * Time.deltaTime, 0);
			distance = Mathf.Abs(targetPosition - mBottomTransform.localPosition.y);
			if(distance > prevDistance)
			{
				Vector3 position = mBottomTransform.localPosition;
				position.y = targetPosition;
				mBottomTransform.localPosition = position;
				yield break;
			}
			yield return null;
			prevDistance = distance;
		}
		
	}
	
	public void Cancel ()
	{
		if(mvLock) return;

		// Both lids go back to their original heights, then any start amounts are applied again as
		// in Startup.
		Vector3 position = mBottomTransform.localPosition;
		position.y = mvBottomOriginalPosition;
		mBottomTransform.localPosition = position;
		
		position = mTopTransform.localPosition;
		position.y = mvTopOriginalPosition;
		mTopTransform.localPosition = position;
		
		if(mTopStart != 0)
		{
			position = mTopTransform.localPosition;
			position.y = mTopStart * (mTopLowerPosition - mvTopOriginalPosition) + mvTopOriginalPosition;
			mTopTransform.localPosition = position;
			UpdateEyelash();
		}
		if(mBottomStart != 0)
		{
			position = mBottomTransform.localPosition;
			position.y = mBottomStart * (mBottomHigherPosition - mvBottomOriginalPosition) + mvBottomOriginalPosition;
			mBottomTransform.localPosition = position;
		}
	}
	
	public void Flip()
	{
		if(mvLock) return;

		Vector3 position = mTopTransform.localPosition;
		// Mirrors depth by negating local z on both lids.
		position.z *= -1;
		mTopTransform.transform.localPosition = position;
	
		position = mBottomTransform.localPosition;
		position.z *= -1;
		mBottomTransform.localPosition = position;
	}

	public void SetRenderStatus (bool status)
	{
		if(mTopTransform != null && mTopTransform.renderer != null)
		{
			mTopTransform.renderer.enabled = status;
		}

		if(mBottomTransform != null && mBottomTransform.renderer != null)
		{
			mBottomTransform.renderer.enabled = status;
		}

		// Hiding remembers whether the top lash was showing; showing again turns on the top lash
		// or the closing lash to match.
		if(!status)
		{
			if(mEyeLashTop != null && mEyeLashTop.renderer != null)
			{
				if(mEyeLashTop.renderer.enabled) mvWasTopActive = true;
				mEyeLashTop.renderer.enabled = false;
			}
			if(mEyeLashClosing != null && mEyeLashClosing.renderer != null)
			{
				mEyeLashClosing.renderer.enabled = false;
			}
		}
		else
		{
			if(mEyeLashTop != null && mEyeLashTop.renderer != null)
			{
				mEyeLashTop.renderer.enabled = mvWasTopActive;
			}
			if(mEyeLashClosing != null && mEyeLashClosing.renderer != null)
			{
				mEyeLashClosing.renderer.enabled = !mvWasTopActive;
			}
		}
	}
}
