// Stand-in for the Unity engine, written for this project: AudioSource, AudioClip and AudioListener; nothing is heard.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// The host's part: a named clip.
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		float m_Volume = 1f;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get; set; } = 1f;

		public void Play() { }
		public void Stop() { }
		public void Pause() { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;

		internal static void Reset() { volume = 1f; }
	}
}
