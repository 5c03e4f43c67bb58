/*
 * Drives an in-game pointer made of a tk2d animated sprite and a tk2d text label. There are two
 * prefab instances, classic and casual, and the static sInstance holds the active one.
 * StartCursors loads the prefabs from Resources and runs Startup on each, then calls
 * SetCurrentCursor, which shows only the chosen cursor and tells ActionMenu which mode is in use.
 * The static helpers forward to sInstance and do nothing while it is null. CustomUpdate is not a
 * Unity message, so something outside must call it; each call picks the sprite and label from the
 * zone under the mouse, moves the cursor to the mouse and places the label so it stays on screen.
 */
using UnityEngine;

public class Cursor : MonoBehaviour
{
    /// <summary>
    /// World z given to the cursor each time it is moved, by SetPosition and by CustomUpdate,
    /// replacing whatever depth ScreenToWorldPoint returns.
    /// </summary>
    public static float     sZDepth                 = -5.1f;
    /// <summary>
    /// Key of the GameConfiguration bool that selects the casual cursor; IsCasualCursorActive reads
    /// it and SetCasualCursorActive writes it.
    /// </summary>
    public static string    kCasualCursorString     = "CasualCursorActive";

    /// <summary>
    /// Sprite names in the tk2d collection. Startup copies the normal one into the sprite that
    /// RestoreTexture returns to, the hover one is shown over ordinary zones, and TextPositioning
    /// compares the door one with the sprite currently shown to choose the door offsets.
    /// </summary>
    public string       mNormalCursor   = "puntero a";
    public string       mHoverCursor    = "puntero b";
    public string       mDoorCursor     = "puntero c";
    /// <summary>
    /// Label offsets in the text transform's local space, one for each of the four screen areas
    /// TextPositioning tells apart, each with a door variant: no suffix is the default area, 1 is
    /// near the bottom, 2 is near the right edge, 3 is the bottom right corner.
    /// </summary>
    public Vector3      mTextPosition   = new Vector3( 95.3f, -78.5f, 0f );
    public Vector3      mTextPositionDoor = new Vector3( 4.5f, -122.9f, 0f );
    public Vector3      mTextPosition2  = new Vector3( -24.7f, -78.5f, 0f );
    public Vector3      mTextPositionDoor2 = new Vector3( -55.8f, -59.6f, 0f );
    public Vector3      mTextPosition1  = new Vector3( 95.3f, -16.6f, 0f );
    public Vector3      mTextPositionDoor1 = new Vector3( 0f, 55.7f, 0f );

    public Vector3      mTextPosition3  = new Vector3( -15.8f, -11.8f, 0f );
    public Vector3      mTextPositionDoor3 = new Vector3( -64.7f, 24.8f, 0f );

    /// <summary>
    /// Viewport thresholds: x above 0.9 counts as the right edge and y below 0.1 as the bottom
    /// edge, so a mouse at viewport (0.95, 0.05) uses mTextPosition3 or mTextPositionDoor3.
    /// </summary>
    public Vector2      mMouseBorderPercent = new Vector2( 0.9f, 0.1f );
    public tk2dAnimatedSprite  mSprite;
    public tk2dTextMesh mTextMesh;

    /// <summary>
    /// CustomUpdate returns at once while mStatus is false, and SetStatus ignores every call while
    /// mLocked is set.
    /// </summary>
    protected bool  mStatus             = true;
    protected bool  mLocked             = false;

    protected string    mvOriginalSprite    = "puntero a";
    /// <summary>
    /// Idle sprite that CustomUpdate applies, together with mvQuaternion, when no zone is hovered;
    /// FixHover, FixDoor and SetTexture change it.
    /// </summary>
    protected string    mvCurrentTexture    = "puntero a";
    /// <summary>
    /// Only x is filled, with the mesh width of the last nonempty label; TextPositioning subtracts
    /// the vector to pull the label left.
    /// </summary>
    protected Vector3   mvLastTextSize      = Vector3.zero;
    /// <summary>
    /// Text queued by _SetText, written to the mesh on the next CustomUpdate; the flag starts true,
    /// so the first update commits an empty label.
    /// </summary>
    protected bool      mvHasPendingText    = true;
    protected string    mvPendingText       = string.Empty;
    /// <summary>
    /// Rotation applied with mvCurrentTexture while nothing is hovered; FixDoor sets it and
    /// RestoreTexture resets it to identity.
    /// </summary>
    protected Quaternion mvQuaternion       = Quaternion.identity;

