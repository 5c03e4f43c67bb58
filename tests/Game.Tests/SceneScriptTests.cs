using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Job 22: the scene scripts that LevelAction SEND_MESSAGE ("Object/Method/args") and the multiplexer start.
	public class SceneScriptTests
	{
		// Every handler of the build is what SendMessage reaches by its name: one MessageParameters (the form LevelAction
		// and MuxDefaultAnimation hand over, the callback in it) on a scene object, and no other one-argument method of
		// that name beside it. A Run... method that takes one argument of another kind (not a delegate nor a coroutine's)
		// would be a handler that can't be joined.
		[Fact]
		public void EveryHandlerTakesTheFormSendMessageHandsIt()
		{
			Type form = typeof(MessageInfo.MessageParameters);
			BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			int handlers = 0;
			foreach (Type type in typeof(LevelAction).Assembly.GetTypes())
				foreach (MethodInfo m in type.GetMethods(all | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (!ps.Any(p => p.ParameterType == form) && !(m.Name.StartsWith("Run") && ps.Length == 1
						&& !typeof(Delegate).IsAssignableFrom(ps[0].ParameterType) && m.ReturnType != typeof(IEnumerator)))
						continue;
					string where = type.Name + "." + m.Name;
					Assert.True(typeof(MonoBehaviour).IsAssignableFrom(type) && !m.IsStatic, where + " is not on a scene object");
					Assert.True(ps.Length == 1 && ps[0].ParameterType == form, where + " doesn't take MessageParameters");
					Assert.True(type.GetMethods(all).Count(o => o.Name == m.Name && o.GetParameters().Length <= 1) == 1, where + " has a namesake");
					handlers++;
				}
			Assert.True(handlers >= 477, handlers + " handlers");
		}

		// A level file's event: SEND_MESSAGE to the cake script, then a variable. The script plays Randal's clip through the
		// 2D Toolkit stand-in (a placeholder clip: no art), calls the event back at the clip's end and the event goes on.
		[Fact]
		public void LevelFileSendMessageRunsAHandlerThatCallsTheEventBack()
		{
			List<string> lines = Start();
			CakeAnimations_5 cake = null;
			InteractiveZone squashed = null;
			LoadLevel("cake", () => {
				cake = Place<CakeAnimations_5>("Cake", c => {
					c.mRandalTiraTartaAnimatedSprite = Sprite("Throw", c.transform);
					c.mRandalTiraTartaAnimationName = "RandalTiraTarta";
					c.mTartaEspachurrada = squashed = Zone("tarta", false);
				});
			}, Event(1, new LevelAction("Cake/RunRandalThrowsCakeToFloor"), Set("caked")));

			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = true);
			Engine.Run(0.5f);
			Assert.True(cake.mRandalTiraTartaAnimatedSprite.IsPlaying("RandalTiraTarta"));
			Assert.False(ended);
			Engine.Run(1f);

			Assert.True(ended);
			Assert.True(GameData.IsSetVariable("caked"));
			Assert.True(squashed.mVisibility);
			Assert.False(cake.mRandalTiraTartaAnimatedSprite.renderer.enabled);
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		static List<string> Start()
		{
			World.Start();
			List<string> lines = new List<string>();
			Engine.Output = lines.Add;
			return lines;
		}

		// Loads a playing level whose events file holds these events and whose scene content these objects are.
		static void LoadLevel(string name, Action content, params IEvent[] events)
		{
			Host.LevelScene.RegisterPrefabs();
			Persistence file = Persistence.GetInstance(name, false);
			foreach (IEvent e in events)
				Persistence.AddEvent(e);
			Resources.Register("events/" + name, new TextAsset(file.WriteAll()));
			Host.LevelScene.Content = level => content();
			Application.LoadLevel(name);
			Engine.Frame();
			Host.LevelScene.Content = null;
			Engine.Run(0.5f);
		}

		// An event whose actions run one after the other.
		static IEvent Event(int id, params IAction[] actions)
		{
			for (int i = 0; i < actions.Length - 1; i++)
				actions[i].mNextActions = new IAction[] { actions[i + 1] };
			return new IEvent { mID = id, mSimultaneousActions = new IAction[] { actions[0] } };
		}

		static LevelAction Set(string variable)
		{
			return new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = variable };
		}

		static T Place<T>(string name, Action<T> setup) where T : Component
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			setup(c);
			go.SetActive(true);
			return c;
		}

		static tk2dAnimatedSprite Sprite(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			return go.AddComponent<tk2dAnimatedSprite>();
		}

		static InteractiveZone Zone(string id, bool visible)
		{
			return Place<InteractiveZone>(id, z => {
				z.mID = id;
				z.mShowAid = false;
				z.mEventsID = new int[0];
				z.mStatus = z.mVisibility = visible;
				z.gameObject.AddComponent<BoxCollider>();
			});
		}
	}
}
