using UnityEngine;
using FluffyUnderware.Curvy;

/// <summary>
/// Vehicle AI settings for the police.
/// Has two states. One for patrolling along its circuit and another for chasing the target.
/// </summary>
public class VehiclePoliceAI : VehicleAI
{
    public enum State
    {
        Patrol,
        Chase
    }

    #region variables

    [Header("Police Settings")]
    [Space(5)]
    public State policeState;

    public Transform target;

    public CurvySpline patrolCircuit;

    public int direction = 1;

    /// <summary>
    /// Patrol cap on the target speed, 50 km/h; a chase drives at the controller's top speed.
    /// </summary>
    public float patrolSpeed = 13.89f;

    /// <summary>
    /// The target is seen only within this horizontal distance and with no building in between.
    /// </summary>
    public float sightDistance = 60.0f;

    const float patrolCircuitPathDistance = 50.0f;

    const int patrolCircuitPathSteps = 5;

    #endregion

    #region AI

    public override bool UpdateDestination()
    {
        if (policeState == State.Chase)
        {
            keepSpeed = controller.maxSpeedForward;

            if (target == null)
            {
                return true;
            }

            destination = target.position;

            return base.UpdateDestination();
        }

        keepSpeed = patrolSpeed;

        if (patrolCircuit == null || !patrolCircuit.IsInitialized)
        {
            return true;
        }

        agent.path.Clear();

        agent.path.AddCorner(transform.position);

        float tf = patrolCircuit.GetNearestPointTF(GameObjectHelper.ToLocalPosition(patrolCircuit, transform.position));

        // The patrol follows the circuit the way the car is heading, so it never turns back.
        if (Vector3.Angle(transform.forward, direction * patrolCircuit.GetTangentFast(tf)) > 90.0f)
        {
            direction *= -1;
        }

        float step = patrolCircuitPathDistance / patrolCircuitPathSteps;

        for (var i = 0; i < patrolCircuitPathSteps; i++)
        {
            Vector3 pos = patrolCircuit.MoveByLengthFast(ref tf, ref direction, step, CurvyClamping.Loop);

            pos = patrolCircuit.ToWorldPosition(pos);

            agent.path.AddCorner(pos);

            if (i == 0)
            {
                destination = pos;
            }
        }

        agent.ComputeAngles();

        return true;
    }

    #endregion

    #region api

    public bool CanSeeTarget()
    {
        if (target == null)
        {
            return false;
        }

        if (!MathHelper.IsInRadius(transform.position, target.position, sightDistance))
        {
            return false;
        }

        // The ray runs at the car's height, so kerbs and low obstacles don't hide the target.
        Vector3 deltaPosition = target.position - transform.position;
        int buildings = LayerMask.GetMask("Building");
        return MathHelper.IsNotFirstHit(transform.position + Vector3.up * height, deltaPosition.normalized, deltaPosition.magnitude, buildings, buildings);
    }

    public void StartChase()
    {
        policeState = State.Chase;
    }

    public void EndChase()
    {
        policeState = State.Patrol;
    }

    #endregion
}
