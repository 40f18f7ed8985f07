// Stand-in for the Unity engine: keyboard and mouse input, as the host gives it (see Host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The numbers behind these names differ from Unity's, where A is 97, so a key stored as an int
	/// means another key in this stub.
	/// </summary>
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		internal static HashSet<KeyCode> press = new HashSet<KeyCode>(), hold = new HashSet<KeyCode>(), release = new HashSet<KeyCode>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		internal static float mouseX, mouseY, scroll;
		static float frameMouseX, frameMouseY, frameScroll;
		public static Vector3 mousePosition;

		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode k in pressed)
				release.Add(k);
			pressed.Clear();
			foreach (KeyCode k in release)
				if (held.Remove(k))
					up.Add(k);
			foreach (KeyCode k in hold)
				if (held.Add(k))
					down.Add(k);
			foreach (KeyCode k in press)
			{
				held.Add(k);
				down.Add(k);
				pressed.Add(k);
			}
			press.Clear();
			hold.Clear();
			release.Clear();
			frameMouseX = mouseX; frameMouseY = mouseY; frameScroll = scroll;
			mouseX = mouseY = scroll = 0;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Code(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Code(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Code(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		// Unity's key names: "a".."z", "0".."9", "left shift", "right ctrl", ...
		static KeyCode Code(string name)
		{
			if (name.Length == 1)
				return char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0') : (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
			string[] words = name.Split(' ');
			if (words.Length == 2)
				return (KeyCode)Enum.Parse(typeof(KeyCode), words[0] + words[1].Replace("ctrl", "control"), true);
			return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}

		public static float GetAxis(string axis)
		{
			switch (axis)
			{
				// In this stub, keys give exactly 0 or 1 at once, without the gradual rise and
				// fall that Unity's default axes apply to keys.
				case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
				case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
				case "Mouse X": return frameMouseX;
				case "Mouse Y": return frameMouseY;
				case "Mouse ScrollWheel": return frameScroll;
			}
			throw new ArgumentException("Input Axis " + axis + " is not setup.");
		}
		static float Pair(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1 : 0; }
	}
}
