/*
 * Drives a camera-based menu: a singleton whose static methods forward to the live instance, a
 * button loop in Update, and a timed glide in LateUpdate between named CameraPositions that blends
 * position, z rotation and orthographic zoom. Screen fades animate the alpha of the fade plane's
 * shared material in coroutines that finish by calling a FadeParameters callback. Opening runs
 * through ShowMenuAt and StartMenuCoroutine, which pause the game and enable the menu. The
 * new-game and load coroutines fade out, raise mvWaitingForGameLoad and wait for OnLevelWasLoaded
 * to clear it. They then call SetStatus(false), which hides the menu and asks MenuDaemon to tear
 * it down.
 */
using UnityEngine;
using System;
using System.Collections;
using Random = UnityEngine.Random;

public class MenuController : MonoBehaviour 
{
	/// <summary>
	/// One named camera stop. mZoom is given relative to BaseSize and is multiplied by
	/// GetCorrectOrthoSize()/BaseSize when used. mDuration is counted in wall-clock seconds, since
	/// LateUpdate measures time with DateTime.Now.
	/// </summary>
	[System.Serializable]
	public class CameraPosition
	{
		public string mName = string.Empty;
		public Vector2 mPosition = Vector2.zero;
		public float mDuration = 1.0f; //time for the movement
		public float mRotation;
		public float mZoom = BaseSize;
	}
	
	public Rect[] mButtons;
	/// <summary>
	/// Names are compared with ==. StartMoving takes the first match while SetInstancePosition
	/// keeps the last, so duplicate names resolve to different stops.
	/// </summary>
	public CameraPosition[] mCameraPositions = new CameraPosition[0];
	public Vector2[] mSavedGameSpots = new Vector2[0];
	/// <summary>
	/// Set in Awake; every static accessor below returns a neutral value or does nothing while it
	/// is null.
	/// </summary>
	protected static MenuController sInstance = null;
	
	public Renderer mFadePlane;
	
	//cursor
	public Texture2D mBaseCursor;
	public Texture2D mHoverCursor;
	
	public ConfirmationWindow mConfirmationWindow;
	
	public MenuStripes mMenuStripes;
	
	public AudioClip mHoverSound;
	public AudioClip mClickSound;
	
	public SpecialCursor mSpecialCursor;
	
	protected SavedGameButton.SaveGameButtonInfo[] mSavedGames;
	protected Texture2D[] mScreenshots;
	
	private Camera mvCamera;
	private Transform mvTransform;
	
	//toma la posición del centro de cámara a la que se quiere llegar
	private Vector3 mDestination = Vector3.zero;
	//com o me voy moviendo nunca apunto directo a La posición objetivo, es importante
	//esta es la velocidad de movimiento inicial para saber cuando me he pasado
	private Vector3 mStartDirection = Vector3.zero;
	private float mvDuration = 1.0f;
	private Vector3 mvStartPosition = Vector3.zero;
	private bool mvIsMoving = false;
	/// <summary>
	/// Wall-clock start of the glide, so the movement keeps progressing while Time.timeScale is 0
	/// during a pause.
	/// </summary>
	private DateTime mvStartDate;
	
	//this is to control a radTo after the translation
	private float mvTargetRotation;
	private float mvStartRotation;
	private Vector3 mvTmpRotation = Vector3.zero;
	
	//zoom
	private const float BaseSize = 384.0f;
	private float mvTargetZoom = BaseSize;
	private float mvStartZoom = BaseSize;
	private float mvTmpZoom = BaseSize;
	/// <summary>
	/// Camera size captured in Awake; StartMenuCoroutine restores it and GetAspectRelation divides
	/// by it.
	/// </summary>
	private float mvOrthoSize = BaseSize;
	
	//controlador de botones
	private ButtonManager mvButtonManager;
	private MenuButton mvLastButton;
	
	/// <summary>
	/// Index into mCameraPositions of the current or target stop; Update lets only buttons whose
	/// mAffectedPosition equals that stop's name react.
	/// </summary>
	private int mCurrentPosition;
	
