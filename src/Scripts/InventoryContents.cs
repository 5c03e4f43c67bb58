/*
 * Drives mouse interaction with the open inventory book and with dragging an item out into the
 * scene. In the book, a left click on a frame either fires the item's NORMAL event or starts a
 * drag, and a second left click drops it onto another frame. Dragging off the book hands over to
 * scene-drop mode, where a cloned transform follows the mouse through the world. Update runs while
 * the book is open and DropModeUpdate while in scene-drop mode. Both share mDraggedObject,
 * mCurrentObjectIndex, mCurrentBGIndex and mDraggedOriginalPosition, so a drag can pass from one
 * mode to the other and back. Hit tests use a HUD-layer raycast, mapped first to a background
 * frame index and then to the object whose mBGFrameIndex matches that frame.
 */
using System;
using UnityEngine;

public class InventoryContents {
    public Inventory mInventory;
    /// <summary>
    /// Frame index the dragged object was picked up from; stays -1 until the first pickup.
    /// </summary>
    int mCurrentBGIndex = -1;
    /// <summary>
    /// Index into mInventory.mInventoryObjects of the handled object; reset to -1 when a click is
    /// consumed by the object's own event.
    /// </summary>
    int mCurrentObjectIndex = -1;
    bool mvIsDragging = false;
    InventoryObject mDraggedObject = null;
    /// <summary>
    /// Clone that follows the mouse in scene-drop mode; IsInDropMode reports whether it exists, so
    /// EndDropMode must null it.
    /// </summary>
    Transform mDraggedObjectCopy;
    /// <summary>
    /// Position the object held before pickup; a release click moves it back here before the drop
    /// is resolved.
    /// </summary>
    Vector3 mDraggedOriginalPosition = Vector3.zero;
    /// <summary>
    /// Last world mouse position, fed back into GetRealWorldMousePosition on the next frame.
    /// </summary>
    Vector3 mLastDragPosition = Vector3.zero;
	/// <summary>
	/// Depth given to an item while it is dragged; set to -0.5 in the constructor.
	/// </summary>
	float mZValue;
	/// <summary>
	/// A page flip during a drag happens only while this is false, and moving off the page buttons
	/// resets it to false.
	/// </summary>
	bool mvJustFlippedPage = false;
	/// <summary>
	/// True while the cursor shows an item's hover text, so TryRestoreCursor resets the cursor only
	/// once.
	/// </summary>
	bool mvCursorModified = false;

	/// <summary>
	/// Cursor visibility applied when ManageClickDown starts a drag.
	/// </summary>
	bool mvShowCursorOnDrop = true;
	
	public InventoryContents (Inventory inventory){
		mInventory = inventory;
		mZValue = -0.5f;
	}

