/*
 * Treats a KD node as the root of a tree and runs nearest-neighbour queries on it. Each query
 * returns a new NearestNeighbour<T> built over this tree from the search point, a distance
 * function, a cap on results, a distance limit and, in one overload, a minimum distance. The
 * overloads that take no distance function make a new SquareEuclideanDistanceFunction on every
 * call, so queries share no function object.
 */
using System.Linq;

/**
 * <summary>KDTree implementation</summary>
 * 
 */
public class KDTree<T> : KDNode<T> {
    /// <summary>
    /// Uses a bucket capacity of 24 when the caller gives none.
    /// </summary>
    public KDTree(int iDimensions) : base(iDimensions, 24) {
    }

    public KDTree(int iDimensions, int iBucketCapacity) : base(iDimensions, iBucketCapacity) {
    }

    /**
     * <summary>Find the nearest neighbor using the square euclidean distance function</summary>
     * 
     * <param name="tSearchPoint">The target point</param>
     * <param name="iMaxReturned">The maximum number of points to return</param>
     * <param name="fDistance">All the results will be within this distance</param>
     * 
     * <returns>An object that contains:
     *   </returns>
     */
    public NearestNeighbour<T> NearestNeighbors(float[] tSearchPoint, int iMaxReturned, float fDistance = -1f) {
        // The distance limit defaults to -1 when omitted and is passed on unchanged.
        DistanceFunctions kDistanceFunction = new SquareEuclideanDistanceFunction();
        return NearestNeighbors(tSearchPoint, kDistanceFunction, iMaxReturned, fDistance);
    }
    /**
    * <summary>Find the nearest neighbor using the distance function you supplied</summary>
    * 
    * <param name="tSearchPoint">The target point</param>
    * <param name="kDistanceFunction">The distance function</param>
    * <param name="iMaxReturned">The maximum number of points to return</param>
    * <param name="fDistance">All the results will be within this distance</param>
    * 
    * <returns>An object that contains:
    *   </returns>
    */
    public NearestNeighbour<T> NearestNeighbors(float[] tSearchPoint, DistanceFunctions kDistanceFunction,
                                                int iMaxReturned, float fDistance) {
        // No from-distance is passed here, unlike the from-distance overload below.
        return new NearestNeighbour<T>(this, tSearchPoint, kDistanceFunction, iMaxReturned, fDistance: fDistance);
    }

    /**
    * <summary>Find the nearest neighbor using the square euclidean distance function with the from distance</summary>
    * 
    * <param name="tSearchPoint">The target point</param>
    * <param name="fFromDistance">All the results will be at least this distance</param>
    * <param name="iMaxReturned">The maximum number of points to return</param>
    * <param name="fDistance">All the results will be within this distance</param>
    * 
    * <returns>An object that contains:
    *   </returns>
    */
    public NearestNeighbour<T> NearestNeighbors(float[] tSearchPoint, float fFromDistance,
                                                int iMaxReturned, float fDistance = -1f) {
        DistanceFunctions kDistanceFunction = new SquareEuclideanDistanceFunction();
        // The from-distance goes last, after the distance limit, although this method takes it
        // before iMaxReturned.
        return new NearestNeighbour<T>(this, tSearchPoint, kDistanceFunction, iMaxReturned, fDistance, fFromDistance);
    }
}
