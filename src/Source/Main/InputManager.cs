/*
 * Wraps Unity's Input API behind one static instance that samples mouse state once per frame and
 * answers queries filtered by a lock level. Callers run UpdateInput each frame, which refreshes
 * cached button states, double-click detection and a throttled IZone check; the static query
 * methods then forward to protected virtual methods that subclasses can override. Locks form a
 * stack of integers where a lower number is stronger: a query passes only if its lock number is
 * not above the active lock, and a non-empty super lock blocks every gated query. Entering and
 * leaving a lock changes Cursor and Inventory status through EnterLock and ExitLock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InputManager
{
	public static GameManager.InputLogMode mInputMode = GameManager.InputLogMode.NORMAL;

	/// <summary>
	/// Lock levels: lower values take priority, since a query or a new lock with a higher number
	/// than the active lock is rejected.
	/// </summary>
	public const int LOCK_TOTAL  = 0;
	public const int LOCK_ACTION = 1;
	/// <summary>
	/// Has the same value as LOCK_ACTION, so the two behave identically in every comparison.
	/// </summary>
	public const int LOCK_SKIP = 1;
    public const int LOCK_GUI    = 2;
    public const int LOCK_INVENTORY_PHRASE = 3;
    public const int LOCK_DIALOG = 4;
	public const int LOCK_ACTION_MENU = 5;
	public const int LOCK_OPEN_INVENTORY = 6;
	public const int LOCK_CHARACTER = 7;
	public const int LOCK_CLOSED_INVENTORY = 8;
	/// <summary>
	/// Far above the other levels, so while one of these is active every query with a level from 0
	/// to 8 still passes.
	/// </summary>
	public const int LOCK_IZONE = 100;
	public const int LOCK_IZONE_STATIC_CONV = 101;

    /// <summary>
    /// Maximum seconds between two left presses for the second to count as a double click.
    /// </summary>
    public const float DOUBLE_CLICK_TIME = 0.3f;
	
	/// <summary>
	/// Minimum seconds between IZone checks made from Update.
	/// </summary>
	public const float IZONE_UPDATE_TIME = 0.2f;

	public const KeyCode SCENE_SKIP_KEYCODE	 = KeyCode.Escape;
	/// <summary>
	/// IIsSkipPhrasePressed polls only key 0; the logger subclass also records key 1 as a skip
	/// press.
	/// </summary>
	public const KeyCode PHRASE_SKIP_KEYCODE_0 = KeyCode.Comma;
	public const KeyCode PHRASE_SKIP_KEYCODE_1 = KeyCode.Return;
	
	public static InputManager sInstance;
	
	/// <summary>
	/// Left-button states cached by Update: index 0 pressed this frame, 1 held, 2 released.
	/// </summary>
	protected bool[] mvLeftButtonStates = new bool[3];
	protected bool mvRightButtonState;
	
	// Raycast
	protected int mRaycastLayer;

	// Posicion del raton
	public Vector3 mMousePosition = Vector3.zero;
	
	// Para detectar un double click
	protected float mpLastClickTime;
	protected bool mpIsDoubleClick = false;

	// Actualizacion de los IZones
	protected float		mpLastIZoneUpdate = 0.0f;

	// EVENTOS
	// Informacion sobre el momento del evento
	public class MouseClick
	{
		public float	mTime;
		public Vector2	mPosition = Vector2.zero;

		public MouseClick()
		{
			SetClick(0.0f, Vector3.zero);
		}

		public void		SetClick(float time, Vector3 position)
		{
			mTime			= time;
			mPosition.x		= position.x;
			mPosition.y		= position.y;
		}
	};
	
	/// <summary>
	/// Time and screen position of the latest left press, refreshed by Update on each press.
	/// </summary>
	protected MouseClick mvLeftButtonDownInfo = new MouseClick();

	// lock del input manager
	protected int mvLock = -1;
	/// <summary>
	/// Name of the active super lock; empty means none. Only the first name is kept until it is
	/// freed.
	/// </summary>
	protected string mSuperLock = string.Empty;
	/// <summary>
	/// Locks displaced by newer ones; the active lock lives in mvLock, not on the stack, and -1
	/// there means no lock.
	/// </summary>
	protected Stack<int> mvLockStack = new Stack<int> ();

    public enum InputType {
		STANDARD,
		GAMEPAD,
		TOUCHSCREEN
	};

	/// <summary>
	/// Registers itself as the static instance, replacing any earlier one, and caches the bit mask
	/// of the RaycastPlane layer used by IGetRealWorldMousePosition.
	/// </summary>
	public InputManager() {
		// Solo una instancia de manager
		if (sInstance != null)
			sInstance = null;
		sInstance = this;

		// layer del raycast
		mRaycastLayer = 1 << LayerMask.NameToLayer("RaycastPlane");
	}

	/// <summary>
	/// Always builds a new GamepadInputManager and replaces the current instance, discarding its
	/// locks and cached states.
	/// </summary>
	public static InputManager GetInstance() {
		sInstance = new GamepadInputManager();
		return sInstance;
	}
	
	/// <summary>
	/// Each call replaces the instance with a new one of the requested kind, so locks and cached
	/// states held by the previous instance are lost.
	/// </summary>
	public static InputManager GetInstance(InputType type) {
		if(type == InputType.GAMEPAD)
		{
			sInstance = new GamepadInputManager();
		}
		else if (type == InputType.TOUCHSCREEN)
		{
			sInstance = new TouchscreenInputManager();
		}
		else if (type == InputType.STANDARD)
		{
			sInstance = new InputManager();
		}
		return sInstance;
	}
	
	/// <summary>
	/// True for NORMAL, WRITER and READER modes; false for any other mode value.
	/// </summary>
	public static bool IsDebugInstance() {
        return mInputMode == GameManager.InputLogMode.NORMAL || mInputMode == GameManager.InputLogMode.WRITER || mInputMode == GameManager.InputLogMode.READER;
	}
	
	
	/// <summary>
	/// True in READER mode, or when the configured log file name is non-empty and reading that file
	/// yields at least one entry; the file is read on every call.
	/// </summary>
	public static bool IsDebugReaderInstance() {
		string log = GameConfiguration.GetString(InputMgrPlayer.kLogFileString);
		return mInputMode == GameManager.InputLogMode.READER || (log != string.Empty && LogData.InputLogIO.ReadFile(log).Count > 0);
	}
	
	
	public static bool IsDebugWriterInstance() {
		return mInputMode == GameManager.InputLogMode.WRITER;
	}
	
	/// <summary>
	/// Returns false without locking when no instance exists or the level is weaker than the active
	/// lock; see _Lock.
	/// </summary>
	public static bool Lock(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance._Lock(lockNumber);
	}

	/// <summary>
	/// Pops the active lock without checking its level, unlike FreeLock(int).
	/// </summary>
	public static void FreeLock() {
		if (sInstance == null)
			return;
		
		Pop ();
	}
	
	public static void FreeLock(int lockNumber) {
		if (sInstance == null)
			return;
		
		sInstance._FreeLock(lockNumber);
	}
	
	public static void SuperLock(string lockName) {
		if (sInstance == null)
			return;
		
		sInstance._SuperLock(lockName);
	}
	
	public static void FreeSuperLock(string lockName) {
		if (sInstance == null)
			return;
		
		sInstance._FreeSuperLock(lockName);
	}

	public static void Push(int lockNr) {
		if (sInstance == null)
			return;
		
		sInstance._Push(lockNr);
	}

	public static void Pop() {
		if (sInstance == null)
			return;
		
		sInstance._Pop();
	}

	/// <summary>
	/// Clears the super lock and unwinds the whole lock stack, leaving no lock active.
	/// </summary>
	public static void CleanInputLocks() {
		if (sInstance == null)
			return;
		
		sInstance.mSuperLock = string.Empty; // This was added to free input during leaving level, it's not a great solution...
		sInstance._CleanStack();
	}

	public static bool IsLocked(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance._IsLocked(lockNumber);
	}
	
	/// <summary>
	/// Active lock level, or -1 when none is held or no instance exists.
	/// </summary>
	public static int LockNr()
	{
		if (sInstance == null)
			return -1;
		return sInstance.mvLock;
	}
	
	public static bool IsLeftButtonPressed(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance.IIsLeftButtonPressed(lockNumber);
	}

	public static bool IsLeftButtonStayingDown(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance.IIsLeftButtonStayingDown(lockNumber);
	}
	
	public static bool IsLeftButtonReleased(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance.IIsLeftButtonReleased(lockNumber);
	}
	
	public static bool IsRightButtonPressed(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance.IIsRightButtonPressed(lockNumber);
	}
	
	public static bool IsDoubleClick(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance.IIsDoubleClick(lockNumber);
	}
	
	public static bool IsSkipPhrasePressed(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance.IIsSkipPhrasePressed(lockNumber);
	}
	
	public static bool IsSkipScenePressed(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance.IIsSkipScenePressed(lockNumber);
	}
	
	/// <summary>
	/// Returns true only if the cached left-button events were cleared.
	/// </summary>
	public static bool RemoveMouseButtonEvents(int lockNumber) {
		if (sInstance == null)
			return false;
		
		return sInstance.IRemoveMouseButtonEvents(lockNumber);
	}
	
	public static Vector2 GetMousePosition() {
		if (sInstance == null)
			return Vector2.zero;
		
		return sInstance.IGetMousePosition();
	}

	public static Vector3 GetMousePosition3() {
		if (sInstance == null)
			return Vector3.zero;
		
		return sInstance.IGetMousePosition3();
	}

	public static bool IsAidButtonDown() {
		if (sInstance == null)
			return false;
		
		return sInstance._IsAidButtonDown();
	}

	/// <summary>
	/// With no instance this returns Vector3.zero rather than defaultPosition.
	/// </summary>
	public static Vector3 GetRealWorldMousePosition(Camera cam, Vector3 defaultPosition = new Vector3()) {
		if (sInstance == null)
			return Vector3.zero;
		
		return sInstance.IGetRealWorldMousePosition(cam, defaultPosition);
	}

	public static float GetScrollAxis(int lockNumber) {
		if (sInstance == null)
			return 0.0f;
		
		return sInstance._GetScrollAxis(lockNumber);
	}

	public static bool IsMenuButtonPressed() {
		if (sInstance == null)
			return false;
		
		return sInstance._IsMenuButtonPressed();
	}

	public static bool GetKeyDown(int lockNumber, KeyCode key) {
		if (sInstance == null)
			return false;

		return sInstance._GetKeyDown(lockNumber, key);
	}
	
	public static void ApplicationQuit() {
		if (sInstance == null)
			return;
		
		sInstance._ApplicationQuit();
	}
	
	public static bool IsPauseButtonDown()
	{
		if (sInstance == null)
			return false;
		
		return sInstance._IsPauseButtonDown();
	}
	
	public static bool IsEscapePressed()
	{
		if (sInstance == null)
			return false;
		
		return sInstance._IsEscapePressed();
	}

	/// <summary>
	/// Must run once per frame before the queries, since they read the states cached by Update.
	/// </summary>
	public static void UpdateInput()
	{
		if (sInstance == null)
			return;

		sInstance.Update();
	}


	
	/////////////////////
	// PROTECTED METHODS
	
	public virtual void Update() {
		// Posicion del raton
		mMousePosition = Input.mousePosition;

		// Limpiamos los eventos de entrada
		mpIsDoubleClick = false;
		// The right button only records a press on this frame, not a held state.
		mvRightButtonState = Input.GetMouseButtonDown(1);
		
		mvLeftButtonStates[0] = Input.GetMouseButtonDown(0);
		mvLeftButtonStates[1] = Input.GetMouseButton(0);
		mvLeftButtonStates[2] = Input.GetMouseButtonUp(0);

		// Example: a press at 10.00 s and another at 10.25 s gives 0.25 ≤ 0.3, so the second press
		// is a double click. While an inventory item is dragged the click time is not refreshed,
		// so the next press is measured against the earlier one.
		if (mvLeftButtonStates[0]) {
			if ((Time.time - mpLastClickTime) <= DOUBLE_CLICK_TIME)
				mpIsDoubleClick = true;

			// Si se arrastra un item del inventario no tiene en cuenta el doble
			//  click
			if (Inventory.GetInstance() == null || !Inventory.GetInstance().IsDragging())
				mpLastClickTime = Time.time;
		}
		
		if (mvLeftButtonStates[0]) {
			mvLeftButtonDownInfo.SetClick(Time.time, mMousePosition);
		}
		
		// Actualizar los IZones
		if ((Time.time - mpLastIZoneUpdate) > IZONE_UPDATE_TIME) {
			// Patch para controlar IZonas en capas. Si hay IZonas en varias
			//  capas y una de ellas esta bloqueada, tomaria la IZona que nos
			//  valga
			//  En lugar de modificar TODAS las IZonas, hacemos una llamada sobre
			//  aqui si solo queremos que sea por iteracion pero, como el input
			//  es muy fluido, llamaremos que compruebe cada cierto tiempo
			IZonesManager.GetIZonesManager().IsZoneUnderMouse();
			mpLastIZoneUpdate = Time.time;
		}
	}
	
	/// <summary>
	/// Accepts a level equal to or below the active one and pushes it. Example: with LOCK_DIALOG
	/// (4) active, LOCK_GUI (2) is pushed and returns true, while LOCK_OPEN_INVENTORY (6) returns
	/// false and changes nothing.
	/// </summary>
	protected virtual bool _Lock(int lockNumber) {
		if (mvLock > -1 && lockNumber > mvLock)
			return false;
		
		_Push(lockNumber);
		
		return true;
	}

	/// <summary>
	/// Pops whatever lock is active, as the static FreeLock() does.
	/// </summary>
	protected virtual void _FreeLock() {
		_Pop ();
	}
	
	/// <summary>
	/// Ignores the call when the active lock is stronger than lockNumber; otherwise pops the active
	/// lock even if it is a different level. Example: with 2 active, freeing 4 does nothing, while
	/// freeing 2 or 0 pops it.
	/// </summary>
	protected virtual void _FreeLock(int lockNumber) {
		if (mvLock > -1 && mvLock < lockNumber)
			return;

		_Pop ();
	}
	
	/// <summary>
	/// A second super lock while one is held keeps the first name, yet still reruns
	/// SuperLockActions(true).
	/// </summary>
	protected virtual void _SuperLock(string lockName) {
		if (this.mSuperLock == string.Empty)
			this.mSuperLock = lockName;

		SuperLockActions (true);
	}
	
	/// <summary>
	/// An empty name clears any super lock. SuperLockActions(false) runs even if the name did not
	/// match, and the active stack lock is then entered again so its Cursor and Inventory statuses
	/// replace the ones just set.
	/// </summary>
	protected virtual void _FreeSuperLock(string lockName) {
		if (this.mSuperLock == lockName || lockName == string.Empty) {
			this.mSuperLock = string.Empty;
		}
	
		SuperLockActions (false);

		if (mvLock != -1)
			EnterLock(mvLock);
	}

	/// <summary>
	/// Runs on each SuperLock and FreeSuperLock call, whether or not the stored name changed.
	/// </summary>
	protected virtual void SuperLockActions(bool enter) {
		// If all superlocks have been removed, show cursor and inventory again
		Cursor.SetInstanceLockedStatus (!enter, enter);
		Inventory.SetInstanceLockedStatus (!enter, enter);
	}

	/// <summary>
	/// Only levels 0 and 1, LOCK_DIALOG, LOCK_INVENTORY_PHRASE and LOCK_IZONE_STATIC_CONV change
	/// Cursor and Inventory status; other levels such as LOCK_GUI or LOCK_IZONE are entered with no
	/// side effect.
	/// </summary>
	protected virtual void EnterLock(int lockNr) {
		if (lockNr <= LOCK_ACTION) {
			Cursor.SetInstanceLockedStatus(false, true);
			Inventory.SetInstanceLockedStatus(false, true);
		}
		else if (lockNr == LOCK_DIALOG) {
			Cursor.SetInstanceLockedStatus(true, true);
			Inventory.SetInstanceLockedStatus(false, true);
		}
		else if (lockNr == LOCK_INVENTORY_PHRASE) {
			Cursor.SetInstanceLockedStatus(false, true);
			Inventory.SetInstanceLockedStatus(true, true);
		}
		else if (lockNr == LOCK_IZONE_STATIC_CONV) {
			Cursor.SetInstanceLockedStatus(true, true);
			Inventory.SetInstanceLockedStatus(true, true);
		}
	}

	/// <summary>
	/// Every handled level applies the same (true, false) statuses to both objects; levels without
	/// a branch do nothing, matching EnterLock.
	/// </summary>
	protected virtual void ExitLock(int lockNr) {
		if (lockNr <= LOCK_ACTION) {
			Cursor.SetInstanceLockedStatus(true, false);
			Inventory.SetInstanceLockedStatus(true, false);
		}
		else if (lockNr == LOCK_DIALOG) {
			Cursor.SetInstanceLockedStatus(true, false);
			Inventory.SetInstanceLockedStatus(true, false);
		}
		else if (lockNr == LOCK_INVENTORY_PHRASE) {
			Cursor.SetInstanceLockedStatus(true, false);
			Inventory.SetInstanceLockedStatus(true, false);
		}
		else if (lockNr == LOCK_IZONE_STATIC_CONV) {
			Cursor.SetInstanceLockedStatus(true, false);
			Inventory.SetInstanceLockedStatus(true, false);
		}
	}

	/// <summary>
	/// The displaced lock is exited before it is stacked, so only the active lock's statuses apply
	/// at any time.
	/// </summary>
	protected virtual void _Push(int lockNr) {
		if (mvLock != -1) {
			ExitLock(mvLock);
			mvLockStack.Push(mvLock);
		}

		mvLock = lockNr;	
		EnterLock(lockNr);
	}

	/// <summary>
	/// With nothing active and an empty stack this leaves mvLock at -1 and does nothing else.
	/// </summary>
	protected virtual void _Pop() {
		if (mvLock != -1) {
			ExitLock(mvLock);
		}

		if (mvLockStack.Count > 0) {
			mvLock = mvLockStack.Pop();
			EnterLock(mvLock);
		}
		else {
			mvLock = -1;
		}
	}

	/// <summary>
	/// Exits the active lock, then restores each stacked lock in turn, entering and exiting it, so
	/// every stacked lock's Enter and Exit side effects run once in pop order before ending with no
	/// lock and an empty stack.
	/// </summary>
	protected virtual void _CleanStack() {
		// Remove Last Lock
		if (mvLock > -1) {
			ExitLock(mvLock);
			mvLock = -1;
		}

		if (mvLockStack.Count == 0)
			return;

		// Unlock stack 
		mvLock = mvLockStack.Pop();
		EnterLock(mvLock);
		while (mvLockStack.Count > 0) {
			ExitLock (mvLock);
			mvLock = mvLockStack.Pop ();
			EnterLock (mvLock);
		}

		ExitLock (mvLock);
		mvLock = -1;
	}
	

	
	/// <summary>
	/// Locked when an active lock exists and lockNumber is above it, or when any super lock is set;
	/// with neither, every query passes.
	/// </summary>
	protected virtual bool _IsLocked(int lockNumber) {
		return  (mvLock > -1 && lockNumber > mvLock || this.mSuperLock != string.Empty);
	}

	/////////////////////////////////////////////////////////////////////////////
	////// PRUTECTED METODS
	protected virtual bool IIsLeftButtonPressed(int lockNumber) {
		if (_IsLocked(lockNumber))
			return false;
		
		return mvLeftButtonStates[0];
	}

	protected virtual bool IIsLeftButtonStayingDown(int lockNumber) {
		if (_IsLocked(lockNumber))
			return false;
		
		return mvLeftButtonStates[1];
	}
	
	protected virtual bool IIsLeftButtonReleased(int lockNumber) {
		if (_IsLocked(lockNumber))
			return false;
		
		return mvLeftButtonStates[2];
	}

	protected virtual bool IIsRightButtonPressed(int lockNumber) {
		if (_IsLocked(lockNumber))
			return false;
		
		return mvRightButtonState;
	}

	protected virtual bool IIsDoubleClick(int lockNumber) {
		if (_IsLocked (lockNumber))
			return false;

		return mpIsDoubleClick;
	}

	/// <summary>
	/// Reads live Input rather than cached states, so IRemoveMouseButtonEvents does not suppress
	/// the mouse part.
	/// </summary>
	protected virtual bool IIsSkipPhrasePressed(int lockNumber) {
		if (_IsLocked(lockNumber))
			return false;
		
		return Input.GetKeyDown(PHRASE_SKIP_KEYCODE_0) || Input.GetMouseButtonDown(0);
	}
	
	protected virtual bool IIsSkipScenePressed(int lockNumber) {
		if (_IsLocked(lockNumber))
			return false;
		
		return Input.GetKeyDown(SCENE_SKIP_KEYCODE);
	}
	
	/// <summary>
	/// Clears only the cached left states for the rest of this frame; the right-button and
	/// double-click flags stay set, and the next Update samples all of them again.
	/// </summary>
	protected virtual bool IRemoveMouseButtonEvents(int lockNumber) {
		if (_IsLocked(lockNumber))
			return false;
		
		mvLeftButtonStates[0] = mvLeftButtonStates[1] = mvLeftButtonStates[2] = false;
		
		return true;
	}
	
	/// <summary>
	/// Position getters are not gated by locks or super locks.
	/// </summary>
	public virtual Vector2 IGetMousePosition() {
		return new Vector2(mMousePosition.x, mMousePosition.y);
	}

	public virtual Vector3 IGetMousePosition3() {
		return mMousePosition;
	}

	/// <summary>
	/// Casts from the live mouse position, not the cached one, up to 10000 units against the
	/// RaycastPlane layer only; on a miss defaultPosition is returned.
	/// </summary>
	virtual protected Vector3 IGetRealWorldMousePosition(Camera cam, Vector3 defaultPosition) {
		RaycastHit hit;
		Ray	ray	 = cam.ScreenPointToRay(Input.mousePosition);
		var retVec = defaultPosition;
		if (Physics.Raycast(ray, out hit, 10000.0f, mRaycastLayer))
			retVec = hit.point;

		return retVec;
	}

	/// <summary>
	/// Does nothing here; InputMgrLoggerNew overrides it to save its log.
	/// </summary>
	protected virtual void _ApplicationQuit() {
	}
	
	protected virtual float _GetScrollAxis(int lockNumber) {
		if (_IsLocked(lockNumber))
			return 0.0f;
		
		return Input.GetAxis("Mouse ScrollWheel");
	}

	protected virtual bool _GetKeyDown(int lockNumber, KeyCode key) {
		if (_IsLocked(lockNumber))
			return false;

		return Input.GetKeyDown(key);
	}

	/// <summary>
	/// The aid, pause, menu and escape checks ignore locks and super locks.
	/// </summary>
	protected virtual bool _IsAidButtonDown() {
		return Input.GetKey(KeyCode.Space) || Input.GetMouseButton(2);
	}

	protected virtual bool _IsPauseButtonDown() {
		return Input.GetKeyDown(KeyCode.P);
	}
	
	/// <summary>
	/// Menu and escape both read Escape, which is also SCENE_SKIP_KEYCODE, so one press answers all
	/// three.
	/// </summary>
	protected virtual bool _IsMenuButtonPressed() {
		return Input.GetKeyDown(KeyCode.Escape);
	}
	
	protected virtual bool _IsEscapePressed() {
		return Input.GetKeyDown(KeyCode.Escape);
	}
}
