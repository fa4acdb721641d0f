// Stand-in for the Unity engine, written for this project: GUIContent, the text and tooltip of a GUI element.
namespace UnityEngine
{
	public class GUIContent
	{
		string m_Text = "";
		string m_Tooltip = "";

		public GUIContent(string text) { m_Text = text; }
		public GUIContent(string text, string tooltip) { m_Text = text; m_Tooltip = tooltip; }

		public string text { get { return m_Text; } }
		public string tooltip { get { return m_Tooltip; } }
	}
}
