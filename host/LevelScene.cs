// A playing level as the host builds it: the objects GameManager.Awake/Startup finds, and the prefabs that level scripts
// load by name. Room content (hotspots, NPCs, navmesh polygons, doors) is the Content of a run or a test.
using System;
using UnityEngine;

namespace Host
{
	public static partial class LevelScene
	{
		// The design screen (BaseCamera): 768 units high, 2.383838 times as wide, centred on the origin.
		const float kHalfHeight = 384f;
		const float kHalfWidth = 915f;
		static readonly Vector3 kSpawnPoint = new Vector3(-400f, -250f, 0f);

		// Scene content of a run or a test, called with the level's name once the level's objects are there and before
		// GameManager wakes, as a scene load would have them.
		public static Action<string> Content;

		// GameManager.mLevelNumber: the hover texts are text/<lang>/<number>, the story texts of a Monday text/<lang>/<monday>_<level>.
		static int LevelNumber(string level)
		{
			return level == "opening" ? 1 : 0;
		}

		// GameManager wakes last: the scene content finds its object with the SpawnPointData, LoadEventsHolder and AudioSetup.
		public static void Build(string level)
		{
			Camera hudCamera = BuildCameras();
			BuildRoom();
			BuildPlayer();
			BuildHud(hudCamera);
			GameObject root = Scenes.Add("GameManager", null);
			SpawnPointData spawn = root.AddComponent<SpawnPointData>();
			spawn.mSpawnPoints = new SpawnPointData.SpawnPointConfig[] { new SpawnPointData.SpawnPointConfig { mLevelFrom = "", mSpawnPoint = kSpawnPoint } };
			root.AddComponent<LoadEventsHolder>();
			AudioSetup audioSetup = root.AddComponent<AudioSetup>();
			if (Content != null)
				Content(level);

			root.SetActive(false);
			GameManager manager = root.AddComponent<GameManager>();
			manager.mAudioSetup = audioSetup;
			manager.mLevelNumber = LevelNumber(level);
			root.SetActive(true);
		}

		// The room's camera (MainCamera, Camera2D, bounded to one screen) and the HUD camera (SecondaryCamera, TextUI),
		// both looking from the origin at the raycast plane that clicks land on.
		static Camera BuildCameras()
		{
			GameObject main = Scenes.Add("Main Camera", null);
			main.transform.position = new Vector3(0f, 0f, -100f);
			main.tag = "MainCamera";
			main.AddComponent<Camera>().orthographicSize = kHalfHeight;
			main.AddComponent<AudioListener>();
			main.AddComponent<Camera2D>().mBounds = new Vector2(-kHalfWidth, kHalfWidth);

			GameObject plane = Scenes.Add("RaycastPlane", null);
			plane.layer = LayerMask.NameToLayer("RaycastPlane");
			plane.AddComponent<BoxCollider>().size = new Vector3(kHalfWidth * 4f, kHalfHeight * 4f, 1f);

			GameObject hud = Scenes.Root("HudCamera");
			hud.transform.position = new Vector3(0f, 0f, -100f);
			hud.tag = "HudCamera";
			Camera camera = hud.AddComponent<Camera>();
			camera.orthographicSize = kHalfHeight;
			SecondaryCamera secondary = hud.AddComponent<SecondaryCamera>();
			secondary.collection = new tk2dSpriteCollection();
			secondary.mvFadeMaterial = new Material((Shader)null);
			secondary.mFadeScreen = Scenes.Add("FadeScreen", hud.transform);
			hud.AddComponent<TextUI>().mTextPrefab = (GameObject)Resources.Load(kPhrasePrefab);
			hud.SetActive(true);
			return camera;
		}