	private Material mvFadeMaterial;
	
	/// <summary>
	/// Raised by TimedLoad and NewGame before they wait; only OnLevelWasLoaded clears it, which
	/// ends their wait loops.
	/// </summary>
	private bool mvWaitingForGameLoad = false;
	
	private Texture2D mvScreenshot;
	
	/// <summary>
	/// Checked by ReEnableCheck before reopening the menu; only SetLock changes it.
	/// </summary>
	protected bool mpLock = false;
	
	private float mvStartVolume = 1;
	
	/// <summary>
	/// Raised by EscapeContinueFromMenu when the menu button closes the menu. While it is set,
	/// Update ignores input, and the re-enable polls consume one press by clearing it.
	/// </summary>
	private bool mpIsScapeProcess = false;
	//SIngleton 
	public static MenuController GetInstance()
	{
		return sInstance;
	}
	
	public static ConfirmationWindow GetConfirmationWindow()
	{
		if(sInstance == null)
			return null;
		
		return sInstance.mConfirmationWindow;
	}
	
	public static void MoveTo(string position)
	{
		if(sInstance == null)
		{
			
			return;
		}
		sInstance.StartMoving(position);
	}
	
	public static void SetInstancePosition(string position)
	{
		if(sInstance == null)
			return;
		
		// Scans every entry without breaking, so with duplicate names the last match wins; an
		// unknown name leaves mCurrentPosition unchanged.
		for(int i = 0; i < sInstance.mCameraPositions.Length; ++i)
		{
			if(sInstance.mCameraPositions[i].mName == position)
				sInstance.mCurrentPosition = i;
		}
	}
	
	public static string GetPosition()
	{
		if(sInstance == null)
			return string.Empty;
		
		// Expects at least one camera position, because mCurrentPosition starts at 0.
		return sInstance.mCameraPositions[sInstance.mCurrentPosition].mName;
	}
	
	public static void UpdateSavedGames()
	{
		if(sInstance == null)
			return;
		
		sInstance.mSavedGames = SaveGameManager.GetSavegameList();
		sInstance.mScreenshots = SaveGameManager.GetSaveGameScreenShots();
	}
	
	public static SavedGameButton.SaveGameButtonInfo[] GetSaveGames()
	{
		if(sInstance == null)
			return new SavedGameButton.SaveGameButtonInfo[0];
		
		return sInstance.mSavedGames;
	}
	
	public static Texture2D[] GetSaveGameScreenShots()
	{	
		if(sInstance == null)
			return new Texture2D[0];
		
		return sInstance.mScreenshots;
	}
	
	public static void HideMenu()
	{
		if(sInstance == null)
			return;
		
		sInstance._HideMenu();
	}
	
	public static void DisableMenu()
	{
		if(sInstance == null)
			return;
		
		sInstance.enabled = false;
	}

	public static void StartGame()
	{
		if(sInstance == null)
			return;
		
		sInstance._StartGame();
	}

	public static void LoadGame(string name)
	{
		if(sInstance == null)
			return;
		
		sInstance._LoadGame(name);
	}
	
	public static void SetLock(bool status)
	{
		if(sInstance == null)
			return;
		
		sInstance.mpLock = status;
	}
	
	public static bool IsEscapeProcess()
	{
		if(sInstance == null)
			return false;
		
		return sInstance.mpIsScapeProcess;
	}
	
	public static void SetEscapeProcess(bool status)
	{
		if(sInstance == null)
			return;
		
		sInstance.mpIsScapeProcess = status;
	}
	
	public static void DestroyInstance()
	{
		if(sInstance != null)
		{
			// Destroys the whole root hierarchy at once, taking the menu camera and its children
			// with it. The saved-game button lists are cleared even when no instance exists.
			DestroyImmediate(sInstance.transform.root.gameObject);
		}
		
		SavedGameButton.ClearLists();
	}
	
	//SINGLETON END
	
