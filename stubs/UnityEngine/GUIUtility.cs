// Stand-in for the Unity engine, written for this project: GUIUtility, mapping screen points into GUI space.
namespace UnityEngine
{
	public static class GUIUtility
	{
		// A screen point (top-left origin) to the current GUI space: GUI.matrix and the open groups undone.
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return GUI.ScreenToGUI(screenPoint); }
	}
}
