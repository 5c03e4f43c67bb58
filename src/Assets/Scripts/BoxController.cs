/*
 * Runs a scene where the player clicks objects one at a time, each starting its own event, and
 * moves to another level once all have been picked. Start sets up input, cameras, text and saved
 * data. A coroutine then plays the opening event and drives input and the ActionManager itself,
 * because the component stays disabled until that event ends. After that, Update does this
 * driving, raycasts the mouse into the IZone layer to show hover names or pick an object, and
 * blocks new picks while an event runs and for mInterObjectDelay seconds after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxController : MonoBehaviour
{
	/// <summary>
	/// One pickable object: the transform the raycast must hit, the hover text id, and the event
	/// run when it is picked.
	/// </summary>
	[System.Serializable]
	public class BoxConfig
    {
        public int mObjectNameID;
        public Transform mTransform;
        public int mEventID;
    }

    public BoxConfig[] mConfigs;
    public float mCursorRelativeSize = 0.1f;
    public Transform mTextPrefab;

    Cursor mvCursor;
    InputManager mvInputManager;

    public float mFadeInTime = 0.3f;

    LayerMask mLayerMask;

    public float mInterObjectDelay = 1.0f;
    /// <summary>
    /// Count of objects picked so far; reaching mConfigs.Length ends the scene.
    /// </summary>
    int mvChoosenOptions = 0;

    ActionManager mvActionManager;

    /// <summary>
    /// True from a pick until mInterObjectDelay seconds after its event ends; Update does no
    /// picking meanwhile.
    /// </summary>
    bool mActionBusy = false;

    Camera mvMainCamera;

    public int mLevelNumber = 57;

    /// <summary>
    /// Whether the casual cursor was on before this scene turned it off, so FinishEventCallback can
    /// turn it back on.
    /// </summary>
    bool mWasCasualCursor = false;

    bool click = false;

    void Start()
    {
        // Update stays off until the opening event finishes; StartupCoroutine updates input and
        // actions until then.
        enabled = false;

        // Only colliders on the IZone layer can be hit by the pick raycast.
        mLayerMask = (1 << LayerMask.NameToLayer("IZone"));

        SaveGameManager.GetInstance();

        if (InputManager.IsDebugInstance() )
        {
            if (InputManager.IsDebugReaderInstance() )
            {
                mvInputManager = new InputMgrPlayer(null);
            }
            else
            {
                mvInputManager = new InputMgrLogger(true);
            }
        }
        else
        {
            mvInputManager = InputManager.GetInstance();
        }

        Camera2D cam = FindObjectOfType(typeof(Camera2D)) as Camera2D;
        cam.Startup(null, true);

        mvMainCamera = cam.camera;

        SecondaryCamera.sInstance.GetComponent<TextUI>().Startup();

        Persistence database = Persistence.GetInstance(Application.loadedLevelName);
        database.ReadAll();
        database.ReadInventoryEvents();

        mvActionManager = ActionManager.GetActionManager();

        IZonesManager izonesManager = new IZonesManager();
        
        HoverTextReader.Startup(mLevelNumber);

        StartCoroutine("StartupCoroutine");
    }

    IEnumerator StartupCoroutine()
    {
        SecondaryCamera.sInstance.FadeIn(this.mFadeInTime);

        // Disable casual cursor:
        if( Cursor.IsCasualCursorActive() )
        {
            mWasCasualCursor = true;
            Cursor.SetCasualCursorActive(false);
            ActionMenu.SetCasualCursorStatus(false);
        }
        else
        {
            mWasCasualCursor = false;
        }

        Cursor.StartCursors();

        yield return new WaitForSeconds(this.mFadeInTime);

        Persistence.GetEvent(70693).ExecuteActions(IEvent.EventMode.NORMAL, FirstActionCallback);

        // Ended by StopAllCoroutines in FirstActionCallback, which also enables Update, so input
        // and actions are updated by one of the two each frame.
        while (true)
        {
            // Use the singleton input manager, even in debug mode, so
            // the important events are generated
            InputManager.UpdateInput();

            mvActionManager.Update();

            yield return null;
        }
    }

    public void FirstActionCallback(bool cancelled)
    {
        StopAllCoroutines();
        enabled = true;
    }

    void Update()
    {
        InputManager.UpdateInput();

        Cursor.GetCursor().CustomUpdate();

        mvActionManager.Update();

        if (mActionBusy)
        {
            return;
        }

        // RAYCAST!
        // --------
        Vector3 vec = InputManager.GetRealWorldMousePosition(mvMainCamera);

        vec.z = 0.0f;

        RaycastHit result;

        // Casts from the mouse's world point at z = 0 straight along +z, for up to 1000 units.
        bool hitButton = Physics.Raycast(vec, new Vector3(0, 0, 1), out result, 1000.0f, mLayerMask );

        if(hitButton)
        {
            if (InputManager.IsLeftButtonPressed(InputManager.LOCK_IZONE))
            {
                click = true;

                Cursor.ImmediateSetText(string.Empty);

                // Click button

                ChoseObject(result.transform);
            }
            else
            {
                ShowHoverPhrase(result.transform);
                Cursor.SetHoverTexture(true);
            }
        }
        else
        {
            Cursor.SetHoverTexture(false);
            Cursor.SetText(string.Empty);
        }
    }

    protected void ShowHoverPhrase(Transform t)
    {
        int objectNameID = -1;
        for (int i = 0; i < mConfigs.Length; i++)
        {
            if (t == mConfigs[i].mTransform)
            {
                objectNameID = mConfigs[i].mObjectNameID;
                break;
            }
        }
        // -1 means the transform matches no config; a config whose mObjectNameID is -1 also shows
        // no text.
        if (objectNameID == -1)
        {
            return;
        }

        Cursor.SetText(HoverTextReader.GetHoverPhrase(objectNameID));
    }

    protected void ChoseObject(Transform t)
    {
        for (int i = 0; i < mConfigs.Length; i++)
        {
            if (mConfigs[i].mTransform == t)
            {
                mvChoosenOptions++;
                // Deactivating the object takes its collider out of the raycast, so each object is
                // picked and counted once; a transform in no config changes nothing and leaves
                // picking open.
                mConfigs[i].mTransform.gameObject.SetActive(false);

                Cursor.SetInstanceLockedStatus(false, true);

                InputManager.RemoveMouseButtonEvents(InputManager.LOCK_IZONE);

                StartCoroutine("SkipCicle", mConfigs[i].mEventID);

                mActionBusy = true;

                return;
            }
        }
    }

    IEnumerator SkipCicle(int id)
    {
        // Waits one frame so the event starts after the frame whose click picked the object.
        yield return null;

        Persistence.GetEvent(id).ExecuteActions(IEvent.EventMode.NORMAL, FinishEventCallback);
    }


    public void FinishEventCallback(bool cancelled)
    {
        Cursor.SetInstanceLockedStatus(true, false);

        // With three configs, the third finished event gives 3 >= 3 and changes level;
        // DelayedControlRecovery is still started.
        if (mvChoosenOptions >= mConfigs.Length)
        {
            if (mWasCasualCursor)
            {
                Cursor.SetCasualCursorActive(true);
                ActionMenu.SetCasualCursorStatus(true);
            }
            GameData.ChangeLevel("casaEmpenyos", false);

        }

        StartCoroutine("DelayedControlRecovery");
    }

    IEnumerator DelayedControlRecovery()
    {
        yield return new WaitForSeconds(mInterObjectDelay);

        mActionBusy = false;
    }
}
