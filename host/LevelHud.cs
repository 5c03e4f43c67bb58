// A playing level's HUD as the host builds it: the verb menu, the pause texts, the inventory book with its slots,
// buttons, pick-up notification and hint book, all on the HUD camera (positions in its world units, 16:9 screen).
using UnityEngine;

namespace Host
{
	public static partial class LevelScene
	{
		/// <summary>
		/// Every HUD object hangs under the HUD camera's transform. The action menu is built first,
		/// then the two hidden pause texts, then the inventory with its notification and hint book.
		/// </summary>
		static void BuildHud(Camera hudCamera)
		{
			Transform hud = hudCamera.transform;

			// ActionMenu: its background and the Look, Talk and Use options that its raycast ("Moneda") picks.
			GameObject menu = Scenes.Add("ActionMenu", hud);
			menu.transform.position = new Vector3(0f, 0f, 5f);
			menu.AddComponent<tk2dSprite>();
			// The menu and each verb share the "Moneda" layer. The menu's collider is 300 by 220,
			// and each verb's is 90 by 90.
			menu.layer = LayerMask.NameToLayer("Moneda");
			menu.AddComponent<BoxCollider>().size = new Vector3(300f, 220f, 1f);
			string[] verbs = { "Look", "Talk", "Use" };
			for (int i = 0; i < verbs.Length; i++)
			{
				GameObject verb = Scenes.Add(verbs[i], menu.transform);
				// Verbs are spaced 100 apart around the menu centre: Look at x -100, Talk at 0,
				// Use at 100, all at y 40 and 1 unit in front.
				verb.transform.localPosition = new Vector3((i - 1) * 100f, 40f, -1f);
				verb.layer = menu.layer;
				verb.AddComponent<tk2dSprite>();
				verb.AddComponent<BoxCollider>().size = new Vector3(90f, 90f, 1f);
				verb.AddComponent<ActionMenuOption>();
			}
			// ActionMenu is added only after its options exist as children.
			menu.AddComponent<ActionMenu>();

			Text("PausedText", hud, new Vector3(0f, 0f, 1f));
			Text("PausedTextSubtitle", hud, new Vector3(0f, -60f, 1f));
			BuildInventory(hudCamera);
		}

		/// <summary>
		/// Creates a hidden text mesh. Unlike Sprite, the position given here is a world position,
		/// not a local one.
		/// </summary>
		static tk2dTextMesh Text(string name, Transform parent, Vector3 position)
		{
			tk2dTextMesh text = Scenes.Add<tk2dTextMesh>(name, parent);
			text.transform.position = position;
			text.renderer.enabled = false;
			return text;
		}

		/// <summary>
		/// Creates a hidden sprite at a local position. If colliderSize is Vector3.zero, the sprite
		/// gets no collider and keeps its layer. Any other size puts it on the "HUD" layer with a
		/// box of that size.
		/// </summary>
		static tk2dSprite Sprite(string name, Transform parent, Vector3 localPosition, Vector3 colliderSize)
		{
			tk2dSprite sprite = Scenes.Add<tk2dSprite>(name, parent);
			sprite.transform.localPosition = localPosition;
			sprite.renderer.enabled = false;
			if (colliderSize != Vector3.zero)
			{
				sprite.gameObject.layer = LayerMask.NameToLayer("HUD");
				sprite.gameObject.AddComponent<BoxCollider>().size = colliderSize;
			}
			return sprite;
		}

