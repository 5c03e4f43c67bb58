/*
 * Holds a 2D character's path state, facing, depth and scale, and switches it between walking and
 * a talk mode shown by a separate body-expression object. Setup must run first: it caches the base
 * speed, base depth and camera bottom that UpdateZAndScale uses, builds the animation manager and
 * hides both expressions. SetPath stores the points and queues callbacks, and
 * ReachDestinationActions fires them once when the path ends or is cancelled. SwitchToTalk picks
 * the front or back expression from the look direction, which an InteractiveZone can override. It
 * finishes through the WaitFor handlers passed to the expression's SetActive.
 */
using UnityEngine;
using System.Collections.Generic;

public class Controller2D : MonoBehaviour
{
	/// <summary>
	/// Receives true when the path ended through CancelPath rather than by arrival.
	/// </summary>
	public delegate void ReachDestinationCallback( bool cancelled = false );
	public delegate void SwitchToTalkCallback();
	public delegate void PickupCallback();

	public enum TalkDirection
	{
		BACK_LEFT,
		BACK_RIGHT,
		FRONT_LEFT,
		FRONT_RIGHT
	}

	public const float kMinTimeBetweenPathCalculations = 0.1f;
	public const float kMinDistanceBetweenPathCalculations = 400f;
	public static float kMinDistanceToTarget = 10f;

	public CharacterAnimationManager mAnimationMgr;
	public Vector3 mMovementDirection = Vector3.zero;
	public float mDirectionAngle; // Degrees. Where character is facing
	public float mSpeed = 100f;
	public bool mForcedDestination;
	public float mCharacterHeight = 1.2f;
	public tk2dAnimatedSprite mAnimatedSprite;
	public BodyExpression mBodyExpression;
	public BodyExpression mBodyExpressionBack;

	/// <summary>
	/// Unscaled speed captured once in Setup; UpdateZAndScale multiplies it by the position's scale
	/// to get mSpeed.
	/// </summary>
	protected float mvOriginalSpeed;
	/// <summary>
	/// Index of the next point in mPath; a value equal to mPath.Length means no movement is
	/// pending.
	/// </summary>
	protected int mPathIndex;
	protected float mZYRelation = 1.0f;
	protected Vector3[] mPath;
	protected List<ReachDestinationCallback> mvDestinationCallbacks;
	protected Vector3 mvNotValidPoint = new Vector3( -1, -1, -1 );
	protected bool mEnabled = true;
	protected Vector3 mvLastTarget = Vector3.zero;
	protected float mvLastTargetTime = -float.MaxValue; 
	protected bool[] mvPreviousDistanceSign = new bool[2];
	/// <summary>
	/// Lowest world y visible to the main camera, used as the reference row for depth.
	/// </summary>
	protected float mvMinY;
	protected float mvBaseZ;
	protected Vector3 mpPathLastDirection = Vector3.zero;
	protected Transform mTransform;
	protected Vector3 mvMotion;
	protected BodyExpression mvCurrentBodyExpression;
	protected SwitchToTalkCallback mvSwitchToTalkCallback;
	protected bool mvSpeedInitialized;
	protected bool mvBaseZInitialized;
	protected Transform mPendingPupilsFollow;

	public virtual void Setup()
	{
		// Guarded so a second Setup doesn't capture an mSpeed that UpdateZAndScale has already
		// scaled, which would compound the scale.
		if ( !mvSpeedInitialized )
		{
			mvOriginalSpeed = mSpeed;
			mvSpeedInitialized = true;
		}

		mTransform = transform;
		mPath = new Vector3[0];
		mAnimationMgr = new CharacterAnimationManager( mAnimatedSprite, this );
		GameObject lCamera = GameObject.FindGameObjectWithTag( "MainCamera" );
		// Camera y minus the orthographic half-height; a camera at y 0 with size 300 gives -300.
		mvMinY = lCamera.transform.position.y - lCamera.camera.orthographicSize;

		// Same reason as the speed guard: UpdateZAndScale overwrites z, so only the first z is the
		// base.
		if ( !mvBaseZInitialized )
		{
			mvBaseZ = transform.position.z;
			mvBaseZInitialized = true;
		}

		mZYRelation = GameManager.sInstance.mZYRelation;

		UpdateZAndScale();

		// A fresh list drops any callbacks queued before this Setup.
		mvDestinationCallbacks = new List<ReachDestinationCallback>();

		if ( mBodyExpression != null )
		{
			mBodyExpression.Startup();
			mBodyExpression.gameObject.SetActive( false );
		}

		if ( mBodyExpressionBack != null )
		{
			mBodyExpressionBack.Startup();
			mBodyExpressionBack.gameObject.SetActive( false );
		}
	}

