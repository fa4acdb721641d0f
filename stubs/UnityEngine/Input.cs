// Stand-in for the Unity engine, written for this project: Input. The host (the player) sets keys,
// buttons, axes and the mouse; a press reads as "down" during the one frame in which it arrives.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<string> keys = new HashSet<string>(), keysDown = new HashSet<string>();
		static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly bool[] mouse = new bool[3], mouseDown = new bool[3];

		public static Vector3 mousePosition { get; set; }

		// The host's side.
		public static void SetKey(string name, bool held) { Set(keys, keysDown, name, held); }
		public static void SetButton(string name, bool held) { Set(buttons, buttonsDown, name, held); }
		public static void SetAxis(string name, float value) { axes[name] = Mathf.Clamp(value, -1f, 1f); }
		public static void SetMouseButton(int button, bool held)
		{
			if (held && !mouse[button]) mouseDown[button] = true;
			mouse[button] = held;
		}

		static void Set(HashSet<string> held, HashSet<string> down, string name, bool value)
		{
			if (value && held.Add(name)) down.Add(name);
			if (!value) held.Remove(name);
		}

		internal static void EndFrame()
		{
			keysDown.Clear(); buttonsDown.Clear();
			for (int i = 0; i < 3; i++) mouseDown[i] = false;
		}

		internal static void Reset()
		{
			EndFrame(); keys.Clear(); buttons.Clear(); axes.Clear();
			for (int i = 0; i < 3; i++) mouse[i] = false;
			mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return keys.Contains(KeyNames.Of(key)); }
		/// <summary>
		/// A key name that is not known gives false in this stub, unlike Unity, which throws an
		/// ArgumentException for an unknown key name.
		/// </summary>
		public static bool GetKey(string name) { return keys.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(KeyNames.Of(key)); }

		// Buttons are named "{button}button{pad}"; "{button}buttonAny" is that button on any pad.
		public static bool GetButton(string name) { return Any(buttons, name); }
		/// <summary>
		/// A button name that is not set up reads as false in this stub, for GetButton as well,
		/// unlike Unity, which throws an ArgumentException for it.
		/// </summary>
		public static bool GetButtonDown(string name) { return Any(buttonsDown, name); }

		static bool Any(HashSet<string> set, string name)
		{
			if (!name.EndsWith("buttonAny")) return set.Contains(name);
			string pad = name.Substring(0, name.Length - 3);
			foreach (string b in set)
				if (b.StartsWith(pad) && b.Length > pad.Length && char.IsDigit(b[pad.Length])) return true;
			return false;
		}

		/// <summary>
		/// An axis that was never set gives 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }

		public static bool GetMouseButton(int button) { return mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
	}
}
