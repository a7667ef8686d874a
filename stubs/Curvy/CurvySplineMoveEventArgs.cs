// Stand-in for Curvy's CurvySplineMoveEventArgs and CurvySplineMoveEvent (spline plug-in): what
// CurvySpline.OnMoveControlPointReached carries.
using System;
using UnityEngine.Events;

namespace FluffyUnderware.Curvy
{
	public class CurvySplineMoveEventArgs : EventArgs
	{
		public readonly CurvySpline Spline;
		public readonly CurvySplineSegment ControlPoint;
		public readonly float TF;

		public CurvySplineMoveEventArgs (CurvySpline spline, CurvySplineSegment controlPoint, float tf)
		{
			Spline = spline;
			ControlPoint = controlPoint;
			TF = tf;
		}
	}

	[Serializable]
	public class CurvySplineMoveEvent : UnityEvent<CurvySplineMoveEventArgs>
	{
	}
}
