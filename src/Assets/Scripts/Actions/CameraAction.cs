/*
 * Serializable action chosen by mMode that drives camera movement, fades, zoom, cinematic
 * switching, cursor and inventory locks, notifications and black-screen text. The four data fields
 * are shared between modes, and the constructors pack each mode's parameters into them. So mZoom
 * also holds the MOVE ease-in and the CAM_TEXT id, and mVector3.z holds the MOVE ease-out. Execute
 * dispatches on mMode, and each mode ends in one of three ways: through an end callback when
 * mWaitForActionEnd is set and the mode supports one, through a delayed end when mEndWaitSeconds
 * is positive, or by calling OnFinish at once. SkipExecute applies each mode's end state
 * instantly, and OnAbort uses it for every skip mode except CLICK.
 */
using UnityEngine;

[System.Serializable]
public class CameraAction : IAction
{
    public enum Mode
    {
        MOVE,
        FADE,
        ZOOM,
        POSITION,
        CINEMATIC,
        CURSOR_DISABLE,
        INVENTORY_DISABLE,
        NOTIFICATION_STATE,
        CAM_TEXT
    };
    
    public Mode mMode;
    
    /// <summary>
    /// On/off switch whose meaning depends on mMode: fade in, cinematic on, show text, or the value
    /// passed to the lock and notification calls.
    /// </summary>
    public bool mBoolean;
    
    public float mTime; // required for fade
    public float mZoom; // required for zoom
    
    public Vector3 mVector3; // required for a 3d vector

	public CameraAction() { }

	public CameraAction( bool cinematic ) 
	{
		mMode = Mode.CINEMATIC;
		mBoolean = cinematic;			
	}
	
	public CameraAction( bool status, Mode mode ) 
	{
		mMode = mode;
		mBoolean = status;			
	}
    
    /// <summary>
    /// Example: destination (10, 5, 0), easeIn 0.3 and easeOut 0.7 are stored as mVector3 (10, 5,
    /// 0.7) and mZoom 0.3.
    /// </summary>
    public CameraAction( Vector3 destination, float time, float easeIn, float easeOut ) 
    {  
        mMode = Mode.MOVE;
        
        mVector3 = destination;
        mTime = time;
        mZoom = easeIn;
        mVector3.z = easeOut;
    }
    
    public CameraAction( bool fadeIn, float time )
    {
        mMode = Mode.FADE;
        
        mBoolean = fadeIn;
        mTime = time;
    }   

    public CameraAction( bool showText, int textId, float fadeTime )
    {
        mMode = Mode.CAM_TEXT;

        mBoolean = showText;
        // The text id is stored as a float and cast back with (int) in CamTextMode; a float holds
        // integers exactly up to 16777216.
        mZoom = (float)textId;
        mTime = fadeTime;
    }  
    
    /// <summary>
    /// parameters.x and parameters.y are passed as the zoom easing arguments; a negative zoom means
    /// restoring the original 2D zoom.
    /// </summary>
    public CameraAction( float zoom, float time, Vector3 parameters = new Vector3() )
    {
        mMode = Mode.ZOOM;
        
        mZoom = zoom;
        mTime = time;
        mVector3 = parameters;
    } 	

    public CameraAction( Vector3 position ) 
	{
		mMode = Mode.POSITION;
		mVector3 = position;			
	}
    
    /// <summary>
    /// Copies every mode field, then passes the clone to BaseClone for the IAction part.
    /// </summary>
    public override IAction Clone()
    {
        CameraAction clone = new CameraAction();

        clone.mMode = mMode;
        clone.mBoolean = mBoolean;
        
        // fading
        clone.mTime = mTime;
        clone.mZoom = mZoom;
        
        clone.mVector3 = mVector3;

        IAction baseInterface = clone;
        BaseClone( ref baseInterface );

        return clone;
    }
    
	public override void Execute( IEvent.EventMode eventMode, int parentEventID, InteractiveZone zone = null )
	{
        base.Execute( eventMode, parentEventID, zone );
        
		switch ( mMode )
		{
            case Mode.MOVE              : MoveMode();                   break;
		    case Mode.FADE				: FadeMode();					break;
		    case Mode.ZOOM              : ZoomMode();                   break;
            case Mode.POSITION          : PositionMode();               break;
            case Mode.CINEMATIC         : CinematicMode();              break;
			case Mode.CURSOR_DISABLE	: CursorDisableMode();			break;
			case Mode.INVENTORY_DISABLE	: InventoryDisableMode();		break;
			case Mode.NOTIFICATION_STATE: NotificationStateMode();		break;
			case Mode.CAM_TEXT			: CamTextMode();				break;
		}
	}