	public virtual void CustomUpdate()
	{
	}

	/// <summary>
	/// Converts mMovementDirection to degrees in [0, 360). Atan2 gives radians in (-π, π], and
	/// negative values get a full turn added. For (-1, -1), -2.356 rad plus 6.283 is 3.927 rad,
	/// which is 225°. When x is exactly 0 only the sign of y matters, so a zero vector yields 270.
	/// </summary>
	protected void UpdateDirectionAngle()
	{
		if ( mMovementDirection.x == 0 )
		{
			if ( mMovementDirection.y > 0 )
			{
				mDirectionAngle = 90f;
			}
			else
			{
				mDirectionAngle = 270f;
			}
		}
		else
		{
			mDirectionAngle = Mathf.Atan2( mMovementDirection.y, mMovementDirection.x );
			if ( mDirectionAngle < 0 ) // Not normalized
			{
				mDirectionAngle += 360 * Mathf.Deg2Rad;
			}

			mDirectionAngle *= Mathf.Rad2Deg;
		}
	}
	
	/// <summary>
	/// Sets depth from the distance to the camera bottom, then scale and speed from ScaleSystem.
	/// With base z 0, bottom -300, y -100 and relation 0.01, z is 2, so characters higher on screen
	/// get larger z. A scale of 0.5 with original speed 100 gives mSpeed 50. A result of -1 leaves
	/// scale and speed unchanged.
	/// </summary>
	public void UpdateZAndScale()
	{
		float lZ = mvBaseZ + Mathf.Abs( mvMinY - transform.position.y ) * mZYRelation;
		mTransform.position = new Vector3( transform.position.x, transform.position.y, lZ );

		float lScale = ScaleSystem.ScaleAt( mTransform.position );
		if ( lScale == -1 )
		{
			return;
		}

		mTransform.localScale = new Vector3( lScale, lScale, transform.localScale.z );
		mSpeed = lScale * mvOriginalSpeed;
	}

	public virtual void SetStatus( bool status )
	{
		mEnabled = status;

		if ( !status )
		{
			// Disabling halts pending movement by moving the index past the end; unlike CancelPath
			// this fires no destination callbacks and keeps mPath.
			if ( mPathIndex < mPath.Length )
			{
				mPathIndex = mPath.Length; // Cancel movement
				mMovementDirection = Vector3.zero;
				UpdateDirectionAngle();
				mAnimationMgr.UpdateAnimation();
			}
		}
	}

	public void SetPosition( Vector3 position )
	{
		mvLastTarget = position;
		mTransform.position = position;
		UpdateZAndScale();
	}

	/// <summary>
	/// Replaces any current path and restarts at its first point. letPlayerBreak false marks the
	/// destination as forced until ReachDestinationActions clears it. Callbacks accumulate, so
	/// every callback added since the last ReachDestinationActions runs when this path ends.
	/// </summary>
	public void SetPath( Vector3[] path, bool letPlayerBreak, ReachDestinationCallback callback = null )
	{
		mPathIndex = 0;
		mPath = path;
		mForcedDestination = !letPlayerBreak;
		if ( mPath.Length > 0 )
		{
			// Initial direction from the current position to the first point; an empty path keeps
			// the previous value.
			mpPathLastDirection = mPath[0] - transform.position;
		}

		if ( callback != null )
		{
			if ( mvDestinationCallbacks == null )
			{
				mvDestinationCallbacks = new List<ReachDestinationCallback>();
			}
			mvDestinationCallbacks.Add( callback );
		}
	}

	public void CancelPath()
	{
		if ( mPath != null )
		{
			mPathIndex = mPath.Length;
			mPath = new Vector3[0];
		}
		// Callbacks run with cancelled true, and the last target becomes the current position.
		ReachDestinationActions( true );
	}

	public void ReachDestinationActions( bool cancelled = false )
	{
		mForcedDestination = false;
		mPath = new Vector3[0];
		mPathIndex = 0;

		// Callbacks
		if ( mvDestinationCallbacks == null )
		{
			return;
		}

		// The list is swapped out before the callbacks run, so a callback that starts a new path
		// with its own callback queues it for that path and doesn't fire it in this loop.
		// Callbacks run newest first.
		List<ReachDestinationCallback> lCallbacks = mvDestinationCallbacks;
		mvDestinationCallbacks = new List<ReachDestinationCallback>();
		for ( int i = lCallbacks.Count - 1; i >= 0; i-- )
		{
			lCallbacks[i]( cancelled );
		}
		lCallbacks.Clear();

		if ( cancelled )
		{
			mvLastTarget = mTransform.position; // Fix us in the place we were? 
		}
	}

