/*
 * Uses a Unity NavMeshAgent as a path planner for a vehicle. Each Update resets the agent through
 * NavMeshAgentHelper and places it at offset in its parent's local space. It then recomputes the
 * angle and distance to the next corner and curve from the copied path's corners, which VehicleAI
 * reads to steer and brake. SetDestination repositions the agent the same way, asks it for a path
 * and copies the result into a VehicleNavMeshPath.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class VehicleNavMeshAgent : MonoBehaviour {
    #region properties
    #region getter,setter
    public Vector3 offset { get; set; }
    public VehicleNavMeshPath path { get; set; }
    #endregion
    #region readonly
    public float height { get { return agent.height; } }
    public float nextCornerAngle { get; protected set; }
    public float nextCurveAngle { get; protected set; }
    public float nextCurveDistance { get { return _nextCurveDistance; } }

    /// <summary>
    /// Reads the copied path, which changes only on a successful SetDestination.
    /// </summary>
    public bool hasPath { get { return path.hasPath; } }
    #endregion
    #region agent
    public float radius {
        set { agent.radius = value; }
        get { return agent.radius; }
    }
    public float speed {
        set { agent.speed = value; }
        get { return agent.speed; }
    }
    public float stoppingDistance {
        set { agent.stoppingDistance = value; }
        get { return agent.stoppingDistance; }
    }
    public int areaMask {
        set { agent.areaMask = value; }
        get { return agent.areaMask; }
    }
    #endregion
    #endregion

    protected NavMeshAgent agent;
    protected Vector3 localDesiredVelocity;

    protected float _nextCornerDistance;
    protected float _nextCurveDistance;

    #region unity funcs
    /// <summary>
    /// Speed, turning and acceleration are set to float.MaxValue, autoBraking is off, and the agent
    /// does not rotate the transform. VehicleAI.Start later overwrites speed and stoppingDistance.
    /// </summary>
    protected virtual void Awake() {
        agent = GetComponent<NavMeshAgent>();
        agent.stoppingDistance = 0;
        agent.autoBraking = false;
        agent.speed = float.MaxValue;
        agent.angularSpeed = float.MaxValue;
        agent.acceleration = float.MaxValue;
        agent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        // 99 is the least important end of Unity's 0..99 avoidance priority range, so other agents
        // take precedence.
        agent.avoidancePriority = 99;
        agent.updateRotation = false;
        agent.updatePosition = true;

        offset = Vector3.zero;

        path = new VehicleNavMeshPath();
    }

    protected virtual void Update() {
        NavMeshAgentHelper.ZeroLocalPosition(agent);
        NavMeshAgentHelper.ZeroLocalRotation(agent);
        NavMeshAgentHelper.ZeroVelocity(agent);

        // add offset
        agent.transform.localPosition = offset;

        ComputeAngles();
    }
    #endregion

    #region property funcs
    /// <summary>
    /// A zero target clears the path and counts as success. Otherwise, if the agent rejects the
    /// target, the nearest navmesh point within 10 units is tried, lifted one agent radius along
    /// its normal. The path is copied only on success, so a failure leaves the previous corners in
    /// place.
    /// </summary>
    public virtual bool SetDestination(Vector3 target) {
        NavMeshAgentHelper.ZeroLocalPosition(agent);
        NavMeshAgentHelper.ZeroLocalRotation(agent);
        NavMeshAgentHelper.ZeroVelocity(agent);

        // add offset
        agent.transform.localPosition = offset;

        bool success = true;

        NavMeshHit navMeshHit = new NavMeshHit();
        if (target != Vector3.zero) {
            if (!agent.SetDestination(target)) {
                // sample position
                if (NavMesh.SamplePosition(target, out navMeshHit, 10, NavMesh.AllAreas)) {
                    success = agent.SetDestination(navMeshHit.position + navMeshHit.normal * agent.radius);
                } else {
                    success = false;
                }
            } else {
                success = true;
            }
        } else {
            agent.ResetPath();
            success = true;
        }

        if (success) {
            path.NavMeshPathToPath(agent.path);
        }


        return success;
    }

    /// <summary>
    /// Both angles come from copies of the corner list. nextCornerAngle also uses this transform's
    /// forward, and the distances land in the backing fields.
    /// </summary>
    public void ComputeAngles() {
        nextCornerAngle = MathHelper.NextCornerAngle(path.corners.ToArray(), transform.forward, out _nextCornerDistance, false);
        nextCurveAngle = MathHelper.CurveAngle(path.corners.ToArray(), out _nextCurveDistance, false);
    }

    /// <summary>
    /// Returns false with a zero position when no navmesh point lies within maxDistance.
    /// </summary>
    public bool SamplePosition(Vector3 sourcePosition, float maxDistance, out Vector3 position) {
        position = Vector3.zero;
        NavMeshHit navMeshHit = new NavMeshHit();
        if (NavMesh.SamplePosition(sourcePosition, out navMeshHit, maxDistance, NavMesh.AllAreas)) {
            position = navMeshHit.position;
            return true;
        }
        return false;
    }
    #endregion
}
