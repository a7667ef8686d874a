// Stand-in for Curvy's CurvyConnection (spline plug-in): joins control points of several splines.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public class CurvyConnection : MonoBehaviour
	{
		[SerializeField] List<CurvySplineSegment> m_ControlPoints = new List<CurvySplineSegment>();

		/// <summary>A new list of the connected control points except source.</summary>
		public List<CurvySplineSegment> OtherControlPoints (CurvySplineSegment source)
		{
			List<CurvySplineSegment> others = new List<CurvySplineSegment>(m_ControlPoints);
			others.Remove(source);
			return others;
		}
	}
}
