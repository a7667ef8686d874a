/*
 * Drives a race car along a Curvy spline. Each frame Update finds the car's nearest point on the
 * main track and picks a target speed. It then casts two forward rays to either switch between the
 * main and alternative tracks or match the speed of a car ahead, and runs the base Update last.
 * UpdateDestination holds the car while it is on the grid; otherwise it lays a five-corner path
 * ahead along whichever track is current. StartRace must be called to leave the grid. EndRace
 * slows the car but keeps it following the track.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

/// <summary>
/// Driver AI for a race.
/// </summary>
public class VehicleRaceDriverAI : VehicleAI
{
    #region race states enum

    private enum DriverState
    {
        Grid,
        Racing,
        Finish
    }

    #endregion

    #region variables

    public CurvySpline track;

    /// <summary>
    /// Passed by ref to MoveByLengthFast, so moving along the spline may change its value.
    /// </summary>
    public int direction;

    public CurvySpline alternativeTrack;

    public Transform positionSensorTransform;
    
    public Transform rightForwardSensor;

    public Transform leftForwardSensor;
    
    Vector3 nearest = Vector3.zero;
    
    CurvySplineSegment currentCP;
    
    Vector3 local;
    
    float tf;
    
    Vector3 nextPosition;

    CurvySplineSegment lastReached;
    
    DriverState driverState;

    Vector3 tan;

    float dot;

    const float alternativeTrackTime = 5.0f;

    /// <summary>
    /// Time.time at which the detour onto the alternative track ends; 0.0 means no timer is
    /// running.
    /// </summary>
    float alternativeTrackTimeout;

    const int pathDistanceSteps = 5;

    const float pathDistance = 50.0f;

    /// <summary>
    /// tf on the main track from the last Update, even while the car drives on the alternative
    /// track.
    /// </summary>
    public float currentTF { get; private set; }

    /// <summary>
    /// Returns nearest exactly as GetNearestPointTF gave it in Update, without the ToWorldPosition
    /// step that the path corners get.
    /// </summary>
    public Vector3 currentPosition
    {
        get { return nearest; }
    }

    public CurvySpline currentTrack { get; private set; }

    #endregion

    #region mono

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        // Without a track, base.Update is skipped as well.
        if (track == null)
        {
            return;
        }

        if (currentTrack == null)
        {
            currentTrack = track;
        }

        local = GameObjectHelper.ToLocalPosition(track, positionSensorTransform.position);
        
        // nearest is always measured against the main track; UpdateDestination recomputes tf
        // itself when the current track differs.
        tf = track.GetNearestPointTF(local, out nearest);

        currentTF = tf;

        if (driverState != DriverState.Finish)
        {
            keepSpeed = controller.maxSpeedForward;
        }
        else
        {
            // After EndRace the car keeps following the track but at 10 instead of full speed.
            keepSpeed = 10.0f;
        }

        float length = 5.0f;

        RaycastHit hit;

        Ray ray = new Ray();

        ray.origin = rightForwardSensor.position;
        ray.direction = rightForwardSensor.forward;

        bool collision = false;

        Car car = null;

        // The left sensor is tried only when the right one misses, so at most one hit is handled
        // per frame.
        if (Physics.Raycast(ray, out hit, length, LayerMask.GetMask("Vehicle")))
        {
            car = hit.collider.GetComponentInParent<Car>();
            collision = true;
        }
        else
        {
            ray.origin = leftForwardSensor.position;
            ray.direction = leftForwardSensor.forward;
            
            if (Physics.Raycast(ray, out hit, length, LayerMask.GetMask("Vehicle")))
            {
                car = hit.collider.GetComponentInParent<Car>();
                collision = true;
            }
        }

        if (collision == true)
        {
            // A car ahead that has no race driver, or that drives on the same track, is passed by
            // switching tracks. A car on the other track is followed by copying its speed.
            if (car.raceDriverAI == null || car.raceDriverAI.currentTrack == currentTrack)
            {
                if (currentTrack == track)
                {
                    currentTrack = alternativeTrack;

                    // After the timeout the check below switches back to the main track.
                    alternativeTrackTimeout = Time.time + alternativeTrackTime;
                }
                else if (currentTrack == alternativeTrack)
                {
                    currentTrack = track;

                    alternativeTrackTimeout = 0.0f;
                }
            }
            else
            {
                keepSpeed = car.controller.speed;
            }
        }

        // Example: a switch at Time.time 12 sets the timeout to 17. From the first frame after 17
        // the car returns to the main track, unless a collision already sent it back and cleared
        // the timer.
        if (alternativeTrackTimeout != 0.0f)
        {
            if (Time.time > alternativeTrackTimeout)
            {
                if (currentTrack == alternativeTrack)
                {
                    currentTrack = track;

                    alternativeTrackTimeout = 0.0f;
                }
            }
        }

        base.Update();
    }

    #endregion

    #region AI

    public override bool UpdateDestination()
    {
        bool ret = true;

        // Until the spline is initialized this returns true without building a path.
        if (track.IsInitialized == false)
        {
            return ret;
        }

        if (driverState == DriverState.Grid)
        {
            Freeze();
        }
        else if (driverState == DriverState.Racing || driverState == DriverState.Finish)
        {
            ret = true;

            // The path is rebuilt only in the Forward base state; in other base states the agent's
            // path is left untouched.
            if (baseState == BaseState.Forward)
            {
                agent.path.Clear();

                agent.path.AddCorner(positionSensorTransform.position);

                // tf from Update belongs to the main track, so on the alternative track it is
                // recomputed and the steps start from the nearest point there.
                if (currentTrack != track)
                {
                    local = GameObjectHelper.ToLocalPosition(currentTrack, positionSensorTransform.position);
                    tf = currentTrack.GetNearestPointTF(local);
                }

                // 50 / 5 puts corners 10 units apart, reaching 50 units ahead. MoveByLengthFast
                // advances tf by ref on each step and wraps around the spline with Loop.
                float step = pathDistance / pathDistanceSteps;

                for (var i = 0; i < pathDistanceSteps; i++)
                {
                    Vector3 pos = currentTrack.MoveByLengthFast(ref tf, ref direction, step, CurvyClamping.Loop);

                    pos = currentTrack.ToWorldPosition(pos);

                    agent.path.AddCorner(pos);

                    if (i == 0)
                    {
                        // The destination is the first corner, 10 units ahead of the nearest track
                        // point.
                        destination = pos;
                    }
                }

                agent.ComputeAngles();
            }
        }

        return ret;
    }

    #endregion

    #region api

    public void StartRace()
    {
        driverState = DriverState.Racing;

        // Leaving Grid stops the Freeze calls in UpdateDestination; Unfreeze and StartAI then hand
        // the car to the base AI.
        Unfreeze();

        StartAI();
    }

    public void EndRace()
    {
        driverState = DriverState.Finish;
    }

    #endregion
}
