using UnityEngine;
using FluffyUnderware.Curvy;

public static class CurvySplineHelper 
{
	
	public static CurvySplineSegment RandomControlPoint( this CurvySpline spline )
	{
		// Reseeds before picking, so the choice depends on how MathHelper seeds. The upper bound
		// is exclusive, so every index is valid; an empty spline throws.
		MathHelper.SeedRandom();
		return spline.ControlPoints[ Random.Range( 0, spline.ControlPointCount ) ];
	}
	/// <summary>
	/// Gets angle in degrees between the spline's tangent at TF and the control point's tangent.
	/// On an open spline the control point's tangent is reversed when it is the first visible control point
	/// and direction is -1, or the last visible control point and direction is 1.
	/// </summary>
	public static float AngleTo(this CurvySpline spline, CurvySplineSegment controlPoint, float tf, int direction)
	{
		var angle = 0.0f;

		// A missing spline or control point gives 0 rather than throwing.
		if ( spline && controlPoint)
		{
			var pathTangent = spline.GetTangentFast( tf );
			// Uses the tangent at the control point's own start on its own spline, which may not
			// be the spline passed in.
			var controlPointTangent = controlPoint.Spline.GetTangentFast( controlPoint.LocalFToTF( 0 ) );

			var invert = !controlPoint.Spline.Closed && 
						( 
							( controlPoint.IsFirstVisibleControlPoint && direction == -1 ) || 
							( controlPoint.IsLastVisibleControlPoint && direction == 1 ) 
						);

			if ( invert )
			{
				controlPointTangent *= -1;
			}

			// Unsigned result in the range 0 to 180.
			angle = Vector3.Angle( pathTangent, controlPointTangent );
		}

		return angle;
	}
}
