// Stands in for the Unity player: it builds the game's scene (Scene.cs), runs the frame loop at 60
// frames a second of simulated time, and takes typed commands for what a player does and sees.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public class Player
{
	public readonly CamScript cam;
	public readonly KarScriptBackup prototype;
	public TextWriter output = Console.Out;

	public Player(bool demo = false, string prefsPath = null, bool prototype = false)
	{
		Engine.Reset();
		ResetGameStatics();
		PlayerPrefs.path = prefsPath ?? "playerprefs.txt";
		cam = Scene.Build(demo);
		if (prototype) this.prototype = Scene.Prototype(cam);
	}

	// Each player starts the game afresh, as a new process would: every static of the game's
	// scripts goes back to the value it had before the first scene was built.
	static System.Collections.Generic.List<(FieldInfo, object)> statics;

	static void ResetGameStatics()
	{
		if (statics == null)
		{
			statics = new System.Collections.Generic.List<(FieldInfo, object)>();
			foreach (Type t in typeof(CamScript).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, Copy(f.GetValue(null))));
			}
		}
		foreach (var (f, value) in statics) f.SetValue(null, Copy(value));
	}

	static object Copy(object value) { return value is Array a ? a.Clone() : value; }

	public void Advance(float seconds)
	{
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds * 60f));
		for (int i = 0; i < frames && !Engine.quitRequested; i++) Engine.Frame();
	}

	// Screen points are given in pixels from the top left, as the screen is printed.
	void MoveMouse(string x, string y)
	{
		Input.mousePosition = new Vector3(F(x), UnityEngine.Screen.height - F(y), 0f);
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Runs one typed command; false once the game should end.
	public bool Run(string line)
	{
		line = line.Trim();
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		string rest = line.Substring(w[0].Length).Trim();
		string button = w.Length > 2 ? w[2] + "button" + w[1] : "";
		try
		{
			switch (w[0])
			{
			case "advance": Advance(F(w[1])); break;
			case "move": MoveMouse(w[1], w[2]); Advance(0f); break;
			case "click": MoveMouse(w[1], w[2]); Run("mousedown " + rest); Run("mouseup " + rest); break;
			case "mousedown": MoveMouse(w[1], w[2]); Input.SetMouseButton(0, true); Advance(0f); break;
			case "mouseup": MoveMouse(w[1], w[2]); Input.SetMouseButton(0, false); Advance(0f); break;
			case "key": Input.SetKey(rest, true); Advance(0.1f); Input.SetKey(rest, false); Advance(0f); break;
			case "hold": Input.SetKey(rest, true); Advance(0f); break;
			case "release": Input.SetKey(rest, false); Advance(0f); break;
			case "button": Input.SetButton(button, true); Advance(0.1f); Input.SetButton(button, false); Advance(0f); break;
			case "buttondown": Input.SetButton(button, true); Advance(0f); break;
			case "buttonup": Input.SetButton(button, false); Advance(0f); break;
			case "stick": Input.SetAxis(w[1] + "axisX", F(w[2])); Input.SetAxis(w[1] + "axisY", F(w[3])); Advance(0f); break;
			case "print": output.Write(Screen()); break;
			case "end": return false;
			default: output.WriteLine("unknown command: " + w[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			output.WriteLine("cannot read: " + line);
		}
		return !Engine.quitRequested;
	}

	// Everything the last GUI pass drew, the tooltip, and where each active kar, the ball, the shown
	// flag and drop-target marker and the prototype kar are.
	public string Screen()
	{
		var s = new StringBuilder();
		s.AppendLine(string.Format(CultureInfo.InvariantCulture, "-- frame {0}, time {1:0.00}, menu {2}", Engine.frame, Time.time, CamScript.mainMenu));
		foreach (GUI.Drawn d in GUI.drawn)
			if (!d.clipped && d.color.a > 0f)
				s.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1:0},{2:0} {3:0}x{4:0}] {5}", d.kind, d.rect.x, d.rect.y, d.rect.width, d.rect.height,
					d.kind == "texture" ? d.texture : d.kind == "slider" ? d.value.ToString(CultureInfo.InvariantCulture) : "\"" + d.text.Replace("\n", "\\n") + "\""));
		s.AppendLine("tooltip: " + GUI.lastTooltip);
		for (int i = 0; i < CamScript.kars.Length; i++)
			if (CamScript.kars[i] != null && CamScript.kars[i].gameObject.activeSelf)
				s.AppendLine("kar " + i + " " + CamScript.kars[i].transform.position);
		if (CamScript.ballInstance != null && CamScript.ballInstance.gameObject.activeSelf)
			s.AppendLine("ball " + CamScript.ballInstance.transform.position);
		if (cam.captureFlagInstance != null && cam.captureFlagInstance.myChild.renderer.enabled)
			s.AppendLine("flag " + cam.captureFlagInstance.transform.position);
		if (cam.dropTarget != null && cam.dropTarget.renderer.enabled)
			s.AppendLine("dropTarget " + cam.dropTarget.transform.position);
		if (prototype != null)
			s.AppendLine("prototype " + prototype.transform.position);
		return s.ToString();
	}
}
