// Stand-in for the Unity engine, written for this project: AudioSource, AudioClip and AudioListener; nothing is heard, but what plays is kept.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float m_Length;

		// The host's part: a clip of the given length in seconds.
		public AudioClip(string name, float length) { this.name = name; m_Length = length; }

		public float length { get { return m_Length; } }
	}

	public class AudioSource : Behaviour
	{
		float m_Volume = 1f, m_Pitch = 1f;
		[NonSerialized] bool m_Playing, m_Paused;
		[NonSerialized] float m_Time, m_Since;

		// For the host to show: how many one-shots were played, and the last one with its volume.
		[NonSerialized] public int oneShotCount;
		[NonSerialized] public AudioClip lastOneShot;
		[NonSerialized] public float lastOneShotVolume;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { Advance(); m_Pitch = value; } }

		// A clip that does not loop ends after its length, in real seconds times the pitch.
		public bool isPlaying { get { Advance(); return m_Playing; } }

		public void Play()
		{
			if (!m_Paused) m_Time = 0f;
			m_Paused = false;
			m_Playing = clip != null;
			m_Since = Time.realtimeSinceStartup;
		}

		public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; }

		// Play resumes a paused clip where it stopped.
		public void Pause()
		{
			Advance();
			if (m_Playing) { m_Playing = false; m_Paused = true; }
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			oneShotCount++;
			lastOneShot = clip;
			lastOneShotVolume = volumeScale;
		}

		void Advance()
		{
			float now = Time.realtimeSinceStartup;
			if (m_Playing)
			{
				m_Time += Mathf.Max(0f, now - m_Since) * Mathf.Abs(m_Pitch);
				if (clip == null) Stop();
				else if (!loop && m_Time >= clip.length) Stop();
				else if (loop && clip.length > 0f) m_Time = Mathf.Repeat(m_Time, clip.length);
			}
			m_Since = now;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;

		internal static void Reset() { volume = 1f; }
	}
}