    /// <summary>
    /// sInstance is the cursor every static helper acts on; the other two are the candidates
    /// SetCurrentCursor switches between.
    /// </summary>
    protected static Cursor sInstance           = null;
    protected static Cursor sClassicCursor      = null;
    protected static Cursor sCasualCursor       = null;

    protected tk2dSpriteCollectionData  mvOriginalCollection;
    protected Transform                 mvTransform;
    protected Transform                 mvCursorTransform;
    protected Transform                 mvTextTransform;
    protected Camera                    mvCamera;

    /// <summary>
    /// Set once the door animation has started, so later calls do not restart it; StopDoorAnimation
    /// clears it, and so does CustomUpdate on the first call after the pointer leaves a door zone.
    /// </summary>
    protected bool                      mvIsDoorTexture     = false;

    /// <summary>
    /// Receives zone and drop events; the static setters store the same listener on both cursors,
    /// so switching cursors keeps it.
    /// </summary>
    protected CursorEventListener       mpCursorEventListener = null;
    
    //////////////////////////////////
    // STATIC METHODS
    //////////////////////////////////

    public static void SetCurrentCursor( bool classic )
    {
        // Visibility changes only when both cursors exist, but ActionMenu is told the casual state
        // in every case.
        if( sClassicCursor != null && sCasualCursor != null )
        {
            if( classic )
            {
                sInstance = sClassicCursor;
                sClassicCursor._SetVisibility( true, true );
                sCasualCursor._SetVisibility( false, false );
            }
            else
            {
                sInstance = sCasualCursor;
                sClassicCursor._SetVisibility( false, false );
                sCasualCursor._SetVisibility( true, true );
            }
        }

        // Avisar al hud
        ActionMenu.SetCasualCursorStatus( !classic );
    }

    public static void SetCursorEventListener( CursorEventListener listener )
    {
        if( sClassicCursor != null )        { sClassicCursor.mpCursorEventListener = listener; }
        if( sCasualCursor != null )         { sCasualCursor.mpCursorEventListener = listener; }
    }
    
    public static void RemoveCursorEventListener()
    {
        if( sClassicCursor != null )        { sClassicCursor.mpCursorEventListener = null; }
        if( sCasualCursor != null )         { sCasualCursor.mpCursorEventListener = null; }
    }

    public static Cursor GetCursor()
    {       
        return sInstance;
    }
    
    /// <summary>
    /// Creates and starts any cursor that does not yet exist, then activates the one that matches
    /// the stored casual setting. If a loaded instance is null, it logs and returns before
    /// SetCurrentCursor runs.
    /// </summary>
    public static void StartCursors()
    {
        bool    casual    = IsCasualCursorActive();
        
        // Arrancar el cursor clasico
        if( sClassicCursor == null )
        {
            Transform   prefab  = (Transform)Instantiate( Resources.Load( "CursorPrefab", typeof( Transform ) ) );
            
            if( prefab == null )
            {
                Debug.Log( "Cursor not found" );
                return;
            }
            
            // The classic cursor gets the flag set when casual mode is off, and the casual one
            // below gets the opposite flag.
            prefab.GetComponent<Cursor>().Startup( !casual );
            
        }
        
        // Arrancar el cursor casual
        if( sCasualCursor == null )
        {
            Transform   prefab  = (Transform)Instantiate( Resources.Load( "CasualCursorPrefab", typeof( Transform ) ) );
        
            if( prefab == null )
            {
                Debug.Log( "Cursor not found" );
                return;
            }
            
            prefab.GetComponent<Cursor>().Startup( casual );
        }

        SetCurrentCursor( !casual );
	}

    public static void SetInstanceStatus( bool status )
    {
        if( sInstance == null )
        {
            return;
        }

        sInstance.SetStatus( status );
    }
    
    /// <summary>
    /// The lock is cleared first so SetStatus does not ignore the change; the requested lock is
    /// applied afterwards, so later SetInstanceStatus calls are ignored until the lock is cleared
    /// again.
    /// </summary>
    public static void SetInstanceLockedStatus( bool status, bool lockIt )
    {
        if( sInstance == null )
        {
            return;
        }

        // bloqueo numero 1
        sInstance.SetLock( false );
        
        sInstance.SetStatus( status );

        // bloqueo numero 2
        sInstance.SetLock( lockIt );
    }

    public static void SetVisibility( bool cursor, bool text )
    {
        if( sInstance == null )
        {
            return;
        }

        sInstance._SetVisibility( cursor, text );
    }

