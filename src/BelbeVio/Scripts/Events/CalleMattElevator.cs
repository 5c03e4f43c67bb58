/*
 * Scripts an elevator ride for the player character in either direction. ElevatorTrigger calls
 * RandalEntersTrigger, which sets mvExecuting to block re-entry and walks the character to the
 * first waypoint through ForceDestination callbacks. A coroutine then takes over and moves the
 * cached transform directly through the remaining points in straight segments, changing its
 * uniform scale toward a target over one of them. The Top route follows mPath into ElevateFront
 * and ends inside it; the Bottom route follows mPathFrontBack into ElevateBack and ends after a
 * final ForceDestination in FrontToBack. Each route pushes one input lock and pops it where it
 * clears mvExecuting.
 */
using UnityEngine;

public class CalleMattElevator : MonoBehaviour
{
	/// <summary>
	/// Top-route waypoints: indices 0 and 1 are reached through ForceDestination, and indices 2 to
	/// 4 are moved to directly by ElevateFront.
	/// </summary>
	public Vector3[] mPath;
	/// <summary>
	/// Bottom-route waypoints: index 0 is walked to, 1 to 3 are moved to by ElevateBack, and 4 is
	/// the final ForceDestination target.
	/// </summary>
	public Vector3[] mPathFrontBack;
	/// <summary>
	/// Speeds in world units per second, indexed by segment; both routes read only entries 2 to 4.
	/// </summary>
	public float[] mSpeeds;
	/// <summary>
	/// Uniform target scales; the Top route reads index 3 and the Bottom route reads index 2.
	/// </summary>
	public float[] mTargetScales;


	/// <summary>
	/// Set when a ride starts and cleared only when it finishes, so any trigger entered during a
	/// ride is ignored.
	/// </summary>
	private bool mvExecuting;

	/// <summary>
	/// Cached character transform that the coroutines move and scale directly, bypassing the path
	/// controller.
	/// </summary>
	private Transform mRandal;

	public void RandalEntersTrigger(ElevatorTrigger.Position position)
	{
		if(mvExecuting)
		{
			return;
		}

		mvExecuting = true;
		mRandal = CharacterController2D.GetCharacter().transform;
		if(position == ElevatorTrigger.Position.Top)
		{
            CharacterController2D.GetCharacter().ForceDestination(mPath[0], false, false, new Controller2D.ReachDestinationCallback(FirstMovementFront));
		}
		else if(position == ElevatorTrigger.Position.Bottom)
		{
            CharacterController2D.GetCharacter().ForceDestination(mPathFrontBack[0], false, false, new Controller2D.ReachDestinationCallback(FirstMovementBack));
		}
	}

	/// <summary>
	/// The cancelled flag is not read, so an interrupted walk still advances the ride.
	/// </summary>
	protected void FirstMovementFront(bool cancelled)
	{
        CharacterController2D.GetCharacter().ForceDestination(mPath[1], false, false, new Controller2D.ReachDestinationCallback(SecondMovementFront));
	}

	protected void SecondMovementFront(bool cancelled)
	{
        CharacterController2D.GetCharacter().SetStatus(false);
		// Started by name, so the coroutine method must keep the name ElevateFront.
		StartCoroutine("ElevateFront");
	}

