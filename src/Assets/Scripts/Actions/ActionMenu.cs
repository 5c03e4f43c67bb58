/*
 * Shows a Look/Talk/Use popup at the mouse when the right button is pressed over an interactive
 * zone whose status is on, or over an inventory object while the inventory is open. A left click
 * on an option becomes an event for that target. StartUp must run first: it assigns the singleton,
 * finds the option children by name and caches the camera, inventory and physics layer mask. Each
 * CustomUpdate call opens the menu, closes it, or runs HandleOpenMenu, which highlights the
 * hovered option and dispatches the click. Open pushes the LOCK_ACTION_MENU input lock and Close
 * pops it, so the two stay paired.
 */
using UnityEngine;

public class ActionMenu : MonoBehaviour {
    

    // singleton
    private static ActionMenu sInstance = null;

    private bool mvIsOpen;

    private bool mStatus = true;

    private tk2dSprite mvBackgroundSprite;

    /// <summary>
    /// Bit mask of the actions the current target accepts, taken from the zone or the inventory
    /// object. An option is highlighted and usable only when its bit is set.
    /// </summary>
    private int mvLastObjectMask;
    protected InteractiveZone mvLastInteractiveZone;
    /// <summary>
    /// Index of the inventory object under the mouse; values below zero mean there is none.
    /// </summary>
    private int mvLastInventoryObject;
    private Camera mvCamera;
    private Transform mvLookTranform;
    private Transform mvTalkTransform;
    private Transform mvUseTransform;

    private ActionMenuOption mvLook, mvTalk, mvUse;

    LayerMask mLayerMask;

    Inventory mvInventory;
    
    public delegate void ActionCallback( InteractiveZone izone );

    ActionCallback mvActionCallback;

    bool mIsCasualCursorActive;

    public static ActionMenu GetInstance()
    {
        return sInstance;
    }

    public static bool IsOpen()
    {
        if (sInstance == null)
            return false;
        return sInstance.mvIsOpen;
    }

    public static InteractiveZone GetLastInteractiveZone()
    {
        if (sInstance == null)
            return null;

        return sInstance.mvLastInteractiveZone;
    }

    public static void SetLastInteractiveZone(InteractiveZone zone)
    {
        if (sInstance == null)
            return;

        sInstance.mvLastInteractiveZone = zone;
    }

    public static void SetCasualCursorStatus(bool active)
    {
        if (sInstance == null)
            return;

        sInstance._SetCasualCursorStatus(active);
    }

    public void SetStatus( bool status )
    {
        mStatus = status;
    }

    public void _SetCasualCursorStatus(bool active)
    {
        mIsCasualCursorActive = active;
    }

    public void SetCallback(ActionCallback callback)
    {
        mvActionCallback = callback;
    }

    /// <summary>
    /// Must run before CustomUpdate. The static helpers return defaults until this has assigned
    /// sInstance.
    /// </summary>
    public void StartUp()
    {


        // save instance
        sInstance = this;

        mLayerMask = (1 << LayerMask.NameToLayer("Moneda"));

        mvBackgroundSprite = gameObject.GetComponent<tk2dSprite>();
        // Without the sprite, setup stops here and the camera, option transforms and inventory
        // stay unset.
        if ( mvBackgroundSprite == null ) { Debug.Log("ActionMenu sprite not found.."); return; }
        mvCamera = transform.parent.camera;

        renderer.enabled = false;
        // Hides every child renderer. Options are matched by child name, so a child with another
        // name leaves its option field null.
        foreach (Transform child in transform)
        {   
            if (child.renderer != null) {
                child.renderer.enabled = false;
            }
            if (child.name == "Look")
            {
                mvLookTranform = child;
                mvLook = mvLookTranform.GetComponent<ActionMenuOption>();
            }
            else if (child.name == "Talk") {
                mvTalkTransform = child;
                mvTalk = mvTalkTransform.GetComponent<ActionMenuOption>();
            }
            else if (child.name == "Use")
            {
                mvUseTransform = child;
                mvUse = mvUseTransform.GetComponent<ActionMenuOption>();
            }
        }

        mvInventory = FindObjectOfType(typeof(Inventory)) as Inventory;
        mIsCasualCursorActive = Cursor.IsCasualCursorActive();
    }