	public virtual bool Update(){
		// Starts as the drag state, so an ongoing drag counts as consumed input even on frames
		// with no click.
		bool wasClicked = mvIsDragging;
		if(InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY)){

			TextUI.sInstance.HideHoverText();

			if(!mvIsDragging){
				wasClicked = ManageClickDown();
			}else{
				// The release click reports false, and dragging is cleared before the drop is
				// resolved.
				wasClicked = mvIsDragging = false;
				// Sending the object back to its pickup spot with its sleep sprite means a drop
				// with no effect leaves it in its old frame, hidden if that frame's page is not
				// shown.
				mDraggedObject.mTransform.position = mDraggedOriginalPosition;
                mDraggedObject.SwitchSprite(false, mZValue);
                if (!mInventory.IsBGVisible(mDraggedObject.mBGFrameIndex)) {
                    mDraggedObject.Hide();
                }
				ManageReleaseObject();
			}
		}else if(mvIsDragging){
			UpdateCursor();
			Vector3 mousePosition = InputManager.GetRealWorldMousePosition ( mInventory.mCamera, mLastDragPosition);
			mLastDragPosition = mousePosition;
			// Only x and y follow the mouse; the dragged depth keeps the item in front.
			mousePosition.z = mDraggedObject.mTransform.position.z;
			mDraggedObject.mTransform.position = mousePosition;

			// -1 means the left button; any other non-zero value means the right one.
			int changePage = mInventory.IsPositionOverPageChangeButton( InputManager.GetMousePosition3());
			if(changePage != 0){
				if(!mvJustFlippedPage){
					if(changePage == -1){
						mInventory.MovePageLeft();
					}else{
						mInventory.MovePageRight();
					}
					// After the flip the dragged item's renderer is turned back on so it stays
					// drawn under the mouse, and the frame is reported as consumed.
					mDraggedObject.mTransform.renderer.enabled = true;
					return true;
				}
			}else{
				mvJustFlippedPage = false;
				if(mInventory.IsPositionOutOfBookBounds(InputManager.GetMousePosition3()) 
                    || InputManager.GetScrollAxis(1) < 0
                    || InputManager.GetKeyDown(1, KeyCode.I))
                {
					// StartSceneDropMode returns without doing anything while a page turn is on,
					// so the drag then continues inside the book.
					StartSceneDropMode( mDraggedObject.mTransform, mDraggedObject.mTransform.position, mDraggedObject.mTransform.lossyScale);
				}
			}
		}else{
			UpdateCursor();
		}
		return wasClicked;
	}

    /// <summary>
    /// Enters scene-drop mode for an item chosen outside the click-and-drag flow: the item's index
    /// is recorded, the clone is made visible and the cursor is hidden.
    /// </summary>
    public void SetActionDropMode(InventoryObject obj ){
        if ( obj == null){
            Debug.Log("Inventory object is null!");
            return;
        }
        
        mCurrentObjectIndex = obj.GetInventoryIndex();
        mDraggedObject = obj;

        StartSceneDropMode( mDraggedObject.mTransform, mDraggedObject.mTransform.position, mDraggedObject.mTransform.lossyScale);
        mDraggedObjectCopy.renderer.enabled = true;
        Cursor.SetVisibility( false, true);
    }

	/// <summary>
	/// Clones the given transform, places it at position with the given scale and switches the
	/// inventory into scene-drop mode; does nothing while a page turn is on.
	/// </summary>
	public void StartSceneDropMode(Transform objectTransform, Vector3 position, Vector3 scale){
        if(mInventory.IsPageTurnOn())
        {
            return;
        }
		mDraggedObjectCopy = (Transform)GameObject.Instantiate(objectTransform);
		mDraggedObjectCopy.position = position;
		// Callers pass lossyScale; the clone is instantiated without a parent, so setting it as
		// localScale keeps the original's world size.
		mDraggedObjectCopy.localScale = scale;

		mInventory.SetSceneDropObjectMode(true);
	}


    /// <summary>
    /// Over an occupied frame, the cursor shows that item's hover phrase, or blank text when the
    /// item is the one being dragged. Over anything else it is restored. It is left alone while the
    /// action menu is open.
    /// </summary>
    private void UpdateCursor()
    {
        if (ActionMenu.IsOpen()) { return; }

        RaycastHit info;
        if (RayCastCheck(out info))
        {
            int bgIndex = GetBGIndex(info.transform);
            if (bgIndex == -1)
            {
                TryRestoreCursor();
                return;
            }
            int objectAt = GetObjectAt(bgIndex);
            if (objectAt == -1)
            {
                TryRestoreCursor();
                return;
            }

            // Set before the dragged-object check, so blank text is also cleared later by
            // TryRestoreCursor.
            mvCursorModified = true;
            InventoryObject invO = mInventory.mInventoryObjects[objectAt];
            if (invO == GetDraggedObject())
            {
                Cursor.SetText(string.Empty);
                return;
            }

            Cursor.SetText(invO.GetHoverPhrase());
            Cursor.GetCursor().FixHover();

        }
        else
        {
            TryRestoreCursor();
        }
    }

    private void TryRestoreCursor()
    {
        if (mvCursorModified)
        {
            Cursor.GetCursor().RestoreTexture();
            Cursor.SetText(string.Empty);
            mvCursorModified = false;
        }
    }

    public virtual bool DropModeUpdate(){
        Vector3 mousePosition = InputManager.GetRealWorldMousePosition ( mInventory.mCamera, mLastDragPosition);
        mLastDragPosition = mousePosition;
        mousePosition.z = mDraggedOriginalPosition.z;
        mDraggedObjectCopy.position = mousePosition;
        if(InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY)){
            if ( IZonesManager.GetIZonesManager().DropInventoryObject( mDraggedObject, mCurrentObjectIndex)){
                // A frame index of -1 after an accepted drop means the item left the book, so it
                // is also removed from game data.
                if ( mDraggedObject.mBGFrameIndex == -1){
                    GameData.DropObject( mCurrentObjectIndex);
                }
                EndDropMode();
                return false;
            }
            
            CharacterController2D.GetCharacter().ForceDestination(Camera2D.sInstance.GetRealWorldClick(mLastDragPosition), true,true, null);
        }else if (InputManager.IsRightButtonPressed(InputManager.LOCK_OPEN_INVENTORY)){
            Cursor.SetVisibility(true, true);
            EndDropMode();
            return false;
        }
        else if(mInventory.IsPositionOverSmallBook( InputManager.GetMousePosition3())
            || InputManager.GetScrollAxis(1) > 0.0f 
            || InputManager.GetKeyDown(1, KeyCode.I)){
           
            if ( !Inventory.IsOpen()){
                //Holding all variables for Inventory.OpenInventory to work.
                
                InventoryObject draggedObject = mDraggedObject;
                int currentBGIndex = mCurrentBGIndex;
                Vector3   draggedOriginalPosition = mDraggedOriginalPosition;

                // Go back to inventory.
                mInventory.SetSceneDropObjectMode(false);
				Inventory.OpenInventory(IsOpenedInventoryCallback);
                
                //Pick up the object, again!
                mCurrentObjectIndex = GetObjectAt( draggedObject.mBGFrameIndex);
                PickupObject( mCurrentObjectIndex, draggedObject.mBGFrameIndex);
                
                //Resume drag
                mDraggedObject.SwitchSprite(true, mZValue);
                mvIsDragging = true;
                mCurrentBGIndex = draggedObject.mBGFrameIndex;
                // PickupObject stored the item's current dragged-to position; restoring the saved
                // one makes a later release return it to its frame.
                mDraggedOriginalPosition = draggedOriginalPosition;
            }
        }
        return true;
    }

    /// <summary>
    /// Callback handed to OpenInventory; re-enables the dragged item's renderer once the book has
    /// opened.
    /// </summary>
    public void IsOpenedInventoryCallback() {
     	
       mDraggedObject.mTransform.renderer.enabled = true;
    }

	/// <summary>
	/// Returns the inventory index of the item in the frame under the mouse. Returns -1 for no hit,
	/// a hit that is not a frame, or an empty frame.
	/// </summary>
	public int GetInventoryObjectUnderMouse(){
        RaycastHit info;
		if(RayCastCheck(out info)){
			int bgIndex = GetBGIndex( info.transform);
			if(bgIndex == -1){
				return -1;
			}
			return GetObjectAt(bgIndex);
		}
		return -1;
	}

    public bool IsDragging(){
        return mvIsDragging;
    }

    public InventoryObject GetDraggedObject(){
        return mDraggedObject;
    }

    /// <summary>
    /// Destroys the clone, puts the original item back on its sleep sprite and depth, and clears
    /// the drag state. It needs both mDraggedObjectCopy and mDraggedObject to be set.
    /// </summary>
    public void EndDropMode(){
        MonoBehaviour.DestroyImmediate(mDraggedObjectCopy.gameObject);
        mDraggedObject.SwitchSprite(false, mZValue);
        mDraggedObjectCopy = null;
        mInventory.SetSceneDropObjectMode(false);
        mvIsDragging = false;
        mDraggedObject = null;
    }

    public bool IsInDropMode(){
        return mDraggedObjectCopy != null;
    }

    /// <summary>
    /// Handles a left click in the open book and returns whether it did anything. A page button
    /// flips the page. An occupied frame first gets a NORMAL event; if the item handles it, nothing
    /// is picked up. Otherwise a drag starts: the pickup sound plays, the original position is
    /// saved, the drag sprite is set at mZValue and the source frame is recorded.
    /// </summary>
    public virtual bool ManageClickDown(){
        RaycastHit info;
		if(RayCastCheck(out info)){
			if(CheckPageChange( info.transform)){

				 return true;
			}
				int bgIndex = GetBGIndex( info.transform);
				if(bgIndex == -1){
					return false;
				}
				
				
				mCurrentObjectIndex = GetObjectAt(bgIndex);
				if( mCurrentObjectIndex == -1){
					return false;
				}
				
				mDraggedObject = mInventory.mInventoryObjects[ mCurrentObjectIndex];
				if (mDraggedObject.SendEventToInventoryObject(IEvent.EventMode.NORMAL)){
					mDraggedObject = null;
					mCurrentObjectIndex = -1;
					return true;
				}
                SoundReference.Play("PickInventoryObject");
				mDraggedOriginalPosition = mDraggedObject.mTransform.position;
				mDraggedObject.SwitchSprite(true, mZValue);
				mvIsDragging = true;
				mCurrentBGIndex = bgIndex;
				Cursor.SetVisibility( mvShowCursorOnDrop, true);
				
				return true;
		}
		return false;
    }
    
    /// <summary>
    /// Starts a drag for a known item and frame without a raycast, as DropModeUpdate does when it
    /// returns to the book.
    /// </summary>
    public void PickupObject(int objectIndex, int bgIndex){
    
        mCurrentObjectIndex = objectIndex;
        mDraggedObject = mInventory.mInventoryObjects[ mCurrentObjectIndex];
        mDraggedOriginalPosition = mDraggedObject.mTransform.position;
        mDraggedObject.SwitchSprite(true, mZValue);
        mvIsDragging = true;
        mCurrentBGIndex = bgIndex;
    }

	/// <summary>
	/// Resolves a release over the book. If the frame is empty, only the cursor is shown again, so
	/// the item stays where Update put it back. If the frame is the item's combination partner,
	/// ManageMix runs. Otherwise a DROP event goes to the target, and if none handles it the
	/// dragged item is re-seated. mDraggedObject is cleared at the end, while the index fields keep
	/// their values.
	/// </summary>
	void ManageReleaseObject(){
        RaycastHit info;
		if(RayCastCheck(out info)){
			int bgIndex = GetBGIndex( info.transform);
			if(bgIndex == -1){
				return;
			}
			int objectAt = GetObjectAt(bgIndex);
			if( objectAt == -1){
				Cursor.SetVisibility( true, true);

			}else{
				SoundReference.Play("PickInventoryObject");
				InventoryObject objectToReceive = mInventory.mInventoryObjects[objectAt];

				// mCombinesWith holds an inventory index, so it is compared with objectAt rather
				// than a frame index.
				if(objectAt == mDraggedObject.mCombinesWith){
					ManageMix( mCurrentObjectIndex, mDraggedObject,objectAt, objectToReceive, mCurrentBGIndex, bgIndex);
				}else if(!mInventory.SendEventToInventoryObject( objectAt, IEvent.EventMode.DROP)){
					mDraggedObject.ShowUp();
				}
				if (bgIndex == GetDraggedObject().mBGFrameIndex){
					Cursor.SetVisibility( true, true);
				}
			}
		}
		mDraggedObject = null;
	}

	bool RayCastCheck( out RaycastHit info){
		// Raycasts from the mouse through the inventory camera and hits only the HUD layer.
		int layerMask = 1 << LayerMask.NameToLayer("HUD");
        Ray ray = mInventory.mCamera.ScreenPointToRay( InputManager.GetMousePosition3());
        // The origin is pulled back 100 units on z so that colliders lying in front of the screen
        // point can still be hit, within a 1000-unit range.
        ray.origin -= new Vector3(0,0,100);
        return Physics.Raycast( ray, out info, 1000,layerMask);
	}

	/// <summary>
	/// Linear scan of the frames; -1 when the transform is not a background frame, such as a page
	/// button.
	/// </summary>
	int GetBGIndex(Transform t){
		for(int i=0;i<mInventory.mBGFrames.Length;i++){
			if(mInventory.mBGFrames[i].transform == t)
				return i;
		}
		return -1;
	}

	bool CheckPageChange(Transform t){

		bool wasPageChangeButton = false;
		if(mInventory.mLeftButton == t){
			mInventory.MovePageLeft();
			wasPageChangeButton = true;
		}else if(mInventory.mRightButton == t){
			mInventory.MovePageRight();
			wasPageChangeButton = true;
		}
		return wasPageChangeButton;
	}


	/// <summary>
	/// Returns the first item whose mBGFrameIndex equals the frame, or -1 for an empty frame.
	/// </summary>
	int GetObjectAt(int index){
		for(int i=0;i<mInventory.mInventoryObjects.Length;i++){
			if(mInventory.mInventoryObjects[i].mBGFrameIndex == index)
				return i;
		}
		return -1;
	}
	
	/// <summary>
	/// Plays the combination sound keyed "draggedID_otherID", or the reversed key if that sound
	/// exists instead. Both inputs leave the book. The first result takes frame 0 if it claims the
	/// special frame, otherwise the lower of the two frames (dragged from 5 onto 2 gives 2).
	/// Objects are reorganized, and any further results are carried.
	/// </summary>
	void ManageMix(int draggedIndex, InventoryObject draggedObject, int otherIndex, InventoryObject otherObject, int originalBG, int targetBG){
        if(SoundReference.GetSound(draggedObject.mID + "_" + otherObject.mID) != null)
        {
            SoundReference.Play(draggedObject.mID + "_" + otherObject.mID);
        }else if(SoundReference.GetSound(otherObject.mID + "_" + draggedObject.mID) != null)
        {
            SoundReference.Play(otherObject.mID + "_" + draggedObject.mID);
        }
		int bgIndex = targetBG;
		// mCombinesTo must hold at least one inventory index here.
		int combinesTo = mInventory.mInventoryObjects[draggedIndex].mCombinesTo[0];
		InventoryObject resultingObject = mInventory.mInventoryObjects[combinesTo];

        draggedObject.SetBGFrame(-1, true);
        otherObject.SetBGFrame(-1, true);
        if (resultingObject.mTakeSpecialBGFrame)
        {
            bgIndex = 0;
        }else
        {
            bgIndex = Mathf.Min(originalBG, targetBG);
        }
        resultingObject.SetBGFrame(bgIndex, true);
        Inventory.sInstance.ReorganizeObjects(-1);

		// Object combines to more than one
		for(int i=1; i< mInventory.mInventoryObjects[draggedIndex].mCombinesTo.Length; i++){
			combinesTo = mInventory.mInventoryObjects[draggedIndex].mCombinesTo[i];
			Inventory.sInstance.CarryObject( mInventory.mInventoryObjects[combinesTo].mID);
		}
		Cursor.SetVisibility( true, true);
	}
}
