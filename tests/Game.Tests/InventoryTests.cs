using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Issue 10, jobs 11, 12 and 15 (issue 6's Pickable and drop-mode tests): played with the mouse and keys on a level
	// that the host builds, with the room's content placed as a scene load would and its events in the level's file.
	public class InventoryTests
	{
		static Inventory Book()
		{
			return (Inventory)Object.FindObjectOfType(typeof(Inventory));
		}

		// An item of the book: a sprite under the inventory, carried in slot bg (-1: not carried).
		internal static InventoryObject Item(int id, int bg)
		{
			tk2dSprite sprite = new GameObject("Item" + id).AddComponent<tk2dSprite>();
			sprite.transform.parent = Book().transform;
			InventoryObject item = new InventoryObject { mID = id, mTransform = sprite.transform, mBGFrameIndex = bg, mEventsID = new int[0] };
			Book().AddObject(item);
			return item;
		}

		static T Zone<T>(string id, Vector3 at, params int[] events) where T : InteractiveZone
		{
			return ActionTests.Place<T>(id, at, z => {
				z.gameObject.layer = LayerMask.NameToLayer("IZone");
				z.gameObject.AddComponent<tk2dSprite>();
				z.gameObject.AddComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
				z.mID = id; z.mHoverPhrase = 101; z.mEventsID = events; z.mShowAid = false;
			});
		}

		// A sprite whose one clip shows a frame with this event, then ends.
		static tk2dAnimatedSprite Sprite(string name, string clip, string frameEvent)
		{
			tk2dAnimatedSprite sprite = new GameObject(name).AddComponent<tk2dAnimatedSprite>();
			sprite.anim.clips = new tk2dSpriteAnimationClip[] { new tk2dSpriteAnimationClip { name = clip, fps = 10f, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
				frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = frameEvent }, new tk2dSpriteAnimationFrame() } } };
			return sprite;
		}

		static Vector3 Room(Vector3 p)
		{
			return Camera.main.WorldToScreenPoint(p);
		}

		static Vector3 Hud(Component c)
		{
			return SecondaryCamera.sInstance.camera.WorldToScreenPoint(c.transform.position);
		}

		static void Click(Vector3 screen, int button = 0)
		{
			Input.SetMousePosition(screen);
			Engine.Frame();
			Input.SetMouseButton(button, true);
			Engine.Frame();
			Input.SetMouseButton(button, false);
			Engine.Run(0.5f);
		}

		// Right click, then a verb of the menu.
		static void Verb(Vector3 screen, string verb)
		{
			Click(screen, 1);
			Click(Hud(GameObject.Find(verb).transform));
		}

		static void OpenBook()
		{
			Input.SetKey(KeyCode.I, true);
			Engine.Frame();
			Input.SetKey(KeyCode.I, false);
			Engine.Run(2f);
		}

		static Vector3 Slot(int id)
		{
			return Hud(Book().mBGFrames[Book().GetObject(id).mBGFrameIndex]);
		}

		// Job 11: an event gives an item with its notification; the mouse in the corner brings up the book, a click on it
		// opens it on its last page, a click turns back a page; Look on a box spreads out its contents; an item taken out
		// of the book and dropped on a door runs the door's event for that item.
		[Fact]
		public void BookGetsPagesLooksAndUsesItems()
		{
			List<string> lines = ActionTests.StartLevel("book", "", level => {
				Item(10, -1);
				Item(11, 17);
				InventoryObject box = Item(13, 2);
				box.mLookTextID = 1010001;
				box.mLookExpansion.mExpandedObjects = new int[] { 14, 15 };
				Item(14, -1);
				Item(15, -1);
				Zone<InteractiveZone>("door", new Vector3(820f, 0f, 0f), 2);
			}, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new CharacterAction(true, 10) } },
			new IEvent { mID = 2, mConditions = new Condition[] { new InventoryCondition { mMode = InventoryCondition.ConditionMode.DROPPED_OBJECT, mObjectID = "10" } },
				mSimultaneousActions = new IAction[] { new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "opened" } } });
			Inventory book = Book();
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL);
			Engine.Run(0.5f);
			Assert.True(book.mNotificationItem.renderer.enabled);
			Assert.True(book.GotObject(10));
			Engine.Run(12f);

			Input.SetMousePosition(new Vector3(100f, 30f, 0f));
			Engine.Run(2f);
			Click(Hud(book));
			Engine.Run(1f);
			Assert.True(Inventory.IsOpen() && book.IsBGVisible(17));
			Assert.Contains("sound: inventory open", lines);
			Click(Hud(book.mLeftButton));
			Engine.Run(1.5f);
			Assert.True(book.IsBGVisible(1) && book.GetObject(10).mTransform.renderer.enabled);

			Verb(Slot(13), "Look");
			Assert.Equal(new int[] { -1, 2, 3 }, new int[] { book.GetObject(13).mBGFrameIndex, book.GetObject(14).mBGFrameIndex, book.GetObject(15).mBGFrameIndex });

			Click(Slot(10));
			Input.SetMousePosition(Room(new Vector3(820f, 0f, 0f)));
			Engine.Run(1f);
			Assert.True(book.IsInDropMode());
			Click(Room(new Vector3(820f, 0f, 0f)));
			Engine.Run(2f);
			Assert.True(GameData.IsSetVariable("opened"));
		}

		// An item with a talk line and no events offers Talk in the verb menu, not Use: Use leaves it in its slot.
		[Fact]
		public void ItemWithATalkLineOffersTalkNotUse()
		{
			List<string> lines = ActionTests.StartLevel("book", "It won't talk back", level => Item(10, 1).mTalkTextID = 1010001);
			OpenBook();
			Verb(Slot(10), "Use");
			Assert.False(Book().IsDragging());
			Verb(Slot(10), "Talk");
			Assert.Contains("text: It won't talk back", lines);
		}

		// Item on item: a pair that combines by its data, a pair that combines by the inventory event of the one it is
		// dropped on (read from the inventory's event file), and a bad pair, which gets the phrase its target has for it.
		[Fact]
		public void CombinationsGoodAndBad()
		{
			List<string> lines = ActionTests.StartLevel("combos", "Those don't go together", level => {
				Item(20, 1).mCombinesWith = 1;
				Book().GetObject(20).mCombinesTo = new int[] { 2 };
				Item(21, 2);
				Item(22, -1).mDropInventoryNotAllowedPhrases = new InventoryObject.BadCombinationPhrase[] {
					new InventoryObject.BadCombinationPhrase { mOtherObject = 32, mPhraseIndex = 1010001 } };
				Item(30, 3);
				Item(31, 4).mEventsID = new int[] { 100 };
				Item(32, -1);
				Persistence items = Persistence.GetInstance(Persistence.kInventoryFile, false);
				Persistence.AddEvent(new IEvent { mID = 100, mConditions = new Condition[] { new InventoryCondition { mMode = InventoryCondition.ConditionMode.DROPPED_OBJECT, mObjectID = "30" } },
					mSimultaneousActions = new IAction[] { new CharacterAction(false, 30) { mNextActions = new IAction[] {
						new CharacterAction(false, 31) { mNextActions = new IAction[] { new CharacterAction(true, 32) } } } } } });
				Resources.Register(Persistence.kPath + Persistence.kInventoryFile, new TextAsset(items.WriteAll()));
			});
			Inventory book = Book();
			OpenBook();
			Click(Slot(20));
			Click(Slot(21));
			Assert.False(book.GotObject(20) || book.GotObject(21));
			Assert.True(book.GotObject(22));

			Click(Slot(30));
			Click(Slot(31));
			Engine.Run(2f);
			Assert.False(book.GotObject(30) || book.GotObject(31));
			Assert.True(book.GotObject(32));

			Assert.DoesNotContain("text: Those don't go together", lines);
			Click(Slot(32));
			Click(Slot(22));
			Engine.Run(1f);
			Assert.Contains("text: Those don't go together", lines);
			Assert.True(book.GotObject(22) && book.GotObject(32));
		}

		// Job 12, issue 6: Use on a Pickable runs its event, the player walks up and picks it up, and PICK_PICKABLE puts
		// it in the inventory and out of the room.
		[Fact]
		public void PickableGoesToTheInventory()
		{
			Pickable key = null;
			ActionTests.StartLevel("pick", "", level => {
				Item(40, -1);
				key = Zone<Pickable>("key", new Vector3(200f, -200f, 0f), 3);
				key.mObjectID = 40;
				key.mGoToPickPosition = new Vector3(150f, -250f, 0f);
			}, new IEvent { mID = 3, mConditions = new Condition[] { new InteractionModeCondition(InteractionModeCondition.ConditionMode.USE) },
				mSimultaneousActions = new IAction[] { new CharacterAction((int)CharacterAction.PickupHeight.LOW, new Vector3(200f, -200f, 0f)) {
					mWaitForActionEnd = true, mNextActions = new IAction[] { new IZoneAction("key") } } } });
			Verb(Room(key.transform.position), "Use");
			Engine.Run(8f);
			Assert.Equal<Vector2>(new Vector2(150f, -250f), CharacterController2D.GetCharacter().transform.position);
			Assert.True(Book().GotObject(40));
			Assert.False(key.mVisibility || key.GetStatus() || key.renderer.enabled);
		}

		// Issue 17: with no events, Use of the verb menu still picks it up.
		[Fact]
		public void PickableWithoutEventsIsUsed()
		{
			ActionTests.StartLevel("pick", "", level => {
				Item(40, -1);
				Zone<Pickable>("key", new Vector3(200f, -200f, 0f)).mObjectID = 40;
			});
			Verb(Room(new Vector3(200f, -200f, 0f)), "Use");
			Engine.Run(8f);
			Assert.True(Book().GotObject(40));
		}

		// Job 12, issue 6: LevelAction ENTER_DROP_MODE starts the pool drop mode, the player holds the cue over the table
		// and clicks: the lamp wins the game, any zone the script doesn't accept cancels it; either way PoolDropScript
		// plays its end, walks Randal off and the action goes on. Issue 17: the mouse away, the hidden book icon hands the
		// drop to the zone at once, and it ends with no exception.
		[Theory]
		[InlineData("lampara_3", true)]
		[InlineData("mesa", false)]
		public void PoolDropModeEndsThroughItsScript(string target, bool won)
		{
			List<string> lines = ActionTests.StartLevel("pool", "", level => {
				Item(50, 1);
				Zone<InteractiveZone>("bolaBillarBlanca_3", new Vector3(-100f, 0f, 0f));
				Zone<InteractiveZone>(target, new Vector3(100f, 200f, 0f));
				PoolDropScript pool = ActionTests.Place<PoolDropScript>("Pool", Vector3.zero, p => {
					p.mAcceptedObjects = new string[] { "bolaBillarBlanca_3", "lampara_3" };
					p.mLamparaAnim = "BillarLampara";
					p.mRandalMesa = Sprite("RandalMesa", p.mLamparaAnim, "LamparaCae");
					p.mLamparaSprite = Sprite("Lampara", "Cae", "LamparaCaida");
					p.mBolasSprite = Sprite("Bolas", "", "");
					p.mBolaBlanca = Sprite("BolaBlanca", "", "");
					p.mPadreRoy = Sprite("PadreRoy", "", "");
					p.mTiza = Sprite("Tiza", "", "");
				});
				ActionTests.Place<DropModeController>("PoolDrop", Vector3.zero, d => { d.mID = "pool"; d.mObjectID = 50; d.mScript = pool; });
			}, new IEvent { mID = 5, mSimultaneousActions = new IAction[] { new LevelAction("pool", false) { mWaitForActionEnd = true,
					mNextActions = new IAction[] { new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "poolDone" } } } } },
				new IEvent { mID = 701896, mSimultaneousActions = new IAction[] { new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "royDown" } } });
			Input.SetMousePosition(Room(new Vector3(100f, 200f, 0f)));
			Engine.Run(8f);
			Persistence.GetEvent(5).ExecuteActions(IEvent.EventMode.NORMAL);
			Engine.Run(2f);
			Assert.True(Book().IsInDropMode());
			Click(Room(new Vector3(100f, 200f, 0f)));
			Engine.Run(10f);
			Assert.True(GameData.IsSetVariable("poolDone"));
			Assert.Equal(won, GameData.IsSetVariable(PoolDropScript.kJugadaExitosa) && GameData.IsSetVariable("royDown"));
			Assert.Equal<Vector2>(new Vector2(-245f, 24f), CharacterController2D.GetCharacter().transform.position);
			Assert.False(Book().IsInDropMode());
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception"));
		}

		// Job 15: an NPC breathes and fidgets (NPCIdleControl) until Talk starts its event: the idle sprite gives way to
		// the talking body once the idle clip ends, the line starts on that frame, and the idle comes back after the event.
		[Fact]
		public void NpcTalksAndIdles()
		{
			NPCIdleControl idle = null;
			NPC ned = null;
			ActionTests.StartLevel("bar", "", level => {
				Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1", new TextAsset(
					"<textos><frase><id>1010002</id><codigo>NED_1</codigo><personaje>ned</personaje><texto>Howdy stranger, what brings you to this old bar</texto></frase></textos>"));
				idle = new GameObject("NedIdle").AddComponent<NPCIdleControl>();
				idle.mAnimatedSprite = new GameObject("NedIdleSprite").AddComponent<tk2dAnimatedSprite>();
				idle.mBreatheAnimation = "Respira";
				idle.mAnimations = new string[] { "Rascarse" };
				ned = Zone<NPC>("ned", new Vector3(300f, -100f, 0f), 6);
				ned.mNPCIdleControl = idle;
				idle.mNPC = ned;
			}, new IEvent { mID = 6, mConditions = new Condition[] { new InteractionModeCondition(InteractionModeCondition.ConditionMode.TALK) },
				mSimultaneousActions = new IAction[] { new DialogAction(1010002, "NED_1", true, true) } });
			Assert.True(idle.mAnimatedSprite.renderer.enabled && idle.mAnimatedSprite.Playing);
			Assert.False(ned.renderer.enabled);

			bool withBody = false;
			Engine.Output += l => withBody |= l.StartsWith("text: Howdy stranger") && ned.renderer.enabled;
			Verb(Room(ned.transform.position), "Talk");
			Engine.Run(1f);
			Assert.True(withBody && ned.ReadyToTalk());

			Engine.Run(4f);
			Assert.True(idle.mAnimatedSprite.renderer.enabled && idle.mAnimatedSprite.Playing);
			Assert.False(ned.renderer.enabled);
		}
	}
}
