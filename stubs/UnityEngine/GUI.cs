// Stand-in for the Unity engine, written for this project: GUI, the immediate-mode GUI, which keeps a
// record of what each OnGUI pass drew (in screen pixels) for the player to print.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		// One thing drawn: kind is "label", "box", "texture" or "slider"; rect is in screen pixels
		// (top-left origin, after the groups and GUI.matrix); clipped is set when the rect lies
		// wholly outside the groups around it, so Unity would not show it.
		public sealed class Drawn
		{
			public string kind;
			public string text = "";
			public string texture;
			public float value;
			public Rect rect;
			public string style = "";
			public Color color;
			public bool clipped;
		}

		// The last finished pass.
		public static readonly List<Drawn> drawn = new List<Drawn>();
		public static string lastTooltip = "";

		struct Group
		{
			public Vector2 offset;
			public Rect clip;
		}

		static readonly List<Drawn> pass = new List<Drawn>();
		static readonly List<Group> groups = new List<Group>();
		static GUISkin s_Skin, s_DefaultSkin;
		static string s_Tooltip = "";
		static int sliderCount, draggedSlider = -1;

		public static GUISkin skin
		{
			get
			{
				if (s_Skin != null) return s_Skin;
				if (s_DefaultSkin == null) s_DefaultSkin = new GUISkin();
				return s_DefaultSkin;
			}
			set { s_Skin = value; }
		}
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static string tooltip { get { return s_Tooltip; } set { s_Tooltip = value ?? ""; } }

		// The host's side: Engine.Frame brackets every script's OnGUI with these.
		internal static void BeginPass()
		{
			pass.Clear();
			groups.Clear();
			s_Skin = null;
			color = backgroundColor = contentColor = Color.white;
			matrix = Matrix4x4.identity;
			s_Tooltip = "";
			sliderCount = 0;
			if (!Input.GetMouseButton(0)) draggedSlider = -1;
		}

		internal static void EndPass()
		{
			if (groups.Count > 0)
				Engine.log.WriteLine("GUI Error: You are pushing more GUIClips than you are popping. Make sure they are balanced.");
			groups.Clear();
			drawn.Clear();
			drawn.AddRange(pass);
			pass.Clear();
			lastTooltip = s_Tooltip;
		}

		internal static void Reset()
		{
			BeginPass();
			drawn.Clear();
			lastTooltip = "";
			draggedSlider = -1;
			s_DefaultSkin = null;
		}

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), null); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Add("label", position, content, style, "label"); }

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), null); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Add("box", position, content, style, "box"); }

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image == null)
			{
				Engine.log.WriteLine("null texture passed to GUI.DrawTexture");
				return;
			}
			Drawn d = Record("texture", position);
			d.texture = image.name;
		}

		// Dragged by the left mouse button only: a press inside the rect picks this slider (known by
		// its call order in the pass), and while the button is held its value follows the mouse x.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			int id = sliderCount++;
			Vector2 mouse = GUIUtility.ScreenToGUIPoint(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
			if (Input.GetMouseButtonDown(0) && position.Contains(mouse)) draggedSlider = id;
			if (draggedSlider == id && Input.GetMouseButton(0) && position.width > 0f)
				value = Mathf.Lerp(leftValue, rightValue, (mouse.x - position.x) / position.width);
			Record("slider", position).value = value;
			return value;
		}

		public static void BeginGroup(Rect position)
		{
			Group parent = groups.Count > 0 ? groups[groups.Count - 1] : new Group { clip = new Rect(-1e7f, -1e7f, 2e7f, 2e7f) };
			var g = new Group { offset = parent.offset + position.position };
			var own = new Rect(g.offset, position.size);
			g.clip = Rect.MinMaxRect(Mathf.Max(own.xMin, parent.clip.xMin), Mathf.Max(own.yMin, parent.clip.yMin),
				Mathf.Min(own.xMax, parent.clip.xMax), Mathf.Min(own.yMax, parent.clip.yMax));
			groups.Add(g);
		}

		public static void EndGroup()
		{
			if (groups.Count == 0)
			{
				Engine.log.WriteLine("GUI Error: You are popping more GUIClips than you pushed. Make sure they are balanced.");
				return;
			}
			groups.RemoveAt(groups.Count - 1);
		}

		static void Add(string kind, Rect position, GUIContent content, GUIStyle style, string defaultStyle)
		{
			Drawn d = Record(kind, position);
			if (content != null)
				d.text = content.text ?? "";
			d.style = style != null ? style.name : defaultStyle;
		}

		static Drawn Record(string kind, Rect position)
		{
			Vector2 offset = groups.Count > 0 ? groups[groups.Count - 1].offset : Vector2.zero;
			var r = new Rect(position.position + offset, position.size);
			var d = new Drawn { kind = kind, color = color, rect = ToScreen(r) };
			if (groups.Count > 0) d.clipped = !r.Overlaps(groups[groups.Count - 1].clip);
			pass.Add(d);
			return d;
		}

		// A rect in the GUI space outside every group to screen pixels, through GUI.matrix.
		static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0f));
			return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
		}

		// Screen point (top-left origin) to the current GUI space: GUI.matrix undone, then the groups.
		internal static Vector2 ScreenToGUI(Vector2 point)
		{
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(point.x, point.y, 0f));
			Vector2 offset = groups.Count > 0 ? groups[groups.Count - 1].offset : Vector2.zero;
			return new Vector2(p.x - offset.x, p.y - offset.y);
		}
	}
}
