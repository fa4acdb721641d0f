// Stand-in for the Unity engine, written for this project: Screen (its size and mode, 1440x1080 windowed at the start), Resolution and QualitySettings.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		const int desktopWidth = 1440, desktopHeight = 1080;
		static int m_Width = desktopWidth, m_Height = desktopHeight;

		public static int width { get { return m_Width; } }
		public static int height { get { return m_Height; } }
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;

		// The desktop's resolution while windowed, the screen's own while full screen.
		public static Resolution currentResolution
		{
			get
			{
				return fullScreen
					? new Resolution { width = m_Width, height = m_Height }
					: new Resolution { width = desktopWidth, height = desktopHeight };
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			m_Width = Mathf.Max(1, width);
			m_Height = Mathf.Max(1, height);
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			m_Width = desktopWidth;
			m_Height = desktopHeight;
			fullScreen = false;
			showCursor = true;
			QualitySettings.antiAliasing = 0;
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
	}
}
