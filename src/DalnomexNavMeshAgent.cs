using UnityEngine;

/// <summary>
/// Modifies the performance and visuals of the <see cref="UnityEngine.AI.NavMeshAgent">NavMeshAgent</see>.
/// </summary>
public class DalnomexNavMeshAgent : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// The <see cref="UnityEngine.AI.NavMeshAgent"/> component that this class will modify.
	/// </summary>
	public UnityEngine.AI.NavMeshAgent agent;

	/// <summary>
	/// Offset from the <see cref="GameObject"/>'s position.
	/// </summary>
	public Vector3 offset { get { return agent.transform.localPosition; } set { agent.transform.localPosition = value; } }

	/// <summary>
	/// The height of the agent for purposes of passing under obstructions, etc.
	/// </summary>
	public float height { get { return agent.height; } }

	/// <summary>
	/// The avoidance radius of the agent.
	/// </summary>
	public float radius { get { return agent.radius; } set { agent.radius = value; } }

	/// <summary>
	/// Whether the agent has a path to follow.
	/// </summary>
	public bool hasPath { get { return path.hasPath; } }

	/// <summary>
	/// Whether the agent has reached the destination.
	/// </summary>
	public bool isDone { get { return NavMeshAgentHelper.IsDone(agent); } }

	/// <summary>
	/// The travel speed.
	/// </summary>
	public float speed { get { return agent.speed; } set { agent.speed = value; } }

	/// <summary>
	/// The destination to which the agent is in the process of travelling.
	/// </summary>
	public Vector3 destination { get { return agent.destination; } }

	/// <summary>
	/// The desired velocity of the agent including any potential contribution from avoidance.
	/// </summary>
	public Vector3 desiredVelocity { get { return agent.desiredVelocity; } }

	/// <summary>
	/// The magnitude of desiredVelocity.
	/// </summary>
	public float desiredSpeed { get { return desiredVelocity.magnitude; } }

	/// <summary>
	/// The current velocity of the agent.
	/// </summary>
	public Vector3 velocity { get { return agent.velocity; } set { agent.velocity = value; } }

	/// <summary>
	/// Maximum turning speed in (deg/s) while following a path.
	/// </summary>
	public float angularSpeed { get { return agent.angularSpeed; } set { agent.angularSpeed = value; } }

	/// <summary>
	/// Stop within this distance from the target position. You won't be able to get closer than the agent's radius unless the path planning branches into a steeper link or a link that is closer.
	/// </summary>
	public float stoppingDistance { get { return agent.stoppingDistance; } set { agent.stoppingDistance = value; } }

	/// <summary>
	/// Specifies which NavMesh areas are passable. Changing areaMask will make the path stale (see isPathStale).
	/// </summary>
	public int areaMask { get { return agent.areaMask; } set { agent.areaMask = value; } }

	/// <summary>
	/// <see cref="DalnomexNavMeshPath">NavMeshPath</see> used to calculate a path in the navigation mesh, assign a path to an agent, or create a path to inspect.
	/// </summary>
	public DalnomexNavMeshPath path { get; set; }

	/// <summary>
	/// Set while the agent's path was still pending at the last <see cref="SetDestination"/>.
	/// </summary>
	bool copyPending;

	#endregion

	#region Methods

	/// <summary>
	/// Creates the <see cref="path"/>.
	/// </summary>
	protected virtual void Awake()
	{
		// The path is created in Awake, so hasPath and SetDestination must not be used on this
		// component before Awake runs.
		path = new DalnomexNavMeshPath();
	}

	/// <summary>
	/// The agent is switched on and off with this component, so disabling it also stops the agent's
	/// navigation.
	/// </summary>
	protected virtual void OnEnable()
	{
		agent.enabled = true;
	}

	protected virtual void OnDisable()
	{
		agent.enabled = false;
	}

	/// <summary>
	/// Copies the agent's path once a pending one has been computed.
	/// </summary>
	protected virtual void Update()
	{
		if (copyPending && !agent.pathPending)
		{
			copyPending = false;
			path.NavMeshPathToPath(agent.path);
		}
	}

	/// <summary>
	/// Sets the destination for the agent.
	/// </summary>
	/// <param name="target">A <see cref="Vector3">world space position</see>.</param>
	/// <returns>Always <see langword="true"/>.</returns>
	public virtual bool SetDestination(Vector3 target)
	{
		// Ignores zero calls. Sometimes it can be a result of a faulty calculation, and we don't want the agent to reset.
		bool success = true;

		// Vector3.zero is treated as no target: the agent keeps its current destination, yet the
		// path copy is still refreshed below.
		if (target != Vector3.zero)
		{
			agent.SetDestination(target);
		}

		if (success)
		{
			// The agent's path can still be pending right after SetDestination; Update copies it
			// again once it is computed.
			copyPending = agent.pathPending;
			path.NavMeshPathToPath(agent.path);
		}

		return success;
	}

	/// <summary>
	/// Pauses the movement of the agent along its current path.
	/// </summary>
	public virtual void Pause()
	{
		agent.Stop();
	}

	/// <summary>
	/// Resumes the movement of the agent along its current path.
	/// </summary>
	public virtual void Resume()
	{
		agent.Resume();
	}

	/// <summary>
	/// Stops the agent and resets the path.
	/// </summary>
	public virtual void Stop()
	{
		// Stopping then resetting halts movement and drops the route; clearing the copy keeps
		// hasPath in step with the agent.
		agent.Stop();
		agent.ResetPath();
		path.Clear();
	}

	/// <summary>
	/// Raycasts a hit in the path from agent to a target position.
	/// </summary>
	/// <param name="targetPosition">Position to check if something is blocking the agent's movement.</param>
	/// <param name="point">If a point was hit, position where it happened. Otherwise <see cref="Vector3.zero"/>.</param>
	/// <returns>True if something is blocking the path, otherwise false.</returns>
	public virtual bool Raycast(Vector3 targetPosition, out Vector3 point)
	{
		bool hit = false;
		UnityEngine.AI.NavMeshHit navMeshHit;

		hit = agent.Raycast(targetPosition, out navMeshHit);

		if (hit)
		{
			point = navMeshHit.position;
		}
		else
		{
			// Vector3.zero is also a valid position, so callers must rely on the return value, not
			// on the point.
			point = Vector3.zero;
		}

		return hit;
	}

	/// <summary>
	/// Computes the <paramref name="point"/> within a specified range that is closest to a source position.
	/// </summary>
	/// <param name="sourcePosition">Origin of the random distribution.</param>
	/// <param name="maxDistance">Maximum distance from the <paramref name="sourcePosition"/>; the sample position will be selected from the area within the circle defined by this distance.</param>
	/// <param name="areaMask">Bitfield that represents included areas. For example, -1 indicates all areas are included, whereas 0 indicates that no areas are included.</param>
	/// <param name="point">The position nearest to the source position if <c>true</c> is returned. Otherwise contains the value <see cref="Vector3.zero"/>.</param>
	/// <returns>True if a position nearest to <paramref name="sourcePosition"/> is found.</returns>
	public virtual bool Sample(Vector3 sourcePosition, float maxDistance, int areaMask, out Vector3 point)
	{
		bool found = false;
		UnityEngine.AI.NavMeshHit navMeshHit;

		found = UnityEngine.AI.NavMesh.SamplePosition(sourcePosition, out navMeshHit, maxDistance, areaMask);

		if (found)
		{
			point = navMeshHit.position;
		}
		else
		{
			// Same rule as Raycast: a zero point alone does not mean nothing was found.
			point = Vector3.zero;
		}

		return found;
	}

	#endregion
}
