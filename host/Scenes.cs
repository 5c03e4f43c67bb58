// The host's scenes: the build order and, for each scene it loads, the objects the game's scripts look up there.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		// The build order that LoadLevel(loadedLevel + 1) chains: start-up resolution, intro and logo, code wheel,
		// cursor choice (first run), main menu, then the playing levels ("opening": the one a new game loads).
		public static readonly string[] kBuildOrder = { "Startup", "Intro", "Ruleta", "CursorMenu", "MenuTest", "opening" };

		// Points the engine stand-in at the game's data and at this program's scene builder.
		public static void Setup(string resourcesPath, string dataPath)
		{
			Engine.Reset();
			Engine.ResourcesPath = resourcesPath;
			Engine.DataPath = dataPath;
			// CommonIO keeps config and saves under the user's local application data: here, the data folder.
			System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataPath);
			Engine.Scenes = new List<string>(kBuildOrder);
			Engine.SceneBuilder = Build;
			MenuScene.RegisterPrefabs();
			LevelScene.RegisterPrefabs();
		}

		// What the scenes before that one leave running for the whole program, held by a start there: the Steam client's
		// manager (the first scene's), the first-run settings and the music player as IntroScript wakes them (not its videos),
		// and in a playing level the main menu's controller, gone as a new game leaves it (SaveGameWriter asks it for the
		// last screen), never shown.
		public static void Before(string scene)
		{
			int index = Engine.Scenes.IndexOf(scene);
			if (index < 0)
				index = Engine.Scenes.Count;
			new GameObject("SteamManager").AddComponent<SteamManager>();
			if (index > Engine.Scenes.IndexOf("Intro"))
				Object.DestroyImmediate(new GameObject("IntroScript").AddComponent<IntroScript>().gameObject);
			if (index > Engine.Scenes.IndexOf("MenuTest"))
			{
				System.Action<string> output = Engine.Output;
				Engine.Output = line => { };
				Object.DestroyImmediate(Object.Instantiate(Resources.Load("Menu")));
				Engine.Output = output;
			}
		}

		public static void Build(string scene)
		{
			switch (scene)
			{
				case "Startup": BootScenes.BuildStartup(); break;
				case "Intro": BootScenes.BuildIntro(); break;
				case "Ruleta": BootScenes.BuildRuleta(); break;
				case "CursorMenu": BootScenes.BuildCursorMenu(); break;
				case "MenuTest": MenuScene.Build(); break;
				default: LevelScene.Build(scene); break;
			}
		}

		// A scene or prefab is built under an inactive root, then activated: Awake runs once the fields are set.
		public static GameObject Root(string name)
		{
			GameObject root = new GameObject(name);
			root.SetActive(false);
			return root;
		}

		public static GameObject Add(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			return go;
		}

		public static T Add<T>(string name, Transform parent) where T : Component
		{
			return Add(name, parent).AddComponent<T>();
		}

		// A camera at the origin whose view is 768 units high, as the menus and the code wheel set it on a 16:9 screen.
		public static Camera MenuCamera(GameObject go)
		{
			Camera camera = go.AddComponent<Camera>();
			camera.orthographicSize = 384f;
			return camera;
		}

		// A clickable button at a screen position (pixels from the bottom left) of that camera, on the "MenuButton" layer,
		// with its label (a MenuLabel, before the button so that its Startup comes first) when textId is not -1.
		public static T Button<T>(string name, Transform parent, Camera camera, float x, float y, float z, int textId) where T : MenuButton
		{
			GameObject label = textId == -1 ? null : Label(name + " label", parent, textId).gameObject;
			T button = Add<T>(name, parent);
			button.gameObject.layer = LayerMask.NameToLayer("MenuButton");
			Vector3 position = camera.ScreenToWorldPoint(new Vector3(x, y, 0f));
			button.transform.position = new Vector3(position.x, position.y, z);
			BoxCollider box = button.gameObject.AddComponent<BoxCollider>();
			box.size = new Vector3(200f, 50f, 1f);
			button.gameObject.AddComponent<MeshRenderer>();
			if (label != null)
			{
				label.transform.parent = button.transform;
				label.transform.localPosition = Vector3.zero;
			}
			return button;
		}

		public static MenuLabel Label(string name, Transform parent, int textId)
		{
			MenuLabel label = Add<MenuLabel>(name, parent);
			label.gameObject.AddComponent<tk2dTextMesh>();
			label.mTextID = textId;
			return label;
		}

		// A confirmation window whose "Confirm" and "Cancel" buttons (Yes, No) sit side by side low on the screen, in front.
		public static ConfirmationWindow Confirmation(Transform parent, Camera camera, string position, bool isMenu)
		{
			ConfirmationWindow window = Add<ConfirmationWindow>("ConfirmationWindow", parent);
			window.mText = Add<tk2dTextMesh>("Text", window.transform);
			window.mPositionName = position;
			window.mIsMenu = isMenu;
			RegularButton yes = Button<RegularButton>("Yes", window.transform, camera, 540f, 160f, 5f, 1005);
			RegularButton no = Button<RegularButton>("No", window.transform, camera, 740f, 160f, 5f, 1006);
			yes.mMessageData = "Confirm";
			no.mMessageData = "Cancel";
			foreach (RegularButton b in new RegularButton[] { yes, no })
			{
				b.mAffectedPosition = position;
				b.mTargetTransform = window.transform;
				b.mMessageString = "Select";
			}
			window.buttons = new Transform[] { yes.transform, no.transform };
			return window;
		}

		// The menus' own pointer: a sprite that follows the mouse in front of the camera.
		public static SpecialCursor Pointer(Transform cameraTransform, Camera camera)
		{
			SpecialCursor cursor = Add<SpecialCursor>("SpecialCursor", cameraTransform);
			cursor.gameObject.AddComponent<tk2dSprite>();
			cursor.mCamera = camera;
			return cursor;
		}
	}
}
