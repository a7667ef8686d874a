/*
 * Turns a triangle index buffer into directed edges and then processes that edge list. GetEdges
 * emits three edges per triangle in winding order. FindBoundary drops every pair of opposite edges
 * shared by two triangles, which leaves the outline. SortEdges reorders what remains so that each
 * edge starts where the previous one ends. Each step builds a new list, so they chain as
 * GetEdges(indices).FindBoundary().SortEdges().
 */
using System.Collections.Generic;
using ProBuilder2.MeshOperations;
using UnityEngine;

public static class MeshHelper
{
	/// <summary>
	/// One directed edge from v1 to v2; triangleIndex holds the offset of the owning triangle's
	/// first entry in the index array, not a triangle count.
	/// </summary>
	public struct Edge
	{
		public int v1;
		public int v2;
		public int triangleIndex;

		public Edge(int aV1, int aV2, int aIndex)
		{
			v1 = aV1;
			v2 = aV2;
			triangleIndex = aIndex;
		}
	}

    /// <summary>
    /// Reads indices three at a time, so the length must be a multiple of three or the last reads
    /// run past the end. For {0,1,2, 2,1,3} it yields 0→1, 1→2, 2→0 tagged 0, and 2→1, 1→3, 3→2
    /// tagged 3.
    /// </summary>
    public static List<Edge> GetEdges(int[] aIndices)
	{
		List<Edge> result = new List<Edge>();
		for (int i = 0; i < aIndices.Length; i += 3)
		{
			int v1 = aIndices[i];
			int v2 = aIndices[i + 1];
			int v3 = aIndices[i + 2];
			result.Add(new Edge(v1, v2, i));
			result.Add(new Edge(v2, v3, i));
			result.Add(new Edge(v3, v1, i));
		}
		return result;
	}

    /// <summary>
    /// Two triangles that share an edge and wind the same way list it in opposite directions (1→2
    /// and 2→1 above), so each such pair is removed. An edge used by only one triangle survives.
    /// </summary>
    public static List<Edge> FindBoundary(this List<Edge> aEdges)
	{
		List<Edge> result = new List<Edge>(aEdges);
		for (int i = result.Count - 1; i > 0; i--)
		{
			for (int n = i - 1; n >= 0; n--)
			{
				if (result[i].v1 == result[n].v2)
				{
					if (result[i].v2 == result[n].v1)
					{
						// n is always below i, so removing i first leaves n's position unchanged;
						// the extra decrement covers n's removal shifting index i down by one.
						result.RemoveAt(i);
						result.RemoveAt(n);
						i--;
						break;
					}
				}
			}
		}
		return result;
	}
    
    /// <summary>
    /// Greedy chaining: for each position, the first later edge whose v1 equals this edge's v2 is
    /// swapped into the next slot. For 0→1, 2→0, 1→2 it pulls 1→2 forward, giving 0→1, 1→2, 2→0.
    /// When no successor exists, the next slot keeps its edge and chaining resumes from it.
    /// </summary>
    public static List<Edge> SortEdges(this List<Edge> aEdges)
	{
		List<Edge> result = new List<Edge>(aEdges);
		for(int i = 0; i < result.Count-2; i++)
		{
			Edge E = result[i];
			for(int n = i+1; n < result.Count; n++)
			{
				Edge A = result[n];
				if(E.v2 == A.v1)
				{
					if(n == i+1)
						break;
					result[n] = result[i+1];
					result[i+1] = A;
					break;
				}
			}
		}
		return result;
	}
}
