/*
 * Drives an orthographic side-scrolling camera. Startup fits the view to the screen aspect,
 * narrows the horizontal bounds and attaches a CinematicCamera. Each UpdateCamera picks one of
 * three modes, a forced goal, following the target at a fixed offset, or a stand-by that eases
 * toward the last goal, and then clamps x to the bounds. Those modes hand off through shared
 * state: mpForceGoal, mpIsFollowing, mpOffset, mpLastGoal and mpLastDirectionWasLeft. Scripted
 * moves and zooms run as coroutines started by name, use Interpolate for an accelerate, cruise and
 * decelerate profile, and keep the view inside the vertical bounds.
 */
using UnityEngine;
using System.Collections;

/*
 * Base camera controller
 * 
 * Takes a transform target as "target".
 * The camera will follow the target's x axis.
 */
public class Camera2D : BaseCamera
{
	/// <summary>
	/// Assigned in Startup. The static helpers fall back to defaults while it is null.
	/// </summary>
	public static Camera2D sInstance = null;
	
	static public Vector3 GetPosition()
	{
		if (sInstance == null)
		{
			return Vector3.zero;
		}
		
		return sInstance.transform.position;
	}

	public static float GetOrthoConvertRatio()
	{
		if (sInstance == null)
		{
			return 1;
		}
		
		// Startup captures the scene's ortho size before changing it and then stores the
		// aspect-corrected size in mBaseOrthoSize. For example, a scene size of 5 corrected to 4
		// gives 0.8.
		return sInstance.mBaseOrthoSize / sInstance.mDesignOrtographicSize;
	}

	public static float GetAspectRatio()
	{
		if (sInstance == null)
		{
			if (Camera.main != null)
			{
				return Camera.main.aspect;
			}
			return 2.383838f;
		}

		return sInstance.camera.aspect;
	}


	public Transform mTarget;						// Transform to follow
	
	public float mDistanceToMove = 0.65f;			// How far away from the center can the target get before we start moving the camera
	
	public float mCameraSpeed = 20f;				// How fast can the camera move
	public float mLookAhead = 10f;					// How far ahead of target should we look ahead
	
	public float mSpringiness = 4f;					// How snappy is the camera moving towards the target
	public float mStopSpringiness = 4f;				// How snappy is the camera moving towards the target if we stop on our tracks
	
	public Vector2 mVerticalBounds = Vector2.zero;	// Bonds for y
	
	[System.NonSerialized] public bool mIsScrollingRight;
	[System.NonSerialized] public bool mIsScrollingLeft;
	
	[System.NonSerialized] public GameObject mRaytracePlane = null;
	
	[System.NonSerialized] public CinematicCamera mCinematicCamera;
	
	protected LayerMask mLayerMask = 0;
	
	/// <summary>
	/// Set when following starts to the target x minus the camera x. Zero means no follow is in
	/// progress, and the mode methods test for it.
	/// </summary>
	protected float mpOffset = 0;						// How far off have we moved from target
	
	protected bool mpForceGoal = false;
	protected float mpForcedSpeed = 4f;
	/// <summary>
	/// Startup replaces this with mDistanceToMove times the half view width. For example, 0.65 × (5
	/// × 1.6) gives 5.2 world units.
	/// </summary>
	protected float mvTmpDistanceToMove = 0.65f;       // How far away from the center can the target get before we start moving the camera

	protected bool mpIsFollowing = false;				// Are we following the target
	protected bool mpLastDirectionWasLeft = false;
	
	/// <summary>
	/// The x position that stand-by easing moves toward, and the destination of a forced goal.
	/// </summary>
	protected float mpLastGoal = 0;
	
	protected bool mpIsZooming = false;
	protected bool mpIsMoving = false;
	
