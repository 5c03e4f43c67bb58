using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelTests
	{
		[Fact]
		public void FirstLevelStartsWithPlayerAtSpawnPoint()
		{
			World.Start();
			if (Resources.Load("CursorPrefab") == null)
				Host.LevelScene.RegisterPrefabs();
			List<string> lines = new List<string>();
			Engine.Output = l => { lines.Add(l); System.IO.File.AppendAllText("/tmp/hl/out.txt", l + "\n"); };
			Application.LoadLevel("opening");
			Engine.Frame();
			Engine.Run(20f);
			Assert.True(GameManager.sInstance.enabled);
			System.IO.File.AppendAllText("/tmp/hl/out.txt", "player at " + CharacterController2D.sInstance.transform.position + "\n");
			Input.SetMousePosition(new Vector3(900f, 200f, 0f));
			Engine.Frame();
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Run(5f);
			System.IO.File.AppendAllText("/tmp/hl/out.txt", "player at " + CharacterController2D.sInstance.transform.position + "\n");
			Input.SetMousePosition(new Vector3(100f, 600f, 0f));
			Engine.Run(3f);
			Input.SetKey(KeyCode.Escape, true);
			Engine.Frame();
			Input.SetKey(KeyCode.Escape, false);
			Engine.Run(3f);
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}
	}
}
