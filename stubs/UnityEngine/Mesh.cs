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
	}
}
