// Stand-in for the Unity engine, written for this project: PlayerPrefs, kept in a text file of `key=type:value` lines that is rewritten on every Set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string m_Path = "playerprefs.txt";
		static Dictionary<string, object> prefs;

		// Setting the path drops what was read; the file is read again on the next use.
		public static string path { get { return m_Path; } set { m_Path = value; prefs = null; } }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		/// <summary>
		/// Every set rewrites the whole file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit. A failed write is only logged.
		/// </summary>
		static void Set(string key, object value)
		{
			Prefs[key] = value;
			var keys = new List<string>(prefs.Keys);
			keys.Sort(StringComparer.Ordinal);
			var text = new StringBuilder();
			foreach (string k in keys)
			{
				object v = prefs[k];
				string type = v is int ? "int" : v is float ? "float" : "string";
				string s = v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : v is int i ? i.ToString(CultureInfo.InvariantCulture) : Escape((string)v);
				text.Append(Escape(k)).Append('=').Append(type).Append(':').Append(s).Append('\n');
			}
			try { File.WriteAllText(m_Path, text.ToString()); }
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { Engine.log.WriteLine("PlayerPrefs: cannot write " + m_Path + ": " + e.Message); }
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (!File.Exists(m_Path)) return prefs;
				foreach (string line in File.ReadAllLines(m_Path))
				{
					int eq = line.IndexOf('='), colon = eq < 0 ? -1 : line.IndexOf(':', eq);
					if (colon < 0) continue;
					string key = Unescape(line.Substring(0, eq)), type = line.Substring(eq + 1, colon - eq - 1), s = line.Substring(colon + 1);
					if (type == "int" && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) prefs[key] = i;
					else if (type == "float" && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) prefs[key] = f;
					else if (type == "string") prefs[key] = Unescape(s);
				}
				return prefs;
			}
		}

		// Backslash, line breaks and '=' are written as \\, \n, \r and \e so that each entry stays one line.
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e"); }

		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					c = n == 'n' ? '\n' : n == 'r' ? '\r' : n == 'e' ? '=' : n;
				}
				b.Append(c);
			}
			return b.ToString();
		}
	}
}
