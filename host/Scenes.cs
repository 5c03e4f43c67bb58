// The host's scenes: the build order and, for each scene it loads, the objects the game's scripts look up there.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		// Points the engine stand-in at the game's data and at this program's scene builder.
		public static void Setup(string resourcesPath, string dataPath)
		{
			Engine.Reset();
			Engine.ResourcesPath = resourcesPath;
			Engine.DataPath = dataPath;
			// CommonIO keeps config and saves under the user's local application data: here, the data folder.
			System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataPath);
			Engine.SceneBuilder = Build;
		}

		public static void Build(string scene)
		{
			LevelScene.Build(scene);
		}
	}
}
