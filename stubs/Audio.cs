// Stand-in for the Unity engine (audio clips and sources), written from the scripts' calls.
namespace UnityEngine
{
	/// <summary>
	/// A silent clip: only its name and length.
	/// </summary>
	public class AudioClip : Object
	{
		int m_Samples, m_Frequency;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.m_Samples = lengthSamples;
			c.m_Frequency = frequency;
			return c;
		}

		/// <summary>
		/// Seconds.
		/// </summary>
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
	}

	/// <summary>
	/// Plays nothing aloud. isPlaying holds from Play while Time.time is within the clip's length
	/// (always for a loop), and while any PlayOneShot clip is within its length; Pause and Stop end it.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float spatialBlend;

		bool m_Playing, m_Paused;
		float m_StartTime, m_ShotEnd = -1f;

		public void Play()
		{
			m_Playing = clip != null;
			m_Paused = false;
			m_StartTime = Time.time;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) return;
			m_Paused = false;
			m_ShotEnd = System.Math.Max(m_ShotEnd, Time.time + clip.length);
		}

		public void Pause() { m_Paused = true; }

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_ShotEnd = -1f;
		}

		public bool isPlaying
		{
			get
			{
				if (m_Paused) return false;
				if (Time.time < m_ShotEnd) return true;
				return m_Playing && clip != null && (loop || Time.time - m_StartTime < clip.length);
			}
		}
	}
}
