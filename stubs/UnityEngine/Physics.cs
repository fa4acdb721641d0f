// Stand-in for the Unity engine, written for this project: Physics (raycasts and the fixed step), RaycastHit, Collision and ContactPoint.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;

		public Vector3 point { get { return m_Point; } }
		// From the other collider towards the one receiving the message.
		public Vector3 normal { get { return m_Normal; } }
	}

	// What the receiver learns of the other side of a contact.
	public class Collision
	{
		internal Vector3 m_RelativeVelocity;
		internal Rigidbody m_Rigidbody;
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;

		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public static class Physics
	{
		static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
		// Unity's DefaultRaycastLayers: every layer but Ignore Raycast (2).
		const int DefaultRaycastLayers = ~(1 << 2);
		// A contact lasts while the gap is below this; bounces need this closing speed.
		const float contactMargin = 0.01f;
		const float bounceThreshold = 2f;
		const float defaultFriction = 0.6f;

		public static Vector3 gravity { get; set; } = defaultGravity;

		struct Pair : System.IEquatable<Pair>
		{
			public Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode()
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
			}
		}

		// A contact of a body's sphere a with collider b, as found in one step.
		class Touching
		{
			public Rigidbody bodyA, bodyB;
			public Vector3 point, normal, velocityA, velocityB;
		}

		static Dictionary<Pair, Touching> contacts = new Dictionary<Pair, Touching>();
		static HashSet<Pair> triggers = new HashSet<Pair>();

		internal static void Reset()
		{
			gravity = defaultGravity;
			contacts = new Dictionary<Pair, Touching>();
			triggers = new HashSet<Pair>();
		}

		// The enabled solid colliders that move with this body, for its mass properties.
		internal static List<Collider> CollidersOf(Rigidbody body)
		{
			var list = new List<Collider>();
			Gather(body.transform, body, list);
			return list;
		}

		static void Gather(Transform t, Rigidbody body, List<Collider> into)
		{
			if (!t.gameObject.activeSelf) return;
			Rigidbody own = t.gameObject.GetComponent<Rigidbody>();
			if (own != null && own != body) return;
			foreach (Component c in t.gameObject.components)
				if (c is Collider col && !col.destroyed && col.enabled && !col.isTrigger) into.Add(col);
			foreach (Transform child in t.children) Gather(child, body, into);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		// The nearest enabled solid collider of the scene on the layers of layerMask; a collider
		// holding the origin is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float len = direction.magnitude;
			if (len < 1e-9f) return false;
			Vector3 dir = direction / len;
			bool found = false;
			foreach (Component c in Engine.components)
			{
				// Trigger colliders are never hit in this stub, unlike Unity, whose raycasts hit
				// triggers by default while Physics.queriesHitTriggers is true.
				if (!(c is Collider col) || col.isTrigger || !col.live) continue;
				if (((1 << col.gameObject.layer) & layerMask) == 0) continue;
				float d;
				Vector3 n;
				if (!col.RayHit(origin, dir, found ? hitInfo.m_Distance : maxDistance, out d, out n)) continue;
				found = true;
				hitInfo.m_Distance = d;
				hitInfo.m_Point = origin + dir * d;
				hitInfo.m_Normal = n;
			}
			return found;
		}

		static bool Live(Rigidbody body) { return !body.destroyed && body.gameObject.inScene && body.gameObject.activeInHierarchy; }

		// One fixed step: move the bodies, meet and separate the colliders, then tell the scripts.
		internal static void Simulate(float dt)
		{
			var bodies = new List<Rigidbody>();
			var solids = new List<Collider>();
			var sensors = new List<Collider>();
			var owner = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance as IEqualityComparer<Collider>);
			foreach (Component c in Engine.components)
			{
				if (c is Rigidbody r && Live(r)) bodies.Add(r);
				else if (c is Collider col && col.live)
				{
					owner[col] = col.attachedRigidbody;
					(col.isTrigger ? sensors : solids).Add(col);
				}
			}

			foreach (Rigidbody r in bodies)
				if (!r.isKinematic) r.Integrate(dt);

			var found = new Dictionary<Pair, Touching>();
			for (int i = 0; i < solids.Count; i++)
			{
				var sphere = solids[i] as SphereCollider;
				Rigidbody bodyA = owner[solids[i]];
				// Only a SphereCollider on a rigidbody starts a contact test, so two colliders of
				// which neither is such a sphere never collide in this stub, unlike Unity, which
				// handles every shape.
				if (sphere == null || bodyA == null) continue;
				for (int j = 0; j < solids.Count; j++)
				{
					Collider other = solids[j];
					Rigidbody bodyB = owner[other];
					if (j == i || bodyB == bodyA) continue;
					if (other is SphereCollider && bodyB != null && j < i) continue;
					if (bodyA.inverseMass == 0f && (bodyB == null || bodyB.inverseMass == 0f)) continue;
					Vector3 point, normal;
					float depth;
					if (!other.Touch(sphere.WorldCenter(), sphere.WorldRadius(), contactMargin, out point, out normal, out depth)) continue;
					var t = new Touching
					{
						bodyA = bodyA, bodyB = bodyB, point = point, normal = normal,
						velocityA = bodyA.velocity, velocityB = bodyB != null ? bodyB.velocity : Vector3.zero
					};
					found[new Pair(sphere, other)] = t;
					if (depth > 0f) Resolve(sphere, other, bodyA, bodyB, normal, depth);
				}
			}

			var overlapping = new HashSet<Pair>();
			foreach (Collider sensor in sensors)
				foreach (Collider solid in solids)
				{
					Rigidbody body = owner[solid];
					// A trigger is tested only against solids that have a rigidbody of their own,
					// so a trigger on a moving body passing a static collider sends nothing in
					// this stub, unlike Unity, which needs a rigidbody on just one side.
					if (body == null || body == owner[sensor]) continue;
					if (Overlap(sensor, solid)) overlapping.Add(new Pair(sensor, solid));
				}

			var calls = new List<System.Action>();
			foreach (var pair in found)
			{
				string message = contacts.ContainsKey(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter";
				Pair key = pair.Key;
				Touching t = pair.Value;
				calls.Add(() => Collide(key, t, message));
			}
			// Only pairs that begin to overlap get a message here; pairs that keep overlapping get
			// no OnTriggerStay in this stub, unlike Unity, which sends it on each step.
			foreach (Pair p in overlapping)
				if (!triggers.Contains(p)) calls.Add(() => Sense(p, "OnTriggerEnter"));
			foreach (Pair p in triggers)
				if (!overlapping.Contains(p) && p.a.live && p.b.live) calls.Add(() => Sense(p, "OnTriggerExit"));
			// Contacts that have ended get no OnCollisionExit in this stub, unlike Unity, which
			// sends one when two colliders stop touching.
			contacts = found;
			triggers = overlapping;
			foreach (System.Action call in calls) call();
		}

		// Separates the body's sphere a from b and removes the closing velocity, shared by inverse
		// mass, with the combined bounciness and a Coulomb friction from the combined materials.
		static void Resolve(Collider a, Collider b, Rigidbody bodyA, Rigidbody bodyB, Vector3 n, float depth)
		{
			float imA = bodyA.inverseMass;
			float imB = bodyB != null ? bodyB.inverseMass : 0f;
			float sum = imA + imB;
			if (sum <= 0f) return;
			if (imA > 0f) bodyA.position += n * (depth * imA / sum);
			if (imB > 0f) bodyB.position -= n * (depth * imB / sum);

			Vector3 vB = bodyB != null ? bodyB.velocity : Vector3.zero;
			float vn = Vector3.Dot(bodyA.velocity - vB, n);
			if (vn >= 0f) return;
			PhysicMaterial ma = a.material, mb = b.material;
			float e = -vn < bounceThreshold ? 0f : ((ma != null ? ma.bounciness : 0f) + (mb != null ? mb.bounciness : 0f)) * 0.5f;
			float j = -(1f + e) * vn / sum;
			bodyA.velocity += n * (j * imA);
			if (imB > 0f) bodyB.velocity -= n * (j * imB);

			vB = bodyB != null ? bodyB.velocity : Vector3.zero;
			Vector3 rel = bodyA.velocity - vB;
			Vector3 tangent = rel - n * Vector3.Dot(rel, n);
			float speed = tangent.magnitude;
			if (speed < 1e-6f) return;
			float staticMu = ((ma != null ? ma.staticFriction : defaultFriction) + (mb != null ? mb.staticFriction : defaultFriction)) * 0.5f;
			float dynamicMu = ((ma != null ? ma.dynamicFriction : defaultFriction) + (mb != null ? mb.dynamicFriction : defaultFriction)) * 0.5f;
			float jt = speed / sum;
			if (jt > staticMu * j) jt = dynamicMu * j;
			Vector3 impulse = tangent * (-jt / speed);
			bodyA.velocity += impulse * imA;
			if (imB > 0f) bodyB.velocity -= impulse * imB;
		}

		static bool Overlap(Collider sensor, Collider solid)
		{
			Vector3 point, normal;
			float depth;
			if (solid is SphereCollider s) return sensor.Touch(s.WorldCenter(), s.WorldRadius(), 0f, out point, out normal, out depth) && depth > 0f;
			if (sensor is SphereCollider t) return solid.Touch(t.WorldCenter(), t.WorldRadius(), 0f, out point, out normal, out depth) && depth > 0f;
			// When neither collider is a sphere, no overlap is found in this stub whatever the
			// shapes, unlike Unity.
			return false;
		}

		static void Collide(Pair pair, Touching t, string message)
		{
			var toA = new Collision
			{
				m_RelativeVelocity = t.velocityB - t.velocityA,
				m_Rigidbody = t.bodyB, m_Collider = pair.b,
				m_Contacts = new[] { new ContactPoint { m_Point = t.point, m_Normal = t.normal } }
			};
			var toB = new Collision
			{
				m_RelativeVelocity = t.velocityA - t.velocityB,
				m_Rigidbody = t.bodyA, m_Collider = pair.a,
				m_Contacts = new[] { new ContactPoint { m_Point = t.point, m_Normal = -t.normal } }
			};
			Send(pair.a, message, toA);
			Send(pair.b, message, toB);
		}

		static void Sense(Pair pair, string message)
		{
			Send(pair.a, message, pair.b);
			Send(pair.b, message, pair.a);
		}

		// To the collider's object and, if it is another, to its rigidbody's object.
		static void Send(Collider to, string message, object arg)
		{
			if (to.destroyed) return;
			GameObject go = to.gameObject;
			go.SendMessage(message, arg);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, arg);
		}
	}
}
