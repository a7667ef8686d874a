/*
 * Static helpers for unit conversion, vector and angle arithmetic, spatial tests, aiming and
 * simple statistics, most written as extension methods on Vector3, Transform, float or Vector3
 * arrays. The spatial checks work on the horizontal plane: IsInFieldOfView first filters by
 * IsInRadius, then by the angle to a flattened forward, and the path corner helpers measure turns
 * with SignedAngle about world up. FirstOrderIntercept hands relative position and velocity to
 * FirstOrderInterceptTime and projects the target along that velocity. The class holds no state;
 * only SeedRandom has a side effect, reseeding Unity's shared generator.
 */
using System;
using UnityEngine;

public static class MathHelper
{
    /// <summary>
    /// Conversion factors are multipliers: a value in the unit before the 2, times the factor,
    /// gives the unit after it, e.g. 10 m/s * ms2kmh = 36 km/h.
    /// </summary>
    public static float ms2kmh { get { return 3.6f; } }

    public static float kmh2ms { get { return 0.278f; } }

    public static float km2m { get { return 1000f; } }

    public static float m2Km { get { return 0.001f; } }

    public static float sec2Hr { get { return 0.0002778f; } }

    public static float sec2millis { get { return 1000f; } }

    public static float millis2sec { get { return 0.001f; } }

    public static float ms2mph { get { return 2.237f; } }

    public static float kmh2mph { get { return 0.621f; } }

    public static float m2mi { get { return 0.000621f; } }

    public static float km2mi { get { return 0.621f; } }

    public static float mph2ms { get { return 0.447f; } }

    public static float mph2kmh { get { return 1.609f; } }

    public static float mi2m { get { return 1609.3435f; } }

    public static float mi2km { get { return 1.609f; } }

    /// <summary>
    /// Multiplier of about 1/180, so an angle in degrees times it gives a fraction of a half turn.
    /// </summary>
    public static float inv180Deg { get { return 0.00556f; } }

    public static string abbreviation_Kmh { get { return "Km/h"; } }

    public static string abbreviation_MPH { get { return "MPH"; } }

    public static string abbreviation_Km { get { return "Km"; } }

    public static string abbreviation_mi { get { return "Mi"; } }

    public enum Unit
    {
        Kmh,
        MPH
    }

    #region MathUtilities

    /// <summary>
    /// Clamps the magnitude into [0,1] while keeping the sign, so -2.5 gives -1 and 0.3 stays 0.3.
    /// </summary>
    public static float SignedClamp01(float value)
    {
        return Mathf.Sign(value) * Mathf.Clamp01(Mathf.Abs(value));
    }

    /// <summary>
    /// Clamps the magnitude into [min,max] and reapplies the sign: SignedClamp(-5, 1, 3) gives -3.
    /// Mathf.Sign(0) is 1, so zero with min 1 comes back as +1.
    /// </summary>
    public static float SignedClamp(float value, float min, float max)
    {
        return Mathf.Sign(value) * Mathf.Clamp(Mathf.Abs(value), min, max);
    }

	/// <summary>
	/// Shifts the angle by one full turn only when it lies beyond ±360, then clamps: 370 becomes 10
	/// before clamping to [min,max].
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F; 