	//checks if the menu is active
	public static bool IsActive()
	{
		if(sInstance == null)
			return false;
		
		// Uses the camera's enabled state, which ShowMenu and SetStatus switch, rather than this
		// component's enabled flag.
		return sInstance.mvCamera.enabled;
	}
	
	public static void SetScreenshoot(Texture2D texture)
	{
		if (sInstance == null)
			return;
		
		//destroy the old one to prevent overflow
		DestroyImmediate(sInstance.mvScreenshot);
		
		sInstance.mvScreenshot = texture;
	}
	
	public Camera GetCamera()
	{
		return mvCamera;
	}
	
	public float GetAspectRelation ()
	{
		// Current size over the size captured in Awake; for example, 480 over 384 gives 1.25.
		return mvCamera.orthographicSize / mvOrthoSize;
	}
	
	public void DestroyScreenshots()
	{
		// Expects mScreenshots to have been filled by UpdateSavedGames; afterwards the array is
		// null until UpdateSavedGames runs again.
		for (int i = 0; i < mScreenshots.Length; ++i)
		{
			Destroy(mScreenshots[i]);
			mScreenshots[i] = null;
		}
		
		mScreenshots = null;
	}
	#region UnityMethods
	//
	// Messages
	//
	protected void Awake()
	{
		//Elimina lso demás menús
		if(sInstance != null && sInstance != this)
		{
			// A previous menu is replaced: its GameData and root object are destroyed before this
			// instance registers.
			GameData.DestroyInstance();
			DestroyInstance();
		}
		
		Screen.showCursor = false;
		
		InputManager.GetInstance();
		
		sInstance = this;
		// Stays disabled so Update and LateUpdate skip input and camera motion until the fade-in
		// callback EndAwakeFadeIn enables it.
		enabled = false;
		
		mvTransform = transform;
		mvCamera = camera;
		
		mvTmpRotation = mvTransform.rotation.eulerAngles;
		
		mvOrthoSize = camera.orthographicSize;
		
		mvButtonManager = new ButtonManager();
		
		//fade in
		FadeParameters tmpParams = new FadeParameters();
		tmpParams.mTime = 1.0f;
		tmpParams.mValue = 0.0f;
		tmpParams.mCallback = EndAwakeFadeIn;
		
		// The shared material is edited, so every renderer using it shows the same alpha. The
		// plane starts opaque and fades to 0.
		mvFadeMaterial = mFadePlane.sharedMaterial;
		//set alpha as 1
		Color tmpColor = mvFadeMaterial.color;
		tmpColor.a = 1.0f;
		mvFadeMaterial.color = tmpColor;

		//Creo los rayajos
		mMenuStripes.Show();
		
		CorrectAspectRatio();
		
		// With a running GameManager, the fade and the volume capture are skipped. The component
		// then stays disabled until SetStatus(true) turns it on.
		if(GameManager.sInstance != null)
		{
			UpdateSavedGames();
			SavedGamePageButton.ResetPage();
			SavedGameButton.UpdateButtons();
			
			return;
		}
		
		// At normal time scale, the fade runs on Time.time over 2 s. When the scale is 0.5 or
		// lower, scaled time would crawl or stop, so TimedFade's wall-clock timing is used
		// instead.
		if(Time.timeScale > 0.5f)
		{
			tmpParams.mTime = 2.0f;
			StartCoroutine("TimedFadeDelta", tmpParams);
		}else
		{
			StartCoroutine("TimedFade", tmpParams);
		}
		
		UpdateSavedGames();
		SavedGamePageButton.ResetPage();
		SavedGameButton.UpdateButtons();
		
		// Base volume that the click and hover sounds scale by the FX volume; it stays 1 on the
		// early-return path above.
		mvStartVolume = audio.volume;
	}
	public void EndAwakeFadeIn()
	{
		enabled = true;
	}
	
	public void ShowMenu()
	{
		mMenuStripes.Show();
		mvCamera.enabled = true;
	}
	
	public void _HideMenu()
	{
		StopAllCoroutines();
		
		SetStatus(false);
		mMenuStripes.Hide();
	}
	
