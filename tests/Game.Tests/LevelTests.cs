using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelTests
	{
		// Issue 8, the playing level: "opening", the level a new game loads, comes up with Randal at its spawn point and
		// GameManager running for some hundred frames without an exception.
		[Fact]
		public void FirstLevelRunsWithThePlayerAtTheSpawnPoint()
		{
			World.Start();
			List<string> lines = new List<string>();
			Engine.Output = lines.Add;
			Application.LoadLevel("opening");
			Engine.Frame();
			Engine.Run(10f);

			Assert.True(GameManager.sInstance.enabled);
			Assert.Equal(new Vector2(-400f, -250f), (Vector2)CharacterController2D.GetCharacter().transform.position);

			Assert.Contains("scene: opening", lines);
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}
	}
}