		// A walkable navmesh of the screen, no depth scale, no forbidden areas, the close-up theater and the music player.
		static void BuildRoom()
		{
			NavMeshStructure navMesh = Scenes.Add<NavMeshStructure>("NavMesh", null);
			navMesh.AddPolygon(new Vector3[] {
				new Vector3(-kHalfWidth, -kHalfHeight, 0f), new Vector3(kHalfWidth, -kHalfHeight, 0f),
				new Vector3(kHalfWidth, kHalfHeight, 0f), new Vector3(-kHalfWidth, kHalfHeight, 0f) });
			navMesh.mPolygons[0].mLinkedPolygons = new NavMeshPolygonLink[0];
			Scenes.Add<ScaleSystem>("ScaleSystem", null);
			Scenes.Add<ForbiddenAreasManager>("ForbiddenAreasManager", null);

			GameObject theater = Scenes.Root("CinematicsTheater");
			theater.tag = "CinematicsTheater";
			theater.transform.position = new Vector3(0f, -5000f, -100f);
			theater.AddComponent<Camera>().enabled = false;
			theater.AddComponent<AudioListener>().enabled = false;
			theater.AddComponent<CinematicsTheater>();
			theater.SetActive(true);

			GameObject sound = Scenes.Root("SoundSystem");
			sound.tag = "SoundSystem";
			sound.AddComponent<AudioSource>().loop = true;
			sound.AddComponent<SoundSystem>();
			sound.SetActive(true);
		}

		// Randal: CharacterController2D with his sprite, his cinematic sprite, his voice and his footsteps, where a new game starts.
		static void BuildPlayer()
		{
			GameObject player = Scenes.Root("Randal");
			player.transform.position = kSpawnPoint;
			player.tag = "Player";
			player.AddComponent<AudioSource>();
			// his collider and rigidbody: the room's triggers sense him
			player.AddComponent<SphereCollider>();
			player.AddComponent<Rigidbody>();
			CharacterController2D controller = player.AddComponent<CharacterController2D>();
			controller.mAnimatedSprite = Scenes.Add<tk2dAnimatedSprite>("Sprite", player.transform);
			GameObject cinematic = Scenes.Add("Cinematic", player.transform);
			cinematic.AddComponent<tk2dAnimatedSprite>();
			controller.mCinematicControl = cinematic.AddComponent<CharacterCinematicControl>();
			controller.mCinematicControl.mRandalSpeak = Scenes.Add("RandalSpeak", player.transform).transform;
			controller.mCinematicControl.mRandalSpeakBack = Scenes.Add("RandalSpeakBack", player.transform).transform;
			player.AddComponent<FootstepListener>();
			player.AddComponent<PlayerReport>();
			player.SetActive(true);
		}

		// The screen shows the player walking, standing, talking: the host prints his clip and position when his clip changes
		// ("player: <clip> (x, y, z)").
		class PlayerReport : MonoBehaviour
		{
			string mvClip = string.Empty;

			void LateUpdate()
			{
				CharacterAnimationManager animation = GetComponent<CharacterController2D>().mAnimationMgr;
				tk2dSpriteAnimationClip clip = animation != null ? animation.mAnimatedSprite.CurrentClip : null;
				if (clip != null && clip.name != mvClip)
					Engine.Report("player: " + clip.name + " " + transform.position);
				mvClip = clip != null ? clip.name : string.Empty;
			}
		}

		const string kPhrasePrefab = "TextUIPhrase";

		// The prefabs that level scripts instantiate by name, and TextUI's phrase (a tk2dTextMesh). A new world starts
		// without scene content.
		public static void RegisterPrefabs()
		{
			Content = null;
			GameObject phrase = Scenes.Root(kPhrasePrefab);
			phrase.AddComponent<tk2dTextMesh>();
			Resources.Register(kPhrasePrefab, phrase);

			Resources.Register("CursorPrefab", Cursor<Cursor>("CursorPrefab"));
			Resources.Register("CasualCursorPrefab", Cursor<CasualCursor>("CasualCursorPrefab"));
			Resources.Register("DoorSoundPlayer", Sound("DoorSoundPlayer"));
			Resources.Register("AudioSourcePrefab", Sound("AudioSourcePrefab"));
			Resources.Register(InteractiveZone.kBaseAidGizmo, Gizmo(InteractiveZone.kBaseAidGizmo));
			Resources.Register(InteractiveZone.kDoorAidGizmo, Gizmo(InteractiveZone.kDoorAidGizmo));
			Resources.Register("Newspaper", Newspaper());
			Resources.Register("Periodico", NewspaperOnTheFloor());
			Resources.Register("CaptainRedNote", CaptainRedNote());
		}