	public bool EscapeContinueFromMenu(RegularButton.MessageData messageData = null)
	{
		// The menu closes only when a GameData exists and the scene is not "MenuTest". A null
		// messageData marks the close as a menu-button press and raises mpIsScapeProcess.
		if (GameData.sInstance != null && Application.loadedLevelName != "MenuTest")
		{
			if (messageData == null) 
				mpIsScapeProcess = true;
			
			_HideMenu ();
			return true;
		}
		
		return false;
	}
	
	protected void Update()
	{
		//si me estoy moviendo no respondo a los botones
		if(mvIsMoving || mpIsScapeProcess)
			return;
		
		// A menu-button press that closes the menu ends the frame before input and cursor updates
		// run.
		if (InputManager.IsMenuButtonPressed() && EscapeContinueFromMenu())
			return;

		InputManager.UpdateInput();
		
		mSpecialCursor.CustomUpdate();
		
		
		MenuButton tmpButton = mvButtonManager.ButtonUnderMouse();
		// Buttons that belong to another camera stop are ignored, so only the group at the current
		// stop reacts.
		if(tmpButton != null && tmpButton.mAffectedPosition == mCameraPositions[mCurrentPosition].mName)
		{
			if(InputManager.IsLeftButtonPressed(InputManager.LOCK_TOTAL))
			{
				// Volume is reset before each play as base volume times the FX setting, for
				// example 0.8 × 0.5 = 0.4.
				audio.volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
				audio.PlayOneShot(mClickSound);
				//execute the button
				tmpButton.Execute();
			}else
			{
				// The hover sound plays once on entering a button rather than every frame, and not
				// while the left button is held down.
				if(!mpWasOverButton && !InputManager.IsLeftButtonStayingDown(InputManager.LOCK_TOTAL))
				{
					audio.volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
					audio.PlayOneShot(mHoverSound);
				}
				
				mpWasOverButton = true;
				
				mSpecialCursor.SetHover(true);
				
				mvLastButton = tmpButton;
				mvLastButton.HoverStart();
			}
			//we are over a button
			
		}else //we are over no button
		{
			if(mvLastButton != null) //just left a button
			{
				
				mSpecialCursor.SetHover(false);
				
				mpWasOverButton = false;
				
				mvLastButton.HoverEnd();
			}
		}//end else
		
	}
	
	private void EscapeEffective()
	{
		mpIsScapeProcess = false;
	}

	private bool mpWasOverButton = false;
	
	//movimiento de cámara de unas posiciones a otras
	protected void LateUpdate()
	{
		if(!mvIsMoving)
			return;
		
		//percentaje = segs/duracion
		float tmpTimeDifference = (float)DateTime.Now.Subtract(mvStartDate).TotalSeconds;
		// Not clamped: 1.2 s into a 1 s glide gives 1.2, which the stop check below catches in the
		// same frame.
		float tmpPercentage = tmpTimeDifference / mvDuration; //(0,1)
		
		
		mvTransform.position = Camera2D.CubicHermite2D(tmpPercentage,
		                                               mvStartPosition, 
		                                               mDestination, 
                                                       1.0f,//tangenteA 
		                                               1.0f); //tangenteB
		
		//tmpo of rotation
		if (mvStartRotation != mvTargetRotation)
		{
			// The sign of the target rotation picks the sign of the tangents passed to
			// Camera2D.CubicHermite.
			if (mvTargetRotation < 0) 
			{
				mvTmpRotation.z = Camera2D.CubicHermite (tmpPercentage,
				                                         mvStartRotation, 
				                                         mvTargetRotation, 
                                                         -1.0f,//tangenteA 
				                                         -1.0f); //tangenteB
			}
			else
			{
				mvTmpRotation.z = Camera2D.CubicHermite (tmpPercentage,
                                                         mvStartRotation, 
                                                         mvTargetRotation, 
                                                         1.0f,//tangenteA 
                                                         1.0f); //tangenteB
			}
			
			mvTransform.rotation = Quaternion.Euler(mvTmpRotation);
		
		}
		
		
		//The same for the zoom
		mvCamera.orthographicSize = Camera2D.CubicHermite (tmpPercentage,
                                                           mvStartZoom, 
                                                           mvTargetZoom, 
                                                           1.0f,//tangenteA 
                                                           1.0f); //tangenteB
		
		
		//calcula la dirección en cada momento
		Vector3 tmpDirection = (mDestination - mvTransform.position).normalized;
		// Stops once the camera has passed the destination (the remaining direction now points
		// against mStartDirection, so the dot product is below 0) or the time is up. It then snaps
		// position, rotation and zoom to their exact targets.
		if(Vector3.Dot(mStartDirection, tmpDirection) < 0 || tmpTimeDifference > mvDuration)
		{
			mvIsMoving = false;
			mSpecialCursor.SetVisible (true);
			mvTransform.position = mDestination;
			mvTransform.rotation = Quaternion.Euler(new Vector3(0,0,mvTargetRotation));
			mvCamera.orthographicSize = mvTargetZoom;
		}
	}