	private System.Collections.IEnumerator ElevateFront()
	{
        InputManager.Push(InputManager.LOCK_ACTION);
        Camera2D.sInstance.SwitchToCinematic();
        CinematicCamera.sInstance.MoveWithEasing(new Vector3(1300.982f, 0.0f,-10.0f),2.0f,Vector3.zero,0.6f,1.0f,null);
		CharacterController2D.GetCharacter().SetAnimation("WalkFront",false);
		
		// Every direction drops z, so movement and the pass test stay in the xy plane whatever
		// depth the waypoints have.
		Vector3 startVector = mPath[2] - mRandal.position;
		startVector.z = 0.0f;
		startVector.Normalize();

		Vector3 tmpVector = startVector;

		// Runs until the character passes the waypoint: tmpVector points from the character to the
		// target, and once its dot with the starting direction turns negative the target is
		// behind. Landing exactly on it normalizes to zero, the dot is 0, and one more frame
		// overshoots.
		while(Vector3.Dot(startVector,tmpVector) >= 0.0f)
		{
			// This first segment adds per-frame steps, while the later segments recompute the
			// position from startPosition and the elapsed time.
			mRandal.position += Time.deltaTime * mSpeeds[2] * startVector;

			yield return null;

			tmpVector = mPath[2] - mRandal.position;
			tmpVector.z = 0.0f;
			tmpVector.Normalize();
		}
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;

		Vector3 startPosition = mRandal.position;
		float startScale = mRandal.localScale.x;

		startVector = mPath[3] - mRandal.position;
		startVector.z = 0.0f;
		startVector.Normalize();
		
		tmpVector = startVector;

		float distance = Vector2.Distance(new Vector2(mPath[3].x,mPath[3].y), new Vector2(mRandal.position.x,mRandal.position.y));
		// Spreads the scale change over the segment's travel time, e.g. scale 0.5 to target 1.0
		// over 200 units at speed 100 takes 2 s, giving 0.25 per second. A zero distance divides
		// by zero here.
		float scaleSpeed = (mTargetScales[3] - mRandal.localScale.x) / (distance / mSpeeds[3]);

		while(Vector3.Dot(startVector,tmpVector) >= 0.0f)
		{
			// elapsedTime is 0 on the first pass, so the character starts at startPosition and
			// then advances by real time since startTime.
			mRandal.position = startPosition + (elapsedTime * mSpeeds[3] * startVector);
			mRandal.localScale = Vector3.one * (startScale + (elapsedTime * scaleSpeed));

			// Only an overshoot above the target is clamped; the assignment after the loop snaps
			// to the exact target in either case.
			if(mRandal.localScale.x > mTargetScales[3])
			{
				mRandal.localScale = mTargetScales[3] * Vector3.one;
			}

			yield return null;

			tmpVector = mPath[3] - mRandal.position;
			tmpVector.z = 0.0f;
			tmpVector.Normalize();
			
			elapsedTime = Time.time - startTime;
		}
		
		mRandal.localScale = mTargetScales[3] * Vector3.one;
		mRandal.position = new Vector3(mRandal.position.x,mRandal.position.y,380.0f); //380.0f no tiene por qué ser necesario

		startTime = Time.time;
		elapsedTime = 0.0f;

		startPosition = mRandal.position;
		startVector = mPath[4] - mRandal.position;
		startVector.z = 0.0f;
		startVector.Normalize();
		
		tmpVector = startVector;
		
		// The last segment moves without scaling, at mSpeeds[4].
		while(Vector3.Dot(startVector,tmpVector) >= 0.0f)
		{
			mRandal.position = startPosition + (elapsedTime * mSpeeds[4] * startVector);
			
			yield return null;

			tmpVector = mPath[4] - mRandal.position;
			tmpVector.z = 0.0f;
			tmpVector.Normalize();
			
			elapsedTime = Time.time - startTime;
		}

        Camera2D.sInstance.Stabilize();
        Camera2D.sInstance.SwitchToCamera2D();
        CharacterController2D.GetCharacter().CancelPath();
		CharacterController2D.GetCharacter().FinishAnimation();
		CharacterController2D.GetCharacter().SetStatus(true);

        // Clearing the flag and popping the lock pushed at the start of this coroutine end the Top
        // ride.
        mvExecuting = false;
        InputManager.Pop();
	}

