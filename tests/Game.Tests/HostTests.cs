using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HostTests
	{
		static List<string> Play(string scene, string commands)
		{
			World.Start();
			List<string> lines = new List<string>();
			Engine.Output = lines.Add;
			Host.Program.Start(scene);
			Host.Program.Run(new StringReader(commands));
			return lines;
		}

		static void InOrder(List<string> lines, params string[] expected)
		{
			int i = -1;
			foreach (string line in expected)
			{
				i = lines.IndexOf(line, i + 1);
				Assert.True(i >= 0, line);
			}
		}

		// Issue 8: from the first scene through the intro to the code wheel, which refuses a wrong code (0000: never one of
		// the drawn codes) with retry, then quit (issue 17: Backspace blanks the digit just typed); from "MenuTest", the
		// credits left with Esc, new game, Esc in the level for the in-game menu, and quit.
		[Fact]
		public void BootsToTheCodeWheelAndPlaysFromTheMenu()
		{
			List<string> boot = Play(null, "wait 20\nkey Alpha0\nkey Alpha0\nkey Alpha0\nkey Alpha0\nwait 1\nclick 540 160\nwait 1\n"
				+ "key Alpha0\nkey Alpha5\nkey Backspace\n");
			tk2dTextMesh[] typed = ((Ruleta)Object.FindObjectOfType(typeof(Ruleta))).mInput;
			Assert.Equal("0_", typed[0].text + typed[1].text);
			Host.Program.Run(new StringReader("key Alpha0\nkey Alpha0\nkey Alpha0\nwait 1\nclick 740 160\n"));
			InOrder(boot, "scene: Startup", "scene: Intro", "video: Cyderix", "video: Logo", "scene: Ruleta", "text: 0", "text: Wrong code. Try again?", "text: _");
			Assert.Contains(boot, l => l.StartsWith("text: Turn the wheel until"));
			Assert.Equal("Ruleta", Application.loadedLevelName);
			Assert.True(Engine.QuitRequested);

			List<string> menu = Play("MenuTest", "wait 3\nclick 640 320\nwait 2\nkey Escape\nwait 1\nclick 640 480\nwait 4\nkey Escape\nwait 2\nclick 640 240\nwait 1\nclick 540 160\n");
			InOrder(menu, "scene: MenuTest", "text: New game", "sound: credits intro", "scene: opening", "text: Continue", "text: Do you really want to quit?");
			Assert.True(Engine.QuitRequested);
		}
	}
}