	public void SwitchToTalk( IEvent.EventMode eventMode = IEvent.EventMode.LOOK, InteractiveZone zone = null, SwitchToTalkCallback callback = null )
	{
		SwitchToTalk( !IsInTalkMode(), eventMode, zone, callback );
	}

	/// <summary>
	/// puppetMode true enters talk mode and false leaves it. A request that matches the current
	/// state only runs the callback at once. Otherwise the callback is stored and runs when the
	/// expression's activation or deactivation completes, or at once when entering and no
	/// expression exists for the chosen side.
	/// </summary>
	public virtual void SwitchToTalk( bool puppetMode, IEvent.EventMode eventMode = IEvent.EventMode.LOOK, InteractiveZone zone = null, SwitchToTalkCallback callback = null )
	{
		if ( puppetMode != !IsInTalkMode() )
		{ // They are not switching
			if ( callback != null )
			{
				callback();
			}
			return;
		}

		mvSwitchToTalkCallback = callback;
		CharacterAnimationManager.LookDirection lLookDir = mAnimationMgr.GetLookingDirection();

		if ( puppetMode )
		{ // We are going to talk mode. Activate body expression
			lLookDir = CorrectLookDirection( lLookDir, eventMode, zone );

			if ( lLookDir == CharacterAnimationManager.LookDirection.BACK_LEFT ||
				 lLookDir == CharacterAnimationManager.LookDirection.BACK_RIGHT )
			{
				mvCurrentBodyExpression = mBodyExpressionBack;
			}
			else
			{
				mvCurrentBodyExpression = mBodyExpression;
			}

			// Without an expression for this side the switch is abandoned: the character stays out
			// of talk mode and keeps its path, but the caller is still notified.
			if ( mvCurrentBodyExpression == null )
			{
				if ( mvSwitchToTalkCallback != null )
				{
					mvSwitchToTalkCallback();
					mvSwitchToTalkCallback = null;
				}
				return;
			}

			mAnimationMgr.SetTalkMode( lLookDir ); // Set animation based on direction
			mAnimationMgr.mEnabled = false;
			mvCurrentBodyExpression.SetActive( true, WaitForbodyExpressionActivate, false );
			mvCurrentBodyExpression.SetDirection( lLookDir );
			// Movement halts first, then CancelPath fires any destination callbacks with cancelled
			// true.
			SetStatus( false );
			CancelPath();// Cancel any path
		}
		else
		{ // We are going to puppet mode
			if ( mvCurrentBodyExpression != null )
			{
				mvCurrentBodyExpression.SetActive( false, WaitForBodyExpressionDeactivate, false );
				mvCurrentBodyExpression.SetDirection( lLookDir );	// There is a pop when last direction is different from current direction
			}
			// It's not necessary to clean ore change anything in the mAnimationMgr, as its OnUpdate checks if NPC is in TalkMode
			mAnimationMgr.mEnabled = true;
		}
	}

	/// <summary>
	/// Completion handler for leaving talk mode. It shows the sprite again, which IsInTalkMode
	/// reads as out of talk mode, re-enables the controller and then runs the stored callback once.
	/// </summary>
	public void WaitForBodyExpressionDeactivate()
	{
		SetRendererStatus( true );
		SetStatus( true );

		if ( mvSwitchToTalkCallback != null )
		{
			mvSwitchToTalkCallback();
			mvSwitchToTalkCallback = null;
		}
	}

	/// <summary>
	/// Completion handler for entering talk mode; pending pupil-follow work runs before the stored
	/// callback.
	/// </summary>
	public void WaitForbodyExpressionActivate()
	{
		ExecutePendingPupilsFollow();
		if ( mvSwitchToTalkCallback != null )
		{
			mvSwitchToTalkCallback();
			mvSwitchToTalkCallback = null;
		}
	}

