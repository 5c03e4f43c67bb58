// The main menu as the host builds it: the "Menu" prefab (MenuController, its buttons and confirmation window) that the
// "MenuTest" scene holds and MenuDaemon instantiates in a level, and the other objects the menu scripts load by name.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class MenuScene
	{
		// Where the camera looks at the saved games page.
		const float kGamesY = -1000f;

		public static void Build()
		{
			Object.Instantiate(Resources.Load("Menu"));
		}

		public static void RegisterPrefabs()
		{
			Resources.Register("Menu", Menu());
			GameObject daemon = Scenes.Root("MenuDaemon");
			daemon.AddComponent<MenuDaemon>();
			Resources.Register("MenuDaemon", daemon);
			Resources.Register("CreditsCameraNoRiders", Credits());
		}

		// The menu's camera carries MenuController, its pointer and the confirmation window. Its buttons sit at fixed screen
		// positions (pixels from the bottom left). Main page: start or continue (640, 560), new game (640, 480), saved
		// games (640, 400), credits (640, 320), quit (640, 240). Saved games page: the eight slots (280, 520) to
		// (1000, 520) and (280, 380) to (1000, 380), previous and next page (160, 450) and (1120, 450), save, load and
		// erase (440, 260), (640, 260), (840, 260), back (640, 100). Confirmation window: Yes (540, 160), No (740, 160).
		static GameObject Menu()
		{
			GameObject root = Scenes.Root("Menu");
			root.AddComponent<MenuRoot>();

			GameObject cameraObject = Scenes.Add("MenuCamera", root.transform);
			cameraObject.tag = "MenuCamera";
			Camera camera = Scenes.MenuCamera(cameraObject);
			cameraObject.AddComponent<AudioSource>();
			MenuStripes stripes = cameraObject.AddComponent<MenuStripes>();
			stripes.mMenuCamera = camera;
			MenuController controller = cameraObject.AddComponent<MenuController>();
			controller.mCameraPositions = new MenuController.CameraPosition[] { Position("Main", 0f), Position("Games", kGamesY), Position("Confirmation", 0f) };
			controller.mMenuStripes = stripes;
			controller.mFadePlane = Scenes.Add<MeshRenderer>("FadePlane", cameraObject.transform);
			controller.mSpecialCursor = Scenes.Pointer(cameraObject.transform, camera);
			controller.mHoverSound = new AudioClip { name = "menu hover" };
			controller.mClickSound = new AudioClip { name = "menu click" };
			ConfirmationWindow window = Scenes.Confirmation(cameraObject.transform, camera, "Confirmation", true);
			controller.mConfirmationWindow = window;

			// The start button shows the game's logo in the main menu, and "Continue" over the game's screenshot in a level.
			MenuLabel startLabel = Scenes.Label("Start label", root.transform, -1);
			StartContinueButton start = Scenes.Button<StartContinueButton>("StartContinue", root.transform, camera, 640f, 560f, 10f, -1);
			start.mLabel = startLabel;
			start.mStartLogo = new Texture2D(1, 1) { name = "logo" };
			NewGameButton newGame = Scenes.Button<NewGameButton>("NewGame", root.transform, camera, 640f, 480f, 10f, 1001);
			newGame.mWindow = window;
			MoveButton games = Scenes.Button<MoveButton>("SavedGames", root.transform, camera, 640f, 400f, 10f, 1012);
			games.mPosition = "Games";
			CreditsButton credits = Scenes.Button<CreditsButton>("Credits", root.transform, camera, 640f, 320f, 10f, 1003);
			ExitButton exit = Scenes.Button<ExitButton>("Exit", root.transform, camera, 640f, 240f, 10f, 1004);
			exit.mWindow = window;
			foreach (MenuButton b in new MenuButton[] { start, newGame, games, credits, exit })
				b.mAffectedPosition = "Main";
			GameObject version = Scenes.Add("Version", root.transform);
			version.AddComponent<tk2dTextMesh>();
			version.AddComponent<VersionLabel>();

			GameObject page = Scenes.Add("Games", root.transform);
			List<MenuButton> pageButtons = new List<MenuButton>();
			for (int i = 0; i < SavedGameButton.kNUM_BUTTONS; i++)
			{
				SavedGameButton slot = Scenes.Button<SavedGameButton>("Slot" + i, page.transform, camera, 280f + 240f * (i % 4), i < 4 ? 520f : 380f, 10f, -1);
				slot.mOrderPosition = i;
				slot.mText = Scenes.Add<tk2dTextMesh>("Text", slot.transform);
				slot.mFrame = Scenes.Add<MeshRenderer>("Frame", slot.transform).transform;
				pageButtons.Add(slot);
			}
			pageButtons.Add(Scenes.Button<SavedGamePageButton>("PreviousPage", page.transform, camera, 160f, 450f, 10f, 1017));
			SavedGamePageButton next = Scenes.Button<SavedGamePageButton>("NextPage", page.transform, camera, 1120f, 450f, 10f, 1018);
			next.mMoveUp = true;
			pageButtons.Add(next);
			SaveGameOptionButton.Mode[] modes = { SaveGameOptionButton.Mode.Save, SaveGameOptionButton.Mode.Load, SaveGameOptionButton.Mode.Erase };
			for (int i = 0; i < modes.Length; i++)
			{
				SaveGameOptionButton option = Scenes.Button<SaveGameOptionButton>(modes[i].ToString(), page.transform, camera, 440f + 200f * i, 260f, 10f, 1014 + i);
				option.mMode = modes[i];
				option.mConfirmationDialog = window;
				pageButtons.Add(option);
			}
			MoveButton back = Scenes.Button<MoveButton>("Back", page.transform, camera, 640f, 100f, 10f, 1013);
			back.mPosition = "Main";
			pageButtons.Add(back);
			foreach (MenuButton b in pageButtons)
				b.mAffectedPosition = "Games";
			page.transform.position = new Vector3(0f, kGamesY, 0f);

			return root;
		}

		static MenuController.CameraPosition Position(string name, float y)
		{
			MenuController.CameraPosition position = new MenuController.CameraPosition();
			position.mName = name;
			position.mPosition = new Vector2(0f, y);
			return position;
		}

		// The credits roll below their own camera until Esc or a click.
		static GameObject Credits()
		{
			GameObject root = Scenes.Root("CreditsCameraNoRiders");
			CreditsCameraNoRiders credits = root.AddComponent<CreditsCameraNoRiders>();
			credits.mCreditsCamera = root.AddComponent<Camera>();
			credits.mCreditsCamera.enabled = false;
			root.AddComponent<AudioSource>();
			credits.mTextTransform = Scenes.Add<tk2dTextMesh>("Text", root.transform).transform;
			credits.mTextTransform.localPosition = new Vector3(0f, -300f, 10f);
			credits.mAudioTrack1 = new AudioClip { name = "credits intro" };
			credits.mAudioTrack2 = new AudioClip { name = "credits loop" };
			return root;
		}
	}
}
