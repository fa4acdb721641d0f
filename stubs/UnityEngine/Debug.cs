// Stand-in for the Unity engine, written for this project: Debug, whose messages go to Engine.log, and Gizmos; lines are not drawn.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.log.WriteLine(message == null ? "Null" : message.ToString()); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