		// The book (Inventory) in design units for a 2.383838 screen, which its Startup fits to the screen: a closed book
		// (frame 0) that slides up at the bottom left, an open book (frame 1) in the middle with 2 pages of 16 slots.
		static void BuildInventory(Camera hudCamera)
		{
			GameObject book = Scenes.Root("Inventory");
			book.transform.parent = hudCamera.transform;
			// The book starts at mHidedIconPosition, 180 units below its in-screen spot at (-830,
			// -420).
			book.transform.position = new Vector3(-830f, -600f, 10f);
			book.AddComponent<tk2dSprite>();
			book.AddComponent<AudioSource>();
			Inventory inventory = book.AddComponent<Inventory>();
			inventory.mFrameNames = new string[] { "libro cerrado", "libro abierto" };
			inventory.mFrameSizes = new Vector2[] { new Vector2(120f, 100f), new Vector2(1200f, 700f) };
			inventory.mFramePositions = new Vector3[] { new Vector3(-830f, -420f, 10f), new Vector3(0f, 0f, 10f) };
			inventory.mHidedIconPosition = new Vector3(-830f, -600f, 10f);
			inventory.mInScreenIconPosition = inventory.mFramePositions[0];
			inventory.mInventoryShowAreaSizeInPercentage = 0.15f;
			inventory.mShowHideVelocity = 300f;
			inventory.mShowHideAcceleration = 600f;
			inventory.mOpenSound = new AudioClip { name = "inventory open" };
			inventory.mCloseSound = new AudioClip { name = "inventory close" };
			// Each page reuses the same grid, so slot i and slot i + kBGPerPage share one
			// position. Columns are 320 apart from x -480 and rows are 150 apart from y 220. For
			// example, slot 5 gives x -480 + 1 × 320 = -160 and y 220 - 1 × 150 = 70.
			inventory.mBGFrames = new tk2dSprite[Inventory.kMaxPages * Inventory.kBGPerPage];
			for (int i = 0; i < inventory.mBGFrames.Length; i++)
			{
				int slot = i % Inventory.kBGPerPage;
				tk2dSprite frame = Sprite("Slot" + i, book.transform, new Vector3(-480f + slot % 4 * 320f, 220f - slot / 4 * 150f, -0.5f), new Vector3(140f, 120f, 1f));
				// Each slot's collider exists but is switched off here.
				frame.collider.enabled = false;
				inventory.mBGFrames[i] = frame;
			}
			inventory.mLeftButton = Sprite("PreviousPage", book.transform, new Vector3(-560f, -300f, -1f), new Vector3(80f, 60f, 1f)).transform;
			inventory.mRightButton = Sprite("NextPage", book.transform, new Vector3(560f, -300f, -1f), new Vector3(80f, 60f, 1f)).transform;
			inventory.mHintsButton = Sprite("HintsTab", book.transform, new Vector3(480f, 300f, 9.8f), new Vector3(80f, 60f, 1f)).transform;
			inventory.mMenuButton = Sprite("MenuTab", book.transform, new Vector3(570f, 300f, 9.8f), new Vector3(80f, 60f, 1f)).transform;
			inventory.mChangePageAnimatedSprite = Scenes.Add<tk2dAnimatedSprite>("PageTurn", book.transform);
			inventory.mChangePageAnimatedSprite.renderer.enabled = false;
			inventory.mChangePageAnimationName = "PasarPagina";

			GameObject notification = Scenes.Root("ItemNotification");
			notification.transform.parent = hudCamera.transform;
			notification.AddComponent<tk2dSprite>().renderer.enabled = false;
			ItemNotification item = notification.AddComponent<ItemNotification>();
			item.mHudCamera = hudCamera;
			// Both rects are fractions. The start is a 0.2 by 0.2 box centred at (0.5, 0.5), and
			// the end is a 0.08 by 0.08 box at (0.02, 0.02).
			item.mStartRect = new Rect(0.4f, 0.4f, 0.2f, 0.2f);
			item.mEndRect = new Rect(0.02f, 0.02f, 0.08f, 0.08f);
			notification.SetActive(true);
			inventory.mNotificationItem = item;

			// The hint book is built and linked before the book itself is activated.
			inventory.mHintSystem = BuildHintBook(hudCamera);
			book.SetActive(true);
		}