    private void MoveMode()
    {
        // Only MOVE, FADE and ZOOM honour mWaitForActionEnd, by passing OnFinish as the end
        // callback. The other modes finish by delay or immediately.
        if ( mWaitForActionEnd )
        {
            // The destination vector still carries the ease-out in z, which is also passed as the
            // separate ease-out argument.
            CinematicCamera.sInstance.MoveWithEasing( mVector3, mTime, new Vector2(), mZoom, mVector3.z, new CinematicCamera.EndActionCallback( OnFinish ) );
            return;
        }

        CinematicCamera.sInstance.MoveWithEasing( mVector3, mTime, new Vector2(), mZoom, mVector3.z, null );
        
        if ( mEndWaitSeconds > 0.0f )
        {
            GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
        }
        else
        {
            OnFinish();
        }
    }
    
    private void FadeMode()
    {
	    if ( mWaitForActionEnd )
        {
	        if ( mBoolean )
	            SecondaryCamera.sInstance.FadeIn( mTime, new SecondaryCamera.EndActionCallback( OnFinish ) );
	        else
	            SecondaryCamera.sInstance.FadeOut( mTime, new SecondaryCamera.EndActionCallback( OnFinish ) );
            return;
        }

        if ( mBoolean )
	        SecondaryCamera.sInstance.FadeIn( mTime, null );
	    else
	        SecondaryCamera.sInstance.FadeOut( mTime, null );
        
        if ( mEndWaitSeconds > 0.0f )
        {
            GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
        }
        else
        {
            OnFinish();
        }       
    }
    
    private void ZoomMode()
    {
        // The stored zoom is scaled by Camera2D.GetOrthoConvertRatio(); for example, a ratio of
        // 0.5 turns mZoom 2 into 1. The scaled value goes unused when mZoom is negative.
        float zoom = Camera2D.GetOrthoConvertRatio() * mZoom;
        
        if ( mWaitForActionEnd )
        {
            if ( mZoom < 0.0f )    // original 2d zoom
                CinematicCamera.sInstance.RestoreZoomEasing( mTime, mVector3.x, mVector3.y, new CinematicCamera.EndActionCallback( OnFinish ) );
            else
                CinematicCamera.sInstance.ZoomEasing( zoom, mTime, mVector3.x, mVector3.y, new CinematicCamera.EndActionCallback( OnFinish ) );
            return;
        }
        else
        {
            if ( mZoom < 0.0f )    // original 2d zoom
                CinematicCamera.sInstance.RestoreZoomEasing( mTime, mVector3.x, mVector3.y, null );
            else
                CinematicCamera.sInstance.ZoomEasing( zoom, mTime, mVector3.x, mVector3.y, null );
        }
        
        if ( mEndWaitSeconds > 0.0f )
        {
            GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
        }
        else
        {
            OnFinish();
        }
    }
    
    private void PositionMode()
    {
        CinematicCamera.sInstance.SetPosition( mVector3 );
        
        if ( mEndWaitSeconds > 0.0f )
        {
            GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
        }
        else
        {
            OnFinish();
        }
    }

    /// <summary>
    /// Switches to the cinematic camera or the 2D camera according to mBoolean; SkipExecute makes
    /// the same switch.
    /// </summary>
    private void CinematicMode()
    {   
        if ( mBoolean )
            Camera2D.sInstance.SwitchToCinematic();
        else
            Camera2D.sInstance.SwitchToCamera2D();
        
        if ( mEndWaitSeconds > 0.0f )
        {
            GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
        }
        else
        {
            OnFinish();
        }
    }

	private void CursorDisableMode()
	{
		// mBoolean and its negation are the two arguments. SkipExecute repeats the same call, so
		// skipping gives the same result as running.
		Cursor.SetInstanceLockedStatus( !mBoolean, mBoolean );

		if( mEndWaitSeconds > 0.0f )
		{
			GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
		}
		else
		{
			OnFinish();
		}
	}

	private void InventoryDisableMode()
	{
		Inventory.SetInstanceLockedStatus( !mBoolean, mBoolean );		

		if( mEndWaitSeconds > 0.0f )
		{
			GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
		}
		else
		{
			OnFinish();
		}
	}

	private void NotificationStateMode()
	{
		Inventory.GetInstance().SetNotificationStatus( mBoolean );
		
		if( mEndWaitSeconds > 0.0f )
		{
			GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
		}
		else
		{
			OnFinish();
		}
	}

	private void CamTextMode()
	{
		if ( mBoolean ) {
			// Shows the text id stored in mZoom, with mTime as the fade time; SkipExecute uses a
			// fade time of 0.
			BlackScreenText.Show( (int)mZoom, mTime );
		} else {
			BlackScreenText.Hide( mTime );
		}

		if ( mEndWaitSeconds > 0.0f )
		{
			GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
		}
		else
		{
			OnFinish();
		}
	}
    
