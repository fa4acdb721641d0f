// Stand-in for the Unity engine, written for this project: Rect (math).
namespace UnityEngine
{
	public struct Rect
	{
		float m_XMin;
		float m_YMin;
		float m_Width;
		float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		public Rect(Vector2 position, Vector2 size)
		{
			m_XMin = position.x;
			m_YMin = position.y;
			m_Width = size.x;
			m_Height = size.y;
		}

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		/// <summary>
		/// x, y, width and height are read-only here, while in Unity they can be set.
		/// </summary>
		public float x
		{
			get { return m_XMin; }
		}

		public float y
		{
			get { return m_YMin; }
		}

		public float width
		{
			get { return m_Width; }
		}

		public float height
		{
			get { return m_Height; }
		}

		public Vector2 position
		{
			get { return new Vector2(m_XMin, m_YMin); }
		}

		public Vector2 center
		{
			get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); }
		}

		public Vector2 size
		{
			get { return new Vector2(m_Width, m_Height); }
		}

		public float xMin
		{
			get { return m_XMin; }
		}

		public float yMin
		{
			get { return m_YMin; }
		}

		public float xMax
		{
			get { return m_Width + m_XMin; }
		}

		public float yMax
		{
			get { return m_Height + m_YMin; }
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Overlaps(Rect other)
		{
			return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		}
	}
}
