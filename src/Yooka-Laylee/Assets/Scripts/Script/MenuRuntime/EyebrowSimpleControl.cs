/*
 * Eyebrow variant that slides its transform between three heights: mLow, mMedium and mHigh. "Up"
 * and "Down" step one level from the current height, and "High", "Medium" and "Low" go straight to
 * a level. Each move runs in a coroutine at mSpeed units per second and snaps onto the target. The
 * optional completion delegate runs when the move ends, or at once if no move started.
 * SetExpression maps an expression to one of these names through mMoodConfigs.
 */
using UnityEngine;
using System.Collections;

public class EyebrowSimpleControl : EyebrowControl {
	
	public float mHigh = 1f;
	public float mMedium;
	public float mLow = -1f;
	
	public float mSpeed = 120.0f;
	
	public MoodConfig[] mMoodConfigs;

	tk2dAnimatedSprite.AnimationCompleteDelegate mvCompleteDelegate;
	
	float mvCurrentPoint;
	float mvStartPoint;
	
	bool mvCoroutineRunning;

	bool mvModifiedIsSingle;
	
	public override void Startup ()
	{
		base.Startup();
		// mvCurrentPoint is read by Play to decide whether a move is needed and is set only here.
		mvCurrentPoint = transform.localPosition.y;
		mvStartPoint = transform.localPosition.y;
	}
	
	public override void Play (string animation)
	{
		bool animationPlaying = false;
		if(mvCoroutineRunning)
		{
			StopAllCoroutines();
		}
		if(animation == "Up")
		{
			if(mvCurrentPoint < mHigh)
			{
				StartCoroutine("AnimationCoroutine", 1);
				animationPlaying = true;
			}
		}
		else if(animation == "Down")
		{
			if(mvCurrentPoint > mLow)
			{
				StartCoroutine("AnimationCoroutine", 0);
				animationPlaying = true;
			}
		}
		else if(animation == "High")
		{
			if(mvCurrentPoint != mHigh)
			{
				StartCoroutine("AnimationCoroutine", 4);
				animationPlaying = true;
			}
		}
		else if(animation == "Medium")
		{
			if(mvCurrentPoint != mMedium)
			{
				StartCoroutine("AnimationCoroutine", 3);
				animationPlaying = true;
			}
		}
		else if(animation == "Low")
		{
			if(mvCurrentPoint != mLow)
			{
				StartCoroutine("AnimationCoroutine", 2);
				animationPlaying = true;
			}
		}

		// When no move starts, the delegate still runs at once, with clip id 0, so a caller
		// waiting on it goes on.
		if(!animationPlaying)
		{
			if(mvCompleteDelegate != null)
			{
				mvCompleteDelegate(mvSprite, 0);
				mvCompleteDelegate = null;
			}
		}
	}
	
	public override void Play (string animation, tk2dAnimatedSprite.AnimationEventDelegate eventDelegate, tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate)
	{
		mvCompleteDelegate = completeDelegate;
		Play(animation);
	}
	
	IEnumerator AnimationCoroutine (int parameters)
	{
		mvCoroutineRunning = true;


		Transform transform = this.transform;
		float start = transform.localPosition.y;

		Vector3 eyebrowPosition = transform.localPosition;
		float target = 0;
		// Codes: 0 steps down, 1 steps up, 2 is low, 3 is medium and 4 is high.
		switch(parameters)
		{
		case 0:
			target = GetNextLevel(parameters);
			break;
		case 1:
			target = GetNextLevel(parameters);
			break;
		case 2:
			target = mLow;
			break;
		case 3:
			target = mMedium;
			break;
		case 4:
			target = mHigh;
			break;
		}

		// The direction is fixed at the start, and the loop runs until the sign of the remaining
		// distance changes, meaning the target was reached or passed. Already at the target, >=
		// and > differ, so the loop is skipped. Example: y 0, target 1, speed 120 at 60 fps gives
		// y 2 after one step, then it snaps to 1.
		bool higherTarget = target - eyebrowPosition.y > 0;
		bool currentDifference = target - eyebrowPosition.y >= 0;
		float sign = higherTarget ? 1 : -1;

		while(higherTarget == currentDifference)
		{
			// Yields first, so the first step happens the frame after the move starts.
			yield return null;
			eyebrowPosition.y += sign * mSpeed * Time.deltaTime;
			transform.localPosition = eyebrowPosition;
			currentDifference = target - eyebrowPosition.y > 0;
		}
		
		mvCoroutineRunning = false;
		
		eyebrowPosition.y = target;
		transform.localPosition = eyebrowPosition;
		
		if(mvCompleteDelegate != null)
		{
			mvCompleteDelegate(mvSprite, mvSprite.clipId);
			mvCompleteDelegate = null;
		}
	}
	
	/// <summary>
	/// Levels match only by exact equality. With -1/0/1: Down from 1 gives 0 and from 0 gives -1,
	/// and Up from -1 gives 0 and from 0 gives 1. Heights between levels don't match, so Down from
	/// -0.5 targets 0.
	/// </summary>
	protected float GetNextLevel (int parameter)
	{
		float ret = mLow;
		

		Transform transform = this.transform;
		float start = transform.localPosition.y;

		if(parameter == 0)
		{
			if(start == mLow || start == mMedium)
			{
				ret = mLow;
			}
			else
			{
				ret = mMedium;
			}
		}
		else
		{
			if(start == mLow)
			{
				ret = mMedium;
			}
			else
			{
				ret = mHigh;
			}
		}
		
		return ret;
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
		}

		Transform transform = this.transform;
		// Restores the height recorded in Startup, not the last level reached.
		float start = mvStartPoint;

		Vector3 eyebrowPosition = transform.localPosition;
		eyebrowPosition.y = start;
		transform.localPosition = eyebrowPosition;
	}
}
