/*
 * Extension methods that read a NavMeshAgent's path state and steering, and reset its velocity or
 * local transform. HasPath builds on IsDone, which builds on IsStopping. The angle queries pass
 * the current path corners to MathHelper and return zero with a zero distance when the agent has
 * no path.
 */
using UnityEngine;
using UnityEngine.AI;

public static class NavMeshAgentHelper
{
	public static bool HasPath(this NavMeshAgent agent)
	{
		// True while a path exists and either a path calculation is pending or the agent is still
		// outside its stopping distance.
		return (agent.hasPath && !agent.IsDone());
	}

    public static bool IsDone(this NavMeshAgent agent)
	{
		// Done only once no path calculation is pending and the remaining distance is within the
		// stopping distance.
		return !agent.pathPending && agent.IsStopping();
	}

    public static bool IsStopping(this NavMeshAgent agent)
	{
		return agent.remainingDistance <= agent.stoppingDistance;
	}

    public static float CurveAngle(this NavMeshAgent agent, out float distance)
	{
		distance = 0f;
		float angle = 0f;
		if (agent.hasPath)
			angle = MathHelper.CurveAngle(agent.path.corners, out distance, false);
		return angle;
	}
	
	public static float NextCornerAngle(this NavMeshAgent agent, out float distance)
	{
		distance = 0f;
		float angle = 0f;
		if (agent.hasPath)
			angle = MathHelper.NextCornerAngle(agent.path.corners, agent.transform.forward, out distance, false);
		return angle;
	}

	public static void ZeroVelocity(this NavMeshAgent agent)
    {
        agent.velocity = Vector3.zero;
    }
	
    public static void ZeroLocalPosition(this NavMeshAgent agent)
	{
		agent.transform.localPosition = Vector3.zero;
	}

    public static void ZeroLocalRotation(this NavMeshAgent agent)
    {    
	    agent.transform.localRotation = Quaternion.identity;
	}

    /// <summary>
    /// Returns the direction of the agent's desired velocity, in the given transform's local space
    /// when one is passed and in world space otherwise. The zero check leaves a standing agent at
    /// zero; with ignoreY, (3,4,0) becomes (3,0,0) and then (1,0,0).
    /// </summary>
    public static Vector3 NormalizedDesiredVelocity(this NavMeshAgent agent, Transform transform = null, bool ignoreY = true)
	{
		Vector3 localDesiredVelocity = agent.desiredVelocity;
		
        if (transform != null)
        {
            localDesiredVelocity = transform.InverseTransformDirection(agent.desiredVelocity);
        }

        if (localDesiredVelocity != Vector3.zero)
        {
            if (ignoreY)
                localDesiredVelocity.y = 0f;
            localDesiredVelocity.Normalize();
        }
        
        return localDesiredVelocity;    
    }	
}