	protected bool mpBoundsCalculated = false;
	
	
	public override void UpdateCamera()
	{
		if (mTarget == null)
		{
			return;
		}
		
		Vector3 newPosition = mpTransform.position;
		
		// A forced goal takes priority over following, and following takes priority over stand-by.
		if (mpForceGoal == true)
		{
			newPosition = GetForcedGoal();
		}
		else if (mpIsFollowing == true)
		{
			newPosition = GetFollowPosition();
		}
		else
		{
			newPosition = GetStandByMode();
		}
		
		// Apply bounds
		if (newPosition.x < mBounds.x)
		{
			newPosition.x = mBounds.x;
		}
		else
		{
			if (newPosition.x > mBounds.y)
			{
				newPosition.x = mBounds.y;
			}
		}

		// Only x is clamped here. Vertical limits are applied by the position and zoom coroutines.
		mpTransform.position = newPosition;
	}
	
	public void ForceGoal(float goal, float speed)
	{
		mpLastGoal = goal;
		mpForceGoal = true;
		mpForcedSpeed = speed;

		// The remembered direction lets GetForcedGoal drop the goal when the character moves the
		// opposite way.
		mpLastDirectionWasLeft = (goal < mpTransform.position.x);
	}
	
	public struct PositionParameters
	{
		public Vector3 target;
		public float time;
		public float acceleration;
	}

	public void ForcePosition(Vector3 target, float time, float acceleration)
	{
		// Both coroutines are stopped, so a new move never competes with an older one for the
		// transform.
		StopCoroutine("PositionCoroutine");
		StopCoroutine("PositionCoroutineY");
		PositionParameters parameters = new PositionParameters();
		parameters.acceleration = acceleration;
		parameters.target = target;
		parameters.time = time;
		
		StartCoroutine("PositionCoroutine", parameters);
	}
	
	
	IEnumerator PositionCoroutine(PositionParameters parameters)
	{
		mpIsMoving = true;
		float startTime = Time.time;

		Vector3 startPosition = mpTransform.position;
		Vector3 position = mpTransform.position;
		
		// Ramp up, cruise and ramp down, where both ramps last `acceleration` seconds.
		float totalTime = parameters.acceleration * 2 + parameters.time;

		// With no cruising time the animation is skipped and the camera jumps straight to the
		// target.
		if (parameters.time > 0)
		{
			while ((Time.time - startTime) < totalTime)
			{
				position = new Vector3(
					Interpolate(parameters.acceleration, parameters.time, parameters.acceleration,
						startPosition.x, parameters.target.x, Time.time - startTime),
					Interpolate(parameters.acceleration, parameters.time, parameters.acceleration,
						startPosition.y, parameters.target.y, Time.time - startTime),
					mpTransform.position.z);
				// mVerticalBounds.x is the top and .y is the bottom. The view edges, center ±
				// ortho size, are pushed back inside them. A zero vector turns the check off.
				if (mVerticalBounds != Vector2.zero)
				{
					if ((position.y + camera.orthographicSize) > mVerticalBounds.x)
					{
						position.y = mVerticalBounds.x - camera.orthographicSize;
					}
					else if ((position.y - camera.orthographicSize) < mVerticalBounds.y)
					{
						position.y = mVerticalBounds.y + camera.orthographicSize;
					}
				}
				
				mpTransform.position = position;
				yield return null;
			}
		}

		position = new Vector3(parameters.target.y, parameters.target.y, mpTransform.position.z);
		// Snaps exactly onto the target, z included, because the timed loop ends on whatever the
		// last frame produced.
		mpTransform.position = parameters.target;
		mpIsMoving = false;

	}

	public void ForcePositionY(float target, float time, float acceleration)
	{
		StopCoroutine("PositionCoroutine");
		StopCoroutine("PositionCoroutineY");
		PositionParameters parameters = new PositionParameters();
		parameters.acceleration = acceleration;
		// PositionCoroutineY reads only the y of this vector.
		parameters.target = new Vector3(0, target, 0);
		parameters.time = time;
		
		StartCoroutine("PositionCoroutineY", parameters);
	}


