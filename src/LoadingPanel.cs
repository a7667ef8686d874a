using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading screen of the boot scene, kept across scenes. The static calls work on the live panel
/// and do nothing else while there is none; the progress value is kept either way.
/// </summary>
public class LoadingPanel : MonoBehaviour {

	public Image progressBarImage;

	static LoadingPanel instance;
	static float _progressBarValue;

	public static float progressBarValue {
		get {
			return _progressBarValue;
		}
		set {
			_progressBarValue = Mathf.Clamp01(value);
			if (instance != null && instance.progressBarImage != null) {
				instance.progressBarImage.fillAmount = _progressBarValue;
			}
		}
	}

	void Awake () {
		// A second panel, from a scene loaded again, gives way to the kept one.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		progressBarValue = _progressBarValue;
	}

	void OnDestroy () {
		if (instance == this) {
			instance = null;
		}
	}

	public static void Show (float progress) {
		progressBarValue = progress;
		if (instance != null) {
			instance.gameObject.SetActive(true);
			instance.transform.SetAsLastSibling();
		}
	}

	public static void Hide () {
		if (instance != null) {
			instance.gameObject.SetActive(false);
		}
	}
}
