/*
 * Drives a paged inventory book: a small icon slides in from off screen, plays an open animation
 * into a full book, and plays it backwards to close or to enter a drop mode. CustomUpdate is the
 * per-frame entry point: it advances the book animation, routes input to hints, menu and page
 * buttons, and hands item interaction to InventoryContents. Carried items are InventoryObjects
 * whose mBGFrameIndex names a background slot: -1 means not carried, slot 0 is reserved, and slots
 * are compacted or shifted as items come and go. Pickups can turn the page, grow the item in, and
 * show a timed notification through coroutines started by name. Startup must run before
 * CustomUpdate, because it sets the singleton, the scale, the positions and the screen rects that
 * the rest reads.
 */
using UnityEngine;
using System.Collections;
using WW.UI;

public class Inventory : MonoBehaviour{
	public const string kOpenBookAnimName = "OpenBook";
	public const string kScrollInventory = "ScrollInventory";

	/// <summary>
	/// Page arithmetic everywhere divides a slot index by kBGPerPage. For example, slot 20 is on
	/// page 20/16 = 1, and GetFirstEmptyFrame returns 2*16 = 32 when no slot is free.
	/// </summary>
	public const int kMaxPages = 2; //Records
	public const int kBGPerPage = 16; //BGs
	
	public float mScreenHeightPercentage = 0.94f;
	
	public int mNewsPaperIndex = 0;
	/// <summary>
	/// mFrameSizes, mFrameNames, mFinalFramePositions and the frame heights are indexed by book
	/// animation frame. Index 0 is the collapsed book, and the last index is the fully open one.
	/// </summary>
	public Vector2[] mFrameSizes;
	/// <summary>
	/// Uniform scale that Startup computes so that the last animation frame fills a share of the
	/// visible width.
	/// </summary>
	private float mvFirstFrameScale = 1;
	public Vector3[] mObjectPositions;
	public tk2dSprite mSprite;
	private Vector3 mvFirstPosition;
	/// <summary>
	/// While true, CustomUpdate only steps AnimateBook, in whichever direction mIsOpen selects.
	/// </summary>
	private bool mvAnimationPlaying = false;
	public float mFPS = 24;
	private float mvAnimationStartTime = 0;
	public const float mObjectAnimationSpeed = 2.5f;
	private Transform mvTransform = null;
	[System.NonSerialized]
	public Camera mCamera = null;
	public static Inventory sInstance = null;
	public bool mIsOpen = false;

	public tk2dSprite[] mBGFrames = null;
	public InventoryObject[] mInventoryObjects = null;
	public Vector3[] mFramePositions;
	public string[] mFrameNames;
	public float[] mFrameHeights;
	public Vector3[] mFinalFramePositions;
	public AudioClip mOpenSound;
	public AudioClip mCloseSound;

	public ItemNotification mNotificationItem = null;
	public float mNotificationTime = 2;
	
	private Rect mvInventoryShowArea = new Rect();
	private Rect mvMinRect = new Rect();
	private Rect mvMaxRect = new Rect();
	
	private InventoryContents mvInventoryContents = null;	

	/// <summary>
	/// mSceneDropMode is set while an item is being dropped into the scene. mSceneDropReady becomes
	/// true once the book has collapsed back to frame 0, and only then does InventoryContents get
	/// drop updates.
	/// </summary>
	private bool mSceneDropMode = false;
	private bool mSceneDropReady = false;
	/// <summary>
	/// When false, CustomUpdate returns at once. SetStatus and the notification coroutine both
	/// clear it.
	/// </summary>
	private bool mvEnabled = true;
	private bool mvIsNotificationOn = false;
	/// <summary>
	/// Current page, 0 or 1. It changes as soon as a page turn starts, while the frame colliders
	/// only follow at the end of the animation.
	/// </summary>
	private int mvCurrentPage = 0;

	public Transform mLeftButton;
	public Transform mRightButton;
	public Transform mHintsButton;
	public Transform mMenuButton;
	
	/// <summary>
	/// mvLocked freezes SetStatus. mvCustomLock holds the string of whoever took the custom lock;
	/// null means nobody holds it.
	/// </summary>
	private bool mvLocked = false;
	private string mvCustomLock = null;

	public delegate void DropModeCallback();	
	private DropModeCallback mStartDropCallback = null;
	private DropModeCallback mEndDropCallback = null;

	private DropModeCallback mvEndCloseInventoryCallback = null;
	private DropModeCallback mvEndOpenInventoryCallback = null;
	
	private bool mvUseScrollWheel = false;
	public Vector3 mHidedIconPosition;
	public Vector3 mInScreenIconPosition;
	public float mShowHideVelocity = 1.0f;
	public float mShowHideAcceleration = 1.0f;
	public float mIconInScreenWaitTime = 1.0f;
	
	public enum mInventoryIconStatus{
		HIDE,
		SHOWING,
		HIDING,
		IN_SCREEN,
		IN_SCREEN_WAITING
	};
	
	/// <summary>
	/// State of the small icon. HIDE and IN_SCREEN are resting states, SHOWING and HIDING last
	/// while a movement coroutine runs, and IN_SCREEN_WAITING means a delayed hide is counting
	/// down.
	/// </summary>
	private mInventoryIconStatus mvIconStatus = mInventoryIconStatus.HIDE;
	
	private bool mvOpenedWithMouseWheel = false;
	private bool mvClosedWithMouseWheel = false;
	private float mvZPosition = 0;

	/// <summary>
	/// Blocks opening by click, scroll or key while a pickup notification runs.
	/// </summary>
	private bool mvInputLock = false;

	public SoundReference.SoundConfigs[] mSoundConfigs;
	private DropModeCallback mvHideIconAction = null;

	public tk2dAnimatedSprite mChangePageAnimatedSprite;
	public string mChangePageAnimationName = string.Empty;

	public HintsSystem mHintSystem;

	/// <summary>
	/// mvPendingCarryPageTurn lets a pickup force MovePageRight past its page limit.
	/// mvPageTurnAnimationOn makes closing and drop mode ignore requests until the page animation
	/// ends.
	/// </summary>
	private bool mvPendingCarryPageTurn = false;
	private bool mvPageTurnAnimationOn = false;
	
	/// <summary>
	/// Completion callback of the current CarryObject call. DoCallback runs it at most once.
	/// </summary>
	private IAction.Callback mvCallback = null;

	// ----- GETTERS AND SETTERS -----
	public bool UseScrollWheel{
		get{return mvUseScrollWheel;}
		set{mvUseScrollWheel = value;}
	}

	// ----- STATIC FUNCTIONS -----
	public static Inventory GetInstance(){
		// Lazily finds the scene instance if Startup has not yet set it.
		if(sInstance== null){
			sInstance = FindObjectOfType(typeof(Inventory)) as Inventory;
		}
		return sInstance;
	}

	public static void SetInstanceStatus(bool status){
		if(sInstance == null){
			return;
		}
		sInstance.SetStatus(status);
	}
	
	public static void SetInstanceLockedStatus(bool status, bool lockIt){
		if(sInstance == null){
			return;
		}
		WW.debug.log(
			6, 
			"Set locked status: " + status + " (lock it = " + lockIt + ", locked = " + sInstance.mvLocked + ")"
		);
		// Clears the lock first so SetStatus is not ignored, then stores the requested lock state.
		// A held custom lock still blocks SetStatus.
		sInstance.mvLocked = false;
		sInstance.SetStatus(status);
		sInstance.mvLocked = lockIt;
	}
	
