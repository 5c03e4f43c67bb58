using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ActionTests
	{
		// Actions that run one after the other, each when the one before has ended.
		public static IAction Chain(params IAction[] actions)
		{
			for (int i = 0; i < actions.Length - 1; i++)
				actions[i].mNextActions = new IAction[] { actions[i + 1] };
			return actions[0];
		}

		// A scene object with its fields set before it wakes, as a scene load has it.
		public static T Place<T>(string name, Vector3 position, Action<T> setup) where T : Component
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.transform.position = position;
			setup(go.AddComponent<T>());
			go.SetActive(true);
			return go.GetComponent<T>();
		}

		// A playing level whose file, written by Persistence, holds these events; a narrator's line 1010001 in the text tables.
		public static List<string> StartLevel(string level, string narration, Action<string> content, params IEvent[] events)
		{
			World.Start();
			List<string> lines = new List<string>();
			Engine.Output = lines.Add;
			Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1", new TextAsset(
				"<textos><frase><id>1010001</id><codigo>N_1</codigo><personaje></personaje><texto>" + narration + "</texto></frase></textos>"));
			Load(level, content, events);
			Host.LevelScene.Content = null;
			Engine.Run(3f);
			return lines;
		}

		// Starts the program at a playing level whose file, written by Persistence, holds these events and whose scene content
		// this is.
		public static void Load(string level, Action<string> content, params IEvent[] events)
		{
			Persistence file = Persistence.GetInstance(level, false);
			foreach (IEvent e in events)
				Persistence.AddEvent(e);
			Resources.Register("events/" + level, new TextAsset(file.WriteAll()));
			Host.LevelScene.Content = content;
			Host.Program.Start(level);
		}

		// Job 19: an event of the level's file with an action of every kind, read back as written and run to its end.
		[Fact]
		public void LevelFileEventRunsEveryKindOfAction()
		{
			List<string> lines = StartLevel("actions", "Once upon a time", level => {
				Place<AnimationMux>("Mux", Vector3.zero, m => m.mAnimationConfigs = new AnimationConfig[] {
					new AnimationConfig { mCode = "wait", mMode = AnimationConfig.Mode.MuxWait, mParameters = "0.5" } });
				Place<InteractiveZone>("Door", new Vector3(500f, 0f, 0f), z => { z.mID = "door"; z.mShowAid = false; z.gameObject.AddComponent<BoxCollider>(); });
				Place<NPC>("Bum", new Vector3(-300f, -100f, 0f), n => { n.mID = "bum"; n.mShowAid = false; n.gameObject.AddComponent<BoxCollider>(); });
				Place<SoundReference>("Sounds", Vector3.zero, r => r.mSoundConfigs = new SoundReference.SoundConfigs[] {
					new SoundReference.SoundConfigs { mCode = "clang", mClip = new AudioClip { name = "clang.wav" } } });
			}, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { Chain(
				new CharacterAction(new Vector3(100f, -200f, 0f), CharacterAction.Mode.POSITION),
				new ControlAction(ControlAction.Mode.WAIT) { mEndWaitSeconds = 0.5f },
				new AnimationAction("wait") { mWaitForActionEnd = true },
				new CameraAction(true),
				new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "told" },
				new IZoneAction("door", false, IZoneAction.Mode.VISIBILITY),
				new DialogAction(1010001, "N_1", true, true) { mMode = DialogAction.Mode.FOREGROUND_PHRASE },
				new NPCAction("bum", new Vector3(300f, -100f, 0f)),
				new NavigationAction(NavigationAction.Mode.NAVMESH_LINK_STATUS, 0, false),
				new SoundSystemAction(-1, "clang"),
				new InputAction(true)) } });
			Assert.Equal(((TextAsset)Resources.Load("events/actions")).text, Persistence.GetInstance().WriteAll());

			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = !aborted);
			Engine.Run(6f);
			bool locked = InputManager.IsLocked(InputManager.LOCK_ACTION);
			InputManager.CleanInputLocks();

			Assert.True(ended);
			Assert.Equal<Vector2>(new Vector2(100f, -200f), CharacterController2D.GetCharacter().transform.position);
			Assert.True(CinematicCamera.IsEnabled());
			Assert.True(GameData.IsSetVariable("told"));
			Assert.False(IZonesManager.GetIZonesManager().GetZone("door").mVisibility);
			Assert.Contains("text: Once upon a time", lines);
			Assert.Equal<Vector2>(new Vector2(300f, -100f), IZonesManager.GetIZonesManager().GetZone("bum").transform.position);
			Assert.False(NavMeshStructure.GetCurrent().mPolygons[0].mIsActive);
			Assert.Contains("sound: clang.wav", lines);
			Assert.True(locked);
		}

		// Zone actions on a zone of another room keep its animation and position for when that room loads, and the event
		// goes on.
		[Fact]
		public void ZoneActionsOnAZoneOfAnotherRoom()
		{
			StartLevel("zones", "", null, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { Chain(
				new IZoneAction("shutter", 2, null, IZoneAction.Mode.ANIMATION),
				new IZoneAction("shutter", new Vector3(50f, 0f, 0f), 1f),
				new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "done" }) } });
			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = !aborted);
			Engine.Run(1f);

			Assert.True(ended && GameData.IsSetVariable("done"));
			Assert.Equal(2, InteractiveZone.GetZoneAnimation("shutter"));
			Assert.Equal(new Vector3(50f, 0f, 0f), InteractiveZone.GetZonePosition("shutter"));
		}

		// A zone animation that an action waits for ends that action once: a later animation of the zone doesn't run what
		// followed it again.
		[Fact]
		public void ZoneAnimationEndsItsActionOnce()
		{
			StartLevel("animations", "", level => Place<InteractiveZone>("Door", new Vector3(500f, 0f, 0f), z => {
					z.mID = "door"; z.mShowAid = false; z.gameObject.AddComponent<tk2dAnimatedSprite>(); }),
				new IEvent { mID = 1, mSimultaneousActions = new IAction[] { Chain(
					new IZoneAction("door", 0, null, IZoneAction.Mode.ANIMATION) { mWaitForActionEnd = true },
					new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "opened" }) } },
				new IEvent { mID = 2, mSimultaneousActions = new IAction[] { new IZoneAction("door", 1, null, IZoneAction.Mode.ANIMATION) } });
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => { });
			Engine.Run(2f);
			Assert.True(GameData.IsSetVariable("opened"));
			GameData.UnsetVariable("opened");

			Persistence.GetEvent(2).ExecuteActions(IEvent.EventMode.NORMAL, aborted => { });
			Engine.Run(2f);
			Assert.False(GameData.IsSetVariable("opened"));
		}

		// An animation of the player that an action waits for ends that action once: his walk after it doesn't run what
		// followed it again.
		[Fact]
		public void PlayerAnimationEndsItsActionOnce()
		{
			StartLevel("shrug", "", null, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { Chain(
				new CharacterAction("Shrug", true) { mWaitForActionEnd = true },
				new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "shrugged" }) } });
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => { });
			Engine.Run(2f);
			Assert.True(GameData.IsSetVariable("shrugged"));
			GameData.UnsetVariable("shrugged");

			CharacterController2D.GetCharacter().ForceDestination(new Vector3(300f, -250f, 0f), true, false);
			Engine.Run(4f);
			Assert.False(GameData.IsSetVariable("shrugged"));
		}

		// The skip key ends a skippable (timed) line at once unless DISABLE_SKIP locked skipping; a scene skip (ActionRemoval
		// in a scene) ends what runs, applies what it skips and goes on from the scene's end marker to the event's end.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void PhraseAndSceneSkip(bool skipLocked)
		{
			StartLevel("skips", "Once upon a time there was a detective who had lost his way home", null,
				new IEvent { mID = 1, mSimultaneousActions = new IAction[] { Chain(
					new ControlAction(skipLocked ? ControlAction.Mode.DISABLE_SKIP : ControlAction.Mode.ENABLE_SKIP),
					new DialogAction(1010001, "N_1", true, false) { mMode = DialogAction.Mode.FOREGROUND_PHRASE, mEndWaitSeconds = 2f },
					new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "heard" },
					new ControlAction(ControlAction.Mode.WAIT) { mEndWaitSeconds = 10f },
					new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "skipped" },
					new ControlAction(ControlAction.Mode.SKIP_SCENE_END),
					new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "after" }) } });
			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = true);
			Engine.Run(0.5f);
			Input.SetKey(KeyCode.Comma, true);
			Engine.Frame();
			Input.SetKey(KeyCode.Comma, false);
			Engine.Run(0.5f);
			Assert.Equal(!skipLocked, GameData.IsSetVariable("heard"));

			Engine.Run(4f);
			Assert.False(GameData.IsSetVariable("skipped"));
			new GameObject("Removal").AddComponent<ActionRemoval>();
			Engine.Frame();
			Assert.True(GameData.IsSetVariable("skipped") && GameData.IsSetVariable("after") && ended);
			Assert.False(ActionManager.ActiveActionsExecuting());
		}

		// A level file read where decimals are written with a comma (a Spanish or German system): its vectors and numbers
		// read back as Persistence wrote them.
		[Fact]
		public void LevelFileVectorsReadBackUnderACommaCulture()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("es-ES");
			try
			{
				World.Start();
				Load("decimals", null, new IEvent { mID = 1, mConditions = new Condition[] { new PlayerCondition { mDistance = 12.5f } },
					mSimultaneousActions = new IAction[] { new NPCAction("bum", new Vector3(300.5f, -100.25f, 0f)) { mEndWaitSeconds = 0.5f },
						new CameraAction(Vector3.zero, 1.5f, 0.25f, 0f), new IZoneAction("door", Vector3.zero, 0.75f) } });
				Engine.Run(1f);
				IEvent read = Persistence.GetEvent(1);
				Assert.Equal(new Vector3(300.5f, -100.25f, 0f), ((NPCAction)read.mSimultaneousActions[0]).mPosition);
				Assert.Equal(new[] { 0.5f, 1.5f, 0.25f, 0.75f, 12.5f }, new[] { read.mSimultaneousActions[0].mEndWaitSeconds,
					((CameraAction)read.mSimultaneousActions[1]).mTime, ((CameraAction)read.mSimultaneousActions[1]).mZoom,
					((IZoneAction)read.mSimultaneousActions[2]).mFloat, ((PlayerCondition)read.mConditions[0]).mDistance });
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		// A scene skipped while the player walks a path leaves him at the path's end.
		[Fact]
		public void SceneSkipDuringAPath()
		{
			StartLevel("path", "", null, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { Chain(
				new CharacterAction(new Vector3[] { new Vector3(-100f, -250f, 0f), new Vector3(100f, -250f, 0f) }) { mEndWaitSeconds = 5f },
				new ControlAction(ControlAction.Mode.SKIP_SCENE_END)) } });
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => { });
			Engine.Run(0.2f);
			new GameObject("Removal").AddComponent<ActionRemoval>();
			Engine.Frame();

			Assert.Equal<Vector2>(new Vector2(100f, -250f), CharacterController2D.GetCharacter().transform.position);
		}

		// A line skipped while the player walks a path that the event waits for, and a timed wait runs beside them, leaves
		// him at the path's end and ends the wait, and the event goes on from there to its end.
		[Fact]
		public void LineSkipDuringAWaitedPath()
		{
			StartLevel("walk", "Once upon a time", null, new IEvent { mID = 1, mSimultaneousActions = new IAction[] {
				Chain(new CharacterAction(new Vector3[] { new Vector3(-100f, -250f, 0f), new Vector3(100f, -250f, 0f) }) { mWaitForActionEnd = true },
					new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "arrived" }),
				Chain(new ControlAction(ControlAction.Mode.WAIT) { mEndWaitSeconds = 3f },
					new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "waited" }),
				new DialogAction(1010001, "N_1", true, false) { mMode = DialogAction.Mode.FOREGROUND_PHRASE, mEndWaitSeconds = 2f } } });
			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = true);
			Engine.Run(0.2f);
			Input.SetKey(KeyCode.Comma, true);
			Engine.Frame();
			Input.SetKey(KeyCode.Comma, false);
			Engine.Run(0.5f);

			Assert.Equal<Vector2>(new Vector2(100f, -250f), CharacterController2D.GetCharacter().transform.position);
			Assert.True(GameData.IsSetVariable("arrived") && GameData.IsSetVariable("waited") && ended);
		}
	}
}
