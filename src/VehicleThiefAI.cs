/*
 * Steers a thief car in one of two states. In FindPolice it aims at the target, leading it by a
 * distance that grows with the target car's speed, and passes that point to the base
 * UpdateDestination. In Escaping it lays a five-corner path along a spline, first flipping its
 * travel direction to match the car's heading. Collisions with the target car, which is cached in
 * FindPolice, are reported through onCollision.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

/// <summary>
/// Vehicle AI settings for a thief.
/// Has two states. One for following the player vehicle and another for patrol/circulate an area.
/// </summary>
public class VehicleThiefAI : VehicleAI
{
    public enum State
    {
        FindPolice,
        Escaping
    }

	#region classes
	/// <summary>
	/// relativeSpeed is the contact speed on first contact; collisionEnter false marks a contact
	/// that continues.
	/// </summary>
	public delegate void OnCollisionEvent(float relativeSpeed, bool collisionEnter);
	#endregion

    #region variables

    [Header("Thief Settings")]
    [Space(5)]
    public State thiefState;

    public float splineCornerLength = 15.0f;
    
    public Transform target;

    public CurvySpline spline;

    public int direction = 1;

    public bool useConnections = true;

    [System.NonSerialized]
    public float patrolCircuitPathDistance = 50.0f;

    [System.NonSerialized]
    public int patrolCircuitPathSteps = 5;
    
	public OnCollisionEvent onCollision;
	
	protected Vector3 nearest;

    protected CurvySplineSegment currentCP;

    protected Vector3 local;

    protected float tf;

    protected Vector3 nextPosition;

    protected CurvySplineSegment lastReached;

	/// <summary>
	/// Cached from target the first time FindPolice runs; until then both collision handlers ignore
	/// every contact.
	/// </summary>
	protected Car targetCar;

    protected bool changingDirection;
    
    protected float changingDirectionTimeout;

    protected float changingDirectionTime = 2.0f;

    #endregion

	#region mono

	void OnCollisionEnter(Collision collision)
	{
		if (targetCar == null)
		{
			return;
		}

		// Contacts with any car other than targetCar are ignored.
		Car car = collision.gameObject.GetComponentInParent<Car>();

		if (targetCar != car)
		{
			return;
		}

		if (onCollision != null)
		{
            onCollision(collision.relativeVelocity.magnitude, true);
		}
	}

	void OnCollisionStay(Collision collision)
	{
        // Only while escaping, each physics step of continued contact with the target reports (0,
        // false).
        if (thiefState != State.Escaping)
        {
            return;
        }

		Car car = collision.gameObject.GetComponentInParent<Car>();

		if (targetCar == null || targetCar != car)
		{
			return;
		}

		if (onCollision != null)
		{
            onCollision(0.0f, false);
		}
	}

	#endregion

    #region AI

    public override bool UpdateDestination()
    {
        bool ret = true;

        if (thiefState == State.FindPolice)
        {
            if (target == null)
            {
                return ret;
            }

			if (targetCar == null)
			{
				// If target has no Car component, this retries on every call and the destination
				// stays at target.position.
				targetCar = target.GetComponent<Car>();
			}

            destination = target.position;

			if (targetCar != null)
			{
                //A formula based on the player speed is calculated for the thief's to catch him.
                float pathDistance = 50.0f * Mathf.Abs(targetCar.controller.speed) / targetCar.controller.maxSpeedForward;

				float steerAngle = targetCar.controller.steerAngle;

                if (targetCar.controller.speed > 0) 
                {
                    // The lead is turned by the target's steer angle around Y, toward where it is
                    // heading; when speed is 0 or less, the point is placed behind the target
                    // instead.
                    destination += Quaternion.Euler(0, steerAngle, 0) * target.forward * pathDistance;
                }
                else
                {
                    destination -= Quaternion.Euler(0, steerAngle, 0) * target.forward * pathDistance;
                }
			}

            ret = base.UpdateDestination();
        }
        else if (thiefState == State.Escaping)
        {
            if (spline == null)
            {
                return ret;
            }

            if (!spline.IsInitialized)
            {
                return ret;
            }

            agent.path.Clear();

            agent.path.AddCorner(transform.position);

            local = GameObjectHelper.ToLocalPosition(spline, transform.position);

            tf = spline.GetNearestPointTF(local);
            
            // Flipping before the walk makes the path head the way the car already faces.
            ChangeDirection();

            // 50 / 5 puts corners 10 units apart, and the first corner becomes the destination.
            float step = patrolCircuitPathDistance / patrolCircuitPathSteps;

            for (var i = 0; i < patrolCircuitPathSteps; i++)
            {
                Vector3 pos = spline.MoveByLengthFast(ref tf, ref direction, step, CurvyClamping.Loop);

                pos = spline.ToWorldPosition(pos);
                
                agent.path.AddCorner(pos);

                if (i == 0)
                {
                    destination = pos;
                }
            }

            agent.ComputeAngles();

            ret = true;
        }

        return ret;
    }

    #endregion

    #region api

    public void SetThiefState(State state)
    {
        thiefState = state;

        if (thiefState == State.FindPolice)
        {
            currentCP = null;
        }
    }

    bool ChangeDirection()
    {
        if (changingDirection == false)
        {
            Vector3 tan = spline.GetTangentFast(tf);

            // Example: a car facing against direction * tan gives 180 degrees, over 90, so
            // direction flips from 1 to -1.
            float angle = Vector3.Angle(transform.forward, direction * tan);

            if (angle > 90.0f)
            {
                direction *= -1;

                return true;
            }
        }

        return false;
    }

    #endregion
}