	public static void SetInstanceInteractivity(bool interactivity){
		if(sInstance == null){
			return;
		}
		sInstance.SetInteractivity(interactivity);
	}
	
	public static void SetFrameStatus(int index, bool visibility, bool status){
		// Unlike the other static helpers, these four index sInstance directly, so the singleton
		// must already exist.
		sInstance.mBGFrames[index].renderer.enabled = visibility;
		sInstance.mBGFrames[index].collider.enabled = status;
	}
	
	public static Transform GetFrameTransform(int index){
		return sInstance.mBGFrames[index].transform;
	}
	
	public static InventoryObject GetDraggedObject(){
		if (sInstance == null){
			return null;
		}
		return sInstance.mvInventoryContents.GetDraggedObject();
	}
	
	public static tk2dSprite GetFrame(int index){
		return sInstance.mBGFrames[index];
	}
	
	public static bool SetCustomLock(string customLock){
		if(sInstance == null){
			// With no instance there is nothing to lock, so both lock helpers report success.
			return true;
		}
		return sInstance._SetCustomLock(customLock);
	}
	
	public static bool FreeCustomLock(string customLock){
		if(sInstance == null){
			return true;
		}
		return sInstance._FreeCustomLock(customLock);
	}
	
	public static bool IsOpen(){
		if (sInstance == null){
			return false;
		}
		// An inventory that is in scene drop mode counts as closed to callers, even though mIsOpen
		// stays true.
		return (sInstance.mIsOpen && !sInstance.mSceneDropMode);
	}
	
	public static void CloseInventory(DropModeCallback callback = null){
		if(sInstance == null){
			// The callback still runs when there is no instance, so callers waiting on it can go
			// on.
			if(callback != null){
				callback();
			}
			return;
		}
		sInstance._CloseInventory(callback);
	}
	
	public static void OpenInventory(DropModeCallback callback = null){
		if(sInstance == null){
			if(callback != null){
				callback();
			}
			return;
		}
		sInstance._OpenInventory(callback);
	}
	
	public static void EmptyInventory(){
		if(sInstance == null){
			return;
		}
		sInstance._EmptyInventory();
	}

	public static void LanguageUpdate(){
		if(sInstance == null){
			return;
		}
		// Refreshes each object's hover phrase. Null entries are skipped.
		for(int i = 0;i<sInstance.mInventoryObjects.Length;i++){
			if(sInstance.mInventoryObjects[i] != null){
				sInstance.mInventoryObjects[i].ForceHoverPhraseUpdate();
			}
		}
	}

	
	// ----- API -----
	public bool IsPageTurnOn(){
		return mvPageTurnAnimationOn;
	}

	public void SetDropCallbacks(DropModeCallback start, DropModeCallback end){
		mStartDropCallback = start;
		mEndDropCallback = end;
	}

	public void Startup(){
		// The order of the steps below matters. SetRects reads mFinalFramePositions, and
		// InventoryContents is built after the rects exist.
		sInstance = this;

		mvUseScrollWheel = GameConfiguration.GetBool(kScrollInventory);
		
		mSprite = GetComponent<tk2dSprite>();

		if(mSprite == null){
			Debug.Log("Error! No sprite assigned.");
			return;
		}
		if(mFrameSizes == null){
			Debug.Log("Please set the frame sizes!");
			return;
		}
		
		//Set first frame and compute the scale to fit with the aspect ratio and the screen height
		mvTransform = transform;
			
		// Takes the camera from the parent, so the inventory must be parented to a camera object.
		mCamera = mvTransform.parent.camera;

		float frameUnitHeight = mFrameSizes[mFrameSizes.Length-1].x;

		// orthographicSize*2*aspect is the visible world width. For example, size 5, aspect 2,
		// factor 0.94 and a last frame x size of 20 give 5*2*2*0.94/20 = 0.94.
		mvFirstFrameScale = mCamera.orthographicSize*mCamera.aspect*2*mScreenHeightPercentage/frameUnitHeight;

		transform.localScale = new Vector3(mvFirstFrameScale,mvFirstFrameScale,1);

		//Fit to aspect ratio
		mvFirstPosition = mvTransform.position;
		// When the camera aspect is more than 0.01 away from 2.383838, positions laid out for that
		// aspect are scaled by aspect/2.383838. The icon positions keep their original z.
		if(Mathf.Abs(mCamera.aspect - 2.383838f) > 0.01f){
			mvFirstPosition.x *= mCamera.aspect/2.383838f;
			transform.position = mvFirstPosition;
			
			float zPos = mInScreenIconPosition.z;
			mInScreenIconPosition *= mCamera.aspect/2.383838f;
			mInScreenIconPosition.z = zPos;

			zPos = mHidedIconPosition.z;
			mHidedIconPosition *= mCamera.aspect/2.383838f;
			mHidedIconPosition.z = zPos;
		}
		
		// Every frame position is rescaled by the same ratio. mFramePositions needs at least as
		// many entries as mFrameSizes.
		mFinalFramePositions = new Vector3[mFrameSizes.Length];
		for(int i = 0;i<mFrameSizes.Length;i++){
			mFinalFramePositions[i] = mFramePositions[i]*mCamera.aspect/2.383838f;
		}
		
		SetRects();
		mvInventoryContents = new InventoryContents(this);
		
		int[] invObjectIndexes = GameData.GetCarriedObjects();
		// Saved carried slots are copied onto objects by array position. The saved array must not
		// be longer than mInventoryObjects.
		for(int i = invObjectIndexes.Length - 1; i >= 0; i--){
			mInventoryObjects[i].mBGFrameIndex = invObjectIndexes[i];
		}

		mvIconStatus = mInventoryIconStatus.HIDE;
		
		// Depth recorded after any repositioning. The icon movement coroutines reuse it so sliding
		// never changes z.
		mvZPosition = transform.position.z;
	}
	
	public void SetRects(){		
		// Same scale formula as in Startup, recomputed here so the method also works when called
		// on its own.
		float scale = mCamera.orthographicSize*mCamera.aspect*2*mScreenHeightPercentage/mFrameSizes[mFrameSizes.Length - 1].x;

		//Set min rect (full collapsed page)
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;

		Vector2 frameSize = mFrameSizes[0]*scale;

		min.x = mFinalFramePositions[0].x - frameSize.x*0.5f;
		min.y = mFinalFramePositions[0].y - frameSize.y*0.5f;
		
		max.x = mFinalFramePositions[0].x + frameSize.x*0.5f;
		max.y = mFinalFramePositions[0].y + frameSize.y*0.5f;

		min = mCamera.WorldToScreenPoint(min);
		max = mCamera.WorldToScreenPoint(max);

		mvMinRect = new Rect(min.x,min.y,Mathf.Abs(max.x - min.x),Mathf.Abs(max.y - min.y));
		
		frameSize = mFrameSizes[mFrameSizes.Length-1]*scale;
		
		// The open-book rect is the last frame shrunk by 65 on each horizontal side and by 35 on
		// each vertical side. Clicks in that margin count as outside the book and close it.
		float xDif = frameSize.x*0.5f - 65;
		float yDif = frameSize.y*0.5f - 35;

		min.x = mFinalFramePositions[mFrameSizes.Length - 1].x - xDif;
		min.y = mFinalFramePositions[mFrameSizes.Length - 1].y - yDif;
		
		max.x = mFinalFramePositions[mFrameSizes.Length - 1].x + xDif;
		max.y = mFinalFramePositions[mFrameSizes.Length - 1].y + yDif;
		
		min = mCamera.WorldToScreenPoint(min);
		max = mCamera.WorldToScreenPoint(max);
		
		mvMaxRect = new Rect(min.x,min.y,Mathf.Abs(max.x - min.x),Mathf.Abs(max.y - min.y));

		//Set section to open
		mvInventoryShowArea = new Rect(0, 0, (Screen.width*0.5f), (mInventoryShowAreaSizeInPercentage*Screen.height));

		if (Mathf.Abs(mCamera.aspect - 2.383838f) > 0.01f){
			// At other aspects the area's top grows by half of |0.5625*width - height|. For
			// example, 1024x768 gives |576-768|*0.5 = 96 pixels.
			float diff = Mathf.Abs( 0.5625f*Screen.width - Screen.height)*0.5f;
			mvInventoryShowArea.yMax += diff;
		}
	}
	
