// Stand-in for the Unity engine (UnityEngine): Input, fed by the host (Set* methods), KeyCode and touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Comma = 44,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278,
		RightShift = 303, LeftShift = 304
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public sealed class Input
	{
		// Keys, mouse buttons and buttons by one name each: "KeyCode.Escape", "mouse 0", "button A_1".
		static HashSet<string> sHeld = new HashSet<string>();
		static HashSet<string> sPressed = new HashSet<string>();
		static HashSet<string> sReleased = new HashSet<string>();
		static Dictionary<string, float> sAxes = new Dictionary<string, float>();
		static Vector3 sMousePosition;

		public static Vector3 mousePosition { get { return sMousePosition; } }
		static Touch[] sTouches = new Touch[0];
		public static int touchCount { get { return sTouches.Length; } }
		public static Touch[] touches { get { return sTouches; } }
		public static bool anyKeyDown { get { return sPressed.Count > 0; } }

		public static bool GetKey(KeyCode key) { return sHeld.Contains("KeyCode." + key); }
		public static bool GetKeyDown(KeyCode key) { return sPressed.Contains("KeyCode." + key); }
		public static bool GetKeyUp(KeyCode key) { return sReleased.Contains("KeyCode." + key); }
		public static bool GetMouseButton(int button) { return sHeld.Contains("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return sPressed.Contains("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return sReleased.Contains("mouse " + button); }
		/// <summary>
		/// A button name that was never set reads as false in this stub, while Unity throws an
		/// ArgumentException for a button that is not defined in the input settings.
		/// </summary>
		public static bool GetButton(string buttonName) { return sHeld.Contains("button " + buttonName); }
		public static bool GetButtonDown(string buttonName) { return sPressed.Contains("button " + buttonName); }
		public static bool GetButtonUp(string buttonName) { return sReleased.Contains("button " + buttonName); }

		/// <summary>
		/// An axis that was never set gives 0 in this stub, while Unity throws an ArgumentException
		/// for an axis that is not defined in the project's input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return sAxes.TryGetValue(axisName, out value) ? value : 0f;
		}

		// The host's side.
		public static void SetMousePosition(Vector3 position) { sMousePosition = position; }
		public static void SetMouseButton(int button, bool down) { Set("mouse " + button, down); }
		public static void SetKey(KeyCode key, bool down) { Set("KeyCode." + key, down); }
		public static void SetButton(string buttonName, bool down) { Set("button " + buttonName, down); }
		public static void SetAxis(string axisName, float value) { sAxes[axisName] = value; }
		public static void SetTouches(params Touch[] touches) { sTouches = touches; }

		static void Set(string name, bool down)
		{
			if (down && sHeld.Add(name))
				sPressed.Add(name);
			else if (!down && sHeld.Remove(name))
				sReleased.Add(name);
		}

		internal static void EndFrame()
		{
			sPressed.Clear();
			sReleased.Clear();
		}

		internal static void Reset()
		{
			sHeld.Clear();
			EndFrame();
			sAxes.Clear();
			sMousePosition = Vector3.zero;
			sTouches = new Touch[0];
		}
	}
}
