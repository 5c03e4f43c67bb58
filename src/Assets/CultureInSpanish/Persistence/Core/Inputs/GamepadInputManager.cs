/*
 * Merges the real mouse and a gamepad's left stick and face buttons into one virtual cursor and
 * one set of button states, updated once per frame. Update picks the active device: stick or A/B
 * activity switches to gamepad mode, and any real mouse movement switches back. In gamepad mode
 * the stick moves the stored cursor, scaled by frame time and screen width and kept inside the
 * camera viewport; in mouse mode the hardware pointer and mouse buttons are copied. Both modes
 * fill the shared left-button array that drives double-click timing, click info and skip checks.
 * The other overrides map gamepad buttons onto base actions.
 */
using UnityEngine;

public class GamepadInputManager : InputManager
{
	/// <summary>
	/// Cursor speed in pixels per second on an 800-pixel-wide screen; Update scales it by the real
	/// width.
	/// </summary>
	public float mMouseDisplacementVelocity = 520.0f;
	/// <summary>
	/// Hardware mouse position from the previous frame; any change from it leaves gamepad mode.
	/// </summary>
	Vector3 mvPreviousMousePosition = Vector3.zero;
	bool mvGamepadActive = true;
	
	System.DateTime mvLastTime;
	float mvPreviousTime;
	float mvDeltaTime;
	
	/// <summary>
	/// Width factor, for example 1600 px wide gives 2, so the cursor moves at 1040 px/s.
	/// </summary>
	float mvBaseResolution_Inv = 1.0f / 800.0f;
	
	public GamepadInputManager()
	{
		mMousePosition				=	Vector3.zero;
		
		// Realtime baseline for the frame delta used while the game is paused.
		mvPreviousTime				=	Time.realtimeSinceStartup;
		
		sInstance = this;
	}
	
	public override void Update()
    {
        float X = Input.GetAxis("L_XAxis_1");
		float Y = Input.GetAxis("L_YAxis_1") * -1.0f;
		
		Camera cam = Camera.mainCamera;
		// While the menu is open, centring and clamping use the menu camera.
		if(MenuController.IsActive())
		{
		    cam = MenuController.GetInstance().GetCamera();
		}

		// Time.deltaTime is zero when timeScale is 0, so elapsed real time keeps the stick cursor
		// moving during pause.
		if(Time.timeScale == 0)
			mvDeltaTime = Time.realtimeSinceStartup - mvPreviousTime;
		else
			mvDeltaTime = Time.deltaTime;

		// On switching to gamepad, a cursor left outside the viewport by the mouse is recentred so
		// the stick can reach it.
		if(!mvGamepadActive && ThereIsGamepadActivity())
		{
			mvGamepadActive = true;
			
			if(cam != null)
			{
				Vector3 mousePos = cam.ScreenToViewportPoint(mMousePosition);
				if(mousePos.x > 1.0f || mousePos.x < 0 || mousePos.y > 1.0f || mousePos.y < 0)
				{
					mMousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
				}
			}
		}
		else if(mvGamepadActive && mvPreviousMousePosition != Input.mousePosition)
		{
			mvGamepadActive = false;
		}
		
		// Reset every frame; set only by a press within DOUBLE_CLICK_TIME of the last recorded
		// click.
		mpIsDoubleClick = false;
		if(!mvGamepadActive)
		{
			mMousePosition				=	Input.mousePosition;
			
			mvRightButtonState			=	Input.GetMouseButtonDown( 1 );
			
			mvLeftButtonStates[0]		= 	Input.GetMouseButtonDown( 0 );
			mvLeftButtonStates[1]		= 	Input.GetMouseButton( 0 );
			mvLeftButtonStates[2]		= 	Input.GetMouseButtonUp( 0 );
		}
		else
		{
			bool releasedButton			= 	Input.GetButtonDown("Y_1");
			// Example: X = 1, delta 0.02 s, speed 520, width 800 gives 10.4 px to the right.
			Vector3 trialPosition		=	mMousePosition + new Vector3(X, Y, 0) * mvDeltaTime * mMouseDisplacementVelocity * (mvBaseResolution_Inv * Screen.width);
			
			if(cam != null)
			{
				Vector3 viewportPoint = cam.ScreenToViewportPoint(trialPosition);
				
				// Axes are checked separately, so at an edge the cursor still slides along it.
				if(viewportPoint.x >= 0.0f && viewportPoint.x <= 1.0f)
					mMousePosition.x = trialPosition.x;
				if(viewportPoint.y >= 0.0f && viewportPoint.y <= 1.0f)
					mMousePosition.y = trialPosition.y;
			}
			else
				mMousePosition			=	trialPosition;
			
			mvLeftButtonStates[0]		= 	Input.GetButtonDown("A_1");
			mvLeftButtonStates[1]		= 	Input.GetButton("A_1");
			mvLeftButtonStates[2]		= 	Input.GetButtonUp("A_1");
			
			mvRightButtonState			=	Input.GetButtonDown("B_1");
		}

		if(mvLeftButtonStates[0])
		{
			if(Time.realtimeSinceStartup - mpLastClickTime <= DOUBLE_CLICK_TIME)
			{
				mpIsDoubleClick = true;
			}

			// A press during an inventory drag does not open a new double-click window.
			if(Inventory.GetInstance() == null || !Inventory.GetInstance().IsDragging())
				mpLastClickTime = Time.realtimeSinceStartup;
		}


		if(mvLeftButtonStates[0])
		{
			mvLeftButtonDownInfo.SetClick(Time.realtimeSinceStartup, mMousePosition);
		}
		
		// The zone test under the cursor runs at most once per IZONE_UPDATE_TIME.
		if(Time.realtimeSinceStartup - mpLastIZoneUpdate > IZONE_UPDATE_TIME)
		{
		    IZonesManager.GetIZonesManager().IsZoneUnderMouse();
			mpLastIZoneUpdate = Time.realtimeSinceStartup;
		}
		
		// Stored after both branches so the next frame detects only fresh mouse movement.
		mvPreviousMousePosition = Input.mousePosition;
		mvPreviousTime = Time.realtimeSinceStartup;
	}
	