    public static void SetHoverTexture( bool status )
    {
        if( sInstance == null )
        {
            return;
        }

        sInstance._SetHoverTexture( status );
    }

    public static void SetDoorTexture( float rotation )
    {
        if( sInstance == null )
        {
            return;
        }

        sInstance._SetDoorTexture( rotation );
    }

    /// <summary>
    /// Queues the text until the next CustomUpdate; ImmediateSetText below writes it to the mesh at
    /// once.
    /// </summary>
    public static void SetText( string text )
    {
        if( sInstance == null )
        {
            return;
        }

        sInstance._SetText( text );
    }

    public static void ImmediateSetText( string text )
    {
        if( sInstance == null )
        {
            return;
        }

        sInstance._ImmediateSetText( text );
    }

    public static bool IsCasualCursorActive()
    {
        return( GameConfiguration.GetBool( kCasualCursorString ) );
    }
    
    public static void SetCasualCursorActive( bool casual )
    {
        GameConfiguration.SetBool( kCasualCursorString, casual );
    }

    //////////////////////////////////
    // INSTANCE METHODS
    //////////////////////////////////
    public virtual void Startup( bool enableOnStartup=true )
    {
        // Registers this object as the classic cursor and caches its transforms; mSprite and
        // mTextMesh must be assigned on the prefab, or the lines below fail.
        sClassicCursor          = this;
        
        mvTransform = transform;
        mvCursorTransform    = mSprite.transform;
        mvTextTransform = mTextMesh.transform;

        mStatus = true;

        // Hides the system pointer so that only the sprite shows.
        Screen.showCursor = false;

        mvOriginalSprite = mNormalCursor;

        // Me guardo las propiedades del sprite
        mvOriginalCollection    = mSprite.Collection;
        
        // Mouse positions are converted with the camera tagged HudCamera, or with the main camera
        // when no object has that tag; CustomUpdate does nothing while mvCamera is null.
        GameObject hudCamera = GameObject.FindGameObjectWithTag("HudCamera");
        if( hudCamera == null ) { hudCamera = Camera.main.gameObject; }
        
        mvCamera = hudCamera.camera;
    }
	
    public void _SetText( string text )
    {
        mvHasPendingText    = true;
        mvPendingText       = text; 
    }

    public void _ImmediateSetText( string text )
    {
        UpdateText( text );
    }

    /// <summary>
    /// Makes the hover sprite the idle sprite that CustomUpdate shows once no zone is hovered.
    /// </summary>
    public virtual void FixHover()
    {
        StopDoorAnimation();

        mvCurrentTexture        = mHoverCursor;
    }

    /// <summary>
    /// Starts the door animation on the first call and stores the door sprite and a z rotation in
    /// degrees as the idle look; unlike _SetDoorTexture, it does not rotate the transform now.
    /// </summary>
    public void FixDoor( float rotation )
    {
        if( !mvIsDoorTexture )
        {
            if( !mSprite.IsPlaying( "Puerta" ) )
            {
                mSprite.Play( "Puerta" );
            }

            mvIsDoorTexture = true;
        }

        mvCurrentTexture        = mDoorCursor;
        mvQuaternion            = Quaternion.Euler( 0f, 0f, rotation );
    }
	
	/// <summary>
	/// Records the sprite as idle, so CustomUpdate keeps showing it. SetTmpTexture below swaps
	/// without recording it, so the next idle update sets mvCurrentTexture again by name.
	/// </summary>
	public void SetTexture( tk2dSpriteCollectionData collection, string sprite )
	{
	    StopDoorAnimation();

        mSprite.SwitchCollectionAndSprite( collection, sprite );
        mvCurrentTexture = sprite;
	}

	/// <summary>
	/// Goes back to the collection and sprite saved in Startup and clears any stored rotation.
	/// </summary>
	public void RestoreTexture()
	{
        StopDoorAnimation();

        mSprite.SwitchCollectionAndSprite( mvOriginalCollection, mvOriginalSprite );
        mvCurrentTexture = mvOriginalSprite;
    	mvQuaternion = Quaternion.identity;;
	}

 	public void SetTmpTexture( tk2dSpriteCollectionData collection, string sprite )
	{
        StopDoorAnimation();

        mSprite.SwitchCollectionAndSprite( collection, sprite );
	}

