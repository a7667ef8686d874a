// Stand-in for Curvy's CurvySplineSegment (spline plug-in): a control point, child of its
// CurvySpline; the segment it starts runs straight to the next control point.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public class CurvySplineSegment : MonoBehaviour
	{
		[SerializeField] CurvyConnection m_Connection;

		public CurvySpline Spline
		{
			get { return transform.parent != null ? transform.parent.GetComponent<CurvySpline>() : null; }
		}

		public CurvyConnection Connection
		{
			get { return m_Connection; }
		}

		/// <summary>The other control points of this one's connection.</summary>
		public List<CurvySplineSegment> ConnectedControlPoints
		{
			get { return m_Connection != null ? m_Connection.OtherControlPoints(this) : new List<CurvySplineSegment>(); }
		}

		public int ControlPointIndex
		{
			get { return Spline != null ? Spline.IndexOf(this) : -1; }
		}

		public bool IsFirstVisibleControlPoint
		{
			get { return ControlPointIndex == 0; }
		}

		public bool IsLastVisibleControlPoint
		{
			get { return Spline != null && ControlPointIndex == Spline.ControlPointCount - 1; }
		}

		public float LocalFToTF (float localF)
		{
			return Spline != null ? Spline.SegmentLocalFToTF(ControlPointIndex, localF) : 0.0f;
		}
	}
}
