/*
 * Feeds the shared InputManager interface from touch input instead of a mouse, treating the first
 * touch as the pointer. Update, run each frame, records the previous and current touch arrays,
 * detects double taps, copies the first touch's position into mMousePosition, throttles the
 * interaction-zone check and tracks whether the first touch is moving. _GetKeyDown uses that swipe
 * state so an upward drag counts as pressing KeyCode.I. The constructor registers this instance as
 * InputManager.sInstance, so constructing it replaces the active manager.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class TouchscreenInputManager : InputManager
{
	private float mvPreviousTime = 0f;
    private float mvDeltaTime;

    // Swipe variables
    private Touch[] mLastTouches;
    private Touch[] mCurrentTouches;
    private bool mvIsSwipe = false;
    private Touch mvSwipeStartTouch;
    /// <summary>
    /// Fraction of screen height; the constructor turns it into pixels, e.g. 0.25 × 1080 = 270.
    /// </summary>
    private float kSwipeLength = 0.25f; // 1/4 of screen

    public TouchscreenInputManager()
    {
        mMousePosition = Vector3.zero;
        mvPreviousTime = Time.realtimeSinceStartup;

        InputManager.sInstance = this;

        kSwipeLength = Screen.height * kSwipeLength;
    }


    public override void Update()
    {
        Camera vCameraToUse = Camera.mainCamera;
        if (MenuController.IsActive()) 
        {
            vCameraToUse = MenuController.GetInstance().GetCamera();
        }

        //if game is paused update the delta time accordingly
		if (Time.timeScale == 0.0f)
        {
			// With timeScale at zero Time.deltaTime does not advance, so real time since the
			// previous Update is used.
			mvDeltaTime = Time.realtimeSinceStartup - mvPreviousTime;
        }
        else
        {
			mvDeltaTime = Time.deltaTime;
        }

        // Get touch status
        mLastTouches = mCurrentTouches;
        mCurrentTouches = Input.touches;

		if (Input.touchCount > 0 && mCurrentTouches[0].phase == TouchPhase.Ended)
		{
			// A touch ending within DOUBLE_CLICK_TIME of the last recorded tap counts as a double
			// tap.
			if (Time.realtimeSinceStartup - mpLastClickTime <= DOUBLE_CLICK_TIME)
			{
				mpIsDoubleClick = true;
			}

			// During an inventory drag the tap time is not recorded, so the drag's release does
			// not start a double-tap window.
			if (Inventory.GetInstance() == null || !Inventory.GetInstance().IsDragging())
			{
				mpLastClickTime = Time.realtimeSinceStartup;
            }
        }


        // Get the touch position
        // Pick position
        if (Input.touchCount > 0)
        {
            // Without touches the last known position is kept.
            mMousePosition = Input.touches[0].position;
        }

        // Zone-under-pointer check runs at most once per IZONE_UPDATE_TIME seconds.
        if (Time.realtimeSinceStartup - mpLastIZoneUpdate > IZONE_UPDATE_TIME)
        {
            IZonesManager.GetIZonesManager().IsZoneUnderMouse();
            mpLastIZoneUpdate = Time.realtimeSinceStartup;
        }

        if (Input.touchCount > 0)
        {
            // Began stores the swipe origin; only Moved marks a swipe, and any other phase or no
            // touch clears it.
            if (mCurrentTouches[0].phase == TouchPhase.Began)
            {
                mvIsSwipe = false;
                mvSwipeStartTouch = mCurrentTouches[0];
            } else if (mCurrentTouches[0].phase == TouchPhase.Moved) {
                mvIsSwipe = true;
            } else if (mCurrentTouches[0].phase == TouchPhase.Ended) {
                mvIsSwipe = false;
            } else if (mCurrentTouches[0].phase == TouchPhase.Stationary) {
                mvIsSwipe = false;
            } else if (mCurrentTouches[0].phase == TouchPhase.Canceled) {
                mvIsSwipe = false;
            }
        }
        else
        {
            mvIsSwipe = false;
        }

        mvPreviousTime = Time.realtimeSinceStartup;
	}


    public override Vector2 IGetMousePosition()
    {
        return new Vector2(mMousePosition.x, mMousePosition.y);
    }


    public override Vector3 IGetMousePosition3()
    {
        return mMousePosition;
    }

	protected override Vector3 IGetRealWorldMousePosition(Camera cam, Vector3 defaultPosition)
	{
		RaycastHit hit;
		Ray ray = cam.ScreenPointToRay(mMousePosition);

		Vector3 point = defaultPosition;
		// Casts up to 10000 units against mRaycastLayer; without a hit the caller's default
		// position is returned.
		if (Physics.Raycast(ray, out hit, 10000.0f, mRaycastLayer)) 
		{
			point = hit.point;
		}
		
		return point;
	}

    protected override bool IIsSkipPhrasePressed(int lockNumber)
    {
        if (_IsLocked(lockNumber)) { return false; }

        // Lifting the first touch skips a phrase, as does the comma key.
        return Input.GetKeyDown(KeyCode.Comma) || (mCurrentTouches != null && mCurrentTouches.Length > 0 && mCurrentTouches[0].phase == TouchPhase.Ended);
    }

    protected override bool _GetKeyDown(int lockNumber, KeyCode key)
    {
        if (_IsLocked(lockNumber)) { return false; }

        if (key == KeyCode.I)
        {
            if (IsInventorySwipe())
            {
                return true;
            }
        }

        return base._GetKeyDown(lockNumber, key);
    }

    protected bool IsInventorySwipe()
    {
        if (!mvIsSwipe
            || mLastTouches == null || mLastTouches.Length == 0) {
            return false;
        }

        // Touch y grows upward, so this is an upward drag longer than kSwipeLength, measured to
        // last frame's position.
        if (mLastTouches[0].position.y - mvSwipeStartTouch.position.y > kSwipeLength)
        {
            // Clearing the touch arrays and swipe flag makes this check fail until Update reads
            // the touches again.
            mCurrentTouches = null;
            mLastTouches = null;
            mvIsSwipe = false;

            return true;
        }

        return false;
    }
}
