// The main menu as the host builds it: the "Menu" prefab (MenuController, its pages and confirmation window) that the
// "MenuTest" scene holds and MenuDaemon instantiates in a level, and the other objects the menu scripts load by name.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class MenuScene
	{
		// Where the camera looks at the saved games and the options pages.
		const float kGamesY = -1000f;
		const float kOptionsY = 1000f;
		// Where the resolution list waits while it is hidden.
		const float kAwayX = 4000f;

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
		// positions (pixels from the bottom left) of their page; the Controls page and the confirmation window show over the
		// page they are opened from, the others are reached by moving the camera (1 s).
		static GameObject Menu()
		{
			GameObject root = Scenes.Root("Menu");
			root.AddComponent<MenuRoot>();

			GameObject cameraObject = Scenes.Add("MenuCamera", root.transform);
			cameraObject.tag = "MenuCamera";
			Camera camera = Scenes.MenuCamera(cameraObject);
			cameraObject.AddComponent<AudioSource>();
			cameraObject.AddComponent<PageReport>();
			MenuStripes stripes = cameraObject.AddComponent<MenuStripes>();
			stripes.mMenuCamera = camera;
			MenuController controller = cameraObject.AddComponent<MenuController>();
			controller.mCameraPositions = new MenuController.CameraPosition[] { Position("Main", 0f), Position("Games", kGamesY),
				Position("Confirmation", 0f), Position("Options", kOptionsY), Position("Controls", 0f), Position("Resolutions", kOptionsY) };
			controller.mMenuStripes = stripes;
			controller.mFadePlane = Scenes.Add<MeshRenderer>("FadePlane", cameraObject.transform);
			controller.mSpecialCursor = Scenes.Pointer(cameraObject.transform, camera);
			controller.mHoverSound = new AudioClip { name = "menu hover" };
			controller.mClickSound = new AudioClip { name = "menu click" };
			ConfirmationWindow window = Scenes.Confirmation(cameraObject.transform, camera, "Confirmation", true);
			controller.mConfirmationWindow = window;

			MainPage(root.transform, camera, window);
			GamesPage(root.transform, camera, window);
			OptionsPage(root.transform, camera, window);
			return root;
		}

		// Start or continue (640, 560), new game (640, 480), saved games (640, 400), credits (640, 320), quit (640, 240),
		// options (640, 160), controls (640, 80). Confirmation window: Yes (540, 160), No (740, 160).
		static void MainPage(Transform root, Camera camera, ConfirmationWindow window)
		{
			// The start button shows the game's logo in the main menu, and "Continue" over the game's screenshot in a level.
			MenuLabel startLabel = Scenes.Label("Start label", root, -1);
			StartContinueButton start = Scenes.Button<StartContinueButton>("StartContinue", root, camera, 640f, 560f, 10f, -1);
			start.mLabel = startLabel;
			start.mStartLogo = new Texture2D(1, 1) { name = "logo" };
			NewGameButton newGame = Scenes.Button<NewGameButton>("NewGame", root, camera, 640f, 480f, 10f, 1001);
			newGame.mWindow = window;
			MoveButton games = Scenes.Button<MoveButton>("SavedGames", root, camera, 640f, 400f, 10f, 1012);
			games.mPosition = "Games";
			CreditsButton credits = Scenes.Button<CreditsButton>("Credits", root, camera, 640f, 320f, 10f, 1003);
			ExitButton exit = Scenes.Button<ExitButton>("Exit", root, camera, 640f, 240f, 10f, 1004);
			exit.mWindow = window;
			MoveButton options = Scenes.Button<MoveButton>("Options", root, camera, 640f, 160f, 10f, 1019);
			options.mPosition = "Options";
			ControlsButton controls = ControlsPages(root, camera);
			foreach (MenuButton b in new MenuButton[] { start, newGame, games, credits, exit, options, controls })
				b.mAffectedPosition = "Main";
			GameObject version = Scenes.Add("Version", root);
			version.AddComponent<tk2dTextMesh>();
			version.AddComponent<VersionLabel>();
		}

		// The controls help over the main page: the mouse and keyboard page with its labels, the next page arrow (1120, 360)
		// to the gamepad page, its previous page arrow (160, 360), and close (1120, 640).
		static ControlsButton ControlsPages(Transform root, Camera camera)
		{
			Transform screens = Scenes.Add("ControlsScreens", root).transform;
			ControlsButton controls = Scenes.Button<ControlsButton>("Controls", root, camera, 640f, 80f, 10f, 1034);
			controls.mPosition = "Controls";
			controls.mControlsScreens = screens;
			controls.mControlScreen1 = Scenes.Add<MeshRenderer>("MouseKeyboard", screens).transform;
			controls.mKeyBoardLabels = Scenes.Label("MouseKeyboardLabels", screens, 1041).transform;
			controls.mControlGuideLabels = Scenes.Label("Guide", screens, 1034).transform;
			controls.mControlInstructionLabel = Scenes.Label("Instruction", screens, 1043).transform;
			MoveControlsButton next = Scenes.Button<MoveControlsButton>("NextPage", screens, camera, 1120f, 360f, 4f, -1);
			next.mPage = 1;
			MoveControlsButton previous = Scenes.Button<MoveControlsButton>("PreviousPage", screens, camera, 160f, 360f, 4f, -1);
			ExitControlsButton close = Scenes.Button<ExitControlsButton>("Close", screens, camera, 1120f, 640f, 4f, 1013);
			close.mControlsScreens = screens;
			close.mPosition = "Main";
			controls.mRightArrow = next.transform;
			controls.mCloseButton = close.transform;
			Transform gamepad = Scenes.Add<MeshRenderer>("Gamepad", screens).transform;
			Transform gamepadLabels = Scenes.Label("GamepadLabels", screens, 1042).transform;
			foreach (MoveControlsButton b in new MoveControlsButton[] { next, previous })
			{
				b.mAffectedPosition = "Controls";
				b.mControlScreen1 = controls.mControlScreen1;
				b.mControlScreen2 = gamepad;
				b.mLeftArrow = previous.transform;
				b.mRightArrow = next.transform;
				b.mKeyBoardLabels = controls.mKeyBoardLabels;
				b.mXboxControllerLabels = gamepadLabels;
			}
			close.mAffectedPosition = "Controls";
			return controls;
		}

		// The eight slots (280, 520) to (1000, 520) and (280, 380) to (1000, 380), previous and next page (160, 450) and
		// (1120, 450), save, load and erase (440, 260), (640, 260), (840, 260), back (640, 100).
		static void GamesPage(Transform root, Camera camera, ConfirmationWindow window)
		{
			GameObject page = Scenes.Add("Games", root);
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
		}

		// Volume sliders: click on their line from x 440 (silent) to 840 (full), music at y 620, voices 560, effects 500.
		// Check boxes at y 430: full screen (200), scroll inventory (480), hotspot aid (760), no subtitles (1040).
		// Resolution at y 360: previous (440), next (840), apply (1040); the list of resolutions (640, 290).
		// Text language at y 220 and voice language at y 150: previous (440), next (840).
		// Control scheme at y 80: classic (540), modern (740). Back, which writes config.cfg: (1120, 80).
		static void OptionsPage(Transform root, Camera camera, ConfirmationWindow window)
		{
			GameObject page = Scenes.Add("Options", root);
			Transform p = page.transform;
			List<MenuButton> buttons = new List<MenuButton>();

			SliderButton.ButtonMode[] sliders = { SliderButton.ButtonMode.Music, SliderButton.ButtonMode.Voice, SliderButton.ButtonMode.FX };
			for (int i = 0; i < sliders.Length; i++)
			{
				float y = 620f - 60f * i;
				Text(p, camera, 200f, y, 1020 + i);
				SliderButton slider = Scenes.Button<SliderButton>(sliders[i] + "Volume", p, camera, 440f, y, 10f, -1);
				slider.mMode = sliders[i];
				slider.mStartPoint = slider.transform.position + new Vector3(0f, kOptionsY, 0f);
				slider.mEndPoint = camera.ScreenToWorldPoint(new Vector3(840f, y, 10f)) + new Vector3(0f, kOptionsY, 0f);
				// The knob reaches the whole line wherever it stands.
				slider.GetComponent<BoxCollider>().size = new Vector3(2.2f * (slider.mEndPoint.x - slider.mStartPoint.x), 50f, 1f);
				buttons.Add(slider);
			}

			CheckBoxActionFactory.ObjectTypes[] boxes = { CheckBoxActionFactory.ObjectTypes.FullScreen, CheckBoxActionFactory.ObjectTypes.ScrollMenu,
				CheckBoxActionFactory.ObjectTypes.IZonesAid, CheckBoxActionFactory.ObjectTypes.Subtitles };
			for (int i = 0; i < boxes.Length; i++)
			{
				CheckboxButton box = Scenes.Button<CheckboxButton>(boxes[i].ToString(), p, camera, 200f + 280f * i, 430f, 10f, 1023 + i);
				box.mMode = boxes[i];
				box.mOverridenRenderer = Scenes.Add<MeshRenderer>("Tick", box.transform);
				buttons.Add(box);
			}

			Text(p, camera, 200f, 360f, 1028);
			ResolutionChoser chooser = Value<ResolutionChoser>("Resolution", p, camera, 360f, buttons);
			RegularButton apply = Scenes.Button<RegularButton>("Apply", p, camera, 1040f, 360f, 10f, 1029);
			apply.mTargetTransform = chooser.transform;
			apply.mMessageString = "ApplyResolution";
			chooser.mApplyResolution = apply;
			chooser.mConfirmationDialog = window;
			RegularButton list = Scenes.Button<RegularButton>("Resolutions", p, camera, 640f, 290f, 10f, 1046);
			list.mTargetTransform = ResolutionList(root, camera, window);
			list.mMessageString = "ShowUp";
			buttons.Add(apply);
			buttons.Add(list);

			Text(p, camera, 200f, 220f, 1030);
			Value<LeftRightButtonTextLanguage>("TextLanguage", p, camera, 220f, buttons).mSubtitles = true;
			Text(p, camera, 200f, 150f, 1033);
			Value<LeftRightButtonTextLanguage>("VoiceLanguage", p, camera, 150f, buttons);

			Text(p, camera, 200f, 80f, 1040);
			ControlsRadioButton scheme = Scenes.Add<ControlsRadioButton>("ControlScheme", p);
			scheme.mButtonMode = ControlsRadioButton.ButtonMode.Controller;
			ControlsRadioButton classic = Scenes.Button<ControlsRadioButton>("Classic", p, camera, 540f, 80f, 10f, 1008);
			classic.mButtonMode = ControlsRadioButton.ButtonMode.Classic;
			ControlsRadioButton modern = Scenes.Button<ControlsRadioButton>("Modern", p, camera, 740f, 80f, 10f, 1009);
			modern.mButtonMode = ControlsRadioButton.ButtonMode.Modern;
			foreach (ControlsRadioButton b in new ControlsRadioButton[] { scheme, classic, modern })
			{
				b.mController = scheme;
				buttons.Add(b);
			}

			MoveButton back = Scenes.Button<MoveButton>("Back", p, camera, 1120f, 80f, 10f, 1013);
			back.mPosition = "Main";
			back.mSaveGameConfiguration = true;
			buttons.Add(back);
			foreach (MenuButton b in buttons)
				b.mAffectedPosition = "Options";
			page.transform.position = new Vector3(0f, kOptionsY, 0f);
		}

		// A row's label.
		static void Text(Transform page, Camera camera, float x, float y, int textId)
		{
			MenuLabel label = Scenes.Label("Label" + textId, page, textId);
			Vector3 position = camera.ScreenToWorldPoint(new Vector3(x, y, 0f));
			label.transform.position = new Vector3(position.x, position.y, 10f);
		}

		// A value that the previous (440) and next (840) arrows of its row change, shown between them (640).
		static T Value<T>(string name, Transform page, Camera camera, float y, List<MenuButton> buttons) where T : LeftRightButton
		{
			T value = Scenes.Button<T>(name, page, camera, 640f, y, 10f, -1);
			value.gameObject.AddComponent<tk2dTextMesh>();
			value.mButtonMode = LeftRightButton.ButtonMode.Controller;
			value.collider.enabled = false;
			buttons.Add(value);
			LeftRightButton previous = Scenes.Button<LeftRightButton>(name + "Previous", page, camera, 440f, y, 10f, -1);
			LeftRightButton next = Scenes.Button<LeftRightButton>(name + "Next", page, camera, 840f, y, 10f, -1);
			next.mButtonMode = LeftRightButton.ButtonMode.Right;
			foreach (LeftRightButton b in new LeftRightButton[] { previous, next })
			{
				b.mController = value;
				buttons.Add(b);
			}
			return value;
		}

		// The list of resolutions over the options page: up to four at (640, 560) to (640, 380), OK (540, 220), cancel (740, 220).
		static Transform ResolutionList(Transform root, Camera camera, ConfirmationWindow window)
		{
			ResolutionWindow list = Scenes.Add<ResolutionWindow>("ResolutionWindow", root);
			list.mPositionName = "Resolutions";
			list.mPosition = new Vector3(0f, kOptionsY, 0f);
			list.mConfirmationDialog = window;
			list.mBaseButton = new RegularButton[4];
			for (int i = 0; i < list.mBaseButton.Length; i++)
			{
				list.mBaseButton[i] = Scenes.Button<RegularButton>("Resolution" + i, list.transform, camera, 640f, 560f - 60f * i, 3f, -1);
				list.mBaseButton[i].gameObject.AddComponent<tk2dTextMesh>();
			}
			string[] messages = { "AcceptResolution", "CancelResolution" };
			for (int i = 0; i < messages.Length; i++)
			{
				RegularButton b = Scenes.Button<RegularButton>(messages[i], list.transform, camera, 540f + 200f * i, 220f, 3f, 1044 + i);
				b.mTargetTransform = list.transform;
				b.mMessageString = messages[i];
				b.mAffectedPosition = "Resolutions";
			}
			list.transform.position = new Vector3(kAwayX, kOptionsY, 0f);
			return list.transform;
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

		// The screen shows one page of the menu at a time: the host prints it when it changes ("menu: Options").
		class PageReport : MonoBehaviour
		{
			string mvPage = string.Empty;

			void LateUpdate()
			{
				string page = MenuController.IsActive() ? MenuController.GetPosition() : string.Empty;
				if (page != mvPage && page.Length > 0)
					Engine.Report("menu: " + page);
				mvPage = page;
			}
		}
	}
}
