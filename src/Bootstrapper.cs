/*
 * Runs app setup once per process, then resets time scale and stored volume each Awake.
 */
using UnityEngine;

public class Bootstrapper : MonoBehaviour {

	static bool initializedOnce = false;

	void Awake() {
		if (!initializedOnce) {
			initializedOnce = true;
			AppManager.Init();
		}

		Time.timeScale = 1;
		AudioListener.volume = Mathf.Clamp01(PlayerPrefsObject.volume());
	}
}
