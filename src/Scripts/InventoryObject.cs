/*
 * Represents one inventory item: its sprite transform, the book frame it occupies (-1 when it is
 * not in the book), combination data and the events it reacts to. Position, visibility and scale
 * are derived from the frame. Frame occupancy goes to the inventory through SetFrameStatus and is
 * persisted through GameData. SendEventToInventoryObject handles a click mode. DROP runs the first
 * inventory event whose conditions pass, or otherwise shows a refusal phrase. Other modes expand
 * the item, run an event, pick it up or show a look or talk phrase. Actions that play out over
 * time push an input lock that the matching finish callback pops.
 */
using UnityEngine;

[System.Serializable]
public class InventoryObject {
    public int mID;
    public Transform mTransform;
    public int mSleepSpriteIndex;
    public int mDragSpriteIndex;
    public bool mTakeSpecialBGFrame;
    /// <summary>
    /// Inventory index of the item this one combines with when dropped on it; -1 for none.
    /// </summary>
    public int mCombinesWith = -1;
    /// <summary>
    /// Inventory indices of combination results; the first is placed in a frame and the rest are
    /// carried.
    /// </summary>
    public int[] mCombinesTo;
    /// <summary>
    /// Inventory event ids, checked in array order.
    /// </summary>
    public int[] mEventsID;
    public int mBGFrameIndex = -1;
    public int mLookTextID = -1;
    public int mTalkTextID = -1;
    public int mTextID;
    /// <summary>
    /// Phrase shown when this item is dropped on one with no matching event and no pair-specific
    /// phrase.
    /// </summary>
    public int mDropNotAllowedText = -1;
    public int mDropNPCNotAllowedText = -1;
    /// <summary>
    /// Pair-specific refusal phrases; the last entry whose mOtherObject matches the dragged item's
    /// mID wins.
    /// </summary>
    public BadCombinationPhrase[] mDropInventoryNotAllowedPhrases = new BadCombinationPhrase[0];
    /// <summary>
    /// Items revealed on the first LOOK, with the phrase that goes with it.
    /// </summary>
    public ExpansionConfig mLookExpansion = new ExpansionConfig();
    /// <summary>
    /// Depth recorded at the first sprite switch; -1 marks it as not yet recorded.
    /// </summary>
    float mOriginalZ = -1.0f;
    /// <summary>
    /// Hover phrase cache, filled on first use.
    /// </summary>
    string mvHoverText = string.Empty;

    Vector3 mvPreviousPosition;
    Vector2 mvPreviousPhraseData = Vector2.zero;

    /// <summary>
    /// Margin kept between an item's width and its frame's width by AdjustScale.
    /// </summary>
    public const float kSizeDifference = 40;


    [System.Serializable]
    public class BadCombinationPhrase {
        public int mOtherObject = -1;
        public int mPhraseIndex = -1;

    }

    [System.Serializable]
    public class ExpansionConfig {
        public int[] mExpandedObjects = new int[0];
        public int mPhrase = -1;
    }

    public InventoryObject(){
    }

	/// <summary>
	/// Swaps between drag and sleep sprites. The first call records the current depth; drag moves
	/// the item to zValue and sleep returns it to the recorded depth. Only z changes.
	/// </summary>
	public void SwitchSprite(bool drag, float zValue){
		tk2dSprite thisSprite = mTransform.GetComponent<tk2dSprite>();
        Vector3 pos = mTransform.position;
        if(drag){
            thisSprite.SetSprite(mDragSpriteIndex);
            if ( mOriginalZ == -1.0f){
				mOriginalZ = mTransform.position.z;
			}
			pos.z = zValue;
		}else{
			thisSprite.SetSprite(mSleepSpriteIndex);
            if ( mOriginalZ == -1.0f){
				mOriginalZ = mTransform.position.z;
			}
			pos.z = mOriginalZ;
        }
        mTransform.position = pos;
    }

    /// <summary>
    /// Moves the item to its frame's x and y, keeps its depth, shows it and marks the frame
    /// occupied. If the frame's page is not shown, the item is hidden instead. Items outside the
    /// book are left untouched.
    /// </summary>
    public void ShowUp(){
        if(mBGFrameIndex == -1)
            return;
        if (!Inventory.GetInstance().IsBGVisible(mBGFrameIndex)) {
            mTransform.renderer.enabled = false;
            Inventory.SetFrameStatus(mBGFrameIndex, false, false);
            return;
        }
        Vector3 pos = Inventory.GetFrameTransform(mBGFrameIndex).position;
        pos.z = mTransform.position.z;
        mTransform.position = pos;
        mTransform.renderer.enabled = true;
        Inventory.SetFrameStatus(mBGFrameIndex, true, true);
    }