	#endregion

	#region Private Methods
	
	//Comienza el movimiento -> nombre de la posición
	protected void StartMoving(string position)
	{
		// First matching name wins; an unknown name does nothing.
		for(int i = 0; i < mCameraPositions.Length; ++i)
		{
			if(mCameraPositions[i].mName == position)
			{
				StartMoving(i);
				return;
			}	
		}
	}
	
	//comienza ele movimiento -> indice de la posicion
	protected void StartMoving(int index)
	{
		//don't move if there its not good to
		if(Helpers.Vector2Equal(mCameraPositions[index].mPosition, mvTransform.position, 2))
			return;
		
		//lose the thread
		StopAllCoroutines();
		
		// Reached only when Helpers.Vector2Equal (third argument 2) finds that the target differs
		// from the current position; otherwise even mCurrentPosition stays as it was.
		// StopAllCoroutines above also cancels any fade or load coroutine of this component.
		mvIsMoving = true;
		mSpecialCursor.SetVisible (false);
		mvStartPosition = mvTransform.position;
		// Keeps the camera's current z, so only x and y glide.
		mDestination = new Vector3(mCameraPositions[index].mPosition.x,
		                           mCameraPositions[index].mPosition.y,
		                           mvStartPosition.z);
		//la dirección en la que salgo
		mStartDirection = (mDestination - mvTransform.position).normalized;
		// Measured with DateTime.Now rather than Time.time, so the glide runs while the game is
		// paused.
		mvStartDate = DateTime.Now;
		mvDuration = mCameraPositions[index].mDuration;
		
		mCurrentPosition = index;
		
		mvTargetRotation = mCameraPositions[index].mRotation;
		mvStartRotation = mvTransform.rotation.eulerAngles.z;
		if(mvTargetRotation - mvTransform.rotation.eulerAngles.z != 0)
		{
			//Starting position
			mvStartRotation = mvTransform.rotation.eulerAngles.z;
			
			// Euler z comes back in [0, 360). Values above 180 are shifted so the blend takes the
			// shorter way; for example, 350 becomes -10 for a target of 0.
			if(mvStartRotation > 180)
				mvStartRotation -= 360;
		}
		
		//approach to target zoom
		mvTargetZoom = mCameraPositions[index].mZoom * (GetCorrectOrthoSize() / BaseSize);
		mvStartZoom = mvCamera.orthographicSize;
	}
	
	/// <summary>
	/// Returns BaseSize while the camera is within 1.5 of it; otherwise it returns BaseSize /
	/// aspect × 2.383838. For example, aspect 1.6 gives 240 × 2.383838 ≈ 572.1.
	/// </summary>
	public float GetCorrectOrthoSize()
	{
		if (Mathf.Abs (mvCamera.orthographicSize - BaseSize) < 1.5f)
		{
			return BaseSize;
		}
		else
		{
			return (BaseSize/mvCamera.aspect * 2.383838f);
		}
	}
	
