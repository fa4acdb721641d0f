// Stand-in for the Unity engine, written for this project: KeyCode with Unity's values, and the
// key names that Input.GetKey(string) takes.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45,
		Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
	}

	public static class KeyNames
	{
		public static string Of(KeyCode k)
		{
			int v = (int)k;
			if (k >= KeyCode.A && k <= KeyCode.Z) return ((char)v).ToString();
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((char)v).ToString();
			if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return "[" + (v - 256) + "]";
			if (k >= KeyCode.F1 && k <= KeyCode.F12) return "f" + (v - 281);
			switch (k)
			{
				case KeyCode.Backspace: return "backspace";
				case KeyCode.Tab: return "tab";
				case KeyCode.Return: return "return";
				case KeyCode.Escape: return "escape";
				case KeyCode.Space: return "space";
				case KeyCode.Delete: return "delete";
				case KeyCode.KeypadPeriod: return "[.]";
				case KeyCode.KeypadDivide: return "[/]";
				case KeyCode.KeypadMultiply: return "[*]";
				case KeyCode.KeypadMinus: return "[-]";
				case KeyCode.KeypadPlus: return "[+]";
				case KeyCode.KeypadEnter: return "enter";
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.Insert: return "insert";
				case KeyCode.Home: return "home";
				case KeyCode.End: return "end";
				case KeyCode.PageUp: return "page up";
				case KeyCode.PageDown: return "page down";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.None: return "none";
			}
			return ((char)v).ToString();
		}
	}
}
