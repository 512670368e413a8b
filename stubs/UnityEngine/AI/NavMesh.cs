// Stand-in for Unity's UnityEngine.AI.NavMesh, NavMeshAgent, NavMeshHit and ObstacleAvoidanceType: there is no navigation mesh; the agent keeps its settings and its destination and moves nothing.
using UnityEngine;

namespace UnityEngine.AI
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3,
		HighQualityObstacleAvoidance = 4,
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>No navigation mesh is baked, so no point is found: false.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			return false;
		}
	}

	public sealed class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;

		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public bool isStopped { get; set; }

		public Vector3 destination
		{
			get { return m_Destination; }
			set { m_Destination = value; }
		}

		/// <summary>The straight distance from the agent to its destination (there is no path to follow).</summary>
		public float remainingDistance
		{
			get { return Vector3.Distance(transform.position, m_Destination); }
		}

		/// <summary>Moves the agent's object straight to position.</summary>
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			return true;
		}
	}
}