	IEnumerator PositionCoroutineY(PositionParameters parameters)
	{
		mpIsMoving = true;
		float startTime = Time.time;
		
		Vector3 startPosition = mpTransform.position;
		Vector3 position = mpTransform.position;
		
		float totalTime = parameters.acceleration * 2 + parameters.time;
		
		while ((Time.time - startTime) < totalTime)
		{
			position = new Vector3(mpTransform.position.x,
				Interpolate(parameters.acceleration, parameters.time, parameters.acceleration,
					startPosition.y, parameters.target.y, Time.time - startTime),
				mpTransform.position.z);
			if (mVerticalBounds != Vector2.zero)
			{
				if ((position.y + camera.orthographicSize) > mVerticalBounds.x)
				{
					position.y = mVerticalBounds.x - camera.orthographicSize;
				}
				else if ((position.y - camera.orthographicSize) < mVerticalBounds.y)
				{
					position.y = mVerticalBounds.y + camera.orthographicSize;
				}
			}

			mpTransform.position = position;
			yield return null;
		}

		position = new Vector3(mpTransform.position.x, parameters.target.y, mpTransform.position.z);
		mpTransform.position = position;
		mpIsMoving = false;
	}


	public void ForceZoom(float targetZoom, float time, float acceleration)
	{
		if (mpIsZooming)
		{
			StopCoroutine("ZoomCoroutine");
		}
		// Target, duration and ramp time are packed into one Vector3, because StartCoroutine by
		// name passes a single argument.
		StartCoroutine("ZoomCoroutine", new Vector3(targetZoom, time, acceleration));
	}

	public void SetZoom(float targetZoom)
	{
		camera.orthographicSize = targetZoom;
	}

	public void ResetZoom(float seconds, float acceleration)
	{
		if (mpIsZooming)
		{
			StopCoroutine("ZoomCoroutine");
		}
		// -1 is a marker that ZoomCoroutine replaces with mBaseOrthoSize.
		StartCoroutine("ZoomCoroutine", new Vector3(-1, seconds, acceleration));
	}

	
	IEnumerator ZoomCoroutine(Vector3 parameters) 
	{
		if (parameters.x == -1)
		{
			parameters.x = mBaseOrthoSize;
		}
		
		// A zero duration sets the size at once and leaves mpIsZooming unchanged.
		if (parameters.y == 0)
		{
			camera.orthographicSize = parameters.x;
			yield break;
		}

		mpIsZooming = true;
		
        float startTime = Time.time;
		
		float totalTime = parameters.y + (2 * parameters.z);
		
		float currentOrtho = camera.orthographicSize;
		
		while ((Time.time - startTime) < totalTime)
		{
			camera.orthographicSize = Interpolate(parameters.z, parameters.y, parameters.z,
				currentOrtho, parameters.x, Time.time - startTime);
			// Zooming changes the view height, so each frame the camera y is pushed back inside
			// the vertical bounds.
			if (mVerticalBounds != Vector2.zero)
			{
				if ((mpTransform.position.y + camera.orthographicSize) > mVerticalBounds.x)
				{
					Vector3 correctedPosition = mpTransform.position;
					correctedPosition.y = mVerticalBounds.x - camera.orthographicSize;
					mpTransform.position = correctedPosition;
				}
				else if ((mpTransform.position.y - camera.orthographicSize) < mVerticalBounds.y)
				{
					Vector3 correctedPosition = mpTransform.position;
					correctedPosition.y = mVerticalBounds.y + camera.orthographicSize;
					mpTransform.position = correctedPosition;
				}
			}

			yield return null;
		}
		
		camera.orthographicSize = parameters.x;

		mpIsZooming = false;
	}
	