	public bool ThereIsGamepadActivity()
	{
		// Only the left stick and A/B count, so X, Y, Start, Back or RB presses leave mouse mode
		// in place.
		return Input.GetAxis("L_XAxis_1") != 0 || Input.GetAxis("L_YAxis_1") != 0 || Input.GetButtonDown("A_1") || Input.GetButton("A_1") || Input.GetButtonDown("B_1") || Input.GetButton("B_1");
	}
	
	public override Vector2 IGetMousePosition()
	{
		return new Vector2(mMousePosition.x, mMousePosition.y);
	}
	
	/// <summary>
	/// This method return a copy of mouse position.
	/// </summary>
	/// <returns></returns>
	public override Vector3 IGetMousePosition3()
	{
		return mMousePosition;
	}
	
	protected override Vector3 IGetRealWorldMousePosition( Camera cam, Vector3 defaultPosition )
	{
		RaycastHit hit;
		// Uses the virtual cursor, so in gamepad mode the ray follows the stick cursor, not the
		// hardware pointer.
		Ray ray = cam.ScreenPointToRay(mMousePosition);
		Vector3 worldPosition = defaultPosition;
		
		// Returns defaultPosition when nothing on mRaycastLayer is hit within 10000 units.
		if (Physics.Raycast(ray, out hit, 10000, mRaycastLayer))
		{
			worldPosition = hit.point;
		}
		
		return worldPosition;
	}

	protected override bool IIsSkipPhrasePressed( int lockNumber )
    {
        if(_IsLocked(lockNumber))
        {
	        return false;
        }
        
        // In gamepad mode mvLeftButtonStates[0] comes from A, so A also skips.
        return Input.GetKeyDown(KeyCode.Comma) || mvLeftButtonStates[0];
    }
    
    protected override bool _GetKeyDown( int lockNumber, KeyCode key )
    {
        if(_IsLocked(lockNumber))
        {
	        return false;
        }
        
        if(key == KeyCode.I && Input.GetButtonDown("Y_1"))
        {
            return true;
        }
        return base._GetKeyDown(lockNumber, key);
    }
    
	protected override bool _IsAidButtonDown()
	{
		if(Input.GetButton("X_1"))
		{
		    return true;
		}
	
		return base._IsAidButtonDown();
	}
	
	protected override bool _IsPauseButtonDown()
	{
	    if(Input.GetButtonDown("Start_1"))
	    {
	        return true;
	    }
	    
	    return base._IsPauseButtonDown();
	}
	
	protected override bool _IsMenuButtonPressed()
	{
		if(Input.GetButtonDown("Back_1"))
		{
		    return true;
		}
	
		return base._IsMenuButtonPressed();
	}
	
	protected override bool _IsEscapePressed()
	{
		// Either RB or Escape; unlike the other overrides there is no base fallback.
		if(Input.GetButtonDown("RB_1"))
		    return true;
		else
		    return Input.GetKeyDown(KeyCode.Escape);
	}
}
