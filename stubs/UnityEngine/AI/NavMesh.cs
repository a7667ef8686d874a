// Stand-in for the Unity engine's navigation (UnityEngine.AI): NavMesh, NavMeshAgent, NavMeshPath, NavMeshHit,
// ObstacleAvoidanceType. No baked mesh here: every point is on the mesh and paths are straight
// lines from the start to the target. The agent does not move itself.
namespace UnityEngine.AI
{
	public enum ObstacleAvoidanceType
	{
		HighQualityObstacleAvoidance = 4
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
	}

	public class NavMeshPath
	{
		Vector3[] m_Corners = new Vector3[0];

		public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }

		public void ClearCorners() { m_Corners = new Vector3[0]; }

		internal void SetStraight(Vector3 source, Vector3 target)
		{
			m_Corners = new Vector3[] { source, target };
		}
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			hit.normal = Vector3.up;
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public bool autoBraking = true;
		public float radius = 0.5f;
		public float height = 2f;
		public int avoidancePriority = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public int areaMask = NavMesh.AllAreas;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public Vector3 velocity;
		public bool isStopped;

		readonly NavMeshPath currentPath = new NavMeshPath();
		Vector3 currentDestination;

		public NavMeshPath path { get { return currentPath; } }
		public bool hasPath { get; private set; }
		public bool pathPending { get { return false; } }
		public Vector3 destination { get { return currentDestination; } }

		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, currentDestination) : 0f; } }

		// Straight towards the destination at full speed while a path is followed.
		public Vector3 desiredVelocity
		{
			get { return hasPath && !isStopped ? (currentDestination - transform.position).normalized * speed : Vector3.zero; }
		}

		public bool SetDestination(Vector3 target)
		{
			currentDestination = target;
			currentPath.SetStraight(transform.position, target);
			hasPath = true;
			return true;
		}

		public void ResetPath()
		{
			currentPath.ClearCorners();
			hasPath = false;
		}

		public void Stop() { isStopped = true; }

		public void Resume() { isStopped = false; }

		// Nothing blocks the way: reaches the target.
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
		{
			hit = new NavMeshHit();
			hit.position = targetPosition;
			hit.normal = Vector3.up;
			return false;
		}
	}
}
