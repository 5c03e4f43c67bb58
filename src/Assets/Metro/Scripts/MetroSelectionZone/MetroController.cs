/*
 * Runs the metro map scene. Awake starts the music, input, camera and text UI, starts every
 * MetroDestination in the scene and places the "you are here" marker, then fades in before
 * enabling per-frame updates. Each Update pumps input, cursor, text UI and actions. Unless clicks
 * are locked, it then either leaves the map on a left click outside the mVertices polygon or lets
 * each destination test the mouse against its stickers. A parallel coroutine turns the cursor into
 * a door arrow whenever the mouse is outside the polygon. LoadLevel either plays the wagon
 * animation and loads from its callback or loads at once, and every way out restores the
 * casual-cursor state saved at startup.
 */
using System.Collections;
using UnityEngine;

public class MetroController : MonoBehaviour
{
	public Texture2D mCursorTexture;
	public Texture2D mCursorTextureHover;
	public Texture2D mCursorTextureDoorUp;
	public Texture2D mCursorTextureDoorDown;
	public Texture2D mCursorTextureDoorLeft;
	public Texture2D mCursorTextureDoorRight;
	public float mFadeInTime = 0.3f;
	public Vector3[] mVertices;
	public float mCursorRelativeSize = 0.1f;
	public Vector2 mCursorSides = Vector2.one;
	public Transform mCursorTextPrefab;
	public YouAreHerePosition[] mYouAreHerePos;
	public Transform mYouAreHereTransform;
	public AudioClip mMetroMusic;

	/// <summary>
	/// Set in Awake; the static SetMouseLock does nothing before that.
	/// </summary>
	public static MetroController sInstance = null;

	private WagonVideo mvWagonAnimation;

	private MetroDestination[] mvDestinations;
	private InputManager mvInputManager;
	private TextUI mvTextUI;
	private bool mWasCasualCursor;
	private string mvPendingLevelChange = string.Empty;
	/// <summary>
	/// While true, Update still refreshes input, cursor and text but ignores clicks and hover;
	/// MetroDestination sets it around block phrases, and LoadLevel sets it during the wagon
	/// animation.
	/// </summary>
	private bool mvClickLocked;

	public static void SetMouseLock( bool status )
	{
		if ( sInstance == null )
		{
			return ;
		}

		sInstance.SetClickLock( status );
	}

	public void SetClickLock( bool status )
	{
		mvClickLocked = status;
	}

	// Use this for initialization
	void Awake () 
	{
		if ( GameData.GetInstance() != null )
		{
			// Music switches only when arriving from a level whose name lacks "metro", so moving
			// between metro scenes keeps it playing.
			if ( !GameData.GetInstance().mLastLevel.Contains( "metro" ) &&
				SoundSystem.sInstance != null )
			{
				SoundSystem.Stop( true );
				SoundSystem.sInstance.PlayMusic( mMetroMusic, 0.5f );
			}
		}

		mvWagonAnimation = GetComponent<WagonVideo>();
		sInstance = this;
		Inventory.sInstance = null;
		SaveGameManager.GetInstance();

		// Debug instances replace the regular input manager with a player when reading, or with a
		// logger otherwise.
		if ( InputManager.IsDebugInstance() )
		{
			if ( InputManager.IsDebugReaderInstance() )
			{
				mvInputManager = new InputMgrPlayer( null );
			}
			else
			{
				mvInputManager = new InputMgrLogger( true );
			}
		}
		else
		{
			mvInputManager = InputManager.GetInstance();
		}

		Camera2D cam = FindObjectOfType( typeof(Camera2D) ) as Camera2D;
		cam.Startup(null, true);

		mvTextUI = SecondaryCamera.sInstance.GetComponent<TextUI>();
		mvTextUI.Startup();

		// Each destination is started before the first Update, which relies on the stickers each
		// one collects in Startup.
		mvDestinations = FindObjectsOfType( typeof(MetroDestination) ) as MetroDestination[];

		for ( int index = 0 ; index < mvDestinations.Length ; index++ )
		{
			mvDestinations[ index ].Startup();
		}

		HoverTextReader.Startup( 1004 );

		UpdateYouAreHere();

		StartCoroutine( "StartupCoroutine" );
	}

	protected void UpdateYouAreHere()
	{
		for ( int index = 0 ; index < mYouAreHerePos.Length ; index++ )
		{
			// The first entry whose mLevel appears, case-insensitively, in the last level name
			// wins; only x and y move, z is kept, and with no match the marker stays put.
			if ( GameData.GetInstance().mLastLevel.ToLower().Contains( mYouAreHerePos[ index ].mLevel.ToLower() ) )
			{
				Vector3 pos = mYouAreHereTransform.position;
				pos.x = mYouAreHerePos[ index ].mPosition.x;
				pos.y = mYouAreHerePos[ index ].mPosition.y;
				mYouAreHereTransform.position = pos;
				return ;
			}
		}
	}

	IEnumerator StartupCoroutine()
	{
		// Disabling the component keeps Update from running during the fade.
		enabled = false;

		SecondaryCamera.sInstance.FadeIn( mFadeInTime , null );

		yield return new WaitForSeconds( mFadeInTime );

		// The casual cursor is turned off while StartCursors runs and then reactivated;
		// mWasCasualCursor lets the exit paths also restore the ActionMenu status.
		if ( Cursor.IsCasualCursorActive() == true )
		{
			mWasCasualCursor = true;
			Cursor.SetCasualCursorActive( false );
			ActionMenu.SetCasualCursorStatus( false );
		}

		Cursor.StartCursors();

		if ( mWasCasualCursor == true )
		{
			Cursor.SetCasualCursorActive( true );
		}

		enabled = true;

		StartCoroutine( "MouseCoroutine" );
	}

