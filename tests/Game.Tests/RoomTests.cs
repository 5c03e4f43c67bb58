using System;
using System.Collections.Generic;
using System.Reflection;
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
			ActionTests.Load("opening", content, events);
			Engine.Run(2f);
		}

		// An event whose actions run one after the other, under these conditions.
		static IEvent Event(int id, Condition[] conditions, params IAction[] actions)
		{
			return new IEvent { mID = id, mConditions = conditions, mSimultaneousActions = new IAction[] { ActionTests.Chain(actions) } };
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

		// The level's spawn points (SpawnPointData), for the levels (or doors, metro stops) the player comes from.
		static void Spawn(string from, Vector3 at, string from2 = "", Vector3 at2 = default(Vector3))
		{
			GameObject.Find("GameManager").GetComponent<SpawnPointData>().mSpawnPoints = new SpawnPointData.SpawnPointConfig[] {
				new SpawnPointData.SpawnPointConfig { mLevelFrom = from, mSpawnPoint = at },
				new SpawnPointData.SpawnPointConfig { mLevelFrom = from2, mSpawnPoint = at2 } };
		}

		// From now on the scene of this name is not a room (no GameManager) but the host's cameras, the HUD's fade and
		// texts, and this content; the other scenes are the host's.
		static void Scene(string name, Action content)
		{
			Engine.SceneBuilder = scene => {
				if (scene != name)
				{
					Host.Scenes.Build(scene);
					return;
				}
				typeof(Host.LevelScene).GetMethod("BuildCameras", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
				content();
			};
		}

		// A line of the story texts (phrase 1010001, N_1) and its voice.
		static void Text(string text)
		{
			Resources.Register("Audio/" + LanguageManager.SGetAudioLanguageString() + "/N_1", new AudioClip { name = "N_1" });
			Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1", new TextAsset(
				"<textos><frase><id>1010001</id><codigo>N_1</codigo><personaje></personaje><texto>" + text + "</texto></frase></textos>"));
		}

		static Vector3[] Square(float x, float y, float halfWidth, float halfHeight)
		{
			return new Vector3[] { new Vector3(x - halfWidth, y - halfHeight, 0f), new Vector3(x + halfWidth, y - halfHeight, 0f),
				new Vector3(x + halfWidth, y + halfHeight, 0f), new Vector3(x - halfWidth, y + halfHeight, 0f) };
		}

		// The metro map scene with this stop: its sticker at 400 100 and the map's outline round the middle of the screen.
		static void MetroScene(MetroDestination stop)
		{
			GameObject sticker = new GameObject("Sticker");
			sticker.transform.parent = stop.transform;
			sticker.AddComponent<tk2dAnimatedSprite>().SetSprite("Street");
			MetroSticker metroSticker = sticker.AddComponent<MetroSticker>();
			metroSticker.mID = stop.mID;
			metroSticker.mVertices = Square(400f, 100f, 50f, 50f);
			GameObject map = new GameObject("Metro");
			map.SetActive(false);
			MetroController metro = map.AddComponent<MetroController>();
			metro.mVertices = Square(0f, 0f, 600f, 300f);
			metro.mMetroMusic = new AudioClip { name = "metro" };
			map.SetActive(true);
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
				GameObject.Find("GameManager").GetComponent<LoadEventsHolder>().mEventIDs = level == "opening" ? new int[] { 1 } : new int[0];
				Spawn("street", new Vector3(500f, -300f, 0f));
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
		// line leaving it), in the walk animations that the host prints, scaled by the depth zone, to the point clicked.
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
			for (int i = 0; i < 450; i++)
			{
				Assert.NotEqual(-1, NavMeshStructure.IsPointOverPolygon(player.transform.position));
				Engine.Frame();
			}

			Near(new Vector2(400f, 200f));
			List<string> walk = sLines.FindAll(l => l.StartsWith("player: "));
			Assert.StartsWith("player: IdleBack (", walk[walk.Count - 1]);
			Assert.All(walk.GetRange(0, walk.Count - 1), c => Assert.Matches("^player: (WalkRight|DiagonalUpRight) ", c));
			Assert.Equal(1f - 0.5f * 134f / 768f, startScale, 3);
			Assert.Equal(1f - 0.5f * 584f / 768f, player.transform.localScale.x, 3);
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}

		// Deleting a polygon of the navmesh (as the navmesh editor does) renumbers the links of the others: the floor,
		// linked to the deleted polygon and to the one after it, keeps its link to that one.
		[Fact]
		public void DeletingANavMeshPolygonKeepsTheLinkAfterIt()
		{
			Start(null);
			NavMeshStructure navMesh = NavMeshStructure.GetCurrent();
			navMesh.AddPolygon(Square(0f, 500f, 100f, 100f));
			navMesh.AddPolygon(Square(300f, 500f, 100f, 100f));
			navMesh.AddLink(0, 1);
			navMesh.AddLink(0, 2);
			navMesh.DeletePolygon(1);
			Assert.Equal(1, navMesh.mPolygons[0].GetNumberOfLinks());
			Assert.Equal(1, navMesh.mPolygons[0].GetLinkAt(0));
		}

		// Skins: a hat put on while Randal talks; his talk ends, another comes and goes; the hat taken off as he walks
		// shows his own walking sprite again, not his talking body.
		[Fact]
		public void SkinTakenOffAfterTalks()
		{
			Func<Transform, BodyExpression> Body = owner => {
				BodyExpression body = SpeechTests.Body(owner);
				body.GetComponentInChildren<FacialExpression>().mEyesTransform = body.GetComponentInChildren<PupilControl>().transform;
				return body;
			};
			Start(level => {
				CharacterController2D randal = GameObject.Find("Randal").GetComponent<CharacterController2D>();
				randal.mBodyExpression = Body(randal.transform);
				randal.mBodyExpressionBack = Body(randal.transform);
				tk2dAnimatedSprite hatSprite = new GameObject("HatSprite").AddComponent<tk2dAnimatedSprite>();
				hatSprite.transform.parent = randal.transform;
				randal.gameObject.AddComponent<SkinSwitch>().mSkins = new CharacterController2D.Skin[] { new CharacterController2D.Skin {
					mName = "hat", mAnimName = "", mAnimNameInv = "", mAnimationSprite = hatSprite,
					mBodyExpression = Body(randal.transform), mBodyExpressionBack = Body(randal.transform) } };
			});
			CharacterController2D player = CharacterController2D.GetCharacter();
			BodyExpression body = player.mBodyExpression;
			Renderer walk = player.mAnimationMgr.mAnimatedSprite.renderer;
			player.FastPuppetSwitch(true);
			player.GetComponent<SkinSwitch>().SetSkin("hat");
			player.FastPuppetSwitch(false);
			Engine.Run(0.5f);
			player.FastPuppetSwitch(true);
			Engine.Run(0.5f);
			player.FastPuppetSwitch(false);
			Engine.Run(0.5f);

			player.GetComponent<SkinSwitch>().SetSkin("original");
			Engine.Run(0.5f);
			Assert.True(walk.enabled);
			Assert.False(body.gameObject.activeSelf);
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
			IEvent first = Event(1, When(new InteractionModeCondition(InteractionModeCondition.ConditionMode.NORMAL), new EventCondition()), Set("first"));
			first.mSimultaneousActions[0].mNextActions = new IAction[] { Set("a"), Set("b") };
			Start(level => Zone<InteractiveZone>("window", new Vector3(300f, 0f, 50f), 102, 1, 2),
				first, Event(2, When(new InteractionModeCondition(InteractionModeCondition.ConditionMode.NORMAL)), Set("again")));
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

		// Job 16: the player walking into an exit trigger leaves the room for the trigger's level.
		[Fact]
		public void ExitTrigger()
		{
			Start(level => {
				if (level != "opening")
					return;
				GameObject exit = new GameObject("Exit");
				exit.transform.position = new Vector3(300f, -250f, 0f);
				BoxCollider box = exit.AddComponent<BoxCollider>();
				box.size = new Vector3(100f, 400f, 1f);
				box.isTrigger = true;
				exit.AddComponent<RoomChangeTrigger>().mSceneLevel = "street";
			});
			Engine.Run(2f);
			Assert.Equal("opening", Application.loadedLevelName);
			Click(new Vector3(600f, -250f, 0f));
			Engine.Run(10f);
			Assert.Equal("street", Application.loadedLevelName);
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
				Spawn("opening", new Vector3(200f, -300f, 0f));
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

		// Job 16's metro map: a door into the metro shows the map; a click on a stop takes the player to its level, where
		// he stands at the spawn point for that stop; a click off the map takes him back, to the spawn point for the door.
		[Theory]
		[InlineData(400f, 100f, "street", 100f)]
		[InlineData(800f, 0f, "opening", -700f)]
		public void MetroMap(float x, float y, string arrival, float spawnX)
		{
			Start(level => {
				if (level == "opening")
				{
					Portal door = Zone<Portal>("metroDoor", new Vector3(600f, 0f, 50f), 101);
					door.mNextLevel = "metro";
					door.mGoToPick = false;
				}
				Spawn("metroDoor", new Vector3(-700f, -300f, 0f), "StreetStop", new Vector3(100f, -300f, 0f));
			});
			Scene("metro", () => {
				MetroDestination stop = new GameObject("StreetStop").AddComponent<MetroDestination>();
				stop.mDestinationLevel = "street";
				MetroScene(stop);
			});
			Click(new Vector3(600f, 0f, 0f));
			Engine.Run(3f);
			Assert.Equal("metro", Application.loadedLevelName);
			Point(new Vector3(400f, 100f, 0f));
			Assert.Equal("StreetH", GameObject.Find("Sticker").GetComponent<tk2dAnimatedSprite>().CurrentSprite.name);
			Click(new Vector3(x, y, 0f));
			Engine.Run(3f);

			Assert.Equal(arrival, Application.loadedLevelName);
			Near(new Vector2(spawnX, -300f));
			Assert.Contains("sound: metro", sLines);
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}

		// An event of a level that opens a blocked metro stop and shows its hidden sticker (NavigationAction MAP_BLOCK,
		// MAP_STICKER): on the map a click on the stop takes the player there.
		[Fact]
		public void MetroStopOpenedByAnEvent()
		{
			Start(null, Event(1, null, new NavigationAction(NavigationAction.Mode.MAP_BLOCK, 3, false), new NavigationAction(NavigationAction.Mode.MAP_STICKER, 3, true)));
			Scene("metro", () => {
				MetroDestination stop = new GameObject("StreetStop").AddComponent<MetroDestination>();
				stop.mID = 3;
				stop.mIsBlocked = true;
				stop.mIsVisible = false;
				stop.mDestinationLevel = "street";
				MetroScene(stop);
			});
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => { });
			GameData.ChangeLevel("metro");
			Engine.Run(3f);
			Click(new Vector3(400f, 100f, 0f));
			Engine.Run(3f);

			Assert.Equal("street", Application.loadedLevelName);
		}

		// Job 16's note: an event's NOTE action takes the player to the note, which shows its text and reads it aloud;
		// a click takes him back to the level, at the spawn point for the note. Issue 17: a replay log that can't be read
		// leaves the note its ordinary input.
		[Fact]
		public void Note()
		{
			Start(level => {
				Zone<InteractiveZone>("letter", new Vector3(300f, 0f, 50f), 102, 1);
				Spawn("nota", new Vector3(-700f, -300f, 0f));
			}, Event(1, null, new LevelAction { mMode = LevelAction.Mode.NOTE, mString = "1010001" }));
			Text("Meet me at midnight");
			GameConfiguration.SetString(InputMgrPlayer.kLogFileString, "missing.log");
			tk2dTextMesh text = null;
			Scene(LevelAction.kNoteLevel, () => {
				GameObject go = new GameObject("Note");
				go.SetActive(false);
				go.AddComponent<AudioSource>();
				NoteController note = go.AddComponent<NoteController>();
				note.mTextPrefab = text = new GameObject("Text").AddComponent<tk2dTextMesh>();
				note.mNoteTransform = go.transform;
				note.mTextCamera = new GameObject("TextCamera").AddComponent<Camera>();
				go.SetActive(true);
			});
			Click(new Vector3(300f, 0f, 0f));
			Engine.Run(3f);
			Assert.Equal(LevelAction.kNoteLevel, Application.loadedLevelName);
			Assert.Equal("Meet me at midnight", text.text);
			Assert.Contains("sound: N_1", sLines);
			Click(new Vector3(0f, 0f, 0f));
			Engine.Run(3f);

			Assert.Equal("opening", Application.loadedLevelName);
			Near(new Vector2(-700f, -300f));
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}

		// Job 7's day titles: a title scene (StartupCallejon; StartupCarcel after its video; StartupDespertador, by the
		// Monday) shows the day's text with its music, then GameData takes the player to the day's first level.
		[Theory]
		[InlineData(typeof(StartupCallejon))]
		[InlineData(typeof(StartupCarcel))]
		[InlineData(typeof(StartupDespertador))]
		public void DayTitle(Type kind)
		{
			Start(null);
			Text("Monday, 7 a.m.");
			tk2dTextMesh text = null;
			Scene("title", () => {
				GameObject go = Camera.main.gameObject;
				go.SetActive(false);
				text = new GameObject("Title").AddComponent<tk2dTextMesh>();
				go.AddComponent<AudioSource>();
				SecondaryCamera fade = (SecondaryCamera)UnityEngine.Object.FindObjectOfType(typeof(SecondaryCamera));
				AudioClip music = new AudioClip { name = "monday" };
				if (kind == typeof(StartupCallejon))
				{
					StartupCallejon title = go.AddComponent<StartupCallejon>();
					title.mSecondCamera = fade;
					title.mTextPrefab = text;
					title.mLevelText = 1010001;
					title.mMusic = music;
					title.mLevelName = "street";
				}
				else if (kind == typeof(StartupCarcel))
				{
					StartupCarcel title = go.AddComponent<StartupCarcel>();
					title.mSecondCamera = fade;
					title.mTextPrefab = text;
					title.mLevelText = 1010001;
					title.mMusic = music;
					title.mLevelName = "street";
					GameObject video = new GameObject("Video");
					video.SetActive(false);
					video.AddComponent<Camera>();
					video.AddComponent<AudioSource>();
					video.AddComponent<VideoPlayer>().mVideos = new VideoPlayer.VideoSetup[] {
						new VideoPlayer.VideoSetup { mName = "AZOTEA 3", mVideo = new MovieTexture { name = "AZOTEA 3" } } };
					video.SetActive(true);
				}
				else
				{
					StartupDespertador title = go.AddComponent<StartupDespertador>();
					title.mSecondCamera = fade;
					title.mTextPrefab = text;
					title.mLevelText = new int[] { 1010001 };
					title.mMusic = music;
					title.mFirstLevelName = new string[] { "street" };
					title.mSprite = new GameObject("Hand").AddComponent<tk2dAnimatedSprite>();
				}
				go.SetActive(true);
			});
			GameData.ChangeLevel("title");
			Engine.Run(5f);
			Assert.Equal("Monday, 7 a.m.", text.text);
			Assert.Contains("sound: monday", sLines);
			Engine.Run(10f);

			Assert.Equal("street", Application.loadedLevelName);
			Assert.Equal(1, GameData.GetMondayNumber());
			Assert.DoesNotContain(sLines, l => l.StartsWith("log: exception:"));
		}

		// The conditions events rest on, each kind checked against the game's state in a level: how often an event ran,
		// the interaction mode (one, either of two, several), a zone's state, the level and its variables (and, or, not),
		// the player's distance to a zone, the inventory, and how often a dialog option was chosen.
		[Fact]
		public void Conditions()
		{
			Start(level => Zone<InteractiveZone>("window", new Vector3(300f, 0f, 50f), 102), Event(1, null, Set("x")));
			Persistence.GetEvent(1).mTimesExecuted = 1;
			GameData.SetVariable("day");
			DialogOption option = new DialogOption { mTimesChosen = 2 };
			DialogManager.GetInstance().Startup(new Dialog[] { new Dialog(5, new DialogOption[] { option }, true, -1) });
			int lookOrUse = InteractionModeCondition.GetMask(new bool[] { false, true, true, false, false, false, false });
			var cases = new (bool, Condition, IEvent.EventMode)[] {
				(false, new EventCondition { mOwnerEvent = 1 }, IEvent.EventMode.NORMAL),
				(true, new EventCondition { mOwnerEvent = 1, mMode = EventCondition.ConditionMode.LESS_THAN_X_TIMES, mTimes = 2 }, IEvent.EventMode.NORMAL),
				(true, new InteractionModeCondition(InteractionModeCondition.ConditionMode.USE), IEvent.EventMode.USE),
				(false, new InteractionModeCondition(InteractionModeCondition.ConditionMode.USE), IEvent.EventMode.LOOK),
				(true, new InteractionModeCondition(InteractionModeCondition.ConditionMode.LOOK_OR_TALK), IEvent.EventMode.TALK),
				(true, new InteractionModeCondition(lookOrUse), IEvent.EventMode.LOOK),
				(false, new InteractionModeCondition(lookOrUse), IEvent.EventMode.TALK),
				(true, new IZoneCondition { mID = "window", mMode = IZoneCondition.ConditionMode.VISIBLE_ZONE }, IEvent.EventMode.NORMAL),
				(false, new IZoneCondition { mID = "window", mMode = IZoneCondition.ConditionMode.ENABLED_ZONE, mParameter = "0" }, IEvent.EventMode.NORMAL),
				(true, new LevelCondition { mMode = LevelCondition.ConditionMode.LEVEL, mLevelName = "opening" }, IEvent.EventMode.NORMAL),
				(true, new LevelCondition { mMode = LevelCondition.ConditionMode.VARIABLE_SET, mLevelName = "day && !night" }, IEvent.EventMode.NORMAL),
				(false, new LevelCondition { mMode = LevelCondition.ConditionMode.VARIABLE_SET, mLevelName = "night || dawn" }, IEvent.EventMode.NORMAL),
				(true, new LevelCondition { mMode = LevelCondition.ConditionMode.VARIABLE_SET, mLevelName = "night", mMonday = 0 }, IEvent.EventMode.NORMAL),
				(true, new PlayerCondition { mID = "window", mMode = PlayerCondition.ConditionMode.PLAYER_DISTANCE_HIGHER, mDistance = 700f }, IEvent.EventMode.NORMAL),
				(false, new PlayerCondition { mID = "window", mDistance = 700f }, IEvent.EventMode.NORMAL),
				(false, new InventoryCondition { mMode = InventoryCondition.ConditionMode.PLAYER_GOT_ITEM, mObjectID = "3" }, IEvent.EventMode.NORMAL),
				(true, new InventoryCondition { mMode = InventoryCondition.ConditionMode.PLAYER_GOT_ITEM, mObjectID = "-3" }, IEvent.EventMode.NORMAL),
				(true, new DialogCondition { mDialog = 5, mIntOptions = new int[] { 0, 1 }, mBoolean = true }, IEvent.EventMode.NORMAL),
				(false, new DialogCondition { mDialog = 5, mIntOptions = new int[] { 0, 1 } }, IEvent.EventMode.NORMAL) };
			foreach (var (expected, condition, mode) in cases)
				Assert.True(expected == condition.CheckCondition(mode), condition.GetDescription());
		}

		// A zone condition on a zone of another room reads the state kept for that zone, as enabled or hidden as it asks.
		[Fact]
		public void ZoneConditionsOnAZoneOfAnotherRoom()
		{
			Start(null);
			InteractiveZone.SetZoneStatus("shutter", true);
			InteractiveZone.SetZoneVisibility("shutter", false);

			Assert.False(new IZoneCondition { mID = "shutter", mMode = IZoneCondition.ConditionMode.ENABLED_ZONE, mParameter = "0" }.CheckCondition(IEvent.EventMode.NORMAL));
			Assert.True(new IZoneCondition { mID = "shutter", mMode = IZoneCondition.ConditionMode.VISIBLE_ZONE, mParameter = "0" }.CheckCondition(IEvent.EventMode.NORMAL));
		}
	}
}