    public void Hide()
    {
        if (mBGFrameIndex == -1)
            return;
        mTransform.renderer.enabled = false;
        Inventory.SetFrameStatus(mBGFrameIndex, false, false);
    }

    /// <summary>
    /// Moves the item to frame bgIndex, clearing the old frame's status first if that frame is
    /// visible. A negative index takes it out of the book, hides it and drops it from game data.
    /// Otherwise, with isOpenBook, visibility follows whether the new frame is shown. The frame is
    /// then stored, persisted, the item moved there at its own depth and rescaled. With isOpenBook
    /// false, the renderer and frame status are left as they are.
    /// </summary>
    public void SetBGFrame(int bgIndex, bool isOpenBook = true){
        if(Inventory.GetInstance().IsBGVisible(mBGFrameIndex))
            Inventory.SetFrameStatus(mBGFrameIndex, false, true); // hide is true because it was previously on before... yeah, I know this is confusing as hell, sorry, I'm tired.
        if(bgIndex < 0){
            mBGFrameIndex = -1;
            mTransform.renderer.enabled = false;
            GameData.DropObject(GetInventoryIndex());
            return;
        }
        if ( isOpenBook )
        {
            if (Inventory.GetInstance().IsBGVisible(bgIndex))
            {
                mTransform.renderer.enabled = true;
                Inventory.SetFrameStatus(bgIndex, true, true);
            }
            else
            {
                mTransform.renderer.enabled = false;
                Inventory.SetFrameStatus(bgIndex, false, false);
            }
        }
        mBGFrameIndex = bgIndex;
        GameData.ChangeObjectBG(GetInventoryIndex(), bgIndex);

        Vector3 pos = Inventory.GetFrameTransform(bgIndex).position;
        pos.z = mTransform.position.z;
        mTransform.position = pos;
        AdjustScale();
    }

    public int GetSpriteId() {
        return mTransform.GetComponent<tk2dSprite>().spriteId;
    }

    /// <summary>
    /// Shrinks the item evenly in x and y to fit its frame's width minus kSizeDifference. A
    /// 140-wide frame and a 200-wide sprite give (140-40)/200 = 0.5. Items that already fit reset
    /// to scale one. Nothing changes while the frame is not visible.
    /// </summary>
    public void AdjustScale() {
        if (!Inventory.GetInstance().IsBGVisible(mBGFrameIndex))
            return;
        Bounds frameLimits = Inventory.GetFrame(mBGFrameIndex).GetUntrimmedBounds();
        Bounds thisOne = mTransform.GetComponent<tk2dSprite>().GetUntrimmedBounds();
        Vector3 scale = Vector3.one;
        float differential;
        if (frameLimits.size.x - kSizeDifference < thisOne.size.x) {
            differential = (frameLimits.size.x - kSizeDifference) / thisOne.size.x;
            scale.x = scale.y = differential;
        }
        mTransform.localScale = scale;
    }

