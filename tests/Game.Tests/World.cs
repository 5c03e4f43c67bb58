using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public static class World
	{
		public static readonly string Root = FindRoot();

		static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

		// A fresh engine pointed at the game's Resources and at an empty data folder.
		public static string Start()
		{
			string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(data);
			Host.Scenes.Setup(Path.Combine(Root, "src", "Assets", "Resources"), data);
			return data;
		}

		static string FindRoot()
		{
			// this file is tests/Game.Tests/World.cs
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", ".."));
		}
	}
}
