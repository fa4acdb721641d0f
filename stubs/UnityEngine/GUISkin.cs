// Stand-in for the Unity engine, written for this project: GUISkin, GUIStyle and RectOffset, with plain text metrics.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class GUISkin : Object
	{
		GUIStyle[] m_CustomStyles = new GUIStyle[0];

		public GUIStyle[] customStyles { get { return m_CustomStyles; } set { m_CustomStyles = value; } }
	}

	public class GUIStyle
	{
		RectOffset m_Padding = new RectOffset();

		public GUIStyle() { }

		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value ?? new RectOffset(); } }

		// Plain metrics: a character is 0.55 x fontSize wide, a line 1.25 x fontSize high (fontSize 0
		// means 13); rich-text tags are not counted.
		float size { get { return fontSize > 0 ? fontSize : 13; } }
		float charWidth { get { return 0.55f * size; } }
		float lineHeight { get { return 1.25f * size; } }

		static readonly Regex tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");
		static string[] Lines(GUIContent content) { return tags.Replace(content.text ?? "", "").Split('\n'); }

		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = Lines(content);
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			return new Vector2(longest * charWidth + padding.horizontal, lines.Length * lineHeight + padding.vertical);
		}

		// Words wrap into width less the padding; a word longer than a line is broken.
		public float CalcHeight(GUIContent content, float width)
		{
			int perLine = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal) / charWidth + 1e-4f));
			int count = 0;
			foreach (string line in Lines(content))
			{
				int used = -1;
				count++;
				foreach (string word in line.Split(' '))
				{
					if (used >= 0 && used + 1 + word.Length <= perLine) { used += 1 + word.Length; continue; }
					if (used >= 0) count++;
					used = word.Length;
					while (used > perLine) { count++; used -= perLine; }
				}
			}
			return count * lineHeight + padding.vertical;
		}
	}

	public class RectOffset
	{
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left; this.right = right; this.top = top; this.bottom = bottom;
		}

		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}