	//IN case we need it to become active really fast, this existst
	public void SetPosition(int index)
	{
		// Jumps without a glide. The z comes from mvStartPosition, which is the z at the last
		// StartMoving, or 0 before any move.
		mCurrentPosition = index;
		mvTransform.position = new Vector3(mCameraPositions[index].mPosition.x,
		                                   mCameraPositions[index].mPosition.y,
		                                   mvStartPosition.z);
		
		//And the rotation
		mvTransform.rotation = Quaternion.Euler(0,0,mCameraPositions[index].mRotation);
		
		mvCamera.orthographicSize = mCameraPositions[index].mZoom * (GetCorrectOrthoSize() / BaseSize);
	}
	
	#endregion
	
	#region loading and initialization
	
	//metodo genérico de fade
	public void Fade(bool fadeIn, float time = 1)
	{
		
		FadeParameters tmpParams = new FadeParameters();
		tmpParams.mTime = time;
		// fadeIn drives the plane to alpha 0, revealing the scene; no callback is set.
		tmpParams.mValue = fadeIn ? 0.0f : 1.0f;
		
		StartCoroutine("TimedFade", tmpParams);
	}
	
	protected IEnumerator TimedFadeDelta(FadeParameters parameters)
	{
		//current values
		float tmpCurrentAlpha = mvFadeMaterial.color.a;
		float startAlpha = tmpCurrentAlpha;
		Color tmpColor = mvFadeMaterial.color;
		
		DateTime tmpStartDate = DateTime.Now;
		float tmpStartTime = Time.time;
		
		// A difference of 0.1 or less skips the ramp and jumps straight to the target.
		if(Mathf.Abs(parameters.mValue - tmpCurrentAlpha) > 0.1f)
		{
			// Linear ramp timed by Time.time: going from alpha 1 to 0 over 2 s is -0.5 per second,
			// giving alpha 0.75 after 0.5 s.
			float tmpSpeed = (parameters.mValue - tmpCurrentAlpha) / parameters.mTime;
			float tmpTimeDifference = 0;
			
			while(tmpTimeDifference < parameters.mTime)
			{
				tmpColor.a = startAlpha + tmpSpeed * tmpTimeDifference;
				mvFadeMaterial.color = tmpColor;
				yield return null;
				tmpTimeDifference = Time.time - tmpStartTime;
			}
		}
		
		//just to be sure
		tmpColor.a = parameters.mValue;
		mvFadeMaterial.color = tmpColor;
		
		if (parameters.mCallback != null)
			parameters.mCallback();
	}
	/// <summary>
	/// Same ramp as TimedFadeDelta but timed with DateTime.Now, so it progresses while
	/// Time.timeScale is 0.
	/// </summary>
	protected IEnumerator TimedFade(FadeParameters parameters)
	{
		//current values
		float tmpCurrentAlpha = mvFadeMaterial.color.a;
		Color tmpColor = mvFadeMaterial.color;
		
		DateTime tmpStartDate = DateTime.Now;
		
		if(Mathf.Abs(parameters.mValue - tmpCurrentAlpha) > 0.1f)
		{
			float tmpSpeed = (parameters.mValue - tmpCurrentAlpha) / parameters.mTime;
			float tmpTimeDifference = (float)DateTime.Now.Subtract(tmpStartDate).TotalSeconds;
			
			while(tmpTimeDifference < parameters.mTime)
			{
				tmpColor.a = tmpCurrentAlpha + tmpSpeed * tmpTimeDifference;
				mvFadeMaterial.color = tmpColor;
				yield return null;
				tmpTimeDifference = (float)DateTime.Now.Subtract(tmpStartDate).TotalSeconds;
			}
		}
		
		//just to be sure
		tmpColor.a = parameters.mValue;
		mvFadeMaterial.color = tmpColor;
		
		if (parameters.mCallback != null)
			parameters.mCallback();
	}
	
