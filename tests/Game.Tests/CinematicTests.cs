using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Keyframing;

namespace Game.Tests
{
	public class CinematicTests
	{
		readonly ITestOutputHelper mOut;
		public CinematicTests(ITestOutputHelper o) { mOut = o; }

		static T Place<T>(string name, Action<T> setup = null) where T : Component
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			if (setup != null) setup(c);
			go.SetActive(true);
			return c;
		}

		[Fact]
		public void Scratch()
		{
			World.Start();
			List<string> lines = new List<string>();
			Engine.Output = l => { lines.Add(l); mOut.WriteLine(l); };
			Camera main = Place<Camera>("Main Camera");
			main.orthographicSize = 384f;

			BotellazoPrimerPlano bottle = Place<BotellazoPrimerPlano>("Murray", b => b.mAnimation = b.gameObject.AddComponent<tk2dAnimatedSprite>());
			CinematicsTheater theater = Place<CinematicsTheater>("Theater", t => {
				t.gameObject.AddComponent<Camera>();
				t.gameObject.AddComponent<AudioListener>();
				t.mConfigs = new CinematicsTheater.CinematicConfig[] { new CinematicsTheater.CinematicConfig { mTransform = bottle.transform, mAnimationCode = "Botellazo", mAnimationClass = "BotellazoPrimerPlano", mPosition = new Vector3(1, 2, 3) } };
			});
			theater.Startup(main);
			bool done = false;
			CinematicsTheater.RunScript("Botellazo", () => done = true);
			mOut.WriteLine("enabled " + CinematicsTheater.IsEnabled());
			Engine.Run(2f);
			mOut.WriteLine("done " + done + " enabled " + CinematicsTheater.IsEnabled());

			KeyableElement a = Place<KeyableElement>("a", k => k.mKeyframes = new CustomAnimationKF { mCKF = new[] { new CustomKeyFrame { mScale = Vector3.one }, new CustomKeyFrame { mPosition = new Vector3(10, 0, 0), mScale = Vector3.one }, new CustomKeyFrame { mPosition = new Vector3(20, 5, 0), mRotation = new Vector3(0, 0, 30), mScale = Vector3.one } } });
			KeyableElement b = Place<KeyableElement>("b", k => k.mKeyframes = new CustomAnimationKF { mCKF = new[] { new CustomKeyFrame { mScale = Vector3.one }, new CustomKeyFrame { mScale = new Vector3(2, 2, 2) } } });
			KeyableController kc = Place<KeyableController>("kc", k => k.mElements = new[] { a, b });
			int calls = 0;
			kc.Play(() => calls++);
			Engine.Run(1f);
			mOut.WriteLine("kc " + calls + " " + a.transform.localPosition + " " + a.transform.localRotation.eulerAngles + " " + b.transform.localScale);

			CharacterCinematicInterface matt = null;
			MattIntroDrink drink = null;
			GameObject mattGo = new GameObject("Matt");
			mattGo.SetActive(false);
			GameObject arms = new GameObject("Arms"); arms.transform.parent = mattGo.transform;
			arms.AddComponent<tk2dAnimatedSprite>();
			GameObject body = new GameObject("Body"); body.transform.parent = mattGo.transform;
			GameObject beer = new GameObject("Beer"); beer.transform.parent = mattGo.transform;
			drink = mattGo.AddComponent<MattIntroDrink>();
			drink.mBeer = beer.AddComponent<tk2dAnimatedSprite>();
			drink.mKeyframeData = new CinematicInterface.KeyframeData {
				eyelidsKeyframes = new[] { new Vector2(-1, -1), new Vector2(-1, -1), new Vector2(-1, -1) },
				bodyRotationKeyframes = new[] { 0f, 5f, 10f },
				headRotationKeyframes = new[] { 0f, -5f, -10f },
				headPositionKeyframes = new[] { Vector2.zero, new Vector2(1, 1), new Vector2(2, 4) } };
			matt = mattGo.AddComponent<CharacterCinematicInterface>();
			matt.mCharacterName = "Matt";
			matt.mBodyParts.mArmsControl = arms.AddComponent<ArmsControl>();
			matt.mBodyParts.mBody = body.transform;
			matt.mScriptConfigs = new[] { new CinematicInterface.CustomScriptConfig { mCustomCinematic = drink, mCinematicName = "Drink" } };
			mattGo.SetActive(true);
			bool drunk = false;
			CharacterCinematicInterfaceManager.Play("Matt", "Drink", new CinematicInterface.PlayParameters { text = "0" }, () => drunk = true);
			Engine.Run(1.5f);
			mOut.WriteLine("drunk " + drunk + " body " + body.transform.rotation.eulerAngles + " head " + mattGo.transform.localPosition + " " + mattGo.transform.rotation.eulerAngles + " beer " + drink.mBeer.renderer.enabled);
		}
	}
}
