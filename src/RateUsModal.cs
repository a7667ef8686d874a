using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Asks the player to rate the app. Rating opens the store page, marks the rating done and raises
/// onRate.
/// </summary>
public class RateUsModal : MonoBehaviour {

	public UnityEvent onRate = new UnityEvent();

	public void Show() {
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
	}

	public void Close() {
		gameObject.SetActive(false);
	}

	public void Rate() {
		GAManager.LogEvent("rate_us", "rate_us_click");
		CommonHelper.OpenURL(CommonHelper.googlePlayStoreAppDeepLink);
		PlayerPrefsObject.rateUsDone(true);
		Close();
		onRate.Invoke();
	}
}