	//For the loading delay
	public void _LoadGame(string name)
	{
		// Disabled so the menu ignores input during the load; TimedLoad re-enables it only on
		// failure.
		enabled = false;
		StartCoroutine("TimedLoad", name);
	}
	protected IEnumerator TimedLoad(string name)
	{
		// Restored first so that the WaitForSeconds below, which counts scaled time, can elapse.
		Time.timeScale = 1.0f;
		
		// An empty name ends here with the menu still disabled.
		if(name.Length == 0)
			yield break;

		Screen.showCursor = false;
		
		//fade out
		FadeParameters fFp = new FadeParameters();
		fFp.mTime = 1f;
		fFp.mValue = 1.0f;
		StartCoroutine("TimedFade", fFp);
		//1 seg de load
		yield return new WaitForSeconds(1f);

		bool tmpLoaded;
		// Without a GameData, one is created on a new object, started and loaded with second
		// argument true. With one, the existing instance loads with false.
		if(GameData.sInstance == null)
		{
			//desde el continuar
			SaveGameManager.GetInstance();
			GameObject tmpDataObject = new GameObject("Game data");
			GameData tmpGameData = tmpDataObject.AddComponent<GameData>();
			tmpGameData.Startup();
			tmpLoaded = tmpGameData.LoadGame(name, true);
			//the main menu stays without a game
			if(!tmpLoaded)
				DestroyImmediate(tmpDataObject);
		}else
		{
			tmpLoaded = GameData.sInstance.LoadGame(name, false);
			//the level stays paused under the menu
			if(!tmpLoaded)
				Time.timeScale = 0;
		}
		
		if(!tmpLoaded)
		{
			//hubo un erro de carga, devuelvo el control
			Screen.showCursor = false;
	
			FadeParameters tmpFp = new FadeParameters();
			// mTime 0 skips TimedFade's loop, so the plane clears at once and the menu gets
			// control back.
			tmpFp.mTime = 0f;
			tmpFp.mValue = 0.0f;
			StartCoroutine("TimedFade", tmpFp);
			enabled = true;
			yield break;
		}
		
		//once it is loaded hide the menu, as after a new game
		mvWaitingForGameLoad = true;
		// Yields every frame until OnLevelWasLoaded clears the flag.
		while(mvWaitingForGameLoad)
		{
			yield return null;
		}
		SetStatus(false);
	}
	
	public void SetStatus(bool status)
	{
		// Component, camera and cursor are switched together, and the saved-game selection is
		// dropped either way.
		enabled = status;
		mvCamera.enabled = status;
		mSpecialCursor.SetVisible (status);
		
		//clear the selection
		SavedGameButton.ClearSelection();
		
		// Closing unpauses the game, frees the input lock, resets to position 0 and calls
		// MenuDaemon.MenuExit, which destroys the menu root.
		if(status == false)
		{
			if(GameManager.sInstance != null)
				GameManager.sInstance.Pause(false);
			
			//prevent continue
			
			InputManager.FreeLock();
			SetPosition(0);
			
			//clean outside menu
			MenuDaemon.MenuExit();
		}
		else
		{
			// Opening takes the input lock with level 1.
			InputManager.Lock(1);
		}
	}
	
	private IEnumerator ReEnableCheck()
	{
		bool tmpInputLocked = false;
		
		while(true)
		{
			tmpInputLocked = InputManager.IsLocked(int.MaxValue);
			
			if(InputManager.IsMenuButtonPressed() && !mpLock && !tmpInputLocked 
			   && !GameManager.sInstance.IsPaused() && IsValidLevel() )
			{
				if (mpIsScapeProcess)
				{
					mpIsScapeProcess = false;
					yield return new WaitForSeconds(0.5f);
					continue;
				}
				
				ShowMenuAt(0);
				yield break;
			}
			
			yield return null;
		}
	}

	public static void ShowMenuAt(int index = 0)
	{
		if (sInstance == null)
			return;
		
		sInstance._ShowMenuAt(index);
	}
	public void _ShowMenuAt (int index)
	{
		StartCoroutine("WaitToSetPosition", index);
	}

	private IEnumerator WaitToSetPosition(int index)
	{
		// SetPosition is repeated after StartMenuCoroutine has called CorrectAspectRatio, so the
		// zoom is recomputed from the corrected camera size.
		yield return StartCoroutine("StartMenuCoroutine", index);
		
		SetPosition(index);
	}