		return Mathf.Clamp(angle, min, max);
	}

    public static Vector2 Multiply(this Vector2 v1, Vector2 v2)
    {
        return new Vector2(v1.x * v2.x, v1.y * v2.y);
    }

    public static Vector3 Multiply(this Vector3 v1, Vector3 v2)
    {
        return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
    }

    public static bool IsZero(this Vector3 v1)
    {
        return (v1 == Vector3.zero);
    }

    public static Vector3 XZero(this Vector3 v)
    {
        Vector3 v2 = new Vector3(v.x, v.y, v.z);
        v2.x = 0;
        return v2;
    }

    /// <summary>
    /// The Y-zero helpers project onto the horizontal plane; YZeroSqrtMagnitude returns the squared
    /// horizontal length, which avoids a square root when comparing distances.
    /// </summary>
    public static Vector3 YZero(this Vector3 v)
    {
        Vector3 v2 = new Vector3(v.x, v.y, v.z);
        v2.y = 0;
        return v2;
    }

    public static Vector3 YZeroNormalized(this Vector3 v)
    {
        Vector3 v2 = new Vector3(v.x, v.y, v.z);
        v2.y = 0;
        return v2.normalized;
    }

    public static float YZeroMagnitude(this Vector3 v)
    {
        Vector3 v2 = new Vector3(v.x, v.y, v.z);
        v2.y = 0;
        return v2.magnitude;
    }

    public static float YZeroSqrtMagnitude(this Vector3 v)
    {
        Vector3 v2 = new Vector3(v.x, v.y, v.z);
        v2.y = 0;
        return v2.sqrMagnitude;
    }

    public static float NormalizeAngle(float angle)
    {
        return NormalizeAngle(angle, 180F);
    }

    /// <summary>
    /// Maps an angle to [-1,1] as a fraction of baseAngle: with base 180, 90 gives 0.5 and -270
    /// gives -1. A zero base is replaced by 0.0001 so the division never divides by zero.
    /// </summary>
    public static float NormalizeAngle(float angle, float baseAngle)
    {
        if (baseAngle == 0)
            baseAngle = 0.0001F;
        float normalized = angle / baseAngle;
        return Mathf.Sign(normalized) * Mathf.Clamp01(Mathf.Abs(normalized));
    }

    public static float SignedAngle(Vector3 v1, Vector3 v2)
    {
        return SignedAngle(v1, v2, Vector3.up);
    }

    /// <summary>
    /// Atan2 of the cross product's component along normal over the dot product gives the angle
    /// from v1 to v2 in (-180,180]; about world up, forward (0,0,1) to right (1,0,0) gives +90 and
    /// forward to left gives -90.
    /// </summary>
    public static float SignedAngle(Vector3 v1, Vector3 v2, Vector3 normal)
    {
        return (Mathf.Atan2(Vector3.Dot(normal, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg);
    }

    public static float Angle360(Vector3 v1, Vector3 v2)
    {
        return Angle360(v1, v2, Vector3.up);
    }

    /// <summary>
    /// Adds 360 to negative signed angles, giving [0,360): forward to left, -90 signed, becomes
    /// 270.
    /// </summary>
    public static float Angle360(Vector3 v1, Vector3 v2, Vector3 normal)
    {
        float angle = SignedAngle(v1, v2, normal);
        if (angle < 0)
            angle += 360f;

        return angle;
    }

    public static void SeedRandom()
    {
        // The long tick count is narrowed to int before seeding, and the new seed affects every
        // UnityEngine.Random caller.
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
    }

    /// <summary>
    /// returns a random real number between 0.0 and 1.0.
    /// </summary>
    public static float Random01()
    {
        return UnityEngine.Random.Range(0f, 1f);
    }

    /// <summary>
    /// returns a random Vector3 betwwen the given limits
    /// x between -x and x
    /// all parameters must be positive
    /// </summary>
    public static Vector3 RandomRange(float x, float y, float z)
    {
        return new Vector3(UnityEngine.Random.Range(-x, x),
                           UnityEngine.Random.Range(-y, y),
                           UnityEngine.Random.Range(-z, z));
    }

    /// <summary>
    /// returns a Vector3 with infinity in the three indexes
    /// </summary>
    public static Vector3 InfinityVector3()
    {
        return new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
    }

    /// <summary>
    /// returns a Vector3 with negative infinity in the three indexes
    /// </summary>
    public static Vector3 NegativeInfinityVector3()
    {
        return new Vector3(Mathf.NegativeInfinity, Mathf.NegativeInfinity, Mathf.NegativeInfinity);
    }

    /// <summary>
    /// return a new Vector3 from the absolute values of v
    /// </summary>
    public static Vector3 Abs(Vector3 v)
    {
        return new Vector3(Mathf.Abs(v.x),
                            Mathf.Abs(v.y),
                            Mathf.Abs(v.z));
    }

    /// <summary>
    /// Indicates if a Vector3 has NaN values.
    /// </summary> 
    public static bool IsNaN(Vector3 v)
    {
        return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z);
    }

    #endregion MathUtilities

    #region SpatialUtilities

    /// <summary>
    /// indicates if the point is at the front of the transform
    /// </summary>
    public static bool IsInFront(this Transform tr, Vector3 targetPosition)
    {
        return !IsBehind(tr.forward, targetPosition - tr.position);
    }

    /// <summary>
    /// indicates if the point is at the front of the forward
    /// </summary>
    public static bool IsInFront(Vector3 forward, Vector3 toTarget)
    {
        return !IsBehind(forward, toTarget);
    }

    /// <summary>
    /// indicates if the point is at the back of the transform
    /// </summary>
    public static bool IsBehind(this Transform tr, Vector3 targetPosition)
    {
        return IsBehind(tr.forward, targetPosition - tr.position);
    }

    /// <summary>
    /// indicates if the point is at the back of the forward
    /// </summary>
    public static bool IsBehind(Vector3 forward, Vector3 toTarget)
    {
        // A target exactly to the side (dot product 0) is not behind, so IsInFront treats it as in
        // front.
        return Vector3.Dot(forward, toTarget) < 0;
    }

    /// <summary>
    /// indicates if the point is inside the radius
    /// </summary>
    public static bool IsInRadius(this Transform tr, Vector3 targetPosition, float radius)
    {
        return IsInRadius(tr.position, targetPosition, radius);
    }

    /// <summary>
    /// indicates if the point is inside the radius
    /// </summary>
    public static bool IsInRadius(Vector3 origin, Vector3 target, float radius)
    {
        // Height difference is dropped, so the test is a horizontal circle, and a point exactly at
        // radius counts as outside.
        Vector3 toTarget = target - origin;
        toTarget.y = 0;

        return toTarget.sqrMagnitude < (radius * radius);
    }

    public static bool IsInFieldOfView(this Transform tr, Vector3 targetPosition, float radius, float fov)
    {
        return IsInFieldOfView(tr.position, tr.forward, targetPosition, radius, fov);
    }

    public static bool IsInFieldOfView(Vector3 origin, Vector3 forward, Vector3 target, float radius, float fov)
    {
        if (IsInRadius(origin, target, radius))
        {
            return IsInFieldOfView(origin, forward, target, fov);
        }

        return false;
    }

    public static bool IsInFieldOfView(this Transform tr, Vector3 targetPosition, float fov)
    {
        return IsInFieldOfView(tr.position, tr.forward, targetPosition, fov);
    }

    /// <summary>
    /// fov is compared with the angle on either side of forward, so it acts as a half angle: fov 45
    /// accepts targets up to 45 degrees left or right, a 90 degree cone. Both vectors are
    /// flattened, so pitch and height are ignored.
    /// </summary>
    public static bool IsInFieldOfView(Vector3 origin, Vector3 forward, Vector3 target, float fov)
    {
        Vector3 toTarget = target - origin;
        toTarget.y = 0;
        toTarget.Normalize();

        forward.y = 0;
        forward.Normalize();

        // find the angle between both vectors
        float targetAngle = Vector3.Angle(forward, toTarget);

        if (targetAngle < fov)
        {
            return true;
        }

        return false;
    }

    public enum BetweenMode
    {
        Include,
        NotInclude,
        IncludeFirst,
        IncludeSecond
    }

    /// <summary>
    /// The default mode excludes both ends: value 5 with min 5 and max 10 is false, while with
    /// Include or IncludeFirst it is true.
    /// </summary>
    public static bool IsBetween(this float value, float min, float max, BetweenMode mode = BetweenMode.NotInclude)
    {
        switch (mode)
        {
            case BetweenMode.NotInclude:
                return (min < value) && (value < max);
            case BetweenMode.Include:
                return (min <= value) && (value <= max);
            case BetweenMode.IncludeFirst:
                return (min <= value) && (value < max);
            case BetweenMode.IncludeSecond:
                return (min < value) && (value <= max);
        }

        return false;
    }

    public static bool IsNotFirstHit(Vector3 origin, Vector3 direction, float maxDistance, LayerMask testMask, LayerMask targetMask)
    {
        return !IsFirstHit(origin, direction, maxDistance, testMask, targetMask);
    }

    /// <summary>
    /// The ray only sees colliders in targetMask; the result is true when the nearest such
    /// collider's layer is also in testMask, and false when it isn't or nothing is hit within
    /// maxDistance.
    /// </summary>
    public static bool IsFirstHit(Vector3 origin, Vector3 direction, float maxDistance, LayerMask testMask, LayerMask targetMask)
    {
        Ray ray = new Ray(origin, direction);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, maxDistance, targetMask))
        {
            // if the layer of the hitted object isn't in the testMask
            if ((testMask & (1 << hit.collider.gameObject.layer)) == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Projects source onto the segment: t starts as the unscaled dot product and is divided by the
    /// squared length only in the interior case, so t ends in [0,1]. Example: A=(0,0,0),
    /// B=(10,0,0), source (4,3,0) gives t=40, denom 100, t=0.4, closest (4,0,0). If A equals B the
    /// dot product is 0 and A is returned.
    /// </summary>
    public static void ClosestSegmentPoint(Vector3 source, Vector3 segmentA, Vector3 segmentB, out Vector3 closest, out float t)
    {
        Vector3 segmentDirection = segmentB - segmentA;
        t = Vector3.Dot(source - segmentA, segmentDirection);
        if (t <= 0)
        {
            t = 0;
            closest = segmentA;
        }
        else
        {
            float denom = Vector3.Dot(segmentDirection, segmentDirection);
            if (t >= denom)
            {
                t = 1;
                closest = segmentB;
            }
            else
            {
                t = t / denom;
                closest = segmentA + t * segmentDirection;
            }
        }
    }

    #endregion SpatialUtilities

    #region AimTargetingUtilities

    /// <summary>
    /// Relative position and velocity let a moving shooter be treated as still; the aim point is
    /// the target advanced by the relative velocity for the intercept time, and is its current
    /// position when that time is 0.
    /// </summary>
    public static Vector3 FirstOrderIntercept(Vector3 shooterPosition, Vector3 shooterVelocity, float shotSpeed, Vector3 targetPosition, Vector3 targetVelocity)
    {
        Vector3 relativePosition = targetPosition - shooterPosition;
        Vector3 relativeVelocity = targetVelocity - shooterVelocity;
        float t = FirstOrderInterceptTime(shotSpeed, relativePosition, relativeVelocity);
        // Get target position
        return targetPosition + t * relativeVelocity;
    }

    /// <summary>
    /// Solves |P + V t| = shotSpeed * t, i.e. (V·V - s²)t² + 2(V·P)t + P·P = 0, and returns the
    /// smallest positive root, or 0 when the target barely moves relative to the shooter or no root
    /// exists.
    /// </summary>
    public static float FirstOrderInterceptTime(float shotSpeed, Vector3 targetRelativePosition, Vector3 targetRelativeVelocity)
    {
        float relativeSpeedSq = targetRelativeVelocity.sqrMagnitude;
        // If the relative velocity of the target is really small then just aim at its current position
        if (relativeSpeedSq < 0.001f)
        {
            return 0f;
        }
        // When the relative speed matches shotSpeed the t² term vanishes and the equation becomes
        // linear, t = -c / b.
        float a = relativeSpeedSq - shotSpeed * shotSpeed;
        if (Mathf.Abs(a) < 0.001f)
        {
            // Solve linear equation
            float t = -targetRelativePosition.sqrMagnitude / (2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition));
            return Mathf.Max(t, 0);
        }
        float b = 2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition);
        float c = targetRelativePosition.sqrMagnitude;
        float determinant = b * b - 4f * a * c;
        // Example: P=(10,0,0), V=(0,0,3), shotSpeed 5 gives a=-16, b=0, c=100, determinant 6400,
        // t1=-2.5, t2=2.5, so 2.5 is returned and the aim point (10,0,7.5) is 12.5 away, which the
        // shot covers in 2.5 at speed 5.
        if (determinant > 0f)
        {
            // determinant > 0; two intercept paths (most common)
            float t1 = (-b + Mathf.Sqrt(determinant)) / (2f * a),
            t2 = (-b - Mathf.Sqrt(determinant)) / (2f * a);
            if (t1 > 0f)
            {
                return t2 > 0f ? Mathf.Min(t1, t2) : t1;
            }
            else
            {
                return Mathf.Max(t2, 0);
            }
        }
        else if (determinant < 0f)
        {
            // determinant < 0; no intercept path
            return 0f;
        }
        else
        {
            // determinant = 0; one intercept path, pretty much never happens
            return Mathf.Max(-b / (2f * a), 0);
        }
    }

    #endregion AimTargetingUtilities

    #region quaternation

    /// <summary>
    /// B * Inverse(A) is the rotation taking A to B; ToAngleAxis gives its angle and axis, the
    /// angle is negated when that axis points away from the given axis, and DeltaAngle folds it
    /// into [-180,180], so 270 about the axis becomes -90.
    /// </summary>
    public static float GetSignedAngle(Quaternion A, Quaternion B, Vector3 axis)
    {
        float angle = 0;
        Vector3 axisRes = Vector3.zero;
        Quaternion rotationA = B * Quaternion.Inverse(A);
        rotationA.ToAngleAxis(out angle, out axisRes);

        // Smallest representation arc
        if (Vector3.Angle(axis, axisRes) > 90)
        {
            angle = -angle;
        }
        return Mathf.DeltaAngle(0, angle);
    }

    #endregion quaternation

    #region STATISTICS

    /// <summary>
    /// Computes the population standard deviation, dividing by the count rather than count-1: {2,4}
    /// gives mean 3 and ds 1. An empty array leaves both at 0; the array must be non-null.
    /// </summary>
    public static void StandardDesviation(float[] values, out float mean, out float ds)
    {
        mean = 0; ds = 0;
        if (values.Length == 0) return;

        float sum = 0;
        float SumSquared = 0;
        float factor = 1 / (float)values.Length;
        for (int i = 0; i < values.Length; ++i)
        {
            sum += values[i];
        }
        mean = sum * factor;

        for (int i = 0; i < values.Length; ++i)
        {
            float redused = values[i] - mean;
            float redusedSquared = redused * redused;
            SumSquared += redusedSquared;
        }
        ds = Mathf.Sqrt(SumSquared * factor);
    }
    #endregion STATISTICS

    #region CURVE_ANGLE

    /// <summary>
    /// Compares the first path segment with a later one on the horizontal plane: with four or more
    /// points the segment path[2] to path[3], with exactly three the segment path[1] to path[2];
    /// null or fewer than three points returns 0.
    /// </summary>
    public static float CurveAngle(this Vector3[] path, out float distance, bool unsigned = false)
    {
        distance = 0f;
        float angle = 0f;

        if (path != null && path.Length > 2)
        {
            int index;
            if (path.Length > 3)
            {
                index = 3;
            }
            else
            {
                index = path.Length == 3 ? 2 : 1;
            }

            Vector3 curveNext = path[index] - path[index - 1];
            Vector3 currentCurve = path[1] - path[0];

            curveNext.y = 0f;
            currentCurve.y = 0f;

            if (unsigned)
            {
                angle = Vector3.Angle(currentCurve, curveNext);
            }
            else
            {
                angle = SignedAngle(currentCurve, curveNext);
            }

            // Turns of 10 degrees or less count as straight and report angle and distance 0;
            // otherwise distance is the horizontal length of the first segment.
            if (Mathf.Abs(angle) > 10f)
            {
                distance = currentCurve.magnitude;
            }
            else
            {
                distance = 0f;
                angle = 0;
            }
        }
        return angle;
    }

    /// <summary>
    /// Measures from forward to the horizontal first segment path[0] to path[1]; forward keeps its
    /// y component, so a tilted forward changes the angle. Distance is that segment's horizontal
    /// length, and a path with fewer than two points gives 0 for both.
    /// </summary>
    public static float NextCornerAngle(Vector3[] path, Vector3 forward, out float distance, bool unsigned = false)
    {
        distance = 0f;
        float angle = 0f;

        if (path.Length > 1)
        {
            Vector3 nextCorner = path[1] - path[0];
            nextCorner.y = 0f;

            if (unsigned)
            {
                angle = Vector3.Angle(forward, nextCorner);
            }
            else
            {
                angle = SignedAngle(forward, nextCorner);
            }

            distance = nextCorner.magnitude;
        }

        return angle;
    }

    #endregion CURVE_ANGLE
}
