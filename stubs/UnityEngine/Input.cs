// Stand-in for the Unity engine (UnityEngine): Input (keys and the text they type, mouse, touches and acceleration set by the host for the next frame), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
		JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		static Vector3 nextMouse, mouse;
		static bool nextButton, button, lastButton;
		static Touch[] nextTouches;
		static Touch[] touches = new Touch[0];
		static Vector3 nextAcceleration, accel;
		static string typed = "";

		public static bool multiTouchEnabled = true;

		internal static void Reset()
		{
			nextKeys.Clear();
			keys = new HashSet<KeyCode>();
			lastKeys = new HashSet<KeyCode>();
			nextMouse = mouse = Vector3.zero;
			nextButton = button = lastButton = false;
			nextTouches = null;
			touches = new Touch[0];
			nextAcceleration = accel = Vector3.zero;
			typed = "";
		}

		internal static void SetKey(KeyCode key, bool held)
		{
			if (held) nextKeys.Add(key);
			else nextKeys.Remove(key);
		}

		internal static void SetMouse(float x, float y, bool held)
		{
			nextMouse = new Vector3(x, y, 0f);
			nextButton = held;
		}

		internal static void SetTouches(Touch[] list) { nextTouches = list; }

		internal static void SetAcceleration(Vector3 value) { nextAcceleration = value; }

		// The host's input becomes the current frame's.
		internal static void BeginFrame()
		{
			lastKeys = keys;
			keys = new HashSet<KeyCode>(nextKeys);
			lastButton = button;
			button = nextButton;
			mouse = nextMouse;
			accel = nextAcceleration;
			// Keys that went down this frame type their character: printable ASCII, "\b" and "\n".
			typed = "";
			// Shift is not applied here, so KeyCode.A types a lowercase "a", whereas Unity's
			// inputString holds the characters actually typed.
			foreach (KeyCode k in keys)
			{
				if (lastKeys.Contains(k)) continue;
				if (k == KeyCode.Backspace) typed += "\b";
				else if (k == KeyCode.Return) typed += "\n";
				else if ((int)k >= 32 && (int)k < 127) typed += (char)(int)k;
			}
			if (nextTouches != null)
			{
				touches = nextTouches;
				nextTouches = null;
			}
			else
			{
				List<Touch> kept = new List<Touch>();
				foreach (Touch t in touches)
				{
					if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
					kept.Add(new Touch(t.fingerId, t.position, TouchPhase.Stationary));
				}
				touches = kept.ToArray();
			}
		}

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is tracked in this stub, so buttons 1 and 2 always give false, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Input.button && !lastButton; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !Input.button && lastButton; }

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static Vector3 acceleration { get { return accel; } }
		/// <summary>
		/// Always 0 in this stub, for any name, whereas Unity returns the axis value and reports an
		/// error for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		public static string inputString { get { return typed; } }
	}
}
