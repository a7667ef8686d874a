/*
 * Holds a vehicle path as a list of corner points, with length kept as the sum of distances
 * between consecutive corners. AddCorner extends the sum by one segment, InsertCorner recomputes
 * it in full, and NavMeshPathToPath replaces the whole list from a Unity NavMeshPath.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;

public class VehicleNavMeshPath {
    #region properties
    #region getter,setter
    public float length     { get; private set; }
    #endregion
    #region readonly
    /// <summary>
    /// A single point is not a path, so at least two corners are required.
    /// </summary>
    public bool hasPath {
        get { return corners != null && corners.Count > 1; }
    }
    #endregion
    #endregion

    /// <summary>
    /// Public, so edits made directly to this list do not update length.
    /// </summary>
    public List<Vector3> corners = new List<Vector3>();

    #region property funcs
    /// <summary>
    /// E.g. corners at (0,0,0) and (3,0,4) give a length of 5; adding (3,0,10) raises it to 11.
    /// </summary>
    public virtual void AddCorner(Vector3 corner) {
        corners.Add(corner);

        if (corners.Count > 1) {
            length += (corners[corners.Count - 2] - corners[corners.Count - 1]).magnitude;
        } else {
            length = 0;
        }
    }

    public virtual void InsertCorner(int index, Vector3 corner) {
        corners.Insert(index, corner);
        if (corners.Count > 1) {
            length = 0;
            for (int i = 1; i < corners.Count; ++i) {
                length += (corners[i - 1] - corners[i]).magnitude;
            }
        } else {
            length = 0;
        }
    }

    public virtual void Clear() {
        corners.Clear();
        length = 0;
    }

    public virtual void NavMeshPathToPath(NavMeshPath navMeshPath) {
        Clear();

        // Paths with fewer than two corners leave the list empty and the length 0.
        if (navMeshPath == null || navMeshPath.corners == null || navMeshPath.corners.Length < 2) return;

        length = 0;
        foreach (var item in navMeshPath.corners) {
            corners.Add(item);
            if (corners.Count > 1) {
                length += (corners[corners.Count - 2] - corners[corners.Count - 1]).magnitude;
            }
        }
    }
    #endregion
}
