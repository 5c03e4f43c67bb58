/*
 * Eyebrow variant that moves its transform up and down instead of playing sprite clips. "Up"
 * raises it mDistance above the recorded start height at mSpeed units per second, and "Down"
 * returns it to that height. "UpIndependent"/"DownIndependent" move only mIndependentEyebrow when
 * one is set. mIsUp holds the state and gates which request is accepted. SetExpression maps an
 * expression to one of these names through mMoodConfigs.
 */
using UnityEngine;
using System.Collections;

public class EyebrowLiftControl : EyebrowControl {
	
	public bool mIsUp;
	
	public float mDistance = 1.0f;
	public float mSpeed = 1.0f;
	public float mMinDistance = 0.01f;

	public MoodConfig[] mMoodConfigs;

	public Transform mIndependentEyebrow;
	
	tk2dAnimatedSprite.AnimationCompleteDelegate mvCompleteDelegate;
	
	float mvStartPoint;
	float mvSecondaryStartPoint;

	bool mvCoroutineRunning;

	bool mvModifiedIsSingle;
	
	/// <summary>
	/// Records the start heights again after the base setup, on top of the recording done in Awake.
	/// </summary>
	public override void Startup ()
	{
		base.Startup();
		StartPointSetup();
	}

	void Awake ()
	{
		StartPointSetup();
	}

	protected void StartPointSetup ()
	{
		mvStartPoint = transform.localPosition.y;
		if(mIndependentEyebrow != null)
		{
			mvSecondaryStartPoint = mIndependentEyebrow.localPosition.y;
		}
	}
	
	public override void Play (string animation)
	{
		// mIsUp only changes when a move finishes, so an interrupted move is counted as done; the
		// reverse request is then accepted and moves back from the current height.
		if(mvCoroutineRunning)
		{
			StopAllCoroutines();
			mIsUp = !mIsUp;
		}
		if(animation == "Up")
		{
			if(!mIsUp)
			{
				// Coroutine argument: bit 0 means up and bit 1 means only the independent eyebrow,
				// so the values run 0 to 3.
				StartCoroutine("AnimationCoroutine", 1);
			}
		}
		else if(animation == "Down")
		{
			if(mIsUp)
			{
				StartCoroutine("AnimationCoroutine", 0);
			}
		}
		else if(animation == "UpIndependent")
		{
			if(!mIsUp)
			{
				StartCoroutine("AnimationCoroutine", 3);
			}
		}
		else if(animation == "DownIndependent")
		{
			if(mIsUp)
			{
				StartCoroutine("AnimationCoroutine", 2);
			}
		}
	}
	
	public override void Play (string animation, tk2dAnimatedSprite.AnimationEventDelegate eventDelegate, tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate)
	{
		if(mvCoroutineRunning)
		{
			StopAllCoroutines();
			mIsUp = !mIsUp;
		}
		// The complete delegate is stored so the coroutine calls it when the move ends; the
		// one-argument Play does the moving.
		mvCompleteDelegate = completeDelegate;
		if(animation == "Up")
		{
			if(!mIsUp)
			{
				Play(animation);
			}
		}
		else if(animation == "Down")
		{
			if(mIsUp)
			{
				Play(animation);
			}
		}
		else if(animation == "UpIndependent")
		{
			if(!mIsUp)
			{
				Play(animation);
			}
		}
		else if(animation == "DownIndependent")
		{
			if(mIsUp)
			{
				Play(animation);
			}
		}
	}
	
	IEnumerator AnimationCoroutine (int parameters)
	{
		bool up = (parameters & 0x01) != 0;
		bool justIndependent = (parameters & 0x02) != 0;
		mvCoroutineRunning = true;

		mvModifiedIsSingle = justIndependent;

		Transform myTransform = transform;
		float startPoint = mvStartPoint;

		if(justIndependent && mIndependentEyebrow != null)
		{
			myTransform = mIndependentEyebrow;
			startPoint = mvSecondaryStartPoint;
		}

		Vector3 eyebrowPosition = myTransform.localPosition;
	
		float target = 0;
		if(up)
		{
			target = startPoint + mDistance;
			// Moves by mSpeed * deltaTime each frame until the target is passed, then snaps to it.
			// Example: mDistance 1 at mSpeed 1 takes about one second.
			while(eyebrowPosition.y < target)
			{
				eyebrowPosition.y += mSpeed * Time.deltaTime;
				myTransform.localPosition = eyebrowPosition;
				yield return null;
			}
		}
		else
		{
			target = startPoint;
			while(eyebrowPosition.y > target)
			{
				eyebrowPosition.y -= mSpeed * Time.deltaTime;
				myTransform.localPosition = eyebrowPosition;
				yield return null;
			}
		}
		
		// mIsUp is set only here, after a move finishes without interruption.
		mvCoroutineRunning = false;
		mIsUp = up;
		eyebrowPosition.y = target;
		myTransform.localPosition = eyebrowPosition;
		
		if(mvCompleteDelegate != null)
		{
			// The delegate is passed mvSprite and its clip id and is cleared so it fires only
			// once.
			mvCompleteDelegate(mvSprite, mvSprite.clipId);
			mvCompleteDelegate = null;
		}
	}
	
	public override void SetExpression (FacialExpression.Expressions expression)
	{
		if(mMoodConfigs == null) return;
		int targetIndex = -1;
		for(int i = 0; i < mMoodConfigs.Length; ++i)
		{
			if(mMoodConfigs[i].mExpression == expression)
			{
				targetIndex = i;
				break;
			}
		}
		if(targetIndex < 0) return;
		
		Play(mMoodConfigs[targetIndex].mAnimation);
	}

	public override void Cancel ()
	{
		if(mvCoroutineRunning)
		{
			StopAllCoroutines();
			mIsUp = !mIsUp;
		}

		Transform transform = this.transform;
		float start = mvStartPoint;

		// Only the transform moved last is put back to its start height.
		if(mvModifiedIsSingle && mIndependentEyebrow != null)
		{
			transform = mIndependentEyebrow;
			start = mvSecondaryStartPoint;
		}
		Vector3 eyebrowPosition = transform.localPosition;
		eyebrowPosition.y = start;
		transform.localPosition = eyebrowPosition;
	}
}