    /// <summary>
    /// Jumps straight to the end state of each mode with no easing or fade time, after
    /// base.SkipExecute.
    /// </summary>
    public override void SkipExecute()
    {
        base.SkipExecute();
        
        switch ( mMode )
        {
            // Keeps the camera's current z, since for MOVE mVector3.z holds the ease-out.
            case Mode.MOVE              : CinematicCamera.sInstance.SetPosition( new Vector3( mVector3.x, mVector3.y, CinematicCamera.sInstance.transform.position.z ) ); break;
		    // A finished fade-in leaves the fade value at 0, and a finished fade-out leaves it at
		    // 1.
		    case Mode.FADE				: SecondaryCamera.sInstance.SetFadeValue( mBoolean ? 0.0f : 1.0f );    break;
		    case Mode.ZOOM              : if ( mZoom < 0.0f ) CinematicCamera.sInstance.RestoreZoom( 0.0f ); else CinematicCamera.sInstance.Zoom( Camera2D.GetOrthoConvertRatio() * mZoom, 0.0f, null ); break;
            case Mode.POSITION          : CinematicCamera.sInstance.SetPosition( mVector3 );			    break;
            case Mode.CINEMATIC         :
            
	            if ( mBoolean )
	                Camera2D.sInstance.SwitchToCinematic();
	            else
	               Camera2D.sInstance.SwitchToCamera2D();
	            break;
			case Mode.CURSOR_DISABLE	: Cursor.SetInstanceLockedStatus( !mBoolean, mBoolean );		 break;
			case Mode.INVENTORY_DISABLE	: Inventory.SetInstanceLockedStatus( !mBoolean, mBoolean );	 break;
			case Mode.NOTIFICATION_STATE: Inventory.GetInstance().SetNotificationStatus( mBoolean ); break;
			case Mode.CAM_TEXT			: if ( mBoolean ) BlackScreenText.Show( (int)mZoom, 0.0f ); else BlackScreenText.Hide( 0.0f ); break;
        }
    }
    
	/// <summary>
	/// A click skip returns without skipping or calling the base abort; other modes jump to the end
	/// state first.
	/// </summary>
	public override void OnAbort( IAction.SkipMode mode )
	{
        if ( mode == IAction.SkipMode.CLICK )
            return;
        
        SkipExecute();
        
        base.OnAbort( mode );
	}
	
	public override string GetDescription()
	{
		string s = string.Empty;
		
		s = mMode.ToString();
        
        s = s + " " + base.GetDescription();
        
        // CURSOR_DISABLE and INVENTORY_DISABLE add nothing after the mode name and the base
        // description.
        switch ( mMode )
        {
            case Mode.MOVE:
                s = s + " " + mVector3;
                break;
            case Mode.FADE:
                s = s + " " + mBoolean + " " + mTime;
                break;
            case Mode.ZOOM:
                s = s + " " + mZoom + " " + mTime;
                break;

            case Mode.POSITION:

                s = s + " " + mVector3;
                break;

            case Mode.CINEMATIC:
                s = s + " " + mBoolean;
                break;
			case Mode.NOTIFICATION_STATE:
				s = s + " " + mBoolean;
				break;
			case Mode.CAM_TEXT:
				s = s + " " + mBoolean + " " + mZoom;
				break;
        }
        
        return s;
	}
    
	#region XML

	// serialization
	
    public override void WriteToXml()
    {
        // Writes a CameraAction element holding the base data followed by the five camera fields.
        Persistence persistence = Persistence.GetInstance();
        persistence.StartElement("CameraAction");
        
        base.WriteToXml();
        
        // The mode is written as its integer value and read back with int.Parse.
        persistence.WriteString( "mMode", (int)mMode );
        persistence.WriteString( "mTime", mTime );
        persistence.WriteString( "mZoom", mZoom );
        persistence.WriteString( "mBoolean", mBoolean );
        persistence.WriteString( "mVector3", mVector3 );
        
        persistence.EndElement();
    }
    
    public static CameraAction ReadFromXml()
    {	
        CameraAction action = new CameraAction();
        Persistence persistence = Persistence.GetInstance();

        action.mMode = (Mode)( int.Parse( persistence.ReadElementValue("mMode") ) );
        // Floats are parsed with the invariant culture, so a decimal point is expected whatever
        // the system locale.
        action.mTime = float.Parse( persistence.ReadElementValue("mTime"), System.Globalization.CultureInfo.InvariantCulture );
        action.mZoom = float.Parse( persistence.ReadElementValue("mZoom"), System.Globalization.CultureInfo.InvariantCulture );
        // Any stored text other than "0" reads as true.
        action.mBoolean = persistence.ReadElementValue("mBoolean") == "0" ? false : true;

        action.mVector3 = Helpers.ParseVector3( persistence.ReadElementValue("mVector3") );
        
        return action;
    }

	#endregion
}
