// Stand-in for the Unity engine, written for this project: Texture and Texture2D, whose pixels the game samples.
namespace UnityEngine
{
	public class Texture : Object
	{
		protected int m_Width, m_Height;
	}

	public class Texture2D : Texture
	{
		Color m_Fill = Color.clear;
		Color[] m_Pixels;

		public Texture2D(int width, int height)
		{
			m_Width = System.Math.Max(1, width);
			m_Height = System.Math.Max(1, height);
		}

		// The host's part: the one colour of a blank texture (clear until set). Setting it paints
		// every pixel with it.
		public Color color
		{
			get { return m_Fill; }
			set { m_Fill = value; m_Pixels = null; }
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Pixels == null) return m_Fill;
			return m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
		}

		public void SetPixel(int x, int y, Color c)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			Paint();
			m_Pixels[y * m_Width + x] = c;
		}

		// u, v in 0..1 across the texture; pixel centres at (i + 0.5) / size; repeats outside.
		public Color GetPixelBilinear(float u, float v)
		{
			if (m_Pixels == null) return m_Fill;
			float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(bottom, top, fy);
		}

		void Paint()
		{
			if (m_Pixels != null) return;
			m_Pixels = new Color[m_Width * m_Height];
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = m_Fill;
		}

		static int Wrap(int i, int size) { i %= size; return i < 0 ? i + size : i; }
	}
}
