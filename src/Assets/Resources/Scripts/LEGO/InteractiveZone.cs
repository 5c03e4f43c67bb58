/*
 * Makes a scene object into a clickable zone whose state is kept in the save game. Startup finds a
 * sprite, renderer and collider on the object, its parent or its children, restores saved state
 * and then loads an on-screen aid gizmo. Status, visibility, position, extra parameter, sprite and
 * animation are written to SaveGameManager under keys made from mID plus a suffix, so each setter
 * also saves. Clicks and inventory drops go to the events listed in mEventsID, fetched from
 * Persistence, and the first event that reports handled ends the search. Other calls rely on
 * Startup having run, because it fills mSprite, mvCollider and mpAidTransform.
 */
using UnityEngine;

[System.Serializable]
public class InteractiveZone : MonoBehaviour
{
    /// <summary>
    /// Enabled flag; SetStatus also turns the collider on or off and saves the value under
    /// "&lt;mID&gt;_sta".
    /// </summary>
    public bool mStatus = true;
    public bool mVisibility = true;

    /// <summary>
    /// Prefix for every save key of this zone, so two zones with the same ID read and write the
    /// same saved state.
    /// </summary>
    public string mID = "Dummy";
    public bool mReactsToDroppedObject = true;

    public bool mPlaySpriteAnimation = false;
    public bool mGoToTalk = false;
    public bool mGoToDrop = false;

    /// <summary>
    /// Event IDs looked up in Persistence in array order; the click, drop and action methods read
    /// its Length, so it must be assigned before they run.
    /// </summary>
    public int[] mEventsID;
    public string mExtraParameter = string.Empty;

    public Vector3 mObjectCenter = Vector3.zero;
    public bool mGoToLook = true;
    public Vector3 mGoToLookPosition = Vector3.zero;
    public bool mGoToPick = true;
    public Vector3 mGoToPickPosition = Vector3.zero;
    public bool mOverrideObjectCenter = false;

    /// <summary>
    /// Key passed to HoverTextReader by GetHoverPhrase.
    /// </summary>
    public int mHoverPhrase;

    public bool mOverrideTalkDirection = true;
    public Vector3 mTalkPosition = Vector3.zero;
    public bool mRaiseSpeakerEvent = false;
    public bool mOverrideLookDirection = false;
    public bool mOverridePickDirection = false;
    public bool mShowAid = true;
    public Vector3 mAidOffset = Vector3.zero;
    public bool mUseColliderForAid = true;

    protected tk2dAnimatedSprite mSprite = null;
    protected Renderer mvRenderer = null;
    protected AnimationEndCallback mvAnimationEndCallback = null;
    protected Collider mvCollider = null;
    public bool mNoSprite = false;
    /// <summary>
    /// Instantiated aid gizmo; it stays null when mShowAid is false, and every aid method then
    /// returns early.
    /// </summary>
    protected Transform mpAidTransform;
    public static string kBaseAidGizmo = "BasicZoneGizmo";
    public static string kDoorAidGizmo = "DoorGizmo";

    /// <summary>
    /// Cache for GetHoverPhrase; ClearHover empties it so the next call looks the phrase up again.
    /// </summary>
    string mvHoverString = string.Empty;
    public delegate void AnimationEndCallback();

    public delegate void MoveEndCallback();

    /// <summary>
    /// Bundles the MoveTo arguments because StartCoroutine called with a method name passes a
    /// single object to the coroutine.
    /// </summary>
    public struct MoveParameters
    {
        public Vector3 end;
        public float time;
        public MoveEndCallback callback;
    }

    /// <summary>
    /// Each component is searched for on this object first, then on the parent, then in the
    /// children.
    /// </summary>
    public virtual void Startup()
    {
        if (!mNoSprite)
        {
            mSprite = GetComponent<tk2dAnimatedSprite>();
            if (mSprite == null && transform.parent != null)
            {
                mSprite = transform.parent.GetComponent<tk2dAnimatedSprite>();
            }
            if (mSprite == null)
            {
                mSprite = GetComponentInChildren<tk2dAnimatedSprite>();
            }
            mvRenderer = renderer;
            // If we don't have a renderer, check also in parent
            if (mvRenderer == null && transform.parent != null)
            {
                mvRenderer = transform.parent.renderer;
            }
            // A child MeshRenderer is cached only when there is at most one; with several,
            // mvRenderer stays null and SetRenderers toggles all of them instead.
            if (mvRenderer == null && GetComponentsInChildren<MeshRenderer>().Length <= 1)
            {
                mvRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
            }
        }
        mvCollider = collider;
        if (mvCollider == null && transform.parent != null)
        {
            mvCollider = transform.parent.collider;
        }
        if (mvCollider == null)
        {
            mvCollider = GetComponentInChildren<Collider>();
        }
        // Runs before LoadAid, so the AidPositioning calls made while restoring state return
        // early; LoadAid then positions the aid itself.
        ReadPersistenceString();
        // Force an update in visuals.
        SetVisibility(mVisibility);

        if (mShowAid)
        {
            LoadAid();
        }
    }

