// Stand-in for the KD-tree library's NearestNeighbour<T>: enumerates the values nearest to a search
// point, closest first, at most iMaxPoints of them, within fDistance and not closer than
// fFromDistance (distances as the distance function gives them; a negative limit means none).
using System.Collections;
using System.Collections.Generic;

public class NearestNeighbour<T> : IEnumerator<T>, IEnumerable<T>
{
	struct Entry
	{
		public KDNode<T> pNode;
		public T kValue;
	}

	readonly KDNode<T> pRoot;
	readonly float[] tSearchPoint;
	readonly DistanceFunctions kDistanceFunction;
	readonly int iMaxPoints;
	readonly float fDistance;
	readonly float fFromDistance;

	// nodes keyed by the distance to their box, values (pNode == null) by their own distance
	PriorityQueue<Entry, float> pPending;
	int iReturned;
	T kCurrent;

	public NearestNeighbour(KDNode<T> pRoot, float[] tSearchPoint, DistanceFunctions kDistance, int iMaxPoints, float fDistance = -1, float fFromDistance = -1)
	{
		this.pRoot = pRoot;
		this.tSearchPoint = tSearchPoint;
		this.kDistanceFunction = kDistance;
		this.iMaxPoints = iMaxPoints;
		this.fDistance = fDistance;
		this.fFromDistance = fFromDistance;
		Reset();
	}

	public T Current { get { return kCurrent; } }

	object IEnumerator.Current { get { return kCurrent; } }

	public bool MoveNext()
	{
		if (iReturned >= iMaxPoints)
		{
			return false;
		}
		Entry kEntry;
		float fKey;
		while (pPending.TryDequeue(out kEntry, out fKey))
		{
			if (kEntry.pNode == null)
			{
				kCurrent = kEntry.kValue;
				iReturned++;
				return true;
			}
			KDNode<T> pNode = kEntry.pNode;
			if (pNode.IsLeaf)
			{
				for (int i = 0; i < pNode.tPoints.Count; i++)
				{
					float fPointDistance = kDistanceFunction.Distance(tSearchPoint, pNode.tPoints[i]);
					if (Within(fPointDistance) && (fFromDistance < 0 || fPointDistance >= fFromDistance))
					{
						pPending.Enqueue(new Entry { kValue = pNode.tData[i] }, fPointDistance);
					}
				}
			}
			else
			{
				Push(pNode.pLeft);
				Push(pNode.pRight);
			}
		}
		return false;
	}

	public void Reset()
	{
		pPending = new PriorityQueue<Entry, float>();
		iReturned = 0;
		kCurrent = default(T);
		Push(pRoot);
	}

	public void Dispose()
	{
	}

	public IEnumerator<T> GetEnumerator()
	{
		return this;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this;
	}

	bool Within(float fValue)
	{
		return fDistance < 0 || fValue <= fDistance;
	}

	void Push(KDNode<T> pNode)
	{
		if (pNode == null || pNode.Size == 0)
		{
			return;
		}
		float fBoxDistance = kDistanceFunction.DistanceToRectangle(tSearchPoint, pNode.tMinBound, pNode.tMaxBound);
		if (Within(fBoxDistance))
		{
			pPending.Enqueue(new Entry { pNode = pNode }, fBoxDistance);
		}
	}
}
