/// <summary>
/// Changes the shared Camera2D zoom, and optionally its position, when the character crosses this
/// trigger. The four side modes record which side the character entered from. On exit, a side mode
/// zooms to mGoal if the character came in from the opposite side and left through the side the
/// mode names. A crossing the other way resets the zoom, but only if the zoom is away from its base
/// size. INSIDE mode only reacts after CustomAwake has run: it zooms and moves the camera while a
/// SphereCollider is inside, then on exit eases back toward the position captured in CustomAwake.
/// </summary>
public class CameraZoomTrigger : UnityEngine.MonoBehaviour {
	public enum SidesMode {
		LEFT,
		RIGHT,
		UP,
		DOWN,
		INSIDE
	}
	/// <summary>
	/// Set on every entry except an INSIDE sphere entry, and compared with the exit side in
	/// OnTriggerExit.
	/// </summary>
	private bool mvEntranceSideWasLeft;
	private bool mvBottomEntrance;
	private bool mvInitialized;
	public float mGoal = 100f;
	public float mSpeed = 3f;
	public float mAcceleration = 1f;
	public bool mCorrectX;
	public float mTargetPositionX;
	public bool mCorrectY;
	public float mTargetPositionY;
	/// <summary>
	/// Camera position captured in CustomAwake; INSIDE exits ease the camera back toward it.
	/// </summary>
	private UnityEngine.Vector3 mOriginalPosition = UnityEngine.Vector3.zero;
	public SidesMode mMode;
	/// <summary>
	/// Must run before INSIDE mode responds to triggers. If the character already starts inside an
	/// INSIDE volume, the zoom is set straight to mGoal without easing or scaling, and the
	/// corrected axes snap to their targets.
	/// </summary>
	public void CustomAwake()
	{
		mvInitialized = true;
		mOriginalPosition = Camera2D.sInstance.transform.position;
		if (mMode != SidesMode.INSIDE)
		{
			return;
		}
		if (GetComponent<UnityEngine.Collider>().bounds.Contains(CharacterController2D.GetCharacter().transform.position))
		{
			Camera2D.sInstance.SetZoom(mGoal);
			if (mCorrectX || mCorrectY)
			{
				Camera2D.sInstance.transform.position = CalculateTarget();
			}
		}
	}
	private void OnTriggerEnter(UnityEngine.Collider c)
	{
		CharacterController2D characterController2D = c.GetComponent<CharacterController2D>();
		if (characterController2D == null)
		{
			return;
		}
		if (mMode == SidesMode.INSIDE && mvInitialized && c.GetType() == typeof(UnityEngine.SphereCollider))
		{
			// The goal is scaled by base over design orthographic size: with goal 100, base 6 and
			// design 5, ForceZoom receives 120.
			Camera2D.sInstance.ForceZoom(mGoal * (Camera2D.sInstance.mBaseOrthoSize / Camera2D.sInstance.mDesignOrtographicSize), mSpeed, mAcceleration);
			// With only Y corrected, only the vertical position is eased and X stays free. If X is
			// corrected, ForcePosition gets a target whose uncorrected axis keeps the camera's
			// current value.
			if (mCorrectY && !mCorrectX)
			{
				Camera2D.sInstance.ForcePositionY(CalculateTarget().y, mSpeed, mAcceleration);
			}
			else if (mCorrectX || mCorrectY)
			{
				Camera2D.sInstance.ForcePosition(CalculateTarget(), mSpeed, mAcceleration);
			}
		}
		else
		{
			mvEntranceSideWasLeft = c.transform.position.x < base.transform.position.x;
			mvBottomEntrance = c.transform.position.y < base.transform.position.y;
		}
	}
	private void OnTriggerExit(UnityEngine.Collider c)
	{
		CharacterController2D characterController2D = c.GetComponent<CharacterController2D>();
		if (characterController2D == null)
		{
			return;
		}
		bool exitSideIsLeft = c.transform.position.x < base.transform.position.x;
		bool exitSideIsBottom = c.transform.position.y < base.transform.position.y;
		if (mMode == SidesMode.RIGHT)
		{
			// Example for RIGHT: entering with x below the trigger's x and leaving at or beyond it
			// zooms in. The reverse crossing resets only when ZoomWasDone. Leaving on the side the
			// character entered from does nothing.
			if (mvEntranceSideWasLeft && !exitSideIsLeft)
			{
				Camera2D.sInstance.ForceZoom(mGoal, mSpeed, mAcceleration);
			}
			else if (!mvEntranceSideWasLeft && exitSideIsLeft && ZoomWasDone())
			{
				Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
			}
		}
		else if (mMode == SidesMode.LEFT)
		{
			if (!mvEntranceSideWasLeft && exitSideIsLeft)
			{
				Camera2D.sInstance.ForceZoom(mGoal, mSpeed, mAcceleration);
			}
			else if (mvEntranceSideWasLeft && !exitSideIsLeft && ZoomWasDone())
			{
				Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
			}
		}
		else if (mMode == SidesMode.DOWN)
		{
			if (!mvBottomEntrance && exitSideIsBottom)
			{
				Camera2D.sInstance.ForceZoom(mGoal, mSpeed, mAcceleration);
			}
			else if (mvBottomEntrance && !exitSideIsBottom && ZoomWasDone())
			{
				Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
			}
		}
		else if (mMode == SidesMode.UP)
		{
			if (mvBottomEntrance && !exitSideIsBottom)
			{
				Camera2D.sInstance.ForceZoom(mGoal, mSpeed, mAcceleration);
			}
			else if (!mvBottomEntrance && exitSideIsBottom && ZoomWasDone())
			{
				Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
			}
		}
		else if (mMode == SidesMode.INSIDE && mvInitialized && c.GetType() == typeof(UnityEngine.SphereCollider))
		{
			Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
			if (mCorrectY && !mCorrectX)
			{
				Camera2D.sInstance.ForcePositionY(CalculateOriginalposition().y, mSpeed, mAcceleration);
			}
			else if (mCorrectX || mCorrectY)
			{
				Camera2D.sInstance.ForcePosition(CalculateOriginalposition(), mSpeed, mAcceleration);
			}
		}
	}
	/// <summary>
	/// True when the camera's orthographic size differs from the base size, by exact float
	/// comparison.
	/// </summary>
	private bool ZoomWasDone()
	{
		return Camera2D.sInstance.GetComponent<UnityEngine.Camera>().orthographicSize != Camera2D.sInstance.mBaseOrthoSize;
	}
	/// <summary>
	/// Starts from the camera's current position and overrides only the corrected axes.
	/// </summary>
	private UnityEngine.Vector3 CalculateTarget()
	{
		UnityEngine.Vector3 position = Camera2D.sInstance.transform.position;
		if (mCorrectX)
		{
			position.x = mTargetPositionX;
		}
		if (mCorrectY)
		{
			position.y = mTargetPositionY;
		}
		return position;
	}
	/// <summary>
	/// Yields the position captured in CustomAwake on every axis.
	/// </summary>
	private UnityEngine.Vector3 CalculateOriginalposition()
	{
		UnityEngine.Vector3 result = mOriginalPosition;
		if (mCorrectX)
		{
			result.x = mOriginalPosition.x;
		}
		if (mCorrectY)
		{
			result.y = mOriginalPosition.y;
		}
		return result;
	}
}