	public float mInventoryShowAreaSizeInPercentage = 5;

	public void SetStatus(bool status){
		// Ignored while either lock is held. The value gates both rendering and CustomUpdate
		// through mvEnabled.
		if(mvLocked || mvCustomLock != null){
			return;
		}
		renderer.enabled = status;
		mvEnabled = status;
	}
	
	private bool mvInteractive = true;
	public void SetInteractivity(bool interactivity){
		mvInteractive = interactivity;
	}
	
	public bool _SetCustomLock(string customLock){
		// Only the current holder, or anyone when the lock is free, can take or free it. For
		// example, with "A" held, SetCustomLock("B") returns false and FreeCustomLock("A") frees
		// it.
		if(mvCustomLock != null && mvCustomLock != customLock){
			return false;
		}
		mvCustomLock = customLock;
		return true;
	}

	public bool _FreeCustomLock(string customLock){
		if(mvCustomLock != null && mvCustomLock != customLock){
			return false;
		}
		mvCustomLock = null;
		return true;
	}
	
	public void MovePageRight(){
		// Stops at page 1 or at the last used page. For example, with PagesInUse 1 and page 0, the
		// check 0 >= 0 returns. A pending carry turn bypasses this.
		if((mvCurrentPage >= 1 || mvCurrentPage >= PagesInUse() - 1) && !mvPendingCarryPageTurn){
			return;
		}
		mvCurrentPage++;
		mHintSystem.AdjustButtonsDepth(true);
		mvPageTurnAnimationOn = true;
		// The end callback is attached for every turn and detaches itself when it fires.
		mChangePageAnimatedSprite.animationCompleteDelegate = ChangePageAnimationEndCallback;
		mChangePageAnimatedSprite.renderer.enabled = true;
		SoundReference.Play("PasarPagina");
		mChangePageAnimatedSprite.Play(mChangePageAnimationName + "Right");
	}
	
	public void MovePageLeft(){
		// Blocks only while on page 0 with the inventory open.
		if(mvCurrentPage < 1 && IsOpen()){
			return;
		}
		mvCurrentPage--;
		mHintSystem.AdjustButtonsDepth(true);
		mvPageTurnAnimationOn = true;
		mChangePageAnimatedSprite.animationCompleteDelegate = ChangePageAnimationEndCallback;
		mChangePageAnimatedSprite.renderer.enabled = true;
		SoundReference.Play("PasarPagina");
		mChangePageAnimatedSprite.Play(mChangePageAnimationName + "Left");
	}
	
	public void ChangePageAnimationEventCallback(
		tk2dAnimatedSprite sprite,
		tk2dSpriteAnimationClip clip,
		tk2dSpriteAnimationFrame frame,
		int id
	){
		if(frame.eventInfo.Equals("paginaDerechaActiva")){
		}else if(frame.eventInfo.Equals("paginaIzquierdaActiva")){
		}
	}
	
	public void ChangePageAnimationEndCallback(tk2dAnimatedSprite sprite, int id){
		// Runs when the page clip finishes. It hides the clip sprite, enables the new page's
		// colliders and re-shows a dragged item, then clears the flag that blocked close and drop
		// mode.
		mHintSystem.AdjustButtonsDepth(false);
		mChangePageAnimatedSprite.animationCompleteDelegate = null;
		mChangePageAnimatedSprite.renderer.enabled = false;
		UpdateFramesVisiblity();
		if(mvInventoryContents.IsDragging()){
			InventoryObject io = mvInventoryContents.GetDraggedObject();
			io.mTransform.renderer.enabled = true;
		}
		mvPageTurnAnimationOn = false;
	}

	/// <summary>
	/// Bundles two values because a coroutine started by name can receive only a single argument.
	/// </summary>
	public class CarryAnimationParameters{
		public int mTargetBG;
		public InventoryObject mInvObject;
	}

	public void CarryObject(int index, IAction.Callback callback = null){
		// The callback is stored so that the growth coroutine, or one of the early exits below,
		// can run it.
		mvCallback = callback;
		if(index == mNewsPaperIndex){
			DoCallback();
			CarryNewsPaper();
			return;
		}
		InventoryObject io = GetObject(index);
		// In combination mode the counter names the slot to fill next. A value of 0 is bumped to 1
		// before use. Items with the special frame still go to slot 0, and the rest go to the
		// counter's slot, after which the counter advances.
		if(mvIsCombinationIndex > -1){
			if (io.mTakeSpecialBGFrame) {
				//Se puede obtener en el BG reservado. Si es Combinator, incrementar.
				if(mvIsCombinationIndex == 0){ 
					mvIsCombinationIndex++;
				}
			}else{
				//No es su BG. Si es Combinator, usar 0 y luego siguiente.
				if(mvIsCombinationIndex == 0){ 
					mvIsCombinationIndex++;
				}
				CarryObject(index, mvIsCombinationIndex); //Normal index or 1
				mvIsCombinationIndex++; 	//Post increment once used
				return;
			}
		}else if(mvIsExpansionIndex > -1){
			// Expansion mode increments first, so SetExpansionMode(n) places the next item in slot
			// n+1.
			mvIsExpansionIndex++;
			CarryObject(index, mvIsExpansionIndex);
			return;
		}
		int BGSlot = 0;
		// A missing item or one already carried (slot above -1) needs no animation, so the
		// callback runs at once.
		if(io == null || io.mBGFrameIndex > -1){
			DoCallback();
			return;
		}
		if(!io.mTakeSpecialBGFrame){
			BGSlot = GetEmptyBackground();
		}
		
		CarryObjectAnimation(io, BGSlot);
		
		// No notification while notifications are off or the book is open. Any running
		// notification is cut short before a new one starts.
		if(!mNotificationItem.GetStatus() || IsOpen()){
			return;
		}
		
		if(mvIsNotificationOn){
			StopShowNotificationCoroutine();
			mNotificationItem.FastHide();
			mvIsNotificationOn = false;
		}
		StartCoroutine("ShowNotification", io.GetSpriteId());		
	}
	