    public void CustomUpdate()
    {
        // Does nothing while the menu is disabled through SetStatus or while the casual cursor is
        // active.
        if ( !mStatus || mIsCasualCursorActive ) 
        {
            return;
        }

        if ( InputManager.IsRightButtonPressed( InputManager.LOCK_IZONE ) ||
            ( Inventory.sInstance.mIsOpen && InputManager.IsRightButtonPressed( InputManager.LOCK_ACTION_MENU ) ) )
        {            
            if ( !mvInventory.mIsOpen ) 
            {
                mvLastInteractiveZone = IZonesManager.GetIZonesManager().IsZoneUnderMouse();

                // Clicking on nothing, on a zone whose status is off, or on an exact Portal or
                // PortalHelper closes an open menu instead of opening one.
                if ( mvLastInteractiveZone == null || !mvLastInteractiveZone.GetStatus() || mvLastInteractiveZone.GetType() == typeof( Portal ) || mvLastInteractiveZone.GetType() == typeof( PortalHelper ) )
                {
                    if ( mvIsOpen )
                        Close();
                    return;
                }       
            
                mvLastObjectMask = mvLastInteractiveZone.GetPossibleActions();                
                
                // Drops pending mouse button events on the menu's lock before Open pushes that
                // lock.
                InputManager.RemoveMouseButtonEvents( InputManager.LOCK_ACTION_MENU );
                
                Open(); 
            }
            else
            {           
                // comprueban si hay algún objeto seleccionado en el inventario
                if ( !Inventory.GetInstance().IsDragging() && !mvIsOpen ) 
                {                            
                    UpdateInventoryData();
                
                    if ( mvLastInventoryObject > -1 ) 
                    {
                        Open();
                    }                    
                }
            }
        }
        else
        {
            if ( mvIsOpen )
            {
                // cierra el menú si se ha pulsado el botón derecho de nuevo
                if ( InputManager.IsRightButtonPressed( InputManager.LOCK_ACTION_MENU ) )
                {
                    Close();
                }
                else
                {
                    HandleOpenMenu();
                }
            }
        }
    }
    
    /// <summary>
    /// Stores the inventory slot under the mouse. When there is one, it clears the cursor text,
    /// restores the cursor texture and takes that object's event mask.
    /// </summary>
    private void UpdateInventoryData()
    {
        mvLastInventoryObject = mvInventory.GetInventoryObjectUnderMouse();   
        
        if ( mvLastInventoryObject > -1 ) 
        {
            Cursor.SetText( string.Empty );
            Cursor.GetCursor().RestoreTexture();
            mvLastObjectMask = mvInventory.mInventoryObjects[ mvLastInventoryObject ].GetInventoryObjectEventMask();
        }
    }

    private void HandleOpenMenu()
    {		
        // All three sprites are reset on every pass, so only the option hovered now stays
        // highlighted.
        mvLook.Reset();
        mvTalk.Reset();
        mvUse.Reset();
        
        IEvent.EventMode mode = IEvent.EventMode.NORMAL;
        bool selectedModeResult = GetSelectedMode( ref mode );
        
        // If the ray hit the menu layer but none of the three options, mode stays NORMAL and
        // checkbit stays 0. The mask test then fails, so the null ami is never used.
        int checkbit = 0;
        
        if ( selectedModeResult )
        {
            ActionMenuOption ami = null;
            switch( mode )
            {
                case IEvent.EventMode.TALK: checkbit = IEvent.kTALK_MASK; ami = mvTalk; break;
                case IEvent.EventMode.USE: checkbit = IEvent.kUSE_MASK; ami = mvUse; break;
                case IEvent.EventMode.LOOK: checkbit = IEvent.kLOOK_MASK; ami = mvLook; break;
            }
            
            if ( ( checkbit & mvLastObjectMask ) != 0 )
            {
                ami.MouseHover();
            }
        }

        if ( InputManager.IsLeftButtonPressed( InputManager.LOCK_ACTION_MENU ) )
        {
            if (!mvInventory.mIsOpen)
            {
                LeftButtonScenery(selectedModeResult, mode);
            }
            else
            {
                LeftButtonInventory(selectedModeResult, mode);
            }
        }
    }
    
    void LeftButtonScenery(bool selectedModeResult, IEvent.EventMode mode)
    {
        // A left click outside the options closes the menu. A click on an option the target does
        // not support leaves the menu open.
        if (selectedModeResult == false)
        {
            Close();
        }
        else if (mode != IEvent.EventMode.NORMAL) 
        {
            if ((GetMask(mode) & mvLastObjectMask) != 0)
            {
                // Close runs before dispatch, so the menu's input lock is released before the zone
                // handles the event.
                Close();

                {
                    // A cursor listener gets the event first; the zone's LeftClickDown runs only
                    // when SendEventToListener returns false.
                    if ( Cursor.GetCursor().SendEventToListener( mvLastInteractiveZone, mode ) == false )
                    {
                        // notify the zone
                        mvLastInteractiveZone.LeftClickDown( mode );
                    }

                    if (mvActionCallback != null)
                    {
                        mvActionCallback( mvLastInteractiveZone );
                        mvActionCallback = null;
                    }
                }
		    }
        }
    }

    void LeftButtonInventory( bool selectedModeResult, IEvent.EventMode mode )
    {
        if ( selectedModeResult == false )
        {
            Close();
        }
        else if ( mode != IEvent.EventMode.NORMAL ) 
        {
            if ( ( GetMask( mode ) & mvLastObjectMask ) != 0 )
            {
                Close();
                                    
                mvInventory.SendEventToInventoryObject( mvLastInventoryObject, mode );
            }
        }
    }
    