		// The hint book (HintsSystem) that the open inventory turns to: the day's mission and its hints in a scroll, the
		// button that reveals the next hint, and the three questions before the first use.
		static HintsSystem BuildHintBook(Camera hudCamera)
		{
			GameObject root = Scenes.Root("HintsBook");
			root.transform.parent = hudCamera.transform;
			root.transform.position = new Vector3(0f, 0f, 8f);
			HintsSystem hints = root.AddComponent<HintsSystem>();
			hints.mHUDCamera = hudCamera;
			hints.mTextCamera = Scenes.Add<Camera>("TextCamera", root.transform);
			hints.mCursorCamera = Scenes.Add<Camera>("CursorCamera", root.transform);
			// Both of the hint book's extra cameras start out disabled.
			hints.mTextCamera.enabled = hints.mCursorCamera.enabled = false;
			// The five rects keep their default zero values, and all five zooms equal kHalfHeight
			// (384).
			hints.mRects = new Rect[5];
			hints.mZooms = new float[] { kHalfHeight, kHalfHeight, kHalfHeight, kHalfHeight, kHalfHeight };

			Transform meshes = Scenes.Add("Meshes", root.transform).transform;
			hints.mMeshesRoot = meshes;
			hints.mHeader = Text("Header", meshes, new Vector3(-300f, 250f, 7f));
			hints.mHeaderIntro = Text("HeaderIntro", meshes, new Vector3(-300f, 200f, 7f));
			hints.mMission = Text("Mission", meshes, new Vector3(300f, 250f, 7f));
			hints.mMissionDesc = Text("MissionDescription", meshes, new Vector3(300f, 180f, 7f));
			hints.mCatsText = Text("CatsText", meshes, new Vector3(300f, -280f, 7f)).transform;
			// These three sprites are given Vector3.zero, so they have no collider.
			hints.mLeftButton = Sprite("PreviousMission", meshes, new Vector3(-560f, -300f, -1f), Vector3.zero);
			hints.mRightButton = Sprite("NextMission", meshes, new Vector3(560f, -300f, -1f), Vector3.zero);
			hints.mTick = Sprite("Done", meshes, new Vector3(500f, 250f, -1f), Vector3.zero);
			// RevealHint is the only mesh sprite with a collider (200 by 60), and mButtonCollider
			// refers to it. Its label is given world x and y equal to the button's local position.
			tk2dSprite killCat = Sprite("RevealHint", meshes, new Vector3(300f, -220f, -1f), new Vector3(200f, 60f, 1f));
			Text("Label", killCat.transform, new Vector3(300f, -220f, 6f));
			hints.mButtonCollider = killCat.collider;

			hints.mHintsBookBackground = Sprite("HintsPages", root.transform, Vector3.zero, Vector3.zero);
			hints.mOriginalBookBackground = Sprite("InventoryPages", root.transform, Vector3.zero, Vector3.zero);
			hints.mAnimation = Scenes.Add<tk2dAnimatedSprite>("PageAnimation", root.transform);
			hints.mAnimation.renderer.enabled = false;

			// The scroll's ring sprite starts at local y 150. mStartPoint and mEndPoint match the
			// text limits of 150 and -150.
			HintScroll scroll = Sprite("Scroll", root.transform, new Vector3(0f, 150f, -1f), new Vector3(40f, 40f, 1f)).gameObject.AddComponent<HintScroll>();
			// A single text mesh serves as both the scroll's text and hints.mHintsText.
			scroll.mText = hints.mHintsText = Text("Hints", root.transform, new Vector3(300f, 100f, 7f));
			scroll.mTextTransform = scroll.mText.transform;
			scroll.mStartPoint = new Vector3(0f, 150f, 0f);
			scroll.mEndPoint = new Vector3(0f, -150f, 0f);
			scroll.mTextHigherLimit = 150f;
			scroll.mTextLowerLimit = -150f;
			scroll.mCamera = hints.mTextCamera;
			scroll.mRing = scroll.renderer;
			// The ring is the scroll's own renderer, and the line is a separate hidden sprite with
			// no collider.
			scroll.mLine = Sprite("ScrollLine", root.transform, Vector3.zero, Vector3.zero).renderer;
			hints.mScroll = scroll;

			hints.mConfirmationWindow = Scenes.Confirmation(root.transform, hudCamera, "", false);
			// The confirmation window's buttons are moved onto the "HUD" layer, the same layer as
			// the other HUD colliders.
			foreach (Transform button in hints.mConfirmationWindow.buttons)
				button.gameObject.layer = LayerMask.NameToLayer("HUD");
			root.SetActive(true);
			return hints;
		}
	}
}
