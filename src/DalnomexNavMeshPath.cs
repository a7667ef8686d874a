using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helps out with navigation-related tasks for Agents.
/// </summary>
public class DalnomexNavMeshPath
{
	#region Fields

	/// <summary>
	/// Positions in the path that the agent will move towards.
	/// </summary>
	public List<Vector3> corners = new List<Vector3>();

	/// <summary>
	/// The length of the path.
	/// </summary>
	public float length { get; private set; }

	/// <summary>
	/// Returns true if the <see cref="corners">corners</see> contain at least two points.
	/// </summary>
	public bool hasPath { get { return corners != null && corners.Count > 1; } }

	#endregion
	#region Methods

	/// <summary>
	/// Adds a corner to the path.
	/// </summary>
	/// <param name="corner"><see cref="Vector3">World space position</see> to be added to the path.</param>
	public virtual void AddCorner(Vector3 corner)
	{
		corners.Add(corner);

		if (corners.Count > 1)
		{
			// Length grows by the new segment only, e.g. corners (0,0,0),(3,0,0),(3,0,4) give 3
			// then 7.
			length += (corners[corners.Count - 2] - corners[corners.Count - 1]).magnitude;
		}
		else
		{
			length = 0;
		}
	}

	/// <summary>
	/// Inserts a corner to the path at the specified index.
	/// </summary>
	/// <param name="index">Index in the list where to insert the <see cref="Vector3">corner</see>.</param>
	/// <param name="corner"><see cref="Vector3">Position</see> to be added to the path.</param>
	public virtual void InsertCorner(int index, Vector3 corner)
	{
		// A corner inserted mid-path replaces one segment with two, so the whole length is summed
		// again instead of adjusted.
		corners.Insert(index, corner);

		if (corners.Count > 1)
		{
			length = 0;

			for (int i = 1; i < corners.Count; i++)
			{
				length += (corners[i - 1] - corners[i]).magnitude;
			}
		}
		else
		{
			length = 0;
		}
	}

	/// <summary>
	/// Clears the corners of the path.
	/// </summary>
	public virtual void Clear()
	{
		corners.Clear();
		length = 0;
	}

	/// <summary>
	/// Converts a <paramref name="navMeshPath">navMeshPath</paramref> to this class.
	/// </summary>
	/// <param name="navMeshPath"><see cref="UnityEngine.AI.NavMeshPath"/> to convert to a <see cref="DalnomexNavMeshPath"/>.</param>
	public virtual void NavMeshPathToPath(UnityEngine.AI.NavMeshPath navMeshPath)
	{
		Clear();

		// Paths with fewer than two corners leave the list empty and the length 0.
		if (navMeshPath == null || navMeshPath.corners == null || navMeshPath.corners.Length < 2)
		{
			return;
		}

		this.length = 0;

		foreach (Vector3 corner in navMeshPath.corners)
		{
			corners.Add(corner);

			if (corners.Count > 1)
			{
				length += (corners[corners.Count - 2] - corners[corners.Count - 1]).magnitude;
			}
		}
	}

	#endregion
}
