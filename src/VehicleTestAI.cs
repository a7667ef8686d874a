/*
 * Follows a spline. Each frame Update targets a point agent.radius + 15 units ahead of the car's
 * nearest spline point and then runs the base update. When the spline reports a reached control
 * point, the AI may hop onto a connected spline, moving its event listener along with it.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

/// <summary>
/// Simple test AI for a vehicle (following a spline).
/// It has basic spline path follower.
/// </summary>
public class VehicleTestAI : VehicleAI
{
    #region variables

    public CurvySpline spline;

    public int direction = 1;

    public bool useConnections = true;

    protected Vector3 nearest;

    protected CurvySplineSegment currentCP;

    protected Vector3 local;

    protected float tf;

    protected Vector3 nextPosition;

    protected CurvySplineSegment lastReached;

    #endregion

    #region mono

    protected override void Awake()
    {
        base.Awake();        
    }

    protected void OnEnable()
    {
        // The listener is tied to whichever spline is current; OnMoveControlPointReached moves it
        // when the spline changes.
        spline.OnMoveControlPointReached.AddListener(OnMoveControlPointReached);
    }

    protected void OnDisable()
    {
        spline.OnMoveControlPointReached.RemoveListener(OnMoveControlPointReached);
    }

    protected override void Start()
    {
        base.Start();
    }

	protected override void Update ()
    {
        if (!spline.IsInitialized)
        {
            return;
        }

        local = GameObjectHelper.ToLocalPosition(spline, transform.position);

        tf = spline.GetNearestPointTF(local, out nearest);

        nearest = spline.ToWorldPosition(nearest);

        // Example: a radius of 2 targets a point 17 units along the spline, wrapping with Loop.
        // direction may be changed by ref.
        nextPosition = spline.MoveByLengthFast(ref tf, ref direction, agent.radius + 15.0f, CurvyClamping.Loop);
        nextPosition = spline.ToWorldPosition(nextPosition);
        
        destination = nextPosition;

        base.Update();
	}

    public override bool UpdateDestination()
    {
        return base.UpdateDestination();
    }

    #endregion

    #region spline events

    protected virtual void OnMoveControlPointReached(CurvySplineMoveEventArgs arg)
    {
        // A control point reported again is ignored, so one reach causes at most one hop.
        if (lastReached == arg.ControlPoint)
        {
            return;
        }

        lastReached = arg.ControlPoint;

        if (useConnections == false)
        {
            return;
        }

        // Continues to a hop only when Random01 returns 0.75 or less.
        if (MathHelper.Random01() > 0.75f)
        {
            return;
        }

        if (arg.ControlPoint.ConnectedControlPoints.Count > 0)
        {
            // OnDisable must run before spline is replaced so the listener leaves the old spline;
            // OnEnable then attaches it to the new one.
            OnDisable();
            currentCP = arg.ControlPoint.ConnectedControlPoints[Random.Range(0, arg.ControlPoint.ConnectedControlPoints.Count)];

            spline = currentCP.Spline;

            OnEnable();

            // Marks the joined point as reached so its own event on the new spline does not
            // trigger an immediate hop back.
            lastReached = currentCP;
        }
    }

    #endregion
}