	private void DoCallback(){
		if(mvCallback == null){
			return;
		}
		// The field is cleared before the call, so a callback that starts another carry keeps its
		// new callback.
		IAction.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}

	private void CarryObjectAnimation(InventoryObject invObject, int targetFrame){
		// A target past the current page turns the page first. For example, on page 0 a target of
		// 18 passes (0+1)*16 <= 18.
		if((mvCurrentPage + 1)*(kBGPerPage) <= targetFrame && IsOpen()){
			mvPendingCarryPageTurn = true;
			MovePageRight();
			mvPendingCarryPageTurn = false;
		}
		CarryAnimationParameters cap = new CarryAnimationParameters();
		cap.mInvObject = invObject;
		cap.mTargetBG = targetFrame;
		StartCoroutine("GetObjectWaitAnimations", cap);
	}

	private IEnumerator GetObjectWaitAnimations(CarryAnimationParameters cap){
		if(IsOpen()){
			// While open, it blocks input under lock 3, waits for any page clip plus 0.2s, then
			// grows the item from scale 0 to its own scale at 2.5 per second. A scale of 1 takes
			// 0.4s.
			InputManager.Push(3);
			if(mChangePageAnimatedSprite.Playing){
				while(mChangePageAnimatedSprite.Playing){
					yield return null;
				}
				yield return new WaitForSeconds(0.2f);
			}
			cap.mInvObject.SetBGFrame(cap.mTargetBG, mIsOpen);
			Transform tr = cap.mInvObject.mTransform;
			float targetScale = tr.localScale.x;
			float tmpScale = 0;
			float startTime = Time.time;
			tr.localScale = new Vector3(tmpScale, tmpScale, 1);
			SoundReference.Play("CarryObject");
			while(tmpScale < targetScale){
				yield return null;
				tmpScale = (Time.time - startTime)*mObjectAnimationSpeed;
				tr.localScale = new Vector3(tmpScale, tmpScale, 1);
			}
			tr.localScale = new Vector3(targetScale, targetScale, 1);
			yield return new WaitForSeconds(0.1f);
			InputManager.Pop();
		}else{
			// When closed, the item is just assigned its slot with no animation.
			cap.mInvObject.SetBGFrame(cap.mTargetBG, mIsOpen);
		}
		UpdateButtonsVisibility();
		DoCallback();
	}
	
	public void CarryObject(int index, int targetFrame){
		InventoryObject io = GetObject(index);
		// Shifts every item above targetFrame-1 up by one, so targetFrame becomes free.
		MakeRoom(targetFrame - 1, 2); //Make room for it and a combination result
		CarryObjectAnimation(io, targetFrame);
	}

	private int mvIsCombinationIndex = -1;
	public void SetCombinationMode(int index){
		mvIsCombinationIndex = index;
	}
	
	public void ExitCombinationIndex(){
		mvIsCombinationIndex = -1;
		// Leaving combination mode can empty the second page. For example, on page 1 with
		// PagesInUse 1, the check 1 < 2 turns left.
		int numPages = sInstance.PagesInUse();
		if(numPages < mvCurrentPage + 1){
			sInstance.MovePageLeft();
		}
	}

	private int mvIsExpansionIndex = -1;
	public void SetExpansionMode(int index){
		mvIsExpansionIndex = index;
	}

	public void ExitExpansionIndex(){
		mvIsExpansionIndex = -1;
	}
	
	public void SetNotificationStatus(bool visible){
		mNotificationItem.SetStatus(visible);
	}
	
	private int GetEmptyBackground(){
		// Returns the lowest free slot from 1 upward, or 0 when every slot is taken. For example,
		// with slots 1 and 2 filled and slot 3 free, it returns 3. Slot 0 is never tested.
		int emptyBackground = 0;
		bool emptyBGFound = false;
		bool elementBGFound = false;
		for(int i = 1; i < mBGFrames.Length && !emptyBGFound; i++){
			emptyBGFound = true;
			for(int j =  mInventoryObjects.Length - 1; j >= 0 && !elementBGFound; j--){
				if(mInventoryObjects[j].mBGFrameIndex == i){
					elementBGFound = true;
					emptyBGFound = false;
				}
			}
			if(emptyBGFound){
				emptyBackground = i;
			}
			elementBGFound = false;
		}
		return emptyBackground;
	}
	
	public void CarryNewsPaper(int monday = -1){
		// A value of zero or below means the count comes from GameData.
		if(monday <= 0){
			NewspaperSpawn.AddNewspaper(GameData.GetMondayNumber());
		}else{
			NewspaperSpawn.AddNewspaper(monday);
		}
		int numNewspapersCarried = NewspaperSpawn.GetNewspapersQuantity();
		InventoryObject io = null;
		// A negative count uses the generic newspaper object. Otherwise it takes the numbered copy
		// and drops the previous number, so only one numbered copy is carried.
		if(numNewspapersCarried < 0){
			io = GetObject(mNewsPaperIndex);
		}else{
			io = GetNewspaper(numNewspapersCarried); //this new one
			if(io != null){
				InventoryObject previousNewspaper = GetNewspaper(numNewspapersCarried - 1);
				if(previousNewspaper != null){
					DropObject(previousNewspaper.mID);
				}
			}
		}
		int targetFrame = 0;
		if(io == null || io.mBGFrameIndex > -1){
			return;
		}
		targetFrame = GetEmptyBackground();
		io.SetBGFrame(targetFrame, mIsOpen);
		
		if(!mNotificationItem.GetStatus()){
			return;
		}
		UpdateButtonsVisibility();

		if(mvIsNotificationOn){
			StopShowNotificationCoroutine();
			mNotificationItem.FastHide();
			mvIsNotificationOn = false;
		}
		StartCoroutine("ShowNotification", io.GetSpriteId());
	}
	
	private InventoryObject GetNewspaper(int index){
		InventoryObject newspaper = null;
		int paperIndex = 0;
		string adjustedName = string.Empty;
		for(int i = mInventoryObjects.Length - 1; i >= 0; i--){
			if(mInventoryObjects[i].mTransform.name.ToLower().Contains("periodico")){
				// Names passing the "periodico" test are at least nine characters long, so
				// Substring(9) cannot go out of range, though it can leave an empty string.
				adjustedName = mInventoryObjects[i].mTransform.name.Substring(9);
				if(adjustedName.Length > 0){
					// For example, with a name ending in "3" and index 3, the remainder parses to
					// 3 and matches. Index 1 also matches a remainder that starts with a letter.
					if((index == 1 && System.Char.IsLetter(adjustedName[0])) || //Especial
					   (int.TryParse(adjustedName, out paperIndex) && paperIndex == index)){
						newspaper = mInventoryObjects[i];
						break;
					}
				}
			}
		}
		return newspaper;
	}
	
	private IEnumerator ShowNotification(int id){
		mvInputLock = true;
		mvIsNotificationOn = true;
		mNotificationItem.ShowPickUpNotification(id);
		yield return new WaitForSeconds(mNotificationTime);
		// mvLock stays true until the notification's move finishes and UnsetLock clears it.
		// Meanwhile mvEnabled is re-cleared each frame, so CustomUpdate stays idle through the
		// whole sequence.
		mvLock = true;
		mNotificationItem.MoveToEndPosition(UnsetLock);
		mvEnabled = false;
		yield return StartCoroutine("ShowInventoryIcon");
		SoundReference.Play("PickUpNotification");
		while(mvLock){
			mvEnabled = false;
			yield return null;
		}
		mNotificationItem.HidePickUpNotification();
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine("HideInventoryIcon");
		mvIsNotificationOn = false;
		mvInputLock = false;
		mvEnabled = true;
	}
	