    public virtual void LoadAid()
    {
        // Exact type match: subclasses of Portal get the base gizmo. Portals use the door gizmo
        // turned about Z by their mCursorRotation in degrees.
        if (this.GetType() == typeof(Portal))
        {
            mpAidTransform = (Transform)Transform.Instantiate(Resources.Load(kDoorAidGizmo, typeof(Transform)));
            mpAidTransform.rotation = Quaternion.Euler(0.0f, 0.0f, ((Portal) this).mCursorRotation);
        }
        else
        {
            mpAidTransform = (Transform)Transform.Instantiate(Resources.Load(kBaseAidGizmo, typeof(Transform)));
        }
        // Unity adds "(Clone)" to instantiated names, so a zone "Chest" with mID "c1" gives
        // "BasicZoneGizmo(Clone)_Chest_c1".
        mpAidTransform.name = mpAidTransform.name + "_" + this.name + "_" + this.mID;

        // Hide sprites
        mpAidTransform.renderer.enabled = false;
        // The gizmo starts hidden; SetAidVisibility shows it later.
        AidPositioning();
    }

    public virtual void AidPositioning()
    {
        if (mpAidTransform == null) return;
        // Uses this object's own collider, not mvCollider, and only when mUseColliderForAid is
        // set. Example: bounds center (100,50,0) plus offset (0,20,0) gives (100,70), with z
        // forced to 15.
        Vector3 position = transform.position + mAidOffset;
        if (collider != null && mUseColliderForAid)
        {
            position = collider.bounds.center + mAidOffset;
        }
        position.z = 15.0f;
        mpAidTransform.position = position;
    }

    /// <summary>
    /// Turning the collider off stops clicks from reaching the zone. Disabling hides the aid, but
    /// enabling does not show it again.
    /// </summary>
    public virtual void SetStatus(bool enable)
    {
        mStatus = enable;
        SetZoneStatus(mID, enable);
        if (mvCollider != null) mvCollider.enabled = enable;
        if (!enable) SetAidVisibility(false);
    }

    public virtual bool GetStatus()
    {
        return mStatus;
    }

    public virtual bool GetVisibility()
    {
        return mVisibility;
    }

    /// <summary>
    /// Saves the value first, then shows or hides the renderers.
    /// </summary>
    public virtual void SetVisibility(bool visible)
    {
        mVisibility = visible;
        SetZoneVisibility(mID, visible);
        SetRenderers(visible);
    }

