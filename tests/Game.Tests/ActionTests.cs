using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class ActionTests
	{
		readonly ITestOutputHelper mOut;
		public ActionTests(ITestOutputHelper o) { mOut = o; }

		// Actions that run one after the other, each when the one before has ended.
		static IAction Chain(params IAction[] actions)
		{
			for (int i = 0; i < actions.Length - 1; i++)
				actions[i].mNextActions = new IAction[] { actions[i + 1] };
			return actions[0];
		}

		static T Place<T>(string name, Vector3 position, Action<T> setup) where T : Component
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.transform.position = position;
			setup(go.AddComponent<T>());
			go.SetActive(true);
			return go.GetComponent<T>();
		}

		// Job 19: an event of the level's file with an action of every kind, run to its end in the playing level.
		[Fact]
		public void LevelFileEventRunsEveryKindOfAction()
		{
			World.Start();
			List<string> lines = new List<string>();
			Engine.Output = l => { lines.Add(l); mOut.WriteLine(l); };
			Host.LevelScene.RegisterPrefabs();
			Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1",
				new TextAsset("<textos><frase><id>1010001</id><codigo>N_1</codigo><personaje></personaje><texto>Once upon a time</texto></frase></textos>"));

			Persistence file = Persistence.GetInstance("actions", false);
			Persistence.AddEvent(new IEvent { mID = 1, mSimultaneousActions = new IAction[] { Chain(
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
			string written = file.WriteAll();
			Resources.Register("events/actions", new TextAsset(written));

			Host.LevelScene.Content = level => {
				Place<AnimationMux>("Mux", Vector3.zero, m => m.mAnimationConfigs = new AnimationConfig[] {
					new AnimationConfig { mCode = "wait", mMode = AnimationConfig.Mode.MuxWait, mParameters = "0.5" } });
				Place<InteractiveZone>("Door", new Vector3(500f, 0f, 0f), z => { z.mID = "door"; z.mShowAid = false; z.mEventsID = new int[0]; z.gameObject.AddComponent<BoxCollider>(); });
				Place<NPC>("Bum", new Vector3(-300f, -100f, 0f), n => { n.mID = "bum"; n.mShowAid = false; n.mEventsID = new int[0]; n.gameObject.AddComponent<BoxCollider>(); });
				Place<SoundReference>("Sounds", Vector3.zero, r => r.mSoundConfigs = new SoundReference.SoundConfigs[] {
					new SoundReference.SoundConfigs { mCode = "clang", mClip = new AudioClip { name = "clang.wav" } } });
			};
			Application.LoadLevel("actions");
			Engine.Frame();
			Engine.Run(3f);
			Assert.Equal(written, Persistence.GetInstance().WriteAll());

			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = !aborted);
			Engine.Run(6f);
			Host.LevelScene.Content = null;

			Assert.True(ended);
			Assert.Equal<Vector2>(new Vector2(100f, -200f), CharacterController2D.GetCharacter().transform.position);
			Assert.True(CinematicCamera.IsEnabled());
			Assert.True(GameData.IsSetVariable("told"));
			Assert.False(IZonesManager.GetIZonesManager().GetZone("door").mVisibility);
			Assert.Contains("text: Once upon a time", lines);
			Assert.Equal<Vector2>(new Vector2(300f, -100f), IZonesManager.GetIZonesManager().GetZone("bum").transform.position);
			Assert.False(NavMeshStructure.GetCurrent().mPolygons[0].mIsActive);
			Assert.Contains("sound: clang.wav", lines);
			Assert.True(InputManager.IsLocked(InputManager.LOCK_ACTION));
		}

		[Fact]
		public void SkipScratch()
		{
			World.Start();
			List<string> lines = new List<string>();
			Engine.Output = l => { lines.Add(l); mOut.WriteLine(Time.time + " " + l); };
			Host.LevelScene.RegisterPrefabs();
			Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1",
				new TextAsset("<textos><frase><id>1010001</id><codigo>N_1</codigo><personaje></personaje><texto>Once upon a time there was a detective who had lost his way home</texto></frase></textos>"));
			Persistence file = Persistence.GetInstance("skips", false);
			Persistence.AddEvent(new IEvent { mID = 1, mSimultaneousActions = new IAction[] { Chain(
				new DialogAction(1010001, "N_1", true, true) { mMode = DialogAction.Mode.FOREGROUND_PHRASE },
				new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "heard" },
				new ControlAction(ControlAction.Mode.WAIT) { mEndWaitSeconds = 10f },
				new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "inScene" },
				new ControlAction(ControlAction.Mode.SKIP_SCENE_END),
				new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "after" }) } });
			Resources.Register("events/skips", new TextAsset(file.WriteAll()));
			Application.LoadLevel("skips");
			Engine.Frame();
			Engine.Run(3f);
			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = true);
			Engine.Run(0.5f);
			mOut.WriteLine("heard " + GameData.IsSetVariable("heard"));
			Input.SetKey(KeyCode.Comma, true);
			Engine.Frame();
			Input.SetKey(KeyCode.Comma, false);
			Engine.Run(0.5f);
			mOut.WriteLine("heard " + GameData.IsSetVariable("heard") + " inScene " + GameData.IsSetVariable("inScene"));
			new GameObject("r").AddComponent<ActionRemoval>();
			Engine.Run(0.5f);
			mOut.WriteLine("ended " + ended + " inScene " + GameData.IsSetVariable("inScene") + " after " + GameData.IsSetVariable("after") + " running " + ActionManager.ActiveActionsExecuting());
		}

		[Fact]
		public void Scratch()
		{
			World.Start();
			Persistence p = Persistence.GetInstance("scratch", false);
			IEvent e = new IEvent();
			e.mID = 5;
			CharacterAction ca = new CharacterAction(new Vector3(1, 2, 3), CharacterAction.Mode.DESTINATION, true);
			ca.mNextActions = new IAction[] { new ControlAction(ControlAction.Mode.START_EVENT, 7), new AnimationAction("anim") };
			e.mSimultaneousActions = new IAction[] {
				ca,
				new CameraAction(new Vector3(4, 5, 0), 2f, 0.5f, 0.25f),
				new InputAction(true),
				new LevelAction("Obj/RunThing/a/b"),
				new IZoneAction("zone", "param", "value"),
				new DialogAction(1234, "code", true, true),
				new NPCAction("npc", "anim", NPCAction.Mode.PUPPET_ANIM),
				new NPCAction("npc", new Vector3(1,1,1)),
				new NavigationAction(NavigationAction.Mode.FORBIDDEN_AREA_STATUS, 3, true),
				new SoundSystemAction(-1, "clip"),
				new SoundSystemAction(SoundSystemAction.Mode.STOPMUSIC),
			};
			Persistence.AddEvent(e);
			string xml = p.WriteAll();
			mOut.WriteLine(xml);
			Resources.Register("events/scratch", new TextAsset(xml));
			Persistence q = Persistence.GetInstance("scratch", false);
			q.ReadAll();
			IEvent r = Persistence.GetEvent(5);
			string xml2 = q.WriteAll();
			mOut.WriteLine(xml2 == xml ? "SAME" : xml2);
		}
	}
}