	private bool IsValidLevel()
	{
		return 	Application.loadedLevelName != "nota" && !Application.loadedLevelName.Contains ("cartelMetro") && 
				Application.loadedLevelName != "cajaDeTrastos" && Application.loadedLevelName != "entregaDinero" &&
				Application.loadedLevelName != "casaEmpenyosAngelDemonio";
	}

	private IEnumerator StartMenuCoroutine(int index)
	{
		StartContinueButton.SetTexture(mvScreenshot);
					
		StartContinueButton.SetText(true);
		
		// Requires GameManager.sInstance; the game is paused before the menu shows.
		GameManager.sInstance.Pause(true);
		
		// Restores the Awake size so that SetPosition's GetCorrectOrthoSize reads that size rather
		// than a previous zoom.
		mvCamera.orthographicSize = mvOrthoSize;
		
		SetPosition(index);
		
		//wait for the event
		yield return null;
		
		//Show the menu and change speed						
		SetStatus(true);
		CorrectAspectRatio();
	}

	private void CorrectAspectRatio()
	{
		//Correct the aspect ratio
		if( Mathf.Abs(( (float)Screen.width / (float)Screen.height) -  2.383838f) > 0.01)
		{
			// Reached only when the screen ratio differs from 2.383838 by more than 0.01. The size
			// becomes 682.6667 / ratio; for example, 1280×1024 (ratio 1.25) gives about 546.1.
			float tmpSize = 682.6667f;
			float tmpAspect = (float)Screen.width / (float)Screen.height;

			float tmpAlternativeSize = tmpSize/tmpAspect;
			
			mvCamera.orthographicSize = tmpAlternativeSize;
		}
	}

	public Texture2D GetLastScreen()
	{
		return mvScreenshot;
	}
	#endregion
	
	#region pause, unpause, etc
	
	public void _StartGame()
	{
		StartCoroutine("NewGame");
	}
	
	protected IEnumerator NewGame()
	{
		if(name.Length == 0)
			yield break;
		
		// Actions, game states, the GameData instance and sound are all reset before the fade-out
		// starts.
		ActionManager.Reset();
		GameData.StatesClean(true, true);
		GameData.RemoveInstance();
		SoundSystem.Stop(true);
		
		Screen.showCursor = false;
		
		//fade out
		FadeParameters fFp = new FadeParameters();
		fFp.mTime = 1f;
		fFp.mValue = 1.0f;
		StartCoroutine("TimedFade", fFp);
		
		//set the time scale in case we pause the game
		Time.timeScale = 1;
		//wait for the fade
		yield return new WaitForSeconds(1f);
		
		//set the new flag
		mvWaitingForGameLoad = true;
		
		//load the scene
		if(GameData.sInstance != null)
			GameData.StatesClean(true, true);
		
		// From the "MenuTest" scene, the next scene in build order loads; from anywhere else, the
		// "opening" scene loads.
		if (Application.loadedLevelName == "MenuTest")
			Application.LoadLevel(Application.loadedLevel + 1);
		else
			Application.LoadLevel("opening");
		SetPosition(0);
		//watch your back
		while(mvWaitingForGameLoad)
		{
			yield return null;
		}
		
		//once it is loaded do the job
		SetStatus(false);
	}
	
	public delegate void EndActionCallback();
	/// <summary>
	/// Passed by value to the fade coroutines; a null mCallback is skipped.
	/// </summary>
	public struct FadeParameters 
	{
		public float mTime;     //Time that the fade will last
		public float mValue;    //Final value
		public EndActionCallback mCallback; //What to call when finish
	}
	
	//AL LOAD
	private void OnLevelWasLoaded(int level)
	{
		// Any level load ends the TimedLoad or NewGame wait, whichever raised the flag.
		if(mvWaitingForGameLoad)
		{
			mvWaitingForGameLoad = false;
		}
	}
	#endregion
	
}