		// The classic and the casual cursor: the pointer sprite and its hover label.
		static GameObject Cursor<T>(string name) where T : Cursor
		{
			GameObject root = Scenes.Root(name);
			root.tag = "Cursor";
			T cursor = root.AddComponent<T>();
			cursor.mSprite = Scenes.Add<tk2dAnimatedSprite>("Pointer", root.transform);
			cursor.mTextMesh = Scenes.Add<tk2dTextMesh>("Label", root.transform);
			return root;
		}

		static GameObject Sound(string name)
		{
			GameObject root = Scenes.Root(name);
			root.AddComponent<AudioSource>();
			return root;
		}

		// The hotspot aid's marker over a zone or a door.
		static GameObject Gizmo(string name)
		{
			GameObject root = Scenes.Root(name);
			root.AddComponent<tk2dSprite>();
			return root;
		}

		// The newspapers' close-up (NewspaperController): one page for each of the seven newspapers, seen by its own camera.
		static GameObject Newspaper()
		{
			GameObject root = Scenes.Root("Newspaper");
			NewspaperController controller = Scenes.Add<NewspaperController>("NewspaperController", root.transform);
			GameObject go = controller.gameObject;
			go.AddComponent<AudioSource>();
			controller.mCamera = go.AddComponent<Camera>();
			controller.mCamera.orthographicSize = kHalfHeight;
			controller.mCamera.enabled = false;
			controller.mHalfWidth = 0.4f;
			controller.mCenterOffset = new Vector3(0.5f, 0.5f, 0f);
			controller.mNews = new Transform[7];
			for (int i = 0; i < controller.mNews.Length; i++)
				controller.mNews[i] = Scenes.Add<tk2dSprite>("News" + i, go.transform).transform;
			controller.mNewspaperObjects = new int[controller.mNews.Length];
			controller.mLayer = 1 << LayerMask.NameToLayer("HUD");
			controller.mLeftArrow = Arrow("LeftArrow", go.transform, -600f);
			controller.mRightArrow = Arrow("RightArrow", go.transform, 600f);
			controller.mSubtitle = Scenes.Add<tk2dTextMesh>("Subtitle", go.transform);
			return root;
		}

		static tk2dSprite Arrow(string name, Transform parent, float x)
		{
			tk2dSprite arrow = Scenes.Add<tk2dSprite>(name, parent);
			arrow.transform.localPosition = new Vector3(x, 0f, 100f);
			arrow.gameObject.layer = LayerMask.NameToLayer("HUD");
			arrow.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			return arrow;
		}

		// A newspaper lying in the room (NewspaperSpawn): a hotspot that gives the newspaper of its Monday.
		static GameObject NewspaperOnTheFloor()
		{
			GameObject root = Scenes.Root("Periodico");
			root.layer = LayerMask.NameToLayer("IZone");
			root.AddComponent<tk2dSprite>();
			root.AddComponent<BoxCollider>().size = new Vector3(120f, 60f, 1f);
			root.AddComponent<NewspaperPickable>().mID = "Periodico";
			return root;
		}

		// Captain Red's leaflet in close-up (CaptainRedNoteController), asleep until ShowNote.
		static GameObject CaptainRedNote()
		{
			GameObject root = Scenes.Root("CaptainRedNote");
			CaptainRedNoteController controller = Scenes.Add<CaptainRedNoteController>("CaptainRedNoteController", root.transform);
			controller.gameObject.AddComponent<tk2dSprite>();
			controller.mCamera = controller.gameObject.AddComponent<Camera>();
			controller.mCamera.orthographicSize = kHalfHeight;
			controller.mCamera.enabled = false;
			controller.mHalfWidth = 0.4f;
			controller.mCenterOffset = new Vector3(0.5f, 0.5f, 0f);
			controller.enabled = false;
			return root;
		}
	}
}
