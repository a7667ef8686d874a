/*
 * Holds a pool name, a prefab name and a prefab flag as Inspector data, with no behaviour.
 */
using UnityEngine;

public class PoolOcclusionCullingObject : MonoBehaviour
{
    public string poolName;
    public string prefabName;
    public bool isPrefab;
}
