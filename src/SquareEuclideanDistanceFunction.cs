/// <summary>
/// Computes squared Euclidean distance between two points and from a point to an axis-aligned box,
/// without taking a square root. Squared values keep the same ordering, so nearest-point
/// comparisons still hold. Both methods walk the first array's length and index the other arrays at
/// the same positions.
/// </summary>
public class SquareEuclideanDistanceFunction : DistanceFunctions
{
    public SquareEuclideanDistanceFunction()
    {
    }

    /// <summary>
    /// Example: (1,2) and (4,6) give 3·3 + 4·4 = 25, the square of distance 5.
    /// </summary>
    public float Distance(float[] p1, float[] p2)
    {
        float result = 0;

        for (int i = 0; i < p1.Length; i++)
        {
            // !! the 2 arrays are supposed to be the same length. 
            // There is no such test here !
            float temp = p1[i] - p2[i];
            result += temp * temp;
        }
        return result;
    } // Distance

    /// <summary>
    /// Per axis, only the part of the point outside [min, max] counts, so a point inside the box
    /// gives 0. For point (5,1) with min (0,0) and max (2,2), x lies 3 past max and y is inside,
    /// giving 9.
    /// </summary>
    public float DistanceToRectangle(float[] point, float[] min, float[] max)
    {
        float accuDistance = 0.0f;
        float delta;
        for (int i = 0; i < point.Length; i++)
        {
            delta = 0.0f;
            if (point[i] > max[i])
            {
                delta = point[i] - max[i];
            }
            else if (point[i] < min[i])
            {
                // delta is negative here, but squaring makes the sign irrelevant.
                delta = point[i] - min[i];
            }
            accuDistance += (delta * delta);
        }
        return accuDistance;
    }
}
