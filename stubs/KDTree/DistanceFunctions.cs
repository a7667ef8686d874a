// Stand-in for the KD-tree library's DistanceFunctions: the distance measure a search uses (src's
// SquareEuclideanDistanceFunction implements it).
public interface DistanceFunctions
{
	/// <summary>Distance between two points.</summary>
	float Distance(float[] p1, float[] p2);

	/// <summary>Distance from a point to the nearest point of the box [min, max].</summary>
	float DistanceToRectangle(float[] point, float[] min, float[] max);
}