	IEnumerator MouseCoroutine()
	{
		while ( true )
		{
			Vector3 worldPosition = InputManager.GetRealWorldMousePosition( Camera.main , Vector3.zero );
		
			// Outside the polygon the arrow is chosen by position: right of mCursorSides.y points
			// 180 degrees and left of mCursorSides.x points 0; otherwise below y = 0 points 90 and
			// above points -90. Inside the polygon the cursor is left alone.
			if ( PolygonHelper.PointInsidePolygon( worldPosition , mVertices ) == false )
			{
				if ( worldPosition.x > mCursorSides.y )
				{
					Cursor.SetDoorTexture( 180.0f );
				}
				else
					if ( worldPosition.x < mCursorSides.x )
					{
						Cursor.SetDoorTexture( 0.0f );
					}
					else
						if ( worldPosition.y < 0.0f )
						{
							Cursor.SetDoorTexture( 90.0f );
						}
						else
						{
							Cursor.SetDoorTexture( -90.0f );
						}
			}

			yield return null;
		}
	}

	private bool mvMouseWasOverSticker;
	// Update is called once per frame
	void Update () 
	{
		InputManager.UpdateInput();
		Cursor.GetCursor().CustomUpdate();
		mvTextUI.CustomUpdate();
		// Cleared each frame before the destinations run, so hover text stays only while a
		// destination sets it again this frame.
		Cursor.SetText( string.Empty );

		if ( ActionManager.GetActionManager() != null )
		{
			ActionManager.GetActionManager().Update();
		}

		if ( mvClickLocked == true )
		{
			return ;
		}

		Vector3 worldPosition = InputManager.GetRealWorldMousePosition( Camera.main , Vector3.zero );
		// A click anywhere outside the map polygon leaves the map before any destination can
		// handle it.
		if ( InputManager.IsLeftButtonPressed( 1 ) == true &&
            PolygonHelper.PointInsidePolygon( worldPosition , mVertices ) == false )
		{
			Exit();
			return ;
		}

		bool mouseOver = false;

		for ( int index = 0 ; index < mvDestinations.Length ; index++ )
		{
			// |= rather than || so every destination runs its update even after one has reported a
			// hover.
			mouseOver |= mvDestinations[ index ].CustomUpdate( worldPosition );
		}

		// The hover sound plays only on the frame the mouse first moves over any sticker.
		if ( mouseOver == true &&
			mvMouseWasOverSticker == false )
		{
			SoundReference.Play( "EncimaMapa" );
		}

		mvMouseWasOverSticker = mouseOver;
	}

	public void LoadLevel( string name , bool playAnimation )
	{
		// The animation path needs a WagonVideo on this object; without one the level loads
		// immediately.
		if ( playAnimation == true &&
            mvWagonAnimation )
		{
			if ( mWasCasualCursor == true )
			{
				Cursor.SetCasualCursorActive( true );
				ActionMenu.SetCasualCursorStatus( true );
			}

			// Locks clicks and stops the door-cursor coroutine so nothing else can trigger a load
			// while the animation plays.
			mvClickLocked = true;
			mvPendingLevelChange = name;
			SoundSystem.Stop( true );
			mvWagonAnimation.RunWagonAnimation( LoadLevelCallback );
			StopAllCoroutines();
		}
		else
		{
			SoundSystem.Stop( true );

			if ( mWasCasualCursor == true )
			{
				Cursor.SetCasualCursorActive( true );
				ActionMenu.SetCasualCursorStatus( true );
			}
			GameData.GetInstance().LoadLevel( name , false );
		}
	}

	public void LoadLevelCallback()
	{
		GameData.GetInstance().LoadLevel( mvPendingLevelChange , false );
	}

	private void Exit()
	{
		if ( mWasCasualCursor == true )
		{
			Cursor.SetCasualCursorActive( true );
			ActionMenu.SetCasualCursorStatus( true );
		}
		// The last portal is saved under "last_metro_entrance" and then unset before returning to
		// the previous level.
		if ( !string.IsNullOrEmpty( Portal.GetLastPortal() ) )
		{
			SaveGameManager.SetString( "last_metro_entrance" , Portal.GetLastPortal() );
			Portal.UnSetLastPortal();
		}
		GameData.GetInstance().LoadLevel( GameData.GetInstance().mLastLevel , false );
	}

#region GIZMOS

	private void OnDrawGizmosSelected()
	{
		if ( mVertices == null ||
			 mVertices.Length == 0 )
		{
			return ;
		}

		for ( int index = 0; index < mVertices.Length - 1 ; index++ )
		{
			Debug.DrawLine( mVertices[ index ] , mVertices[ index + 1 ] );
		}

		Debug.DrawLine( mVertices[ mVertices.Length -1 ] , mVertices[ 0 ] );

		// Vertical lines mark the left and right cursor-side thresholds used by MouseCoroutine.
		Debug.DrawLine( new Vector3( mCursorSides.x , - 10000f , 0 ) , new Vector3( mCursorSides.x , 10000f , 0 ) );
		Debug.DrawLine( new Vector3( mCursorSides.y , - 10000f , 0 ) , new Vector3( mCursorSides.y , 10000f , 0 ) );

		for ( int index = 0; index < mYouAreHerePos.Length; index++ )
		{
			Gizmos.color = mYouAreHerePos[ index ].c;
			Gizmos.DrawWireSphere( mYouAreHerePos[ index ].mPosition , 25.0f );
		}
	}

	/// <summary>
	/// Inspector entry pairing a level-name fragment with a marker position; c only colours its
	/// gizmo.
	/// </summary>
	[System.Serializable]
	public class YouAreHerePosition
	{
		public string mLevel;
		public Vector2 mPosition;
		public Color c;
	}
#endregion
}