	/// <summary>
	/// Unlike the Top route, there is no second ForceDestination step; the coroutine starts right
	/// after the first walk.
	/// </summary>
	protected void FirstMovementBack(bool cancelled)
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		StartCoroutine("ElevateBack");
	}

	private System.Collections.IEnumerator ElevateBack()
	{
        // This lock is popped in FrontToBack, not in this coroutine.
        InputManager.Push(InputManager.LOCK_ACTION);
		
		//Poner animacion de bajar
        CharacterController2D.GetCharacter().SetAnimation("WalkBack",false);
		
		Vector3 startVector = mPathFrontBack[1] - mRandal.position;
		startVector.z = 0.0f;
		startVector.Normalize();

		Vector3 tmpVector = startVector;

		while(Vector3.Dot(startVector,tmpVector) >= 0.0f)
		{
			mRandal.position += Time.deltaTime * mSpeeds[2] * startVector;

			yield return null;

			tmpVector = mPathFrontBack[1] - mRandal.position;
			tmpVector.z = 0.0f;
			tmpVector.Normalize();
		}

		mRandal.position = new Vector3(mRandal.position.x,mRandal.position.y,400.0f); //400.0f no tiene por qué ser necesario

		//WalkToBackSprite
        CharacterController2D.GetCharacter().SetAnimation("WalkBack",false);
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;

		Vector3 startPosition = mRandal.position;
		float startScale = mRandal.localScale.x;

		startVector = mPathFrontBack[2] - mRandal.position;
		startVector.z = 0.0f;
		startVector.Normalize();
		
		tmpVector = startVector;

		float distance = Vector2.Distance(new Vector2(mPathFrontBack[2].x,mPathFrontBack[2].y), new Vector2(mRandal.position.x,mRandal.position.y));
		// Uses mTargetScales[2] with mSpeeds[3], e.g. scale 1.0 to 0.6 over 100 units at speed 50
		// gives -0.2 per second.
		float scaleSpeed = (mTargetScales[2] - mRandal.localScale.x) / (distance / mSpeeds[3]);

		// Records whether the scale grows, so the clamp below works in either direction.
		bool scaleSign = (scaleSpeed > 0.0f) ? true : false;

		while(Vector3.Dot(startVector,tmpVector) >= 0.0f)
		{
			mRandal.position = startPosition + (elapsedTime * mSpeeds[3] * startVector);
			mRandal.localScale = Vector3.one * ((startScale + (elapsedTime * scaleSpeed)));

			// Clamps once the scale crosses the target: when growing it clamps as soon as it is no
			// longer below, and when shrinking as soon as it drops below.
			if(scaleSign != (mRandal.localScale.x < mTargetScales[2]))
			{
				mRandal.localScale = mTargetScales[2] * Vector3.one;
			}

			yield return null;

			tmpVector = mPathFrontBack[2] - mRandal.position;
			tmpVector.z = 0.0f;
			tmpVector.Normalize();
			
			elapsedTime = Time.time - startTime;
		}
		
		mRandal.localScale = mTargetScales[2] * Vector3.one;
		
		startTime = Time.time;
		elapsedTime = 0.0f;

		startPosition = mRandal.position;
		startVector = mPathFrontBack[3] - mRandal.position;
		startVector.z = 0.0f;
		startVector.Normalize();
		
		tmpVector = startVector;
		
		while(Vector3.Dot(startVector,tmpVector) >= 0.0f)
		{
			mRandal.position = startPosition + (elapsedTime * mSpeeds[4] * startVector);
			
			yield return null;
			
			tmpVector = mPathFrontBack[3] - mRandal.position;
			tmpVector.z = 0.0f;
			tmpVector.Normalize();
			
			elapsedTime = Time.time - startTime;
		}
		
		CharacterController2D.GetCharacter().FinishAnimation();

		// Each yield lets one frame pass between finishing the animation, re-enabling the
		// character and issuing the last walk.
		yield return null;

		CharacterController2D.GetCharacter().SetStatus(true);

		yield return null;

		// The ride isn't over yet: mvExecuting stays set until this walk reaches mPathFrontBack[4]
		// and calls FrontToBack.
		CharacterController2D.GetCharacter().ForceDestination(mPathFrontBack[4],false,false,new Controller2D.ReachDestinationCallback(FrontToBack));
	}

	/// <summary>
	/// Ends the Bottom ride whether or not the walk was cancelled.
	/// </summary>
	public void FrontToBack(bool cancelled)
	{
		mvExecuting = false;
        InputManager.Pop();
	}

	void OnDrawGizmosSelected()
	{
		// A null mPath also skips mPathFrontBack, because the method returns before drawing it.
		if(mPath == null)
		{
			return;
		}

		for(int i = 0;i < mPath.Length;i++)
		{
			// Each waypoint is drawn as a 15-unit wire sphere; the second set is drawn in yellow.
			Gizmos.DrawWireSphere(mPath[i],15.0f);
		}

		if(mPathFrontBack == null)
		{
			return;
		}

		Gizmos.color = Color.yellow;

		for(int i =0;i < mPathFrontBack.Length;i++)
		{
			Gizmos.DrawWireSphere(mPathFrontBack[i],15.0f);
		}
	}
}
