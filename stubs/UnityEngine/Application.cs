// Stand-in for the Unity engine (UnityEngine): Application, Debug, Screen, PlayerPrefs, Resources and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Russian = 30, Spanish = 34, Unknown = 42 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback sLogCallback;
		internal static int sLoadedLevel = -1;
		internal static string sLoadedLevelName = "";

		public static int loadedLevel { get { return sLoadedLevel; } }
		public static string loadedLevelName { get { return sLoadedLevelName; } }
		public static string dataPath { get { return Engine.DataPath; } }
		/// <summary>
		/// Always English here; Unity reports the operating system's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		// As in Unity, the level is loaded at the end of the current frame.
		public static void LoadLevel(string name) { Engine.sPendingLevel = name; }

		public static void LoadLevel(int index) { LoadLevel(Engine.Scenes[index]); }

		public static void Quit() { Engine.QuitRequested = true; }

		public static void RegisterLogCallback(LogCallback handler) { sLogCallback = handler; }

		/// <summary>
		/// Only reports the address; Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Report("url: " + url); }
	}

	public sealed class Debug
	{
		static void Write(string prefix, object message, string stackTrace, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Engine.Report("log: " + prefix + text);
			if (Application.sLogCallback != null)
				Application.sLogCallback(text, stackTrace, type);
		}

		public static void Log(object message) { Write("", message, "", LogType.Log); }
		public static void LogWarning(object message) { Write("warning: ", message, "", LogType.Warning); }
		public static void LogError(object message) { Write("error: ", message, "", LogType.Error); }

		// One line: the exception and the place it was thrown; the whole trace goes to the log callback.
		public static void LogException(Exception exception)
		{
			string trace = exception.StackTrace ?? "";
			Write("exception: ", exception.GetType().Name + ": " + exception.Message + " " + trace.Split('\n')[0].Trim(), trace, LogType.Exception);
		}

		/// <summary>
		/// Both overloads draw nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public sealed class Screen
	{
		/// <summary>
		/// Starts at 1280x720 and changes only through SetResolution; Unity reports the real window
		/// size.
		/// </summary>
		static Resolution sResolution = new Resolution { width = 1280, height = 720, refreshRate = 60 };

		public static int width { get { return sResolution.width; } }
		public static int height { get { return sResolution.height; } }
		public static bool fullScreen;
		public static bool showCursor = true;
		public static Resolution currentResolution { get { return sResolution; } }

		/// <summary>
		/// A fixed list of three modes; Unity lists the modes the monitor supports.
		/// </summary>
		public static Resolution[] resolutions
		{
			get
			{
				return new Resolution[] {
					new Resolution { width = 1024, height = 768, refreshRate = 60 },
					new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			sResolution.width = width;
			sResolution.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			SetResolution(1280, 720, false);
			showCursor = true;
		}
	}

	// Kept in a text file, one "key<TAB>value" line each, under Engine.DataPath.
	public sealed class PlayerPrefs
	{
		internal static Dictionary<string, string> sPrefs;

		static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (sPrefs == null)
				{
					sPrefs = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] pair = line.Split(new char[] { '\t' }, 2);
							sPrefs[pair[0]] = pair[1];
						}
				}
				return sPrefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static string GetString(string key) { return HasKey(key) ? Prefs[key] : ""; }

		public static void SetString(string key, string value) { Prefs[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Prefs)
				lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public class TextAsset : Object
	{
		byte[] mBytes;

		internal TextAsset(byte[] bytes) { mBytes = bytes; }

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }

		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
		public byte[] bytes { get { return mBytes; } }
	}

	public sealed class Resources
	{
		internal static Dictionary<string, Object> sAssets = new Dictionary<string, Object>();

		static readonly string[] kTextExtensions = { ".txt", ".xml", ".bytes", ".csv", ".json", ".html", ".htm", ".yaml" };

		// For the host and the tests: an asset (an inactive prefab GameObject, a TextAsset, an AudioClip...) that Load(path) returns.
		public static void Register(string path, Object asset)
		{
			asset.mDontDestroyOnLoad = true;
			sAssets[path] = asset;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			Object asset;
			if (sAssets.TryGetValue(path, out asset))
			{
				if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
					return ((GameObject)asset).GetComponent(type);
				return type.IsInstanceOfType(asset) ? asset : null;
			}
			// The game's sounds are not here: a clip loaded by name is a blank placeholder with that name.
			if (type == typeof(AudioClip))
				return new AudioClip { name = Path.GetFileName(path) };
			if (Engine.ResourcesPath == null || !type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			foreach (string extension in kTextExtensions)
			{
				string file = Path.Combine(Engine.ResourcesPath, path + extension);
				if (File.Exists(file))
					return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		/// <summary>
		/// Unloads nothing; Unity unloads assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