	/// <summary>
	/// Cubic Hermite spline for t in 0..1 that runs from p0 to p1 with tangents m0 and m1. For
	/// example, t 0.5, p0 0, p1 1 and zero tangents gives 0.5.
	/// </summary>
	public static float CubicHermite(float t, float p0, float p1, float m0, float m1)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		
		return (2 * t3 - 3 * t2 + 1) * p0 + (t3 - 2 * t2 + t)* m0 + (-2 * t3 + 3 * t2) * p1 + (t3 - t2) * m1;
	}
	
	/// <summary>
	/// Uses the same basis weights for x and y, with one scalar tangent pair shared by both axes,
	/// and keeps z from p0.
	/// </summary>
	public static Vector3 CubicHermite2D(float t, Vector3 p0, Vector3 p1, float m0, float m1)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		
		float h00 = 2 * t3 - 3 * t2 + 1;
		float h10 = t3 - 2 * t2 + t;
		float h01 = -2 * t3 + 3 * t2;
		float h11 = t3 - t2;
		
		return new Vector3(
				h00 * p0.x + h10 * m0 + h01 * p1.x + h11 * m1,
				h00 * p0.y + h10 * m0 + h01 * p1.y + h11 * m1,
				p0.z
			);
	}
	
	/// <summary>
	/// Position on a ramp-cruise-ramp move. Example: from 0 to 10 with ramps of 1 and cruise 4
	/// gives average velocity 2, cruise distance 8 and a cruise start of 1. Then t 0.5 gives 0.25,
	/// t 3 gives 5 and t 6 gives 10.
	/// </summary>
	public static float Interpolate(float timeToAccel, float timeCruising, float timeToDecel,
        float startPosition, float finalPosition, float currentTime)
	{
        float cruisingPosition, cruisingVelocity, averageVelocity;
		
        // The ramps count half, because velocity grows from zero to cruise speed across them.
        averageVelocity = (finalPosition - startPosition) / (timeToAccel/2 + timeCruising + timeToDecel/2);
        // Despite its name, this is the distance covered while cruising, not a speed.
        cruisingVelocity = averageVelocity * timeCruising;
        cruisingPosition = startPosition + averageVelocity*timeToAccel/2;
        
        if (currentTime <= timeToAccel) //accelerating
        {
            
            // The end tangent is cruise speed times ramp length, because the Hermite parameter is
            // normalized, so the speed joins the cruise phase without a jump.
            return CubicHermite(currentTime / timeToAccel,
                startPosition, cruisingPosition, 0, cruisingVelocity / timeCruising * timeToAccel);
        }
        else if (currentTime <= timeToAccel + timeCruising)
        {
            return cruisingPosition +
                (cruisingVelocity * (currentTime - timeToAccel) / timeCruising);
        }
        else
        {
            // The descent starts where the cruise ends and its tangent falls to zero at
            // finalPosition.
            return CubicHermite((currentTime - timeToAccel - timeCruising) / timeToDecel,
                cruisingPosition + cruisingVelocity, finalPosition,
                cruisingVelocity / timeCruising * timeToDecel, 0);
        }
    }
	
	
	
	/// <summary>
	/// Cancels the forced goal and drops to stand-by when the character moves against the goal's
	/// direction or the camera is within 1 unit of it. Otherwise it closes deltaTime × speed of the
	/// gap each frame. For example, a gap of 10 with speed 4 and dt 0.02 moves 0.8.
	/// </summary>
	protected Vector3 GetForcedGoal()
	{
		Vector3 newPosition = mpTransform.position;
		
		float char_movement = CharacterController2D.GetCharacter().mMovementDirection.x;
		if(((char_movement > 0) && mpLastDirectionWasLeft) ||
			 ((char_movement < 0)&&(!mpLastDirectionWasLeft)))
		{
			mpIsFollowing = false;
			mpOffset = 0;
			
			newPosition = GetStandByMode();
			mpForceGoal = false;
		}
		else
		if(Mathf.Abs (mpLastGoal - newPosition.x) > 1)
		{
			newPosition.x = mpTransform.position.x + (mpLastGoal - mpTransform.position.x) * (Time.deltaTime*mpForcedSpeed);
		}
		else
		{
			mpIsFollowing = false;
			mpOffset = 0;
			
			newPosition = GetStandByMode();
			mpForceGoal = false;
		}
		
		return newPosition;
	}
	
	/// <summary>
	/// Starts following once the target is more than mvTmpDistanceToMove past the center while the
	/// character moves that way. It records the current offset so the target keeps its place on
	/// screen. Otherwise it eases toward mpLastGoal and stops within 1 unit.
	/// </summary>
	protected Vector3 GetStandByMode()
	{
		Vector3 newPosition = mpTransform.position;
		
		if(mTarget.position.x > mvTmpDistanceToMove + mpTransform.position.x &&
            CharacterController2D.GetCharacter().mMovementDirection.x > 0)
		{
			// A non-zero offset means a follow already began, so it is not restarted.
			if(mpOffset == 0)
			{
				mpLastDirectionWasLeft = false;
				mpIsFollowing = true;
			
				// Set the offset
				mpOffset = mTarget.position.x - mpTransform.position.x;

                newPosition = GetFollowPosition();
			}
		}
		else if(mTarget.position.x < mpTransform.position.x - mvTmpDistanceToMove &&
             CharacterController2D.GetCharacter().mMovementDirection.x < 0)
		{
			if(mpOffset == 0)
			{
				mpLastDirectionWasLeft = true;
				mpIsFollowing = true;
				
				// Set the offset
				mpOffset = mTarget.position.x - mpTransform.position.x;

                newPosition = GetFollowPosition();
            }
		}
        else if (Mathf.Abs(mpLastGoal - newPosition.x) > 1)
        {
            newPosition.x = mpTransform.position.x + (mpLastGoal - mpTransform.position.x) * (Time.deltaTime * mStopSpringiness);
        }

		
		return newPosition;
	}
	
	/// <summary>
	/// When the character stops or reverses, it sets a new goal ahead of the target in the old
	/// travel direction and returns to stand-by. For example, target 50, offset 6, moving right
	/// with look-ahead 10 gives a goal of 54.
	/// </summary>
	protected Vector3 GetFollowPosition()
	{
        float char_movement = CharacterController2D.GetCharacter().mMovementDirection.x;

        if (mpOffset == 0 || char_movement == 0 ||
             (char_movement > 0 && mpLastDirectionWasLeft) ||
			 (char_movement < 0 && mpLastDirectionWasLeft == false))
		{
			if(mpLastDirectionWasLeft)
			{
				mpLastGoal = mTarget.position.x -  mLookAhead  - mpOffset;
			}
			else
			{
				mpLastGoal = mTarget.position.x + mLookAhead - mpOffset;
				
			}
			
			mpOffset = 0;
			mpIsFollowing = false;
			
			return mpTransform.position;
		}
		
		Vector3 newPosition = mpTransform.position;
        // Springs toward target minus offset, so the target holds the screen offset it had when
        // following began.
        newPosition.x = mpTransform.position.x + (mTarget.position.x -  mpOffset - mpTransform.position.x) * (Time.deltaTime*mSpringiness);
        
        return newPosition;
	}
	
	#region implemented abstract members of BaseCamera
	
	/// <summary>
	/// Order matters here: the design size is read before any change, and the size is corrected
	/// before bounds and move distance are derived from it.
	/// </summary>
	public override void Startup(CharacterController2D target, bool goToCharacterPositionOnStartup)
	{
        sInstance = this;

        mpTransform = transform;
        mpCamera = camera;

        mDesignOrtographicSize = mpCamera.orthographicSize;

		if (mBaseOrthoSize != mpCamera.orthographicSize)
		{
			mpCamera.orthographicSize = mBaseOrthoSize;
		}
		if (Mathf.Abs(mpCamera.aspect - mBaseAspectRatio) > 0.01f)
		{
			// Scales by base aspect over actual aspect, so the half view width stays fixed. For
			// example, 5 at 1.6 becomes 4 at 2.0, and both give 8.
			mpCamera.orthographicSize = mpCamera.orthographicSize / mpCamera.aspect * mBaseAspectRatio;
		}

		SecondaryCamera secondaryCameraComponent = FindObjectOfType(typeof(SecondaryCamera)) as SecondaryCamera;
		if (secondaryCameraComponent != null)
		{
			secondaryCameraComponent.Startup(mBaseOrthoSize, mpCamera.orthographicSize, camera);
		}

       	mpOffset = 0;
		
		mvTmpDistanceToMove = mDistanceToMove * (mpCamera.orthographicSize * mpCamera.aspect);
		
        mLayerMask = (1 << LayerMask.NameToLayer("RaycastPlane"));

		// Zero bounds pin the camera at its current x and give it no target.
		if (mBounds.x == 0 && mBounds.y == 0)
		{
			mBounds.x = mpTransform.position.x;
			mBounds.y = mpTransform.position.x;

			mTarget = null;
		}
		else
		{
			// Narrows the bounds by half the view width so the view edges stay inside the level.
			CalculateBounds();

			if (target != null)
			{
				mTarget = target.transform;
			}
			else
			{
				// Without a character only the cinematic camera is set up, and this returns before
				// mpLastGoal and mBaseOrthoSize are updated.
				mCinematicCamera = gameObject.AddComponent<CinematicCamera>();
				mCinematicCamera.Startup(mBounds, goToCharacterPositionOnStartup);
				return;
			}
			if (goToCharacterPositionOnStartup == false)
			{
				Vector3 position = mpTransform.position;
				// mpOffset was just zeroed, so this centers the camera on the target.
				position.x = mTarget.position.x - mpOffset;
				if (position.x < mBounds.x)
				{
					position.x = mBounds.x;
				}
				else if (position.x > mBounds.y)
				{
					position.x = mBounds.y;
				}
				mpTransform.position = position;
			}
		}
		
		mpLastGoal = mpTransform.position.x;
		
		mCinematicCamera = gameObject.AddComponent<CinematicCamera>();
		mCinematicCamera.Startup(mBounds, goToCharacterPositionOnStartup);

		if (goToCharacterPositionOnStartup)
		{
			SwitchToCinematic();
		}
		// From here on, mBaseOrthoSize holds the aspect-corrected size that ResetZoom and
		// GetOrthoConvertRatio use.
		mBaseOrthoSize = mpCamera.orthographicSize;
	}
	
	public virtual void Reset()
	{
		// Zero seconds makes ZoomCoroutine set the size and end before its first yield, so this
		// completes before all coroutines are stopped.
		ResetZoom(0, 1000);
		StopAllCoroutines();
		
		Vector3 position = mpTransform.position;
		position.y = 0;
		mpTransform.position = position;
	}
	public virtual void Stabilize()
	{
	}
	#endregion

	
	/// <summary>
	/// Casts only against the RaycastPlane layer within 10000 units, and returns defaultPosition on
	/// a miss.
	/// </summary>
	public Vector3 GetRealWorldClick(Vector3 defaultPosition = new Vector3())
	{
		RaycastHit hitInfo;
		
		Ray ray = mpCamera.ScreenPointToRay(InputManager.GetMousePosition3());
		Vector3 targetPosition = defaultPosition;
        if(Physics.Raycast(ray, out hitInfo, 10000, mLayerMask))
		{
            targetPosition = hitInfo.point;
            
        }
		
		return targetPosition;
	}
	
	public Vector3 CalculateScreenPosition(Vector3 position)
	{
		return mpCamera.WorldToScreenPoint(position);
	}
	

	public static Vector3 GetRayCastPlaneIntersection(Ray ray)
	{
		RaycastHit hitInfo;
		
		// Needs sInstance to be set. A miss returns a vector of float.MinValue for callers to test
		// against.
		if(Physics.Raycast(ray, out hitInfo, 10000, (int)sInstance.mLayerMask))
		{
			return hitInfo.point;
		}
		
		return new Vector3(float.MinValue, float.MinValue, float.MinValue);
	}

	public float GetXOffset()
	{
		return mpOffset;
	}


	public void CreateRayCastPlane()
	{
		GameObject go = new GameObject("RaycastPlane");
		mRaytracePlane = go;
		mRaytracePlane.layer = LayerMask.NameToLayer("RaycastPlane");
		BoxCollider bc = mRaytracePlane.AddComponent<BoxCollider>();
		// The collider spans the narrowed bound width and the full view height, twice the ortho
		// size, and is 1 unit deep.
		bc.size = new Vector3(mBounds.y - mBounds.x, 2*mpCamera.orthographicSize, 1);
		Vector3 position = bc.center;
		position.x += (mBounds.y - mBounds.x) * 0.5f - mpCamera.orthographicSize * mpCamera.aspect;
		bc.center = position;
		
	}
	
	/// <summary>
	/// In the editor, draws vertical lines at both horizontal bounds spanning the view height, and
	/// horizontal lines at the vertical bounds when they are set.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if (camera == null)
		{
			return;
		}

		Vector3 min = transform.position;
		Vector3 max = transform.position;

		// Draw map bounds
		min.x = mBounds.x;
		max.x = mBounds.x;
		min.y -= camera.orthographicSize;
		max.y += camera.orthographicSize;
		Gizmos.DrawLine(min, max);

		min.x = mBounds.y;
		max.x = mBounds.y;
		Gizmos.DrawLine(min, max);

		if (mVerticalBounds == Vector2.zero)
		{
			return;
		}

		// Draw vertical bounds
		min = transform.position;
		max = transform.position;

		min.x += 1000;
		max.x -= 1000;

		min.y = mVerticalBounds.x;
		max.y = mVerticalBounds.x;
		Gizmos.DrawLine(min, max);

		min.y = mVerticalBounds.y;
		max.y = mVerticalBounds.y;
		Gizmos.DrawLine(min, max);
	}

	void CalculateBounds()
	{
		// Zero bounds turn following off. The narrowing runs only once, so repeated calls don't
		// shrink the bounds again. For example, (0, 100) with a half view width of 8 becomes (8,
		// 92).
		if (mBounds == Vector2.zero)
		{
			mTarget = null;
		}
		else if (mpBoundsCalculated == false)
		{
			float camera_limits = mpCamera.aspect * mpCamera.orthographicSize;

			mBounds.x += camera_limits;
			mBounds.y -= camera_limits;

			mpBoundsCalculated = true;
		}

		Vector3 position = transform.position;
		if (position.x < mBounds.x)
		{
			position.x = mBounds.x;
			transform.position = position;
		}
		else if (position.x > mBounds.y)
		{
			position.x = mBounds.y;
			transform.position = position;
		}
	}


	IEnumerator CheckOutOfScreen()
	{
		// Waits one frame before searching the scene.
		yield return null;
		// Counts BackgroundImage objects on each side of the camera, tracks the farthest one on
		// each side, and logs the result.
		BackgroundImage[] backgrounds = FindObjectsOfType(typeof(BackgroundImage)) as BackgroundImage[];

		float cameraXPosition = transform.position.x;

		int backgroundsOnLeft = 0;
		int backgroundsOnRight = 0;
		BackgroundImage topRightBackground = backgrounds[0];
		BackgroundImage topLeftBackground = backgrounds[0];

		for (int i = 0; i < backgrounds.Length; ++i)
		{
			float backgroundXPosition = backgrounds[i].transform.position.x;

			if (backgroundXPosition > cameraXPosition)
			{
				backgroundsOnRight++;
				if (topRightBackground.transform.position.x < backgroundXPosition)
				{
					topRightBackground = backgrounds[i];
				}
			}
			else
			{
				backgroundsOnLeft++;
				if (topLeftBackground.transform.position.x > backgroundXPosition)
				{
					topLeftBackground = backgrounds[i];
				}
			}
		}

		Debug.Log(backgroundsOnLeft + " " + backgroundsOnRight);

		if (backgroundsOnLeft < backgroundsOnRight)
		{
			Bounds planeBounds = topLeftBackground.GetPlaneBounds();

			Vector3 screenPoint = mpCamera.WorldToScreenPoint(planeBounds.min);

			Debug.Log(screenPoint);
		}
	}

	public void SwitchToCinematic()
	{
		// Hands GameManager the cinematic camera. SwitchToCamera2D below reverses this after
		// letting the cinematic camera run its own switch.
		GameManager.SetCamera(mCinematicCamera);
		mCinematicCamera.SetEnabled();
		Stabilize();
	}

	public void SwitchToCamera2D()
	{
		mCinematicCamera.SwitchToCamera2D();
		GameManager.SetCamera(this);
		Stabilize();
	}
}
