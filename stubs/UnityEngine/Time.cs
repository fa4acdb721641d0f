// Stand-in for the Unity engine, written for this project: Time, kept by the frame loop in Engine.
namespace UnityEngine
{
	public static class Time
	{
		internal static double frameTime, fixedTimeD, unscaledTime;
		internal static float frameDelta;
		internal static bool inFixedStep;
		static float m_TimeScale = 1f;

		public static float time { get { return (float)(inFixedStep ? fixedTimeD : frameTime); } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float fixedTime { get { return (float)fixedTimeD; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Unity reads a real clock here, but this stub only returns the stored unscaledTime, which
		/// changes when that field is set.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaledTime; } }
		public static float timeScale
		{
			get { return m_TimeScale; }
			set { m_TimeScale = Mathf.Max(0f, value); }
		}

		internal static void Reset()
		{
			frameTime = fixedTimeD = unscaledTime = 0;
			frameDelta = 0f;
			inFixedStep = false;
			m_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
