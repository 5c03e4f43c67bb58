/*
 * Keeps one shared list of running IAction objects, along with a skip mode and a skip lock, and
 * aborts or skips those actions on request. Actions add and remove themselves through the static
 * RegisterAction and RemoveAction, which expect the singleton to exist already. Only
 * GetActionManager, SetSkipStatus and SetSkipLockStatus create it. Update reads the click bit of
 * the skip mode and calls AbortRegisteredRunningActions. That method, like ZalleliaSkip, sets
 * mIsAborting so that actions registered during the abort are counted and kept at the tail of the
 * list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ActionManager {

    /// <summary>
    /// Skip modes are bit flags combined with OR; for example, 3 means click plus phrase skip.
    /// Update tests only the click bit.
    /// </summary>
    public const int kNO_SKIP = 0;
    public const int kCLICK_SKIP = 1;
    public const int kPHRASE_SKIP = 2;
    public const int kSCENE_SKIP = 4;

    public static ActionManager sInstance = null;

    public static ActionManager GetActionManager() {

        if( sInstance == null ) {
            sInstance = new ActionManager();
        }

        return sInstance;
    }

    public static void SetSkipStatus(int mode) {

        if (sInstance == null) {
            sInstance = new ActionManager();
        }

        sInstance.SetStatus(mode);
    }

    /// <summary>
    /// Sets the mode even while locked, then sets or clears the lock that turns SetSkipStatus into
    /// a no-op.
    /// </summary>
    public static void SetSkipLockStatus(int mode, bool lockIt) {

        if (sInstance == null) {
            sInstance = new ActionManager();
        }

        sInstance.SetSkipLock(mode, lockIt);
    }

    public static void Reset()
    {
        if ( sInstance == null ) return;

        sInstance._Reset();
    }

    protected ActionManager()
    {
        sInstance = this;
    }
    
    bool mIsAborting = false;
    /// <summary>
    /// Counts actions registered while mIsAborting is true. The abort loops stop once only this
    /// many remain, so those newer actions survive.
    /// </summary>
    int mDuringAbortNewPendingActions;
    protected List<IAction> mRunningActions = new List<IAction>();

    int mvSkipMode = kNO_SKIP;

    bool mLock = false;

    protected void SetStatus(int mode) {

        if (mLock) {
            return;
        }

        mvSkipMode = mode;
    }

    protected void SetSkipLock(int mode, bool lockIt) {

        mvSkipMode = mode;
        mLock = lockIt;
    }

    public void Update()
    {   
        if( mvSkipMode == kNO_SKIP ) {
            return;
        }

        // A skip needs three things: the click bit in the mode, the skip input under the LOCK_SKIP
        // layer, and no abort already in progress. The pending mouse button events on that layer
        // are then removed before aborting with SkipMode.CLICK.
        if( ( kCLICK_SKIP & mvSkipMode ) != 0 && InputManager.IsSkipPhrasePressed(InputManager.LOCK_SKIP) && !mIsAborting ) { 
            InputManager.RemoveMouseButtonEvents(InputManager.LOCK_SKIP);
            AbortRunningActions( IAction.SkipMode.CLICK ); 
		}
    }
    
    public static bool ActiveActionsExecuting()
    {
        if( sInstance == null ) {
            return false;
        }   

        return sInstance.mRunningActions.Count > 0;
    }

    /// <summary>
    /// Uses sInstance without creating it. During an abort the new action is also counted as
    /// pending, and because it is appended it sits after the actions being aborted.
    /// </summary>
    public static void RegisterAction( IAction action )
    {
        if ( sInstance.mIsAborting )
        {
            sInstance.mDuringAbortNewPendingActions++;
        }
        
        sInstance.mRunningActions.Add( action );
    }
    
    public static void RemoveAction( IAction action )
    {          
        sInstance.mRunningActions.Remove( action );
    }

    public static void AbortRunningActions( IAction.SkipMode mode )
    {
        sInstance.AbortRegisteredRunningActions( mode );
    }

    public static bool IsActionRunning( IAction action )
    {
        if( sInstance == null ) {
            return false;
        } 

        return sInstance.mRunningActions.Contains( action );
    }

    /// <summary>
    /// Returns false while the LOCK_ACTION input lock is held. Otherwise it scans from the last
    /// running action to the first and stops at the first one whose mParentEventID matches.
    /// </summary>
    public static bool IsEventsActionActive(int eventID) {

        if( sInstance == null ) {
            return false;
        }

        if (InputManager.IsLocked(InputManager.LOCK_ACTION)) {
            return false;
        }

        int i = sInstance.mRunningActions.Count - 1;
        bool mFound = false;

        while( !mFound && i >= 0 ) {

            mFound = sInstance.mRunningActions[i].mParentEventID == eventID;

            i--;
        }

        return mFound;
    }
    
    public void AbortRegisteredRunningActions( IAction.SkipMode mode )
    {
        // The flag must be set before any OnAbort runs, so that actions those callbacks register
        // are counted and left in place.
        mIsAborting = true;
                
        CharacterController2D.SkipCancelPath();
        
        GameData.sInstance.AbortDelayedActions( mode );
        
        List<IAction> actionsToDestroy = new List<IAction>();
        IAction action = null;
        
        // Always takes index 0 and removes it, so the loop stops when only the newly registered
        // tail remains. Example: running [a, b, c], and a's OnAbort registers n, giving [a, b, c,
        // n] with a pending count of 1. Then a, b and c are removed and [n] is kept.
        while ( mRunningActions.Count > mDuringAbortNewPendingActions )
        {
            action = mRunningActions[ 0 ];

            actionsToDestroy.Add( action );
            
            action.OnAbort( mode );
            mRunningActions.Remove( action );               
        }

        mIsAborting = false;
        mDuringAbortNewPendingActions = 0;
    } 
    
    public void ZalleliaSkip()
    {
        int dialogActionCount = 0;
        
        // count the running phrase dialogs
        for ( int i = 0; i < mRunningActions.Count; ++i )
        {
            if ( mRunningActions[ i ].GetType() == typeof( DialogAction ) && ( ( DialogAction )mRunningActions[ i ] ).mMode ==  DialogAction.Mode.PHRASE )
            {
                dialogActionCount ++;
            }
        }
        
        if ( dialogActionCount == 0 ) return;
        
        mIsAborting = true;
        
        CharacterController2D.SkipCancelPath();
        
        GameData.sInstance.RemoveDelayedActions();
        GameData.StopCallbackCoroutines();

        IAction runningAction = null;
        List<IAction> actionsToDestroy = new List<IAction>();
        
        // Running actions are skipped and removed only when the phrase dialog is the sole running
        // action. With more running actions, only the delayed actions and callback coroutines
        // above are cleared.
        if ( mRunningActions.Count == 1 )
        {
            while ( mRunningActions.Count > mDuringAbortNewPendingActions ) 
            {
                runningAction = mRunningActions[ 0 ];
                
                runningAction.SkipExecute();
                
                runningAction.ZalleliaAbort();
                
                actionsToDestroy.Add( runningAction );                
                mRunningActions.Remove( runningAction ); 
            }
            
            // next thing after the dialog
            StartLookForNextDialog( actionsToDestroy[ 0 ], actionsToDestroy[ 0 ].mParentEventID );
        }
        
        mIsAborting = false;
        mDuringAbortNewPendingActions = 0; 
    }
    
    protected void StartLookForNextDialog( IAction action, int parentEventID )
    {
        if ( action == null || action.mNextActions == null ) return;

        for ( int i = 0; i < action.mNextActions.Length; ++i )
        {
            LookForNextDialog( action.mNextActions[ i ], parentEventID );
        }       
    }
    
    /// <summary>
    /// Walks past chained phrase dialogs without running them, and executes in NORMAL mode the
    /// first action of any other kind in each branch. Example: phrase dialog, then phrase dialog,
    /// then animation runs only the animation. A phrase dialog with no next actions ends its
    /// branch.
    /// </summary>
    protected void LookForNextDialog( IAction action, int parentEventID )
    {
        if ( action.GetType() == typeof( DialogAction ) && ( ( DialogAction )action ).mMode == DialogAction.Mode.PHRASE )
        {            
	        if ( action.mNextActions == null || action.mNextActions.Length == 0 ) return;
	        
	        for ( int i = 0; i < action.mNextActions.Length; ++i )
	        {
	            LookForNextDialog( action.mNextActions[ i ], parentEventID );
	        } 
        }
        else
        {
            action.Execute( IEvent.EventMode.NORMAL, parentEventID );
        }
    }
    
    public void CancelDestinationActions()
    {
        int runningActionIdx = 0;
        
        // The index advances only when nothing was removed, because RemoveAt shifts the next
        // element into the current slot. Matching CharacterAction objects are dropped from the
        // list without OnAbort.
        while ( runningActionIdx < mRunningActions.Count )
        {
            if ( mRunningActions[ runningActionIdx ].GetType() == typeof( CharacterAction ) )
            {
                mRunningActions.RemoveAt( runningActionIdx );
            }
            else
            {
                runningActionIdx ++;   
            }
        }
    }
    
	protected void _Reset() {

        mRunningActions.Clear();
        mIsAborting = false;
        mDuringAbortNewPendingActions = 0;
        mvSkipMode = kNO_SKIP;
        mLock = false;
    }

    /// <summary>
    /// Clears the manager state, then resets the text UI and the character's puppet and status.
    /// When pop is true it also calls InputManager.Pop once.
    /// </summary>
    public void HardReset( bool pop ) {

        _Reset();

        TextUI.sInstance.SetStatus(false, true);
        CharacterController2D.GetCharacter().FastPuppetSwitch( false, IEvent.EventMode.NORMAL );
        CharacterController2D.GetCharacter().SetStatus(true);

        if( pop ) {
            InputManager.Pop();
        }
    }

    public int CountRunningActions() {
        if (mRunningActions == null) {
            return 0;
        }
        return mRunningActions.Count;
    }
}
