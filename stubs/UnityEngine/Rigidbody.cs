// Stand-in for the Unity engine, written for this project: Rigidbody, a body moved by Physics at each fixed step.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		// Unity's default maxAngularVelocity: the step clamps the spin to it.
		internal const float maxAngularVelocity = 7f;

		public float mass = 1f;
		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic = false;
		[System.NonSerialized] Vector3 m_Velocity;
		[System.NonSerialized] Vector3 m_AngularVelocity;
		Vector3 m_CenterOfMass;
		bool m_CenterOfMassSet;
		Vector3 m_InertiaTensor;
		bool m_InertiaTensorSet;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		// Radians per second, world space.
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } }

		// In the body's unscaled local frame; by default the middle of its colliders.
		public Vector3 centerOfMass
		{
			get
			{
				if (m_CenterOfMassSet) return m_CenterOfMass;
				Vector3 sum = Vector3.zero;
				int n = 0;
				foreach (Collider c in Physics.CollidersOf(this)) { sum += c.WorldCenter(); n++; }
				if (n == 0) return Vector3.zero;
				return Quaternion.Inverse(rotation) * (sum / n - position);
			}
			set { m_CenterOfMass = value; m_CenterOfMassSet = true; }
		}

		public Vector3 worldCenterOfMass { get { return position + rotation * centerOfMass; } }

		// Diagonal, by default that of the first collider with this mass.
		public Vector3 inertiaTensor
		{
			get
			{
				if (m_InertiaTensorSet) return m_InertiaTensor;
				foreach (Collider c in Physics.CollidersOf(this)) return c.Inertia(mass);
				return Vector3.one;
			}
			set { m_InertiaTensor = value; m_InertiaTensorSet = true; }
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass);
		}

		internal float inverseMass { get { return isKinematic || mass <= 0f ? 0f : 1f / mass; } }

		// Gravity, drag, then the move and the turn about the centre of mass.
		internal void Integrate(float dt)
		{
			if (useGravity) m_Velocity += Physics.gravity * dt;
			m_Velocity *= Mathf.Max(0f, 1f - drag * dt);
			m_AngularVelocity *= Mathf.Max(0f, 1f - angularDrag * dt);
			if (m_AngularVelocity.magnitude > maxAngularVelocity) m_AngularVelocity = m_AngularVelocity.normalized * maxAngularVelocity;
			Vector3 com = centerOfMass;
			Vector3 worldCom = position + rotation * com + m_Velocity * dt;
			float spin = m_AngularVelocity.magnitude;
			Quaternion turned = rotation;
			if (spin > 0f) turned = Quaternion.Normalize(Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, m_AngularVelocity / spin) * turned);
			transform.rotation = turned;
			transform.position = worldCom - turned * com;
		}
	}
}
