/*
 * Drives the in-game pointer each frame. It picks the cursor sprite and hover text from whatever
 * interactive zone lies under the mouse, and it turns mouse presses on zones into LOOK, TALK or
 * USE events. While the inventory is open it handles LOOK and USE presses on inventory items
 * instead. Startup must run first, since CustomUpdate does nothing until Startup has set the
 * status flag and found a camera. After the zone logic, the sprite is moved to the mouse at a
 * fixed depth, and any text queued since the last frame is committed and placed near the pointer.
 */
using UnityEngine;

public class CasualCursor : Cursor
{
	/// <summary>
	/// Minimum gap in seconds between two accepted zone clicks. If a click is taken at Time.time
	/// 5.0, presses are ignored until 5.3.
	/// </summary>
	public const float kMinClickRepetitionTime = 0.3f;
	/// <summary>
	/// Time of the last accepted zone click. It starts at 0, so presses in the first 0.3 seconds of
	/// play are ignored as well.
	/// </summary>
	private float mLastClick;
	
	public string	   mNPCCursor = "Puntero Casual Hablar LOW";
	public string 	   mObjectCursor = "Puntero Casual Coger LOW";
	
	public override void Startup(bool enableOnStartup = true)
	{
		Cursor.sCasualCursor = this;
		mvTransform = transform;
		mvCursorTransform = mSprite.transform;
		mvTextTransform = mTextMesh.transform;
		mStatus = true;

		// The system pointer is hidden because the sprite takes its place.
		Screen.showCursor = false;
		mvOriginalSprite = mNormalCursor;
		mvOriginalCollection = mSprite.Collection;
	 	
	 	// Prefers an object tagged HudCamera for the screen-to-world conversion and falls back to
	 	// the main camera when no such object exists.
	 	GameObject cameraGO = GameObject.FindGameObjectWithTag("HudCamera");
	 	if(cameraGO == null)
		 	cameraGO = Camera.main.gameObject;
		mvCamera = cameraGO.camera;
		mvCurrentTexture = mNormalCursor;
	}
	
	public override void CustomUpdate()
	{
		if (!mStatus || mvCamera == null)
			return;
		
		//If the inventory is not open manage the normal interactions
		if (!Inventory.IsOpen())
		{
		
			// The zone under the mouse, even when it is null, is handed to ActionMenu every frame
			// before the lock check. The menu therefore sees the current zone whether or not the
			// cursor itself is updated.
			InteractiveZone currentZone = IZonesManager.GetIZonesManager().IsZoneUnderMouse();
			ActionMenu.SetLastInteractiveZone(currentZone);
			
			//Only if the action menu is not open update the cursor
			if (!InputManager.IsLocked(InputManager.LOCK_IZONE))
			{
				//Interactive zone
				if (currentZone != null && (currentZone.GetType() == typeof(Portal) || currentZone.GetType() == typeof(GoToStreetControl) || currentZone.GetType() == typeof(EscaleraIncendiosControl))) 
				{
					// Door-like zones only change the sprite and hover text here; their clicks are
					// not routed through ManageClick. While an item is being dragged, the cursor
					// is left as it is.
					if (!Inventory.GetInstance().IsDragging())
					{
						_SetDoorTexture(((Portal)currentZone).mCursorRotation);
						UpdateText(currentZone.GetHoverPhrase());
					}
				}
				else if (currentZone != null && currentZone.GetType() == typeof(PortalHelper))
				{
					if (!Inventory.GetInstance().IsDragging())
					{
						_SetDoorTexture(((PortalHelper)currentZone).mCursorRotation);						
						UpdateText(currentZone.GetHoverPhrase());
					}	
				}	
				//NPCS
				else if (IsNPC(currentZone))
				{
					// The type tests here and in IsNPC compare exact runtime types. A subclass of
					// a listed type therefore falls through to the generic object branch.
					StopDoorAnimation();
					mSprite.SetSprite(mNPCCursor);

					UpdateText(currentZone.GetHoverPhrase());
					ManageClick(true,currentZone);
					// Sets the sprite rotation back to mvQuaternion, as every non-door branch
					// does.
					mvCursorTransform.rotation = mvQuaternion;
				}
				//Other interactive zones
				else if (currentZone != null)
				{
					StopDoorAnimation();
					mSprite.SetSprite(mObjectCursor);
					UpdateText(currentZone.GetHoverPhrase());
					ManageClick(false,currentZone);
					
					mvCursorTransform.rotation = mvQuaternion;
				}
				else
				{
					// With no zone under the mouse, the sprite goes back to mvCurrentTexture,
					// which Startup sets to the normal cursor, and the hover text is cleared.
					StopDoorAnimation();
					mSprite.SetSprite(mvCurrentTexture);
					mvCursorTransform.rotation = mvQuaternion;
					if (!Inventory.IsOpen())
						UpdateText(string.Empty);
				}
			}
			
			//Locked control
			else
			{
				//If the cursor is in door mode put it back to normal, no other states in this mode
				if (mvIsDoorTexture)
				{
					// In this frame only the door flag is cleared, and the sprite and text are
					// left unchanged. The dialog or normal handling runs from the next locked
					// frame.
					mvIsDoorTexture = false;
				}
				//Talk texture management
				else if (DialogManager.IsDialogActive())
				{
					// During dialog the sprite animation is stopped and a fixed sprite name is
					// shown in place of the current texture.
					mSprite.Stop();
					mSprite.SetSprite("puntero a");
					mvCursorTransform.rotation = mvQuaternion;
									
					if (!Inventory.IsOpen())
						UpdateText(string.Empty);
				}
				else
				{
					mSprite.Stop();
					mSprite.SetSprite(mvCurrentTexture);
					mvCursorTransform.rotation = mvQuaternion;
					
					if (!Inventory.IsOpen())
						UpdateText(string.Empty);
				}
			}
		}
		//If the inventory is open manage its interactions
		else
		{
			// No inventory clicks are processed while an item is being dragged.
			if (!Inventory.GetInstance().IsDragging())
				ManageInventoryClick();
		}

		//Cursor movement
		Vector3 pos = InputManager.GetMousePosition3();
		// The screen position is converted with z set to 0, and the depth is then overwritten with
		// sZDepth, so the cursor always sits at the same depth.
		Vector3 worldPoint = mvCamera.ScreenToWorldPoint(new Vector3(pos.x,pos.y,0));

		worldPoint.z = sZDepth;
		mvTransform.position = worldPoint;
		
		//If there is pending text commit it
		if (mvHasPendingText)
		{
			// The flag is cleared before the text mesh is written and committed, so a queued value
			// is applied on one frame only.
			mvHasPendingText = false;
			mTextMesh.text = mvPendingText;
			mTextMesh.Commit();
		}	

		//If there is text on the cursor reposition it
		if (mTextMesh.text.Length > 0)
			TextPositioning(mvCamera.ScreenToViewportPoint(pos));
	}
	
