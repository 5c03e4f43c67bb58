// A playing level as the host builds it: the objects GameManager.Awake/Startup finds.
using UnityEngine;

namespace Host
{
	public static class LevelScene
	{
		public static void Build(string level)
		{
		}
	}
}