    /// <summary>
    /// Sets the sprite directly without touching mvCurrentTexture, so the next idle CustomUpdate
    /// replaces it.
    /// </summary>
    public void _SetHoverTexture( bool status )
    {
        StopDoorAnimation();

        if( status )
        {
            mSprite.SetSprite( mHoverCursor );
        }
        else
        {
           mSprite.SetSprite( mNormalCursor );
        }
    }

    protected void StopDoorAnimation()
    {
        mvIsDoorTexture = false;
        mSprite.Stop();
    }

    /// <summary>
    /// Rotates the sprite transform about z at once; the door animation starts only on the first
    /// call while the flag is clear.
    /// </summary>
    public void _SetDoorTexture( float rotation )
    {
        if( !mvIsDoorTexture )
        {
            if( !mSprite.IsPlaying( "Puerta" ) )
            {
                mSprite.Play( "Puerta" );
            }

            mvIsDoorTexture = true;
        }

        mvCursorTransform.rotation = Quaternion.Euler( 0f, 0f, rotation );
    }

    public void SetPosition( Vector3 position )
    {
        // The screen point is converted at distance 0 from the camera, and its depth is then
        // forced to sZDepth.
        Vector3 finalPosition   = mvCamera.ScreenToWorldPoint( new Vector3( position.x, position.y, 0f ) );
        finalPosition.z = sZDepth;
        mvTransform.position = finalPosition;
    }

    /// <summary>
    /// IsLocked and Locked both return the same lock flag.
    /// </summary>
    public bool IsLocked
    {
        get { return( mLocked ); }
    }
    
    public bool Status
    {
        get { return( mStatus ); }
    }
    
    public bool Locked
    {
        get { return( mLocked ); }
    }

    protected void _SetVisibility( bool cursorVisible, bool textVisible )
    {
        // Only the renderers change; CustomUpdate keeps running while mStatus is true.
        mSprite.renderer.enabled     = cursorVisible;
        mTextMesh.renderer.enabled  = textVisible;
    }
    
    public virtual void CustomUpdate()
    {
        if( !mStatus || mvCamera == null )
        {
            return;
        }
        
        // Hover handling needs four things: the LOCK_IZONE input lock is off, the action menu is
        // closed, a last zone under the mouse exists and that zone's status is true.
        if( !InputManager.IsLocked( InputManager.LOCK_IZONE ) && !ActionMenu.IsOpen() && IZonesManager.GetLastInteractiveZoneUnderMouse() != null && IZonesManager.GetLastInteractiveZoneUnderMouse().GetStatus() )
        {
            InteractiveZone zone = IZonesManager.GetLastInteractiveZoneUnderMouse();
            
            // Door-like zones show the rotated door sprite using their mCursorRotation; nothing
            // changes while an inventory item is being dragged.
            if( zone.GetType() == typeof( Portal ) || zone.GetType() == typeof( GoToStreetControl )
             || zone.GetType() == typeof( EscaleraIncendiosControl ) )
            {
                if( !Inventory.GetInstance().IsDragging() )
                {
                    _SetDoorTexture( ( (Portal)zone ).mCursorRotation );
                    UpdateText( zone.GetHoverPhrase() );
                }
            }
            else if( zone.GetType() == typeof( PortalHelper ) )
            {
                if( !Inventory.GetInstance().IsDragging() )
                {
                    _SetDoorTexture( ( (PortalHelper)zone ).mCursorRotation );
                    UpdateText( zone.GetHoverPhrase() );
                }
            }
            else
            {
                // Any other zone shows the upright hover sprite with that zone's hover phrase.
                StopDoorAnimation();

                mSprite.SetSprite( mHoverCursor );
                UpdateText( zone.GetHoverPhrase() );
                mvCursorTransform.rotation = Quaternion.identity;
            }
        }
        else
        {
            // The first call after leaving a door zone only clears the flag; the idle sprite and
            // rotation return on the next call.
            if( mvIsDoorTexture )
            {
                mvIsDoorTexture = false;
            }
            else
            {
                mSprite.Stop();
                mSprite.SetSprite( mvCurrentTexture );
                mvCursorTransform.rotation = mvQuaternion;

                // The label stays while the inventory is open.
                if( !Inventory.IsOpen() )
                {
                     UpdateText( string.Empty );
                }
            }
        }
                
        // Update Position in WorldSpace
        Vector3 finalPosition   = InputManager.GetMousePosition3();
        Vector3 viewportPosition   = mvCamera.ScreenToWorldPoint( new Vector3( finalPosition.x, finalPosition.y, 0f ) );
        viewportPosition.z = sZDepth;
        mvTransform.position = viewportPosition;
        
        // Control para el pending text
        if( mvHasPendingText )
        {
            // Pending text is written after any hover text, so a queued label replaces the zone
            // phrase for this call.
            mvHasPendingText    = false;
            mTextMesh.text      = mvPendingText;

            mTextMesh.Commit();
        }
        
        // Text Position Update
        if( mTextMesh.text.Length > 0 )
        {
            // The label is repositioned only when it is nonempty, using the mouse position in
            // viewport coordinates.
            TextPositioning( mvCamera.ScreenToViewportPoint( finalPosition ) );
        }
    }

