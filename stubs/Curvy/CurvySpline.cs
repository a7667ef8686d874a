// Stand-in for Curvy's CurvySpline (spline plug-in): the control points are the CurvySplineSegment
// children in sibling order, joined by straight lines (piecewise-linear). TF runs 0..1 over the whole
// length, by length; a closed spline loops back to its first control point. Positions are local to
// the spline's transform.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public class CurvySpline : MonoBehaviour
	{
		[SerializeField] bool m_Closed;

		readonly List<CurvySplineSegment> mControlPoints = new List<CurvySplineSegment>();
		readonly List<Vector3> mPoints = new List<Vector3>();
		// mDistances[i]: distance from the start to control point i; the last entry (index Count, closed
		// splines only) is the length back to the first control point.
		readonly List<float> mDistances = new List<float>();
		readonly CurvySplineMoveEvent mOnMoveControlPointReached = new CurvySplineMoveEvent();
		bool mIsInitialized;

		public bool Closed
		{
			get { return m_Closed; }
			set { m_Closed = value; }
		}

		public bool IsInitialized { get { return mIsInitialized; } }

		public List<CurvySplineSegment> ControlPoints
		{
			get
			{
				Build();
				return mControlPoints;
			}
		}

		public int ControlPointCount { get { return ControlPoints.Count; } }

		public CurvySplineMoveEvent OnMoveControlPointReached { get { return mOnMoveControlPointReached; } }

		public float Length
		{
			get
			{
				Build();
				return BuiltLength;
			}
		}

		// Length as of the last Build.
		float BuiltLength { get { return mDistances.Count > 0 ? mDistances[mDistances.Count - 1] : 0.0f; } }

		int SegmentCount { get { return mPoints.Count < 2 ? 0 : (m_Closed ? mPoints.Count : mPoints.Count - 1); } }

		void Start ()
		{
			Refresh();
		}

		/// <summary>Reads the control points from the children again.</summary>
		public void Refresh ()
		{
			Build();
			mIsInitialized = true;
		}

		void Build ()
		{
			mControlPoints.Clear();
			mPoints.Clear();
			mDistances.Clear();
			for (int i = 0; i < transform.childCount; i++)
			{
				CurvySplineSegment cp = transform.GetChild(i).GetComponent<CurvySplineSegment>();
				if (cp != null)
				{
					mControlPoints.Add(cp);
					mPoints.Add(cp.transform.localPosition);
				}
			}
			float d = 0.0f;
			for (int i = 0; i < mPoints.Count; i++)
			{
				mDistances.Add(d);
				if (i < SegmentCount)
				{
					d += Vector3.Distance(mPoints[i], mPoints[(i + 1) % mPoints.Count]);
				}
			}
			if (m_Closed && mPoints.Count > 1)
			{
				mDistances.Add(d);
			}
		}

		internal int IndexOf (CurvySplineSegment cp)
		{
			return ControlPoints.IndexOf(cp);
		}

		// TF of the point at localF (0..1) along the segment starting at control point index.
		internal float SegmentLocalFToTF (int index, float localF)
		{
			float length = Length;
			if (index < 0 || length <= 0.0f) return 0.0f;
			float d = mDistances[index];
			if (index < SegmentCount)
			{
				d += (mDistances[index + 1] - d) * localF;
			}
			return d / length;
		}

		// Segment holding the distance d (0..Length); a control point's distance belongs to the segment it starts.
		int SegmentAt (float d)
		{
			int seg = 0;
			while (seg + 1 < SegmentCount && mDistances[seg + 1] <= d)
			{
				seg++;
			}
			return seg;
		}

		Vector3 PositionAt (float d)
		{
			if (mPoints.Count == 0) return Vector3.zero;
			if (SegmentCount == 0) return mPoints[0];
			int seg = SegmentAt(d);
			float len = mDistances[seg + 1] - mDistances[seg];
			float t = len > 0.0f ? Mathf.Clamp01((d - mDistances[seg]) / len) : 0.0f;
			return Vector3.Lerp(mPoints[seg], mPoints[(seg + 1) % mPoints.Count], t);
		}

		static float ClampTF (float tf, CurvyClamping clamping)
		{
			switch (clamping)
			{
				case CurvyClamping.Loop:
					return tf == 1.0f ? tf : Mathf.Repeat(tf, 1.0f);
				case CurvyClamping.PingPong:
					return Mathf.PingPong(tf, 1.0f);
				default:
					return Mathf.Clamp01(tf);
			}
		}

		public float GetNearestPointTF (Vector3 localPosition)
		{
			Vector3 nearestPoint;
			return GetNearestPointTF(localPosition, out nearestPoint);
		}

		/// <summary>TF of the point nearest to localPosition on the segments startSegmentIndex up to (not
		/// including) stopSegmentIndex (-1: up to the end); nearestPoint is local too.</summary>
		public float GetNearestPointTF (Vector3 localPosition, out Vector3 nearestPoint, int startSegmentIndex = 0, int stopSegmentIndex = -1)
		{
			Build();
			nearestPoint = mPoints.Count > 0 ? mPoints[0] : Vector3.zero;
			float length = BuiltLength;
			if (SegmentCount == 0 || length <= 0.0f) return 0.0f;

			int stop = stopSegmentIndex < 0 ? SegmentCount : Mathf.Min(stopSegmentIndex, SegmentCount);
			float best = float.MaxValue;
			float bestD = 0.0f;
			for (int seg = Mathf.Max(0, startSegmentIndex); seg < stop; seg++)
			{
				Vector3 a = mPoints[seg];
				Vector3 ab = mPoints[(seg + 1) % mPoints.Count] - a;
				float sqr = ab.sqrMagnitude;
				float t = sqr > 0.0f ? Mathf.Clamp01(Vector3.Dot(localPosition - a, ab) / sqr) : 0.0f;
				Vector3 p = a + ab * t;
				float dist = (localPosition - p).sqrMagnitude;
				if (dist < best)
				{
					best = dist;
					nearestPoint = p;
					bestD = mDistances[seg] + (mDistances[seg + 1] - mDistances[seg]) * t;
				}
			}
			return bestD / length;
		}

		public Vector3 GetTangent (float tf)
		{
			Build();
			if (SegmentCount == 0) return Vector3.zero;
			int seg = SegmentAt(Mathf.Clamp01(tf) * BuiltLength);
			return (mPoints[(seg + 1) % mPoints.Count] - mPoints[seg]).normalized;
		}

		public Vector3 GetTangentFast (float tf)
		{
			return GetTangent(tf);
		}

		public CurvySplineSegment TFToSegment (float tf, CurvyClamping clamping)
		{
			Build();
			if (SegmentCount == 0) return mControlPoints.Count > 0 ? mControlPoints[0] : null;
			return mControlPoints[SegmentAt(ClampTF(tf, clamping) * BuiltLength)];
		}

		public Vector3 ToWorldPosition (Vector3 localPosition)
		{
			return transform.TransformPoint(localPosition);
		}

		/// <summary>Moves tf by distance (world units) in direction (1 or -1), raising
		/// OnMoveControlPointReached for every control point reached on the way; PingPong flips
		/// direction at an end. Returns the new local position.</summary>
		public Vector3 MoveByLengthFast (ref float tf, ref int direction, float distance, CurvyClamping clamping)
		{
			float length = Length;
			if (SegmentCount == 0 || length <= 0.0f) return PositionAt(0.0f);

			float d = Mathf.Clamp01(tf) * length;
			float left = Mathf.Abs(distance);
			int dir = (distance < 0.0f ? -direction : direction) < 0 ? -1 : 1;
			while (left > 0.0f)
			{
				if ((dir > 0 && d >= length) || (dir < 0 && d <= 0.0f))
				{
					if (clamping == CurvyClamping.Loop)
					{
						d = dir > 0 ? 0.0f : length;
					}
					else if (clamping == CurvyClamping.PingPong)
					{
						dir = -dir;
						direction = -direction;
					}
					else
					{
						break;
					}
				}
				// next control point in the moving direction
				int next = -1;
				for (int i = 0; i < mDistances.Count; i++)
				{
					if (dir > 0 ? mDistances[i] > d : mDistances[i] < d)
					{
						if (next < 0 || (dir > 0 ? mDistances[i] < mDistances[next] : mDistances[i] >= mDistances[next]))
						{
							next = i;
						}
					}
				}
				if (next < 0 || Mathf.Abs(mDistances[next] - d) > left)
				{
					d = Mathf.Clamp(d + dir * left, 0.0f, length);
					break;
				}
				left -= Mathf.Abs(mDistances[next] - d);
				d = mDistances[next];
				mOnMoveControlPointReached.Invoke(new CurvySplineMoveEventArgs(mControlPoints[next % mControlPoints.Count]));
			}
			tf = d / length;
			return PositionAt(d);
		}
	}
}
