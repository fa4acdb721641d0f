// Stand-in for the Unity engine, written for this project: colliders (sphere and oriented box) and PhysicMaterial.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
		public float bounciness = 0f;

		public PhysicMaterial(string name) { this.name = name; }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		PhysicMaterial m_Material;

		/// <summary>
		/// The getter hands back the assigned material itself, possibly null; Unity's
		/// Collider.material instead gives this collider its own instance when the material is
		/// shared.
		/// </summary>
		public PhysicMaterial material { get { return m_Material; } set { m_Material = value; } }

		// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		internal bool live { get { return !destroyed && enabled && gameObject.inScene && gameObject.activeInHierarchy; } }

		internal abstract Vector3 WorldCenter();
		internal abstract Vector3 Inertia(float mass);
		// A sphere (world centre p, radius r) against this collider: the point on this collider's
		// surface, the normal from this collider towards the sphere, and the depth of the overlap.
		// False when the gap is wider than margin.
		internal abstract bool Touch(Vector3 p, float r, float margin, out Vector3 point, out Vector3 normal, out float depth);
		// A ray (dir normalized) from outside this collider.
		internal abstract bool RayHit(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Vector3 WorldCenter() { return transform.TransformPoint(center); }

		internal float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}

		internal override Vector3 Inertia(float mass)
		{
			float r = WorldRadius();
			return Vector3.one * (0.4f * mass * r * r);
		}

		internal override bool Touch(Vector3 p, float r, float margin, out Vector3 point, out Vector3 normal, out float depth)
		{
			Vector3 c = WorldCenter();
			float own = WorldRadius();
			Vector3 diff = p - c;
			float dist = diff.magnitude;
			depth = r + own - dist;
			normal = dist > 1e-6f ? diff / dist : Vector3.up;
			point = c + normal * own;
			return depth > -margin;
		}

		internal override bool RayHit(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f; normal = Vector3.zero;
			Vector3 c = WorldCenter();
			float r = WorldRadius();
			Vector3 oc = origin - c;
			float cc = Vector3.Dot(oc, oc) - r * r;
			if (cc <= 0f) return false;
			float b = Vector3.Dot(oc, dir);
			float disc = b * b - cc;
			if (b >= 0f || disc < 0f) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t > maxDistance) return false;
			distance = t;
			normal = (origin + dir * t - c).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 WorldCenter() { return transform.TransformPoint(center); }

		// The world centre, the three world axes and the half sizes along them, from the
		// transform's current matrix.
		void Frame(out Vector3 c, Vector3[] axes, float[] half)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			c = m.MultiplyPoint3x4(center);
			Quaternion rot = transform.rotation;
			for (int i = 0; i < 3; i++)
			{
				Vector3 unit = Vector3.zero;
				unit[i] = 1f;
				Vector3 a = m.MultiplyVector(unit);
				float len = a.magnitude;
				axes[i] = len > 1e-9f ? a / len : rot * unit;
				half[i] = len * Mathf.Abs(size[i]) * 0.5f;
			}
		}

		internal override Vector3 Inertia(float mass)
		{
			Vector3[] axes = new Vector3[3];
			float[] half = new float[3];
			Vector3 c;
			Frame(out c, axes, half);
			float x = 4f * half[0] * half[0], y = 4f * half[1] * half[1], z = 4f * half[2] * half[2];
			return new Vector3(y + z, x + z, x + y) * (mass / 12f);
		}

		internal override bool Touch(Vector3 p, float r, float margin, out Vector3 point, out Vector3 normal, out float depth)
		{
			Vector3[] axes = new Vector3[3];
			float[] half = new float[3];
			Vector3 c;
			Frame(out c, axes, half);
			Vector3 d = p - c;
			float[] local = new float[3];
			bool inside = true;
			point = c;
			for (int i = 0; i < 3; i++)
			{
				local[i] = Vector3.Dot(d, axes[i]);
				if (Mathf.Abs(local[i]) > half[i]) inside = false;
				point += axes[i] * Mathf.Clamp(local[i], -half[i], half[i]);
			}
			if (!inside)
			{
				Vector3 diff = p - point;
				float dist = diff.magnitude;
				normal = dist > 1e-6f ? diff / dist : Vector3.up;
				depth = r - dist;
				return depth > -margin;
			}
			int best = 0;
			float gap = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float g = half[i] - Mathf.Abs(local[i]);
				if (g < gap) { gap = g; best = i; }
			}
			normal = axes[best] * (local[best] >= 0f ? 1f : -1f);
			depth = r + gap;
			point = p + normal * gap;
			return true;
		}

		internal override bool RayHit(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f; normal = Vector3.zero;
			Vector3[] axes = new Vector3[3];
			float[] half = new float[3];
			Vector3 c;
			Frame(out c, axes, half);
			Vector3 d = origin - c;
			bool inside = true;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			int axis = -1;
			float side = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = Vector3.Dot(d, axes[i]);
				float v = Vector3.Dot(dir, axes[i]);
				if (Mathf.Abs(o) > half[i]) inside = false;
				if (Mathf.Abs(v) < 1e-9f)
				{
					if (Mathf.Abs(o) > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - o) / v, t2 = (half[i] - o) / v;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tEnter) { tEnter = t1; axis = i; side = v > 0f ? -1f : 1f; }
				if (t2 < tExit) tExit = t2;
			}
			if (inside || axis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxDistance) return false;
			distance = tEnter;
			normal = axes[axis] * side;
			return true;
		}
	}
}
