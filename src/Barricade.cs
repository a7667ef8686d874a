using UnityEngine;

/// <summary>
/// A police road block. Its zone is a horizontal circle of radius around it, and activationRatio
/// sets which share of its blocks stand.
/// </summary>
public class Barricade : MonoBehaviour {

	public float radius = 20f;
	public GameObject[] blocks = new GameObject[0];

	// Gameplay sets a ratio already clamped to 0..1.
	public float activationRatio {
		set {
			// For example 5 blocks at 0.5 keep the first 3 standing.
			int activeBlocks = Mathf.RoundToInt(value * blocks.Length);
			for (int i = 0; i < blocks.Length; i++) {
				blocks[i].Activate(i < activeBlocks);
			}
		}
	}

	public bool Contains(Vector3 position) {
		return MathHelper.IsInRadius(transform.position, position, radius);
	}
}
