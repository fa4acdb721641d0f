// Stand-in for the Unity engine, written for this project: Mesh, the vertices, triangles and vertex colours of a shape.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		Color[] m_Colors = new Color[0];

		// As in Unity, the getters give copies and the setters keep copies.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }

		public Bounds bounds
		{
			get
			{
				if (m_Vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 min = m_Vertices[0], max = m_Vertices[0];
				foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}
}
