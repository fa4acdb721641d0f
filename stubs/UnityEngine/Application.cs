// Stand-in for the Unity engine, written for this project: Application, a standalone player that logs the pages it would open.
namespace UnityEngine
{
	public static class Application
	{
		public static bool isWebPlayer { get { return false; } }

		public static void OpenURL(string url) { Engine.log.WriteLine("OpenURL " + url); }

		public static void Quit() { Engine.quitRequested = true; }
	}
}
