/*
 * Sets up one level's systems and then updates them each frame in a fixed order. Awake keeps the
 * manager disabled, registers the static instance, makes sure the global config, menu daemon and
 * game data exist, clears listed variables and applies the language. It then calls Startup, unless
 * the game data reports a load lock. Startup places the player and starts the inventory, camera,
 * audio, text UI, persisted level data, dialogs and action menu. It enables the manager either at
 * once or partway through the fade-in, so Update and LateUpdate run only after setup. Pause stops
 * time and pauses any audio that is playing.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour 
{
	public enum InputLogMode
	{
		READER,
		WRITER,
		NORMAL
	}
	
	public const float kAutoSaveGameTime = 600.0f;
	
	public float mCursorRelativeSize = 0.05f;
	public float mZYRelation = 1.0f;
	public Texture2D mCursorTexture;
	public Texture2D mCursorTextureHover;
	public Texture2D mCursorTextureDoor;
	public bool mInventoryActive = true;
	public bool mCameraCinematicOnStart = false;
	
	/// <summary>
	/// When true, load events run during Startup; otherwise they run when the level load ends.
	/// </summary>
	public bool mPreLevelLoadExecuteAction = false;
	
	public AudioSetup mAudioSetup;
	
	public bool mDisabledCursor = false;
	
	public SystemLanguage mSystemLanguage = SystemLanguage.Spanish;
	
	public int mLevelNumber;
	
	#region Door related stuff
	
	public Transform mCursorTextPrefab;
	
	#endregion
	
	#region events
	
	/// <summary>
	/// Game variables that are unset each time this level wakes.
	/// </summary>
	public string[] mResetVariables;
	/// <summary>
	/// Previous-level names after which the player starts facing front-right.
	/// </summary>
	public string[] mLevelsFlipData;
	
	public bool mNoAutoFadeIn = false;
	
	#endregion
	
	private InputManager mvInputManager;
	
	private bool mvNotMenuPaused = false;
	
	private bool mvOldCursorStatus = false;
	
	protected Character[] characters;
	protected CharacterController2D mpPlayer;
	protected Inventory pInventory;
	protected BaseCamera pCamera;
	protected GameData pGameData;
	protected IZonesManager pIZonesManager;
	protected TextUI pTextUI;
	protected ActionMenu pActionMenu;
	protected ActionManager pActionManager;
	
	protected bool pWasInitialized = false;
	
	protected bool pPaused = false;
	
	/// <summary>
	/// The sources paused by Pause, kept so they can be played again on unpause.
	/// </summary>
	protected System.Collections.Generic.List<AudioSource> pPausedAudioSources = new System.Collections.Generic.List<AudioSource>();
	
	protected float mLastSavegameTime = 0.0f;
	
	public static GameManager sInstance = null;
	
	public static void SetGMStatus(bool status)
	{
		if(sInstance == null)
		{
			return;
		}
		
		// The flag is inverted: passing true disables the manager, which stops its Update and
		// LateUpdate.
		sInstance.enabled = !status;
	}
	
	public static int GetCurrentLevelNumber()
	{
		if(sInstance == null)
		{
			sInstance = FindObjectOfType(typeof(GameManager)) as GameManager;
		}
		
		return sInstance.mLevelNumber;
	}
	
	// Use this for initialization
	void Awake () 
	{
		if(GetComponent<TimeScaleSlider>() == null)
		{
			gameObject.AddComponent<TimeScaleSlider>();
		}
		
		// Stays disabled so that Update and LateUpdate cannot use systems before Startup has set
		// them up.
		enabled = false;
		
		sInstance = this;
		GameConfiguration.GetInstance();
		
		if(MenuDaemon.GetInstance() == null)
		{
			GameObject.Instantiate(Resources.Load("MenuDaemon"));
		}
		
		if(GameData.sInstance == null)
		{
			SaveGameManager.GetInstance();
			
			GameObject lDataObject = new GameObject("Game data");
			
			pGameData = lDataObject.AddComponent<GameData>();
			
			pGameData.Startup();
		}
		else
		{
			pGameData = GameData.sInstance;
			
			// Check whether the game data is locked yet.
			if(pGameData.IsLoadGameLock())
			{
				// With the load lock set, Startup is skipped here and the manager stays disabled.
				return;
			}
		}
		
		if(mResetVariables != null && mResetVariables.Length > 0)
		{
			for(int i = 0; i < mResetVariables.Length; ++i)
			{
				if(GameData.IsSetVariable(mResetVariables[i]))
				{
					GameData.UnsetVariable(mResetVariables[i]);
				}
			}
		}
		
		if(GameConfiguration.GetString("textLanguage").Length > 0)
		{
			LanguageManager.ChangeLanguage(GameConfiguration.GetString("textLanguage"));
		}
		
		Startup();
	}
	
	/// <summary>
	/// Splits the scene name at '_' and checks the part after the first underscore. If it starts
	/// with a digit, a value of 3 counts, and so do the three listed scenes when the value is 2.
	/// Scenes without a numeric part count only if they are one of the two names listed. For
	/// example, "aseo_2" gives ["aseo","2"] and matches the list.
	/// </summary>
	public static bool IsLevel3()
	{
		string[] lPartitionedLevelName = Application.loadedLevelName.Split(new char[]{'_'});
		
		bool lWasLevel3 = false;
		
		if(lPartitionedLevelName.Length > 1 && char.IsNumber(lPartitionedLevelName[1], 0))
		{
			if(int.Parse(lPartitionedLevelName[1]) == 2)
			{
				string[] lLevels = 
				{
					"salonNoche_2",
					"dormitorioRandalNoche_2",
					"aseo_2"
				};
			
				for(int i = 0; i < lLevels.Length; ++i)
				{
					if(Application.loadedLevelName == lLevels[i])
					{
						return true;
					}
				}
			}
			
			return int.Parse(lPartitionedLevelName[1]) == 3;
		}
		else
		{
			string[] lLevels = 
			{
				"despertador",
				"nota"
			};
			
			for(int i = 0; i < lLevels.Length; ++i)
			{
				if(Application.loadedLevelName == lLevels[i])
				{
					lWasLevel3 = true;
					break;
				}
			}
		}
		
		return lWasLevel3;
	}
	
	private void LevelLoadEnded()
	{
		// A disabled cursor blocks action input for this level.
		if(mDisabledCursor)
		{
			InputManager.Lock(InputManager.LOCK_ACTION);
			Debug.Log("TODO: Possible errors here!");
		}
		
		// Load events run either here or in Startup, depending on mPreLevelLoadExecuteAction,
		// never both.
		if(!mPreLevelLoadExecuteAction)
		{
			ExecuteLoadEvents();
		}
	}
	
	private void ExecuteLoadEvents()
	{
		LoadEventsHolder lLoadEventsHolder = GetComponent<LoadEventsHolder>();
		
		if(lLoadEventsHolder == null)
		{
			return;
		}
		
		lLoadEventsHolder.OnLevelLoad();
	}
	
	public void Startup()
	{
		// A guard so a second call cannot rebuild the level's systems.
		if(pWasInitialized)
		{
			return;
		}
		
		pWasInitialized = true;
		
		mvInputManager = InputManager.GetInstance();
		
		SaveGameManager lSaveGameManager = SaveGameManager.GetInstance();
		
		NavMeshStructure.StaticStartup();
		
		mpPlayer = FindObjectOfType(typeof(CharacterController2D)) as CharacterController2D;
		
		SpawnPointData lSpawnPointData = FindObjectOfType(typeof(SpawnPointData)) as SpawnPointData;
		
		if(lSpawnPointData == null)
		{
			Debug.Log("Add a spawn point manager to the level");
			// Without spawn data, setup stops here and the manager is never enabled.
			return;
		}
		
		Vector3 lSpawnPoint = lSpawnPointData.GetSpawnPoint(pGameData.mLastLevel);
		
		if(mpPlayer != null)
		{
			// A zero spawn point leaves the player where the scene placed it.
			if(lSpawnPoint != Vector3.zero)
			{
				mpPlayer.transform.position = lSpawnPoint;
			}
			
			mpPlayer.Setup();
			
			if(GameData.GetInstance() != null)
			{//Just for asserting purposes
				for(int i = 0; i < mLevelsFlipData.Length; ++i)
				{
					if(GameData.GetInstance().mLastLevel == mLevelsFlipData[i])
					{
						mpPlayer.SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, true);
						break;
					}
				}
			}
		}
		
		pIZonesManager = new IZonesManager();
		
		pGameData.AddCursor();
		
		pInventory = FindObjectOfType(typeof(Inventory)) as Inventory;
		
		if(pInventory == null)
		{
			Debug.LogError("Inventory not found. Please set it up");
			// Without an inventory, setup stops before the camera and the rest are started, and
			// the manager stays disabled.
			return;
		}
		
		pInventory.Startup();
		
		pCamera = FindObjectOfType(typeof(Camera2D)) as Camera2D;
		
		pCamera.Startup(mpPlayer, mCameraCinematicOnStart);
		
		if(mCameraCinematicOnStart)
		{
			Camera2D.sInstance.SwitchToCinematic();
		}
		
		GameObject lTheater = GameObject.FindGameObjectWithTag("CinematicsTheater");
		
		if(lTheater != null)
		{
			CinematicsTheater lScript = lTheater.GetComponent<CinematicsTheater>();
			
			lScript.Startup(pCamera.camera);
		}
		
		mAudioSetup.Startup();
		
		SoundSystem lSoundSystem = FindObjectOfType(typeof(SoundSystem)) as SoundSystem;
		
		lSoundSystem.Startup();
		
		AmbientSoundSystem lAmbientSoundSystem = FindObjectOfType(typeof(AmbientSoundSystem)) as AmbientSoundSystem;
		
		if(lAmbientSoundSystem != null)
		{
			lAmbientSoundSystem.Startup();
		}
		
		pActionManager = ActionManager.GetActionManager();
		
		pTextUI = FindObjectOfType(typeof(TextUI)) as TextUI;
		
		pTextUI.Startup();
		
		Persistence lLevelPersistence = Persistence.GetInstance(Application.loadedLevelName, false);
		
		lLevelPersistence.ReadAll();
		
		lLevelPersistence.ReadInventoryEvents();
		
		DialogManager lManagerDialog = new DialogManager();
		
		lManagerDialog.Startup(lLevelPersistence.mDialogs);
		
		pActionMenu = FindObjectOfType(typeof(ActionMenu)) as ActionMenu;
		
		pActionMenu.StartUp();
		
		XMLTextReader.EraseReader();
		
		HoverTextReader.Startup(mLevelNumber);
		
		pGameData.StartUpdatingCursor();
		
		HintReader.GetHints();
		
		if(mPreLevelLoadExecuteAction)
		{
			ExecuteLoadEvents();
			
			if(mpPlayer != null)
			{
				mpPlayer.CustomUpdate();
			}
		}
		
		if(!SoundSystem.sInstance.audio.isPlaying)
		{
			lSoundSystem.Play();
		}
		
		// -1 means no fade, which leads to the immediate branch below.
		float lVFadeInTime = -1.0f;
		
		if(!mNoAutoFadeIn)
		{
			lVFadeInTime = GameData.sInstance.NewLevelFade();
		}
		
		if(mpPlayer != null)
		{
			CameraZoomTrigger[] lCameraZoomTriggers = (CameraZoomTrigger[])FindObjectsOfType(typeof(CameraZoomTrigger));
			
			for(int i = 0; i < lCameraZoomTriggers.Length; ++i)
			{
				lCameraZoomTriggers[i].CustomAwake();
			}
		}
		
		// With a fade, enabling is delayed by the coroutine; otherwise the inventory state is
		// applied, load handling runs and updates start now.
		if(lVFadeInTime > 0.0f)
		{
			StartCoroutine("WaitForFadeIn", lVFadeInTime);
		}
		else
		{
			pInventory.SetStatus(mInventoryActive);
			LevelLoadEnded();
			
			enabled = true;
		}
	}
	
	/// <summary>
	/// Enables updates after 25% of the fade and the inventory after a further 70%. For a 2-second
	/// fade that is 0.5 s and 1.9 s. WaitForSeconds uses scaled time, so a pause during the fade
	/// delays both steps.
	/// </summary>
	private IEnumerator WaitForFadeIn(float secondsForFadeIn)
	{
		yield return new WaitForSeconds(secondsForFadeIn * 0.25f);
		enabled = true;
		LevelLoadEnded();
		
		yield return new WaitForSeconds(secondsForFadeIn * 0.7f);
		
		pInventory.SetStatus(mInventoryActive);
	}
	
	public bool IsPaused()
	{
		return pPaused;
	}
	
	public void Pause(bool pause)
	{
		pPaused = pause;
		
		// Time.timeScale 0 stops time-based movement. Only sources that are enabled and playing
		// are recorded, so unpausing restarts just those.
		if(pPaused)
		{
			Time.timeScale = 0.0f;
		
			Object[] lSources = FindObjectsOfType(typeof(AudioSource));
			
			pPausedAudioSources.Clear();
			AudioSource lSource;
			
			foreach(Object lAudioSource in lSources)
			{
				lSource = (AudioSource)lAudioSource;
				if(lSource != null && lSource.enabled && lSource.isPlaying)
				{
					pPausedAudioSources.Add(lSource);
					lSource.Pause();
				}
			}
			
			// mvNotMenuPaused is true only around the pause-key toggle in Update. For those pauses
			// the screen is dimmed, pause text is shown and the cursor lock is released and later
			// restored.
			if(mvNotMenuPaused)
			{
				SecondaryCamera.sInstance.SetFadeValue(0.65f);
				
				// Saves the cursor state so unpausing locks the cursor again only if it was locked
				// before.
				mvOldCursorStatus = Cursor.GetCursor().Status;
				
				if(mvOldCursorStatus)
				{
					Cursor.SetInstanceLockedStatus(false, true);
				}
			
				SetPauseTextRendererStatus(pPaused);
			}
		}
		else
		{
			for(int i = pPausedAudioSources.Count - 1; i >= 0; --i)
			{
				pPausedAudioSources[i].Play();
			}
			
			pPausedAudioSources.Clear();
			
			Time.timeScale = 1.0f;
			
			if(mvNotMenuPaused)
			{
				SetPauseTextRendererStatus(pPaused);
				
				if(SecondaryCamera.sInstance != null)
				{
					SecondaryCamera.sInstance.SetFadeValue(0.0f);
				}
				
				if(mvOldCursorStatus)
				{
					Cursor.SetInstanceLockedStatus(true, false);
				}
			}
		}
	}
	
	void SetPauseTextRendererStatus(bool status)
	{
		// Looks up both text objects by name each time, toggles their renderers and sets their
		// localized phrases.
		GameObject lPauseGameobject = GameObject.Find("PausedText");
		GameObject lPauseGameobjectSubtitle = GameObject.Find("PausedTextSubtitle");
	
		MeshRenderer lTextRenderer = (MeshRenderer)lPauseGameobject.GetComponent(typeof(MeshRenderer));
		MeshRenderer lTextRendererSubtitle = (MeshRenderer)lPauseGameobjectSubtitle.GetComponent(typeof(MeshRenderer));
		
		lTextRenderer.enabled = status;
		lTextRendererSubtitle.enabled = status;
		
		tk2dTextMesh lTextMesh = lPauseGameobject.GetComponent<tk2dTextMesh>();
		lTextMesh.text = MenuInternationalization.GetPhrase(1038);
		lTextMesh.Commit();
		
		tk2dTextMesh lTextMeshSubtitle = lPauseGameobjectSubtitle.GetComponent<tk2dTextMesh>();
		lTextMeshSubtitle.text = MenuInternationalization.GetPhrase(1039);
		lTextMeshSubtitle.Commit();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.L))
		{
			Debug.Log("Monday:" + GameData.GetMondayNumber());
		}
		
		if(Input.GetKeyDown(KeyCode.H))
		{
			Debug.Log("Monday:" + GameConfiguration.GetString("textLanguage"));
		}
		
		if(Input.GetKeyDown(KeyCode.Home))
		{
		}
		
		if(InputManager.IsPauseButtonDown() && !VideoPlayer.IsPlaying())
		{
			mvNotMenuPaused = true;
			Pause(!pPaused);
			mvNotMenuPaused = false;
		}
		
		// While paused only the cursor is updated, and input is not read.
		if(pPaused){
			Cursor.GetCursor().CustomUpdate();
			return;
		}
		// Input is read first so that every system after it sees this frame's state.
		InputManager.UpdateInput();
		Cursor.GetCursor().CustomUpdate();
		pActionManager.Update();
		
		pTextUI.CustomUpdate();
		
		pActionMenu.CustomUpdate();
		
		pInventory.CustomUpdate();
		
		pIZonesManager.Update();
		
		if(mpPlayer != null)
		{
			mpPlayer.CustomUpdate();
		}
	}
	
	public void DummyCallback(int a)
	{
		Debug.Log("Option " + a + " was choosen");
		InputManager.FreeLock();
	}
	
	void LateUpdate () 
	{
		// Runs after all Update work, so the camera follows positions as they end up for the
		// frame.
		pCamera.UpdateCamera();
	}
	
	/// <summary>
	/// Replaces the camera that LateUpdate drives; it does nothing when no manager exists.
	/// </summary>
	public static void SetCamera(BaseCamera newCamera)
	{
		if(sInstance == null)
		{
			return;
		}
		
		sInstance.pCamera = newCamera;
	}
	
	/// <summary>
	/// Marks the manager's position in the editor with a sphere of radius 2.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(transform.position, 2.00f);
	}
}
