using System;
using System.Collections.Generic;
using Keyframing;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class CinematicTests
	{
		readonly ITestOutputHelper mOut;
		public CinematicTests(ITestOutputHelper o) { mOut = o; }

		static T Place<T>(string name, Vector3 position, Action<T> setup) where T : Component
		{
			return ActionTests.Place(name, position, setup);
		}

		static CustomKeyFrame Key(float x, float y, float angle)
		{
			return new CustomKeyFrame { mPosition = new Vector3(x, y, 0f), mRotation = new Vector3(0f, 0f, angle), mScale = Vector3.one };
		}

		static AnimationConfig Config(string code, AnimationConfig.Mode mode, string parameters, Component target = null)
		{
			return new AnimationConfig { mCode = code, mMode = mode, mParameters = parameters, mTransform = target != null ? target.transform : null };
		}

		// A cut-out character: arms sprite, body and head, with one keyframed cinematic script.
		static CharacterCinematicInterface CutOut<T>(string name, string script, Action<T> setup) where T : CustomCinematicAnimation
		{
			return Place<CharacterCinematicInterface>(name, Vector3.zero, c => {
				c.mCharacterName = name;
				c.mBodyParts.mArmsControl = new GameObject("Arms").AddComponent<ArmsControl>();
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
			KeyableElement sign = null;
			CharacterCinematicInterface sally = null;
			List<string> lines = ActionTests.StartLevel("mux", "", level => {
				NPC murray = Place<NPC>("Murray", new Vector3(200f, -100f, 0f), n => {
					n.mID = "murray"; n.mShowAid = false; n.mEventsID = new int[0];
					n.gameObject.AddComponent<BoxCollider>();
					n.gameObject.AddComponent<BotellazoPrimerPlano>().mAnimation = n.gameObject.AddComponent<tk2dAnimatedSprite>();
				});
				((Inventory)UnityEngine.Object.FindObjectOfType(typeof(Inventory))).mSoundConfigs = new SoundReference.SoundConfigs[0];
				GameObject theater = GameObject.Find("CinematicsTheater");
				theater.AddComponent<AudioListener>();
				theater.GetComponent<CinematicsTheater>().mConfigs = new CinematicsTheater.CinematicConfig[] {
					new CinematicsTheater.CinematicConfig { mTransform = murray.transform, mAnimationCode = "Botellazo", mAnimationClass = "BotellazoPrimerPlano" } };
				sign = Place<KeyableElement>("Sign", Vector3.zero, k => k.mKeyframes = new CustomAnimationKF { mCKF = new[] { Key(0f, 0f, 0f), Key(10f, 0f, 0f), Key(20f, 5f, 30f) } });
				sally = CutOut<SallyIntroSwayBack>("Sally", "SwayBack", s => {
					s.mBody = s.gameObject.AddComponent<tk2dSprite>();
					s.mKeyframeData = new CinematicInterface.KeyframeData {
						eyelidsKeyframes = new[] { new Vector2(-1f, -1f), new Vector2(-1f, -1f) },
						bodyRotationKeyframes = new[] { 0f, 10f }, headRotationKeyframes = new[] { 0f, -10f },
						headPositionKeyframes = new[] { Vector2.zero, new Vector2(2f, 4f) } };
				});
				AzoteaCinematics roof = Place<AzoteaCinematics>("Azotea", Vector3.zero, a => { });
				Place<SoundReference>("Sounds", Vector3.zero, r => r.mSoundConfigs = new SoundReference.SoundConfigs[] {
					new SoundReference.SoundConfigs { mCode = "clang", mClip = new AudioClip { name = "clang.wav" } } });
				GameObject book = new GameObject("ExplosivesBook");
				book.SetActive(false);
				book.AddComponent<Camera>().enabled = false;
				ExplosivesBook explosives = book.AddComponent<ExplosivesBook>();
				explosives.mObjectTransforms = new Transform[0];
				explosives.mLabels = new TheaterLabel[0];
				Resources.Register(ExplosivesBook.kPath, book);
				Place<AnimationMux>("Mux", Vector3.zero, m => m.mAnimationConfigs = new AnimationConfig[] {
					Config("all", AnimationConfig.Mode.MuxMacro, "theater class keys sway randal puppet pickup sound wait steam default book"),
					Config("theater", AnimationConfig.Mode.CinematicTheater, "Botellazo"),
					Config("class", AnimationConfig.Mode.AnimationClass, "BotellazoPrimerPlano", murray),
					Config("keys", AnimationConfig.Mode.Keyable, "", sign),
					Config("sway", AnimationConfig.Mode.CinematicInterface, "SwayBack", sally),
					Config("randal", AnimationConfig.Mode.RandalCinematic, "Surprise", CharacterController2D.GetCharacter()),
					Config("puppet", AnimationConfig.Mode.PuppetAnimation, "AnimationClass_BotellazoPrimerPlano", murray),
					Config("pickup", AnimationConfig.Mode.MuxPickup, "low front right 0.3"),
					Config("sound", AnimationConfig.Mode.MuxSound, "clang"),
					Config("wait", AnimationConfig.Mode.MuxWait, "0.3"),
					Config("steam", AnimationConfig.Mode.MuxAchievement, "13"),
					Config("default", AnimationConfig.Mode.Default, "CheckFeededPidgeonsThreeTimes", roof),
					Config("book", AnimationConfig.Mode.MuxBook, "") });
			}, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new AnimationAction("all") { mWaitForActionEnd = true,
				mNextActions = new IAction[] { new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "muxed" } } } } });
			foreach (string l in lines) mOut.WriteLine(l);
			lines.Clear();
			Engine.Output = l => { lines.Add(l); mOut.WriteLine(Time.time + " " + l); };

			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = !aborted);
			Engine.Run(12f);
			mOut.WriteLine("before click muxed " + GameData.IsSetVariable("muxed") + " theater " + CinematicsTheater.IsEnabled());
			Input.SetMousePosition(new Vector3(10f, 360f, 0f));
			Engine.Frame();
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Run(2f);
			mOut.WriteLine("ended " + ended + " muxed " + GameData.IsSetVariable("muxed") + " sign " + sign.transform.localPosition + " sally " + sally.transform.localPosition + " " + sally.mBodyParts.mBody.rotation.eulerAngles);
		}
	}
}
