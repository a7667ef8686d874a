using System;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Utils;
using UnityEngine;

/// <summary>
/// Test driver: chases target in FindOther; follows a spline network in FollowSpline, picking
/// random branches at junctions.
/// </summary>
public class VehicleNetworkTestAI : VehicleAI {
    public enum State {
        FindOther,
        FollowSpline,
    }

    #region vars
    [Header("Thief Settings")]
    [Space(5)]
    public State ntTestState;
    public Transform target;
    public CurvySpline spline;

    #region base
    public float splineCornerLength = 15f;
    // variables what are needed to walk on a spline
    public int direction = 1;
    protected Vector3 nearest = new Vector3();
    protected CurvySplineSegment currentCP = null;
    protected Vector3 local,
        nextPosition;
    protected float tf = 0;
    protected CurvySplineSegment lastReached;
    public bool useConnections = true;
    #endregion
    #region cop behaviour
    protected Car otherCar = null;

    protected bool changingDirection = false;
    protected float changingDirectionTime = 2f;

    protected float changingDirectionTimeout = 0f;
    #endregion
    #endregion 

    // when a crash happens this function is called
    protected virtual void OnCollisionEnter(Collision collision) {
        // in case there is not a skipper do not look at the collison
        if (otherCar == null) {
            return;
        }

        // get main getatwayCar
        Car collisionRoot = collision.gameObject.GetComponentInParent<Car>();
        if (otherCar == collisionRoot) {
            // An earlier change whose timeout has passed ends here, so a new one can start.
            if (changingDirection && Time.time > changingDirectionTimeout) {
                changingDirection = false;
                changingDirectionTimeout = 0;
            }
            if (!changingDirection) {
                if (collision.relativeVelocity.magnitude > 10) {
                    // after this it is not really a wayfinding just the car simply drives in the opposite direction and after finishing that it switches back to the FollowSpline State
                    if (ntTestState == State.FindOther) {
                        ntTestState = State.FollowSpline;
                    }
                    // starting changing direction timeout
                    changingDirection = true;
                    changingDirectionTimeout = Time.time + changingDirectionTime;
                }
            }
        }
    }

    #region property funcs
    public override bool UpdateDestination() {
        bool success = true;
        // drive behind player
        if (ntTestState == State.FindOther) {
            if (target == null) {
                return success;
            }

            if (otherCar == null) {
                otherCar = target.GetComponent<Car>();
            }

            destination = target.position;

            // get the direction of the car behind
            if (otherCar != null) {
                // The aim point leads the other car by up to 50 units at its top speed, turned by
                // its steer angle; when it reverses, the aim point lies behind it.
                var distance = 50f * Mathf.Abs(otherCar.controller.speed) / otherCar.controller.maxSpeedForward;
                var steerAngle = otherCar.controller.steerAngle;

                if (otherCar.controller.speed > 0) {
                    destination += Quaternion.Euler(0, steerAngle, 0) * target.forward * distance;
                } else {
                    destination -= Quaternion.Euler(0, steerAngle, 0) * target.forward * distance;
                }
            }

            success = base.UpdateDestination();
        }
        // drive on network
        else if (ntTestState == State.FollowSpline) {
            if (spline == null || !spline.IsInitialized) {
                return success;
            }

            // compute nearest point on curve
            local = GameObjectHelper.ToLocalPosition(spline, transform.position);

            // The first search covers the whole spline; after that it is limited to the control
            // points around the current one, which keeps it cheaper and avoids jumps to far parts
            // of the spline.
            if (currentCP == null) {
                // first spawn
                tf = spline.GetNearestPointTF(local, out nearest);
            } else {
                // we have done the first spawn
                if (currentCP.ControlPointIndex - 1 >= 0) {
                    if (currentCP.ControlPointIndex + 1 < spline.ControlPointCount) {
                        // not out of range in case there are more control points
                        tf = spline.GetNearestPointTF(local, out nearest, currentCP.ControlPointIndex - 1, currentCP.ControlPointIndex + 1);
                    } else {
                        // went out of the list of control points and need to search the last
                        tf = spline.GetNearestPointTF(local, out nearest, currentCP.ControlPointIndex - 1);
                    }
                } else {
                    // the first control point has no segment before it
                    tf = spline.GetNearestPointTF(local, out nearest, currentCP.ControlPointIndex, currentCP.ControlPointIndex + 1);
                }
            }

            // Reversed on the spline whenever the tangent points more than 90 degrees from the
            // car's forward.
            ChangeDirection();
            // calculate next point on curve
            destination = spline.MoveByLengthFast(ref tf, ref direction, splineCornerLength, CurvyClamping.Loop);

            // compute segment
            currentCP = spline.TFToSegment(tf, CurvyClamping.Loop);

            // next spline on control point
            // if the cop does not have seen player he chooses a random spline at the crossing
            if (currentCP != lastReached) {
                lastReached = currentCP;
                if (currentCP.Connection != null) {
                    var conns = currentCP.Connection.OtherControlPoints(currentCP);
                    // remove the control points which do exceed 90 deg
                    for (int i = conns.Count - 1; i >= 0; --i) {
                        if (CurvySplineHelper.AngleTo(spline, conns[i], tf, direction) > 90f) {
                            conns.RemoveAt(i);
                        }
                    }
                    // choose a random connection
                    int index = UnityEngine.Random.Range(-1, conns.Count);
                    if (index >= 0) {
                        currentCP = conns[index];
                        spline = currentCP.Spline;
                        local = GameObjectHelper.ToLocalPosition(spline, transform.position);
                        tf = spline.GetNearestPointTF(local, out nearest);
                        destination = spline.MoveByLengthFast(ref tf, ref direction, splineCornerLength, CurvyClamping.Loop);
                        currentCP = spline.TFToSegment(tf, CurvyClamping.Loop);
                        lastReached = currentCP;
                    }
                }
            }

            // 2 points ahead
            nextPosition = spline.MoveByLengthFast(ref tf, ref direction, splineCornerLength, CurvyClamping.Loop);
            nextPosition = spline.ToWorldPosition(nextPosition);
            agent.path.AddCorner(nextPosition);
            nextPosition = spline.MoveByLengthFast(ref tf, ref direction, splineCornerLength, CurvyClamping.Loop);
            nextPosition = spline.ToWorldPosition(nextPosition);
            agent.path.AddCorner(nextPosition);

            // The destination is the second point, two corner lengths ahead.
            destination = nextPosition;

            success = base.UpdateDestination();
        }

        return success;
    }
    #endregion
    #region routines
    /// <summary>
    /// Returns whether the direction was flipped. While a direction change is running, no flip is
    /// done.
    /// </summary>
    protected virtual bool ChangeDirection() {
        // the direction change ends once its timeout has passed
        if (changingDirection && Time.time > changingDirectionTimeout) {
            changingDirection = false;
        }
        if (!changingDirection) {
            var curveDirection = spline.GetTangentFast(tf);

            var angle = Vector3.Angle(transform.forward, direction * curveDirection);
            if (angle > 90) {
                direction *= -1;
                return true;
            }
        }
        return false;
    }
    #endregion
}
