// Stand-in for the Unity engine, written for this project: Renderer, which draws nothing but keeps its materials, its enabled flag and its bounds.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material m_Material;
		[System.NonSerialized] bool m_OwnsMaterial;
		// The host's part: the box the drawn shape fills in the object's own space.
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; m_OwnsMaterial = false; }
		}

		// The first read makes this renderer its own copy, as Unity does.
		public Material material
		{
			get
			{
				if (!m_OwnsMaterial && m_Material != null)
				{
					m_Material = new Material(m_Material);
					m_Material.name = m_Material.name + " (Instance)";
				}
				m_OwnsMaterial = m_Material != null;
				return m_Material;
			}
			set { sharedMaterial = value; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 c = localBounds.center, e = localBounds.extents;
				Vector3 min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
					Vector3 p = transform.TransformPoint(corner);
					min = i == 0 ? p : Vector3.Min(min, p);
					max = i == 0 ? p : Vector3.Max(max, p);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}
}
