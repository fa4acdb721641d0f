// Stand-in for the Unity engine, written for this project: the legacy ParticleEmitter and the ParticleSystem, kept as settings only (no particle is made).
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public Vector3 worldVelocity { get; set; }

		// No particle is ever made, so there is nothing to clear.
		public void ClearParticles() { }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}
}
