using UnityEngine;

/// <summary>
/// The minimap: its rect shows the world area between worldMin and worldMax (x, z), centred on its
/// pivot. Car markers are placed on it by MapMarker.
/// </summary>
public class Map : MonoBehaviour {

	public Vector2 worldMin = new Vector2(-1000f, -1000f);
	public Vector2 worldMax = new Vector2(1000f, 1000f);

	/// <summary>
	/// Position on the map, relative to its centre, of a world position.
	/// </summary>
	public Vector2 WorldToMap(Vector3 position) {
		Rect rect = this.rectTransform().rect;
		float x = (position.x - worldMin.x) / (worldMax.x - worldMin.x) - 0.5f;
		float y = (position.z - worldMin.y) / (worldMax.y - worldMin.y) - 0.5f;
		return new Vector2(x * rect.width, y * rect.height);
	}
}
