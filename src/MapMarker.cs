using UnityEngine;

/// <summary>
/// The car's marker on the minimap: placed and turned after the car every frame, shown while the
/// car is enabled and destroyed with it. The player's marker is drawn above the others.
/// </summary>
public class MapMarker : MonoBehaviour {

	private RectTransform marker;
	private Map map;
	private bool _isPlayer;

	public bool isPlayer {
		get {
			return _isPlayer;
		}
		set {
			_isPlayer = value;
			if (_isPlayer && marker != null) {
				marker.SetAsLastSibling();
			}
		}
	}

	public void IntantiateMarker(RectTransform markerPrefab, Map map) {
		if (marker != null) {
			Destroy(marker.gameObject);
		}
		this.map = map;
		marker = Instantiate<RectTransform>(markerPrefab);
		marker.name = string.Format("Marker_{0}", name);
		marker.SetParent(map.transform, false);
		marker.gameObject.SetActive(isActiveAndEnabled);
		isPlayer = _isPlayer;
		UpdateMarker();
	}

	void LateUpdate() {
		UpdateMarker();
	}

	void UpdateMarker() {
		if (marker == null) {
			return;
		}
		marker.anchoredPosition = map.WorldToMap(transform.position);
		marker.localRotation = Quaternion.Euler(0f, 0f, -transform.eulerAngles.y);
	}

	public void Show() {
		if (marker != null) {
			marker.gameObject.SetActive(true);
		}
	}

	public void Hide() {
		if (marker != null) {
			marker.gameObject.SetActive(false);
		}
	}

	void OnDestroy() {
		if (marker != null) {
			Destroy(marker.gameObject);
		}
	}
}
