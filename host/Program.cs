// The start: plays the Unity player's part for the game's scripts.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		const float kStep = 1f / 30f;
		const string kUsage = "usage: dotnet run --project host -- [--data <folder>] [scene]; then one command a line: "
			+ "move <x> <y> | click <x> <y> | rclick <x> <y> | key <KeyCode name> | wait <seconds> | quit (x, y: screen pixels from the bottom left of 1280x720)";

		static bool sRealTime;
		static volatile bool sInputEnded;
		static Stopwatch sClock = Stopwatch.StartNew();

		public static int Main(string[] args)
		{
			string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-host");
			string scene = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length)
					data = args[++i];
				else if (args[i].StartsWith("-"))
				{
					Console.WriteLine(kUsage);
					return 1;
				}
				else
					scene = args[i];
			}
			Directory.CreateDirectory(data);
			Scenes.Setup(Path.Combine(FindRoot(), "src", "Assets", "Resources"), data);
			Console.WriteLine(kUsage);
			sRealTime = true;
			Start(scene);
			RunLive();
			if (Engine.QuitRequested)
				Console.WriteLine("quit");
			return 0;
		}

		// Loads that scene (none: the first of the build order), with what the scenes before it leave running.
		public static void Start(string scene)
		{
			Scenes.Before(scene ?? Engine.Scenes[0]);
			Application.LoadLevel(scene ?? Engine.Scenes[0]);
			Step();
		}

		// Commands run one after the other, with no frames between them: game time passes only by them (for the tests).
		public static void Run(TextReader input)
		{
			string line;
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
				Execute(line);
		}

		// Frames in real time, and the commands as they come, typed or piped. Ends at quit, at the end of the input or when
		// the game quits.
		static void RunLive()
		{
			ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
			Thread reader = new Thread(() =>
			{
				string typed;
				while ((typed = Console.ReadLine()) != null)
					lines.Enqueue(typed);
				sInputEnded = true;
			});
			reader.IsBackground = true;
			reader.Start();
			while (!Engine.QuitRequested)
			{
				// read before the queue: once the input has ended, every line is in the queue
				bool ended = sInputEnded;
				string line;
				if (lines.TryDequeue(out line))
					Execute(line);
				else if (ended)
					break;
				else
					Step();
			}
		}

		static void Execute(string line)
		{
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			float x, y, seconds;
			KeyCode key;
			if ((words[0] == "move" || words[0] == "click" || words[0] == "rclick") && words.Length == 3 && Number(words[1], out x) && Number(words[2], out y))
			{
				Input.SetMousePosition(new Vector3(x, y, 0f));
				if (words[0] == "move")
					Step();
				else
					Hold(b => Input.SetMouseButton(words[0] == "click" ? 0 : 1, b));
			}
			else if (words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out key) && Enum.IsDefined(key))
				Hold(b => Input.SetKey(key, b));
			else if (words[0] == "wait" && words.Length == 2 && Number(words[1], out seconds))
			{
				for (float t = 0f; t < seconds - 0.0001f; t += kStep)
					Step();
			}
			else if (words[0] == "quit" && words.Length == 1)
				Engine.QuitRequested = true;
			else
				Console.WriteLine(kUsage);
		}

		static bool Number(string word, out float value)
		{
			return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		// A button or key held down for one frame.
		static void Hold(Action<bool> press)
		{
			press(true);
			Step();
			press(false);
			Step();
		}

		static void Step()
		{
			Engine.Frame(kStep);
			if (!sRealTime)
				return;
			int wait = (int)(Time.realtimeSinceStartup * 1000f - sClock.ElapsedMilliseconds);
			if (wait > 0)
				Thread.Sleep(wait);
		}

		// The checkout's root: the folder of Game.sln, above the program (or else above the current folder).
		static string FindRoot()
		{
			foreach (string start in new string[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
				for (string dir = start; dir != null; dir = Path.GetDirectoryName(dir))
					if (File.Exists(Path.Combine(dir, "Game.sln")))
						return dir;
			throw new FileNotFoundException("Game.sln not found above the program or the current folder");
		}
	}
}
