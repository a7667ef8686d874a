// Stand-in for the KD-tree library's KDNode<T>: a bucket kd-tree node. Leaves hold up to
// iBucketCapacity points; a full leaf splits at the middle of its widest dimension. Every node keeps
// the bounding box of the points below it.
using System.Collections.Generic;

public class KDNode<T>
{
	internal readonly int iDimensions;
	internal readonly int iBucketCapacity;

	// leaf contents (null once split)
	internal List<float[]> tPoints = new List<float[]>();
	internal List<T> tData = new List<T>();

	internal float[] tMinBound;
	internal float[] tMaxBound;

	internal int iSplitDimension;
	internal float fSplitValue;
	internal KDNode<T> pLeft;
	internal KDNode<T> pRight;

	int iSize;

	public KDNode(int iDimensions, int iBucketCapacity)
	{
		this.iDimensions = iDimensions;
		this.iBucketCapacity = iBucketCapacity;
	}

	public int Size { get { return iSize; } }

	public bool IsLeaf { get { return tPoints != null; } }

	public void AddPoint(float[] tPoint, T kValue)
	{
		KDNode<T> pCursor = this;
		while (true)
		{
			pCursor.ExtendBounds(tPoint);
			pCursor.iSize++;
			if (pCursor.IsLeaf)
			{
				pCursor.tPoints.Add(tPoint);
				pCursor.tData.Add(kValue);
				if (pCursor.tPoints.Count > pCursor.iBucketCapacity)
				{
					pCursor.Split();
				}
				return;
			}
			pCursor = tPoint[pCursor.iSplitDimension] > pCursor.fSplitValue ? pCursor.pRight : pCursor.pLeft;
		}
	}

	void ExtendBounds(float[] tPoint)
	{
		if (tMinBound == null)
		{
			tMinBound = (float[])tPoint.Clone();
			tMaxBound = (float[])tPoint.Clone();
			return;
		}
		for (int i = 0; i < iDimensions; i++)
		{
			if (tPoint[i] < tMinBound[i]) tMinBound[i] = tPoint[i];
			if (tPoint[i] > tMaxBound[i]) tMaxBound[i] = tPoint[i];
		}
	}

	void Split()
	{
		float fWidest = 0f;
		for (int i = 0; i < iDimensions; i++)
		{
			float fWidth = tMaxBound[i] - tMinBound[i];
			if (fWidth > fWidest)
			{
				fWidest = fWidth;
				iSplitDimension = i;
			}
		}
		// all points equal: nothing to split on, the bucket just grows
		if (fWidest <= 0f)
		{
			return;
		}
		fSplitValue = (tMinBound[iSplitDimension] + tMaxBound[iSplitDimension]) * 0.5f;
		// the middle may round to the maximum; keep the right side non-empty
		if (fSplitValue >= tMaxBound[iSplitDimension])
		{
			fSplitValue = tMinBound[iSplitDimension];
		}

		pLeft = new KDNode<T>(iDimensions, iBucketCapacity);
		pRight = new KDNode<T>(iDimensions, iBucketCapacity);
		List<float[]> tOldPoints = tPoints;
		List<T> tOldData = tData;
		tPoints = null;
		tData = null;
		for (int i = 0; i < tOldPoints.Count; i++)
		{
			KDNode<T> pChild = tOldPoints[i][iSplitDimension] > fSplitValue ? pRight : pLeft;
			pChild.AddPoint(tOldPoints[i], tOldData[i]);
		}
	}
}
