// The boot scenes as the host builds them: the objects the start-up, intro, code wheel and cursor-choice scripts look up.
using System.Security.Cryptography;
using RuletaData;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Every builder here fills in each component field first and calls SetActive(true) on its root
	/// only as its last step.
	/// </summary>
	public static class BootScenes
	{
		/// <summary>
		/// Builds a "Startup" root that holds only a StartupResolution component.
		/// </summary>
		public static void BuildStartup()
		{
			GameObject root = Scenes.Root("Startup");
			root.AddComponent<StartupResolution>();
			root.SetActive(true);
		}

		// IntroScript plays the two videos, then BlendGameLogo (on the same object) shows the animated logo and, the code
		// wheel being on, loads the next scene.
		public static void BuildIntro()
		{
			GameObject root = Scenes.Root("Intro");

			// One "VideoCamera" object carries the player together with its own camera, mesh
			// renderer, audio source and listener. The two videos are queued in array order:
			// Cyderix first, then Logo.
			VideoPlayer player = Scenes.Add<VideoPlayer>("VideoCamera", root.transform);
			player.gameObject.AddComponent<Camera>();
			player.gameObject.AddComponent<MeshRenderer>();
			player.gameObject.AddComponent<AudioSource>();
			player.gameObject.AddComponent<AudioListener>();
			player.mVideos = new VideoPlayer.VideoSetup[] { Video("Cyderix"), Video("Logo") };

			LogoAnimation logo = Scenes.Add<LogoAnimation>("Logo", root.transform);
			logo.mBackground = Scenes.Add<MeshRenderer>("Background", logo.transform);
			logo.mWords = Scenes.Add<MeshRenderer>("Words", logo.transform);
			logo.mArrow = Scenes.Add<MeshRenderer>("Arrow", logo.transform);
			logo.mArrowSprite = Scenes.Add<tk2dAnimatedSprite>("ArrowSprite", logo.transform);
			logo.mLogo = Scenes.Add("Text", logo.transform).transform;
			// The (Shader) cast tells the compiler which Material constructor to call, because a
			// bare null would match more than one overload.
			logo.mBGMaterial = new Material((Shader)null);

			GameObject intro = Scenes.Add("IntroScript", root.transform);
			BlendGameLogo blend = intro.AddComponent<BlendGameLogo>();
			blend.mCamera = Scenes.Add<Camera>("LogoCamera", root.transform);
			// The logo camera starts out disabled, so at first only the video camera is active.
			blend.mCamera.enabled = false;
			blend.mLogoAnimation = logo;
			blend.mFadePlane = Scenes.Add<MeshRenderer>("FadePlane", root.transform).transform;
			blend.mCodeWheelIsOn = true;
			IntroScript script = intro.AddComponent<IntroScript>();
			// A named clip with no audio data. Only its name is set here.
			script.mMusic = new AudioClip { name = "intro" };

			root.SetActive(true);
		}

		/// <summary>
		/// Pairs a video's name with a MovieTexture that carries the same name. For example,
		/// Video("Logo") gives mName "Logo" and a texture named "Logo".
		/// </summary>
		static VideoPlayer.VideoSetup Video(string name)
		{
			VideoPlayer.VideoSetup setup = new VideoPlayer.VideoSetup();
			setup.mName = name;
			setup.mVideo = new MovieTexture { name = name };
			return setup;
		}

		// The code wheel. Its codes are the printed wheel's and are not in the repository: here they are four digits drawn
		// at each start (never 0000), never shown or kept, so that no code passes it.
		public static void BuildRuleta()
		{
			GameObject root = Scenes.Root("Ruleta");
			Camera camera = Scenes.MenuCamera(root);
			Ruleta ruleta = root.AddComponent<Ruleta>();

			// Three RuletaCode entries, each holding three codes, so nine values are drawn.
			// GetInt32's upper bound is exclusive, so every value lies between 1 and 9999.
			ruleta.mCodes = new RuletaCode[3];
			for (int i = 0; i < ruleta.mCodes.Length; i++)
			{
				ruleta.mCodes[i] = new RuletaCode();
				ruleta.mCodes[i].mCodes = new int[3];
				for (int j = 0; j < 3; j++)
					ruleta.mCodes[i].mCodes[j] = RandomNumberGenerator.GetInt32(1, 10000);
			}
			ruleta.mCharacters = new CharacterRuleta[3];
			ruleta.mBubbles = new BubbleRuleta[3];
			ruleta.mSlots = new SlotRuleta[3];
			// Index i builds a character, a bubble and a slot. For i = 0, 1, 2 the characters get
			// 1124, 1125, 1126, the bubbles get 1127, 1128, 1129, and ('A' + i) names the slots
			// "A", "B", "C". Each offset and position equals i.
			for (int i = 0; i < 3; i++)
			{
				ruleta.mCharacters[i] = new CharacterRuleta();
				ruleta.mCharacters[i].mName = 1124 + i;
				ruleta.mCharacters[i].mOffset = i;
				ruleta.mCharacters[i].mTransform = Scenes.Add<MeshRenderer>("Character" + i, root.transform).transform;
				ruleta.mBubbles[i] = new BubbleRuleta();
				ruleta.mBubbles[i].mName = 1127 + i;
				ruleta.mBubbles[i].mTransform = Scenes.Add<MeshRenderer>("Bubble" + i, root.transform).transform;
				ruleta.mSlots[i] = new SlotRuleta();
				ruleta.mSlots[i].mName = ((char)('A' + i)).ToString();
				ruleta.mSlots[i].mOffset = i;
				ruleta.mSlots[i].mPosition = i;
			}

			ruleta.mQuestion = Scenes.Add<tk2dTextMesh>("Question", root.transform);
			// Four input meshes, Input0 to Input3.
			ruleta.mInput = new tk2dTextMesh[4];
			for (int i = 0; i < ruleta.mInput.Length; i++)
				ruleta.mInput[i] = Scenes.Add<tk2dTextMesh>("Input" + i, root.transform);
			ruleta.mConfirmationWindow = Scenes.Confirmation(root.transform, camera, "confirmation_window", false);
			ruleta.mSpecialCursor = Scenes.Pointer(root.transform, camera);

			root.SetActive(true);
		}

		// First run: the classic or the modern cursor, confirmed in a window, then the main menu.
		public static void BuildCursorMenu()
		{
			GameObject root = Scenes.Root("CursorMenu");
			root.tag = "MenuCamera";
			Camera camera = Scenes.MenuCamera(root);
			CursorMenu menu = root.AddComponent<CursorMenu>();
			menu.mSpecialCursor = Scenes.Pointer(root.transform, camera);

			Scenes.Label("Title", root.transform, 1007);
			ConfirmationWindow window = Scenes.Confirmation(root.transform, camera, "confirmation_window", false);
			// The "Selection" object is the shared controller. It holds the confirmation window
			// and the selection label, and both choices carry text ids 1010 and 1011.
			CursorMenuRadioButton controller = Scenes.Add<CursorMenuRadioButton>("Selection", root.transform);
			controller.mAffectedPosition = "base";
			controller.mConfirmationWindow = window;
			controller.mPositionController = root.transform;
			controller.mSelectionLabel = Scenes.Label("SelectionLabel", root.transform, -1);
			controller.mOldSchoolInt = 1010;
			controller.mNewSchoolInt = 1011;

			// The two choices sit side by side at y 360, Classic at x 440 and Modern at x 840, and
			// show text ids 1008 and 1009.
			CursorMenuRadioButton classic = Scenes.Button<CursorMenuRadioButton>("Classic", root.transform, camera, 440f, 360f, 10f, 1008);
			classic.mButtonMode = CursorMenuRadioButton.ButtonMode.Classic;
			CursorMenuRadioButton modern = Scenes.Button<CursorMenuRadioButton>("Modern", root.transform, camera, 840f, 360f, 10f, 1009);
			modern.mButtonMode = CursorMenuRadioButton.ButtonMode.Modern;
			// mOverridedPosition reads the transform only after Scenes.Button has placed the
			// button, so each button keeps its final world position.
			foreach (CursorMenuRadioButton b in new CursorMenuRadioButton[] { classic, modern })
			{
				b.mAffectedPosition = "base";
				b.mController = controller;
				b.mOverridedPosition = b.transform.position;
			}

			root.SetActive(true);
		}
	}
}