    /// <summary>
    /// Finds this instance by reference in the inventory array, scanning from the end; -1 if
    /// absent.
    /// </summary>
    public int GetInventoryIndex() {
        InventoryObject[] objArray = Inventory.GetInstance().mInventoryObjects;       
        for (int i = objArray.Length - 1; i >= 0; --i) {
            if (objArray[i] == this)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Starts from the NORMAL bit, adds look and talk bits when their phrases exist, and ORs in
    /// each event's action mask.
    /// </summary>
    public int GetInventoryObjectEventMask() {
        int mask = (int)IEvent.EventMode.NORMAL;
        if (mLookTextID > -1) {
            mask |= IEvent.kLOOK_MASK;
        }
        if (mTalkTextID > -1) {
            mask |= IEvent.kTALK_MASK;
        }
        if (mEventsID == null || mEventsID.Length == 0)
            return mask;

        for (int i = 0; i < mEventsID.Length; ++i) {
            mask |= Persistence.GetInventoryEvent(mEventsID[i]).GetActionsMask();
        }
        return mask;
    }

    /// <summary>
    /// Locks input for the phrase's duration; PhraseCallback pops the lock.
    /// </summary>
    public void ShowPhrase(int phrase) {
        InputManager.Push(InputManager.LOCK_INVENTORY_PHRASE);
        DialogAction.ShowForegroundPhrase(phrase, PhraseCallback, false);
    }
    public void PhraseCallback() {
        InputManager.Pop();
    }

    /// <summary>
    /// Returns true when the mode was handled.
    /// </summary>
    public bool SendEventToInventoryObject(IEvent.EventMode mode) {
        if (mode == IEvent.EventMode.DROP ) {
            InventoryObject draggedObject = Inventory.GetDraggedObject();

            // Dropping an item onto itself is not handled.
            if (draggedObject == this)
                return false;

            IEvent ev = null;
            // The dragged item's index is published to the zones manager while events are checked.
            // It is reset to -1 after a matching event, and also before the refusal phrase.
            IZonesManager.GetIZonesManager().SetDroppedObject(draggedObject.GetInventoryIndex());
            for (int i = 0; i < mEventsID.Length; ++i) {
                ev = Persistence.GetInventoryEvent(mEventsID[i]);
                if (ev != null && ev.CheckConditions(mode)) {
					// A combination locks input and enters combination mode until
					// FinishCombination. A single foreground phrase locks input until
					// FinishedForegroundSinglePhrase. Anything else runs without a lock.
					if (IsCombination(ev.mSimultaneousActions)) {                        
						InputManager.Push(InputManager.LOCK_INVENTORY_PHRASE);
                        Inventory.GetInstance().SetCombinationMode(mBGFrameIndex);
                        ev.ExecuteActions(mode, FinishCombination);
                        Inventory.sInstance.ReorganizeObjects(-1);
                    } else if (IsForegroundPhraseWithoutInputLock(ev.mSimultaneousActions)) {
                        InputManager.Push(InputManager.LOCK_INVENTORY_PHRASE);
                        ev.ExecuteActions(mode, FinishedForegroundSinglePhrase);
                    }
                    else
                    {
                        ev.ExecuteActions(mode);
                    }
                    IZonesManager.GetIZonesManager().SetDroppedObject(-1);
                    return true;
                }
            }
            IZonesManager.GetIZonesManager().SetDroppedObject(-1);
            // Uses the dragged item's general refusal text unless a pair-specific phrase overrides
            // it; the drop still counts as handled.
            int phraseIndex = draggedObject.mDropNotAllowedText;
            for (int i = 0; i < mDropInventoryNotAllowedPhrases.Length; ++i) {
                if (mDropInventoryNotAllowedPhrases[i].mOtherObject == draggedObject.mID) {
                    phraseIndex = mDropInventoryNotAllowedPhrases[i].mPhraseIndex;
                }
            }
            ShowPhrase(phraseIndex);
            return true;
        } else if (mode == IEvent.EventMode.LOOK && mLookExpansion.mExpandedObjects.Length > 0 && !WasExpanded()) {
            Inventory.GetInstance().ExpandObject(mBGFrameIndex, mLookExpansion, this);
            return true;
        }
         

        // With no event list, only USE is handled, by picking the item up.
        if (mEventsID == null){
            if (mode == IEvent.EventMode.USE) {
                SoundReference.Play("PickInventoryObject");
                Inventory.sInstance.PickupObject(GetInventoryIndex(), mBGFrameIndex);
                return true;
            } 
            return false;
        }

        bool wasSend = false;
        IEvent currImEvent = null;
        // The loop ends at the first event whose conditions pass.
        for(int i=0;i<mEventsID.Length && !wasSend; i++){
            currImEvent = Persistence.GetInventoryEvent(mEventsID[i]);
            if (currImEvent != null && currImEvent.CheckConditions(mode)) {
                wasSend = true;
                if(IsExpansion(currImEvent.mSimultaneousActions)){
                    // When the first action is a CharacterAction with mBoolean false, the
                    // expansion targets the frame before this one.
                    if (currImEvent.mSimultaneousActions[0].GetType() == typeof(CharacterAction) && !((CharacterAction)currImEvent.mSimultaneousActions[0]).mBoolean)
                    {
                        Inventory.GetInstance().SetExpansionMode(mBGFrameIndex - 1);
                    }else
                    {
                        Inventory.GetInstance().SetExpansionMode(mBGFrameIndex);
                    }
                    InputManager.Push(InputManager.LOCK_INVENTORY_PHRASE);
                    Persistence.GetInventoryEvent(mEventsID[i]).ExecuteActions(mode, FinishExpansion);
                }else{
                    Persistence.GetInventoryEvent(mEventsID[i]).ExecuteActions(mode);
                }
            }
        }
        if(wasSend){
            return true;
        }else if(mode == IEvent.EventMode.USE){
            wasSend = true;
            Inventory.sInstance.PickupObject( GetInventoryIndex(), mBGFrameIndex);
            SoundReference.Play("PickInventoryObject");
        }else if(mode == IEvent.EventMode.TALK){
            if(mTalkTextID > -1){
                wasSend = true;
                ShowPhrase(mTalkTextID);
            }
        }else if(mode == IEvent.EventMode.LOOK){
            if(mLookTextID > -1){
                wasSend = true;
                ShowPhrase(mLookTextID);
            }
        }
        return wasSend;
    }

    public void FinishCombination(bool cancelled){
        InputManager.Pop();
		Inventory.GetInstance().ExitCombinationIndex();       
    }

    public void FinishedForegroundSinglePhrase(bool cancelled)
    {
        InputManager.Pop();
    }

    public void FinishExpansion(bool cancelled)
    {
        InputManager.Pop();
        Inventory.GetInstance().ExitExpansionIndex();
    }

    /// <summary>
    /// Searches the action tree depth first through mNextActions for an INVENTORY-mode
    /// CharacterAction with mBoolean true.
    /// </summary>
    public bool IsCombination(IAction[] simultaneousActions){
        if(simultaneousActions == null){
            return false;
        }
        bool wasCheck = false;
        for(int i=0; i<simultaneousActions.Length && !wasCheck; i++){
            if(simultaneousActions[i].GetType() == typeof(CharacterAction) && ((CharacterAction)simultaneousActions[i]).mMode == CharacterAction.Mode.INVENTORY && ((CharacterAction)simultaneousActions[i]).mBoolean){
                return true;
            }
            wasCheck = IsCombination( simultaneousActions[i].mNextActions);
        }
        return wasCheck;
    }

    /// <summary>
    /// True only for a single DialogAction in FOREGROUND_PHRASE mode whose mNextActions is null.
    /// </summary>
    public bool IsForegroundPhraseWithoutInputLock(IAction[] simultaneousActions)
    {
        if (simultaneousActions == null || simultaneousActions.Length != 1 || simultaneousActions[0].mNextActions != null) {
            return false;
        }
        if ((simultaneousActions[0].mNextActions != null && simultaneousActions[0].mNextActions.Length > 0) || simultaneousActions[0].GetType() != typeof(DialogAction))
        {
            return false;
        }
        
                
        DialogAction a = (DialogAction)simultaneousActions[0];
        return a.mMode == DialogAction.Mode.FOREGROUND_PHRASE;
    }
    
    /// <summary>
    /// Checks the top-level actions like IsCombination does, and hands each nested list to
    /// IsCombination.
    /// </summary>
    public bool IsExpansion(IAction[] simultaneousActions){
        if (simultaneousActions == null)
        {
            return false;
        }
        bool wasCheck = false;
        for (int i = 0; i < simultaneousActions.Length && !wasCheck; i++)
        {
            if (simultaneousActions[i].GetType() == typeof(CharacterAction) && ((CharacterAction)simultaneousActions[i]).mMode == CharacterAction.Mode.INVENTORY && ((CharacterAction)simultaneousActions[i]).mBoolean)
            {
                return true;
            }
            wasCheck = IsCombination(simultaneousActions[i].mNextActions);
        }
        return wasCheck;
    }

    /// <summary>
    /// Records the expansion under the save key "IEX_" plus mID; WasExpanded reads it and returns
    /// false when the key is missing.
    /// </summary>
    public void Expand()
    {
        SaveGameManager.SetBool("IEX_" +mID, true);
    }

    public bool WasExpanded()
    {
        if (!SaveGameManager.ContainsKey("IEX_" + mID))
            return false;
        return SaveGameManager.GetBool("IEX_" + mID);
    }

    public void VoiceoverHandler() {
        TextUI.sInstance.SetStatusSingle(false, (int)mvPreviousPhraseData.x, true, true);
    }

    public string GetHoverPhrase() {
        // The phrase is read only while the cache is empty; an empty result becomes "." so it is
        // not read again on every call.
        if ( mvHoverText.Length == 0 ){
            mvHoverText = HoverTextReader.GetHoverPhrase(mTextID);
            // Avoid null string without turning on some other options
            if (mvHoverText.Length == 0) {
                mvHoverText = ".";
            }
        }
        return mvHoverText;
    }

    /// <summary>
    /// Re-reads the phrase unconditionally; an empty result stays empty, so the next GetHoverPhrase
    /// reads it again and substitutes ".".
    /// </summary>
    public void ForceHoverPhraseUpdate() {
        mvHoverText = HoverTextReader.GetHoverPhrase(mTextID);
        if (mvHoverText.Length == 0) {
            mvHoverText = string.Empty;
        }
    }
}
