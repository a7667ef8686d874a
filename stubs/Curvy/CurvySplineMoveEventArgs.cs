// Stand-in for Curvy's CurvySplineMoveEventArgs and CurvySplineMoveEvent (spline plug-in): what
// CurvySpline.OnMoveControlPointReached carries.
using System;
using UnityEngine.Events;

namespace FluffyUnderware.Curvy
{
	public class CurvySplineMoveEventArgs : EventArgs
	{
		public readonly CurvySplineSegment ControlPoint;

		public CurvySplineMoveEventArgs (CurvySplineSegment controlPoint)
		{
			ControlPoint = controlPoint;
		}
	}

	[Serializable]
	public class CurvySplineMoveEvent : UnityEvent<CurvySplineMoveEventArgs>
	{
	}
}
