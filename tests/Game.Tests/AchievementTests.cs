using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AchievementTests
	{
		// SteamManager is internal to the game: a scene holds it as a component.
		static readonly Type kSteamManager = typeof(MuxAchievement).Assembly.GetType("SteamManager");

		static bool Achieved(string name)
		{
			bool achieved;
			SteamUserStats.GetAchievement(name, out achieved);
			return achieved;
		}

		// A scene's animation mux with one achievement entry, played as the cinematics play it.
		static bool PlayMux(string parameters)
		{
			AnimationMux mux = new GameObject("Mux").AddComponent<AnimationMux>();
			mux.mAnimationConfigs = new AnimationConfig[] { new AnimationConfig { mMode = AnimationConfig.Mode.MuxAchievement, mCode = "ach", mParameters = parameters } };
			bool done = false;
			AnimationMux.StaticPlay("ach", () => done = true);
			return done;
		}

		// Job 25: in a level started behind the code wheel, the start's SteamManager unlocks a mux entry's achievement.
		[Fact]
		public void AMuxEntryUnlocksTheAchievementOnSteam()
		{
			List<string> lines = MenuTests.Start("opening");
			SteamUserStats.ClearAchievement("ACH_13_RING_SOLD");

			Assert.True(PlayMux("13"));
			Assert.True(Achieved("ACH_13_RING_SOLD"));
			Assert.Contains("achievement: ACH_13_RING_SOLD", lines);
		}

		// Nothing is unlocked without a SteamManager in the game or without an achievement number; the mux goes on.
		[Theory]
		[InlineData(false, "13")]
		[InlineData(true, "ring")]
		public void NothingIsUnlockedWithoutSteamOrANumber(bool steam, string parameters)
		{
			World.Start();
			if (steam)
				Host.Program.Start("opening");
			SteamUserStats.ClearAchievement("ACH_13_RING_SOLD");

			Assert.True(PlayMux(parameters));
			Assert.False(Achieved("ACH_13_RING_SOLD"));
		}

		// The start's SteamManager outlives level loads; the copy of a later scene that holds one removes itself.
		[Fact]
		public void OneSteamManagerOutlivesLevelLoads()
		{
			World.Start();
			SteamUserStats.ClearAchievement("ACH_16_BOGS_PASSWORD_SAID");
			Host.Program.Start("MenuTest");
			Application.LoadLevel("opening");
			Engine.Frame();
			new GameObject("SteamManager").AddComponent(kSteamManager);
			Engine.Frame();

			Assert.Single(UnityEngine.Object.FindObjectsOfType(kSteamManager));
			PlayMux("16");
			Assert.True(Achieved("ACH_16_BOGS_PASSWORD_SAID"));
		}
	}
}