	protected void StopShowNotificationCoroutine(){
		// Stopping by name only stops the coroutine started by that name. The flags that its
		// ending would restore are reset here.
		StopCoroutine("ShowNotification");
		mvIsNotificationOn = false;
		mvInputLock = false;
		mvEnabled = true;
	}
	
	private bool mvLock = false;
	private void UnsetLock(){
		mvLock = false;
	}
	
	public void DropObject(int index){
		InventoryObject io = GetObject(index);
		if(io == null){
			return;
		}
		int prevFrame = io.mBGFrameIndex;
		// After the item is removed, every item above its old slot moves down one. A slot of -1
		// makes ReorganizeObjects start at the first empty slot.
		io.SetBGFrame(-1, true);
		ReorganizeObjects(prevFrame);
	}
	
	public void ExpandObject(int objectFrame, InventoryObject.ExpansionConfig expansionConfig, InventoryObject expandedObject){
		if(expansionConfig.mExpandedObjects.Length == 0){
			return;
		}

		// If expandedObject sits at objectFrame, shifting later items by n-1 and then clearing it
		// frees objectFrame to objectFrame+n-1 for the n results.
		MakeRoom(objectFrame, expansionConfig.mExpandedObjects.Length);
		
		expandedObject.SetBGFrame(-1, IsOpen());
		expandedObject.Expand();
		
		int nextFrame = objectFrame;
		for(int i = 0; i < expansionConfig.mExpandedObjects.Length; i++){
			GetObject(expansionConfig.mExpandedObjects[i]).SetBGFrame(
				nextFrame++, 
				IsOpen()
			);
		}
	}
	
	protected void MakeRoom(int startFrame, int reservedSlots){		
		// One reserved slot needs no shift, since the freed slot is enough.
		if(reservedSlots == 1){
			return;
		}
		// Walks from the top slot downward so a moved item never lands on one not yet moved. For
		// example, with startFrame 3 and three reserved slots, slot 5 moves to 7 and slot 4 to 6.
		// Items pushed off the visible page are hidden.
		for(int i = mBGFrames.Length - 1; i > startFrame; i--){
			for(int j = mInventoryObjects.Length - 1; j >= 0; j--){
				if(mInventoryObjects[j].mBGFrameIndex == i){
					int newSlot = mInventoryObjects[j].mBGFrameIndex + (reservedSlots - 1);
					mInventoryObjects[j].SetBGFrame(newSlot, true);
					if(!IsBGVisible(newSlot)){
						mInventoryObjects[j].Hide();
					}
					break;
				}
			}
		}
	}
	
	public void ReorganizeObjects(int emptiedFrame = -1){
		// Slot 0 is reserved and never compacted.
		if(emptiedFrame == 0){
			return;
		}
		int nextFrame = emptiedFrame + 1;
		if(emptiedFrame == -1){
			nextFrame = GetFirstEmptyFrame();
		}
		// Walks upward and pulls each item down one slot. For example, emptying slot 4 moves 5 to
		// 4, then 6 to 5. While closed, the moved items are hidden.
		for(int i = nextFrame; i < mBGFrames.Length; i++){
			for(int j = mInventoryObjects.Length - 1; j >= 0; j--){
				if(mInventoryObjects[j].mBGFrameIndex == i){
					mInventoryObjects[j].SetBGFrame(mInventoryObjects[j].mBGFrameIndex - 1, true);
					if(!IsOpen()){
						mInventoryObjects[j].Hide();
					}
					break;
				}
			}
		}
		UpdateButtonsVisibility();
	}
	
	public int GetFirstEmptyFrame(){
		for(int i = 1; i < mBGFrames.Length; i++){
			bool frameTaken = false;
			for(int j = mInventoryObjects.Length - 1; j >= 0 && !frameTaken; j--){
				if(mInventoryObjects[j].mBGFrameIndex == i){
					frameTaken = true;
				}
			}
			if(!frameTaken){
				return i;
			}
		}
		// Returned when slots 1 up to the last are all taken.
		return kMaxPages*kBGPerPage; //Default, either one of last frames has an object or there's no space. Same result.
	}
	