    /// <summary>
    /// Maps an event mode to its action bit. NORMAL and any other mode give 0, which matches no
    /// mask.
    /// </summary>
    public static int GetMask( IEvent.EventMode mode )
    {
        switch (mode) {
            case IEvent.EventMode.TALK: return IEvent.kTALK_MASK;
            case IEvent.EventMode.USE: return IEvent.kUSE_MASK;
            case IEvent.EventMode.LOOK: return IEvent.kLOOK_MASK;
        }      
        
        return 0;      
    }

	public void Open()
	{
        // The menu is first moved to the mouse so its collider bounds are measured at that spot.
        Vector3 targetPos = InputManager.GetRealWorldMousePosition( mvCamera, Vector3.zero );
        targetPos.z = transform.position.z;

    	transform.position = targetPos;
        
        Vector3 widthSphereV2MinScreen = mvCamera.WorldToScreenPoint(collider.bounds.min);
        Vector3 widthSphereV2MaxScreen = mvCamera.WorldToScreenPoint(collider.bounds.max);
        
        // Slides the menu back inside the screen horizontally by the world distance it overhangs.
        // Example: with the left edge at world x -2 and bounds.min.x at -5, the menu moves 3 units
        // right.
        if ( widthSphereV2MinScreen.x < 0 ) 
        {            
            Vector3 v = mvCamera.ScreenToWorldPoint( new Vector3( 0, 0, 0 ) );
            
            targetPos.x += v.x - collider.bounds.min.x;
        }
		else if ( widthSphereV2MaxScreen.x > Screen.width ) 
        {
            Vector3 v = mvCamera.ScreenToWorldPoint( new Vector3( Screen.width, 0, 0 ) );
            
            targetPos.x -= collider.bounds.max.x - v.x;
        }
        
        float l_scr_min = 0.0f;
		float l_scr_max = Screen.height;
        
        // When the camera's aspect differs from the base aspect, the usable band is the centred
        // strip whose height is width divided by the base aspect. Example: 1280x1024 with a 16:9
        // base gives 720 rows, so l_scr_min is 152 and l_scr_max is 872.
        if ( Camera2D.sInstance.mBaseAspectRatio != mvCamera.aspect ) 
        {
			l_scr_min = 0.5f * ( Screen.height - (float) Screen.width / Camera2D.sInstance.mBaseAspectRatio );
			l_scr_max = Screen.height - l_scr_min;
        }
        
        if ( widthSphereV2MinScreen.y < l_scr_min ) 
        {
            Vector3 v = mvCamera.ScreenToWorldPoint( new Vector3( 0, l_scr_min, 0 ) );
            
            // Extra margins of 10 world units at the bottom and 2 at the top keep the menu off the
            // edge of the band.
            targetPos.y += v.y - collider.bounds.min.y + 10.0f;
        }
        else if ( widthSphereV2MaxScreen.y > l_scr_max ) 
        {
            Vector3 v = mvCamera.ScreenToWorldPoint( new Vector3( 0, l_scr_max, 0 ) );
            
            targetPos.y -= collider.bounds.max.y - v.y + 2.0f;
        }

        transform.position = targetPos; 


        renderer.enabled = true;
        mvLookTranform.renderer.enabled = true;
        mvTalkTransform.renderer.enabled = true;
        mvUseTransform.renderer.enabled = true;
        mvIsOpen = true;

        InputManager.Push( InputManager.LOCK_ACTION_MENU );      
	}
	
	public void Close()
	{
        renderer.enabled = false;
        mvLookTranform.renderer.enabled = false;
        mvTalkTransform.renderer.enabled = false;
        mvUseTransform.renderer.enabled = false;
        mvIsOpen = false;

        // Pops the lock pushed by Open, then drops pending mouse button events on that lock.
        InputManager.Pop();
        InputManager.RemoveMouseButtonEvents( InputManager.LOCK_ACTION_MENU );
	}

    /// <summary>
    /// Returns true for any hit on the menu layer, even when the hit is not one of the three
    /// options, and false on a miss. In both cases mode is set to NORMAL first.
    /// </summary>
    bool GetSelectedMode( ref IEvent.EventMode mode )
    {
        RaycastHit hit;
        
        Ray ray = mvCamera.ScreenPointToRay( InputManager.GetMousePosition3() );
        
        mode = IEvent.EventMode.NORMAL;
        
        if ( Physics.Raycast( ray, out hit, 100000.0f, mLayerMask ) )
        {
            if ( hit.transform == mvLookTranform )
                mode = IEvent.EventMode.LOOK;
            else if ( hit.transform == mvTalkTransform )
                mode = IEvent.EventMode.TALK;
            else if ( hit.transform == mvUseTransform )
                mode = IEvent.EventMode.USE;

            return true;
        }

        return false;
    }
}
