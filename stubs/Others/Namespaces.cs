// Stand-ins for third-party namespaces that scripts import but don't use (PathologicalGames, PixelCrushers.DialogueSystem, WW.UI) and for the WW logger.
// A namespace without types doesn't reach the assembly, so each holds one internal placeholder type.
#pragma warning disable CS8981 // the logger is named "debug" by its callers
using UnityEngine;

namespace PathologicalGames { internal class Placeholder { } }

namespace PixelCrushers.DialogueSystem { internal class Placeholder { } }

namespace WW.UI { internal class Placeholder { } }

namespace WW
{
	public static class debug
	{
		public static void log(int channel, string message, int level = 0)
		{
			Debug.Log(message);
		}
	}
}