	public void CustomUpdate(){
		if(!mvEnabled){
			return;
		}
		
		if(mvAnimationPlaying){
			AnimateBook();
		}else if(mIsOpen){
			// The hints system gets input first and consumes the frame when it reports true.
			if(mHintSystem != null && mHintSystem.CustomUpdate()){
				return;
			}

			if(!IsInDropMode() && mHintSystem != null && InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY) && IsPositionOverHintsButton(InputManager.GetMousePosition3())){
				ShowHints();
				return;
			}
			if(!IsInDropMode() && mHintSystem != null && InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY) && IsPositionOverMenuButton(InputManager.GetMousePosition3())){
				// The menu opens only after the close animation ends, through the callback.
				_CloseInventory(ClosedOpenMenuCallback);
				return;
			}
			if(mSceneDropMode){
				if(mSceneDropReady){
					mvInventoryContents.DropModeUpdate();
				}else{
					DropModeAnimation();
				}
			}else if(!mvInventoryContents.Update()){
				if(InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY)){
					if(!mvMaxRect.Contains(InputManager.GetMousePosition3()) ){
						_CloseInventory();
					}
				}else if((mvUseScrollWheel && InputManager.GetScrollAxis(InputManager.LOCK_OPEN_INVENTORY) < 0) || 
						 InputManager.GetKeyDown(InputManager.LOCK_OPEN_INVENTORY, KeyCode.I)
				){
					_CloseInventory(null, mvClosedWithMouseWheel);
				}
			}
			
			// Clears the open-lock mouse events each open frame after the checks above.
			InputManager.RemoveMouseButtonEvents(InputManager.LOCK_OPEN_INVENTORY);
		}else{ //Closed
			// A click on the small book opens it only while the icon is fully on screen and no
			// wheel-open is pending.
			if(!mvInputLock && InputManager.IsLeftButtonPressed(InputManager.LOCK_CLOSED_INVENTORY) && mvMinRect.Contains(InputManager.GetMousePosition3()) && mvInteractive && !mvOpenedWithMouseWheel){
				if(mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING || mvIconStatus == mInventoryIconStatus.IN_SCREEN){
					InputManager.RemoveMouseButtonEvents(InputManager.LOCK_CLOSED_INVENTORY);
					mvAnimationStartTime = Time.time;
					mvAnimationPlaying = true;
					OnOpenStart();
					return;
				}
			}
			if(!mvInputLock && ((mvUseScrollWheel && InputManager.GetScrollAxis(InputManager.LOCK_CLOSED_INVENTORY) > 0) || 
									  InputManager.GetKeyDown(InputManager.LOCK_CLOSED_INVENTORY, KeyCode.I))){
				if(mvInteractive && mvIconStatus == mInventoryIconStatus.HIDE){
					InputManager.RemoveMouseButtonEvents(InputManager.LOCK_CLOSED_INVENTORY);
					CharacterController2D.GetCharacter().CancelPath();
					mvOpenedWithMouseWheel = true;
					InputManager.Push(InputManager.LOCK_OPEN_INVENTORY);
					renderer.enabled = true;
					StopAllCoroutines();
					StartCoroutine("ShowInventoryIcon");
					return;
				}
			}
			// The same input with the icon already on screen stops pending show or hide coroutines
			// and opens at once.
			if(!mvInputLock && ((mvUseScrollWheel && InputManager.GetScrollAxis(InputManager.LOCK_CLOSED_INVENTORY) > 0) || 
									  InputManager.GetKeyDown(InputManager.LOCK_CLOSED_INVENTORY, KeyCode.I))){
				if(mvInteractive){
					if(mvIconStatus == mInventoryIconStatus.IN_SCREEN || mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING){
						StopAllCoroutines();
						mvIconStatus = mInventoryIconStatus.IN_SCREEN;
						InputManager.RemoveMouseButtonEvents(InputManager.LOCK_CLOSED_INVENTORY);
						mvAnimationStartTime = Time.time;
						mvAnimationPlaying = true;
						OnOpenStart();
						return;
					}
				}
			}
			CheckInventoryIconStatus();
		}
	}
	
	private void ClosedOpenMenuCallback(){
		MenuDaemon.ShowMenuAt(2);
	}
	
	private void CheckInventoryIconStatus(){
		// Pointer in the hover area with closed-inventory input free: a hidden icon slides in, and
		// a pending hide is cancelled.
		if(mvInventoryShowArea.Contains(InputManager.GetMousePosition3()) && !InputManager.IsLocked(InputManager.LOCK_CLOSED_INVENTORY)){
			if(mvIconStatus == mInventoryIconStatus.HIDE){
				StartCoroutine("ShowInventoryIcon");
			}else if(mvIconStatus == mInventoryIconStatus.IN_SCREEN){
				//Stay
			}else if(mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING){
				mvIconStatus = mInventoryIconStatus.IN_SCREEN;
				StopCoroutine("KeepInventoryIcon");
			}else if(mvIconStatus == mInventoryIconStatus.HIDING){
				//Do nothing
			}else if(mvIconStatus == mInventoryIconStatus.SHOWING){
				//Stay
			}
		}else{
			// Outside the hover area, resting on the small book still cancels a pending hide. An
			// icon left on screen starts the delayed hide.
			if(mvMinRect.Contains(InputManager.GetMousePosition3()) && mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING){
				mvIconStatus = mInventoryIconStatus.IN_SCREEN;
				StopCoroutine("KeepInventoryIcon");
			}else if(mvMinRect.Contains(InputManager.GetMousePosition3()) && (mvIconStatus == mInventoryIconStatus.IN_SCREEN || mvIconStatus == mInventoryIconStatus.SHOWING)){
				//Do nothing
			}else if(mvIconStatus == mInventoryIconStatus.HIDE){
				//Do nothing
			}else if(mvIconStatus == mInventoryIconStatus.IN_SCREEN){
				StartCoroutine("KeepInventoryIcon");
			}else if(mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING){
				//Do nothing
			}else if(mvIconStatus == mInventoryIconStatus.HIDING){
				//Do nothing
			}else if(mvIconStatus == mInventoryIconStatus.SHOWING){
				//Do nothing
			}
		}
	}
	
	private IEnumerator KeepInventoryIcon(){
		if(!IsOpen()){
			// The WAITING state is set before the wait, so CheckInventoryIconStatus does not start
			// the coroutine again on the next frame.
			mvIconStatus = mInventoryIconStatus.IN_SCREEN_WAITING;
			yield return new WaitForSeconds(mIconInScreenWaitTime);
			if(!IsOpen()){
				StartCoroutine("HideInventoryIcon");
			}
		}
	}
	
	private IEnumerator ShowInventoryIcon(){
		renderer.enabled = true;
		mvIconStatus = mInventoryIconStatus.SHOWING;
		mInScreenIconPosition.z = mvZPosition;
		ObjectMovement om = new ObjectMovement(transform, mInScreenIconPosition, mShowHideVelocity, mShowHideAcceleration, false);
		// ObjectMovement.Update returns true until the icon reaches its target.
		while(om.Update()){
			yield return null;
		}
		mvIconStatus = mInventoryIconStatus.IN_SCREEN;
		
		if(mvOpenedWithMouseWheel){
			mvAnimationStartTime = Time.time;
			mvAnimationPlaying = true;
			mSprite.SetSprite(mFrameNames[0]);
			mvOpenedWithMouseWheel = false;
			InputManager.Pop();
			OnOpenStart();
		}
	}
	
	private IEnumerator HideInventoryIcon(){
		mvIconStatus = mInventoryIconStatus.HIDING;
		mHidedIconPosition.z = mvZPosition;
		ObjectMovement om = new ObjectMovement(transform, mHidedIconPosition, mShowHideVelocity, mShowHideAcceleration, false);
		while(om.Update()){
			yield return null;
		}
		mvIconStatus = mInventoryIconStatus.HIDE;
		renderer.enabled = true;
		// The one-shot action from HideInventorySmallIcon runs after the icon arrives and is then
		// cleared.
		if(mvHideIconAction != null){
			mvHideIconAction();
			mvHideIconAction = null;
		}
	}
	
	private void _CloseInventory(DropModeCallback callback = null, bool closedWithScroll = false){
		// The action menu is closed even when a page turn makes the close request return early.
		if(ActionMenu.IsOpen()){
			ActionMenu.GetInstance().Close();
		}
		if(mvPageTurnAnimationOn){
			return;
		}
		mvClosedWithMouseWheel = closedWithScroll;
		mvEndCloseInventoryCallback = callback;
		// AnimateBook plays backwards here because mIsOpen is still true. mIsOpen becomes false in
		// OnCloseEnd.
		mvAnimationStartTime = Time.time;
		mvAnimationPlaying = true;
		OnCloseStart();
	}
	
	private void _OpenInventory(DropModeCallback callback = null){
		InputManager.RemoveMouseButtonEvents(InputManager.LOCK_OPEN_INVENTORY);
		mvEndOpenInventoryCallback = callback;
		mvAnimationStartTime = Time.time;
		mvAnimationPlaying = true;
		OnOpenStart();
	}
	
	protected void _EmptyInventory(){
		// Every item becomes uncarried without reordering or animation.
		foreach(InventoryObject io in mInventoryObjects){
			io.SetBGFrame(-1, false);
		}
	}
	
	public bool IsDragging(){
		if(mvInventoryContents == null){
			return false;
		}
		return mvInventoryContents.IsDragging();
	}
	
	public bool IsPositionOutOfBookBounds(Vector3 position){
		return !mvMaxRect.Contains(position);
	}
	
	public bool IsPositionOverSmallBook(Vector3 position){
		return mvMinRect.Contains(position);
	}
	
	private Rect mvButtonLeftRect = new Rect();
	private Rect mvButtonRightRect = new Rect();
	private Rect mvHintsRect = new Rect();
	private Rect mvMenuRect = new Rect();
	/// <summary>
	/// Returns -1 for left, 1 for right, 0 for neither. The rects are empty until OnOpenEnd first
	/// computes them.
	/// </summary>
	public int IsPositionOverPageChangeButton(Vector3 position){
		if(mvButtonLeftRect.Contains(position)){
			return -1;
		}else if(mvButtonRightRect.Contains(position)){
			return 1;
		}
		return 0;
	}
	
	public bool IsPositionOverHintsButton(Vector3 position){
		return mvHintsRect.Contains(position);
	}
	
	public bool IsPositionOverMenuButton(Vector3 position){
		return mvMenuRect.Contains(position);
	}
	
	public int GetInventoryObjectUnderMouse(){
		return mvInventoryContents.GetInventoryObjectUnderMouse();
	}
	
	public int GetInventoryObjectEventMask(int objIndex){
		return mInventoryObjects[objIndex].GetInventoryObjectEventMask();
	}
	
	public bool SendEventToInventoryObject(int objectIndex, IEvent.EventMode mode){
		return mInventoryObjects[objectIndex].SendEventToInventoryObject(mode);
	}
	
	public void SetSceneDropObjectMode(bool state){
		if(mvPageTurnAnimationOn){
			return;
		}
		// Entering drop mode restarts the timer, so DropModeAnimation collapses the book from its
		// last frame. It also pops the input lock and hides the book's contents.
		if(state){
			if(mStartDropCallback != null){
				mStartDropCallback();
			}
			mSceneDropMode = true;
			mvAnimationStartTime = Time.time;
			mSceneDropReady = false;
			InputManager.Pop();
			HideObjects();
		}else{
			// Leaving drop mode marks the book closed at once, without the close animation or
			// OnCloseEnd.
			Cursor.GetCursor().RestoreTexture();
			mSceneDropMode = false;
			mIsOpen = false;
			if(mvInventoryContents.IsInDropMode()){
				mvInventoryContents.EndDropMode();
			}
			if(mEndDropCallback != null){
				DropModeCallback callback = mEndDropCallback;
				callback();
			}
		}
	}
	
	public bool IsInDropMode(){
		return mSceneDropMode;
	}
	
	public void SetSceneToSceneDropMode(int objectId){
		// Goes straight into a ready drop mode, open and without collapse animation, with the
		// given item as the one being dropped.
		mvInventoryContents.SetActionDropMode(GetObject(objectId));
		mvEnabled = true;
		mIsOpen = true;
		mSceneDropMode = true;
		mvAnimationPlaying = false;
		mSceneDropReady = true;
		if(mStartDropCallback != null){
			mStartDropCallback();
		}
	}
	
	public bool GotObject(int id){
		InventoryObject io = GetObject(id);
		if(io == null){
			return false;
		}
		// An item is carried when it holds a slot, that is, any index above -1.
		return (io.mBGFrameIndex > -1);
	}

	public InventoryObject GetObject(int id){
		// Linear search by mID. Returns null when no object has that id.
		for(int i = mInventoryObjects.Length - 1; i >= 0; i--){
			if(mInventoryObjects[i].mID == id){
				return mInventoryObjects[i];
			}
		}
		return null;
	}
	
	public int[] ProcessLoadedInventory(string inventoryValues){
		// An empty string returns an empty array and touches no object.
		if(inventoryValues.Length == 0){
			return new int[0];
		}
		// Tokens are space-separated integers applied to objects by position. The result is padded
		// with -1 up to the larger count. For example, "3 -1 5" with four objects gives
		// [3,-1,5,-1]. A non-numeric token makes int.Parse throw.
		string[] inventoryObjects = inventoryValues.Split(' ');
		int[] inventoryIndexes = new int[Mathf.Max(inventoryObjects.Length, mInventoryObjects.Length)];
		for(int j = 0; j < inventoryIndexes.Length; j++){
			inventoryIndexes[j] = -1;
		}
		for(int j = 0; j < inventoryObjects.Length && j < mInventoryObjects.Length; j++){
			inventoryIndexes[j] = int.Parse(inventoryObjects[j]);
			mInventoryObjects[j].mBGFrameIndex = inventoryIndexes[j];
		}
		return inventoryIndexes;
	}

	public void PickupObject(int index, int bgIndex){
		mvInventoryContents.PickupObject(index, bgIndex);
	}

	private void DropModeAnimation(){
		// Plays the book frames backwards at mFPS. At frame 0 it stays there and marks drop mode
		// ready, without closing the book.
		float elapsedTime = (Time.time - mvAnimationStartTime);
		int currentFrame = (int)(elapsedTime*mFPS);
		currentFrame = mFrameSizes.Length - 1 - currentFrame;
		if(currentFrame < 0){
			currentFrame = 0;
			mSceneDropReady = true;
		}
		mSprite.SetSprite(mFrameNames[currentFrame]);
		mvTransform.position = mFinalFramePositions[currentFrame];
	}

	private void AnimateBook(){
		float elapsedTime = Time.time - mvAnimationStartTime;
		// Frame index is elapsed time times mFPS. For example, at 24 fps after 0.1s this gives
		// int(2.4) = 2, so a five-frame close shows frame 4-2 = 2.
		int currentFrame = (int)(elapsedTime*mFPS);
		
		if(mIsOpen){
			// Closing counts down from the last frame. Below 0 it snaps to frame 0 and finishes
			// through OnCloseEnd.
			currentFrame = mFrameSizes.Length - 1 - currentFrame;
			if(currentFrame < 0){
				currentFrame = 0;
				mvAnimationPlaying = false;
				mSprite.SetSprite(mFrameNames[currentFrame]);
				mvTransform.position = mFinalFramePositions[currentFrame];
				OnCloseEnd();
				if(mvClosedWithMouseWheel){
					mvClosedWithMouseWheel = false;
				}
				return;
			}
		}else{
			// Opening counts up and clamps at the last frame, then finishes through OnOpenEnd.
			if(currentFrame >= mFrameNames.Length){
				currentFrame = mFrameNames.Length - 1;
				mvAnimationPlaying = false;
				OnOpenEnd();
			}
		}
		mSprite.SetSprite(mFrameNames[currentFrame]);
		mvTransform.position = mFinalFramePositions[currentFrame];
	}
	
	private void OnOpenStart(){
		audio.PlayOneShot(mOpenSound);
		// Input is locked to the inventory while the book opens. OnOpenEnd swaps this lock for a
		// pushed one.
		InputManager.Lock(InputManager.LOCK_OPEN_INVENTORY);
		CharacterController2D.GetCharacter().CancelPath();
		mHintSystem.AdaptOrthographicSize();
		
		if(mvIsNotificationOn){
			StopShowNotificationCoroutine();
			mNotificationItem.FastHide();
			mvIsNotificationOn = false;
		}
	}
	
	private void UpdateFramesVisiblity(){
		// Turns off every slot collider, then enables the 16 on the current page. Page 1 enables
		// 16 to 31, so mBGFrames needs at least (page+1)*16 entries.
		for(int i = 0; i<mBGFrames.Length; i++){
			mBGFrames[i].collider.enabled = false;
		}

		for(int i = mInventoryObjects.Length - 1; i >= 0; i--){
			mInventoryObjects[i].AdjustScale();
			mInventoryObjects[i].ShowUp();
		}
		int nextPageFrame = mvCurrentPage*(kBGPerPage);
		for(int i = nextPageFrame; i < nextPageFrame + kBGPerPage; i++){
			mBGFrames[i].collider.enabled = true;
		}
		UpdateButtonsVisibility();
	}
	
	private void DisableFrames(){
		for(int i = 0; i<mBGFrames.Length; i++){
			mBGFrames[i].collider.enabled = false;
		}
	}
	
	protected void UpdateButtonsVisibility(){
		mLeftButton.renderer.enabled = false;
		mRightButton.renderer.enabled = false;
		
		// Left shows from page 1. Right shows only on page 0 with at least two pages in use.
		if(mvCurrentPage > 0) mLeftButton.renderer.enabled = true;
		if(mvCurrentPage < 1) mRightButton.renderer.enabled = true;
		
		if(PagesInUse() < 2){
			mRightButton.renderer.enabled = false;
		}
	}

	private void OnOpenEnd(){
		mIsOpen = true;
		// The book opens on page 1 whenever a second page is in use.
		mvCurrentPage = 0;
		if(PagesInUse() > 1){
			mvCurrentPage = 1;
		}

		UpdateFramesVisiblity();
		// Each button's world bounds become a screen rect: the top-left and bottom-right corners
		// go through the secondary camera, and the bottom corner's y is the rect origin.
		Vector3 min = new Vector3(mLeftButton.collider.bounds.min.x, mLeftButton.collider.bounds.max.y, 0);
		min = SecondaryCamera.sInstance.camera.WorldToScreenPoint(min);
		Vector3 max = new Vector3(mLeftButton.collider.bounds.max.x, mLeftButton.collider.bounds.min.y, 0);
		max = SecondaryCamera.sInstance.camera.WorldToScreenPoint(max);
		mvButtonLeftRect = new Rect(min.x,max.y,max.x - min.x,min.y-max.y);	

		min = new Vector3(mRightButton.collider.bounds.min.x, mRightButton.collider.bounds.max.y, 0);
		min = SecondaryCamera.sInstance.camera.WorldToScreenPoint(min);
		max = new Vector3(mRightButton.collider.bounds.max.x, mRightButton.collider.bounds.min.y, 0);
		max = SecondaryCamera.sInstance.camera.WorldToScreenPoint(max);
		mvButtonRightRect = new Rect(min.x,max.y,max.x - min.x,min.y-max.y);
		
		min = new Vector3(mHintsButton.collider.bounds.min.x, mHintsButton.collider.bounds.max.y, 0);
		min = SecondaryCamera.sInstance.camera.WorldToScreenPoint(min);
		max = new Vector3(mHintsButton.collider.bounds.max.x, mHintsButton.collider.bounds.min.y, 0);
		max = SecondaryCamera.sInstance.camera.WorldToScreenPoint(max);
		mvHintsRect = new Rect(min.x,max.y,max.x - min.x,min.y-max.y);
		
		min = new Vector3(mMenuButton.collider.bounds.min.x, mMenuButton.collider.bounds.max.y, 0);
		min = SecondaryCamera.sInstance.camera.WorldToScreenPoint(min);
		max = new Vector3(mMenuButton.collider.bounds.max.x, mMenuButton.collider.bounds.min.y, 0);
		max = SecondaryCamera.sInstance.camera.WorldToScreenPoint(max);
		mvMenuRect = new Rect(min.x,max.y,max.x - min.x,min.y-max.y);
		mHintsButton.renderer.enabled = true;
		mMenuButton.renderer.enabled = true;
		// Replaces the top input lock with the open-inventory one for as long as the book stays
		// open.
		InputManager.Pop();
		InputManager.Push(InputManager.LOCK_OPEN_INVENTORY);
		if(mvEndOpenInventoryCallback != null){
			DropModeCallback callback = mvEndOpenInventoryCallback;
			mvEndOpenInventoryCallback = null;
			callback();
		}
	}
	
	private void OnCloseStart(){
		audio.PlayOneShot(mCloseSound);
		HideObjects();
	}
	
	private void OnCloseEnd(){
		mIsOpen = false;
		InputManager.FreeLock();
		// If the pointer is still over the hover area, the icon waits on screen. Otherwise it
		// slides away.
		if(mvInventoryShowArea.Contains(InputManager.GetMousePosition3())){
			mvIconStatus = mInventoryIconStatus.IN_SCREEN_WAITING;
		}else{
			StartCoroutine("HideInventoryIcon");
		}
		// Each completion callback is cleared before it is invoked, so it runs once.
		if(mvEndCloseInventoryCallback != null){
			DropModeCallback callback = mvEndCloseInventoryCallback;
			mvEndCloseInventoryCallback = null;
			callback();
		}
	}

	public void HideInventorySmallIcon(DropModeCallback callback){
		mvHideIconAction = callback;
		StartCoroutine("HideInventoryIcon");
	}

	private void HideObjects(){
		mLeftButton.renderer.enabled = false;
		mRightButton.renderer.enabled = false;
		mHintsButton.renderer.enabled = false;
		mMenuButton.renderer.enabled = false;
		for(int i = mInventoryObjects.Length - 1; i >= 0; i--){
			mInventoryObjects[i].Hide();
		}
	}
	
	public bool IsBGVisible(int index){
		if(index < 0){
			return false;
		}
		// True when the slot's page is the current one. For example, slot 17 is visible only on
		// page 1. Negative slots are never visible.
		return mvCurrentPage == index / kBGPerPage;
	}
	
	public int PagesInUse(){
		// Pages needed for the highest carried slot. For example, a top slot of 17 gives 17/16+1 =
		// 2, and no items gives 1.
		int maxIndex = 0;
		for(int i = mInventoryObjects.Length - 1; i >= 0; i--){
			if(mInventoryObjects[i].mBGFrameIndex > maxIndex){
				maxIndex = mInventoryObjects[i].mBGFrameIndex;
			}
		}
		return maxIndex/kBGPerPage + 1;
	}

	public void ShowHints(){
		// Hints take over the open book: slot colliders and items are hidden, and only the hints
		// and menu buttons stay.
		DisableFrames();
		HideObjects();
		mHintSystem.Show();
		mHintsButton.renderer.enabled = true;
		mMenuButton.renderer.enabled = true;
	}
	
	public void AddObject(InventoryObject inventoryObject){
		// Grows the array by one and appends, so earlier entries keep their indices. Save data and
		// GetObject rely on those indices.
		if (mInventoryObjects == null){
			mInventoryObjects = new InventoryObject[1];
		}else{
			InventoryObject[] newObjectArray = new InventoryObject[mInventoryObjects.Length + 1];
			for (int i = mInventoryObjects.Length - 1; i >= 0; i--){
				newObjectArray[i] = mInventoryObjects[i];
			}
			mInventoryObjects = newObjectArray;
		}
		
		mInventoryObjects[mInventoryObjects.Length - 1] = inventoryObject;
	}
	
	public void AddBG(tk2dSprite bg){
		// Slots are addressed by array index, so the order in which BGs are added fixes the order
		// of the pages.
		if (mBGFrames == null){
			mBGFrames = new tk2dSprite[1];
		}else{
			tk2dSprite[] newBGArray = new tk2dSprite[mBGFrames.Length + 1];
			for (int i = mBGFrames.Length - 1; i >= 0; i--){
				newBGArray[i] = mBGFrames[i];
			}
			mBGFrames = newBGArray;
		}
		
		mBGFrames[mBGFrames.Length - 1] = bg;
	}
	
}
