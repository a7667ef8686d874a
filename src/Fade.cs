using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Fades its object in and out over duration seconds of real time, tinting the graphic's alpha.
/// FadeIn activates the object first; FadeOut deactivates it at the end.
/// </summary>
public class Fade : MonoBehaviour {

	public Graphic graphic;
	public float duration = 0.25f;

	public UnityEvent onFinishedFadeIn = new UnityEvent();
	public UnityEvent onFinishedFadeOut = new UnityEvent();

	private float alpha;

	private Coroutine routine;

	public void FadeIn() {
		gameObject.SetActive(true);
		Play(1f, onFinishedFadeIn);
	}

	public void FadeOut() {
		// An inactive object can't run the fade, and it is already hidden.
		if (!gameObject.activeSelf) {
			SetAlpha(0f);
			onFinishedFadeOut.Invoke();
			return;
		}
		Play(0f, onFinishedFadeOut);
	}

	/// <summary>
	/// Hides at once, stopping any fade.
	/// </summary>
	protected void HideNow() {
		if (routine != null) {
			StopCoroutine(routine);
			routine = null;
		}
		SetAlpha(0f);
		gameObject.SetActive(false);
	}

	void Play(float target, UnityEvent onFinished) {
		if (routine != null) {
			StopCoroutine(routine);
		}
		routine = StartCoroutine(FadeTo(target, onFinished));
	}

	IEnumerator FadeTo(float target, UnityEvent onFinished) {
		float from = alpha;
		float start = Time.unscaledTime;
		float t = 0f;
		while (t < 1f) {
			yield return null;
			t = duration > 0f ? Mathf.Clamp01((Time.unscaledTime - start) / duration) : 1f;
			SetAlpha(Mathf.Lerp(from, target, t));
		}
		routine = null;
		if (target == 0f) {
			gameObject.SetActive(false);
		}
		onFinished.Invoke();
	}

	void SetAlpha(float value) {
		alpha = value;
		if (graphic != null) {
			Color color = graphic.color;
			graphic.color = new Color(color.r, color.g, color.b, value);
		}
	}
}
