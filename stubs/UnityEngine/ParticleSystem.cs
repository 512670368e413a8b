// Stand-in for Unity's UnityEngine.ParticleSystem (with its MainModule and MinMaxCurve): keeps its settings and play state; no particle is emitted or drawn.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		/// <summary>A value given as a constant, or between two constants.</summary>
		public struct MinMaxCurve
		{
			public float constantMin;
			public float constantMax;

			public MinMaxCurve(float constant)
			{
				constantMin = constant;
				constantMax = constant;
			}

			public float constant
			{
				get { return constantMax; }
				set { constantMin = value; constantMax = value; }
			}
		}

		/// <summary>A view on the system's main settings: setting through a copy changes the system.</summary>
		public struct MainModule
		{
			readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
			public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
			public MinMaxCurve startDelay { get { return m_System.m_StartDelay; } set { m_System.m_StartDelay = value; } }
			public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }

			public float startDelayMultiplier
			{
				get { return m_System.m_StartDelay.constant; }
				set { m_System.m_StartDelay.constant = value; }
			}

			public float startSizeMultiplier
			{
				get { return m_System.m_StartSize.constant; }
				set { m_System.m_StartSize.constant = value; }
			}
		}

		internal float m_Duration = 5f;
		internal float m_SimulationSpeed = 1f;
		internal MinMaxCurve m_StartDelay = new MinMaxCurve(0f);
		internal MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
		internal MinMaxCurve m_StartSize = new MinMaxCurve(1f);

		public MainModule main { get { return new MainModule(this); } }

		public bool isPlaying { get; private set; }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = true;
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = false;
		}

		/// <summary>Steps the effect by t seconds; there are no particles to step.</summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}
	}
}
