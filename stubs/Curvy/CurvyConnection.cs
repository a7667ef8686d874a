// Stand-in for Curvy's CurvyConnection (spline plug-in): joins control points of several splines.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public class CurvyConnection : MonoBehaviour
	{
		[SerializeField] List<CurvySplineSegment> m_ControlPoints = new List<CurvySplineSegment>();

		public List<CurvySplineSegment> ControlPointsList { get { return m_ControlPoints; } }

		public void AddControlPoints (params CurvySplineSegment[] controlPoints)
		{
			foreach (CurvySplineSegment cp in controlPoints)
			{
				if (!m_ControlPoints.Contains(cp))
				{
					m_ControlPoints.Add(cp);
				}
				cp.Connection = this;
			}
		}

		/// <summary>A new list of the connected control points except source.</summary>
		public List<CurvySplineSegment> OtherControlPoints (CurvySplineSegment source)
		{
			List<CurvySplineSegment> others = new List<CurvySplineSegment>(m_ControlPoints);
			others.Remove(source);
			return others;
		}
	}
}