	/// <summary>
	/// Returns the incoming direction unless the zone overrides it for this event mode. With
	/// mOverrideObjectCenter set, the quadrant comes from the position relative to mObjectCenter:
	/// lower y faces back and greater x faces left. A character at (120, 40) with center (100, 80)
	/// gets BACK_LEFT, and an x equal to the center's keeps the incoming direction. Otherwise only
	/// front and back flip against the mode's position y, and left or right is kept.
	/// </summary>
	protected CharacterAnimationManager.LookDirection CorrectLookDirection( CharacterAnimationManager.LookDirection lookDirection, IEvent.EventMode eventMode, InteractiveZone zone )
	{
		CharacterAnimationManager.LookDirection lLookDirection = lookDirection;

		if ( zone == null )
		{
			return lLookDirection;
		}

		if ( ( zone.mOverrideLookDirection && eventMode == IEvent.EventMode.LOOK ) || 
			 ( zone.mOverridePickDirection && eventMode == IEvent.EventMode.USE ) ||
			 ( zone.mOverrideTalkDirection && eventMode == IEvent.EventMode.TALK ) )
		{ // The designer has specify information to override look direction
			float lCenter = zone.mGoToLookPosition.y;

			if ( eventMode == IEvent.EventMode.USE )
			{
				lCenter = zone.mGoToPickPosition.y;
			}
			else if ( eventMode == IEvent.EventMode.TALK )
			{
				lCenter = zone.mTalkPosition.y;
			}

			// Override with object center
			if ( zone.mOverrideObjectCenter )
			{
				lCenter = zone.mObjectCenter.y;

				// Character is above the center
				if ( mTransform.position.y < lCenter )
				{
					if ( mTransform.position.x > zone.mObjectCenter.x )
					{
						lLookDirection = CharacterAnimationManager.LookDirection.BACK_LEFT;
					}
					else if ( mTransform.position.x < zone.mObjectCenter.x )
					{
						lLookDirection = CharacterAnimationManager.LookDirection.BACK_RIGHT;
					}
				}
				else
				{
					if ( mTransform.position.x > zone.mObjectCenter.x )
					{
						lLookDirection = CharacterAnimationManager.LookDirection.FRONT_LEFT;
					}
					else if ( mTransform.position.x < zone.mObjectCenter.x )
					{
						lLookDirection = CharacterAnimationManager.LookDirection.FRONT_RIGHT;
					}
				}
			}
			else
			{ // The character is above the desired center
				if ( mTransform.position.y < lCenter )
				{
					if ( lookDirection == CharacterAnimationManager.LookDirection.FRONT_LEFT )
					{
						lLookDirection = CharacterAnimationManager.LookDirection.BACK_LEFT;
					}
					else if ( lookDirection == CharacterAnimationManager.LookDirection.FRONT_RIGHT )
					{
						lLookDirection = CharacterAnimationManager.LookDirection.BACK_RIGHT;
					}
				}
				else // The character is below the desired center
				{
					if ( lookDirection == CharacterAnimationManager.LookDirection.BACK_LEFT )
					{
						lLookDirection = CharacterAnimationManager.LookDirection.FRONT_LEFT;
					}
					else if ( lookDirection == CharacterAnimationManager.LookDirection.BACK_RIGHT )
					{
						lLookDirection = CharacterAnimationManager.LookDirection.FRONT_RIGHT;
					}
				}
			}
		}

		return lLookDirection;
	}

	/// <summary>
	/// Raises the world position by the height times the current orthographic size times the y
	/// scale, then projects it. Height 1.2, size 300 and scale 0.5 raise it by 180.
	/// </summary>
	public Vector3 GetTopScreenPosition()
	{
		Vector3 lThisPositionWorld = gameObject.transform.position;
		lThisPositionWorld.y += mCharacterHeight * Camera2D.sInstance.camera.orthographicSize * mTransform.localScale.y;

		Vector3 lTopScreenPosition = Camera2D.sInstance.camera.WorldToScreenPoint( lThisPositionWorld );

		return lTopScreenPosition;
	}

	/// <summary>
	/// Same offset but with the design orthographic size, so the world point ignores the current
	/// zoom and is not projected.
	/// </summary>
	public Vector3 GetTopPosition()
	{
		Vector3 position = gameObject.transform.position;
		position.y += mCharacterHeight * Camera2D.sInstance.mDesignOrtographicSize * mTransform.localScale.y;
		return position;
	}

	/// <summary>
	/// Visible when the sprite or either expression is shown, but never while CinematicsTheater
	/// reports itself enabled.
	/// </summary>
	public virtual bool IsCharacterVisible()
	{
		return ( mAnimationMgr.mAnimatedSprite.renderer.enabled ||
				 mBodyExpression.gameObject.activeSelf ||
				 mBodyExpressionBack.gameObject.activeSelf ) &&
				 !CinematicsTheater.IsEnabled();
	}

	/// <summary>
	/// Talk mode is read from the walking sprite's renderer alone: hidden means talking.
	/// </summary>
	public virtual bool IsInTalkMode()
	{
		return !mAnimationMgr.mAnimatedSprite.renderer.enabled;
	}

	public virtual void SetRendererStatus( bool status )
	{
		mAnimationMgr.mAnimatedSprite.renderer.enabled = status;
	}

	/// <summary>
	/// Pupil-follow hooks do nothing here; subclasses can override them, and
	/// ExecutePendingPupilsFollow runs when talk mode finishes activating.
	/// </summary>
	public virtual void AddPendingPupilsFollow( Transform target )
	{}

	protected virtual void ExecutePendingPupilsFollow()
	{}

	public virtual void ClearPendingPupilsFollow()
	{
		mPendingPupilsFollow = null;
	}
}
