/*
 * Keeps one persistent GameData object that carries game state across scene loads: carried
 * inventory frame indices, a set of named story variables, and a "Monday" counter stored through
 * SaveGameManager. It drives level changes: ChangeLevel stores an after-load action and fade
 * override, LoadLevel starts the ChangeLevelTiming coroutine, and OnLevelWasLoaded runs the stored
 * action. Loading a save stops all coroutines, optionally fades and clears state, loads the saved
 * level, then restores inventory, variables, position, camera and music. It also runs timed work
 * as coroutines started by name: delayed action ends, id-tracked cancellable callbacks,
 * non-skippable callbacks and skippable spoken phrases. Those names let StopCoroutine stop each
 * kind as a group.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public class GameData : MonoBehaviour
{
    /// <summary>
    /// Used both as the fade-out length in LoadGameTimed and, plus 0.01 seconds, as the wait before
    /// the level is loaded.
    /// </summary>
    public const float kLoadGameFadeTime = 0.5f;

    // Singleton
    public static GameData sInstance = null;

    // Level I finished
    public string mLastLevel = "";

    // Data
    public int[] mCarriedObjects;

    // After-loading action support
    protected float mpTimeForActionAfterLevelLoad = 0.0f;
    protected IAction mpActionAfterLevelLoad = null;

    // Action management
    private List<IAction> mPendingActions = new List<IAction>();

    /// <summary>
    /// True only while AbortDelayedActions runs its loop, so RegisterDelayedActionEnd can count
    /// actions added from inside OnFinish or OnAbort.
    /// </summary>
    private bool mIsAborting = false;
    /// <summary>
    /// Number of actions appended to mPendingActions during the current abort; the abort loop stops
    /// when only that many remain.
    /// </summary>
    private int mDuringAbortNewPendingActions = 0;

    // Game state manager
    private bool mvIsReady = true;
    
    /// <summary>
    /// Set by LoadGame and LoadGameFromString, cleared in LoadGameTimedB once saved data is
    /// applied; IsLoadGameLock reports it.
    /// </summary>
    private bool mvIsLoadingGame = false; // used in menu to stop input

    // helpers
    private bool mvWaitingForLoadGame = false; // used to cancel level change imposed load game
    /// <summary>
    /// Stays true once UpdateCursor has started, so StartUpdatingCursor starts it at most once;
    /// LoadGame and LoadGameFromString reset it because StopAllCoroutines ends that coroutine.
    /// </summary>
    private bool mvIsUpdatingCursor = false;



    public bool IsReady { get { return mvIsReady; } }

    public static GameData GetInstance()
    {
        return sInstance;
    }

    /// <summary>
    /// Destroys the whole GameObject holding the instance, not only this component; RemoveInstance
    /// below only drops the static reference.
    /// </summary>
    public static void DestroyInstance()
    {
        if (sInstance == null) return;

        DestroyImmediate(sInstance.gameObject);
    }

    public static void RemoveInstance()
    {
        sInstance = null;
    }

    /// <summary>
    /// Registers this component as the singleton, fills mCarriedObjects from the scene's Inventory,
    /// adds a SaveGameUI component, sets the Monday counter to 0, and marks the object to survive
    /// scene loads so its coroutines and state persist.
    /// </summary>
    public void Startup()
    {
        if (sInstance != null) DestroyImmediate(this);

        sInstance = this;

        InitCarriedObjects();

        gameObject.AddComponent<SaveGameUI>();
        SaveGameManager.SetInt("Monday", 0);

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Records the current scene as mLastLevel before switching. Loading "MenuTest" also tears down
    /// the menu, persistence and save states and clears sInstance, so no GameData is reachable from
    /// the static accessors after that call.
    /// </summary>
    public void LoadLevel(string levelName, bool playDoorSound = false)
    {
        mLastLevel = Application.loadedLevelName;
        GameData.ChangeLevelParams clp = new ChangeLevelParams();
        clp.mLevelName = levelName;
        clp.mPlayDoorSounds = playDoorSound;
        if (levelName == "MenuTest")
        {
            MenuController.DestroyInstance();
            Persistence.ClearInstance();
            SaveGameManager.CleanStates();
            sInstance = null;
        }
        // Started by name so that StopAllCoroutines in LoadGame can end a level change still in
        // progress.
        StartCoroutine("ChangeLevelTiming", clp);
    }

    /// <summary>
    /// Fades in the new level and returns the fade duration. If a fade override set a fade-in time
    /// (y not -1), that time is used and the override is reset to (-1, -1), so it applies to one
    /// level change only. Example: override (0.2, 1.5) gives a 1.5 second fade-in and a return
    /// value of 1.5.
    /// </summary>
    public float NewLevelFade()
    {
        float fadeTime = 0.0f;
        if (mpActionOverridedFade.y != -1)
        {
            fadeTime = mpActionOverridedFade.y;
            SecondaryCamera.sInstance.FadeIn(mpActionOverridedFade.y, null);
            mpActionOverridedFade = new Vector2(-1, -1);
        }
        else
        {
            fadeTime = SecondaryCamera.sInstance.FadeIn(null);
        }
        return fadeTime;
    }

    public void AddCursor()
    {
        Cursor.StartCursors();
    }

    /// <summary>
    /// Looks up the object tagged "Cursor" and, if none exists, instantiates CursorPrefab from
    /// Resources, then returns its Cursor component.
    /// </summary>
    public static Cursor GetCursor()
    {
        // Use the Find function - Just CPU Time usage
        GameObject cursor = GameObject.FindGameObjectWithTag("Cursor");

        if (cursor == null)
        {
            Transform CursorPrefab = (Transform)Instantiate(Resources.Load("CursorPrefab", typeof(Transform)));
            if (CursorPrefab == null)
            {
                Debug.Log("Cursor not found");
                return null;
            }

            cursor = CursorPrefab.gameObject;
        }

        return cursor.GetComponent<Cursor>();
    }

    public void StartUpdatingCursor()
    {
        if (mvIsUpdatingCursor) return;
        StartCoroutine("UpdateCursor");
    }

    /// <summary>
    /// Locks all input and scene skipping, fades out, plays the portal open sound, waits, then
    /// loads the level. The portal close sound is read before the load because sLastUsedPortal is
    /// cleared afterwards. The input lock taken here is not released in this method.
    /// </summary>
    private IEnumerator ChangeLevelTiming(GameData.ChangeLevelParams clp)
    {
        InputManager.Lock(InputManager.LOCK_TOTAL);
        ActionManager.SetSkipLockStatus(ActionManager.kSCENE_SKIP, true);
        GameManager.SetGMStatus(true);

        // Fade override x is the fade-out time: -1 uses the default fade, 0 skips the fade-out,
        // any other value fades for that many seconds.
        if (mpActionOverridedFade.x != -1)
        {
            if (mpActionOverridedFade.x != 0)
                SecondaryCamera.sInstance.FadeOut(mpActionOverridedFade.x);
        }
        else
        {
            SecondaryCamera.sInstance.FadeOut();
        }
        SoundSystem.sInstance.LevelChangeStart(clp.mLevelName);

        AudioClip lastPortalCloseSound = null;

        if (Portal.sLastUsedPortal != null)
        {
            lastPortalCloseSound = Portal.sLastUsedPortal.mCloseSound;

            if (clp.mPlayDoorSounds && Portal.sLastUsedPortal.mOpenSound != null)
            {
                GameObject soundPlayer = (GameObject)Instantiate(Resources.Load("DoorSoundPlayer"),
                    CharacterController2D.sInstance.transform.position,
                    Quaternion.identity);
                soundPlayer.audio.volume = soundPlayer.audio.volume * SoundReference.GetVolume(SoundReference.SourceType.FX);
                soundPlayer.audio.PlayOneShot(Portal.sLastUsedPortal.mOpenSound);
            }
        }

        LevelChangeListener.StartLevelChange();

        // A (0, 0) override waits a single frame before loading; every other case waits 0.35
        // seconds.
        if (mpActionOverridedFade == Vector2.zero)
            yield return null;
        else
            yield return new WaitForSeconds(0.35f);

        Debug.Log(Time.time + " -*************************** START LEVEL LOAD - " + clp.mLevelName);

        // Non-skippable callbacks from the old level are stopped before it is unloaded.
        StopCoroutine("NonSkippableCallbackExecution");
        Application.LoadLevel(clp.mLevelName);

        // The loaded scene takes over only after this frame, so the close sound and LevelChanged
        // run in the new level.
        yield return null;

        if (clp.mPlayDoorSounds && lastPortalCloseSound != null)
        {
            GameObject soundPlayer = (GameObject)Instantiate(Resources.Load("DoorSoundPlayer"),
                CharacterController2D.sInstance.transform.position,
                Quaternion.identity);
            soundPlayer.audio.volume = soundPlayer.audio.volume * SoundReference.GetVolume(SoundReference.SourceType.FX);
            soundPlayer.audio.PlayOneShot(lastPortalCloseSound);
        }

        Portal.sLastUsedPortal = null;

        SoundSystem.sInstance.LevelChanged();

        // Forgets all delayed-callback ids from the old level and restarts numbering at 0.
        RestartCallbacks();

        ActionManager.SetSkipLockStatus(ActionManager.kSCENE_SKIP, false);
    }

    /// <summary>
    /// Empties both id sets and resets the next id to 0. Ids handed out earlier are then in neither
    /// set, so RemoveDelayedCallback ignores them.
    /// </summary>
    protected void RestartCallbacks()
    {
        if (mvActiveDelayedCallbacks == null)
        {
            mvActiveDelayedCallbacks = new HashSet<int>();
            mvCancelledDelayedCallbacks = new HashSet<int>();
        }
        else
        {
            mvActiveDelayedCallbacks.Clear();
            mvCancelledDelayedCallbacks.Clear();
        }
        mvCurrentFreeDelayedCallbackSlot = 0;
    }

    /// <summary>
    /// Runs the cursor's CustomUpdate once, through the Cursor class's own GetCursor, and leaves
    /// mvIsUpdatingCursor set.
    /// </summary>
    private IEnumerator UpdateCursor()
    {
        mvIsUpdatingCursor = true;
        Cursor.GetCursor().CustomUpdate();
        yield return null;
    }

    /// <summary>
    /// Unity calls this after each scene load. During a save load the flag set by LoadGameTimedB is
    /// consumed here and the after-load action is not run.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        Debug.Log(Time.time + "-*************************** LEVEL LOADED - " + level);
        LevelChangeListener.EndLevelChange();

        // Level load cancaled by load game
        if (mvWaitingForLoadGame)
        {
            mvWaitingForLoadGame = false;
            return;
        }

        if (mpActionAfterLevelLoad == null) return;

        // A positive delay runs the action from LevelLoadTimedAction; otherwise it runs right away
        // with mode NORMAL and -1 as second argument.
        if (mpTimeForActionAfterLevelLoad > 0.0f)
        {
            StartCoroutine("LevelLoadTimedAction");
        }
        else
        {
            mpActionAfterLevelLoad.Execute(IEvent.EventMode.NORMAL, -1);
        }
    }

    /// <summary>
    /// After the delay it runs the stored action, then clears it and its delay so a later load
    /// without ChangeLevel does not repeat it.
    /// </summary>
    private IEnumerator LevelLoadTimedAction()
    {
        yield return new WaitForSeconds(mpTimeForActionAfterLevelLoad);
        mpActionAfterLevelLoad.Execute(IEvent.EventMode.NORMAL, -1);

        mpActionAfterLevelLoad = null;
        mpTimeForActionAfterLevelLoad = 0.0f;

    }

    public bool LoadAutoSave()
    {
        return LoadGame("autosave");
    }

    /// <summary>
    /// Returns false and changes nothing if the save cannot be read. Otherwise stops every
    /// coroutine on this object, including level changes, delayed actions and callbacks, then
    /// restores the save. From the menu the fade and state clearing of LoadGameTimed are skipped.
    /// </summary>
    public bool LoadGame(string name, bool fromMenu = false)
    {
        SaveGameData loadedData = SaveGameManager.LoadGame(name);
        if (loadedData == null)
            return false;

        mLastLevel = "";

        // A cancel launched coroutines might need to change level -> we need a lock
        StopAllCoroutines();
        mvIsUpdatingCursor = false;

        mvIsLoadingGame = true;

        if (fromMenu)
            StartCoroutine("LoadGameTimedB", loadedData);
        else
            StartCoroutine("LoadGameTimed", loadedData); // for the skippable fade

        return true;
    }

    /// <summary>
    /// Same steps as LoadGame, with the save data parsed from the given string.
    /// </summary>
    public bool LoadGameFromString(string data, bool fromMenu = false)
    {
        SaveGameData loadedData = SaveGameManager.LoadGameFromString(data);
        if (loadedData == null)
            return false;

        mLastLevel = "";

        // A cancel launched coroutines might need to change level -> we need a lock
        StopAllCoroutines();
        mvIsUpdatingCursor = false;

        mvIsLoadingGame = true;

        if (fromMenu)
            StartCoroutine("LoadGameTimedB", loadedData);
        else
            StartCoroutine("LoadGameTimed", loadedData); // for the skippable fade

        return true;
    }

    /// <summary>
    /// Resets shared game systems: input locks, text UI, delayed callbacks, skip phrases, pending
    /// actions, action manager, callback ids, game variables and save states. It also stops every
    /// non-music audio source. Music and camera are reset only when asked. Does nothing if there is
    /// no instance.
    /// </summary>
    public static void StatesClean(bool affectMusic = false, bool affectCamera = false)
    {
        if (sInstance == null) return;

        InputManager.CleanInputLocks();
        TextUI.Reset();
        StopCallbackCoroutines();
        StopNonSkippableCallbacks();

        sInstance.RemoveDelayedActions();
        SpeakingEntityListener.RemoveListeners();

        ActionManager.Reset();

        sInstance.RestartCallbacks();
        sInstance.mvGameVariables.Clear();
        SaveGameManager.Clear();

        if (affectMusic && SoundSystem.sInstance != null)
            SoundSystem.sInstance.StopMusic();

        StopAudioSources();

        if (affectCamera && Camera2D.sInstance != null)
            Camera2D.sInstance.Reset();

        AnimationMuxCallback.RemoveAll();
    }

    /// <summary>
    /// A lighter reset than StatesClean: it keeps game variables, save states, non-skippable
    /// callbacks, music and camera, and it reads sInstance without a null check.
    /// </summary>
    public static void KillEventsGuarro()
    {
        InputManager.CleanInputLocks();
        TextUI.Reset();
        StopCallbackCoroutines();

        sInstance.RemoveDelayedActions();
        SpeakingEntityListener.RemoveListeners();

        ActionManager.Reset();

        sInstance.RestartCallbacks();

        StopAudioSources();

        AnimationMuxCallback.RemoveAll();
    }

    /// <summary>
    /// Stops every AudioSource in the scene except the one on the SoundSystem object.
    /// </summary>
    public static void StopAudioSources()
    {
        UnityEngine.Object[] audios = (AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource));
        for (int i = audios.Length - 1; i >= 0; --i)
        {
            if (audios[i] != SoundSystem.sInstance.audio)
                ((AudioSource)audios[i]).Stop();
        }
    }

    /// <summary>
    /// Fades out over kLoadGameFadeTime and waits slightly longer, so the fade is finished before
    /// GameManager is disabled and state is cleared, with music stopped, before the reload.
    /// </summary>
    private IEnumerator LoadGameTimed(SaveGameData sgd)
    {
        SecondaryCamera.sInstance.FadeOut(GameData.kLoadGameFadeTime);

        yield return new WaitForSeconds(GameData.kLoadGameFadeTime + 0.01f);

        GameManager.sInstance.enabled = false;

        // clear all silently
        StatesClean(true);
        StartCoroutine("LoadGameTimedB", sgd);
    }

    /// <summary>
    /// Loads the saved level and waits until OnLevelWasLoaded has cleared mvWaitingForLoadGame and
    /// an instance exists. Only then does it apply the saved Monday, inventory, variables and state
    /// values and restart GameManager.
    /// </summary>
    private IEnumerator LoadGameTimedB(SaveGameData sgd)
    {
        mvWaitingForLoadGame = true;
        mpActionAfterLevelLoad = null;

        Application.LoadLevel(sgd.mLevel);

        while (mvWaitingForLoadGame || GameData.GetInstance() == null)
            yield return null;

        SetMondayNumber(sgd.mMonday);
        mCarriedObjects = Inventory.GetInstance().ProcessLoadedInventory(sgd.mInventory);
        ReadVariableString(sgd.mVariables);

        SaveGameManager.GetInstance().ProcessLoadedDictionary(sgd.mStateValues);

        mvIsLoadingGame = false;

        GameManager.sInstance.Startup();

        // One frame passes before the character and camera are placed, after GameManager.Startup
        // has run.
        yield return null;

        CharacterController2D cc2d = (CharacterController2D)FindObjectOfType(typeof(CharacterController2D));
        if (cc2d != null)
        {
            cc2d.SetPosition(sgd.mCharacterPosition);
        }

        // Only x and y come from the save; the camera keeps its current z.
        Vector3 cameraPosition = Camera2D.sInstance.transform.position;
        cameraPosition.x = sgd.mCamPosition.x;
        cameraPosition.y = sgd.mCamPosition.y;
        Camera2D.sInstance.ForcePosition(cameraPosition, 0.0f, 100.0f);

        // Music stuff
        SoundSystem ss = SoundSystem.GetInstance();

        ss.Unlock();
        // An empty track name means no saved music, so the sound system moves to its next track
        // instead.
        if (sgd.mTrackInfo.Length > 0)
        {
            AudioClip clip = (AudioClip)Resources.Load("OST/MASTER DEFINITIVO/" + sgd.mTrackInfo, typeof(AudioClip));
            ss.PlayMusic(clip, sgd.mTrackTime);
        }
        else
        {
            ss.Next();
        }

        HintReader.UpdateHints();
    }

    /// <summary>
    /// Rebuilds the variable set from a space-separated string, the format GetVariablesString
    /// writes. Example: "doorOpen keyFound" gives two entries. An empty string splits into one
    /// empty element, which the check below turns into an empty set.
    /// </summary>
    public void ReadVariableString(string variablesString)
    {
        // Variables
        string[] variables = variablesString.Split(' ');

        mvGameVariables = new HashSet<string>();
        if (variables.Length == 0 || (variables.Length == 1 && (variables[0].Length == 0 || variables[0] == " ")))
            return;

        for (int i = 0; i < variables.Length; ++i)
        {
            mvGameVariables.Add(variables[i]);
        }
    }

    public bool IsLoadGameLock() { return mvIsLoadingGame; }

    public static void Quit()
    {
        InputManager.ApplicationQuit();
        Application.Quit();
    }

    /// <summary>
    /// Copies each inventory object's mBGFrameIndex into mCarriedObjects, one slot per object. With
    /// no Inventory in the scene, or one with no objects array, the array is empty.
    /// </summary>
    private void InitCarriedObjects()
    {
        Inventory i = (Inventory)FindObjectOfType(typeof(Inventory));
        if (i == null || i.mInventoryObjects == null)
        {
            mCarriedObjects = new int[0];
            return;
        }

        mCarriedObjects = new int[i.mInventoryObjects.Length];

        for (int j = 0; j < mCarriedObjects.Length; j++ )
        {
            mCarriedObjects[j] = i.mInventoryObjects[j].mBGFrameIndex;
        }
    }

    /// <summary>
    /// Index must be a valid slot of mCarriedObjects; no range check is made here.
    /// </summary>
    public static void CarryObject(int index, int bgIndex)
    {
        sInstance.mCarriedObjects[index] = bgIndex;
    }

    /// <summary>
    /// -1 marks the slot as not carried.
    /// </summary>
    public static void DropObject(int index)
    {
        sInstance.mCarriedObjects[index] = -1;
    }

    public static void ChangeObjectBG(int index, int newBG)
    {
        sInstance.mCarriedObjects[index] = newBG;
    }

    /// <summary>
    /// Returns the live array, so writes by callers change the stored inventory.
    /// </summary>
    public static int[] GetCarriedObjects()
    {
        return sInstance.mCarriedObjects;
    }

    /// <summary>
    /// Joins the slots with single spaces. Example: {3, -1, 7} gives "3 -1 7". A null or empty
    /// array gives "".
    /// </summary>
    public string GetCarriedObjectsString()
    {
        string objInfo = "";
        if (mCarriedObjects != null && mCarriedObjects.Length > 0)
        {
            objInfo = mCarriedObjects[0].ToString();
            for (int j= 1; j < mCarriedObjects.Length; j++)
            {
                objInfo = objInfo + " " + mCarriedObjects[j];
            }
        }
        return objInfo;
    }

    /// <summary>
    /// Queues the action and ends it with OnFinish after the given seconds. An action registered
    /// while an abort is running is counted, so the abort loop leaves it pending.
    /// </summary>
    public void RegisterDelayedActionEnd(IAction action, float seconds)
    {
        if (mIsAborting)
            mDuringAbortNewPendingActions++;

        mPendingActions.Add(action);
        StartCoroutine("DelayActions", new DelayParams(action, seconds));
    }

    private IEnumerator DelayActions(DelayParams parameters)
    {
        yield return new WaitForSeconds(parameters.mSeconds);
        mPendingActions.Remove(parameters.mAction);
        parameters.mAction.OnFinish();
    }

    /// <summary>
    /// Stops every DelayActions coroutine, then ends pending actions from the front of the list.
    /// New actions are appended at the end, so the loop stops once only they remain. Example: [A,
    /// B] with A's OnAbort adding C gives [A, B, C] and counter 1; A and B are removed, C stays
    /// queued.
    /// </summary>
    public void AbortDelayedActions(IAction.SkipMode mode)
    {
        StopCoroutine("DelayActions");

        mIsAborting = true;
        while (mPendingActions.Count > mDuringAbortNewPendingActions)
        {
            // A click skips lines: the other timed actions, whose delayed ends were stopped above, end now
            if (mode == IAction.SkipMode.CLICK && !(mPendingActions[0] is DialogAction))
                mPendingActions[0].OnFinish();
            else
                mPendingActions[0].OnAbort(mode);
            mPendingActions.RemoveAt(0);
        }

        mIsAborting = false;
        mDuringAbortNewPendingActions = 0;
    }

    /// <summary>
    /// Drops every pending action without calling OnFinish or OnAbort.
    /// </summary>
    public void RemoveDelayedActions()
    {
        StopCoroutine("DelayActions");

        mIsAborting = false;
        mDuringAbortNewPendingActions = 0;
        mPendingActions.Clear();
    }

    /// <summary>
    /// Returns -1 when no Monday value is stored.
    /// </summary>
    public static int GetMondayNumber()
    {
        return SaveGameManager.GetInt("Monday", -1);
    }

    public static void SetMondayNumber(int number)
    {
        SaveGameManager.SetInt("Monday", number);
    }

    /// <summary>
    /// With no stored value this goes from -1 to 0.
    /// </summary>
    public static void IncreaseMondayNumber()
    {
        SaveGameManager.SetInt("Monday", SaveGameManager.GetInt("Monday", -1) + 1);
    }


    // VARIABLES
    public static void SetVariable(string variable)
    {
        sInstance.mvGameVariables.Add(variable);
    }
    /// <summary>
    /// Removing a name that is not set does nothing.
    /// </summary>
    public static void UnsetVariable(string variable)
    {
        if (sInstance.mvGameVariables.Contains(variable))
            sInstance.mvGameVariables.Remove(variable);
    }
    public static bool IsSetVariable(string variable)
    {
        return sInstance.mvGameVariables.Contains(variable);
    }

    /// <summary>
    /// Space-joins the set in its enumeration order. Names containing spaces would split into
    /// several names when read back.
    /// </summary>
    public static string GetVariablesString()
    {
        if (sInstance == null)
            return "";

        string variablesString = "";
        bool first = true;
        foreach (string variable in sInstance.mvGameVariables)
        {
            if (first)
            {
                variablesString = variable;
                first = false;
            }
            else
            {
                variablesString = variablesString + " " + variable;
            }
        }
        return variablesString;
    }

    /// <summary>
    /// The (-1, -1) override means default fade-out and fade-in.
    /// </summary>
    public static void ChangeLevel(string level, bool playDoorSound = false, IAction afterLoadAction = null, float timeForAction = 0.0f)
    {
        ChangeLevel(level, playDoorSound, afterLoadAction, timeForAction, new Vector2(-1, -1));
    }

    /// <summary>
    /// Cancels pending destination actions, then stores the after-load action, its delay and the
    /// fade override on the instance. ChangeLevelTiming, NewLevelFade and OnLevelWasLoaded read
    /// them there.
    /// </summary>
    public static void ChangeLevel(string level, bool playDoorSound, IAction afterLoadAction, float timeForAction, Vector2 fadeOverride)
    {
        ActionManager.GetActionManager().CancelDestinationActions();

        sInstance.mpActionAfterLevelLoad  = afterLoadAction;
        sInstance.mpTimeForActionAfterLevelLoad = timeForAction;
        sInstance.mpActionOverridedFade = fadeOverride;

        sInstance.LoadLevel(level, playDoorSound);
    }

    public delegate void DelayedCallback();
    /// <summary>
    /// Ids of skippable callbacks that are still waiting.
    /// </summary>
    protected HashSet<int> mvActiveDelayedCallbacks = new HashSet<int>();
    /// <summary>
    /// Ids marked by RemoveDelayedCallback; DelayedCallbackExecution skips the callback for these.
    /// </summary>
    protected HashSet<int> mvCancelledDelayedCallbacks = new HashSet<int>();
    protected int mvCurrentFreeDelayedCallbackSlot = 0;

    /// <summary>
    /// Returns an id for RemoveDelayedCallback, or -1 without scheduling anything when there is no
    /// instance.
    /// </summary>
    public static int AddDelayedCallback(GameData.DelayedCallback callback, float delayTime)
    {
        if (sInstance == null) return -1;

        DelayedCallbackParams dcp = new DelayedCallbackParams();
        dcp.mCallback = callback;
        dcp.mDelayTime = delayTime;
        return sInstance._AddDelayedCallback(dcp);
    }

    /// <summary>
    /// Ids count up from 0 after each RestartCallbacks. Example: three calls in a fresh level
    /// return 0, 1 and 2.
    /// </summary>
    protected int _AddDelayedCallback(DelayedCallbackParams dcp)
    {
        dcp.mCallbackID = mvCurrentFreeDelayedCallbackSlot;
        mvActiveDelayedCallbacks.Add(mvCurrentFreeDelayedCallbackSlot);
        StartCoroutine("DelayedCallbackExecution", dcp);
        return mvCurrentFreeDelayedCallbackSlot++;
    }

    /// <summary>
    /// Not given an id, so it cannot be cancelled alone; only StopNonSkippableCallbacks or a level
    /// change stops it.
    /// </summary>
    public void AddNonSkippableDelayedCallback(GameData.DelayedCallback callback, float delayTime)
    {
        DelayedCallbackParams dcp = new DelayedCallbackParams();
        dcp.mCallback = callback;
        dcp.mDelayTime = delayTime;
        StartCoroutine("NonSkippableCallbackExecution", dcp);
    }

    private IEnumerator NonSkippableCallbackExecution(DelayedCallbackParams dcp)
    {
        yield return new WaitForSeconds(dcp.mDelayTime);
        dcp.mCallback();
    }

    public static void RemoveDelayedCallback(int id)
    {
        if (sInstance == null) return;

        sInstance._RemoveDelayedCallback(id);
    }

    /// <summary>
    /// Unknown ids are ignored. A known id is only marked; the waiting coroutine drops it when its
    /// delay ends.
    /// </summary>
    public void _RemoveDelayedCallback(int id)
    {
        if (!mvActiveDelayedCallbacks.Contains(id) && !mvCancelledDelayedCallbacks.Contains(id))
            return;

        mvCancelledDelayedCallbacks.Add(id);
    }

    public class DelayedCallbackParams
    {
        public GameData.DelayedCallback mCallback;
        public float mDelayTime;
        public int mCallbackID = -1;
    }

    /// <summary>
    /// When the delay ends the id leaves the active set. A cancelled id is removed from the
    /// cancelled set and its callback is skipped.
    /// </summary>
    private IEnumerator DelayedCallbackExecution(DelayedCallbackParams parameters)
    {
        yield return new WaitForSeconds(parameters.mDelayTime);

        if (mvActiveDelayedCallbacks.Contains(parameters.mCallbackID))
            mvActiveDelayedCallbacks.Remove(parameters.mCallbackID);

        if (mvCancelledDelayedCallbacks.Contains(parameters.mCallbackID))
        {
            mvCancelledDelayedCallbacks.Remove(parameters.mCallbackID);
            yield break;
        }

        mvActiveDelayedCallbacks.Remove(parameters.mCallbackID);

        parameters.mCallback();
    }

    /// <summary>
    /// Stops all skippable delayed callbacks and skip phrases without running their callbacks. The
    /// id sets are left as they are.
    /// </summary>
    public static void StopCallbackCoroutines()
    {
        sInstance.StopCoroutine("DelayedCallbackExecution");
        sInstance.StopCoroutine("AddSkipPhraseCoroutine");
    }


    public static void StopNonSkippableCallbacks()
    {
        if (sInstance == null) return;
        sInstance.StopCoroutine("NonSkippableCallbackExecution");
    }

    /// <summary>
    /// The phrase number is cast to int, which drops the fraction: 2.9 becomes 2.
    /// </summary>
    public static void AddSkipPhrase(float phrase, float time, AudioSource audioSource, int lockNr, GameData.DelayedCallback callback)
    {
        AddSkipPhrase((int)phrase, time, audioSource, lockNr, callback);
    }

    public class SkipPhraseParameters
    {
        public SkipPhraseParameters(int phrase, float time, AudioSource audioSource, int lockNr, GameData.DelayedCallback callback)
        {
            mPhrase = phrase;
            mTime = time;
            mAudioSource = audioSource;
            mLockNr = lockNr;
            mCallback = callback;
        }

        public int mPhrase;
        public float mTime;
        public AudioSource mAudioSource;
        public int mLockNr;
        public GameData.DelayedCallback mCallback;
    }

    /// <summary>
    /// With no instance the callback runs at once and the phrase is not shown or timed.
    /// </summary>
    public static void AddSkipPhrase(int phrase, float time, AudioSource audioSource, int lockNr, GameData.DelayedCallback callback)
    {
        if (sInstance == null)
        {
            if (callback != null)
                callback();

            return;
        }
        SkipPhraseParameters parameters = new SkipPhraseParameters(phrase, time, audioSource, lockNr, callback);
        sInstance.StartCoroutine("AddSkipPhraseCoroutine", parameters);
    }

    /// <summary>
    /// Waits up to mTime seconds, checking each frame whether the left button is pressed under lock
    /// mLockNr. Then it stops the audio, turns off the phrase in TextUI and runs the callback. A
    /// click ends the wait early.
    /// </summary>
    private IEnumerator AddSkipPhraseCoroutine(SkipPhraseParameters p)
    {
        float startTime = Time.time;
        while (Time.time - startTime < p.mTime)
        {
            if (InputManager.IsLeftButtonPressed(p.mLockNr))
                break;
            
            yield return null;
        }

        if (p.mAudioSource != null)
            p.mAudioSource.Stop();

        TextUI.sInstance.SetStatusSingle(false, p.mPhrase, true, true);
        if (p.mCallback != null) p.mCallback();
    }

    protected HashSet<string> mvGameVariables = new HashSet<string>();

    public class DelayParams
    {
        public DelayParams(IAction action, float seconds)
        {
            mAction = action;
            mSeconds = seconds;
        }

        public IAction mAction;
        public float mSeconds;
    }

    public struct ChangeLevelParams
    {
        public string mLevelName;
        public bool mPlayDoorSounds;
    }
    /// <summary>
    /// Fade override for the next level change: x is the fade-out time, y the fade-in time, and -1
    /// means the default fade.
    /// </summary>
    protected Vector2 mpActionOverridedFade = new Vector2(-1, -1);
}
