/*
 * Tests for the animation mux and keyframed cinematics. Each test builds its objects with the
 * helpers below, which go through ActionTests.Place. It then plays something: an event's
 * AnimationAction, an entry through AnimationMux.StaticPlay, or a KeyableController. The engine is
 * advanced with Engine.Run or Engine.Frame. Finally the test checks the callbacks, game variables,
 * transforms and output lines.
 */
using System;
using System.Collections.Generic;
using Keyframing;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CinematicTests
	{
		static T Place<T>(string name, Vector3 position, Action<T> setup) where T : Component
		{
			return ActionTests.Place(name, position, setup);
		}

		/// <summary>
		/// Keyframe in the z = 0 plane, turned only about z, at unit scale; for example Key(20f,
		/// 5f, 30f) sits at (20, 5, 0) turned 30 degrees.
		/// </summary>
		static CustomKeyFrame Key(float x, float y, float angle)
		{
			return new CustomKeyFrame { mPosition = new Vector3(x, y, 0f), mRotation = new Vector3(0f, 0f, angle), mScale = Vector3.one };
		}

		/// <summary>
		/// A null target leaves mTransform null, as entries such as sound, wait and macro pass no
		/// target.
		/// </summary>
		static AnimationConfig Config(string code, AnimationConfig.Mode mode, string parameters, Component target = null)
		{
			return new AnimationConfig { mCode = code, mMode = mode, mParameters = parameters, mTransform = target != null ? target.transform : null };
		}

		// A cut-out character: arms sprite, body and head, with one keyframed cinematic script.
		static CharacterCinematicInterface CutOut<T>(string name, string script, Action<T> setup) where T : CustomCinematicAnimation
		{
			// The animation goes on the character's own object, and setup runs before it is stored
			// as the only script config, under the given script name.
			return Place<CharacterCinematicInterface>(name, Vector3.zero, c => {
				c.mCharacterName = name;
				c.mBodyParts.mArmsControl = new GameObject("Arms").AddComponent<ArmsControl>();
				// The arms object gets an animated sprite next to its ArmsControl.
				c.mBodyParts.mArmsControl.gameObject.AddComponent<tk2dAnimatedSprite>();
				c.mBodyParts.mBody = new GameObject("Body").transform;
				T animation = c.gameObject.AddComponent<T>();
				setup(animation);
				c.mScriptConfigs = new CinematicInterface.CustomScriptConfig[] { new CinematicInterface.CustomScriptConfig { mCustomCinematic = animation, mCinematicName = script } };
			});
		}

		// Job 20: an event's AnimationAction plays a macro of the level's mux through each of its kinds, to the event's end.
		[Fact]
		public void MuxPlaysEveryKindInTurn()
		{
			// Declared outside the level callback so the assertions after the run can read the
			// built objects.
			KeyableElement sign = null;
			CharacterCinematicInterface sally = null;
			// StartLevel returns the engine's output lines, checked at the end for the sound
			// entry.
			List<string> lines = ActionTests.StartLevel("mux", "", level => {
				NPC murray = Place<NPC>("Murray", new Vector3(200f, -100f, 0f), n => {
					n.mID = "murray"; n.mShowAid = false;
					n.gameObject.AddComponent<BoxCollider>();
					n.gameObject.AddComponent<BotellazoPrimerPlano>().mAnimation = n.gameObject.AddComponent<tk2dAnimatedSprite>();
				});
				// The theater config ties the code "Botellazo" to Murray's transform, which the
				// "theater" entry names.
				GameObject.Find("CinematicsTheater").GetComponent<CinematicsTheater>().mConfigs = new CinematicsTheater.CinematicConfig[] {
					new CinematicsTheater.CinematicConfig { mTransform = murray.transform, mAnimationCode = "Botellazo", mAnimationClass = "BotellazoPrimerPlano" } };
				// The last of the three keys, at (20, 5), is the position asserted once the macro
				// has ended.
				sign = Place<KeyableElement>("Sign", Vector3.zero, k => k.mKeyframes = new CustomAnimationKF { mCKF = new[] { Key(0f, 0f, 0f), Key(10f, 0f, 0f), Key(20f, 5f, 30f) } });
				sally = CutOut<SallyIntroSwayBack>("Sally", "SwayBack", s => {
					s.mBody = s.gameObject.AddComponent<tk2dSprite>();
					// Two frames of data: the final body rotation of 10 and head position of (2,
					// 4) are the values asserted on Sally.
					s.mKeyframeData = new CinematicInterface.KeyframeData {
						eyelidsKeyframes = new[] { new Vector2(-1f, -1f), new Vector2(-1f, -1f) },
						bodyRotationKeyframes = new[] { 0f, 10f }, headRotationKeyframes = new[] { 0f, -10f },
						headPositionKeyframes = new[] { Vector2.zero, new Vector2(2f, 4f) } };
				});
				AzoteaCinematics roof = Place<AzoteaCinematics>("Azotea", Vector3.zero, a => { });
				Place<SoundReference>("Sounds", Vector3.zero, r => r.mSoundConfigs = new SoundReference.SoundConfigs[] {
					new SoundReference.SoundConfigs { mCode = "clang", mClip = new AudioClip { name = "clang.wav" } } });
				// The book object starts inactive with its camera disabled, and is registered
				// under ExplosivesBook.kPath.
				GameObject book = new GameObject("ExplosivesBook");
				book.SetActive(false);
				book.AddComponent<Camera>().enabled = false;
				book.AddComponent<ExplosivesBook>();
				Resources.Register(ExplosivesBook.kPath, book);
				// The "all" macro names the other twelve entries in the order they are listed
				// here.
				Place<AnimationMux>("Mux", Vector3.zero, m => m.mAnimationConfigs = new AnimationConfig[] {
					Config("all", AnimationConfig.Mode.MuxMacro, "theater class keys sway randal puppet pickup sound wait steam default book"),
					Config("theater", AnimationConfig.Mode.CinematicTheater, "Botellazo"),
					Config("class", AnimationConfig.Mode.AnimationClass, "BotellazoPrimerPlano", murray),
					Config("keys", AnimationConfig.Mode.Keyable, "", sign),
					Config("sway", AnimationConfig.Mode.CinematicInterface, "SwayBack", sally),
					Config("randal", AnimationConfig.Mode.RandalCinematic, "Surprise", GameObject.Find("Randal").transform),
					Config("puppet", AnimationConfig.Mode.PuppetAnimation, "AnimationClass_BotellazoPrimerPlano", murray),
					Config("pickup", AnimationConfig.Mode.MuxPickup, "low front right 0.3"),
					Config("sound", AnimationConfig.Mode.MuxSound, "clang"),
					Config("wait", AnimationConfig.Mode.MuxWait, "0.3"),
					Config("steam", AnimationConfig.Mode.MuxAchievement, "13"),
					Config("default", AnimationConfig.Mode.Default, "CheckFeededPidgeonsThreeTimes", roof),
					Config("book", AnimationConfig.Mode.MuxBook, "") });
			}, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new AnimationAction("all") { mWaitForActionEnd = true,
				mNextActions = new IAction[] { new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "muxed" } } } } });

			bool ended = false;
			// ended is set only when the callback reports the actions were not aborted.
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = !aborted);
			Engine.Run(0.5f);
			// Half a second in, the first entry (theater) is playing.
			Assert.True(CinematicsTheater.IsEnabled());
			Engine.Run(11.5f);
			// Twelve seconds in, the event has still not ended.
			Assert.False(ended);
			// A left click at (10, 360) and two more seconds are needed before the event counts as
			// ended.
			Input.SetMousePosition(new Vector3(10f, 360f, 0f));
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Run(2f);

			// Both the callback and the follow-up LevelAction's variable show the event ran to its
			// end.
			Assert.True(ended && GameData.IsSetVariable("muxed"));
			// The theater is closed and no input lock remains at any level.
			Assert.False(CinematicsTheater.IsEnabled() || InputManager.IsLocked(int.MaxValue));
			Assert.Equal(new Vector3(20f, 5f, 0f), sign.transform.localPosition);
			Assert.Equal(new Vector3(2f, 4f, 0f), sally.transform.localPosition);
			Assert.Equal(10f, sally.mBodyParts.mBody.rotation.eulerAngles.z, 3);
			Assert.Contains("sound: clang.wav", lines);
		}

		// A mux entry whose target lacks the part it plays, or whose parameters don't parse, goes on at once.
		[Theory]
		[InlineData(AnimationConfig.Mode.AnimationClass, "BotellazoPrimerPlano")]
		[InlineData(AnimationConfig.Mode.Keyable, "")]
		[InlineData(AnimationConfig.Mode.CinematicInterface, "SwayBack")]
		[InlineData(AnimationConfig.Mode.PuppetAnimation, "Wave")]
		[InlineData(AnimationConfig.Mode.MuxWait, "soon")]
		[InlineData(AnimationConfig.Mode.MuxMacro, "")]
		public void MuxEntryWithoutItsTargetGoesOn(AnimationConfig.Mode mode, string parameters)
		{
			// No level is loaded; the mux is placed straight into a fresh world.
			World.Start();
			GameObject prop = new GameObject("Prop");
			// The prop is a bare GameObject, so entries that need a component on it find none.
			// "soon" is not a number, and an empty macro names no entries.
			Place<AnimationMux>("Mux", Vector3.zero, m => m.mAnimationConfigs = new[] { Config("entry", mode, parameters, prop.transform) });
			bool done = false;
			// done is asserted without advancing the engine, so the callback must run inside
			// StaticPlay.
			AnimationMux.StaticPlay("entry", () => done = true);
			Assert.True(done);
		}

		// A pickup entry that lacks the height, side or hand of the pickup goes on at once.
		[Fact]
		public void MuxPickupWithoutItsPartsGoesOn()
		{
			ActionTests.StartLevel("pickup", "", level => Place<AnimationMux>("Mux", Vector3.zero, m => m.mAnimationConfigs = new[] {
				Config("pickup", AnimationConfig.Mode.MuxPickup, "low front") }));
			bool done = false;
			AnimationMux.StaticPlay("pickup", () => done = true);
			Assert.True(done);
		}

		// A macro whose first entry ends at once plays each entry once.
		[Fact]
		public void MacroPlaysEachEntryOnce()
		{
			World.Start();
			List<string> lines = new List<string>();
			Engine.Output = lines.Add;
			Place<SoundReference>("Sounds", Vector3.zero, r => r.mSoundConfigs = new SoundReference.SoundConfigs[] {
				new SoundReference.SoundConfigs { mCode = "clang", mClip = new AudioClip { name = "clang.wav" } } });
			// "now" is a wait whose "soon" does not parse, so it ends at once, and the macro then
			// plays "clang".
			Place<AnimationMux>("Mux", Vector3.zero, m => m.mAnimationConfigs = new[] { Config("macro", AnimationConfig.Mode.MuxMacro, "now clang"),
				Config("now", AnimationConfig.Mode.MuxWait, "soon"), Config("clang", AnimationConfig.Mode.MuxSound, "clang") });
			bool done = false;
			AnimationMux.StaticPlay("macro", () => done = true);
			Engine.Run(3f);
			Assert.True(done);
			// Exactly one sound line shows that the entry after an instantly ending one is not
			// played twice.
			Assert.Single(lines, "sound: clang.wav");
		}

		// A KeyableController plays all its elements and calls back once, when the longest one has ended.
		[Fact]
		public void KeyableControllerEndsWithItsLongestElement()
		{
			World.Start();
			// The wallet has two keys and ends well before the arm.
			KeyableElement wallet = Place<KeyableElement>("Wallet", Vector3.zero, k => k.mKeyframes = new CustomAnimationKF { mCKF = new[] { Key(0f, 0f, 0f), Key(5f, 5f, 0f) } });
			CustomKeyFrame[] walk = new CustomKeyFrame[12];
			// Keys step x by 10, so the twelfth key lands at x = 110.
			for (int i = 0; i < walk.Length; i++)
				walk[i] = Key(i * 10f, 0f, i);
			KeyableElement arm = Place<KeyableElement>("Arm", Vector3.zero, k => k.mKeyframes = new CustomAnimationKF { mCKF = walk });
			KeyableController randal = Place<KeyableController>("Randal", Vector3.zero, c => c.mElements = new[] { wallet, arm });
			int calls = 0;
			randal.Play(() => calls++);
			// At 0.5 s the wallet is at its last key, but the arm is still moving, so no callback
			// yet.
			Engine.Run(0.5f);
			Assert.Equal(0, calls);
			Assert.Equal(new Vector3(5f, 5f, 0f), wallet.transform.localPosition);
			// At 1.5 s in total the arm has ended and the single callback has fired.
			Engine.Run(1f);
			Assert.Equal(1, calls);
			Assert.Equal(new Vector3(110f, 0f, 0f), arm.transform.localPosition);
		}
	}
}