	protected void ManageClick(bool npc, InteractiveZone zone)
	{
		// Presses that come within kMinClickRepetitionTime of the last accepted one, or that come
		// while the inventory is in drop mode, are ignored, and their input is not consumed.
		if (Time.time - mLastClick < kMinClickRepetitionTime)
			return;
		
		//Manage drop mode
		if (Inventory.GetInstance().IsInDropMode())
			return;
		
		// The right button is checked first, so when both buttons are down only LOOK is sent.
		// Action-menu button events are cleared before dispatch. A listener on the cursor gets the
		// event first; only if it declines does the zone's LeftClickDown receive it, even for
		// LOOK.
		if (InputManager.IsRightButtonPressed(InputManager.LOCK_IZONE))
		{
			mLastClick = Time.time;
			InputManager.RemoveMouseButtonEvents(InputManager.LOCK_ACTION_MENU);

			if (!Cursor.GetCursor().SendEventToListener(zone,IEvent.EventMode.LOOK))
				zone.LeftClickDown(IEvent.EventMode.LOOK);
		}
		else if (InputManager.IsLeftButtonPressed(InputManager.LOCK_IZONE))
		{
			mLastClick = Time.time;
			InputManager.RemoveMouseButtonEvents(InputManager.LOCK_ACTION_MENU);

			// Left presses become TALK on NPC zones and USE on every other zone.
			if (npc)
			{
				if (!Cursor.GetCursor().SendEventToListener(zone,IEvent.EventMode.TALK))
					zone.LeftClickDown(IEvent.EventMode.TALK);
			}
			else
			{
				if (!Cursor.GetCursor().SendEventToListener(zone,IEvent.EventMode.USE))
					zone.LeftClickDown(IEvent.EventMode.USE);
			}
		}
	}
	
	protected void ManageInventoryClick()
	{
		// A negative index means no item is under the mouse, and the cursor is left unchanged.
		int item = Inventory.GetInstance().GetInventoryObjectUnderMouse();
		if (item < 0)
			return;
		
		// The item's event mask decides which actions apply; any nonzero mask switches the cursor
		// to the object sprite.
		int mask = Inventory.GetInstance().mInventoryObjects[item].GetInventoryObjectEventMask();
		if (mask != 0)
		{
			StopDoorAnimation();
			mSprite.SetSprite(mObjectCursor);
		}
		
		// A press acts only when that action's mask bit is set in the item mask. Unlike
		// ManageClick, there is no repeat delay here, mLastClick is not updated, and the buttons
		// are read under the action-menu lock.
		if (InputManager.IsRightButtonPressed(InputManager.LOCK_ACTION_MENU))
		{
			if ((ActionMenu.GetMask(IEvent.EventMode.LOOK) & mask) != 0)
			{	
				InputManager.RemoveMouseButtonEvents(InputManager.LOCK_ACTION_MENU);
				Inventory.GetInstance().SendEventToInventoryObject(item,IEvent.EventMode.LOOK);
			}
		}
		else if (InputManager.IsLeftButtonPressed(InputManager.LOCK_ACTION_MENU))
		{
			if ((ActionMenu.GetMask(IEvent.EventMode.USE) & mask) != 0)
			{	
				InputManager.RemoveMouseButtonEvents(InputManager.LOCK_ACTION_MENU);
				Inventory.GetInstance().SendEventToInventoryObject(item,IEvent.EventMode.USE);
			}
		}
	}
	
	public static bool IsNPC(InteractiveZone iZone)
	{
		// Returns false for null.
		return iZone != null && (iZone.GetType() == typeof(NPC) || iZone.GetType() == typeof(NedNPC) || iZone.GetType() == typeof(VagabundoLevitaNPC));
	}
}