    // Sets visibility to all renderers
    public virtual void SetRenderers(bool visible)
    {
        // Without a cached renderer, every child MeshRenderer is toggled, or the parent's child
        // renderers when this object has none; zones marked mNoSprite are left untouched.
        if (mvRenderer != null)
        {
            mvRenderer.enabled = visible;
        }
        else if (!mNoSprite)
        {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            if (renderers.Length == 0 && transform.parent != null)
            {
                renderers = transform.parent.GetComponentsInChildren<MeshRenderer>();
            }
            for (int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].enabled = visible;
            }
        }
        // Hiding also hides the aid; showing leaves the aid as it was.
        if (!visible) SetAidVisibility(false);
    }

    public virtual void SetSprite(int spriteID)
    {
        // Without a sprite nothing changes and nothing is saved.
        if (mSprite == null) return;
        mSprite.SetSprite(spriteID);
        SetZoneSprite(mID, spriteID);
    }

    public virtual void SetAnimation(string clipName, AnimationEndCallback callback = null, string childAnimationTarget = null)
    {
        SetAnimation(mSprite.GetClipIdByName(clipName), callback, childAnimationTarget);
    }

    /// <summary>
    /// The child target is searched for among direct children only; a matching child without a
    /// tk2dAnimatedSprite falls back to mSprite. A clipID of -1, as returned for an unknown clip
    /// name, plays nothing.
    /// </summary>
    public virtual void SetAnimation(int clipID, AnimationEndCallback callback = null, string childAnimationTarget = null)
    {
        bool childAnimation = false;
        tk2dAnimatedSprite sprite = mSprite;
        if (childAnimationTarget != null)
        {
            foreach (Transform child in transform)
            {
                if (child.name == childAnimationTarget)
                {
                    if (child.GetComponent<tk2dAnimatedSprite>())
                    {
                        childAnimation = true;
                        sprite = child.GetComponent<tk2dAnimatedSprite>();
                    }
                    break;
                }
            }
        }
        if (sprite == null || clipID <= -1) return;
        sprite.Play(clipID);
        // We then save the animation ONLY for the root object.
        if (!childAnimation) SetZoneAnimation(mID, clipID);
        // Only one pending callback is kept, so a later call replaces an earlier one. The sprite's
        // completion delegate is assigned, not added to, which replaces any other handler on that
        // sprite.
        if (callback != null)
        {
            mvAnimationEndCallback = callback;
            sprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate);
        }
    }

    /// <summary>
    /// The field is cleared before the call so that the callback can start a new animation with its
    /// own callback without losing it.
    /// </summary>
    public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int id)
    {
        if (mvAnimationEndCallback != null)
        {
            AnimationEndCallback callback = mvAnimationEndCallback;
            mvAnimationEndCallback = null;
            callback();
        }
    }

    public virtual void SetPosition(Vector3 position)
    {
        transform.position = position;
        AidPositioning();
        // The new position is saved so that it is restored on load.
        SetZonePosition(mID, position);
    }

    public virtual void SetExtraParameter(string extra)
    {
        mExtraParameter = extra;
    }

    public virtual void MoveTo(Vector3 end, float time, MoveEndCallback callback = null)
    {
        MoveParameters parameters = new MoveParameters();
        parameters.end = end;
        parameters.time = time;
        parameters.callback = callback;

        // The destination is saved before the movement starts, so a save taken mid-move stores the
        // end point.
        SetZonePosition(mID, end);
        AidPositioning();
        StartCoroutine("MoveTimed", parameters);
    }

    /// <summary>
    /// Moves at a constant speed, distance divided by time. Example: 200 units over 2 s gives 100
    /// units/s, so after 0.5 s the object is 50 units along the direction. After the loop it is set
    /// exactly on the end point before the callback runs.
    /// </summary>
    System.Collections.IEnumerator MoveTimed(MoveParameters parameters)
    {
        Vector3 initialPosition = transform.position;
        float speed = Vector3.Distance(initialPosition, parameters.end) / parameters.time;
        float startTime = Time.time;

        Vector3 direction = (parameters.end - initialPosition).normalized;
        while (Time.time - startTime <= parameters.time)
        {
            transform.position = initialPosition + direction * speed * (Time.time - startTime);
            yield return null;
        }
        transform.position = parameters.end;
        if (parameters.callback != null)
        {
            parameters.callback();
        }
        yield break;
    }

    /// <summary>
    /// The base zone accepts no extra parameter; subclasses may override this.
    /// </summary>
    public virtual bool CheckExtraParameter(string extra)
    {
        return false;
    }

    /// <summary>
    /// A disabled zone handles nothing. Events are tried in order until one reports handled, and
    /// missing events are skipped without logging.
    /// </summary>
    public virtual bool LeftClickDown(IEvent.EventMode eventMode = IEvent.EventMode.NORMAL)
    {
        if (!mStatus) return false;
        bool handled = false;
        IEvent ievent;
        for (int i = 0; i < mEventsID.Length && !handled; i++)
        {
            ievent = Persistence.GetEvent(mEventsID[i]);
            if (ievent == null) continue;
            handled = ievent.ExecuteActions(eventMode, this);
            // Backup, if this LEFT CLICK event cause the speaker eventMode, raise the flag.
            if (handled && mRaiseSpeakerEvent && eventMode == IEvent.EventMode.LOOK)
            {
                SpeakingEntityListener.SNewSpeaker(transform);
            }
        }
        return handled;
    }

    public virtual bool RightClickDown()
    {
        return false;
    }

    /// <summary>
    /// Same search as LeftClickDown in DROP mode, but missing events are logged. When no event
    /// handles the drop, the dropped object's refusal text is spoken, the NPC variant being used
    /// for objects of exact type NPC, and an id of -1 means there is no text, so the drop stays
    /// unhandled.
    /// </summary>
    public virtual bool DropInventoryObject(InventoryObject inventoryObject, int objectIndex)
    {
        if (!mStatus) return false;
        bool handled = false;
        IEvent ievent = null;
        for (int i = 0; i < mEventsID.Length && !handled; i++)
        {
            ievent = Persistence.GetEvent(mEventsID[i]);
            if (ievent == null)
            {
                Debug.LogError("Event " + mEventsID[i] + " not found.");
                continue;
            }
            handled = ievent.ExecuteActions(IEvent.EventMode.DROP, this);
        }
        // Not handled, try with drop not allowed text.
        if (!handled)
        {
            long id = -1;
            if (this.GetType() == typeof(NPC))
            {
                id = Inventory.GetInstance().mInventoryObjects[objectIndex].mDropNPCNotAllowedText;
            }
            else
            {
                id = Inventory.GetInstance().mInventoryObjects[objectIndex].mDropNotAllowedText;
            }
            if (id > -1)
            {
                // Speaking the refusal counts as handling the drop.
                CharacterController2D.sInstance.SayPhrase(id, true);
                handled = true;
            }
        }
        return handled;
    }

    /// <summary>
    /// ORs together the action masks of the events in order. Example: masks 0b0011 and 0b0100 give
    /// 0b0111. An event whose mask has kBLOCK_MASK bits ends the scan, and its own bits are not
    /// added, so the result holds only the events before it.
    /// </summary>
    public virtual int GetPossibleActions(int droppedObject = -1)
    {
        int possibleActions = 0;
        // Create a mask to AND with all mask.
        int overrideEventMask = 0;
        // ~0 sets every bit, so ANDing with this mask keeps each event's bits unchanged.
        overrideEventMask = ~overrideEventMask;
        for (int i = 0; i < mEventsID.Length; i++)
        {
            IEvent ievent = Persistence.GetEvent(mEventsID[i]);
            if (ievent == null) continue;
            int eventActionMask = ievent.GetActionsMask(droppedObject);
            // Check if the event is full overriding mask.
            if ((eventActionMask & IEvent.kBLOCK_MASK) != 0)
            {
                overrideEventMask |= eventActionMask;
                // We found an exclusive mask, break from iterating events.
                break;
            }
            eventActionMask &= overrideEventMask;
            possibleActions |= eventActionMask;
        }
        return possibleActions;
    }

    /// <summary>
    /// The phrase is looked up only while the cache is empty, so an empty phrase is requested again
    /// on every call.
    /// </summary>
    public virtual string GetHoverPhrase()
    {
        if (mvHoverString.Length == 0)
        {
            mvHoverString = HoverTextReader.GetHoverPhrase(mHoverPhrase);
            if (mvHoverString.Length == 0)
            {
                mvHoverString = string.Empty;
            }
        }
        return mvHoverString;
    }

    public void ClearHover()
    {
        mvHoverString = string.Empty;
    }

    /// <summary>
    /// Showing needs the zone enabled, visible and its GameObject active. Hiding is skipped only
    /// when the GameObject is inactive.
    /// </summary>
    public virtual void SetAidVisibility(bool status)
    {
        if (!mShowAid || mpAidTransform == null) return;
        if ((status && (!GetStatus() || !mVisibility)) || !gameObject.activeSelf) return;
        mpAidTransform.renderer.enabled = status;
    }

    /// <summary>
    /// Sets the raw position without mAidOffset; the next AidPositioning call overwrites it.
    /// </summary>
    public virtual void SetAidPosition(Vector3 position)
    {
        if (mpAidTransform == null) return;
        mpAidTransform.transform.position = position;
    }

    /// <summary>
    /// For each saved value: if the key is absent, the inspector value is written; if it is
    /// present, the value is applied through its setter, which writes it back.
    /// </summary>
    public virtual void ReadPersistenceString()
    {
        if (!SaveGameManager.ContainsKey(mID + "_sta"))
        {
            SetZoneStatus(mID, mStatus);
        }
        else
        {
            SetStatus(GetZoneStatus(mID));
        }
        if (!SaveGameManager.ContainsKey(mID + "_vis"))
        {
            SetZoneVisibility(mID, mVisibility);
        }
        else
        {
            SetVisibility(GetZoneVisibility(mID));
        }
        if (!SaveGameManager.ContainsKey(mID + "_pos"))
        {
            SetZonePosition(mID, this.transform.position);
            AidPositioning();
        }
        else
        {
            SetPosition(GetZonePosition(mID));
        }
        if (!SaveGameManager.ContainsKey(mID + "_ext"))
        {
            SetZoneExtraParameter(mID, mExtraParameter);
        }
        else
        {
            SetExtraParameter(GetZoneExtraParameter(mID));
        }
        if (mSprite != null)
        {
            // When the sprite has a current frame and no key exists, that frame is saved.
            // Otherwise the saved ID is applied, and GetZoneSprite returns -1 when the key is
            // missing.
            if (mSprite.CurrentSprite != null && !SaveGameManager.ContainsKey(mID + "_spr"))
            {
                SetZoneSprite(mID, mSprite.GetSpriteIdByName(mSprite.CurrentSprite.name));
            }
            else
            {
                SetSprite(GetZoneSprite(mID));
            }
            // A saved clip is replayed only when mPlaySpriteAnimation is set; a saved -1 makes
            // SetAnimation return without playing.
            if (mSprite.clipId > -1 && !SaveGameManager.ContainsKey(mID + "_ani"))
            {
                SetZoneAnimation(mID, mSprite.clipId);
            }
            else if (mPlaySpriteAnimation)
            {
                SetAnimation(GetZoneAnimation(mID));
            }
        }
    }

    /// <summary>
    /// Each key is the zone ID plus a suffix; for mID "door1" the visibility key is "door1_vis".
    /// </summary>
    public static void SetZoneVisibility(string id, bool visibility)
    {
        SaveGameManager.SetBool(id + "_vis", visibility);
    }

    public static void SetZonePosition(string id, Vector3 position)
    {
        SaveGameManager.SetVector3(id + "_pos", position);
    }

    public static void SetZoneSprite(string id, int spriteID)
    {
        SaveGameManager.SetInt(id + "_spr", spriteID);
    }

    public static void SetZoneAnimation(string id, int clipId)
    {
        SaveGameManager.SetInt(id + "_ani", clipId);
    }

    public static void SetZoneStatus(string id, bool status)
    {
        SaveGameManager.SetBool(id + "_sta", status);
    }

    public static void SetZoneExtraParameter(string id, string parameter)
    {
        SaveGameManager.SetString(id + "_ext", parameter);
    }

    public static bool GetZoneVisibility(string id)
    {
        return SaveGameManager.GetBool(id + "_vis");
    }

    public static Vector3 GetZonePosition(string id)
    {
        return SaveGameManager.GetVector3(id + "_pos");
    }

    /// <summary>
    /// Returns -1 when nothing is saved, which SetSprite receives unchanged.
    /// </summary>
    public static int GetZoneSprite(string id)
    {
        return SaveGameManager.GetInt(id + "_spr", -1);
    }

    /// <summary>
    /// Returns -1 when nothing is saved, which SetAnimation treats as no clip.
    /// </summary>
    public static int GetZoneAnimation(string id)
    {
        return SaveGameManager.GetInt(id + "_ani", -1);
    }

    public static bool GetZoneStatus(string id)
    {
        return SaveGameManager.GetBool(id + "_sta");
    }

    public static string GetZoneExtraParameter(string id)
    {
        return SaveGameManager.GetString(id + "_ext");
    }

    /// <summary>
    /// In the editor, the z of each target vector serves as the circle radius, with 20 when z is 0
    /// or less, and the circle is drawn at the object's own z.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        // This is merely for the editor view, not for game visuals.
        Vector3 cursorXYPosition = mGoToLookPosition;
        cursorXYPosition.z = transform.position.z;
        if (mGoToLookPosition.z > 0)
        {
            Gizmos.DrawWireSphere(cursorXYPosition, mGoToLookPosition.z);
        }
        else
        {
            Gizmos.DrawWireSphere(cursorXYPosition, 20);
        }

        Gizmos.color = Color.yellow;
        cursorXYPosition = mGoToPickPosition;
        cursorXYPosition.z = transform.position.z;
        if (mGoToPickPosition.z > 0)
        {
            Gizmos.DrawWireSphere(cursorXYPosition, mGoToPickPosition.z);
        }
        else
        {
            Gizmos.DrawWireSphere(cursorXYPosition, 20);
        }

        Gizmos.color = Color.blue;
        cursorXYPosition = mObjectCenter;
        cursorXYPosition.z = transform.position.z;
        Gizmos.DrawWireCube(mObjectCenter, new Vector3(30, 30, 30));

        Gizmos.color = Color.green;
        cursorXYPosition = mTalkPosition;
        cursorXYPosition.z = transform.position.z;
        if (mTalkPosition.z > 0)
        {
            Gizmos.DrawWireSphere(cursorXYPosition, mTalkPosition.z);
        }
        else
        {
            Gizmos.DrawWireSphere(cursorXYPosition, 20);
        }

        // Silly display the AID
        Gizmos.DrawIcon(transform.position + mAidOffset, "LEGO.png", true);
    }
}