    public virtual bool SendEventToListener( InteractiveZone zone, IEvent.EventMode mode )
    {
        // Returns false when no listener is set; otherwise it returns the listener's answer.
        if( mpCursorEventListener == null ) { return( false ); }
        
        return( mpCursorEventListener.NotifyEvent( zone, mode ) );
    }
    
    public virtual bool SendDropEventToListener( InteractiveZone zone, InventoryObject inventoryObject )
    {
        if( mpCursorEventListener == null ) { return( false ); }
        
        return( mpCursorEventListener.NotifyDropEvent( zone, inventoryObject ) );
    }

    /// <summary>
    /// Commits at once. The width is recorded only for nonempty text, so clearing the label keeps
    /// the previous width.
    /// </summary>
    protected void UpdateText( string text )
    {
        mTextMesh.text      = text;
        mTextMesh.Commit();

        if( text.Length == 0 ) { return; }

        mvLastTextSize.x    = mTextMesh.GetMeshDimensionsForString( text ).x;
    }

    /// <summary>
    /// Picks the offset for the screen area and sprite. Near the right edge the label moves left by
    /// the full text width; elsewhere only the door label moves, by half the width. For example,
    /// with width 60 the right-edge door offset (-55.8, -59.6) becomes (-115.8, -59.6). The crosses
    /// mark the position before and after the shift.
    /// </summary>
    protected void TextPositioning( Vector3 mouseViewport )
    {
        // Door mode comes from the sprite actually shown, not from mvIsDoorTexture.
        bool    isDoor      = mSprite.CurrentSprite.name == mDoorCursor;
        
        if( mouseViewport.x > mMouseBorderPercent.x )
        {
            if( mouseViewport.y < mMouseBorderPercent.y )
            {
                mvTextTransform.localPosition   = isDoor ? mTextPositionDoor3 : mTextPosition3;
                
                DebugDraw.DrawCrossOnce( mvTextTransform.position, 20f, Color.yellow );
                DebugDraw.DrawCrossOnce( mvTextTransform.position - mvLastTextSize, 20f, Color.red );
             
                mvTextTransform.localPosition = isDoor ? mTextPositionDoor3 - mvLastTextSize : mTextPosition3 - mvLastTextSize;
            }
            else
            {
                mvTextTransform.localPosition   = isDoor ? mTextPositionDoor2 : mTextPosition2;

                DebugDraw.DrawCrossOnce( mvTextTransform.position, 20f, Color.yellow );
                DebugDraw.DrawCrossOnce( mvTextTransform.position - mvLastTextSize, 20f, Color.red );
                
                mvTextTransform.localPosition = isDoor ? mTextPositionDoor2 - mvLastTextSize : mTextPosition2 - mvLastTextSize;
            }
        }
        else
        {
            if( mouseViewport.y < mMouseBorderPercent.y )
            {
                mvTextTransform.localPosition   = isDoor ? mTextPositionDoor1 : mTextPosition1;

                DebugDraw.DrawCrossOnce( mvTextTransform.position, 20f, Color.yellow );
                DebugDraw.DrawCrossOnce( mvTextTransform.position - mvLastTextSize, 20f, Color.red );

                mvTextTransform.localPosition = isDoor ? mTextPositionDoor1 - ( mvLastTextSize * 0.5f) : mTextPosition1;
            }
            else
            {
                mvTextTransform.localPosition   = isDoor ? mTextPositionDoor - ( mvLastTextSize * 0.5f): mTextPosition;
            }
        }
    }

    protected void SetLock( bool lockIt )
    {
        mLocked = lockIt;
    }

    protected void SetStatus( bool status )
    {
        // Enabling also moves the cursor to the mouse at once, so it does not appear at its old
        // spot before the next update.
        if( mLocked )
        {
            return;
        }

        _SetVisibility( status, status );
        mStatus = status;

        if( status )
        {
            SetPosition( InputManager.GetMousePosition3() );
        }
    }
}
