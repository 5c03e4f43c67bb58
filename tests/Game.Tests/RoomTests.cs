using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RoomTests
	{
		static List<string> sLines;

		// A fresh world whose levels hold these events (each level's file written by Persistence) and this scene content.
		static void Start(Action<string> content, params IEvent[] events)
		{
			World.Start();
			sLines = new List<string>();
			Engine.Output = sLines.Add;
			Persistence file = Persistence.GetInstance("opening", false);
			foreach (IEvent e in events)
				Persistence.AddEvent(e);
			Resources.Register("events/opening", new TextAsset(file.WriteAll()));
			Host.LevelScene.Content = content;
			Enter("opening");
		}

		static void Enter(string level)
		{
			Application.LoadLevel(level);
			Engine.Frame();
			Engine.Run(2f);
		}

		// An event whose actions run one after the other, under these conditions.
		static IEvent Event(int id, Condition[] conditions, params IAction[] actions)
		{
			for (int i = 0; i < actions.Length - 1; i++)
				actions[i].mNextActions = new IAction[] { actions[i + 1] };
			return new IEvent { mID = id, mConditions = conditions, mSimultaneousActions = new IAction[] { actions[0] } };
		}

		static LevelAction Set(string variable)
		{
			return new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = variable };
		}

		static Condition[] When(params Condition[] conditions)
		{
			return conditions;
		}

		// A hotspot (or a door, an NPC) on the IZone layer, 200 units wide, as a scene has it.
		static T Zone<T>(string id, Vector3 position, int hover, params int[] events) where T : InteractiveZone
		{
			GameObject go = new GameObject(id);
			go.SetActive(false);
			go.layer = LayerMask.NameToLayer("IZone");
			go.transform.position = position;
			go.AddComponent<BoxCollider>().size = new Vector3(200f, 200f, 1f);
			T zone = go.AddComponent<T>();
			zone.mID = id;
			zone.mHoverPhrase = hover;
			zone.mEventsID = events;
			go.SetActive(true);
			return zone;
		}

		// The mouse over a point of the room (or of the HUD, seen by the HUD camera), long enough for the hover to follow.
		static void Point(Vector3 world, Camera camera = null)
		{
			Input.SetMousePosition((camera ?? Camera.main).WorldToScreenPoint(world));
			Engine.Run(0.3f);
		}

		static void Click(Vector3 world, int button = 0, Camera camera = null)
		{
			Point(world, camera);
			Input.SetMouseButton(button, true);
			Engine.Frame();
			Input.SetMouseButton(button, false);
			Engine.Frame();
		}

		// A click listener (as a puzzle sets one on the cursor) that takes every click on a zone.
		class Listener : CursorEventListener
		{
			public override bool NotifyEvent(InteractiveZone zone, IEvent.EventMode mode)
			{
				base.NotifyEvent(zone, mode);
				return true;
			}

			public string Heard()
			{
				return mpLastZone.mID + " " + mpLastMode;
			}
		}

		static Vector2 Player()
		{
			return CharacterController2D.GetCharacter().transform.position;
		}

		// The player stands within this distance of a point (a click lands on a whole screen pixel).
		static void Near(Vector2 point, float distance = 2f)
		{
			Assert.True(Vector2.Distance(Player(), point) < distance, Player() + " is not near " + point);
		}

		// Job 7: entering a level from another places the player at the spawn point kept for the level he comes from,
		// restores the zones' states kept in SaveGameManager and runs the level-load events.
		[Fact]
		public void EnteringALevel()
		{
			Start(level => {
				GameObject manager = GameObject.Find("GameManager");
				manager.GetComponent<LoadEventsHolder>().mEventIDs = level == "opening" ? new int[] { 1 } : new int[0];
				manager.GetComponent<SpawnPointData>().mSpawnPoints = new SpawnPointData.SpawnPointConfig[] {
					new SpawnPointData.SpawnPointConfig { mLevelFrom = "street", mSpawnPoint = new Vector3(500f, -300f, 0f) } };
				if (level == "opening")
					Zone<InteractiveZone>("window", new Vector3(300f, 0f, 50f), 102);
			}, Event(1, null, Set("entered")));
			Assert.True(GameData.IsSetVariable("entered"));
			IZonesManager.SetZoneVisibility("window", false);
			GameData.UnsetVariable("entered");

			GameData.ChangeLevel("street");
			Engine.Run(2f);
			Assert.Equal("street", Application.loadedLevelName);
			GameData.ChangeLevel("opening");
			Engine.Run(2f);

			Assert.Equal(new Vector2(500f, -300f), Player());
			Assert.False(IZonesManager.GetIZonesManager().GetZone("window").mVisibility);
			Assert.True(GameData.IsSetVariable("entered"));
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}

		// Job 8: a click on the floor walks the player over the navmesh (two polygons joined by a portal, the straight
		// line leaving it), in the walk animations, scaled by the depth zone, to the point clicked.
		[Fact]
		public void ClickToWalk()
		{
			Start(level => {
				NavMeshStructure navMesh = (NavMeshStructure)UnityEngine.Object.FindObjectOfType(typeof(NavMeshStructure));
				navMesh.mPolygons = null;
				navMesh.AddPolygon(new Vector3[] { new Vector3(-900f, -380f, 0f), new Vector3(0f, -380f, 0f), new Vector3(0f, -100f, 0f), new Vector3(-900f, -100f, 0f) });
				navMesh.AddPolygon(new Vector3[] { new Vector3(0f, -380f, 0f), new Vector3(900f, -380f, 0f), new Vector3(900f, 380f, 0f), new Vector3(0f, 380f, 0f) });
				navMesh.AddLink(0, 1);
				navMesh.AddPortal(0, 1, new Vector3(0f, -380f, 0f), new Vector3(0f, -100f, 0f));
				ScaleSystem scale = (ScaleSystem)UnityEngine.Object.FindObjectOfType(typeof(ScaleSystem));
				scale.AddZone(new Vector3[] { new Vector3(-915f, -384f, 0f), new Vector3(-915f, 384f, 0f), new Vector3(915f, 384f, 0f), new Vector3(915f, -384f, 0f) });
				scale.mZones[0].mInfluences = new float[] { 1f, 0.5f, 0.5f, 1f };
			});
			CharacterController2D player = CharacterController2D.GetCharacter();
			float startScale = player.transform.localScale.x;

			Click(new Vector3(400f, 200f, 0f));
			List<string> clips = new List<string>();
			for (int i = 0; i < 450; i++)
			{
				Assert.NotEqual(-1, NavMeshStructure.IsPointOverPolygon(player.transform.position));
				if (clips.Count == 0 || clips[clips.Count - 1] != player.mAnimatedSprite.CurrentClip.name)
					clips.Add(player.mAnimatedSprite.CurrentClip.name);
				Engine.Frame();
			}

			Near(new Vector2(400f, 200f));
			Assert.Equal("IdleBack", clips[clips.Count - 1]);
			Assert.All(clips.GetRange(0, clips.Count - 1), c => Assert.Matches("^(WalkRight|DiagonalUpRight)$", c));
			Assert.Equal(1f - 0.5f * 134f / 768f, startScale, 3);
			Assert.Equal(1f - 0.5f * 584f / 768f, player.transform.localScale.x, 3);
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}

		// Path finding around a forbidden area: the walk to a point behind it goes round it, and the walk to a point
		// inside it stops at its border.
		[Theory]
		[InlineData(600f, -250f)]
		[InlineData(0f, -250f)]
		public void WalkGoesRoundAForbiddenArea(float x, float y)
		{
			ForbiddenArea area = new ForbiddenArea(new Vector2(100f, -150f), new Vector2(-100f, -350f));
			Start(level => ((ForbiddenAreasManager)UnityEngine.Object.FindObjectOfType(typeof(ForbiddenAreasManager))).mAreas = new ForbiddenArea[] { area });

			Click(new Vector3(x, y, 0f));
			for (int i = 0; i < 450; i++)
			{
				Assert.False(area.IsInside(CharacterController2D.GetCharacter().transform.position));
				Engine.Frame();
			}
			Near(new Vector2(x, y), area.IsInside(new Vector3(x, y, 0f)) ? 200f : 2f);
		}

		// Job 9: the hover name of a hotspot on the cursor, its aid marker while the aid key is down, and a click on it:
		// the first event that passes its conditions runs its action tree and counts the run, kept in the saved state.
		[Fact]
		public void ClickAHotspot()
		{
			Start(level => Zone<InteractiveZone>("window", new Vector3(300f, 0f, 50f), 102, 1, 2),
				Event(1, When(new InteractionModeCondition(InteractionModeCondition.ConditionMode.NORMAL), new EventCondition()), Set("first")),
				Event(2, When(new InteractionModeCondition(InteractionModeCondition.ConditionMode.NORMAL)), Set("again")));
			Persistence.GetEvent(1).mSimultaneousActions[0].mNextActions = new IAction[] { Set("a"), Set("b") };
			IZonesManager.GetIZonesManager().SetAidAvailability(true);
			Point(new Vector3(300f, 0f, 0f));
			Assert.Equal("Window", Cursor.GetCursor().mTextMesh.text);
			Renderer aid = GameObject.Find("BasicZoneGizmo(Clone)_window_window").renderer;
			Input.SetKey(KeyCode.Space, true);
			Engine.Frame();
			Assert.True(aid.enabled);
			Input.SetKey(KeyCode.Space, false);
			Engine.Frame();
			Assert.False(aid.enabled);

			Click(new Vector3(300f, 0f, 0f));
			Engine.Run(1f);
			Assert.True(GameData.IsSetVariable("first") && GameData.IsSetVariable("a") && GameData.IsSetVariable("b"));
			Assert.False(GameData.IsSetVariable("again"));
			Assert.Equal(1, SaveGameManager.GetInt(IEvent.GetPrefix(false, 1, true) + "_ex", -1));
			Click(new Vector3(300f, 0f, 0f));
			Engine.Run(1f);
			Assert.True(GameData.IsSetVariable("again"));
			Near(new Vector2(-400f, -250f));
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}

		// Job 10: a right click on a hotspot opens the verb menu; Talk, which none of its events answers, does nothing;
		// Use walks the player closer and runs the use event; Look runs the look event where he stands; a right click on
		// the floor or on a door opens no menu.
		[Fact]
		public void VerbMenu()
		{
			Start(level => {
				InteractiveZone box = Zone<InteractiveZone>("box", new Vector3(300f, 0f, 50f), 102, 1, 2);
				box.mGoToPickPosition = new Vector3(300f, -250f, 50f);
				box.mGoToLook = false;
				Zone<Portal>("door", new Vector3(-600f, 0f, 50f), 101);
			},
				Event(1, When(new InteractionModeCondition(InteractionModeCondition.ConditionMode.LOOK)), Set("looked")),
				Event(2, When(new InteractionModeCondition(InteractionModeCondition.ConditionMode.USE)), Set("used")));
			Camera hud = GameObject.FindGameObjectWithTag("HudCamera").camera;
			Click(new Vector3(300f, 0f, 0f), 1);
			Assert.True(ActionMenu.IsOpen());
			Click(GameObject.Find("Talk").transform.position, 0, hud);
			Assert.True(ActionMenu.IsOpen());
			Click(GameObject.Find("Use").transform.position, 0, hud);
			Assert.False(ActionMenu.IsOpen());
			Engine.Run(10f);
			Near(new Vector2(250f, -250f));
			Assert.True(GameData.IsSetVariable("used"));

			Click(new Vector3(300f, 0f, 0f), 1);
			Click(GameObject.Find("Look").transform.position, 0, hud);
			Engine.Run(1f);
			Assert.True(GameData.IsSetVariable("looked"));
			Near(new Vector2(250f, -250f));
			foreach (Vector3 nothing in new Vector3[] { new Vector3(0f, -300f, 0f), new Vector3(-600f, 0f, 0f) })
			{
				Click(nothing, 1);
				Assert.False(ActionMenu.IsOpen());
			}
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}

		// Job 16 (issue 6's Portal): a click on a door walks the player to it and fades out with the door opening; GameData
		// loads the door's next level, where the door closes, the fade goes and the player stands at the spawn point kept
		// for the level he came from.
		[Fact]
		public void LeavingByADoor()
		{
			Start(level => {
				if (level == "opening")
				{
					Portal door = Zone<Portal>("door", new Vector3(600f, 0f, 50f), 101);
					door.mNextLevel = "street";
					door.mGoToPickPosition = new Vector3(600f, -250f, 20f);
					door.mOpenSound = new AudioClip { name = "door opens" };
					door.mCloseSound = new AudioClip { name = "door closes" };
				}
				else
					GameObject.Find("GameManager").GetComponent<SpawnPointData>().mSpawnPoints = new SpawnPointData.SpawnPointConfig[] {
						new SpawnPointData.SpawnPointConfig { mLevelFrom = "opening", mSpawnPoint = new Vector3(200f, -300f, 0f) } };
			});
			Click(new Vector3(600f, 0f, 0f));
			Vector2 atDoor = Player();
			for (int i = 0; i < 600 && Application.loadedLevelName == "opening"; i++)
			{
				atDoor = Player();
				Engine.Frame();
			}
			Assert.True(Vector2.Distance(atDoor, new Vector2(580f, -250f)) < 2f);
			Near(new Vector2(200f, -300f));
			Assert.True(SecondaryCamera.sInstance.mvFadeMaterial.color.a > 0f);
			Engine.Run(3f);

			Assert.Equal(0f, SecondaryCamera.sInstance.mvFadeMaterial.color.a);
			Assert.Equal("opening", GameData.GetInstance().mLastLevel);
			int open = sLines.IndexOf("sound: door opens");
			Assert.True(open >= 0 && open < sLines.IndexOf("scene: street") && sLines.IndexOf("scene: street") < sLines.IndexOf("sound: door closes"));
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}

		// Job 17: the classic cursor turns into the door pointer, named, over a door, and a click listener set on it takes a
		// click instead of the hotspot; the casual cursor, once switched on, talks to an NPC on a left click,
		// looks at a hotspot on a right click and uses it on a left click, the player walking closer.
		[Fact]
		public void ClassicAndCasualCursor()
		{
			InteractionModeCondition.ConditionMode[] modes = { InteractionModeCondition.ConditionMode.NORMAL,
				InteractionModeCondition.ConditionMode.USE, InteractionModeCondition.ConditionMode.LOOK, InteractionModeCondition.ConditionMode.TALK };
			IEvent[] events = new IEvent[modes.Length];
			for (int i = 0; i < modes.Length; i++)
				events[i] = Event(i + 1, When(new InteractionModeCondition(modes[i])), Set(modes[i].ToString()));
			Start(level => {
				InteractiveZone box = Zone<InteractiveZone>("box", new Vector3(300f, 0f, 50f), 102, 1, 2, 3);
				box.mGoToPickPosition = new Vector3(300f, -250f, 50f);
				box.mGoToLook = false;
				Zone<Portal>("door", new Vector3(-600f, 0f, 50f), 101).mCursorRotation = 90f;
				Zone<NPC>("bum", new Vector3(0f, 200f, 50f), 102, 4);
			}, events);
			Cursor classic = Cursor.GetCursor();
			Point(new Vector3(-600f, 0f, 0f));
			Assert.Equal("Door", classic.mTextMesh.text);
			Assert.True(classic.mSprite.IsPlaying("Puerta"));
			Assert.Equal(90f, classic.mSprite.transform.rotation.eulerAngles.z, 3);
			Listener listener = classic.gameObject.AddComponent<Listener>();
			Cursor.SetCursorEventListener(listener);
			Click(new Vector3(300f, 0f, 0f));
			Assert.Equal("box NORMAL", listener.Heard());
			Assert.False(GameData.IsSetVariable("NORMAL"));
			Cursor.RemoveCursorEventListener();

			Cursor.SetCurrentCursor(false);
			Cursor casual = Cursor.GetCursor();
			Assert.IsType<CasualCursor>(casual);
			Point(new Vector3(0f, 200f, 0f));
			Assert.Equal("Puntero Casual Hablar LOW", casual.mSprite.CurrentSprite.name);
			Click(new Vector3(0f, 200f, 0f));
			Click(new Vector3(300f, 0f, 0f), 1);
			Engine.Run(1f);
			Assert.True(GameData.IsSetVariable("TALK") && GameData.IsSetVariable("LOOK"));
			Near(new Vector2(-400f, -250f));
			Click(new Vector3(300f, 0f, 0f));
			Engine.Run(10f);
			Near(new Vector2(250f, -250f));
			Assert.True(GameData.IsSetVariable("USE"));
			Assert.False(GameData.IsSetVariable("NORMAL"));
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}
	}
}
