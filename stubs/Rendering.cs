// Stand-in for the Unity engine (renderers, particles, lights, quality and graphics settings), written from the scripts' calls.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Nothing renders, so nothing is culled: every renderer counts as seen by a camera.
		/// </summary>
		public bool isVisible = true;
		public Material sharedMaterial;
		bool m_Instanced;

		/// <summary>
		/// This renderer's own copy of its material, made on the first get, as in Unity.
		/// </summary>
		public Material material
		{
			get
			{
				if (!m_Instanced || sharedMaterial == null)
				{
					Material m = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
					m.name = (sharedMaterial == null ? "Default-Material" : sharedMaterial.name) + " (Instance)";
					sharedMaterial = m;
					m_Instanced = true;
				}
				return sharedMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;
	}

	/// <summary>
	/// Draws nothing. Play starts it, as does becoming active (Unity's default play on awake); it
	/// stays playing for main.duration seconds of Time.time, or until Stop when main.loop is set.
	/// </summary>
	public class ParticleSystem : Component
	{
		public float startSize = 1f, startSpeed = 5f, startRotation;

		float m_Duration = 5f, m_StartTime;
		bool m_Loop = true, m_Playing;
		MinMaxCurve m_StartLifetime = 5f;
		MinMaxGradient m_StartColor = Color.white;
		Burst[] m_Bursts = new Burst[0];

		// Called by the host when the object becomes active in the scene.
		internal void Awake()
		{
			if (!isPlaying) Play();
		}

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.time;
		}

		public void Stop() { m_Playing = false; }

		public bool isPlaying { get { return m_Playing && (m_Loop || Time.time - m_StartTime < m_Duration); } }

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public struct MainModule
		{
			ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }
			public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
			public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
			public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
			public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
		}

		public struct EmissionModule
		{
			ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public void SetBursts(Burst[] bursts) { m_System.m_Bursts = (Burst[])bursts.Clone(); }
		}

		public struct Burst
		{
			public float time;
			public short count;
			public Burst(float time, short count) { this.time = time; this.count = count; }
		}

		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

	public static class QualitySettings
	{
		static int s_Level;
		public static void SetQualityLevel(int index) { s_Level = index; }
	}

	/// <summary>
	/// Also the phone layer's drawing context, which it only hands on.
	/// </summary>
	public class Graphics
	{
		public static GraphicsTier activeTier;
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsTier { Tier1 = 0, Tier2 = 1, Tier3 = 2 }
}
